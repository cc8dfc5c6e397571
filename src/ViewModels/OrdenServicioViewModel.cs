using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Models;
using System.Collections.ObjectModel;

namespace ElroVan.ViewModels;

/// <summary>
/// View model for the Requisiciones page: the requisitions of the service order typed in
/// Busqueda.
/// </summary>
internal class OrdenServicioViewModel : BaseNotifyPropertyChanges
{
    /// <summary>
    /// The requisitions of an order are its parts consumption, so the page reads them with the
    /// code the Consumos page uses ("C"); "T" belongs to warehouse transfers.
    /// </summary>
    public const string Opcion = "C";

    private ObservableCollection<RequisicionJalneliaModel> _Requisiciones = [];
    private string _Busqueda = string.Empty;
    private bool _IsRefresh = false;

    public ObservableCollection<RequisicionJalneliaModel> Requisiciones
    {
        get => _Requisiciones;
        set
        {
            _Requisiciones = value;
            OnPropertyChanged();
        }
    }

    public string Busqueda
    {
        get => _Busqueda;
        set
        {
            _Busqueda = value;
            OnPropertyChanged();
        }
    }

    public bool IsRefresh
    {
        get => _IsRefresh;
        set
        {
            _IsRefresh = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The order number typed in Busqueda, or null when it is not a number.
    /// </summary>
    public int? Orden => int.TryParse(Busqueda, out int orden) ? orden : null;

    public OrdenServicioViewModel()
    {
    }

    /// <summary>
    /// Lists the requisitions of the typed order; text that is not a number leaves the list as it
    /// is.
    /// </summary>
    public async Task RefreshAsync()
    {
        if (Orden is not int orden) return;

        IsRefresh = true;
        try
        {
            var requisiciones = await RequisicionService.GetRequisiciones(orden, Opcion);
            Requisiciones = new(requisiciones);
        }
        finally
        {
            IsRefresh = false;
        }
    }
}
