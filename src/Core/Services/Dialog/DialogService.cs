using System.Windows;

namespace ElroVan.Core.Services.Dialog
{
    /// <summary>
    /// IDialogService over WPF message boxes; each TipoMessageDialog shows the MessageBoxImage of
    /// the same name.
    /// </summary>
    internal class DialogService : IDialogService
    {
        public bool ShowConfirmation(string message, string title)
        {
            return MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        public void ShowMessage(string message, string title, TipoMessageDialog tipo)
        {
            MessageBox.Show(message, title, MessageBoxButton.OK, Enum.Parse<MessageBoxImage>(tipo.ToString()));
        }
    }
}
