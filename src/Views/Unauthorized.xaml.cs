using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    /// <summary>
    /// Interaction logic for Unauthorized.xaml
    /// </summary>
    public partial class Unauthorized : Page
    {
        /// <summary>
        /// Page with one fixed notice and no logic of its own.
        /// </summary>
        public Unauthorized()
        {
            InitializeComponent();
        }
    }
}
