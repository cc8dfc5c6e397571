/*
 * Backs a vehicle list: the constructor fills Vehiculos from VehiculoService in the background,
 * while Save and Delete act on the Vehiculo currently held and then reset it to a new
 * VehiculoModel. Save chooses between insert and update by whether VehiculoId is Guid.Empty, and
 * hands the inserted record to the SynchronizationContext captured at call time, so the collection
 * is changed there. Delete asks for confirmation through the dialog service before it posts its
 * work to the current context. Errors from either path are shown as error dialogs.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Core.Services.Dialog;
using ElroVan.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ElroVan.ViewModels
{
    internal class VehiculosViewModel : BaseNotifyPropertyChanges
    {
        private readonly IDialogService _dialogService;

        private ObservableCollection<VehiculoModel> _Vehiculos = new ObservableCollection<VehiculoModel>();
        private VehiculoModel _Vehiculo = new VehiculoModel();

        public ObservableCollection<VehiculoModel> Vehiculos
        {
            get { return _Vehiculos; }
            set
            {
                _Vehiculos = value;
                OnPropertyChanged(nameof(Vehiculos));
            }
        }

        public VehiculoModel? Vehiculo
        {
            get { return _Vehiculo; }
            set
            {
                _Vehiculo = value;
                OnPropertyChanged(nameof(Vehiculo));
            }
        }

        public VehiculosViewModel(IDialogService dialogService)
        {
            _dialogService = dialogService;

            // Loading runs on a thread-pool task, so the constructor returns before the data is
            // in; the collection is then replaced as a whole, which raises a change for Vehiculos
            // instead of adding items one by one.
            Task.Run(async () =>
            {
                var vehiculos = await VehiculoService.GetVehiculos();

                Vehiculos = new ObservableCollection<VehiculoModel>(vehiculos);
            });
        }

        private RelayCommand? _SaveCommand;
        public ICommand SaveCommand
        {
            get
            {
                // The command is created on the first read and reused after that; its parameter is
                // ignored.
                if (_SaveCommand == null)
                {
                    _SaveCommand = new RelayCommand(param => Save());
                }

                return _SaveCommand;
            }
        }

        private void Save()
        {

            if (Vehiculo != null)
            {
                // Captured before Task.Run, because inside the task Current is no longer the
                // caller's context; if the caller has none, the post below is skipped and the new
                // record is not added to Vehiculos.
                SynchronizationContext? context = SynchronizationContext.Current;

                Task.Run(async () =>
                {
                    try
                    {

                        // Validation runs inside the task, so a null or empty Placa ends the save
                        // right after the warning.
                        if (string.IsNullOrEmpty(Vehiculo.Placa))
                        {
                            _dialogService.ShowMessage("PLACA DEL VEHICULO ES REQUERIDA", "VALIDADOR", TipoMessageDialog.Warning);
                            return;
                        }

                        // A Guid.Empty id marks a vehicle not yet stored; any other id goes to
                        // Update below.
                        if (Vehiculo != null && Vehiculo.VehiculoId == Guid.Empty)
                        {

                            VehiculoModel vehiculo = await VehiculoService.Insert(Vehiculo);

                            // The record returned by Insert, not the edited instance, is what gets
                            // added to the list.
                            context?.Post(_ =>
                            {
                                Vehiculos.Add(vehiculo);

                                Vehiculo = new VehiculoModel();
                            }, null);

                            return;
                        }

                        // After an update the list is left as it is; only the held Vehiculo is
                        // replaced.
                        await VehiculoService.Update(Vehiculo ?? new VehiculoModel());

                        Vehiculo = new VehiculoModel();
                    }
                    catch (Exception ex)
                    {
                        _dialogService.ShowMessage(ex.Message, "ERROR", TipoMessageDialog.Error);
                    }
                });
            }
        }

        /// <summary>
        /// Unlike Save, this is a plain public method, not a command; it does nothing when no
        /// vehicle is held or when the user declines.
        /// </summary>
        public void Delete()
        {
            if (Vehiculo != null)
            {

                if (_dialogService.ShowConfirmation($"DESEA ELIMINAR EL VEHICULO ", "CONFIRMACION"))
                {

                    // The vehicle is kept here, as the selection may change while the delete runs.
                    var vehiculo = Vehiculo;
                    // The async work is posted to the caller's context, so the removal from
                    // Vehiculos and the reset run there; with no current context, nothing is
                    // deleted.
                    SynchronizationContext.Current?.Post(async _ =>
                    {
                        try
                        {
                            int eliminados = await VehiculoService.Delete(vehiculo);

                            // Only a positive count from the service removes the item; zero leaves
                            // both the list and the held vehicle as they were.
                            if (eliminados > 0)
                            {
                                Vehiculos.Remove(vehiculo);
                                Vehiculo = new VehiculoModel();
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
    }
}
