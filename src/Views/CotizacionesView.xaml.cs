using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class CotizacionesView : Page
    {
        public CotizacionesView()
        {
            InitializeComponent();
        }
    }
}
