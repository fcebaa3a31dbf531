namespace Calvero.Utilities
{
    /// <summary>
    /// The speed an Ethernet port has resolved, or none.
    /// </summary>
    public enum EthernetLinkSpeed
    {
        Link10BaseT,
        Link100BaseT,
        Link1000BaseT,
        LinkDisconnected,
        Link2500BaseT
    }
}
