/*
 * Modal dialog that creates a back order for a date range. It pre-fills the last thirty days and
 * counts the orders in the chosen range, asking for confirmation when there are none. It then
 * saves through BackOrderFacturacionService and returns true to the caller.
 */
using ElroVan.Core.Services;
using System.Windows;
using System.Windows.Controls;
namespace ElroVan.Views
{
    /// <summary>
    /// Lógica de interacción para BackOrderFacturacionCreateView.xaml
    /// </summary>
    public partial class BackOrderFacturacionCreateView : Window
    {
        public BackOrderFacturacionCreateView()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FechaFinalDatePicker.SelectedDate = DateTime.Now;
            // The end is now and the start is exactly thirty days earlier, and both carry the
            // current time of day from DateTime.Now.
            FechaInicioDatePicker.SelectedDate = DateTime.Now.AddDays(-30);
        }

        private async void GenerarButton_Click(object sender, RoutedEventArgs e)
        {
            var _Inicio = FechaInicioDatePicker.SelectedDate;
            var _Final = FechaFinalDatePicker.SelectedDate;
            try
            {
                // If either picker has been cleared, the click does nothing and the dialog stays
                // open.
                if(_Inicio!=null && _Final!=null)
                {
                    var _HasOrdenes =  await HasOrdenes(_Inicio.Value, _Final.Value);
                    if (!_HasOrdenes)
                    {
                        if (MessageBox.Show("NO EXISTEN ORDENES DE SERVICIO APLICABLES PARA AGREGAR ¿DESEA CONTINUAR DE TODAS FORMAS?", "ALERTA", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                        {
                            return;
                        }
                    }

                    await BackOrderFacturacionService.Save(_Inicio.Value, _Final.Value);
                    // DialogResult is set only after Save completes. A failure in the count or in
                    // the save shows the message and leaves the dialog open for another try.
                    DialogResult = true;
                }    
            }
            catch (Exception ex)
            {
                MessageBox.Show($"OCURRIO UN ERROR: {ex.Message}", "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private async Task<bool> HasOrdenes(DateTime inicio, DateTime final)
        {
            var _Count = await BackOrderFacturacionService.GetCountByFecha(inicio, final);
            if (_Count > 0)
                return true;
            return false;
        }
    }
}
