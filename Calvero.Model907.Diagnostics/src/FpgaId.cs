using System.ComponentModel;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The logic-chip design a card reports in byte 0 of its register table. FpgaFactory builds the
    /// class named by the member's FpgaType attribute; a byte that is no member reads as Unknown.
    /// 0x00 (an absent card) and 0xFF (an unread table) are deliberately not members.
    /// </summary>
    public enum FpgaId
    {
        [FpgaType(typeof(Fpga907E))]
        [Description("907E")]
        FPGA_907E = 0x01,

        [FpgaType(typeof(Fpga907E2))]
        [Description("907E2")]
        FPGA_907E2 = 0x02,

        [FpgaType(typeof(Fpga907E3))]
        [Description("907E3")]
        FPGA_907E3 = 0x03,

        [FpgaType(typeof(Fpga907Serial))]
        [Description("907 Serial")]
        Serial = 0x04,

        [FpgaType(typeof(Fpga907SerialPssl))]
        [Description("907 Serial PSSL")]
        SerialPssl = 0x05,

        [FpgaType(typeof(Fpga907Plus))]
        [Description("907+")]
        Plus = 0x06,

        [FpgaType(typeof(Fpga907PlusCustom))]
        [Description("907+ Custom")]
        PlusCustom = 0x07,

        [FpgaType(typeof(Fpga907PlusPssl))]
        [Description("907+ PSSL")]
        PlusPssl = 0x08,

        [FpgaType(typeof(Fpga907Hdm))]
        [Description("907 HDM")]
        Hdm = 0x09,

        [FpgaType(typeof(Fpga907Hdm2))]
        [Description("907 HDM2")]
        Hdm2 = 0x0A,

        [FpgaType(typeof(Fpga907Hdm2DualMode))]
        [Description("907 HDM2 Dual Mode")]
        Hdm2DualMode = 0x0B,

        [FpgaType(typeof(Fpga907Gem))]
        [Description("907 Gigabit Ethernet Module")]
        Gem = 0x0C,

        [FpgaType(typeof(Fpga907DualGigabitEthernet))]
        [Description("907 Dual Gigabit Ethernet")]
        DualGigabitEthernet = 0x0D,

        [FpgaType(typeof(Fpga907QuadGigabitEthernet))]
        [Description("907 Quad Gigabit Ethernet")]
        QuadGigabitEthernet = 0x0E,

        [FpgaType(typeof(Fpga926EnetAdc))]
        [Description("926 Ethernet ADC")]
        EnetAdc926 = 0x0F,

        [Description("Unknown")]
        Unknown = 99
    }
}
