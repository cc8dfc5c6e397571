using ElroVan.Core;
using ElroVan.Models;
using System.Collections.ObjectModel;

namespace ElroVan.ViewModels;

/// <summary>
/// View model for sending the transfers of a list of service orders, the twin of
/// ConsumosCreateViewModel.
/// </summary>
internal class TrasladosCreateViewModel : BaseNotifyPropertyChanges
{
    private ObservableCollection<OrdenServicioJalneliaModel> _Ordenes = [];

    public ObservableCollection<OrdenServicioJalneliaModel> Ordenes
    {
        get => _Ordenes;
        set
        {
            _Ordenes = value;
            OnPropertyChanged();
        }
    }

    public TrasladosCreateViewModel()
    {
    }

    /// <summary>
    /// Replaces the whole collection, so earlier removals are lost.
    /// </summary>
    public void SetOrdenes(IEnumerable<OrdenServicioJalneliaModel> models)
    {
        Ordenes = new(models);
    }

    /// <summary>
    /// Null is ignored; an order not in the list leaves it unchanged.
    /// </summary>
    public void RemoveProcessed(OrdenServicioJalneliaModel orden)
    {
        if (orden != null)
        {
            Ordenes.Remove(orden);
        }
    }
}
