using ElroVan.Core;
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
    public List<ResponsableGarantiaJalnelia> ResponsableGarantiasSelected
    {
        get => _ResponsableGarantiasSelected;
        set
        {
            _ResponsableGarantiasSelected = value;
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
    }
}
