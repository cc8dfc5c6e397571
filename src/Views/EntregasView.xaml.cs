using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class EntregasView : Page
    {
        public EntregasView()
        {
            InitializeComponent();
        }
    }
}
