namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Factory to create an object that inherits from IFpga. Based on a data table provided from the diagnostics card.
    /// </summary>
    public static class FpgaFactory
    {
        /// <summary>
        /// The FPGA ID is read from the first byte of the card's data table.
        /// </summary>
        private const int FpgaIDRegNum = 0;

        /// <summary>
        /// Creates the object
        /// </summary>
        /// <param name="rawData">The raw data used to determine the FGPA type.</param>
        /// <returns>The newly created IFpga object</returns>
        public static IFpga CreateFpga(byte[] rawData)
        {
            return CreateFpga(rawData, null);
        }

        /// <summary>
        /// Creates the object
        /// </summary>
        /// <param name="rawData">The raw data used to determine the FGPA type.</param>
        /// <param name="i2cDeviceConfig">The I2C device configuration interface.</param>
        /// <returns>The newly created IFpga object</returns>
        public static IFpga CreateFpga(byte[] rawData, I2CDeviceConfig i2cDeviceConfig)
        {
            // A missing table gives null rather than an exception; callers must check the result.
            if (rawData == null)
            {
                return null;
            }

            // Any byte value casts to the enum, so an undefined ID is filtered out next.
            var fpgaId = (FpgaId) rawData[FpgaIDRegNum];                    // get fpga id
            if (!System.Enum.IsDefined(typeof(FpgaId), fpgaId))
            {
                return null;
            }
            // Each FpgaId member names its concrete class through an FpgaTypeAttribute.
            var attributes = (FpgaTypeAttribute[])fpgaId.GetType().GetField(fpgaId.ToString()).GetCustomAttributes(typeof(FpgaTypeAttribute), false);   // get associated attribute
            // An ID with no attribute has no class to build, so the result is null.
            if (attributes.Length == 0)                                     // if attribute not defined
            {
                return null;
            }
            // The attributed type needs a public parameterless constructor and must implement
            // IFpga.
            var fpga = (IFpga) System.Activator.CreateInstance(attributes[0].FpgaType);    // create object
            ((FormattedData) fpga)["Main"] = rawData;                           // assign raw data
            // Without an I2C configuration the FPGA gets no WriteData delegate.
            if (i2cDeviceConfig != null)
            {
                fpga.WriteData = i2cDeviceConfig.WriteData;
            }
            return fpga;
        }
    }
}
