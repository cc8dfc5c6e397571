using ElroVan.Models;
using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class ArticuloExistenciaView : Window
    {
        public ArticuloJalneliaModel? Articulo { get; set; }

        public ArticuloExistenciaView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Articulo is set by the caller's initializer after the constructor, so the title is
        /// written once the window is loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = $"EXISTENCIAS {Articulo?.Articulo} {Articulo?.Descripcion}";
        }
    }
}
