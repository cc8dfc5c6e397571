/*
 * Keeps the list of articles chosen for the cost list, with a picker list beside it. After
 * construction it loads every article, then the stored cost entries, and shows those entries as
 * already added. Commands add the selected picker article, which is skipped if already present, or
 * save the whole added list. EliminarArticuloAgregado removes the selected added article both from
 * storage and from the list. Articulos feeds the picker, while ArticulosAgregados is what Save
 * sends.
 */
using ElroVan.Core.Services;
using ElroVan.Core.Services.Dialog;
using ElroVan.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using ElroVan.Core;

namespace ElroVan.ViewModels;

class AgregarCostoMOViewModel : BaseNotifyPropertyChanges
{
    private ObservableCollection<ArticuloSoftlandModel> _Articulos = new ObservableCollection<ArticuloSoftlandModel>();
    public ObservableCollection<ArticuloSoftlandModel> Articulos
    {
        get
        {
            return _Articulos;
        }
        set
        {
            _Articulos = value;
            OnPropertyChanged(nameof(Articulos));
        }
    }

    private ObservableCollection<ArticuloSoftlandModel> _ArticulosAgregados = new ObservableCollection<ArticuloSoftlandModel>();
    public ObservableCollection<ArticuloSoftlandModel> ArticulosAgregados
    {
        get
        {
            return _ArticulosAgregados;
        }
        set
        {
            _ArticulosAgregados = value;
            OnPropertyChanged(nameof(ArticulosAgregados));
        }
    }

    private ArticuloSoftlandModel _Articulo;
    public ArticuloSoftlandModel Articulo
    {
        get
        {
            return _Articulo;
        }
        set
        {
            _Articulo = value;
            OnPropertyChanged(nameof(Articulo));
        }
    }

    private ArticuloSoftlandModel _ArticuloAgregado;
    public ArticuloSoftlandModel ArticuloAgregado
    {
        get
        {
            return _ArticuloAgregado;
        }
        set
        {
            _ArticuloAgregado = value;
            OnPropertyChanged(nameof(ArticuloAgregado));
        }
    }

    private readonly IDialogService _DialogService;

    public AgregarCostoMOViewModel(IDialogService dialogService)
    {
        _DialogService = dialogService;

        // Loading is posted to the current synchronization context, so it runs after the
        // constructor returns, on the thread that built the view model; when Current is null
        // nothing is loaded. Articulos must be filled before the stored costs can be matched
        // against it.
        SynchronizationContext.Current?.Post(async _ =>
        {
            try
            {
                var result = await ArticuloSoftlandService.GetAll();
                Articulos = new ObservableCollection<ArticuloSoftlandModel>(result);

                var costos = await CotiCostosMOService.GetAll();
                if (costos.Any())
                {
                    // Each stored cost is matched by its Articulo code, and the matching object
                    // from Articulos itself is added to ArticulosAgregados.
                    costos.ToList().ForEach(costo =>
                    {
                        // A stored code with no match in Articulos is left out of the list.
                        var articulo = Articulos.FirstOrDefault(x => x.Articulo != null && x.Articulo.Equals(costo.Articulo));
                        if (articulo != null)
                            ArticulosAgregados.Add(articulo);
                    });
                }
            }
            catch (Exception ex)
            {
                // A failure in either fetch stops the load at that point, and whatever was already
                // loaded stays in the lists.
                _DialogService.ShowMessage(ex.Message, "ERROR", TipoMessageDialog.Error);
            }
        }, null);


    }

    private RelayCommand _AddCommand;
    public ICommand AddCommand
    {
        get
        {
            // The command is created on first read and then reused, so every binding gets the same
            // object.
            if (_AddCommand == null)
            {
                _AddCommand = new RelayCommand(param => Add());
            }

            return _AddCommand;
        }
    }

    private RelayCommand _SaveCommand;
    public ICommand SaveCommand
    {
        get
        {
            if (_SaveCommand == null)
            {
                _SaveCommand = new RelayCommand(param => Save());
            }

            return _SaveCommand;
        }
    }

    private async void Save()
    {
        // An empty list saves nothing and shows no message. Insert receives the whole list,
        // including articles that came from stored costs.
        if(ArticulosAgregados != null && ArticulosAgregados.Any())
        {
            try
            {
                if (await CotiCostosMOService.Insert(ArticulosAgregados))
                {
                    // The message appears only when Insert returns true; a false result shows
                    // nothing.
                    _DialogService.ShowMessage("COSTOS PARA MANO OBRA GUARDADOS CON EXITO","GUARDADO", TipoMessageDialog.Information);
                }
            }
            catch (Exception ex)
            {
                _DialogService.ShowMessage(ex.Message, "ERROR", TipoMessageDialog.Error);
            }
        }
    }

    private void Add()
    {
        if(Articulo != null)
        {
            // Picking the same article twice leaves a single entry in the list.
            if (!ArticulosAgregados.Contains(Articulo))
            {
                ArticulosAgregados.Add(Articulo);
            }
        }
    }

    public void EliminarArticuloAgregado()
    {
        if(ArticuloAgregado != null)
        {
            // The stored entry is deleted by its code, with a null code sent as an empty string,
            // and the row is then taken out of the list.
            CotiCostosMOService.Delete(ArticuloAgregado.Articulo ?? string.Empty);
            ArticulosAgregados.Remove(ArticuloAgregado);
        }
    }
}
