/*
 * Page of buttons, each of which opens one report window. Every click creates a new view model,
 * sets it as the DataContext of a new window, and shows that window without blocking, so several
 * report windows can be open at once.
 */
namespace ElroVan.Views
{
    using System.Windows.Controls;
    using System.Windows;
    using ElroVan.ViewModels;

    /// <summary>
    /// Interaction logic for ReportesView.xaml
    /// </summary>
    public partial class ReportesView : Page
    {
        public ReportesView()
        {
            this.InitializeComponent();
        }

        private void RepuestosAsignadosButton_Click(object sender, RoutedEventArgs e)
        {
            // A fresh view model for each click means that the filters chosen in one window never
            // carry over to another window.
            RequisicionAsignadaTecnicoViewModel vm = new();
            RequisicionAsignadoTecnicoReporteView ventana = new()
            {
                DataContext = vm
            };
            ventana.Show();
        }

        private void AplicacionConsumosButton_Click(object sender, RoutedEventArgs e)
        {
            ReporteConsumosAplicadosViewModel vm = new();
            ReporteConsumosAplicados ventana = new()
            {
                DataContext = vm
            };
            ventana.Show();
        }

        private void RotacionInventarioExistenteButton_Click(object sender, RoutedEventArgs e)
        {
            ReporteRotacionInventarioExistenteViewModel vm = new();
            ReporteRotacionInventarioExistente ventana = new()
            {
                DataContext = vm
            };
            ventana.Show();
        }

        private void InventarioGeneralButton_Click(object sender, RoutedEventArgs e)
        {
            ReporteInventarioGeneralViewModel vm = new();
            ReporteInventarioGeneral ventana = new()
            {
                DataContext = vm
            };
            ventana.Show();
        }

        /// <summary>
        /// Opens the window handled by ReporteSabanaView, whose handlers expect a
        /// ReporteSabanaViewModel as DataContext and ignore their input otherwise.
        /// </summary>
        private void ReporteSabanaButton_Click(object sender, RoutedEventArgs e)
        {
            ReporteSabanaView ventana = new()
            {
                DataContext = new ReporteSabanaViewModel()
            };
            ventana.Show();
        }
    }
}
