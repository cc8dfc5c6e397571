using ElroVan.Core.Services;
using ElroVan.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    /// <summary>
    /// Lists the orders with consumption lines not yet sent; ENVIAR records the consumption of each
    /// and drops the processed ones from the list.
    /// </summary>
    public partial class ConsumosCreateView : Window
    {
        public ConsumosCreateView()
        {
            InitializeComponent();
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataContext is ConsumosCreateViewModel viewModel)
                    viewModel.SetOrdenes(await ConsumoService.GetOrdenesPendientes("C"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private async void EnviarButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is not ConsumosCreateViewModel viewModel)
                return;

            // Disabled while sending, so a second click cannot record an order twice.
            EnviarButton.IsEnabled = false;
            try
            {
                foreach (var orden in viewModel.Ordenes.ToList())
                {
                    if (await Task.Run(() => ConsumoService.AplicarConsumo(orden)) > 0)
                        viewModel.RemoveProcessed(orden);
                }
                MessageBox.Show("PAQUETE DE CONSUMOS ENVIADO", "CONSUMOS", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                EnviarButton.IsEnabled = true;
            }
        }
    }
}
