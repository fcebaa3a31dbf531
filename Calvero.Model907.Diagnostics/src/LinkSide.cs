namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The end of the optical link a card sits on.
    /// </summary>
    public enum LinkSide
    {
        Console,
        Remote
    }
}
