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
    }
}
