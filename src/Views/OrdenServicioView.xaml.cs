using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class OrdenServicioView : Page
    {
        public OrdenServicioView()
        {
            InitializeComponent();
        }
    }
}
