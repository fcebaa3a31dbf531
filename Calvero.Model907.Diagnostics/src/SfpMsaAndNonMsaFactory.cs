using System;
using System.Linq;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Names the SFP type that is created for an SFP identifier.
    /// </summary>
    public class SfpMsaAndNonMsaTypeAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SfpMsaAndNonMsaTypeAttribute"/> class.
        /// </summary>
        /// <param name="sfpMsaAndNonMsaType">Type of the sfp MSA and non MSA.</param>
        /// <exception cref="System.ArgumentException">sfpMsaAndNonMsaType must implement ISfpMsaAndNonMsa</exception>
        public SfpMsaAndNonMsaTypeAttribute(Type sfpMsaAndNonMsaType)
        {
            // Only the interface is checked at this point. Activator.CreateInstance later also
            // requires a public parameterless constructor.
            if (sfpMsaAndNonMsaType.GetInterface(typeof(ISfpMsaAndNonMsa).FullName) == null)
            {
                throw new ArgumentException("sfpMsaAndNonMsaType must implement ISfpMsaAndNonMsa");
            }

            this.SfpMsaAndNonMsaType = sfpMsaAndNonMsaType;
        }

        public Type SfpMsaAndNonMsaType { get; private set; }
    }

    public static class SfpMsaAndNonMsaFactory
    {
        private const int SfpIDRegNum = 0;
        private const int SfpConnectorRegNum = 2;
        private const int SfpTransceiverRegNum1 = 3;

        /// <summary>
        /// Creates the SFP non MSA.
        /// </summary>
        /// <param name="rawDataA0">The raw data A0.</param>
        /// <param name="rawDataA2">The raw data A2.</param>
        /// <param name="rawDataB2">The raw data B2.</param>
        /// <returns></returns>
        public static ISfpMsaAndNonMsa CreateSfpNonMsa(byte[] rawDataA0, byte[] rawDataA2, byte[] rawDataB2)
        {
           // This path passes no device config, so WriteData stays unset.
           return CreateSfpMsaAndNonMsa(rawDataA0, rawDataA2, rawDataB2, null);
        }

        public static ISfpMsaAndNonMsa CreateSfpMsa(byte[] rawDataA0, byte[] rawDataA2)
        {
            return CreateSfpMsaAndNonMsa(rawDataA0, rawDataA2, null, null);
        }

        
        public static ISfpMsaAndNonMsa CreateSfpMsaAndNonMsa(byte[] rawDataA0, byte[] rawDataA2, byte[] rawDataB2, I2CDeviceConfig i2cDeviceConfig)
        {
            // 'A0' needs to be provided to determine SFP type; If not provided
            // method returns null
            // 'A2' is provided for completeness.  Assuming this is also required
            if (rawDataA0 == null || rawDataA2 == null)
            {
                return null;
            }

            // Byte 0 forms the high byte and byte 2 the low byte, matching SfpGbe.Id.
            byte identifier      = rawDataA0[SfpIDRegNum];
            byte connectorCode   = rawDataA0[SfpConnectorRegNum];
            byte transceiverCode = rawDataA0[SfpTransceiverRegNum1];

            // combine to form a single value
            int identifierConnectorCode = identifier << 8 | connectorCode;
            int identifierConnectorCodeTransceiverCode = 0;

            // The cast succeeds for any int value. Whether the value is defined is checked below.
            SfpMsaAndNonMsaId sfpMsaAndNonMsaId = (SfpMsaAndNonMsaId)identifierConnectorCode;

            // MSA memory identifier not set for 0b0000_0000, SFF-8472 Table 5-1
            if (sfpMsaAndNonMsaId == SfpMsaAndNonMsaId.Unknown)
            {
                return null;
            }

            // see if the combined bytes from A0 memory area identify the SFP
            if (!Enum.IsDefined(typeof(SfpMsaAndNonMsaId), sfpMsaAndNonMsaId))
            {
                // look at the 3rd byte from transceiver type
                identifierConnectorCodeTransceiverCode = identifierConnectorCode << 8 | transceiverCode;

                if (Enum.IsDefined(typeof(SfpMsaAndNonMsaId), (SfpMsaAndNonMsaId)identifierConnectorCodeTransceiverCode))
                {
                    sfpMsaAndNonMsaId = (SfpMsaAndNonMsaId)identifierConnectorCodeTransceiverCode;
                }
                else
                {
                    // An ID that matches in neither form falls back to Generic instead of failing.
                    sfpMsaAndNonMsaId = SfpMsaAndNonMsaId.Generic;
                }
            }

            // The enum member's attribute names the class to create. A member without the
            // attribute yields null below.
            SfpMsaAndNonMsaTypeAttribute[] attributes = (SfpMsaAndNonMsaTypeAttribute[])(sfpMsaAndNonMsaId.GetType()
                                                                                               .GetField(sfpMsaAndNonMsaId.ToString())
                                                                                               .GetCustomAttributes(typeof(SfpMsaAndNonMsaTypeAttribute), false));

            // we didn't find a SFP type
            if (attributes.Length == 0)
            {
                return null;
            }

            // create an instance of the SFP
            object sfpMsaAndNonMsaObject = Activator.CreateInstance(attributes[0].SfpMsaAndNonMsaType);

            // see if it is a Msa
            if (sfpMsaAndNonMsaId == SfpMsaAndNonMsaId.Msa)
            {
                // it has A0 and A2 data
                ((FormattedData)sfpMsaAndNonMsaObject)["A0"] = rawDataA0;
                ((FormattedData)sfpMsaAndNonMsaObject)["A2"] = rawDataA2;

                if (i2cDeviceConfig != null)
                {
                    // this can be used to write data to the device
                    ((ISfpMsaAndNonMsa)sfpMsaAndNonMsaObject).WriteData = i2cDeviceConfig.WriteData;
                }

                return (ISfpMsaAndNonMsa)sfpMsaAndNonMsaObject;
            }
            else if (rawDataB2 == null)
            {
                // Every non-MSA type needs the B2 page. Without it no object is returned.
                return null;
            }

            // see if non Msa SFP 'sfpObject' has A0,A2 and B2 data
            if ((int)sfpMsaAndNonMsaId >= 128 && (int)sfpMsaAndNonMsaId <= 255)
            {
                ((FormattedData)sfpMsaAndNonMsaObject)["A0"] = rawDataA0;
                ((FormattedData)sfpMsaAndNonMsaObject)["A2"] = rawDataA2;
                ((FormattedData)sfpMsaAndNonMsaObject)["B2"] = rawDataB2;
            }
            else
            {
                // SFP has A0,A2 and B2 data
                ((FormattedData)sfpMsaAndNonMsaObject)["A0"] = rawDataA0;
                ((FormattedData)sfpMsaAndNonMsaObject)["A2"] = rawDataA2;
                ((FormattedData)sfpMsaAndNonMsaObject)["B2"] = rawDataB2;
            }

            if (i2cDeviceConfig != null)
            {
                // this can be used to write data to the device
                ((ISfpMsaAndNonMsa)sfpMsaAndNonMsaObject).WriteData = i2cDeviceConfig.WriteData;
            }

            return (ISfpMsaAndNonMsa)sfpMsaAndNonMsaObject;
        }
    }
}
