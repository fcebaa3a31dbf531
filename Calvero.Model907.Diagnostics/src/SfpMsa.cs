/*
 * Decodes SFP transceiver memory held in three 256-byte pages (A0, A2, B2), which are registered
 * with the FormattedData base through RawDataConfigs. Every property getter reads _rawData afresh,
 * and the setters are empty, so assignments have no effect. The analog properties read thresholds
 * and A/D counts from page A2. They apply either unit slope and zero offset or the stored external
 * calibration, depending on bit 5 of A0 byte 92, then scale and round; the power values are also
 * converted to dBm. AnalogAlarmActive and AnalogWarningActive find the AnalogTag properties by
 * reflection and check each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
	/// <summary>
	///   Decodes and formats data from SFP Multi-Source Agreement and Common management 
	///   interface (SFF-8472). 
	///   <para>
	///   Use TypeConverter to enable expanding of sub-elements. Attribute located before property definition (not property get!)
	///   </para>
	/// </summary>
	[Serializable]
    [DefaultProperty("RxPwr")]
	public class SfpMsa : FormattedData, ISfpMsaAndNonMsa
	{
		// Constructor
		public SfpMsa()
			: base(RawDataConfigs)
		{}

		#region *** ISfpMsaAndNonMsa implementation ***
        /// <summary>
        /// Combines the identifier byte (A0 byte 0) as the high byte with the connector byte (A0
        /// byte 2) as the low byte. For example, identifier 3 and connector 7 give 0x0307 = 775.
        /// Any value not defined in SfpMsaAndNonMsaId yields Unknown rather than an undefined enum
        /// value.
        /// </summary>
        [DisplayName("ID")]
        public SfpMsaAndNonMsaId Id
        {
            get
            {
                // Byte 0 & 2
                var upper = _rawData[A0][IdentifierReg];
                var lower = _rawData[A0][ConnectorReg];
                var value = (upper << 8) | lower;
                if (Enum.IsDefined(typeof(SfpMsaAndNonMsaId), value))
                {
                    return (SfpMsaAndNonMsaId) value;
                }
                return SfpMsaAndNonMsaId.Unknown;
            }
            set { }
        }
		#endregion

		#region Raw Data Definitions ***
		/// <summary>
		/// Offsets within page A0, shared by Id, Identifier and SfpConnectorCode.
		/// </summary>
		private const int IdentifierReg = 0;
		private const int ConnectorReg = 2;
        /// <summary>
        /// Keys into _rawData; they must match the keys in RawDataConfigs, or the indexer lookups
        /// in the getters will not find the page.
        /// </summary>
        private const string A0 = "A0";
	    private const string A2 = "A2";
	    private const string B2 = "B2";
        /// <summary>
        /// Page sizes handed to the base constructor through RawDataConfigs. The fixed offsets
        /// below (up to 105 in A2, up to 92 in A0) rely on these lengths.
        /// </summary>
        public const int RawDataLengthA0 = 256;
		public const int RawDataLengthA2 = 256;
		public const int RawDataLengthB2 = 256;

		/// <summary>
		/// Threshold offsets within page A2. Each value is two bytes wide, so the offsets step by
		/// 2, in the order high alarm, low alarm, high warning, low warning for each quantity.
		/// </summary>
		private const int TemperatureThresholdHighAlarm = 0;
		private const int TemperatureThresholdLowAlarm = 2;
		private const int TemperatureThresholdHighWarning = 4;
		private const int TemperatureThresholdLowWarning = 6;
		private const int VoltageThresholdHighAlarm = 8;
		private const int VoltageThresholdLowAlarm = 10;
		private const int VoltageThresholdHighWarning = 12;
		private const int VoltageThresholdLowWarning = 14;
		private const int TxBiasThresholdHighAlarm = 16;
		private const int TxBiasThresholdLowAlarm = 18;
		private const int TxBiasThresholdHighWarning = 20;
		private const int TxBiasThresholdLowWarning = 22;
		private const int TxPowerThresholdHighAlarm = 24;
		private const int TxPowerThresholdLowAlarm = 26;
		private const int TxPowerThresholdHighWarning = 28;
		private const int TxPowerThresholdLowWarning = 30;
		private const int RxPowerThresholdHighAlarm = 32;
		private const int RxPowerThresholdLowAlarm = 34;
		private const int RxPowerThresholdHighWarning = 36;
		private const int RxPowerThresholdLowWarning = 38;

		/// <summary>
		/// External calibration constants in page A2. The Rx power coefficients are four-byte
		/// floats (offsets step by 4), while each slope and offset is two bytes.
		/// </summary>
		private const int RxPowerCalibrationCoefficient4 = 56;
		private const int RxPowerCalibrationCoefficient3 = 60;
		private const int RxPowerCalibrationCoefficient2 = 64;
		private const int RxPowerCalibrationCoefficient1 = 68;
		private const int RxPowerCalibrationCoefficient0 = 72;
		private const int TxBiasExternalCalibKeypointSlope = 76;
		private const int TxBiasExternalCalibKeypointOffset = 78;
		private const int TxPowerExternalCalibKeypointSlope = 80;
		private const int TxPowerExternalCalibKeypointOffset = 82;
		private const int TemperatureExternalCalibKeypointSlope = 84;
		private const int TemperatureExternalCalibKeypointOffset = 86;
		private const int VoltageExternalCalibKeypointSlope = 88;
		private const int VoltageExternalCalibKeypointOffset = 90;

		/// <summary>
		/// Live A/D readings in page A2, two bytes each, read with the same conversion as the
		/// thresholds of the same quantity.
		/// </summary>
		private const int TemperatureAtoD = 96;
		private const int VoltageAtoD = 98;
		private const int TxBiasAtoD = 100;
		private const int TxPowerAtoD = 102;
		private const int RxPowerAtoD = 104;

		/// <summary>
		/// Units per count after calibration: 1/256 °C, 0.1 mV, 2 µA and 0.1 µW. The power scales
		/// yield mW, which ConvertTodBm expects.
		/// </summary>
		private const double TemperatureScale = 0.00390625;
		private const double VoltageScale = 0.0001;
		private const double TxBiasScale = 0.002;
		private const double TxPowerScale = 0.0001;
		private const double RxPowerScale = 0.0001;

		/// <summary>
		/// Static and shared by all instances; passed to the base in the constructor so that the
		/// three pages exist before any getter runs.
		/// </summary>
		private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>
									{	{ A0, RawDataLengthA0 },
										{ A2, RawDataLengthA2 },
										{ B2, RawDataLengthB2 } };
		#endregion

        /// <summary>
        /// Assigned by MediaConverterFactory from I2CDeviceConfig.WriteData when a config is
        /// supplied; otherwise it stays null.
        /// </summary>
        public Func<byte, byte[], bool> WriteData { get; set; }

		#region *** SFP MSA Properties ********************************
		[Category("Identifier")]
		[Description("SFP Identifier. Table A0, Byte[0]")]
		[DisplayName("SFP Identifier")]
		public byte Identifier
		{
			get	{ return _rawData[A0][IdentifierReg]; }
			set {}
		}

		[Category("Connector")]
		[Description("SFP Connector Code. Table A0, Byte[2]")]
		[DisplayName("SFP Connector Code")]
		public byte SfpConnectorCode
		{
			get	{ return _rawData[A0][ConnectorReg]; }
			set {}
		}

		[Category("Sfp Description")]
		[Description("SFP Description. Table A0, Byte[0]")]
		[DisplayName("SFP Description")]
		public string SfpDescription
		{
			get
			{
				// Only identifier value 3 gets a name; any other value is reported with its
				// decimal value appended.
				if(Identifier == 3) // Optical SFP
				{
					return "Optical SFP";
				}
				return "Unknown Extended Description ID (dec):" + Identifier;
			}
			set { }
		}

		#region Serial ID Values (ReadOnly)
		[Category("Serial ID")]
		[Description("SFP Vendor Name. Table A0, Bytes[20-35]")]
		[DisplayName("Vendor Name")]
		public string VendorName
		{
			// Decodes a fixed 16 bytes without trimming, so any padding bytes remain in the
			// returned string.
			get	{ return Encoding.ASCII.GetString(_rawData[A0], 20, 16); }
			set {}
		}

		[Category("Serial ID")]
		[Description("SFP Vendor Part Number. Table A0h, Bytes[40-55]")]
		[DisplayName("Vendor Part Number")]
		public string VendorPN
		{
			get	{ return Encoding.ASCII.GetString(_rawData[A0], 40, 16); }
			set {}
		}

		[Category("Serial ID")]
		[Description("Nominal Laser Wavelength (nm). Table A0h, Bytes[60-61]")]
		[DisplayName("Wavelength (nm)")]
		public ushort Wavelength
		{
			// Two-byte value at offsets 60–61, read by the same ToUInt16 helper and flag as the A2
			// readings.
			get { return _rawData[A0].ToUInt16(60, true); }
			set { }
		}

		[Category("Serial ID")]
		[Description("Vendor Serial Number. Table A0h, Bytes[68-83]")]
		[DisplayName("Serial Number")]
		public string VendorSN
		{
			get	{ return Encoding.ASCII.GetString(_rawData[A0], 68, 16); }
			set {}
		}

		[Category("Serial ID")]
		[Description("Vendor's manufacturing date code. Table A0h, Bytes[84-91]")]
		[DisplayName("Date Code")]
		public string DateCode
		{
			// Eight bytes (84–91), unlike the 16-byte serial ID strings.
			get	{ return Encoding.ASCII.GetString(_rawData[A0], 84, 8);	}
			set {}
		}
		#endregion

		#region General Control/Status Bits (ReadOnly)
		[Category("General Control/Status Bits")]
		[Description("Indicates that the SFP reports calibrated diagnostic values as opposed to A/D counts. Table A0h, Byte[92:5]")]
		[DisplayName("Internally Calibrated")]
		public bool InternallyCalibrated
		{
			// This bit selects the calibration path in every analog getter below.
			get	{	return _rawData[A0][92].BitIsSet(5);}
			set {}
		}
		#endregion

		#region A/D and Status Values (Read/Write)
		[Category("A/D Values")]
		[Description("Internally measured module temperature (°C). Bytes[96-97]")]
		[DisplayName("Temperature (°C)")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public AnalogTag Temperature
		{
			get	
			{
                // Temperature is read as signed Int16, unlike the other quantities, so readings
                // below zero survive. With slope 1 and offset 0, 6400 counts × 0.00390625 = 25.0
                // °C.
                var slope = InternallyCalibrated ?
                     1.0
                    : CalculateExternallyCalibratedSlope(TemperatureExternalCalibKeypointSlope);

                var offset = InternallyCalibrated ?
                     0.0
                    : _rawData[A2].ToInt16(TemperatureExternalCalibKeypointOffset, true);

			    return new AnalogTag("Temperature", "°C")
					{
						HighAlarm = ScaleAnalogValue(_rawData[A2].ToInt16(TemperatureThresholdHighAlarm, true),
													   TemperatureScale, slope, offset, 3),
						LowAlarm = 	ScaleAnalogValue(_rawData[A2].ToInt16(TemperatureThresholdLowAlarm, true),
													   TemperatureScale, slope, offset, 3),
						HighWarning =	ScaleAnalogValue(_rawData[A2].ToInt16(TemperatureThresholdHighWarning, true),
														   TemperatureScale, slope, offset, 3),
						LowWarning =	ScaleAnalogValue(_rawData[A2].ToInt16(TemperatureThresholdLowWarning, true),
													   TemperatureScale, slope, offset, 3),
						Measured =		ScaleAnalogValue(_rawData[A2].ToInt16(TemperatureAtoD, true),
													   TemperatureScale, slope, offset, 3)
					};
			}
			// The private empty setter leaves the property read-only to callers.
			private set {}
		}

		[Category("A/D Values")]
		[Description("Internally measured tranceiver supply voltage (V). Bytes[98-99]")]
		[DisplayName("Voltage (V)")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public AnalogTag Voltage
		{
			get	
			{
                // Read unsigned. With internal calibration, 33000 counts × 0.0001 = 3.3 V.
                var slope = InternallyCalibrated ?
                     1.0
                    : CalculateExternallyCalibratedSlope(VoltageExternalCalibKeypointSlope);

                var offset = InternallyCalibrated ?
                     0.0
                    : _rawData[A2].ToInt16(VoltageExternalCalibKeypointOffset, true);

			    return new AnalogTag("Voltage", "V")
					{
						HighAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(VoltageThresholdHighAlarm, true),
						                            VoltageScale, slope, offset, 3),
						LowAlarm = 	ScaleAnalogValue(_rawData[A2].ToUInt16(VoltageThresholdLowAlarm, true),
						                             VoltageScale, slope, offset, 3),
						HighWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(VoltageThresholdHighWarning, true),
						                              VoltageScale, slope, offset, 3),
						LowWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(VoltageThresholdLowWarning, true),
						                             VoltageScale, slope, offset, 3),
						Measured = ScaleAnalogValue(_rawData[A2].ToUInt16(VoltageAtoD, true),
						                           VoltageScale, slope, offset, 3)
					};
			}
			private set	{}
		}

		[Category("A/D Values")]
		[Description("Internally measured Transmit Bias Current (mA). Bytes[100-101]")]
		[DisplayName("Tx Bias Current (mA)")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag TxBias
		{
			get	
			{
                // With internal calibration, 3000 counts × 0.002 = 6.0 mA.
                var slope = InternallyCalibrated ?
                     1.0
                    : CalculateExternallyCalibratedSlope(TxBiasExternalCalibKeypointSlope);

                var offset = InternallyCalibrated ?
                     0.0
                    : _rawData[A2].ToInt16(TxBiasExternalCalibKeypointOffset, true);

				return new AnalogTag("Tx Bias", "mA")
					{
						HighAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(TxBiasThresholdHighAlarm, true),
													   TxBiasScale, slope, offset, 3),
						LowAlarm = 	ScaleAnalogValue(_rawData[A2].ToUInt16(TxBiasThresholdLowAlarm, true),
													   TxBiasScale, slope, offset, 3),
						HighWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(TxBiasThresholdHighWarning, true),
													   TxBiasScale, slope, offset, 3),
						LowWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(TxBiasThresholdLowWarning, true),
													   TxBiasScale, slope, offset, 3),
						Measured = ScaleAnalogValue(_rawData[A2].ToUInt16(TxBiasAtoD, true),
													   TxBiasScale, slope, offset, 3)
					};
			}
			private set	{}
		}

		[Category("A/D Values")]
		[Description("Internally measured Transmit Output Power (dBm). Bytes[102-103]")]
		[DisplayName("Tx Output Power (dBm)")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag TxPwr
		{
			get	
			{
                // The power is first rounded to 9 decimals in mW so that small powers keep their
                // precision through the logarithm; only the dBm result is rounded to 3. For
                // example, 10000 counts give 1.0 mW, which is 0.0 dBm. Zero counts give log10(0),
                // which is negative infinity.
                var slope = InternallyCalibrated ?
                     1.0
                    : CalculateExternallyCalibratedSlope(TxPowerExternalCalibKeypointSlope);

                var offset = InternallyCalibrated ?
                     0.0
                    : _rawData[A2].ToInt16(TxPowerExternalCalibKeypointOffset, true);

				return new AnalogTag("Tx Power", "dBm")
					{
						HighAlarm = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(TxPowerThresholdHighAlarm, true),
						                                         TxPowerScale, slope, offset, 9), 3),
						LowAlarm = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(TxPowerThresholdLowAlarm, true),
						                              TxPowerScale, slope, offset, 9), 3),
						HighWarning = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(TxPowerThresholdHighWarning, true),
						                                           TxPowerScale, slope, offset, 9), 3),
						LowWarning = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(TxPowerThresholdLowWarning, true),
						                                 TxPowerScale, slope, offset, 9), 3),
						Measured = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(TxPowerAtoD, true),
						                              TxPowerScale, slope, offset, 9), 3)
					};
			}
			private set	{}
		}

		[Category("A/D Values")]
		[Description("Internally measured Receive Input Power (dBm). Bytes[104-105]")]
		[DisplayName("Rx Input Power (dBm)")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag RxPwr
		{
			get	
			{
                // Unlike the other quantities, Rx power never uses a slope and offset. Internal
                // calibration passes fixed slope 1 and offset 0, while external calibration
                // evaluates the polynomial in CalculateExternallyCalibratedRxPower instead.
                if(InternallyCalibrated)
                {
			        return new AnalogTag("Rx Power", "dBm")
					{
						HighAlarm = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(RxPowerThresholdHighAlarm, true),
						                                         RxPowerScale, 1, 0, 9), 3),
						LowAlarm = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(RxPowerThresholdLowAlarm, true),
						                              RxPowerScale, 1, 0, 9), 3),
						HighWarning = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(RxPowerThresholdHighWarning, true),
						                                           RxPowerScale, 1, 0, 9), 3),
						LowWarning = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(RxPowerThresholdLowWarning, true),
						                                 RxPowerScale, 1, 0, 9), 3),
						Measured = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(RxPowerAtoD, true),
						                              RxPowerScale, 1, 0, 9), 3)
					};
			    }
                else //Externally Calibrated
                {
                    return new AnalogTag("Rx Power", "dBm")
					{
						HighAlarm = ConvertTodBm(CalculateExternallyCalibratedRxPower(_rawData[A2].ToUInt16(RxPowerThresholdHighAlarm, true)), 3),
						LowAlarm = ConvertTodBm(CalculateExternallyCalibratedRxPower(_rawData[A2].ToUInt16(RxPowerThresholdLowAlarm, true)), 3),
						HighWarning = ConvertTodBm(CalculateExternallyCalibratedRxPower(_rawData[A2].ToUInt16(RxPowerThresholdHighWarning, true)), 3),
						LowWarning = ConvertTodBm(CalculateExternallyCalibratedRxPower(_rawData[A2].ToUInt16(RxPowerThresholdLowWarning, true)), 3),
                        Measured = ConvertTodBm(CalculateExternallyCalibratedRxPower(_rawData[A2].ToUInt16(RxPowerAtoD, true)), 3)
					};
                }
			}
			private set	{}
		}
        #endregion
        #endregion

        #region *** Utility Functions ***

        /// <summary>
        /// Uses the runtime type's public properties, so a derived class with more AnalogTag
        /// properties would be included. Here there are five: Temperature, Voltage, TxBias, TxPwr
        /// and RxPwr.
        /// </summary>
        private void InitializeAnalogTagList()
        {
            _analogTags = GetType().GetProperties().Where(p => p.PropertyType == typeof (AnalogTag)).ToList();
        }

        public bool AnalogAlarmActive
        {
            get
            {
                // The list is built lazily on first use and reused after that.
                if(_analogTags == null)
                {
                    InitializeAnalogTagList();
                }

                // Each getter builds a new AnalogTag from the current raw data, so this re-reads
                // every page value on each call. The result is true if any tag reports an alarm.
                return _analogTags.Where(p => ((AnalogTag) p.GetValue(this, null)).AlarmActive).Count() > 0;
            }
        }

        public bool AnalogWarningActive
        {
            get
            {
                if (_analogTags == null)
                {
                    InitializeAnalogTagList();
                }

                // Same scan as AnalogAlarmActive, but checking WarningActive; it is true if any
                // tag is in warning.
                return _analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).WarningActive).Count() > 0;
            }
        }

        /// <summary>
        /// Null until AnalogAlarmActive or AnalogWarningActive first runs.
        /// </summary>
        private List<PropertyInfo> _analogTags;

        private double CalculateExternallyCalibratedSlope(int startIndex)
        {
            // Unsigned fixed-point slope: the first byte is the integer part and the second byte
            // is a fraction in 256ths. For example, bytes 1 and 128 give 1 + 128/256 = 1.5.
            return _rawData[A2][startIndex] + (_rawData[A2][startIndex + 1])/256.0;
        }

        private double CalculateExternallyCalibratedRxPower(ushort adCounts)
        {
            // All five coefficients are re-read from page A2 on every call, so each Rx power field
            // reads them again.
            var calibRxPwrCoeff4 = _rawData[A2].ToSingle(RxPowerCalibrationCoefficient4, true);
			var calibRxPwrCoeff3 = _rawData[A2].ToSingle(RxPowerCalibrationCoefficient3, true);
			var calibRxPwrCoeff2 = _rawData[A2].ToSingle(RxPowerCalibrationCoefficient2, true);
			var calibRxPwrCoeff1 = _rawData[A2].ToSingle(RxPowerCalibrationCoefficient1, true);
			var calibRxPwrCoeff0 = _rawData[A2].ToSingle(RxPowerCalibrationCoefficient0, true);

            // A fourth-order polynomial in A/D counts, then scaled to mW. For example, with
            // coefficient 1 set to 1 and the others 0, 5000 counts give 5000 × 0.0001 = 0.5 mW,
            // which ConvertTodBm turns into −3.01 dBm.
            return ((calibRxPwrCoeff4 * Math.Pow(adCounts, 4) +
                calibRxPwrCoeff3 * Math.Pow(adCounts, 3) +
                calibRxPwrCoeff2 * Math.Pow(adCounts, 2) +
                calibRxPwrCoeff1 * adCounts +
                calibRxPwrCoeff0) * RxPowerScale);

        }

        private double ScaleAnalogValue(double ADCounts, double scaleFactor, double slope, double offset, int numDecimals)
        {
            // The offset is added in counts before scaling, not in final units. For temperature,
            // 6400 counts with slope 1 and offset 256 give 6656 / 256 = 26.0 °C.
            return Math.Round((slope * ADCounts + offset) * scaleFactor, numDecimals);
        }

        private double ConvertTodBm(double mW, int numDecimals)
        {
            // Computes 10·log10(mW). A zero input gives negative infinity and a negative input
            // gives NaN; neither is checked.
            return Math.Round(10 * Math.Log10(mW), numDecimals);
        }

		#endregion *** Utility Functions ***
	}
}
