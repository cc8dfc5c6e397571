/*
 * Window that asks ConsumoService for the consumptions between the two picked dates and passes
 * them to ExcelService for export, reporting any failure in an error box.
 */
using ElroVan.Core.Services;
using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    /// <summary>
    /// Exports to Excel the consumptions applied between two dates, both included.
    /// </summary>
    public partial class ExportExcelConsumoView : Window
    {
        public ExportExcelConsumoView()
        {
            InitializeComponent();
            // Both pickers start on today, so an untouched window exports today's consumptions.
            FechaInicioDatePicker.SelectedDate = FechaFinalDatePicker.SelectedDate = DateTime.Today;
        }

        private async void ExportarButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A cleared picker falls back to today, so a null date never reaches the service.
                var consumos = await ConsumoService.GetConsumosByFechas(FechaInicioDatePicker.SelectedDate ?? DateTime.Today, FechaFinalDatePicker.SelectedDate ?? DateTime.Today);
                ExcelService.ExportConsumoByDates(consumos);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
