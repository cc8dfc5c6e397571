using ElroVan.Core.Services;
using ElroVan.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    /// <summary>
    /// Lists the orders with transfer lines not yet sent; ENVIAR records the transfer of each
    /// and drops the processed ones from the list.
    /// </summary>
    public partial class TrasladoCreateView : Window
    {
        public TrasladoCreateView()
        {
            InitializeComponent();
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataContext is TrasladosCreateViewModel viewModel)
                    viewModel.SetOrdenes(await ConsumoService.GetOrdenesPendientes("T"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private async void EnviarButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is not TrasladosCreateViewModel viewModel)
                return;

            // Disabled while sending, so a second click cannot record an order twice.
            EnviarButton.IsEnabled = false;
            try
            {
                foreach (var orden in viewModel.Ordenes.ToList())
                {
                    if (await Task.Run(() => ConsumoService.AplicarTraslado(orden)) > 0)
                        viewModel.RemoveProcessed(orden);
                }
                MessageBox.Show("PAQUETE DE TRASLADOS ENVIADO", "TRASLADOS", MessageBoxButton.OK, MessageBoxImage.Information);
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
