using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Core.Services.Dialog;
using ElroVan.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ElroVan.ViewModels;

class ArticuloExistenciaViewModel : BaseNotifyPropertyChanges
{
    private ObservableCollection<ArticuloExistenciaJalneliaModel> _Existencias = new ObservableCollection<ArticuloExistenciaJalneliaModel>();
    public ObservableCollection<ArticuloExistenciaJalneliaModel> Existencias
    {
        get
        {
            return _Existencias;
        }
        set
        {
            _Existencias = value;
            OnPropertyChanged(nameof(Existencias));
        }
    }

    /// <summary>
    /// Stock for the given id is fetched on a thread-pool thread. Existencias is replaced as a
    /// whole, and its change notification comes from that thread; a failing fetch is shown.
    /// </summary>
    public ArticuloExistenciaViewModel(string id)
    {
        Task.Run(async () =>
        {
            try
            {
                var result = await ArticuloExistenciaJalneliaService.GetExistencias(id);
                Existencias = new ObservableCollection<ArticuloExistenciaJalneliaModel>(result);
            }
            catch (Exception ex)
            {
                new DialogService().ShowMessage(ex.Message, "ERROR", TipoMessageDialog.Error);
            }
        });
    }
}
