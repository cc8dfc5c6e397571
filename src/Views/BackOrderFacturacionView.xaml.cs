/*
 * Page listing back orders. It opens the create dialog, opens the detail window on double-click,
 * and navigates back to the invoices page.
 */
using ElroVan.Core.Services;
using ElroVan.Models;
using ElroVan.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElroVan.Views
{
    /// <summary>
    /// Lógica de interacción para BackOrderFacturacionView.xaml
    /// </summary>
    public partial class BackOrderFacturacionView : Page
    {
        public BackOrderFacturacionView()
        {
            InitializeComponent();
        }

        private void CrearBackOrderButton_Click(object sender, RoutedEventArgs e)
        {
            var _New = new BackOrderFacturacionCreateView();
            var _Result = _New.ShowDialog();
            // A dialog closed without a true result yields false through GetValueOrDefault, so
            // only a successful save rebuilds the page's view model.
            if (_Result.GetValueOrDefault())
            {
                DataContext = new BackOrderFacturacionViewModel();
            }
        }

        private void VolverFacturaButton_Click(object sender, RoutedEventArgs e)
        {
            var _Page = new FacturasView() { DataContext = new FacturasViewModel() };
            NavigationService.Navigate(_Page);
        }

        private void BackOrdersFacturacionDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var _Orden = BackOrdersFacturacionDataGrid.SelectedItem as BackOrderFacturacion;
            if(_Orden!=null)
            {
                // BackOrder is set in the initializer before Show, so the detail window's Loaded
                // handler already has it.
                new BackOrderFacturacionDetalleView() { BackOrder = _Orden }.Show();
            }
        }
    }
}
