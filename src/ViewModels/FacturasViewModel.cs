/*
 * Copies the invoices from FacturaJalneliaService.GetAll into an observable collection during
 * construction, on the calling thread. Nothing catches an exception from that call, so it reaches
 * whoever creates the model.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Models;
using System.Collections.ObjectModel;

namespace ElroVan.ViewModels;

/// <summary>
/// View model for invoices, loaded once in the constructor.
/// </summary>
internal class FacturasViewModel : BaseNotifyPropertyChanges
{
    private ObservableCollection<FacturaModel> _Facturas = [];

    public ObservableCollection<FacturaModel> Facturas
    {
        get => _Facturas;
        set
        {
            _Facturas = value;
            OnPropertyChanged();
        }
    }

    public FacturasViewModel()
    {
        Facturas = new(FacturaJalneliaService.GetAll());
    }
}
