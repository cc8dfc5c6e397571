/*
 * Home page code-behind that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class HomeView : Page
    {
        public HomeView()
        {
            InitializeComponent();
        }
    }
}
