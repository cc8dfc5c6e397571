using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class TrasladoCreateView : Window
    {
        public TrasladoCreateView()
        {
            InitializeComponent();
        }
    }
}
