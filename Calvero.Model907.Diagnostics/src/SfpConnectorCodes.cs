namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The connector codes of SFF-8472 (Table A0, Byte 2). The SFP classes show a code's name, or
    /// "Not Defined" for a code with no member here (0x80-0xFF are vendor specific).
    /// </summary>
    public enum SfpConnectorCodes : byte
    {
        Unknown = 0x00,
        SC = 0x01,
        FibreChannelStyle1Copper = 0x02,
        FibreChannelStyle2Copper = 0x03,
        BNC_TNC = 0x04,
        FibreChannelCoaxHeaders = 0x05,
        FiberJack = 0x06,
        LC = 0x07,
        MT_RJ = 0x08,
        MU = 0x09,
        SG = 0x0A,
        OpticalPigtail = 0x0B,
        MPO_1x12 = 0x0C,
        MPO_2x16 = 0x0D,
        HSSDC_II = 0x20,
        CopperPigtail = 0x21,
        RJ45 = 0x22,
        NoSeparableConnector = 0x23,
        MXC_2x16 = 0x24
    }
}
