using ElroVan.Core.Services;
using ElroVan.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class ListaPreciosView : Page
    {
        public ListaPreciosView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exports the rows the grid shows, that is, the list as filtered by the search.
        /// </summary>
        private void ExportarButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is ListaPrecioViewModel vm)
            {
                try
                {
                    ExcelService.ExportarListaPrecios(vm.ListaPrecios);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }
}
