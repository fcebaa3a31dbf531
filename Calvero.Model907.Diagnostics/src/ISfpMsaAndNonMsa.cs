using System;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// An SFP module, MSA or not, decoded from its A0/A2 (and B2) tables.
    /// </summary>
    public interface ISfpMsaAndNonMsa
    {
        SfpMsaAndNonMsaId Id { get; }

        /// <summary>
        /// Writes bytes to the module from a start register; set from the device's I2CDeviceConfig.
        /// </summary>
        Func<byte, byte[], bool> WriteData { get; set; }
    }
}
