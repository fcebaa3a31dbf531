namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The line protocol of a serial data channel.
    /// </summary>
    public enum SerialProtocolMode
    {
        RS232,
        RS485,
        RS422
    }
}
