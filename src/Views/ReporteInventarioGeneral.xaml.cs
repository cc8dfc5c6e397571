/*
 * Backs the general inventory report window, where the user picks bodegas from a multi-select list
 * and generates a report for them. Selection changes are copied into the view model's
 * BodegaSelected, and a checkbox can select or clear every entry. Generating builds a quoted code
 * list from BodegaSelected, fetches rows through ReporteService and replaces the view model's
 * Data. Exporting sends Data to ExcelService with a bodega label. Each handler wrapped in a try
 * shows failures in an error message box.
 */
using ElroVan.Core.Services;
using ElroVan.Models;
using ElroVan.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Grid = System.Windows.Controls.Grid;

namespace ElroVan.Views
{
    /// <summary>
    /// Lógica de interacción para ReporteInventarioGeneral.xaml
    /// </summary>
    public partial class ReporteInventarioGeneral : Window
    {
        public ReporteInventarioGeneral()
        {
            InitializeComponent();
        }

        private void BodegasListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var lista = new List<BodegaSoftlandModel>();

                // Only items that are BodegaSoftlandModel are kept; anything else in SelectedItems
                // is skipped.
                foreach (object item in this.BodegasListBox.SelectedItems)
                {
                    if (item is BodegaSoftlandModel bodega)
                    {
                        lista.Add(bodega);
                    }
                }

                ReporteInventarioGeneralViewModel? model = this.DataContext as ReporteInventarioGeneralViewModel;
                // A new collection is assigned on every change instead of editing the existing
                // one, so BodegaSelected matches the current selection. An empty selection gives
                // an empty collection.
                if (model != null)
                    model.BodegaSelected = new ObservableCollection<BodegaSoftlandModel>(lista);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void InventarioGeneralDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ReporteInventarioGeneralViewModel? viewModel = this.DataContext as ReporteInventarioGeneralViewModel;
                if (viewModel != null)
                {
                    // The label comes from Bodega, not from BodegaSelected. For example, code 01
                    // and name Central give "01, Central".
                    ExcelService.ExportarReporteInventarioGeneral(viewModel.Data, 
                        $"{viewModel.Bodega.Codigo}, {viewModel.Bodega.Nombre}");
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private async void GenerarButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ReporteInventarioGeneralViewModel? model = this.DataContext as ReporteInventarioGeneralViewModel;
                // The guard checks Bodega, not BodegaSelected.
                if (model != null && model.Bodega != null)
                {
                    // Each code is wrapped in single quotes and the codes are joined with commas,
                    // so codes 01 and 05 produce '01','05'. No selection produces an empty string.
                    var lista = await ReporteService.GetInventarioGeneral($"{string.Join(",", model.BodegaSelected.Select(x => $"'{x.Codigo}'"))}");
                    model.Data = new ObservableCollection<ReporteInventarioGeneralModel>(lista);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void SeleccionBodegas_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate state counts as unchecked and
            // clears the list. Both calls change SelectedItems, which
            // BodegasListBox_SelectionChanged reads.
            if (this.SeleccionBodegas.IsChecked ?? false)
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
