namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The LED groups of the diagnostics card; the value is sent as the group byte of the
    /// Get/SetLedConfig commands.
    /// </summary>
    public enum LedGroup : byte
    {
        Onboard = 0,
        Header = 1
    }
}
