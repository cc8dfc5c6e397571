/*
 * Report window for requisitions assigned to technicians. Search has the
 * RequisicionAsignadaTecnicoViewModel run its query. Exportar writes whatever the view model's
 * Data holds at that moment, so exporting before any search writes that initial content. Both
 * handlers show any exception in an error box.
 */
using System.Windows;
using System.Windows.Controls;
using ElroVan.Core.Services;
using ElroVan.ViewModels;

namespace ElroVan.Views
{
    public partial class RequisicionAsignadoTecnicoReporteView : Window
    {
        public RequisicionAsignadoTecnicoReporteView()
        {
            InitializeComponent();
        }

        private async void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext is RequisicionAsignadaTecnicoViewModel viewModel)
                {
                    // Awaited inside the try, so a failing query reaches the message box instead
                    // of escaping the async void handler.
                    await viewModel.Search();
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void ExportarButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext is RequisicionAsignadaTecnicoViewModel viewModel)
                {
                    ExcelService.ExportarRequisicionesAsignadasTecnicos(viewModel.Data);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
