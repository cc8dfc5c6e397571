/*
 * Backs the applied-consumption report window: the search button asks the window's view model to
 * run its query, and the Excel and PDF buttons export the rows the ConsumosAplicadosDataGrid
 * currently shows. Each handler first casts DataContext to ReporteConsumosAplicadosViewModel and
 * does nothing if that cast fails. Each handler also catches any exception and shows its message
 * in an error box instead of letting it escape.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.EntityFrameworkCore;
using ElroVan.Models;
using ElroVan.ViewModels;

namespace ElroVan.Views
{
    /// <summary>
    /// Lógica de interacción para ReporteConsumosAplicados.xaml
    /// </summary>
    public partial class ReporteConsumosAplicados : Window
    {
        public ReporteConsumosAplicados()
        {
            InitializeComponent();
        }

        // ***********************
        // FUNCIONES DE LA VISTA *
        // ***********************
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// This is an async void event handler, so the try around the await is what stops a failed
        /// Search from escaping to the dispatcher.
        /// </summary>
        private async void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext is ReporteConsumosAplicadosViewModel viewModel)
                {
                    await viewModel.Search();
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void ExcelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var viewModel = this.DataContext as ReporteConsumosAplicadosViewModel;
                var lista = this.ConsumosAplicadosDataGrid.ItemsSource as IEnumerable<ReporteConsumoAplicadoModel>;
                // The export runs only when the grid holds ReporteConsumoAplicadoModel rows, at
                // least one row exists and the view model is attached. An empty or unbound grid
                // exits without any message.
                if (lista != null && lista.Any() && viewModel != null)
                {
                    Core.Services.ExcelService.ExportarReporteConsumosAplicados(lista);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void PdfButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var viewModel = this.DataContext as ReporteConsumosAplicadosViewModel;
                var lista = this.ConsumosAplicadosDataGrid.ItemsSource as IEnumerable<ReporteConsumoAplicadoModel>;
                if (lista != null && lista.Any() && viewModel != null)
                {
                    // Unlike the Excel export, the PDF export also takes the date range from the
                    // view model.
                    Core.Services.PdfService.ExportarConsumosAplicados(viewModel.FechaInicio, viewModel.FechaFinal, lista, "");
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
