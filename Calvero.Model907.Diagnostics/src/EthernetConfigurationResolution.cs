namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The 1000BASE-T master/slave role an Ethernet port has resolved.
    /// </summary>
    public enum EthernetConfigurationResolution
    {
        Master,
        Slave
    }
}
