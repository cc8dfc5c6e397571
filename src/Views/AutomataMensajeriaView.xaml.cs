using ElroVan.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElroVan.Views
{
    /// <summary>
    /// Lógica de interacción para AutomataMensajeriaView.xaml
    /// </summary>
    public partial class AutomataMensajeriaView : Page
    {
        public AutomataMensajeriaView()
        {
            InitializeComponent();
        }

        private void AutomataMensajeriaDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void ReenviarMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is AutomataMensajeriaViewModel viewModel)
            {
                // The grid is refreshed and the message shown only when ResetMensaje reports
                // success; on false nothing changes and nothing is shown. The row is kept here,
                // since replacing it in the list clears the grid's selection.
                var mensaje = viewModel.Selected;
                if (viewModel.ResetMensaje())
                {
                    AutomataMensajeriaDataGrid.Items.Refresh();
                    MessageBox.Show($"MENSAJE PUESTO EN COLA DE ENVIO {mensaje?.PlantillaTipo} {mensaje?.OrdenId}", "COLA DE ENVIOS", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }
    }
}
