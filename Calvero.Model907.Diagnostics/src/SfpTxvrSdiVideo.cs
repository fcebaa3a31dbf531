/*
 * Decodes the raw memory pages of an SDI video SFP transceiver into typed, display-ready
 * properties. The constructor hands the base class a table of three 256-byte pages keyed "A0",
 * "A2" and "B2", and each decoding getter reads directly from the inherited _rawData arrays, so
 * results always follow the bytes currently stored. Page A0 supplies identity, connector,
 * serial-ID text and the calibration flag; page A2 supplies video status bits, threshold and
 * measurement words and external calibration constants. Analog readings are rebuilt as new
 * AnalogTag objects on every read, and the alarm and warning flags find those properties by
 * reflection and evaluate each one. The decoded properties' setters are empty, so assignments are
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Calvero.Utilities;


namespace Calvero.Model907.Diagnostics.Models
{
	[Serializable]
	[DefaultProperty("RxPwr")]
	public class SfpTxvrSdiVideo : FormattedData, ISfpMsaAndNonMsa
	{
		/// <summary>
		/// Byte offsets within page A0; Id combines the same two bytes that Identifier and
		/// SfpConnectorCode expose separately.
		/// </summary>
		const int IdentifierReg = 0;
		const int ConnectorReg = 2;

		/// <summary>
		/// Byte offsets within page A2: 110 holds the Rx signal and Tx disable bits, 120 the Tx
		/// reclocker bits and 124 the Rx reclocker bits.
		/// </summary>
		const int AdvancedStatusCtrlReg1 = 110;
		const int AdvancedStatusCtrlReg2 = 120;
		const int AdvancedStatusCtrlReg3 = 124;

		/// <summary>
		/// Page key to byte length table given to the base constructor; using constants declared
		/// further down works because const values are fixed at compile time, not by field
		/// initialization order.
		/// </summary>
		static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>
		{
			{A0, RawDataLengthA0},
			{A2, RawDataLengthA2},
			{B2, RawDataLengthB2},
		};

		private const string A0 = "A0";
		private const string A2 = "A2";
		private const string B2 = "B2";

		public const int RawDataLengthA0 = 256;
		public const int RawDataLengthA2 = 256;
		public const int RawDataLengthB2 = 256;
		/// <summary>
		/// Description texts are space-padded to a common 13-character width so they line up when
		/// listed in a column.
		/// </summary>
		public enum SfpVideoStandardFormat
		{
			[Description("1920x1080/60p")]  p1080_60 = 0x2b,
			[Description("1920x1080/50p")]  p1080_50 = 0x2d,

			[Description("1920x1080/60i")]  i1080_60 = 0x0a,
			[Description("1920x1080/50i")]  i1080_50 = 0x0c,

			[Description("1920x1080/30p")]  p1080_30 = 0x0b,
			[Description("1920x1080/25p")]  p1080_25 = 0x0d,
			[Description("1920x1080/24p")]  p1080_24 = 0x10,

			[Description("1280x720/30p ")]  p720_30  = 0x02,
			[Description("1280x720/50p ")]  p720_50  = 0x04,
			[Description("1280x720/25p ")]  p720_25  = 0x06,
			[Description("1280x720/24p ")]  p720_24  = 0x08,
			[Description("1280x720/60p ")]  p720_60  = 0x00,
					   
			[Description("525i/60      ")]  i525_60  = 0x19,
			[Description("625i/50      ")]  i625_50  = 0x1a,

			[Description("SD Unknown   ")]  SD_Unknown  = 0x1e,
			[Description("HD Unknown   ")]  HD_Unknown  = 0x1d,
			[Description("3G Unknown   ")]  G3_Unknown  = 0x3c,
			[Description("Unknown      ")]  Unknown  = 0xff,
		}
		/// <summary>
		/// Holds the AnalogTag-typed properties found by reflection; stays null until the first
		/// alarm or warning query fills it.
		/// </summary>
		private List<System.Reflection.PropertyInfo> _analogTags;


		public SfpTxvrSdiVideo()
			: base(RawDataConfigs)
		{
		}

		[DisplayName("ID")]
		public SfpMsaAndNonMsaId Id
		{
			get
			{
				// Identifier becomes the high byte and connector code the low byte, e.g. 0x03 and
				// 0x07 give word 0x0307; a word with no matching SfpMsaAndNonMsaId member falls
				// back to Unknown.
				var firstByte = _rawData[A0][IdentifierReg];
				var secondByte = _rawData[A0][ConnectorReg];
				int word = (firstByte << 8) | secondByte;
				return Enum.IsDefined(typeof (SfpMsaAndNonMsaId), word) ? ((SfpMsaAndNonMsaId) word) : SfpMsaAndNonMsaId.Unknown;
			}
			set { }
		}


		public Func<byte, byte[], bool> WriteData { get; set; }

		#region Identifier/General Information

		[Category("Identifier")]
		[Description("SFP Identifier. Table A0, Byte[0]")]
		[DisplayName("SFP Identifier")]
		public byte Identifier
		{
			get { return _rawData[A0][IdentifierReg]; }
			set	{ }
		}

		[Category("Sfp Description")]
		[Description("SFP Description. Table A0, Byte[0]")]
		[DisplayName("SFP Description")]
		public string SfpDescription
		{
			get
			{
				// Only identifier 0x80 has a fixed text; any other value is reported in decimal,
				// e.g. 3 gives "Unknown Extended Description ID (dec): 3".
				if (Identifier == 0x80)
				{
					return "SDI SFP Coaxial Transceiver, Reclock\n" + 
						   "MSA, HD‐BNC";
				}
				return "Unknown Extended Description ID (dec): " + Identifier;
			}
			set	{ }
		}

		[Category("Connector")]
		[Description("SFP Connector Code. Table A0, Byte[2]")]
		[DisplayName("SFP Connector Code")]
		public byte SfpConnectorCode
		{
			get { return _rawData[A0][ConnectorReg]; }
			set { }
		}

		[Category("Connector")]
		[Description("SFP Connector Description. Table A0, Byte[2]")]
		[DisplayName("SFP Connector Description")]
		public string SfpConnectorDescription
		{
			get
			{
				// Enum.GetName returns null when no SfpConnectorCodes member has this value, which
				// is replaced by "Not Defined".
				var description = Enum.GetName(typeof(SfpConnectorCodes), SfpConnectorCode);
				return description ?? "Not Defined";
			}
			set { }
		}
		#endregion


		#region Video

		[Category("Video")]
		[Description("SFP Active Video Rx. Table A2, Byte[110].")]
		[DisplayName("SFP Active Video")]
		public bool VideoActiveRx
		{
			get 
			{ 
				//bit 1 is LOS instead of Signal_Detected
				return !_rawData[A2][AdvancedStatusCtrlReg1].BitIsSet(1); 
			}
			set { }
		}

		[Category("Video")]
		[Description("SFP Active Video Rx. Table A2, Byte[110].")]
		[DisplayName("SFP Active Video")]
		public bool VideoActiveTx
		{
			get 
			{
				// Tx counts as active only when soft disable is off, the disable pin reads
				// inactive, and the Tx reclocker reports lock; the first two come from byte 110
				// and the lock from byte 120.
				if (VideoSoftTxDisSelectState) return false;
				if (!VideoTxDisPinState) return false;
				return ReclockerLockTx;
			}
			set { }
		}

		[Category("Video")]
		[Description("SFP Tx Disable Pin State. Table A2, Byte[110].")]
		[DisplayName("SFP Tx Disable Pin State")]
		public bool VideoTxDisPinState
		{
			get
			{
				// Inverted, so this is true while bit 7 of byte 110 is clear; VideoActiveTx
				// requires it to be true.
				return !_rawData[A2][AdvancedStatusCtrlReg1].BitIsSet(7);
			}
			set { }
		}

		[Category("Video")]
		[Description("SFP Soft Tx Disable Select State. Table A2, Byte[110].")]
		[DisplayName("SFP Soft Tx Disable Select State")]
		public bool VideoSoftTxDisSelectState
		{
			get
			{
				return _rawData[A2][AdvancedStatusCtrlReg1].BitIsSet(6);
			}
			set { }
		}

		[Category("Video")]
		[Description("SFP Reclocker Bypass Rx. Table A2, Byte[124].")]
		[DisplayName("SFP Reclocker Bypass Rx")]
		public bool ReclockerBypassRx
		{
			get { return _rawData[A2][AdvancedStatusCtrlReg3].BitIsSet(0x2); }
			set { }
		}

		[Category("Video")]
		[Description("SFP Reclocker Bypass Rx State. Table A2, Byte[124].")]
		[DisplayName("SFP Reclocker Bypass Rx State")]
		public string ReclockerBypassStateRx
		{
			get { return ReclockerBypassRx ? ("Bypass") : ("Auto-Bypass (default)"); }
			set { }
		}

		[Category("Video")]
		[Description("SFP Reclocker Lock Rx. Table A2, Byte[124].")]
		[DisplayName("SFP Reclocker Lock Rx")]
		public bool ReclockerLockRx
		{
			get { return _rawData[A2][AdvancedStatusCtrlReg3].BitIsSet(0x1); }
			set { }
		}
		[Category("Video")]
		[Description("SFP Reclocker Rate Tx. Table A2, Byte[120].")]
		[DisplayName("SFP Reclocker Rate Tx")]
		public string ReclockerRateTx
		{
			get 
			{
				// Only two outcomes: bit 3 of byte 120 set gives "HD", clear gives "SD".
				return _rawData[A2][AdvancedStatusCtrlReg2].BitIsSet(0x3) ? ("HD") : ("SD");
			}
			set
			{ }
		}
		[Category("Video")]
		[Description("SFP Reclocker Bypass Tx. Table A2, Byte[120].")]
		[DisplayName("SFP Reclocker Bypass Tx")]
		public bool ReclockerBypassTx
		{
			get { return _rawData[A2][AdvancedStatusCtrlReg2].BitIsSet(0x2); }
			set { }
		}

		[Category("Video")]
		[Description("SFP Reclocker Bypass Tx State. Table A2, Byte[120].")]
		[DisplayName("SFP Reclocker Bypass Tx State")]
		public string ReclockerBypassStateTx
		{
			get { return ReclockerBypassTx ? ("Bypass") : ("Auto-Bypass (default)"); }
			set { }
		}

		[Category("Video")]
		[Description("SFP Reclocker Lock Tx. Table A2, Byte[120].")]
		[DisplayName("SFP Reclocker Lock Tx")]
		public bool ReclockerLockTx
		{
			get { return _rawData[A2][AdvancedStatusCtrlReg2].BitIsSet(0x1); }
			set { }
		}
		#endregion


		#region SerialID

		[Category("Serial ID")]
		[Description("SFP Vendor Name. Table A0, Bytes[20-35]")]
		[DisplayName("Vendor Name")]
		public string VendorName
		{
			// Fixed-width fields are decoded as-is with no trimming, so pad bytes stay in the
			// string; ASCII decoding turns bytes above 0x7F into '?'.
			get { return System.Text.Encoding.ASCII.GetString(_rawData[A0], 20, 16); }
			set { }
		}

		[Category("Serial ID")]
		[Description("SFP Vendor Part Number. Table A0h, Bytes[40-55]")]
		[DisplayName("Vendor Part Number")]
		public string VendorPN
		{
			get { return System.Text.Encoding.ASCII.GetString(_rawData[A0], 40, 16); }
			set { }
		}

		[Category("Serial ID")]
		[Description("Nominal Laser Wavelength (nm). Table A0h, Bytes[60-61]")]
		[DisplayName("Wavelength (nm)")]
		public UInt16 Wavelength
		{
			get { return _rawData[A0].ToUInt16(60); }
			set { }
		}

		[Category("Serial ID")]
		[Description("Vendor Serial Number. Table A0h, Bytes[68-83]")]
		[DisplayName("Serial Number")]
		public string VendorSN
		{
			get { return System.Text.Encoding.ASCII.GetString(_rawData[A0], 68, 16); }
			set { }
		}

		[Category("Serial ID")]
		[Description("Vendor's manufacturing date code. Table A0h, Bytes[84-91]")]
		[DisplayName("Date Code")]
		public string DateCode
		{
			get { return System.Text.Encoding.ASCII.GetString(_rawData[A0], 84, 8); }
			set { }
		}
		
		#endregion


		#region Control/Status Bits

		[Category("General Control/Status Bits")]
		[Description("Indicates that the SFP reports calibrated diagnostic values as opposed to A/D counts. Table A0h, Byte[92:5]")]
		[DisplayName("Internally Calibrated")]
		public bool InternallyCalibrated
		{
			get 
			{
				// Selects the calibration path in Temperature and Voltage: set means slope 1 and
				// offset 0, clear means the A2 calibration constants are applied.
				return _rawData[A0][92].BitIsSet(5);
			}
			set { }
		}

		#endregion


		#region Analog Values

		[Category("A/D Values")]
		[Description("Internally measured module temperature (°C). Bytes[96-97]")]
		[DisplayName("Temperature (°C)")]
		[TypeConverterAttribute(typeof(ExpandableObjectConverter))]
		public AnalogTag Temperature
		{
			get 
			{
				// External calibration uses the slope at A2 bytes 84-85 and the signed offset at
				// 86; the scale factor 0.00390625 is 1/256 °C per count, so an internally
				// calibrated raw 6400 reads 25.0 °C.
				double slope = InternallyCalibrated ? 1 : 
					CalculateExternallyCalibratedSlope(84);
				double offset = InternallyCalibrated ? 0 : 
					_rawData[A2].ToInt16(86);

				// Thresholds are signed words at A2 offsets 0 (high alarm), 2 (low alarm), 4 (high
				// warning) and 6 (low warning), all scaled exactly like the measured value at 96.
				return new AnalogTag("Temperature", "°C")
				{
					HighAlarm = ScaleAnalogValue(_rawData[A2].ToInt16(0),
						0.00390625, slope, offset, 3),

					HighWarning = ScaleAnalogValue(_rawData[A2].ToInt16(4),
						0.00390625, slope, offset, 3),

					Measured = ScaleAnalogValue(_rawData[A2].ToInt16(96),
						0.00390625, slope, offset, 3),

					LowWarning = ScaleAnalogValue(_rawData[A2].ToInt16(6),
						0.00390625, slope, offset, 3),

					LowAlarm = ScaleAnalogValue(_rawData[A2].ToInt16(2),
						0.00390625, slope, offset, 3)
				};
			}
			private set { }
		}

		[Category("A/D Values")]
		[Description("Internally measured tranceiver supply voltage (V). Bytes[98-99]")]
		[DisplayName("Voltage (V)")]
		[TypeConverterAttribute(typeof(ExpandableObjectConverter))]
		public AnalogTag Voltage
		{
			get
			{
				// Voltage words are read unsigned at 0.0001 V per count, so raw 33000 gives 3.3 V;
				// thresholds sit at A2 offsets 8, 10, 12 and 14, and external calibration uses the
				// slope at 88-89 and offset at 90.
				double slope = InternallyCalibrated ? 1 :
					CalculateExternallyCalibratedSlope(88);
				double offset = InternallyCalibrated ? 0 :
					_rawData[A2].ToInt16(90);

				return new AnalogTag("Voltage", "V")
				{
					HighAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(8),
						0.0001, slope, offset, 3),

					HighWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(12),
						0.0001, slope, offset, 3),

					Measured = ScaleAnalogValue(_rawData[A2].ToUInt16(98),
						0.0001, slope, offset, 3),

					LowWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(14),
						0.0001, slope, offset, 3),

					LowAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(10),
						0.0001, slope, offset, 3)
				};
			}
			private set { }
		}
		#endregion


		#region Alarm and Warning Flags

		public bool AnalogAlarmActive
		{
			get
			{
				if (_analogTags == null) InitializeAnalogTagList();
				// Each property getter runs through reflection, so every check re-decodes all
				// thresholds from the raw bytes; the result is true if any AnalogTag property
				// reports an active alarm.
				return _analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).AlarmActive).Count() > 0;
			}
		}

		public bool AnalogWarningActive
		{
			get
			{
				if (_analogTags == null) InitializeAnalogTagList();
				// Same scan as AnalogAlarmActive, testing WarningActive instead.
				return _analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).WarningActive).Count() > 0;
			}
		}
		#endregion

		/// <summary>
		/// Generates a list of properties which are type AnalogTag.  This is intended for use with determining Alarm/Warning flags.
		/// </summary>
		private void InitializeAnalogTagList()
		{
			// Uses the runtime type, so public AnalogTag properties declared in a derived class
			// are included; the list is built once and reused.
			_analogTags = GetType().GetProperties().Where(p => p.PropertyType == typeof(AnalogTag)).ToList();
		}

		private double CalculateExternallyCalibratedSlope(int startIndex)
		{
			// Unsigned 8.8 fixed point: the first byte is the integer part and the second is
			// 256ths, e.g. 0x01 and 0x80 give 1.5.
			return _rawData[A2][startIndex] + _rawData[A2][startIndex + 1] / 256.0;
		}

		private double CalculateExternallyCalibratedRxPower(UInt16 adCounts)
		{
			var c4 = _rawData[A2].ToSingle(56);
			var c3 = _rawData[A2].ToSingle(60);
			var c2 = _rawData[A2].ToSingle(64);
			var c1 = _rawData[A2].ToSingle(68);
			var c0 = _rawData[A2].ToSingle(72);
			// Fourth-order polynomial in the A/D count with single-precision coefficients c4
			// through c0 at A2 offsets 56-72, scaled by 0.0001; with c1 = 1 and the rest 0, a
			// count of 5000 gives 0.5.
			return (c4 * System.Math.Pow(adCounts, 4) + c3 * System.Math.Pow(adCounts, 3) + c2 * System.Math.Pow(adCounts, 2)
				+ c1 * adCounts + c0) * 0.0001;
		}

		private double ScaleAnalogValue(double ADCounts, double scaleFactor, double slope, double offset, int numDecimals)
		{
			// The offset is added before scaling, e.g. slope 1.5, counts 6400, offset -256 and
			// scale 1/256 give (9600 - 256) / 256 = 36.5; Math.Round uses banker's rounding at
			// midpoints.
			return Math.Round((slope * ADCounts + offset) * scaleFactor, numDecimals);
		}

		private double ConvertTodBm(double mW, int numDecimals)
		{
			// 1 mW gives 0 and 0.5 mW gives -3.01 at two decimals; zero input yields negative
			// infinity and a negative input yields NaN.
			return Math.Round((10 * System.Math.Log10(mW)), numDecimals);
		}

	}
}
