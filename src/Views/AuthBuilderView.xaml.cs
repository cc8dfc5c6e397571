/*
 * Modal credential prompt whose caller reads Username and Password after the dialog returns true.
 */
using System.Windows;
using System.Windows.Controls;

namespace ElroVan.Views
{
    /// <summary>
    /// Lógica de interacción para AuthBuilderView.xaml
    /// </summary>
    public partial class AuthBuilderView : Window
    {
        public string Username { get; set; }
        public string Password { get; set; }

        public AuthBuilderView()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            UsernameTextBox.Focus();
        }

        private void AceptarButton_Click(object sender, RoutedEventArgs e)
        {
            // The username is rejected when blank or whitespace-only, while the password is
            // rejected only when empty. Each failure focuses its box, shows an error and keeps the
            // dialog open.
            if (string.IsNullOrWhiteSpace(UsernameTextBox.Text))
            {
                UsernameTextBox.Focus();
                MessageBox.Show($"USERNAME ES REQUERIDA", "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (string.IsNullOrEmpty(PasswordTextBox.Password))
            {
                PasswordTextBox.Focus();
                MessageBox.Show($"CONTRASEÑA ES REQUERIDA", "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Both values are trimmed and stored before DialogResult is set, because setting it
            // closes a dialog opened with ShowDialog and the caller reads them afterwards.
            Username = UsernameTextBox.Text.Trim();
            Password = PasswordTextBox.Password.Trim();
            DialogResult = true;
        }
    }
}
