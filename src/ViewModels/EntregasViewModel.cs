/*
 * Loads the delivery routes into Rutas on a thread-pool task at construction and again whenever
 * RefreshCommand runs, both through RefreshAsync. IsRefresh is true for the length of each load,
 * so the view can show progress. A failed load leaves the previous Rutas in place and shows the
 * error message.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Core.Services.Dialog;
using ElroVan.Models;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElroVan.ViewModels;

/// <summary>
/// View model for the delivery routes list.
/// </summary>
internal class EntregasViewModel : BaseNotifyPropertyChanges
{
    private ObservableCollection<RutaModel> _Rutas = [];
    private bool _IsRefresh = false;

    public ObservableCollection<RutaModel> Rutas
    {
        get => _Rutas;
        set
        {
            _Rutas = value;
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

    public EntregasViewModel()
    {
        _ = Task.Run(async () =>
        {
            await RefreshAsync();
        });
    }

    RelayCommand? _RefreshCommand;
    /// <summary>
    /// Created on first access and reused afterwards; the command parameter is ignored.
    /// </summary>
    public ICommand RefreshCommand => _RefreshCommand ??= new(param => Refresh());

    private async void Refresh()
    {
        await RefreshAsync();
    }

    async Task RefreshAsync()
    {
        IsRefresh = true;
        try
        {
            Rutas = new(await RutaDetalleService.GetRutas());
        }
        catch (Exception ex)
        {
            new DialogService().ShowMessage(ex.Message, "ERROR", TipoMessageDialog.Error);
        }
        finally
        {
            // Runs on success and failure alike, so the progress flag is cleared after every load.
            IsRefresh = false;
        }
    }
}
