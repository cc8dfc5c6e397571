using ElroVan.Core.Data;
using ElroVan.Core.Services;
using ElroVan.Core.Services.Dialog;
using ElroVan.ViewModels;
using ElroVan.Views.Settings;
using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    /// <summary>
    /// Shows and saves the first SettingsSoftland and SettingsJalnelia rows of the local database.
    /// ConjuntoService reads the saved Softland row, so the Esquema list is filled on opening and
    /// after each save.
    /// </summary>
    public partial class SettingsView : Page
    {
        private readonly SettingsSoftland _Softland;
        private readonly SettingsJalnelia _Jalnelia;

        public SettingsView()
        {
            InitializeComponent();

            using (var context = new ApplicationContext())
            {
                _Softland = context.SettingsSoftland.FirstOrDefault() ?? new SettingsSoftland();
                _Jalnelia = context.SettingsJalnelia.FirstOrDefault() ?? new SettingsJalnelia();
            }

            SoftlandGroupBox.DataContext = _Softland;
            JalneliaGroupBox.DataContext = _Jalnelia;
            SoftlandPasswordBox.Password = _Softland.Password;
            JalneliaPasswordBox.Password = _Jalnelia.Password;
        }

        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (_Softland.SettingsSoftlandId != null)
                await CargarConjuntos();
        }

        private async void GuardarButton_Click(object sender, RoutedEventArgs e)
        {
            _Softland.Password = SoftlandPasswordBox.Password;
            _Jalnelia.Password = JalneliaPasswordBox.Password;

            using (var context = new ApplicationContext())
            {
                // A new row is only written once its server is typed: an empty JALNELIA row would
                // make the Configuración login ask for JALNELIA users it cannot reach.
                if (_Softland.SettingsSoftlandId != null)
                    context.SettingsSoftland.Update(_Softland);
                else if (!string.IsNullOrWhiteSpace(_Softland.Servidor))
                {
                    _Softland.SettingsSoftlandId = Guid.NewGuid().ToString();
                    context.SettingsSoftland.Add(_Softland);
                }

                if (_Jalnelia.SettingJalneliaId != null)
                    context.SettingsJalnelia.Update(_Jalnelia);
                else if (!string.IsNullOrWhiteSpace(_Jalnelia.Servidor))
                {
                    _Jalnelia.SettingJalneliaId = Guid.NewGuid().ToString();
                    context.SettingsJalnelia.Add(_Jalnelia);
                }

                context.SaveChanges();
            }

            MessageBox.Show("CONFIGURACION GUARDADA CON EXITO", "CONFIGURACION", MessageBoxButton.OK, MessageBoxImage.Information);

            if (_Softland.SettingsSoftlandId != null)
                await CargarConjuntos();
        }

        private async Task CargarConjuntos()
        {
            try
            {
                // The saved Esquema is put back in case the new list clears the editable combo's text.
                var esquema = _Softland.Esquema;
                EsquemaComboBox.ItemsSource = await ConjuntoService.GetConjuntos();
                EsquemaComboBox.Text = esquema;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void CostosMOButton_Click(object sender, RoutedEventArgs e)
        {
            new AgregarCostoMOView
            {
                Owner = Window.GetWindow(this),
                DataContext = new AgregarCostoMOViewModel(new DialogService())
            }.ShowDialog();
        }
    }
}
