/*
 * Decodes the diagnostic memory of an SDI-to-HDMI/DVI video SFP from three 256-byte buffers, A0,
 * A2 and B2, held by the base class. Every property reads those buffers at the time it is called,
 * so the values follow whatever bytes were last loaded. A0 supplies identity, connector and
 * serial-ID fields. A2 supplies video lock and format status plus temperature and voltage
 * readings, which are scaled either directly or through the module's stored slope and offset,
 * depending on a calibration flag in A0. The alarm and warning summaries find every AnalogTag
 * property by reflection and check each one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    [Serializable, DefaultProperty("RxPwr")]
    public class SfpSingleSdiToHdmiDviVideo : FormattedData, ISfpMsaAndNonMsa
    {
        /// <summary>
        /// Values are the codes the module reports in the low six bits of A2 byte 129; since six
        /// bits reach at most 0x3F, Unknown (0xFF) cannot come from that field and marks the
        /// no-lock or unmatched case.
        /// </summary>
        public enum SfpVideoStandardFormat : int
        {
            [Description("1920x1080/60p")]p1080_60 = 0x2B,
            [Description("1920x1080/50p")]p1080_50 = 0x2D,
            [Description("1920x1080/60i")]i1080_60 = 0x0A,
            [Description("1920x1080/50i")]i1080_50 = 0x0C,
            [Description("1920x1080/30p")]p1080_30 = 0x0B,
            [Description("1920x1080/25p")]p1080_25 = 0x0D,
            [Description("1920x1080/24p")]p1080_24 = 0x10,
            [Description("1280x720/30p ")]p720_30 = 0x2,
            [Description("1280x720/50p ")]p720_50 = 0x4,
            [Description("1280x720/25p ")]p720_25 = 0x6,
            [Description("1280x720/24p ")]p720_24 = 0x8,
            [Description("1280x720/60p ")]p720_60 = 0x0,
            [Description("525i/60      ")]i525_60 = 0x19,
            [Description("625i/50      ")]i625_50 = 0x1A,
            [Description("SD Unknown   ")]SD_Unknown = 0x1E,
            [Description("HD Unknown   ")]HD_Unknown = 0x1D,
            [Description("3G Unknown   ")]G3_Unknown = 0x3C,
            [Description("Unknown      ")]Unknown = 0xFF
        }

        const int IdentifierReg = 0;
        const int ConnectorReg = 2;
        const int AdvancedStatusCtrlReg1 = 0x80;
        const int AdvancedStatusCtrlReg2 = 0x81;

        const string A0 = "A0";
        const string A2 = "A2";
        const string B2 = "B2";

        public const int RawDataLengthA0 = 256;
        public const int RawDataLengthA2 = 256;
        public const int RawDataLengthB2 = 256;

        List<PropertyInfo> _analogTags;

        /// <summary>
        /// One-element list reused by VideoStandardFormat; its getter overwrites element 0 on each
        /// read, so any caller still holding the list sees it change.
        /// </summary>
        List<SfpVideoStandardFormat> _videoStandardFormat = new List<SfpVideoStandardFormat>(1) { SfpVideoStandardFormat.Unknown };

        /// <summary>
        /// Makes the base allocate three 256-byte buffers under the keys A0, A2 and B2.
        /// </summary>
        static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>()
        {
            {A0, RawDataLengthA0},
            {A2, RawDataLengthA2},
            {B2, RawDataLengthB2}
        };

        public SfpSingleSdiToHdmiDviVideo()
            : base(RawDataConfigs)
        {
        }

        [DisplayName("ID")]
        public SfpMsaAndNonMsaId Id
        {
            get
            {
                // Packs the identifier as the high byte and the connector code as the low byte:
                // identifier 0x90 with connector 0x07 gives 0x9007, and a combination with no
                // SfpMsaAndNonMsaId member maps to Unknown.
                byte msByte = _rawData[A0][IdentifierReg];
                byte lsByte = _rawData[A0][ConnectorReg];

                int id = (msByte << 8) | lsByte;

                return Enum.IsDefined(typeof(SfpMsaAndNonMsaId), id) ? (SfpMsaAndNonMsaId)id : SfpMsaAndNonMsaId.Unknown;
            }
            set
            {
            }
        }

        public Func<byte, byte[], bool> WriteData { get; set; }

        #region Id
        /// <summary>
        /// Table A0, Byte[0]
        /// </summary>
        [Category("Identifier"), Description("SFP Identifier. Table A0, Byte[0]"), DisplayName("SFP Identifier")]
        public byte Identifier
        {
            get { return _rawData[A0][IdentifierReg]; }
            set { }
        }
        /// <summary>
        /// Table A0, Byte[0]
        /// </summary>
        [Category("Sfp Description"), Description("SFP Description. Table A0, Byte[0]"), DisplayName("SFP Description")]
        public string SfpDescription
        {
            get
            {
                string retVal;

                // Only identifier 0x90 has a fixed text; any other value, say 3, yields "Unknown
                // Extended Description ID (dec): 3".
                if (Identifier == 0x90)
                { retVal = "SDI To HDMI/DVI Video Tx\nMSA, Type D"; }
                else
                { retVal = "Unknown Extended Description ID (dec): " + Identifier; }

                return retVal;
            }
            set { }
        }
        #endregion

        #region SfpConnectorCode
        /// <summary>
        /// Table A0, Byte[2]
        /// </summary>
        [Category("Connector"), Description("SFP Connector Code. Table A0, Byte[2]"), DisplayName("SFP Connector Code")]
        public byte SfpConnectorCode
        {
            get { return _rawData[A0][ConnectorReg]; }
            set { }
        }
        /// <summary>
        /// Table A0, Byte[2]
        /// </summary>
        [Category("Connector"), Description("SFP Connector Description. Table A0, Byte[2]"), DisplayName("SFP Connector Description")]
        public string SfpConnectorDescription
        {
            get
            {
                // Looks up the SfpConnectorCodes member whose value equals the byte, so the text
                // is the enum name itself; codes with no member show "Not Defined".
                string connectorCodeDescription = Enum.GetName(typeof(SfpConnectorCodes), SfpConnectorCode);
                return (connectorCodeDescription != null) ? connectorCodeDescription : "Not Defined";
            }
            set { }
        }
        #endregion

        #region Video
        /// <summary>
        /// 1.000 or 1.001 Based on Table A2, Byte[128], Bit[4]
        /// </summary>
        [Category("Video"), Description("SFP Video SDI Input M Value, Table A2, Byte[128]."), DisplayName("SFP Video SDI Input M Value")]
        public string VideoMValue
        {
            get
            {
                string retVal = "";

                // Lock is checked first, so the M value reads N/A whenever the lock bit (bit 3) is
                // clear, whatever bit 4 holds.
                if (!VideoFormatLock)
                {
                    retVal = "N/A";
                }
                else if (_rawData[A2][AdvancedStatusCtrlReg1].BitIsSet(4))
                {
                    retVal = "1.001";
                }
                else
                {
                    retVal = "1.000";
                }

                return retVal;
            }
            set { }
        }
        /// <summary>
        /// 1 or 0 Based on Table A2, Byte[128], Bit[3]
        /// </summary>
        [Category("Video"), Description("SFP Video Format Lock, Table A2, Byte[128]."), DisplayName("SFP Video Format Lock")]
        public bool VideoFormatLock
        {
            get
            {
                return _rawData[A2][AdvancedStatusCtrlReg1].BitIsSet(3);
            }
            set { }
        }
        /// <summary>
        /// 1 or 0 Based on Table A2, Byte[128], Bit[2]
        /// </summary>
        [Category("Video"), Description("SFP SDI Input Interlaced or Progressive. Table A2, Byte[128]."), DisplayName("SFP SDI Input Interlaced or Progressive")]
        public bool VideoIntOrProg
        {
            get
            {
                return _rawData[A2][AdvancedStatusCtrlReg1].BitIsSet(2);
            }
            set { }
        }
        /// <summary>
        /// Table A2, Byte[129]
        /// </summary>
        public List<SfpVideoStandardFormat> VideoStandardFormat
        {
            get
            {
                // Without lock the byte is not decoded at all. With lock only the low six bits
                // count, so a register value of 0xAB masks to 0x2B and reads as p1080_60, while a
                // masked value with no member, such as 0x3F, falls back to Unknown.
                if (!VideoFormatLock)
                {
                    _videoStandardFormat[0] = SfpVideoStandardFormat.Unknown;
                }
                else
                {
                    byte tempData = (byte)(_rawData[A2][AdvancedStatusCtrlReg2] & 0x3F);
                    _videoStandardFormat[0] = (Enum.IsDefined(typeof(SfpVideoStandardFormat), (int)tempData)) ? (SfpVideoStandardFormat)tempData : SfpVideoStandardFormat.Unknown;
                }

                return _videoStandardFormat;
            }
            set { }
        }
        #endregion

        #region  Serial ID
        [Category("Serial ID"), Description("SFP Vendor Name. Table A0, Bytes[20-35]"), DisplayName("Vendor Name")]
        public string VendorName
        {
            // Fixed-width ASCII fields are returned as stored, including any trailing padding or
            // zero bytes; nothing is trimmed.
            get { return System.Text.Encoding.ASCII.GetString(_rawData[A0], 20, 16); }
            set { }
        }
        [Category("Serial ID"), Description("SFP Vendor Part Number. Table A0h, Bytes[40-55]"), DisplayName("Vendor Part Number")]
        public string VendorPN
        {
            get { return System.Text.Encoding.ASCII.GetString(_rawData[A0], 40, 16); }
            set { }
        }
        [Category("Serial ID"), Description("Nominal Laser Wavelength (nm). Table A0h, Bytes[60-61]"), DisplayName("Wavelength (nm)")]
        public ushort Wavelength
        {
            // Two-byte field starting at A0 byte 60, read with the same ToUInt16 extension and
            // flag used for the A2 readings.
            get { return _rawData[A0].ToUInt16(60, true); }
            set { }
        }
        [Category("Serial ID"), Description("Vendor Serial Number. Table A0h, Bytes[68-83]"), DisplayName("Serial Number")]
        public string VendorSN
        {
            get { return System.Text.Encoding.ASCII.GetString(_rawData[A0], 68, 16); }
            set { }
        }
        [Category("Serial ID"), Description("Vendor's manufacturing date code. Table A0h, Bytes[84-91]"), DisplayName("Date Code")]
        public string DateCode
        {
            get { return System.Text.Encoding.ASCII.GetString(_rawData[A0], 84, 8); }
            set { }
        }
        #endregion

        #region Control/Status Bits
        /// <summary>
        /// Bit 5 dictates whether the module is externally calibrated or not.  Internally calibrated means that the SFP reports calibrated diagnostic
        /// values as opposed to A/D counts
        /// </summary>
        [Category("General Control/Status Bits"), Description("Indicates that the SFP reports calibrated diagnostic values as opposed to A/D counts. Table A0h, Byte[92:5]"), DisplayName("Internally Calibrated")]
        public bool InternallyCalibrated
        {
            // Decides the scaling path for every AnalogTag: when set, readings are used as
            // reported; when clear, each one goes through the module's stored slope and offset.
            get { return _rawData[A0][92].BitIsSet(5); }
            set { }
        }
        #endregion

        #region AD Measurements
        [Category("A/D Values"), Description("Internally measured module temperature (°C). Bytes[96-97]"), DisplayName("Temperature (°C)"), TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Temperature
        {
            get
            {
                // External slope comes from A2 bytes 84-85 and offset from bytes 86-87; internal
                // calibration uses slope 1 and offset 0. Example: a raw 6400 with slope 1 and
                // offset 0 gives 6400 / 256 = 25.0 °C.
                double slope = (InternallyCalibrated) ? 1 : CalculateExternallyCalibratedSlope(84);
                double offset = (InternallyCalibrated) ? 0 : (double)_rawData[A2].ToInt16(86, true);
                // A new tag is built on each read, with thresholds from A2 bytes 0, 2, 4 and 6 and
                // the live reading from byte 96, all scaled the same way so they compare directly.
                return new AnalogTag("Temperature", "°C")
                {
                    HighAlarm = ScaleAnalogValue((double)_rawData[A2].ToInt16(0, true), 1.0 / 256.0, slope, offset, 3),
                    HighWarning = ScaleAnalogValue((double)_rawData[A2].ToInt16(4, true), 1.0 / 256.0, slope, offset, 3),
                    Measured = ScaleAnalogValue((double)_rawData[A2].ToInt16(96, true), 1.0 / 256.0, slope, offset, 3),
                    LowWarning = ScaleAnalogValue((double)_rawData[A2].ToInt16(6, true), 1.0 / 256.0, slope, offset, 3),
                    LowAlarm = ScaleAnalogValue((double)_rawData[A2].ToInt16(2, true), 1.0 / 256.0, slope, offset, 3)
                };
            }
            private set { }
        }
        [Category("A/D Values"), Description("Internally measured tranceiver supply voltage (V). Bytes[98-99]"), DisplayName("Voltage (V)"), TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage
        {
            get
            {
                // Voltage uses slope bytes 88-89 and offset bytes 90-91, and reads counts as
                // unsigned at 0.0001 V per count: 33000 counts at slope 1 and offset 0 give 3.3 V.
                double slope = (InternallyCalibrated) ? 1 : CalculateExternallyCalibratedSlope(88);
                double offset = (InternallyCalibrated) ? 0 : (double)_rawData[A2].ToInt16(90, true);
                // Thresholds sit at A2 bytes 8 (high alarm), 10 (low alarm), 12 (high warning) and
                // 14 (low warning); the reading is bytes 98-99.
                return new AnalogTag("Voltage", "V")
                {
                    HighAlarm = ScaleAnalogValue((double)_rawData[A2].ToUInt16(8, true), 0.0001, slope, offset, 3),
                    HighWarning = ScaleAnalogValue((double)_rawData[A2].ToUInt16(12, true), 0.0001, slope, offset, 3),
                    Measured = ScaleAnalogValue((double)_rawData[A2].ToUInt16(98, true), 0.0001, slope, offset, 3),
                    LowWarning = ScaleAnalogValue((double)_rawData[A2].ToUInt16(14, true), 0.0001, slope, offset, 3),
                    LowAlarm = ScaleAnalogValue((double)_rawData[A2].ToUInt16(10, true), 0.0001, slope, offset, 3)
                };
            }
            private set { }
        }
        #endregion

        #region Alarm/Warning States
        public bool AnalogAlarmActive
        {
            get
            {
                // The property list is found once by reflection and cached, but the tag values are
                // read fresh on every call, so each check rebuilds every tag from the current
                // buffers.
                if (_analogTags == null) { InitializeAnalogTagList(); }

                // True when at least one AnalogTag property reports an active alarm; because
                // GetType() is used, AnalogTag properties declared in a derived class are included
                // too.
                return _analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).AlarmActive == true).Count() > 0;
            }
        }
        public bool AnalogWarningActive
        {
            get
            {
                if (_analogTags == null) { InitializeAnalogTagList(); }

                return _analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).WarningActive == true).Count() > 0;
            }
        }
        #endregion

        #region Helper Methods
        void InitializeAnalogTagList()
        {
            // Picks only public properties whose declared type is exactly AnalogTag.
            _analogTags = GetType().GetProperties().Where(p => p.PropertyType == typeof(AnalogTag)).ToList();
        }

        double CalculateExternallyCalibratedSlope(int startIndex)
        {
            // The byte at startIndex is the whole part and the next byte the fraction in 1/256
            // steps: bytes 0x01 and 0x80 give 1 + 128/256 = 1.5.
            return (double)_rawData[A2][startIndex] + ((double)_rawData[A2][startIndex + 1] / 256.0);
        }

        double CalculateExternallyCalibratedRxPower(ushort adCounts)
        {
            // Reads five four-byte float coefficients from A2 bytes 56-75, highest power first,
            // evaluates the fourth-order polynomial in the A/D count and then scales the sum by
            // 0.0001.
            float rX4 = _rawData[A2].ToSingle(56, true);
            float rX3 = _rawData[A2].ToSingle(60, true);
            float rX2 = _rawData[A2].ToSingle(64, true);
            float rX1 = _rawData[A2].ToSingle(68, true);
            float rX0 = _rawData[A2].ToSingle(72, true);

            return ((rX4 * Math.Pow(adCounts, 4)) + (rX3 * Math.Pow(adCounts, 3)) +
                    (rX2 * Math.Pow(adCounts, 2)) + (rX1 * (double)adCounts) + rX0) * 0.0001;
        }

        double ScaleAnalogValue(double ADCounts, double scaleFactor, double slope, double offset, int numDecimals)
        {
            // Slope and offset are applied to the raw count before the unit scale factor, then the
            // result is rounded: slope 1.5, count 100, offset 10 and scale 0.0001 give (150 + 10)
            // * 0.0001 = 0.016.
            return Math.Round((slope * ADCounts + offset) * scaleFactor, numDecimals);
        }

        /// <summary>
        /// 10 * Log10(mW) = dBm
        /// </summary>
        double ConvertTodBm(double mW, int numDecimals)
        {
            // 1 mW gives 0 dBm and 0.5 mW gives about -3.01 at two decimals; zero power gives
            // negative infinity, since Math.Log10(0) is negative infinity.
            return Math.Round((10 * Math.Log10(mW)), numDecimals);
        }
        #endregion
    }
}
