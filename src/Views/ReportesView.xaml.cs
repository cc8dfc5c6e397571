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

        /// <summary>
        /// The report windows are modeless, so the menu page stays usable and the same report can
        /// be opened more than once.
        /// </summary>
        private void RepuestosAsignadosButton_Click(object sender, RoutedEventArgs e)
        {
            RequisicionAsignadaTecnicoViewModel vm = new();
            RequisicionAsignadoTecnicoReporteView admin = new()
            {
                DataContext = vm
            };
            admin.Show();
        }

        private void AplicacionConsumosButton_Click(object sender, RoutedEventArgs e)
        {
            ReporteConsumosAplicadosViewModel vm = new();
            ReporteConsumosAplicados admin = new()
            {
                DataContext = vm
            };
            admin.Show();
        }

        private void RotacionInventarioExistente_Click(object sender, RoutedEventArgs e)
        {
            ReporteRotacionInventarioExistenteViewModel vm = new();
            ReporteRotacionInventarioExistente admin = new()
            {
                DataContext = vm
            };
            admin.Show();
        }

        private void InventarioGeneralButton_Click(object sender, RoutedEventArgs e)
        {
            ReporteInventarioGeneralViewModel vm = new();
            ReporteInventarioGeneral admin = new()
            {
                DataContext = vm
            };
            admin.Show();
        }

        /// <summary>
        /// Each click opens a new independent window with its own fresh view model; earlier windows
        /// stay open and keep their filters.
        /// </summary>
        private void ReporteSabana_Click(object sender, RoutedEventArgs e)
        {
            ReporteSabanaView admin = new()
            {
                DataContext = new ReporteSabanaViewModel()
            };
            admin.Show();
        }
    }
}
