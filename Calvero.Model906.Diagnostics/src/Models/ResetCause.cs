namespace Calvero.Model906.Diagnostics.Models
{
    /// <summary>
    /// Cause of the last microprocessor reset, as the card reports it.
    /// </summary>
    public enum ResetCause
    {
        Unknown = 0,
        PowerOn = 1,
        External = 2,
        BrownOut = 3,
        Watchdog = 4,
        Software = 5
    }
}
