namespace ElroVan.Tests;

/// <summary>
/// Runs what the view models post at once, on the posting thread, and keeps what escapes an
/// async void method instead of letting it end the test host.
/// </summary>
internal class InlineSynchronizationContext : SynchronizationContext
{
    public List<Exception> Errors { get; } = [];

    public override void Post(SendOrPostCallback d, object? state)
    {
        try
        {
            d(state);
        }
        catch (Exception ex)
        {
            lock (Errors)
                Errors.Add(ex);
        }
    }

    public static InlineSynchronizationContext Run(Action action)
    {
        var previous = Current;
        var context = new InlineSynchronizationContext();
        SetSynchronizationContext(context);
        try
        {
            action();
        }
        finally
        {
            SetSynchronizationContext(previous);
        }
        return context;
    }
}
