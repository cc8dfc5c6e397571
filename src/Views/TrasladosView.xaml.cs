/*
 * Page of Traslado rows. One button opens a creation window and rebinds the page to a new
 * TrasladoViewModel when that window closes. A double-click opens the selected row's details, and
 * another button writes a PDF for each selected row.
 */
using ElroVan.Core.Services;
using ElroVan.Models;
using ElroVan.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElroVan.Views;

public partial class TrasladosView : Page
{
    public TrasladosView()
    {
        InitializeComponent();

    }

    private void EnviarPaqueteTrasladoButton_Click(object sender, RoutedEventArgs e)
    {
        TrasladoCreateView view = new TrasladoCreateView() { DataContext = new TrasladosCreateViewModel() };
        view.Show();
        view.Closed += (s, c) =>
        {
            // The page's bindings move to this new view model once the creation window is closed.
            DataContext = new TrasladoViewModel();
        };
    }

    private void TrasladosDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (TrasladosDataGrid.SelectedItem is TrasladoModel traslado)
        {
            TrasladoDetailsView view = new TrasladoDetailsView() { Traslado = traslado, DataContext = new ConsumoTrasladoDetailViewModel(traslado.Orden, "T") };
            view.Show();
        }
    }

    private async void ExportarPdfButton_Click(object sender, RoutedEventArgs e)
    {
        // The selection is copied first so the loop walks a fixed list while it awaits each row's
        // data.
        var seleccionados = TrasladosDataGrid.SelectedItems.Cast<object>().ToList();
        foreach (var item in seleccionados)
        {
            if (item is TrasladoModel traslado)
            {
                // Rows are handled one at a time: each PDF is built only after that row's data has
                // arrived.
                var requisicion = await RequisicionService.GetExcelFormatRequisicion(traslado.Orden, "T");
                PdfService.GenerarDocumentoTraslado(traslado, requisicion);
            }
        }
    }
}
