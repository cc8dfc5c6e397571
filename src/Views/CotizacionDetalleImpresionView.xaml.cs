/*
 * Window that shows a quotation's repair detail and diagnosis in two rich text boxes, filled from
 * Cotizacion on load, so Cotizacion must be set before the window is shown. After confirmation,
 * the overwrite button fetches diagnostics by the quotation's Orden and replaces both boxes' text.
 */
using ElroVan.Core.Services;
using ElroVan.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


#nullable enable
namespace ElroVan.Views
{
  public partial class CotizacionDetalleImpresionView : Window
  {
    public CotizacionModel? Cotizacion { get; set; }

    public CotizacionDetalleImpresionView() => this.InitializeComponent();

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
    this.DetalleReparacionRichTextBox?.AppendText(this.Cotizacion?.DetalleReparacion);
    this.DiagnosticoRichTextBox?.AppendText(this.Cotizacion?.Diagnostico);
  }

    private void AceptarButton_Click(object sender, RoutedEventArgs e)
    {
    // Setting DialogResult closes a window opened with ShowDialog, and that call then returns
    // true.
    this.DialogResult = true;
  }

    private void SobreescribirButton_Click(object sender, RoutedEventArgs e)
    {
    if (MessageBox.Show("LOS DATOS DE DIAGNOSTICO Y DETALLE DE REPARACION SE SOBREESCRIBIRAN ¿DESEA CONTINUAR?", "ALERTA", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
    return;
    string? orden = this.Cotizacion?.Orden;
    if (string.IsNullOrEmpty(orden))
    return;
    // An Orden that isn't an integer string, such as "12A", makes int.Parse throw.
    CotizacionDiagnosticos diagnosticos = CotizacionService.GetDiagnosticos(int.Parse(orden));
    if (diagnosticos == null)
    return;
    // New empty documents clear the old text, because AppendText would otherwise add to it.
    this.DetalleReparacionRichTextBox.Document = new FlowDocument();
    this.DiagnosticoRichTextBox.Document = new FlowDocument();
    this.DetalleReparacionRichTextBox?.AppendText(diagnosticos?.DetalleReparacion);
    this.DiagnosticoRichTextBox?.AppendText(diagnosticos?.Diagnostico);
  }
}
}
