/*
 * Service-order page code-behind. Pressing Enter in the search box asks the OrdenServicioViewModel
 * to refresh. The export button fetches the requisition sheet for the view model's order through
 * RequisicionService and writes it with ExcelService. Both handlers show failures in an error box.
 */
using ElroVan.Core.Services;
using ElroVan.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElroVan.Views
{
    public partial class OrdenServicioView : Page
    {
        public OrdenServicioView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Enter lists the requisitions of the typed service order.
        /// </summary>
        private async void BuscarTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Other keys are ignored, so typing alone never triggers a query.
            if (e.Key == Key.Enter && DataContext is OrdenServicioViewModel vm)
            {
                try
                {
                    await vm.RefreshAsync();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Writes the requisition sheet of the typed service order.
        /// </summary>
        private async void ExportarButton_Click(object sender, RoutedEventArgs e)
        {
            // Orden must hold an int; while it is null, the click does nothing.
            if (DataContext is OrdenServicioViewModel vm && vm.Orden is int orden)
            {
                try
                {
                    // Opcion is read from the view model type itself, not from this instance; the
                    // await keeps fetch errors inside the try.
                    ExcelService.ExportRequisicion(await RequisicionService.GetExcelFormatRequisicion(orden, OrdenServicioViewModel.Opcion));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }
}
