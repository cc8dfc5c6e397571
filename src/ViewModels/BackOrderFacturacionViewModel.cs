/*
 * Loads all back-order billing records from BackOrderFacturacionService into
 * BackOrdersFacturacion, once when built and again on each RefreshCommand.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Models;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;

namespace ElroVan.ViewModels;

internal class BackOrderFacturacionViewModel : BaseNotifyPropertyChanges
{
    private ObservableCollection<BackOrderFacturacion> _BackOrdersFacturacion = [];
    private bool _IsRefresh = false;
    
    public ObservableCollection<BackOrderFacturacion> BackOrdersFacturacion
    {
        get => _BackOrdersFacturacion;
        set
        {
            _BackOrdersFacturacion = value;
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

    public BackOrderFacturacionViewModel() 
    {
        LoadData();
    }


    RelayCommand? _RefreshCommand;
    public ICommand RefreshCommand => _RefreshCommand ??= new(param => LoadData());

    /// <summary>
    /// Runs on the calling thread, and exceptions from GetAll are not caught here. The new
    /// collection replaces the old one, so the view rebinds to it as a whole.
    /// </summary>
    public void LoadData()
    {
        IsRefresh = true;
        Stopwatch stopwatch = new();
        stopwatch.Start();

        BackOrdersFacturacion = new(BackOrderFacturacionService.GetAll());

        stopwatch.Stop();
        IsRefresh = false;
    }
}
