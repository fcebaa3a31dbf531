namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The MDI/MDIX crossover an Ethernet port has resolved.
    /// </summary>
    public enum EthernetCrossoverStatus
    {
        MDI,
        MDIX,
        NotResolved
    }
}
