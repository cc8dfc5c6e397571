/*
 * Loads the price list from ArticuloSoftlandService into both collections, at construction on a
 * thread-pool task and on RefreshCommand, and narrows ListaPrecios from Temporal each time
 * Busqueda is set. The filter always reads Temporal, so each keystroke searches the full list
 * rather than the previous result. IsRefresh is true while a load runs, and a failed load keeps
 * the old lists and shows the error.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Core.Services.Dialog;
using ElroVan.Models;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElroVan.ViewModels;

/// <summary>
/// View model for the Softland price list; Temporal holds the full list and ListaPrecios the
/// filtered one.
/// </summary>
internal class ListaPrecioViewModel : BaseNotifyPropertyChanges
{
    private ObservableCollection<ListaPrecioModel> _ListaPrecios = [];
    private ObservableCollection<ListaPrecioModel> _Temporal = [];
    private string _Busqueda = string.Empty;
    private bool _IsRefresh = false;

    public ObservableCollection<ListaPrecioModel> ListaPrecios
    {
        get => _ListaPrecios;
        set
        {
            _ListaPrecios = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<ListaPrecioModel> Temporal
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

            // An empty or null search restores a copy of every loaded row. For example, typing
            // "fil" keeps a row whose CodFabricante is "FIL-200" or whose Descripcion holds
            // "Filtro", while a null field counts as no match.
            if (string.IsNullOrEmpty(Busqueda))
            {
                ListaPrecios = new(Temporal);
            }
            else
            {
                // Article, description, manufacturer code and level are matched ignoring case.
                var results = Temporal.Where(x =>
                    (x.Articulo?.Contains(value, StringComparison.OrdinalIgnoreCase) ?? false) ||
                    (x.Descripcion?.Contains(value, StringComparison.OrdinalIgnoreCase) ?? false) ||
                    (x.CodFabricante?.Contains(value, StringComparison.OrdinalIgnoreCase) ?? false) ||
                    (x.Nivel?.Contains(value, StringComparison.OrdinalIgnoreCase) ?? false)
                ).ToList();

                ListaPrecios = new(results);
            }
        }
    }

    public ListaPrecioViewModel()
    {
        _ = Task.Run(async () =>
        {
            await RefreshAsync();
        });
    }

    RelayCommand? _RefreshCommand;
    /// <summary>
    /// Built once on first access; the command parameter is ignored.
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
            var datos = await ArticuloSoftlandService.GetListaPrecios();
            // This replaces any filtered view with the full list, even if Busqueda still holds
            // text, until Busqueda is set again.
            ListaPrecios = new(datos);
            // Temporal must follow ListaPrecios so that clearing the search shows the new data.
            Temporal = new(ListaPrecios);
        }
        catch (Exception ex)
        {
            new DialogService().ShowMessage(ex.Message, "ERROR", TipoMessageDialog.Error);
        }
        finally
        {
            IsRefresh = false;
        }
    }
}
