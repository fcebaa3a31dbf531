namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The duplex an Ethernet port has resolved or is set to.
    /// </summary>
    public enum EthernetDuplexMode
    {
        HalfDuplex,
        FullDuplex,
        /// <summary>Both duplex modes, for settings that do not tell them apart (1000BASE-T).</summary>
        FullHalfDuplex,
        NotResolved
    }
}
