/*
 * Backs the existing-inventory rotation report window. As in the general inventory window, list
 * selections are copied into the view model's BodegaSelected, and a checkbox selects or clears
 * every bodega. Generating wraps each selected code in an XML element and passes that XML text to
 * ReporteService together with the view model's four high and medium rotation bounds. The result
 * replaces Data, and exporting sends Data to ExcelService.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElroVan.Core.Services;
using ElroVan.Models;
using ElroVan.ViewModels;
using System.Xml.Linq;

namespace ElroVan.Views
{
    /// <summary>
    /// Lógica de interacción para ReporteRotacionInventarioExistente.xaml
    /// </summary>
    public partial class ReporteRotacionInventarioExistente : Window
    {
        public ReporteRotacionInventarioExistente()
        {
            InitializeComponent();
        }

        private void BodegasListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var lista = new List<BodegaSoftlandModel>();

                // Entries that are not BodegaSoftlandModel are ignored, and BodegaSelected is
                // replaced as a whole with the current selection.
                foreach (object item in this.BodegasListBox.SelectedItems)
                {
                    if (item is BodegaSoftlandModel bodega)
                    {
                        lista.Add(bodega);
                    }
                }

                ReporteRotacionInventarioExistenteViewModel? model = this.DataContext as ReporteRotacionInventarioExistenteViewModel;
                if (model != null)
                    model.BodegaSelected = new ObservableCollection<BodegaSoftlandModel>(lista);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void RotacionInventarioExistenteDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private async void GenerarButton_Click(object sender, RoutedEventArgs e)
        {
            // This element is built outside the try. When DataContext is not the expected view
            // model, the handler returns without querying.
            var listaBodegas = new XElement("ROOT");
            var model = this.DataContext as ReporteRotacionInventarioExistenteViewModel;
            if (model != null)
            {
                try
                {
                    foreach (var bodega in model.BodegaSelected)
                    {
                        var row = new XElement("Bodega");
                        // Each code becomes an Id attribute. SetAttributeValue with a null value
                        // adds no attribute, so a bodega without a code gives a bare Bodega
                        // element.
                        row.SetAttributeValue("Id", bodega.Codigo);
                        listaBodegas.Add(row);
                    }

                    // The interpolation turns the XElement into its XML text. For example, codes
                    // 01 and 05 give a ROOT holding <Bodega Id="01" /> and <Bodega Id="05" />, and
                    // no selection gives <ROOT />. The bounds go maximum before minimum, high
                    // rotation before medium.
                    var lista = await ReporteService.GetRotacionInventarioExistente(model.MaximaAltaRotacion, model.MinimaAltaRotacion, model.MaximaMediaRotacion, model.MinimaMediaRotacion, $"{listaBodegas}");
                    // A null result leaves the Data already shown untouched.
                    if (lista != null)
                    {
                        model.Data = new ObservableCollection<ReporteRotacionInventarioExistenteModel>(lista);
                    }
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void ExportarButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ReporteRotacionInventarioExistenteViewModel? viewModel = this.DataContext as ReporteRotacionInventarioExistenteViewModel;
                if (viewModel != null)
                {
                    ExcelService.ExportarReporteRotacionInventarioExistente(viewModel.Data);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void AllSelectedCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // An indeterminate checkbox counts as unchecked, so the list is cleared. The resulting
            // change to SelectedItems is what BodegasListBox_SelectionChanged reads.
            if (this.AllSelectedCheckBox.IsChecked ?? false)
            {
                this.BodegasListBox.SelectAll();
            }
            else
            {
                this.BodegasListBox.UnselectAll();
            }
        }
    }
}
