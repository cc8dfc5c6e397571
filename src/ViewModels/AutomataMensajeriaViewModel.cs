/*
 * Lists automated messaging entries, filters them by a search text and can reset a selected entry.
 * LoadData runs from the constructor and from RefreshCommand. It fills AutomataMensajerias and
 * keeps a copy in _Temporal. Each Busqueda change rebuilds AutomataMensajerias from that copy.
 * ResetMensaje asks AutomataMensajeriaService to reset Selected and, on success, clears its send
 * state in the shown list.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Models;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;

namespace ElroVan.ViewModels;

internal class AutomataMensajeriaViewModel : BaseNotifyPropertyChanges
{
    private ObservableCollection<AutomataMensajeria> _AutomataMensajerias = [];
    /// <summary>
    /// The full loaded list; AutomataMensajerias may hold only the filtered part of it.
    /// </summary>
    private List<AutomataMensajeria> _Temporal = [];
    private AutomataMensajeria? _Selected = null;
    private string _Busqueda = string.Empty;
    private bool _IsRefresh = false;
    
    public ObservableCollection<AutomataMensajeria> AutomataMensajerias
    {
        get => _AutomataMensajerias;
        set
        {
            _AutomataMensajerias = value;
            OnPropertyChanged();
        }
    }

    public AutomataMensajeria? Selected
    {
        get => _Selected;
        set
        {
            _Selected = value;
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

            // A null or empty search restores every loaded entry. Any other value keeps the
            // entries matching any one test, so 45 keeps an entry whose order number is 1450.
            if (string.IsNullOrEmpty(Busqueda))
            {
                AutomataMensajerias = new(_Temporal);
            }
            else
            {
                // Client, e-mail and template type are matched ignoring case, the order by its number.
                AutomataMensajerias = new(_Temporal.Where(m =>
                    (m.NombreCliente?.Contains(value, StringComparison.OrdinalIgnoreCase) ?? false) ||
                    (m.Email?.Contains(value, StringComparison.OrdinalIgnoreCase) ?? false) ||
                    (m.PlantillaTipo?.Contains(value, StringComparison.OrdinalIgnoreCase) ?? false) ||
                    m.OrdenId.ToString().Contains(value)));
            }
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

    public AutomataMensajeriaViewModel() 
    {
        LoadData();
    }

    RelayCommand? _RefreshCommand;
    public ICommand RefreshCommand => _RefreshCommand ??= new(param => Refresh());

    void Refresh()
    {
        LoadData();
    }

    /// <summary>
    /// Returns false without calling the service when nothing is selected; otherwise it returns
    /// what the service reports.
    /// </summary>
    public bool ResetMensaje()
    {
        bool done = false;

        if (Selected == null) return done;
        done = AutomataMensajeriaService.ResetMensaje(Selected);

        if (done == true)
        {
            // The fields below change only while the entry is still in the shown list. If a search
            // has hidden it, the service reset has still run but the object keeps its old values.
            var index = AutomataMensajerias.IndexOf(Selected);

            if (index != -1)
            {
                Selected.Intentos = 0;
                Selected.Enviado = false;
                Selected.FechaEnvio = null;
                // Writing the same object back to its index raises a replace notification, so the
                // view redraws that row.
                AutomataMensajerias[index] = Selected;
            }
        }

        return done;
    }

    /// <summary>
    /// Runs on the calling thread, so the caller waits for GetMensajeria.
    /// </summary>
    void LoadData()
    {
        IsRefresh = true;
        Stopwatch stopwatch = new();
        stopwatch.Start();

        ObservableCollection<AutomataMensajeria> mensajes = [];
        var datos = AutomataMensajeriaService.GetMensajeria();

        foreach (var item in datos)
        {
            mensajes.Add(item);
        }

        AutomataMensajerias = mensajes;
        // The search filters this copy, so clearing it shows the loaded list.
        _Temporal = [.. mensajes];

        stopwatch.Stop();
        IsRefresh = false;
    }
}
