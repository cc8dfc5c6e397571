/*
 * Page code-behind for the quote list: its export button pairs the quotes the view model lists
 * with all quote lines from CotizacionService and hands the flattened rows to ExcelService,
 * showing any failure in an error box.
 */
using ElroVan.Core.Services;
using ElroVan.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class CotizacionesView : Page
    {
        public CotizacionesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exports the quotes as listed, so the search filter carries into the file.
        /// </summary>
        private void ExportarButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is CotizacionViewModel viewModel)
            {
                try
                {
                    // ToList copies the bound list first; lines whose quote is not in it yield no
                    // rows.
                    ExcelService.ExportarCotizaciones(CotizacionService.ToCotizacionesExcel(viewModel.Cotizaciones.ToList(), CotizacionService.GetCotizacionLineas()));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }
}
