/*
 * Invoices page code-behind: the back-order button navigates this page's host to
 * BackOrderFacturacionView with a fresh view model.
 */
using ElroVan.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class FacturasView : Page
    {
        public FacturasView()
        {
            InitializeComponent();
        }

        private void BackOrdersButton_Click(object sender, RoutedEventArgs e)
        {
            var _Page = new BackOrderFacturacionView() { DataContext = new BackOrderFacturacionViewModel() };
            NavigationService.Navigate(_Page);
        }
    }
}
