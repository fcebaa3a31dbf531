using System.Text;

using System;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
	/// <summary>
	/// An attribute used for identfying the MediaConverter type that can be instantiated
	/// for a given MediaConverterId.
    /// Note that params passed to MediaConverterTypeAttribute MUST be a Type, not an object
	/// </summary>
	public class MediaConverterTypeAttribute : Attribute
	{
		/// <summary>
		/// The check happens when the attribute is built, so an enum member tagged with a type that
		/// does not implement IMediaConverter fails as soon as its attributes are read.
		/// </summary>
		public MediaConverterTypeAttribute(Type mediaConverterType)
		{
			// Ensure mediaConverterType implements the IMediaConverter interface
			if(mediaConverterType.GetInterface(typeof(IMediaConverter).FullName) == null)
			{
				throw new ArgumentException("mediaConverterType must implement IMediaConverter");
			}

			MediaConverterType = mediaConverterType;
		}

		public Type MediaConverterType				{ get; private set; }
	}

    public static class MediaConverterFactory
    {
       
        #region *** Private Constants ***
        private const int MediaConverterIDRegNum = 32;
        #endregion

		/// <summary>
		/// Trivial call to CreateMediaConverter
		/// </summary>
		/// <param name="rawData">rawData needed to determine part number</param>
		/// <returns>appropriate IMediaConverter object</returns>
		public static IMediaConverter CreateMediaConverter(byte[] rawData)
        {
            return CreateMediaConverter(rawData, null);
        }

        /// <summary>
        /// Uses 16 bytes of rawData starting at MediaConverterIDRegNum to parse the MediaConverter PN
        /// and create an instance of the appropriate MediaConverter type.
        /// The MediaConverterType attribute (defined for all enums in MediaConverterID)
        /// tells this method which implementation of IMediaConverter we need to create.
        /// Unknown PNs or non-handled types will return null.
        /// </summary>
        /// <param name="rawData">rawData needed to determine part number</param>
        /// <param name="i2cDeviceConfig">optional argument for setting EventHandlers</param>
        /// <returns>appropriate IMediaConverter object</returns>
        public static IMediaConverter CreateMediaConverter(byte[] rawData, I2CDeviceConfig i2cDeviceConfig)
        {
            if (rawData == null)
                return null;

            MediaConverterId mcId;

            // Retrieve part number from the 16 raw bytes starting at MediaConverterIDRegNum
            var PNString = Encoding.ASCII.GetString(rawData, MediaConverterIDRegNum, 16).LettersAndDigitsOnly();

            int pnNumeric;
	        if (int.TryParse(PNString, out pnNumeric)) // we're trying to handle the grand majority of cases
	        {
				// The TS10 suffix appended to our assembly code is only for the manufacturing team
				// and should not be included when determining the MediaConverter object returned.
		        pnNumeric /= 100;

		        mcId = (MediaConverterId)pnNumeric;
	        }
	        else // we're going to treat it as blanks or errors the same way
	        {
				Console.WriteLine("String: '" + PNString + "' could not be parsed.");
		        // If the part number is not all digits, it is treated as Blank. The Blank case is
		        // then checked like any other id and only creates an object if Blank is defined
		        // and has a type attribute.
		        mcId = MediaConverterId.Blank;
	        }

	        // Return null if the integer value of our PN is not a valid enum value
            if (!Enum.IsDefined(typeof (MediaConverterId), mcId))
                return null;

            // Only the first MediaConverterType attribute on the enum field is used.
            MediaConverterTypeAttribute[] mcTypeAttrs = (MediaConverterTypeAttribute[])mcId.GetType().GetField(mcId.ToString()).GetCustomAttributes(typeof(MediaConverterTypeAttribute), false);

            // Return null if no MediaConverterType attribute could be found for the enum
            if (mcTypeAttrs.Length == 0)
                return null;

            // The type needs a public parameterless constructor. It is also cast to FormattedData,
            // so a type that only implements IMediaConverter throws an InvalidCastException here.
            object mc = Activator.CreateInstance(mcTypeAttrs[0].MediaConverterType);

            // Initialize the MediaConverter's raw data
            ((FormattedData)mc)["Main"] = rawData;

            // If no config is given, WriteData stays unset, and the object can only be used to
            // read.
            if (i2cDeviceConfig != null)
            {
                ((IMediaConverter)mc).WriteData = i2cDeviceConfig.WriteData;
            }

            // Return the interface as an object
            return (IMediaConverter)mc;
        }
    }
}
