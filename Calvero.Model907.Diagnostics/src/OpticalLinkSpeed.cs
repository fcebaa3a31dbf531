using System.ComponentModel;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The line rate of a card's optical link, as decoded from its speed bits.
    /// </summary>
    public enum OpticalLinkSpeed
    {
        [Description("625 Mbps")]
        Link625M = 0,

        [Description("1.25 Gbps")]
        Link1G25,

        [Description("2.50 Gbps")]
        Link2G50,

        [Description("625 Mbps Only")]
        Link625MOnly,

        [Description("Unknown")]
        LinkUnknown
    }
}
