/*
 * Window over a ConductoresViewModel whose only active handler sends a Delete key release in the
 * grid to the view model's Delete method.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElroVan.Models;
using ElroVan.ViewModels;

namespace ElroVan.Views.Rutas;

public partial class ConductoresView : Window
{
    public ConductoresView()
    {
        InitializeComponent();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {

    }

    private void ConductoresDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {

    }

    private void ConductoresDataGrid_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Delete)
        {
            // If the DataContext is anything other than ConductoresViewModel, the key does
            // nothing.
            if (DataContext is ConductoresViewModel vm)
            {
                vm.Delete();
            }
        }
    }
}
