using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class ConsumosCreateView : Window
    {
        public ConsumosCreateView()
        {
            InitializeComponent();
        }
    }
}
