/*
 * Loads the warehouse list from BodegaSoftlandService on a thread-pool task at construction and
 * keeps the selection as a collection, of which Bodega exposes the first item.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Models;
using System.Collections.ObjectModel;

namespace ElroVan.ViewModels;

internal class ReporteInventarioGeneralViewModel : BaseNotifyPropertyChanges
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
            _BodegaSelected = value;
            OnPropertyChanged();
            // Bodega is computed from BodegaSelected, so it is notified here too; adding to or
            // removing from the current collection raises neither notification.
            OnPropertyChanged(nameof(Bodega));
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

    /// <summary>
    /// Null when nothing is selected; with several warehouses selected, the rest are ignored.
    /// </summary>
    public BodegaSoftlandModel? Bodega => BodegaSelected.FirstOrDefault();

    public ReporteInventarioGeneralViewModel()
    {
        Task.Run(async () =>
        {
            Bodegas = new(await BodegaSoftlandService.GetBodegas());
        });
    }
}
