using System.ComponentModel;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// SFP module types, keyed by identifier byte A0[0] (high) and connector byte A0[2] (low); the
    /// dual receiver SDI modules add the first transceiver byte A0[3] as a third, lowest byte.
    /// SfpMsaAndNonMsaFactory builds the class named by the member's SfpMsaAndNonMsaType attribute.
    /// </summary>
    public enum SfpMsaAndNonMsaId
    {
        [Description("Unknown")]
        Unknown = 0,

        /// <summary>Identifier 3 (SFP), LC connector.</summary>
        [SfpMsaAndNonMsaType(typeof(SfpMsa))]
        [Description("Optical SFP")]
        Msa = 0x0307,

        /// <summary>Any other module: read as a plain SFF-8472 SFP. Outside the key range.</summary>
        [SfpMsaAndNonMsaType(typeof(SfpMsa))]
        [Description("Generic SFP")]
        Generic = 0x1000000,

        /// <summary>Identifier 3 (SFP), RJ45 connector.</summary>
        [SfpMsaAndNonMsaType(typeof(SfpGbe))]
        [Description("Copper SFP (Ethernet)")]
        Gbe = 0x0322,

        [SfpMsaAndNonMsaType(typeof(SfpTxvrSdiVideo))]
        [Description("SDI SFP Coaxial Transceiver, Reclock")]
        TxvrSdiVideo = 0x8022,

        [SfpMsaAndNonMsaType(typeof(SfpOpticalDualTx))]
        [Description("Dual Channel Optical SM Transmitter")]
        OpticalDualTx = 0x8107,

        [SfpMsaAndNonMsaType(typeof(SfpDualTxReclockSdiVideo))]
        [Description("SDI Video - Dual Tx, Reclock")]
        DualTxReclockSdiVideo = 0x8182,

        [SfpMsaAndNonMsaType(typeof(SfpOpticalDualRx))]
        [Description("Dual Channel Optical SM Receiver")]
        OpticalDualRx = 0x8207,

        [SfpMsaAndNonMsaType(typeof(SfpDualRxVideoComposite))]
        [Description("Composite Video - Dual Rx")]
        DualRxVideoComposite = 0x8C82,

        [SfpMsaAndNonMsaType(typeof(SfpDualTxVideoComposite))]
        [Description("Composite Video - Dual Tx")]
        DualTxVideoComposite = 0x8D82,

        [SfpMsaAndNonMsaType(typeof(SfpSingleSdiToHdmiDviVideo))]
        [Description("SDI To HDMI/DVI Video Tx")]
        SingleSdiToHdmiDviVideo = 0x9007,

        /// <summary>Identifier, connector and transceiver 130 (SfpDualRxVideoSdi sub-ID 1).</summary>
        [SfpMsaAndNonMsaType(typeof(SfpDualRxVideoSdi))]
        [Description("SDI Video - Dual Rx")]
        DualRxVideoSdi = 0x828282,

        /// <summary>Identifier 145, connector 129, transceiver 130 (SfpDualRxVideoSdi sub-ID 2).</summary>
        [SfpMsaAndNonMsaType(typeof(SfpDualRxVideoSdi))]
        [Description("SDI Video - Dual Rx, Low Speed")]
        DualRxVideoSdiLowSpeed = 0x918182
    }
}
