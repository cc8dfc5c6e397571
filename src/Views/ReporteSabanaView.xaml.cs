/*
 * Collects a date range and several filter lists, generates the "sábana" report and exports it
 * through ExcelService. Each list box's SelectionChanged handler copies the current selection into
 * the ReporteSabanaViewModel held in DataContext. GenerarButton_Click then reads those collections
 * together with the two date pickers and the CambioFecha box, and passes them to
 * ReporteService.GetReporteSabana. While a report runs, the progress bar is shown and the button
 * is disabled; RemoveLoadState undoes both. ClearAllControls resets the controls and the view
 * model's selections together.
 */
namespace ElroVan.Views
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ElroVan.Core.Services;
    using ElroVan.Models;
    using ElroVan.ViewModels;

    public partial class ReporteSabanaView : Window
    {
        public ReporteSabanaView()
        {
            this.InitializeComponent();
        }

        private async void GenerarButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Comparing two nullable dates is false when either picker is empty, so this check
                // only rejects a range where both dates are set and the end comes first.
                if (FechaFinalDatePicker.SelectedDate < FechaInicioDatePicker.SelectedDate)
                {
                    _ = MessageBox.Show("LA FECHA FINAL NO DEBE SER MENOR A LA FECHA INICIO", "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Only the final date is required, so the start date may be null and is passed on
                // as null.
                if (FechaFinalDatePicker.SelectedDate != null)
                {
                    DateTime? finicio = FechaInicioDatePicker.SelectedDate;
                    DateTime ffinal = FechaFinalDatePicker.SelectedDate.Value;
                    // The busy state is set here and is cleared only by RemoveLoadState in the
                    // inner finally block.
                    StatusProgressBar.Visibility = Visibility.Visible;
                    GenerarButton.IsEnabled = false;
                    if (this.DataContext is ReporteSabanaViewModel context)
                    {
                        await Task.Run(() =>
                        {
                            // The work is marshalled back to the UI thread because it reads
                            // CambioFecha and may show a MessageBox, and both need the dispatcher
                            // thread.
                            _ = Application.Current.Dispatcher.Invoke(async () =>
                            {
                                try
                                {
                                    var dataResult = await ReporteService.GetReporteSabana(finicio, ffinal, context.ResponsableGarantiasSelected, context.MarcasSelected, context.EstadosSelected, context.RazonesSelected, CambioFecha.IsChecked.Value);

                                    // Rows are sorted by IdOrden before export, so the sheet order
                                    // does not depend on the order the service returns them in.
                                    ExcelService.ExportReporteSabana(dataResult.OrderBy(x => x.IdOrden));
                                }
                                catch (Exception ex)
                                {
                                    _ = MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                finally
                                {
                                    // Runs after a successful export and after a failure alike, so
                                    // the button is enabled again in both cases.
                                    this.RemoveLoadState();
                                }
                            });
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                _ = MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void RemoveLoadState()
        {
            StatusProgressBar.Visibility = Visibility.Hidden;
            GenerarButton!.IsEnabled = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Defaults the end of the range to the current date, so generating a report only
            // requires picking a start date.
            FechaFinalDatePicker.SelectedDate = DateTime.Now;
        }

        private void FechaFinalDatePicker_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = IsInvalidDateInput(e.Text);
        }

        private void FechaInicioDatePicker_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = IsInvalidDateInput(e.Text);
        }

        /// <summary>
        /// Returns true when the typed text holds any character other than a digit or '/'. The
        /// PreviewTextInput handlers then mark the event handled, which drops that text: "5" and
        /// "/" get through, while "a" or "-" are blocked.
        /// </summary>
        private bool IsInvalidDateInput(string input)
        {
            Regex regex = new(@"[^0-9/]");
            return regex.IsMatch(input);
        }

        /// <summary>
        /// Gathers the selected ResponsableGarantiaJalnelia items and merges them into the view
        /// model's selection, as described in the comment inside.
        /// </summary>
        private void ResponsablesGarantiasListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                List<ResponsableGarantiaJalnelia> responsables = [];
                foreach (var selectedItem in this.ResponsablesGarantiasListBox.SelectedItems)
                {
                    if (selectedItem is ResponsableGarantiaJalnelia responsable)
                    {
                        responsables.Add(responsable);
                    }
                }

                if (this.DataContext is ReporteSabanaViewModel context)
                {
                    // Unlike the other lists, responsables are merged into the existing selection
                    // by IdResponsable: those listed now follow the list box, those chosen under
                    // another garantía stay until ClearAllControls empties them.
                    List<ResponsableGarantiaJalnelia> seleccionados = [.. context.ResponsableGarantiasSelected.Where(x => !this.ResponsablesGarantiasListBox.Items.OfType<ResponsableGarantiaJalnelia>().Any(y => y.IdResponsable == x.IdResponsable))];
                    // Example: the list shows ids 3 and 4, the previous selection is {1, 3}, and
                    // only 4 is selected now. Id 1 is kept because it is not listed, 3 is dropped,
                    // and 4 is added, giving {1, 4}. The Contains check keeps each IdResponsable
                    // at most once.
                    seleccionados.AddRange(responsables.Where(x => !seleccionados.Select(y => y.IdResponsable).Contains(x.IdResponsable)));
                    // Assigns a new collection rather than changing the existing one in place.
                    context.ResponsableGarantiasSelected = [.. seleccionados];
                }
            }
            catch (Exception ex)
            {
                _ = MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Replaces the view model's marcas with exactly what the list box has selected now,
        /// including an empty set when nothing is selected.
        /// </summary>
        private void MarcasListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                List<MarcaModel> marcas = [];
                foreach (var selectedItem in this.MarcasListBox.SelectedItems)
                {
                    if (selectedItem is MarcaModel marcaModel)
                    {
                        marcas.Add(marcaModel);
                    }
                }

                if (this.DataContext is ReporteSabanaViewModel context)
                {
                    context.MarcasSelected = [.. marcas];
                }
            }
            catch (Exception ex)
            {
                _ = MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Replaces EstadosSelected wholesale, in the same way as the marcas handler.
        /// </summary>
        private void EstadosListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                List<EstadoModel> estados = [];
                foreach (var selectedItem in this.EstadosListBox.SelectedItems)
                {
                    if (selectedItem is EstadoModel estadoModel)
                    {
                        estados.Add(estadoModel);
                    }
                }

                if (this.DataContext is ReporteSabanaViewModel context)
                {
                    context.EstadosSelected = [.. estados];
                }
            }
            catch (Exception ex)
            {
                _ = MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void LimpiarButton_Click(object sender, RoutedEventArgs e)
        {
            this.ClearAllControls();
        }

        /// <summary>
        /// When checked, loads every responsable into the list and selects them all; that selection
        /// raises ResponsablesGarantiasListBox_SelectionChanged, which fills
        /// ResponsableGarantiasSelected. When unchecked, it resets every filter, but only if the
        /// list has items.
        /// </summary>
        private async void TodosResponsablesCheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox? checkBox = sender as CheckBox;

            if (checkBox != null)
            {
                if (checkBox.IsChecked == true)
                {
                    if (this.DataContext is ReporteSabanaViewModel context)
                    {
                        var resGarantias = await ResponsableGarantiaService.GetAllResponsablesGarantias();
                        context.ResponsableGarantias = [.. resGarantias];
                        // SelectAll is skipped on an empty result, so no selection change is
                        // raised.
                        if (resGarantias.Any())
                        {
                            this.ResponsablesGarantiasListBox.SelectAll();
                        }
                    }
                }
                else
                {
                    if (this.ResponsablesGarantiasListBox.Items.Count > 0)
                    {
                        this.ClearAllControls();
                    }
                }
            }
        }

        /// <summary>
        /// Lists the responsables of the chosen garantía, as "Todos" lists all of them.
        /// </summary>
        private async void GarantiasComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // After ClearAllControls sets SelectedIndex to -1, SelectedItem is null, so this
                // handler does nothing and the list keeps its previous items.
                if (this.GarantiasComboBox.SelectedItem is GarantiaModel garantia && this.DataContext is ReporteSabanaViewModel context)
                {
                    var resGarantias = await ResponsableGarantiaService.GetAllResponsablesGarantias();
                    context.ResponsableGarantias = [.. resGarantias.Where(x => x.IdGarantia == garantia.IdGarantia)];
                }
            }
            catch (Exception ex)
            {
                _ = MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The UnselectAll calls raise each list's SelectionChanged handler. The view model
        /// collections are still reset explicitly afterwards, because the responsables merge keeps
        /// entries that belong to garantías no longer listed.
        /// </summary>
        private void ClearAllControls()
        {
            this.GarantiasComboBox.SelectedIndex = -1;
            this.ResponsablesGarantiasListBox.UnselectAll();
            this.MarcasListBox.UnselectAll();
            this.EstadosListBox.UnselectAll();
            this.RazonesListBox.UnselectAll();
            if (this.TodosResponsablesCheckBox.IsChecked == true)
            {
                this.TodosResponsablesCheckBox.IsChecked = false;
            }

            if (this.DataContext is ReporteSabanaViewModel context)
            {
                context.ResponsableGarantiasSelected = [];
                context.EstadosSelected = [];
                context.MarcasSelected = [];
                context.EstadosSelected = [];
                context.RazonesSelected = [];
            }
        }

        /// <summary>
        /// Replaces RazonesSelected with the current selection, in the same way as the marcas and
        /// estados handlers.
        /// </summary>
        private void RazonesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                List<RazonModel> razones = [];
                foreach (var selectedItem in this.RazonesListBox.SelectedItems)
                {
                    if (selectedItem is RazonModel razonModel)
                    {
                        razones.Add(razonModel);
                    }
                }

                if (this.DataContext is ReporteSabanaViewModel context)
                {
                    context.RazonesSelected = [.. razones];
                }
            }
            catch (Exception ex)
            {
                _ = MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
