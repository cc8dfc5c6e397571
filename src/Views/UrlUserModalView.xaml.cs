/*
 * Modal dialog that collects a server host, port and HTTPS flag, which the caller reads from the
 * properties after a true DialogResult. Both boxes must be filled and the port must parse as an
 * int. Otherwise an error box appears and the dialog stays open.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views;

public partial class UrlUserModalView : Window
{
    public string Host { get; set; }
    public int Port { get; set; }
    public bool Https { get; set; }

    public UrlUserModalView()
    {
        InitializeComponent();
    }

    private void AceptarButton_Click(object sender, RoutedEventArgs e)
    {
        if (string.IsNullOrEmpty(ServerTextBox.Text))
        {
            MessageBox.Show("IP HOST DE SERVIDOR ES REQUERIDO","ERROR",MessageBoxButton.OK,MessageBoxImage.Error);
            return;
        }
        if(string.IsNullOrEmpty(PuertoTextBox.Text))
        {
            MessageBox.Show("PUERTO DE CONEXION PARA EL SERVIDOR ES REQUERIDO", "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        try
        {
            // Text that is not a number throws, and the dialog stays open.
            int port = int.Parse(PuertoTextBox.Text);
            // The properties change only after the port has parsed, so a failed entry leaves them
            // as they were.
            Host = ServerTextBox.Text;
            Port = port;
            Https = HttpsCheckBox.IsChecked ?? false;
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        // Setting DialogResult closes a window opened with ShowDialog and makes that call return
        // this value.
        DialogResult = true;
    }

    private void CancelarButton_Click(object sender, RoutedEventArgs e)
    {

        DialogResult = false;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // The host box gets focus on load so typing starts there.
        ServerTextBox.Focus();
    }
}
