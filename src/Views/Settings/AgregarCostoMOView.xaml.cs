/*
 * Window for the cost article list whose menu item removes the selected added article through the
 * view model.
 */
using ElroVan.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views.Settings;

public partial class AgregarCostoMOView : Window
{
    public AgregarCostoMOView()
    {
        InitializeComponent();
    }

    private void EliminarCostoMOMenuItem_Click(object sender, RoutedEventArgs e)
    {
        if(DataContext is AgregarCostoMOViewModel vm)
        {
            vm.EliminarArticuloAgregado();
        }
    }
}
