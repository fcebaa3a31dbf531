namespace Calvero.WPF.Misc
{
    /// <summary>
    /// One line of the notifications panel with its details.
    /// </summary>
    public class NotificationMessage
    {
        public NotificationMessage(string message, string details)
        {
            Message = message;
            Details = details;
        }

        public string Message { get; private set; }
        public string Details { get; private set; }
    }
}
