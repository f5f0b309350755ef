namespace ZaldeTro.Dranerel.Base;
/// <summary>
/// Event args with message support
/// </summary>
public class MessageEventArgs : EventArgs
{
    private readonly string message;
    public string Message { get => message; }
    /// <summary>
    /// The message is stored as given; a null is allowed.
    /// </summary>
    public MessageEventArgs(string message)
    {
        this.message = message;
    }
}
