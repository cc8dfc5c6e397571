/*
 * Code-behind for a page with a grid of consumption records. Double-clicking a row opens a detail
 * window, built from that row's Orden and the code "C". The export buttons create a PDF for each
 * selected row after fetching its requisition data. Deleting asks for credentials that must match
 * the stored user's password, then asks for confirmation, then deletes each selected row by Orden
 * and Conjunto and refreshes the page's view model.
 */
using ElroVan.Core.Services;
using ElroVan.Models;
using ElroVan.ViewModels;
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


#nullable enable
namespace ElroVan.Views
{
  public partial class ConsumosView : Page
  {

    public ConsumosView() => this.InitializeComponent();

    private void ConsumosDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
    ConsumosModel? consumo = ConsumosDataGrid.SelectedItem as ConsumosModel;
    if (consumo == null)
    return;
    new ConsumoDetailView()
    {
    Consumo = consumo,
    DataContext = new ConsumoTrasladoDetailViewModel(consumo.Orden, "C", consumo)
    }.Show();
  }

    private void EnviarPaqueteButton_Click(object sender, RoutedEventArgs e)
    {
    ConsumosCreateView consumosCreateView = new ConsumosCreateView()
    {
    DataContext = new ConsumosCreateViewModel()
    };
    consumosCreateView.Show();
    // When the create window closes, the page is rebound to a new view model instead of the one it
    // had before.
    consumosCreateView.Closed += (s, c) => DataContext = new ConsumosViewmodel();
  }

    private async void ExportarPdfButton_Click(object sender, RoutedEventArgs e)
    {
    // The selection is copied to a list because the loop awaits, and the live selection could
    // change during an await.
    foreach (object current in ConsumosDataGrid.SelectedItems.Cast<object>().ToList())
    {
    if (current is ConsumosModel consumo)
    {
        // Rows are handled one at a time, and each PDF waits for its own requisition lookup.
        var requisicion = await RequisicionService.GetExcelFormatRequisicion(consumo.Orden, "C");
        PdfService.GenerarDocumentoConsumo(consumo, requisicion);
    }
    }
    }

    private void ExportarExcelButton_Click(object sender, RoutedEventArgs e)
    {
    new ExportExcelConsumoView().Show();
    }

    private void MenuItemDelete_Click(object sender, RoutedEventArgs e)
    {
    // This stays false if the dialog is cancelled, the user isn't found or has no password, so
    // each of those cases shows the error.
    bool authenticated = false;
    AuthBuilderView dialog = new AuthBuilderView();
    if (dialog.ShowDialog() == true)
    {
    UsuarioJalneliaModel? usuario = UsuarioService.GetUsuario(dialog.Username ?? string.Empty);
    if (usuario?.Password != null)
    authenticated = usuario.Password.Equals(dialog.Password);
    }
    if (!authenticated)
    {
    MessageBox.Show("LAS CREDENCIALES PROPORCIONADAS NO HAN PODIDO SER AUTENTICADAS", "ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
    }
    else
    {
    IList selectedItems = ConsumosDataGrid.SelectedItems;
    if (selectedItems == null)
    return;
    if (MessageBox.Show($"SE ELIMINARAN UN TOTAL DE {selectedItems.Count} CONSUMOS ¿DESEA CONTINUAR?", "CONFIRMAR ELIMINACION DE CONSUMOS", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
    return;
    foreach (object item in selectedItems)
    {
    if (item is ConsumosModel consumo)
    ConsumoService.Delete(consumo.Orden, consumo.Conjunto);
    }
    // Refresh runs only when DataContext is a ConsumosViewmodel, which is the newest one if the
    // create window has replaced it.
    if (!(DataContext is ConsumosViewmodel viewModel))
    return;
    viewModel.Refresh();
    }
    }
  }
}
