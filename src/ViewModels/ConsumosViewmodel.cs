/*
 * Loads consumptions in the background and keeps the full list in Temporal. Consumos shows either
 * all of them or the entries that match the search text Busqueda. RefreshAsync runs from the
 * constructor and from RefreshCommand. After each load it assigns Busqueda to itself, so the
 * current filter runs again on the new data.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Core.Services.Dialog;
using ElroVan.Models;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;

namespace ElroVan.ViewModels;

internal class ConsumosViewmodel : BaseNotifyPropertyChanges
{
    private ObservableCollection<ConsumosModel> _Consumos = [];
    private ObservableCollection<ConsumosModel> _Temporal = [];
    private string _Busqueda = string.Empty;
    private bool _IsRefresh = false;

    public ObservableCollection<ConsumosModel> Consumos
    {
        get => _Consumos;
        set
        {
            _Consumos = value;
            OnPropertyChanged();
        }

    }
    public ObservableCollection<ConsumosModel> Temporal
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

            // A null or empty search shows every loaded entry, including those without an
            // application number.
            if (string.IsNullOrEmpty(Busqueda))
            {
                Consumos = new(Temporal);
            }
            else
            {
                // The filter runs on the dispatcher thread. An entry with a null NumeroAplicacion
                // is skipped even if its order matches. The order is matched as typed and the
                // application number ignoring case, so "ab" matches "AB-7".
                App.Current.Dispatcher.Invoke(() =>
                {
                    List<ConsumosModel> res = [];

                    foreach (var item in Temporal)
                    {
                        if (item.NumeroAplicacion == null) continue;

                        if ($"{item.Orden}".Contains(Busqueda) || item.NumeroAplicacion.ToLower().Contains(Busqueda.ToLower()))
                            res.Add(item);
                    }

                    Consumos = new(res);
                });
            }
        }
    }

    public ConsumosViewmodel()
    {
        // Construction returns before the data arrives.
        RefreshAsync();
    }

    RelayCommand? _RefreshCommand;
    public ICommand RefreshCommand => _RefreshCommand ??= new(param => Refresh());

    public void Refresh()
    {
        RefreshAsync();
    }

    /// <summary>
    /// A failed load is shown in a dialog, and IsRefresh is cleared whether the load succeeds or
    /// fails.
    /// </summary>
    async void RefreshAsync()
    {
        IsRefresh = true;
        Stopwatch stopwatch = new();
        stopwatch.Start();

        try
        {
            await Task.Run(async () =>
            {
                var  consumos = await ConsumoService.GetConsumos();
                Consumos = new(consumos);
                Temporal = new(Consumos);
            });
            // The search still shown filters the new list.
            Busqueda = _Busqueda;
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
