using ElroVan.Core;

namespace ElroVan.ViewModels;

internal class ReporteConsumosAplicadosViewModel : BaseNotifyPropertyChanges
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

    public ReporteConsumosAplicadosViewModel()
    {
    }
}
