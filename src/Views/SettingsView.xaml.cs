using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class SettingsView : Page
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
