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
    }
}
