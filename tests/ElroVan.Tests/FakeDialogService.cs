using ElroVan.Core.Services.Dialog;

namespace ElroVan.Tests;

/// <summary>
/// The tests' own dialog service: answers confirmations with Confirm and records the messages.
/// </summary>
internal class FakeDialogService : IDialogService
{
    public bool Confirm { get; set; } = true;
    public List<(string Message, TipoMessageDialog Tipo)> Messages { get; } = [];

    public bool ShowConfirmation(string message, string title) => Confirm;

    public void ShowMessage(string message, string title, TipoMessageDialog tipo) => Messages.Add((message, tipo));
}
