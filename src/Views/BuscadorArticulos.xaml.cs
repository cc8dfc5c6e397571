/*
 * Dialog for picking an article with stock in a chosen warehouse. On load it fills the warehouse
 * combo and preselects the one whose code matches Bodega, otherwise the first entry. A search
 * passes the three trimmed text filters and the selected warehouse code to the service and shows
 * the matches in the grid. Double-clicking a row stores it in Articulo and sets DialogResult to
 * true.
 */
using ElroVan.Core.Services;
using ElroVan.Models;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElroVan.Views;

/// <summary>
/// Lógica de interacción para BuscadorArticulos.xaml
/// </summary>
public partial class BuscadorArticulos
{
    public ArticuloJalneliaModel? Articulo { get; set; }
    /// <summary>
    /// Warehouse code to preselect; it must be set before the window loads to take effect.
    /// </summary>
    public string? Bodega { get; set; }
    private ObservableCollection<BodegaSoftlandModel> _Bodegas = [];

    public BuscadorArticulos()
    {
        InitializeComponent();
    }

    private async void BuscarButton_Click(object sender, RoutedEventArgs e)
    {
        string articulo = ArticuloTextBox.Text.Trim();
        string fabricante = FabricanteTextBox.Text.Trim();
        string descripcion = DescripcionTextBox.Text.Trim();

        // The search stops with an error when nothing is selected or the selected value is not a
        // warehouse model.
        if (BodegaComboBox.SelectedValue is not BodegaSoftlandModel bodega)
        {
            MessageBox.Show("NO SE HA PODIDO RECUPERAR LA BODEGA SELECCIONADA", "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        var resultado = await ArticuloSoftlandService.GetArticulosConExistencias(articulo, fabricante, descripcion, bodega.Codigo);

        // On an empty result the grid is not cleared, so it still shows the previous results.
        if (resultado != null && resultado.Any())
        {
            ArticulosDataGrid.ItemsSource = resultado;
        }
        else
        {
            MessageBox.Show($"NO HAY RESULTADOS POR MOSTRAR CON LA BUSQUEDA ESPECIFICADA Y LA BODEGA {bodega.Nombre}", "ALERTA", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }

    private void ArticulosDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // A double-click with no article row selected does nothing.
        if (ArticulosDataGrid.SelectedItem is ArticuloJalneliaModel articulo)
        {
            Articulo = articulo;
            DialogResult = true;
        }
    }

    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        var bodegas = await BodegaSoftlandService.GetBodegas();
        _Bodegas = new ObservableCollection<BodegaSoftlandModel>(bodegas);

        if (_Bodegas != null && _Bodegas.Any())
        {
            BodegaComboBox.ItemsSource = _Bodegas;
            // A null or unknown Bodega matches nothing, so the check below falls back to index 0;
            // for example, "B01" selects the warehouse with that code if it exists.
            BodegaComboBox.SelectedValue = _Bodegas.Where(x => x.Codigo != null && x.Codigo.Equals(Bodega)).FirstOrDefault();

            if (BodegaComboBox.SelectedValue == null)
            {
                BodegaComboBox.SelectedIndex = 0;
            }
        }
    }
}
