/*
 * Prepares the filter lists of the Sabana report. One thread-pool task started by the constructor
 * fetches guarantees, brands, states and reasons from ReporteService in that order, each await
 * finishing before the next call starts. The lists are plain List instances, so the view learns of
 * new data only when a whole list is assigned through its setter. Marcas, Estados and Razones have
 * matching Selected lists, as does ResponsableGarantias, and all of them start empty.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Models;
using System.Collections.ObjectModel;

namespace ElroVan.ViewModels;

internal class ReporteSabanaViewModel : BaseNotifyPropertyChanges
{
    private List<ResponsableGarantiaJalnelia> _ResponsableGarantias = [];
    public List<ResponsableGarantiaJalnelia> ResponsableGarantias
    {
        get => _ResponsableGarantias;
        set
        {
            _ResponsableGarantias = value;
            OnPropertyChanged();
        }
    }

    private List<ResponsableGarantiaJalnelia> _ResponsableGarantiasSelected = [];
    /// <summary>
    /// Assigning a new list notifies the view; Add or Remove on the current list does not.
    /// </summary>
    public List<ResponsableGarantiaJalnelia> ResponsableGarantiasSelected
    {
        get => _ResponsableGarantiasSelected;
        set
        {
            _ResponsableGarantiasSelected = value;
            OnPropertyChanged();
        }
    }

    private List<GarantiaModel> _Garantias = [];
    public List<GarantiaModel> Garantias
    {
        get => _Garantias;
        set
        {
            _Garantias = value;
            OnPropertyChanged();
        }
    }

    private List<MarcaModel> _Marcas = [];
    public List<MarcaModel> Marcas
    {
        get => _Marcas;
        set
        {
            _Marcas = value;
            OnPropertyChanged();
        }
    }

    private List<EstadoModel> _Estados = [];
    public List<EstadoModel> Estados
    {
        get => _Estados;
        set
        {
            _Estados = value;
            OnPropertyChanged();
        }
    }

    private List<RazonModel> _Razones = [];
    public List<RazonModel> Razones
    {
        get => _Razones;
        set
        {
            _Razones = value;
            OnPropertyChanged();
        }
    }

    private List<MarcaModel> _MarcasSelected = [];
    public List<MarcaModel> MarcasSelected
    {
        get => _MarcasSelected;
        set
        {
            _MarcasSelected = value;
            OnPropertyChanged();
        }
    }

    private List<EstadoModel> _EstadosSelected = [];
    public List<EstadoModel> EstadosSelected
    {
        get => _EstadosSelected;
        set
        {
            _EstadosSelected = value;
            OnPropertyChanged();
        }
    }

    private List<RazonModel> _RazonesSelected = [];
    public List<RazonModel> RazonesSelected
    {
        get => _RazonesSelected;
        set
        {
            _RazonesSelected = value;
            OnPropertyChanged();
        }
    }

    public ReporteSabanaViewModel()
    {
        // The task is not stored or awaited, so the constructor returns before any list is loaded.
        Task.Run(async () =>
        {
            // The spread copies each result into a new List; if any call throws, the lists after
            // it keep their previous contents.
            Garantias = [.. await ReporteService.GetGarantias()];
            Marcas = [.. await ReporteService.GetMarcas()];
            Estados = [.. await ReporteService.GetEstados()];
            Razones = [.. await ReporteService.GetRazones()];
        });
    }
}
