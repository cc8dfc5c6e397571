/*
 * Window that exposes a settable transfer record, Traslado; its constructor only loads the XAML
 * layout.
 */
using ElroVan.Models;
using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class TrasladoDetailsView : Window
    {
        public TrasladoModel? Traslado { get; set; }

        public TrasladoDetailsView()
        {
            InitializeComponent();
        }
    }
}
