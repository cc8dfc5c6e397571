using ElroVan.Core.Services;
using ElroVan.Models;
using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class ArticulosEditView : Window
    {
        public ArticuloJalneliaModel? Articulo { get; set; }

        public ArticulosEditView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Articulo is set by the caller's initializer after the constructor, so the fields are
        /// bound to it once the window is loaded; edits go straight into that row.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DataContext = Articulo;
        }

        private async void GuardarButton_Click(object sender, RoutedEventArgs e)
        {
            if (Articulo == null)
                return;
            try
            {
                if (await ArticuloJalneliaService.Save(Articulo) > 0)
                {
                    MessageBox.Show("ARTICULO GUARDADO CORRECTAMENTE", "ARTICULO", MessageBoxButton.OK, MessageBoxImage.Information);
                    Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
