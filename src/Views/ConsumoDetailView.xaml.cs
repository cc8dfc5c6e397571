/*
 * Window that exposes a settable consumption record, Consumo; its constructor only loads the XAML
 * layout.
 */
using ElroVan.Models;
using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class ConsumoDetailView : Window
    {
        public ConsumosModel? Consumo { get; set; }

        public ConsumoDetailView()
        {
            InitializeComponent();
        }
    }
}
