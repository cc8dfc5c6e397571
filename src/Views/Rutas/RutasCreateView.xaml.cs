/*
 * Window that passes route editing actions to its RutaCreateViewModel: saving, adding a detail
 * when Enter is pressed in the order box, disposing the view model on close, and exporting to
 * Excel. Each handler does nothing unless DataContext is that view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElroVan.Core.Services;
using ElroVan.ViewModels;

namespace ElroVan.Views.Rutas;

public partial class RutasCreateView : Window
{
    public RutasCreateView()
    {
        InitializeComponent();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        if(DataContext is RutaCreateViewModel vm)
        {
            if (!vm.EditMode)
            {

                // The detail grid's first column is hidden only at load time and only outside edit
                // mode.
                DetalleRutaDataGrid.Columns[0].Visibility = Visibility.Collapsed;
                
            }
        }
    }

    private void GuardarButton_KeyUp(object sender, KeyEventArgs e)
    {

    }

    private async void GuardarButton_Click(object sender, RoutedEventArgs e)
    {
        if (DataContext is RutaCreateViewModel vm)
        {
            await vm.Guardar();
        }
    }

    private void OrdenServicioTextBox_KeyUp(object sender, KeyEventArgs e)
    {
        if(e.Key == Key.Enter)
        {
            if (DataContext is RutaCreateViewModel vm)
            {
                vm.AgregarDetalle();
            }
        }
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (DataContext is RutaCreateViewModel vm)
        {
            // Dispose runs as the window is closing, before the view model is dropped with the
            // window.
            vm.Dispose();
        }
    }

    private async void ImprimirButton_Click(object sender, RoutedEventArgs e)
    {
        if(DataContext is RutaCreateViewModel vm)
        {
            // The lines are fetched again by RutaId rather than read from the view model, then
            // passed with the route to the export.
            var detalles = await RutaDetalleService.GetOrdenServicios(vm.Ruta.RutaId);
            ExcelService.ExportRuta(vm.Ruta, detalles);
        }
    }
}
