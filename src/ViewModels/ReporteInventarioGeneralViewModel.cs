using ElroVan.Core;
using ElroVan.Models;
using System.Collections.ObjectModel;

namespace ElroVan.ViewModels;

internal class ReporteInventarioGeneralViewModel : BaseNotifyPropertyChanges
{
    private ObservableCollection<BodegaSoftlandModel> _BodegaSelected = [];
    public ObservableCollection<BodegaSoftlandModel> BodegaSelected
    {
        get => _BodegaSelected;
        set
        {
            _BodegaSelected = value;
            OnPropertyChanged();
        }
    }

    private ObservableCollection<ReporteInventarioGeneralModel> _Data = [];
    public ObservableCollection<ReporteInventarioGeneralModel> Data
    {
        get => _Data;
        set
        {
            _Data = value;
            OnPropertyChanged();
        }
    }

    public BodegaSoftlandModel? Bodega => BodegaSelected.FirstOrDefault();

    public ReporteInventarioGeneralViewModel()
    {
    }
}
