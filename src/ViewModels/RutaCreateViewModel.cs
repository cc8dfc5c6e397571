using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Core.Services.Dialog;
using ElroVan.Models;
using System.Collections.ObjectModel;

namespace ElroVan.ViewModels;

/// <summary>
/// View model for creating a route, or editing the one it is given: the drivers and vehicles to
/// pick from and the service orders added by number.
/// </summary>
internal class RutaCreateViewModel : BaseNotifyPropertyChanges, IDisposable
{
    private readonly IDialogService _dialogService;
    private ObservableCollection<VehiculoModel> _Vehiculos = [];
    private ObservableCollection<ConductorModel> _Conductores = [];
    private ObservableCollection<OrdenServicioJalneliaModel> _Detalles = [];
    private string _OrdenServicio = string.Empty;

    public bool EditMode { get; set; }
    public RutaModel Ruta { get; set; } = new();

    public ObservableCollection<VehiculoModel> Vehiculos
    {
        get => _Vehiculos;
        set
        {
            _Vehiculos = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<ConductorModel> Conductores
    {
        get => _Conductores;
        set
        {
            _Conductores = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<OrdenServicioJalneliaModel> Detalles
    {
        get => _Detalles;
        set
        {
            _Detalles = value;
            OnPropertyChanged();
        }
    }

    public string OrdenServicio
    {
        get => _OrdenServicio;
        set
        {
            _OrdenServicio = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// A route given here is edited (EditMode) and its service orders are loaded; without one a
    /// new route is created.
    /// </summary>
    public RutaCreateViewModel(IDialogService dialogService, RutaModel? ruta = null)
    {
        _dialogService = dialogService;
        EditMode = ruta != null;
        Ruta = ruta ?? new();

        _ = Task.Run(async () =>
        {
            Vehiculos = new(await VehiculoService.GetVehiculos());
            Conductores = new(await ConductoresService.GetConductores());

            // The combo boxes select by reference, so the route takes the listed instances of its
            // vehicle and driver.
            Ruta.Vehiculo = Vehiculos.FirstOrDefault(x => x.VehiculoId == Ruta.Vehiculo?.VehiculoId) ?? Ruta.Vehiculo!;
            Ruta.Conductor = Conductores.FirstOrDefault(x => x.ConductorId == Ruta.Conductor?.ConductorId) ?? Ruta.Conductor!;
            OnPropertyChanged(nameof(Ruta));

            if (EditMode)
                Detalles = new(await RutaDetalleService.GetOrdenServicios(Ruta.RutaId));
        });
    }

    /// <summary>
    /// Adds the service order typed in OrdenServicio; an order already in the route is not added
    /// again.
    /// </summary>
    public void AgregarDetalle()
    {
        if (!int.TryParse(OrdenServicio, out int orden)) return;

        if (Detalles.Any(x => x.OrdenServicio == orden))
        {
            _dialogService.ShowMessage($"LA ORDEN DE SERVICIO {orden} YA ESTA EN LA RUTA", "VALIDADOR", TipoMessageDialog.Warning);
            OrdenServicio = string.Empty;
            return;
        }

        // Captured here because inside Task.Run there is none; Detalles is bound to the grid.
        var context = SynchronizationContext.Current;

        _ = Task.Run(async () =>
        {
            try
            {
                var detalle = await RutaDetalleService.GetOrdenServicio(orden);

                if (detalle == null)
                {
                    _dialogService.ShowMessage($"LA ORDEN DE SERVICIO {orden} NO EXISTE", "VALIDADOR", TipoMessageDialog.Warning);
                    return;
                }

                context?.Post(_ =>
                {
                    Detalles.Add(detalle);
                    OrdenServicio = string.Empty;
                }, null);
            }
            catch (Exception ex)
            {
                _dialogService.ShowMessage(ex.Message, "ERROR", TipoMessageDialog.Error);
            }
        });
    }

    /// <summary>
    /// Saves the route with its service orders; once saved it has its RutaId, so it can be printed
    /// and saved again as an edit.
    /// </summary>
    public async Task Guardar()
    {
        try
        {
            Ruta.RutaId = await RutaDetalleService.Save(Ruta, Detalles);
            EditMode = true;
            _dialogService.ShowMessage("RUTA GUARDADA", "RUTA", TipoMessageDialog.Information);
        }
        catch (Exception ex)
        {
            _dialogService.ShowMessage(ex.Message, "ERROR", TipoMessageDialog.Error);
        }
    }

    public void Dispose()
    {
    }
}
