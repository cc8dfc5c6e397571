using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class ListaPreciosView : Page
    {
        public ListaPreciosView()
        {
            InitializeComponent();
        }
    }
}
