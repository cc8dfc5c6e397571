/*
 * Holds the inputs and results of the existing-inventory rotation report: the warehouse list,
 * loaded from BodegaSoftlandService on a thread-pool task at construction, the selected
 * warehouses, the result rows in Data, and four integer bounds for high and medium rotation. Each
 * property raises its change notification on every set, and the bounds start at 0 until set.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Models;
using System.Collections.ObjectModel;

namespace ElroVan.ViewModels;

internal class ReporteRotacionInventarioExistenteViewModel : BaseNotifyPropertyChanges
{
    private ObservableCollection<BodegaSoftlandModel> _Bodegas = [];
    public ObservableCollection<BodegaSoftlandModel> Bodegas
    {
        get => _Bodegas;
        set
        {
            _Bodegas = value;
            OnPropertyChanged();
        }
    }

    private ObservableCollection<BodegaSoftlandModel> _BodegaSelected = [];
    public ObservableCollection<BodegaSoftlandModel> BodegaSelected
    {
        get => _BodegaSelected;
        set
        {
            // Only replacing the collection notifies here; changes to the items of the current
            // collection pass through its own collection events.
            _BodegaSelected = value;
            OnPropertyChanged();
        }
    }

    private ObservableCollection<ReporteRotacionInventarioExistenteModel> _Data = [];
    public ObservableCollection<ReporteRotacionInventarioExistenteModel> Data
    {
        get => _Data;
        set
        {
            _Data = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Upper limit of the high-rotation band; like the other three bounds it is stored exactly as
    /// set.
    /// </summary>
    private int _MaximaAltaRotacion;
    public int MaximaAltaRotacion
    {
        get => _MaximaAltaRotacion;
        set
        {
            _MaximaAltaRotacion = value;
            OnPropertyChanged();
        }
    }

    private int _MinimaAltaRotacion;
    public int MinimaAltaRotacion
    {
        get => _MinimaAltaRotacion;
        set
        {
            _MinimaAltaRotacion = value;
            OnPropertyChanged();
        }
    }

    private int _MaximaMediaRotacion;
    public int MaximaMediaRotacion
    {
        get => _MaximaMediaRotacion;
        set
        {
            _MaximaMediaRotacion = value;
            OnPropertyChanged();
        }
    }

    private int _MinimaMediaRotacion;
    public int MinimaMediaRotacion
    {
        get => _MinimaMediaRotacion;
        set
        {
            _MinimaMediaRotacion = value;
            OnPropertyChanged();
        }
    }

    public ReporteRotacionInventarioExistenteViewModel()
    {
        Task.Run(async () =>
        {
            Bodegas = new(await BodegaSoftlandService.GetBodegas());
        });
    }
}
