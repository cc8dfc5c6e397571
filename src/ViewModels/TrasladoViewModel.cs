using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Core.Services.Dialog;
using ElroVan.Models;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElroVan.ViewModels;

/// <summary>
/// View model for transfer records, the twin of ConsumosViewmodel: Temporal keeps the full loaded
/// list and Traslados shows the filtered view.
/// </summary>
internal class TrasladoViewModel : BaseNotifyPropertyChanges
{
    private ObservableCollection<TrasladoModel> _Traslados = [];
    private ObservableCollection<TrasladoModel> _Temporal = [];
    private string _Busqueda = string.Empty;
    private bool _IsRefresh = false;

    public ObservableCollection<TrasladoModel> Traslados
    {
        get => _Traslados;
        set
        {
            _Traslados = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<TrasladoModel> Temporal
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

            // As in ConsumosViewmodel: an empty search restores a copy of the full list; otherwise
            // the order number or NumeroAplicacion (case insensitive) must contain the text, and
            // records without NumeroAplicacion are never matched.
            Traslados = string.IsNullOrEmpty(Busqueda)
                ? new(Temporal)
                : new(Temporal.Where(x => x.NumeroAplicacion != null
                    && ($"{x.Orden}".Contains(Busqueda) || x.NumeroAplicacion.ToLower().Contains(Busqueda.ToLower()))));
        }
    }

    public TrasladoViewModel()
    {
        _ = RefreshAsync();
    }

    RelayCommand? _RefreshCommand;
    public ICommand RefreshCommand => _RefreshCommand ??= new(param => Refresh());

    public void Refresh()
    {
        _ = RefreshAsync();
    }

    async Task RefreshAsync()
    {
        IsRefresh = true;

        try
        {
            await Task.Run(async () =>
            {
                var traslados = await ConsumoService.GetTraslados();
                Traslados = new(traslados);
                Temporal = new(Traslados);
            });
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
