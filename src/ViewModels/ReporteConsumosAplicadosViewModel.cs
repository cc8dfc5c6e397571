/*
 * Backs the applied-consumptions report: the user list for the filter is loaded on a thread-pool
 * task at construction, and Search sends the chosen date range and user to ReporteService,
 * replacing Data with the rows it returns. Search does not wait for the user list, so it can run
 * before Usuarios is filled. FechaInicio and FechaFinal are passed as they stand, null included.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Models;
using System.Collections.ObjectModel;

namespace ElroVan.ViewModels;

internal class ReporteConsumosAplicadosViewModel : BaseNotifyPropertyChanges
{
    private DateTime? _FechaInicio;
    public DateTime? FechaInicio
    {
        get => _FechaInicio;
        set
        {
            _FechaInicio = value;
            OnPropertyChanged();
        }
    }

    private DateTime? _FechaFinal;
    public DateTime? FechaFinal
    {
        get => _FechaFinal;
        set
        {
            _FechaFinal = value;
            OnPropertyChanged();
        }
    }

    private ObservableCollection<UsuarioJalneliaModel> _Usuarios = [];
    public ObservableCollection<UsuarioJalneliaModel> Usuarios
    {
        get => _Usuarios;
        set
        {
            _Usuarios = value;
            OnPropertyChanged();
        }
    }

    private UsuarioJalneliaModel? _Usuario;
    public UsuarioJalneliaModel? Usuario
    {
        get => _Usuario;
        set
        {
            _Usuario = value;
            OnPropertyChanged();
        }
    }

    private ObservableCollection<ReporteConsumoAplicadoModel> _Data = [];
    public ObservableCollection<ReporteConsumoAplicadoModel> Data
    {
        get => _Data;
        set
        {
            _Data = value;
            OnPropertyChanged();
        }
    }

    public ReporteConsumosAplicadosViewModel()
    {
        Task.Run(async () =>
        {
            Usuarios = new(await UsuarioService.GetUsuarios());
        });
    }

    /// <summary>
    /// With no user chosen, the consumptions of every user are listed.
    /// </summary>
    public async Task Search()
    {
        // Only the Username of the chosen user is sent; Data is replaced whole, so the view gets a
        // single change notification.
        Data = new(await ReporteService.GetConsumosAplicados(FechaInicio, FechaFinal, Usuario?.Username));
    }
}
