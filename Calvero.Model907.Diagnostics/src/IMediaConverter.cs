using System;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// A media converter card, identified by the assembly number in its EEPROM.
    /// </summary>
    public interface IMediaConverter
    {
        MediaConverterId Id { get; }

        /// <summary>
        /// Writes bytes to the EEPROM from a start register; set from the device's I2CDeviceConfig.
        /// </summary>
        Func<byte, byte[], bool> WriteData { get; set; }
    }
}
