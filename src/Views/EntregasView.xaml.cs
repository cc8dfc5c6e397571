/*
 * Deliveries page code-behind. The new-route button and a grid double-click both open the modal
 * route editor through AbrirRuta: the first with an empty RutaCreateViewModel, the second with the
 * chosen RutaModel. The driver and vehicle buttons open their windows non-modally, each with its
 * own view model and DialogService, owned by this page's window.
 */
using ElroVan.Core.Services.Dialog;
using ElroVan.Models;
using ElroVan.ViewModels;
using ElroVan.Views.Rutas;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElroVan.Views
{
    public partial class EntregasView : Page
    {
        public EntregasView()
        {
            InitializeComponent();
        }

        private void NuevaRutaButton_Click(object sender, RoutedEventArgs e)
        {
            AbrirRuta(new RutaCreateViewModel(new DialogService()));
        }

        private void RutasDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With no RutaModel selected, the double-click opens nothing.
            if (RutasDataGrid.SelectedItem is RutaModel ruta)
                AbrirRuta(new RutaCreateViewModel(new DialogService(), ruta));
        }

        /// <summary>
        /// The route window is modal, so its Cancelar (IsCancel) closes it; the page then gets a
        /// fresh EntregasViewModel, which reloads the list.
        /// </summary>
        private void AbrirRuta(RutaCreateViewModel vm)
        {
            // ShowDialog blocks until the editor closes, so the reload below runs only afterwards,
            // whether or not the route was saved.
            new RutasCreateView() { DataContext = vm, Owner = Window.GetWindow(this) }.ShowDialog();
            DataContext = new EntregasViewModel();
        }

        private void ConductoresButton_Click(object sender, RoutedEventArgs e)
        {
            // Show, not ShowDialog, so the page stays usable and its list is not reloaded when
            // this window closes.
            new ConductoresView() { DataContext = new ConductoresViewModel(new DialogService()), Owner = Window.GetWindow(this) }.Show();
        }

        private void VehiculosButton_Click(object sender, RoutedEventArgs e)
        {
            new VehiculosView() { DataContext = new VehiculosViewModel(new DialogService()), Owner = Window.GetWindow(this) }.Show();
        }
    }
}
