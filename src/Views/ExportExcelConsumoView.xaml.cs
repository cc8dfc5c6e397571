using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class ExportExcelConsumoView : Window
    {
        public ExportExcelConsumoView()
        {
            InitializeComponent();
        }
    }
}
