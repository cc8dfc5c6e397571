/*
 * Loads quotations on a pool thread and keeps them in Temporal. Cotizaciones shows either all of
 * them or those that match Busqueda. The constructor and RefreshCommand both go through
 * RefreshAsync. It shows any failure in a dialog and clears IsRefresh at the end.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Core.Services.Dialog;
using ElroVan.Models;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;

namespace ElroVan.ViewModels;

internal class CotizacionViewModel : BaseNotifyPropertyChanges
{
    private ObservableCollection<CotizacionModel> _Cotizaciones = [];
    private ObservableCollection<CotizacionModel> _Temporal = [];
    private string _Busqueda = string.Empty;
    private bool _IsRefresh = false;

    public ObservableCollection<CotizacionModel> Cotizaciones
    {
        get => _Cotizaciones;
        set
        {
            _Cotizaciones = value;
            OnPropertyChanged();
        }

    }

    public ObservableCollection<CotizacionModel> Temporal
    {
        get => _Temporal;
        set
        {
            _Temporal = value;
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

    public string Busqueda
    {
        get => _Busqueda;
        set
        {
            _Busqueda = value;
            OnPropertyChanged();

            if (string.IsNullOrEmpty(Busqueda))
            {
                Cotizaciones = new(Temporal);
            }
            else
            {
                // A quote matches when its client contains the text ignoring case, or its order or
                // number contains it as typed. A null client or order fails only its own test. For
                // example, "10" matches quote number 210.
                var results = Temporal.Where(c =>
                (c.Cliente?.IndexOf(Busqueda, StringComparison.OrdinalIgnoreCase) >= 0) ||
                ((c.Orden?.Contains(value) ?? false) || c.Numero.ToString().Contains(value))
                ).ToList();

                Cotizaciones = new(results);
            }
        }
    }

    public CotizacionViewModel()
    {
        // RefreshAsync runs on a pool thread, so the constructor returns at once.
        _ = Task.Run(async () =>
        {
            await RefreshAsync();
        });
    }

    RelayCommand? _RefreshCommand;
    public ICommand RefreshCommand => _RefreshCommand ??= new(param => Refresh());

    /// <summary>
    /// The command calls this without awaiting it; RefreshAsync already handles its own exceptions.
    /// </summary>
    private async void Refresh()
    {
        await RefreshAsync();
    }

    async Task RefreshAsync()
    {
        IsRefresh = true;
        Stopwatch stopwatch = new();
        stopwatch.Start();

        try
        {
            await Task.Run(() =>
            {
                // GetCotizaciones is called without await, so Task.Run moves the call off the
                // caller's thread.
                var datos = CotizacionService.GetCotizaciones();

                Cotizaciones = new(datos);
                // Temporal copies the shown list, so the search filters the newly loaded quotes.
                Temporal = new(Cotizaciones);
            });
        }
        catch (Exception ex)
        {
            new DialogService().ShowMessage(ex.Message, "ERROR", TipoMessageDialog.Error);
        }
        finally
        {
            stopwatch.Stop();
            IsRefresh = false;
        }
    }
    
}
