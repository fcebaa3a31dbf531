using System;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The logic chip of a card, decoded from its register table.
    /// </summary>
    public interface IFpga
    {
        FpgaId Id { get; }
        string Version { get; }

        /// <summary>
        /// Writes bytes to the chip from a start register; set from the device's I2CDeviceConfig.
        /// </summary>
        Func<byte, byte[], bool> WriteData { get; set; }
    }
}
