using ElroVan.Core.Services;
using ElroVan.Models;
using ElroVan.ViewModels;
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;


#nullable enable
namespace ElroVan.Views
{
  public partial class ConsumosView : Page
  {

    public ConsumosView() => this.InitializeComponent();

    private void ConsumosDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
    ConsumosModel? selectedItem = ((Selector) this.ConsumosDataGrid).SelectedItem as ConsumosModel;
    if (selectedItem == null)
    return;
    new ConsumoDetailView()
    {
    Consumo = selectedItem,
    DataContext = ((object) new ConsumoTrasladoDetailViewModel(selectedItem.Orden, "C", selectedItem))
    }.Show();
  }

    private void EnviarPaqueteButton_Click(object sender, RoutedEventArgs e)
    {
    ConsumosCreateView consumosCreateView = new ConsumosCreateView()
    {
    DataContext = ((object) new ConsumosCreateViewModel())
    };
    consumosCreateView.Show();
    consumosCreateView.Closed += (EventHandler) ((s, c) => this.DataContext = ((object) new ConsumosViewmodel()));
  }

    private async void ExportarPdfButton_Click(object sender, RoutedEventArgs e)
    {
    foreach (object current in ((MultiSelector) this.ConsumosDataGrid).SelectedItems.Cast<object>().ToList())
    {
    if (current is ConsumosModel consumo)
    {
        var dispositivos = await RequisicionService.GetExcelFormatRequisicion(consumo.Orden, "C");
        PdfService.GenerarDocumentoConsumo(consumo, dispositivos);
    }
    }
    }

    private void ExportarExcelButton_Click(object sender, RoutedEventArgs e)
    {
    new ExportExcelConsumoView().Show();
    }

    private void MenuItemDelete_Click(object sender, RoutedEventArgs e)
    {
    bool authenticated = false;
    AuthBuilderView dialog = new AuthBuilderView();
    bool? nullable = dialog.ShowDialog();
    if (nullable.GetValueOrDefault())
    {
    UsuarioJalneliaModel? usuarioJalneliaModel = UsuarioService.GetUsuario(dialog.Username ?? string.Empty);
    if (usuarioJalneliaModel?.Password != null)
    authenticated = usuarioJalneliaModel.Password.Equals(dialog.Password);
    }
    if (!authenticated)
    {
    MessageBox.Show("LAS CREDENCIALES PROPORCIONADAS NO HAN PODIDO SER AUTENTICADAS", "ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
    }
    else
    {
    IList selectedItems = ((MultiSelector) this.ConsumosDataGrid).SelectedItems;
    if (selectedItems == null)
    return;
    if (MessageBox.Show($"SE ELIMINARAN UN TOTAL DE {selectedItems.Count} CONSUMOS ¿DESEA CONTINUAR?", "CONFIRMAR ELIMINACION DE CONSUMOS", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
    return;
    foreach (object obj in (IEnumerable) selectedItems)
    {
    if (obj != null && obj is ConsumosModel)
    {
    if (obj is ConsumosModel item1)
    ConsumoService.Delete(item1.Orden, item1.Conjunto);
    }
    }
    if (!(((FrameworkElement) this).DataContext is ConsumosViewmodel dataContext1))
    return;
    dataContext1.Refresh();
    }
    }
  }
}
