/*
 * Fills Requisiciones in the background after construction for a detail view. The rows come from a
 * consumption's detail or, failing that, from the order's requisitions.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ElroVan.ViewModels;

internal class ConsumoTrasladoDetailViewModel : BaseNotifyPropertyChanges
{
    private ObservableCollection<RequisicionJalneliaModel> _Requisiciones = [];
    private bool _IsRefresh = false;

    public ObservableCollection<RequisicionJalneliaModel> Requisiciones
    {
        get => _Requisiciones;
        set
        {
            _Requisiciones = value;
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

    public ConsumosModel? Consumo { get; set; }

    public ConsumoTrasladoDetailViewModel(int orden, string opcion, ConsumosModel? consumo = null) 
    {
        // Consumo is set before the task starts, so a consumption's own detail is read first;
        // without one (a transfer) the requisitions come from orden and opcion.
        Consumo = consumo;
        _ = Task.Run(async () =>
        {
            if (Consumo != null) 
            {
                // A null ConsumoId is passed as an empty string.
                var detalle = await ConsumoService.GetConsumoDetalle(Consumo.ConsumoId ?? string.Empty);
                Requisiciones = new ObservableCollection<RequisicionJalneliaModel>(detalle);
            }

            // This also covers a consumption whose detail came back empty. With no rows, the list
            // falls back to GetRequisiciones(orden, opcion).
            if (Requisiciones.Any() == false)
            {
                var requisiciones = await RequisicionService.GetRequisiciones(orden, opcion);
                Requisiciones = new ObservableCollection<RequisicionJalneliaModel>(requisiciones);
            }            
        });
    }
}
