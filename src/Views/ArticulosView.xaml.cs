/*
 * Code-behind for a page of articles. Double-clicking a row or using its context menu opens an
 * editor or stock window for the selected ArticuloJalneliaModel. One button exports articles with
 * warehouses and stock to Excel, and another opens the sync window. Pressing Enter in the search
 * box runs the view model's database search. Every window is opened with Show, so the page never
 * waits on it.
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
    /// Lógica de interacción para ArticulosView.xaml
    /// </summary>
    public partial class ArticulosView : Page
    {
        public ArticulosView()
        {
            InitializeComponent();
        }

        private void ArticulosDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only an ArticuloJalneliaModel row opens the editor; a double-click with nothing
            // selected, or on another item type, does nothing.
            var _Articulo = ArticulosDataGrid.SelectedItem as ArticuloJalneliaModel;
            if (_Articulo != null)
                new ArticulosEditView() { Articulo = _Articulo }.Show();
        }

        private void ExistenciasMenuItemDataGrid_Click(object sender, RoutedEventArgs e)
        {
            var _Articulo = ArticulosDataGrid.SelectedItem as ArticuloJalneliaModel;
            // Both the row and its inner Articulo must be present, because
            // ArticuloExistenciaViewModel is built from the inner one while the window also
            // receives the outer row.
            if (_Articulo != null && _Articulo.Articulo != null)
                new ArticuloExistenciaView()
                {
                    DataContext = new ArticuloExistenciaViewModel(_Articulo.Articulo),
                    Articulo = _Articulo
                }.Show();
        }

        private async void ExportarButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The three lists are awaited one after another and passed together to
                // ExcelService. If any fetch or the export throws, the remaining steps are skipped
                // and the error message is shown.
                var _Bodegas = await BodegaService.GetBodegas();
                var _Existencias = await ArticuloExistenciaJalneliaService.GetExistencias();
                var _Articulos = await ArticuloJalneliaService.GetArticulos();
                ExcelService.ExportArticulos(_Articulos, _Bodegas, _Existencias);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void SyncButton_Click(object sender, RoutedEventArgs e)
        {
            new ArticulosSyncView().Show();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            BuscarTextBox.Focus();
        }

        private async void BuscarTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (DataContext is ArticulosViewModel _ViewModel)
                {
                    // Only text longer than three characters triggers a search, so "ABC" is
                    // ignored and "ABCD" queries the database. Other keys, or a DataContext that
                    // is not ArticulosViewModel, do nothing.
                    if (BuscarTextBox.Text.Length > 3)
                    {
                        try
                        {
                            var _Encontrados = await _ViewModel.SearchFromDB();
                            // SearchFromDB returns the number of matches, and zero or less shows a
                            // warning that quotes the typed text.
                            if (_Encontrados <= 0)
                            {
                                MessageBox.Show($"NO EXISTEN COINCIDENCIAS CON LA BUSQUEDA INGRESADA [{BuscarTextBox.Text}]", "RESULTADOS DE BUSQUEDA", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }
        }
    }
}
