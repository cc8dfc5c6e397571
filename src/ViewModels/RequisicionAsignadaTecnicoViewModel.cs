/*
 * Backs the report of requisitions assigned to technicians: Search passes FechaInicio and
 * FechaFinal, null or not, to ReporteService and replaces Data with the returned rows.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Models;
using System.Collections.ObjectModel;

namespace ElroVan.ViewModels;

internal class RequisicionAsignadaTecnicoViewModel : BaseNotifyPropertyChanges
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

    private ObservableCollection<RequisicionAsignadaTecnicoModel> _Data = [];
    public ObservableCollection<RequisicionAsignadaTecnicoModel> Data
    {
        get => _Data;
        set
        {
            _Data = value;
            OnPropertyChanged();
        }
    }

    public RequisicionAsignadaTecnicoViewModel()
    {
    }

    public async Task Search()
    {
        // Data is assigned a new collection rather than changed in place, so the view rebinds
        // once; nothing is loaded until Search is called.
        Data = new(await ReporteService.GetRequisicionesAsignadasTecnicos(FechaInicio, FechaFinal));
    }
}
