using ElroVan.Core.Functions;
using ElroVan.Core.Services;
using ElroVan.Models;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ElroVan.Views
{
    /// <summary>
    /// Lógica de interacción para BackOrderFacturacionDetalleView.xaml
    /// </summary>
    public partial class BackOrderFacturacionDetalleView : Window
    {
        public BackOrderFacturacion BackOrder { get; set; }
        /// <summary>
        /// Each LoadData call replaces this collection rather than clearing it, so the grid is
        /// re-pointed at the new one every time; it stays empty when BackOrder is null.
        /// </summary>
        private ObservableCollection<BackOrderFacturacionDetalle> Detalle = new ObservableCollection<BackOrderFacturacionDetalle>();
        public BackOrderFacturacionDetalleView()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
            LoadStatusBackOrder();
        }

        private async void ProcesarButton_Click(object sender, RoutedEventArgs e)
        {
            // A row is pending when it is not invoiced but has a Factura typed in, or when it is
            // flagged Modificado. For example, Facturado=false with Factura "F1" qualifies, while
            // Facturado=true and unmodified does not. Only rows currently in the grid are
            // considered.
            var _Pendientes = BackOrderDetalleDataGrid
                            .Items
                            .OfType<BackOrderFacturacionDetalle>()
                            .Where(x => (!x.Facturado && !string.IsNullOrEmpty(x.Factura)) || x.Modificado)
                            .ToList();
            if(_Pendientes.Any())
            {
                try
                {
                    await BackOrderFacturacionService.BulkCopyBackOrderFacturacionDetalle(ListToDataTable.ConvertToDataTable<BackOrderFacturacionDetalle>(_Pendientes));
                    // Reloading also resets the grid to the full list, even if the Pendientes
                    // filter was active.
                    LoadData();
                    LoadStatusBackOrder();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }    
        }

        private void BackOrderDetalleDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (string.Equals(e.Column.Header?.ToString(), "Factura", StringComparison.OrdinalIgnoreCase))
            {
                if (e.Row.Item is BackOrderFacturacionDetalle _Detalle)
                {
                    if (e.EditingElement is TextBox _Text)
                    {
                        // CellEditEnding fires before the edit is written back to the row, so
                        // Factura still holds the old value here. An emptied cell or unchanged
                        // text sets Modificado to false.
                        _Detalle.Modificado = !string.IsNullOrEmpty(_Text.Text) && _Text.Text != _Detalle.Factura;
                        // The refresh is queued at Background priority because refreshing Items
                        // while the cell edit is still open is not allowed, so it runs once the
                        // edit has finished.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateGrid();
                        }), DispatcherPriority.Background);
                    }
                }
            }
        }

        private void LoadStatusBackOrder()
        {
            // The counts come from the whole Detalle list rather than the grid, so the status text
            // is the same under either filter.
            var _Facturados = Detalle.Where(x => x.Facturado).Count();
            var _Total = Detalle.Count();
            StatusBackOrder.Text = $"ORDENES FACTURADAS {_Facturados} / {_Total}";
        }

        private void TodosButton_Click(object sender, RoutedEventArgs e)
        {
            BackOrderDetalleDataGrid.ItemsSource = Detalle;
            UpdateGrid();
        }

        private void UpdateGrid()
        {
            try
            {
                BackOrderDetalleDataGrid.Items.Refresh();
                BackOrderDetalleDataGrid.UpdateLayout();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void LoadData()
        {
            if (BackOrder != null)
            {
                Detalle = new ObservableCollection<BackOrderFacturacionDetalle>(BackOrderFacturacionService.GetDetalleAll(BackOrder));
                BackOrderDetalleDataGrid.ItemsSource = Detalle;
            }
        }

        private void PendientesButton_Click(object sender, RoutedEventArgs e)
        {
            // This is a separate List of the uninvoiced rows. Edits still reach the same row
            // objects, but Detalle itself is unchanged.
            BackOrderDetalleDataGrid.ItemsSource = Detalle
                                                .Where(x => x.Facturado == false)
                                                .ToList();
            UpdateGrid();
        }

        private void DownloadButton_Click(object sender, RoutedEventArgs e)
        {
            var _Ordenes = BackOrderDetalleDataGrid.Items
                                                .OfType<BackOrderFacturacionDetalle>()
                                                .ToList();
            ExcelService.ExportarBackOrderFacturacion(_Ordenes);
        }

        private void ReloadButton_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
            LoadStatusBackOrder();
            UpdateGrid();
        }
    }
}
