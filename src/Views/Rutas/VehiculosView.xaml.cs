/*
 * Window over a VehiculosViewModel whose only active handler sends a Delete key release in the
 * grid to the view model's Delete method.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElroVan.Models;
using ElroVan.ViewModels;

namespace ElroVan.Views.Rutas;

public partial class VehiculosView : Window
{
    public VehiculosView()
    {
        InitializeComponent();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {

    }

    private void VehiculosDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
    }

    private void VehiculosDataGrid_KeyUp(object sender, KeyEventArgs e)
    {
        if(e.Key == Key.Delete)
        {
            // If the DataContext is any other type, the key does nothing.
            if(DataContext is VehiculosViewModel vm)
            {
                vm.Delete();
            }
        }
    }
}
