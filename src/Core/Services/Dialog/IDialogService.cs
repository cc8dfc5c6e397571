namespace ElroVan.Core.Services.Dialog
{
    /// <summary>
    /// Abstracts message boxes so view models can show dialogs without referencing the view layer.
    /// </summary>
    internal interface IDialogService
    {
        /// <summary>
        /// Returns true when the user confirms.
        /// </summary>
        bool ShowConfirmation(string message, string title);
        void ShowMessage(string message, string title, TipoMessageDialog tipo);
    }
    /// <summary>
    /// Tipo de mensajes que se pueden mostrar.
    /// </summary>
    internal enum TipoMessageDialog
    {
        Information,
        Warning,
        Error,
        Exclamation,
        Stop
    }
}
