/*
 * Manages the driver list and a single edited driver, Conductor, using the dialog service given to
 * the constructor. The constructor starts a background load into Conductores. Save inserts a
 * driver whose ConductorId is Guid.Empty and updates any other one. Delete removes the driver
 * after the user confirms. Both reset Conductor to a new blank model on success, and Save posts
 * its list change back to the context it captured.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Core.Services.Dialog;
using ElroVan.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ElroVan.ViewModels;

internal class ConductoresViewModel : BaseNotifyPropertyChanges
{
    private readonly IDialogService _dialogService;
    private ObservableCollection<ConductorModel> _Conductores = [];
    /// <summary>
    /// The driver being edited; it holds an empty ConductorId until Insert stores it.
    /// </summary>
    private ConductorModel _Conductor = new();

    public ObservableCollection<ConductorModel> Conductores
    {
        get => _Conductores;
        set
        {
            _Conductores = value;
            OnPropertyChanged();
        }

    }

    public ConductorModel Conductor
    {
        get => _Conductor;
        set
        {
            _Conductor = value;
            OnPropertyChanged();
        }
    }

    public ConductoresViewModel(IDialogService dialogService)
    {
        _dialogService = dialogService;

        // The constructor returns before the drivers arrive; Conductores is replaced once
        // GetConductores completes.
        _ = Task.Run(async () =>
        {
            var datos = await ConductoresService.GetConductores();
            Conductores = new ObservableCollection<ConductorModel>(datos);
        });
    }

    RelayCommand? _SaveCommand;
    public ICommand SaveCommand => _SaveCommand ??= new(param => Save());

    void Save()
    {
        // Captured before Task.Run, because inside the pool task Current would not be the caller's
        // context. Post uses it to add the inserted driver on that context.
        var context = SynchronizationContext.Current;
        if (Conductor == null)
            return;

        _ = Task.Run(async () =>
        {
            try
            {
                // An empty or null name stops the save with a warning and calls no service.
                if (string.IsNullOrEmpty(Conductor.Nombre))
                {
                    _dialogService.ShowMessage("NOMBRE DE CONDUCTOR ES REQUERIDO", "VALIDADOR", TipoMessageDialog.Warning);
                    return;
                }

                // Guid.Empty marks a driver not yet stored. The driver returned by Insert is the
                // one added to the list.
                if (Conductor != null && Conductor.ConductorId == Guid.Empty)
                {
                    var conductor = await ConductoresService.Insert(Conductor);

                    context?.Post(_ =>
                    {
                        Conductores.Add(conductor);
                        Conductor = new();
                    }, null);
                }
                else
                {
                    // The list already holds an existing driver, so only the form is cleared after
                    // the update.
                    await ConductoresService.Update(Conductor ?? new());
                    Conductor = new();
                }
            }
            catch (Exception ex)
            {
                _dialogService.ShowMessage(ex.Message, "ERROR", TipoMessageDialog.Error);                
            }
            
        });
    }

    /// <summary>
    /// Unlike Save, this posts the work to the current context, not to a pool thread. The list
    /// entry and form are cleared only when the service reports at least one row deleted.
    /// </summary>
    public void Delete()
    {
        if (Conductor == null) return;

        if (_dialogService.ShowConfirmation("DESEA ELIMINAR EL CONDUCTOR ", "CONFIRMACION"))
        {
            // The driver is kept here, as the selection may change while the delete runs.
            var conductor = Conductor;
            SynchronizationContext.Current?.Post(async _ =>
            {
                try
                {
                    var eliminados = await ConductoresService.Delete(conductor);                

                    if (eliminados > 0)
                    {
                        Conductores.Remove(conductor);
                        Conductor = new();
                    }
                }
                catch (Exception ex)
                {
                    _dialogService.ShowMessage(ex.Message, "ERROR", TipoMessageDialog.Error);
                }
            }, null);
        }
    }
}
