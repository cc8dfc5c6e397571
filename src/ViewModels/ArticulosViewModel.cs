/*
 * Keeps a list of articles fetched with the search text Busqueda, plus an IsRefresh flag for the
 * view. RefreshCommand and SearchFromDB both pass Busqueda to
 * ArticuloSoftlandService.GetArticulos. Each then replaces Articulos with a new collection of the
 * result, which raises one change notification for the whole list. The constructor loads nothing,
 * so the list stays empty until one of them runs.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Core.Services.Dialog;
using ElroVan.Models;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;

namespace ElroVan.ViewModels;

internal class ArticulosViewModel : BaseNotifyPropertyChanges
{
    private ObservableCollection<ArticuloJalneliaModel> _Articulos = [];
    private ObservableCollection<ArticuloJalneliaModel> _Temporal = [];
    private string _Busqueda = string.Empty;
    private bool _IsRefresh = false;

    public ObservableCollection<ArticuloJalneliaModel> Articulos 
    { 
        get => _Articulos;
        set
        {
            _Articulos = value;
            OnPropertyChanged();
        }
    
    }

    public ObservableCollection<ArticuloJalneliaModel> Temporal
    {
        get => _Temporal;
        set
        {
            _Temporal = value;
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

    public ArticulosViewModel()
    {
    }

    RelayCommand? _RefreshCommand;
    /// <summary>
    /// The command is created on first read and reused after that; its parameter is ignored.
    /// </summary>
    public ICommand RefreshCommand =>  _RefreshCommand ??= new(param => Refresh());

    /// <summary>
    /// Starts RefreshAsync without awaiting it, so the command returns before the fetch ends.
    /// </summary>
    void Refresh() => RefreshAsync();

    /// <summary>
    /// Reached through RefreshCommand. A failing GetArticulos is shown and ends the refresh.
    /// </summary>
    async void RefreshAsync()
    {
        // IsRefresh stays true from here until the finally block, whether the fetch succeeds or
        // throws.
        IsRefresh = true;
        Stopwatch stopwatch = new();
        stopwatch.Start();

        try
        {
            var articulos = await ArticuloSoftlandService.GetArticulos(Busqueda);
            Articulos = new ObservableCollection<ArticuloJalneliaModel>(articulos);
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

    /// <summary>
    /// Unlike RefreshAsync, this leaves IsRefresh alone and lets GetArticulos exceptions reach the
    /// caller. The count is taken from the new list, so 12 matching articles return 12.
    /// </summary>
    public async Task<int> SearchFromDB()
    {
        var articulos = await ArticuloSoftlandService.GetArticulos(Busqueda);
        Articulos = new ObservableCollection<ArticuloJalneliaModel>(articulos);
        return Articulos.Count;
    }
}
