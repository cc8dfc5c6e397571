using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    public partial class RequisicionAsignadoTecnicoReporteView : Window
    {
        public RequisicionAsignadoTecnicoReporteView()
        {
            InitializeComponent();
        }
    }
}
