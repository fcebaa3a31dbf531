/*
 * Turns the raw bytes of a dual-receiver SDI video module's memory tables into read-only display
 * properties. The constructor hands the base class three 256-byte tables keyed A0, A2 and B2, and
 * the getters read _rawData on every access. Identification combines A0 bytes 0 and 2 with the
 * first transceiver code byte: Id looks up a two-byte and then a three-byte enum code, while
 * SfpSubId matches fixed triples and feeds SfpDescription. Channel activity comes from an inverted
 * bit in byte 110 of A2 and B2. Temperature and voltage are scaled from A2 counts, and the alarm
 * and warning summaries reflect over those AnalogTag properties.
 */
using Calvero.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Calvero.Model907.Diagnostics.Models
{
    [Serializable]
    [DefaultProperty("RxPwr")]
    public class SfpDualRxVideoSdi : FormattedData, ISfpMsaAndNonMsa
    {
        #region Defaults and Magic Numbers
        /// <summary>
        /// Offsets in table A0 of the identifier and the connector code.
        /// </summary>
        const int IdentifierReg = 0;
        const int ConnectorReg = 2;

        private const string A0 = "A0";
        private const string A2 = "A2";
        private const string B2 = "B2";
        public const int RawDataLengthA0 = 256;
        public const int RawDataLengthA2 = 256;
        public const int RawDataLengthB2 = 256;

        /// <summary>
        /// Filled on the first alarm or warning query by InitializeAnalogTagList, then reused.
        /// </summary>
        private List<PropertyInfo> _analogTags;
        #endregion

        /// <summary>
        /// One shared map of table key to size; 256 bytes covers offset 110 in A2 and B2 and the A0
        /// fields up to byte 92.
        /// </summary>
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int> {
            { A0, RawDataLengthA0 },
            { A2, RawDataLengthA2 },
            { B2, RawDataLengthB2 },
        };

        /// <summary>
        /// Hands the table sizes to FormattedData, which supplies the _rawData the getters read.
        /// </summary>
        public SfpDualRxVideoSdi() : base(RawDataConfigs) { }

        [DisplayName("ID")]
        public SfpMsaAndNonMsaId Id
        {
            get
            {
                // Identifier in the high byte, connector in the low byte: 130 and 130 give 130 *
                // 256 + 130 = 33410.
                var identifierConnectorCode = (Identifier << 8) | SfpConnectorCode;
                // Shift binds tighter than |, so this appends the first transceiver byte as a
                // third byte: 33410 with transceiver byte 130 gives 33410 * 256 + 130 = 8553090.
                var identifierConnectorCodeTransceiverCode = identifierConnectorCode << 8 | TransceiverCode[0];
                // The two-byte code is tried first, so it is returned even when the three-byte
                // code is also defined; if neither is named, the result is Unknown.
                if (Enum.IsDefined(typeof(SfpMsaAndNonMsaId), identifierConnectorCode))
                {
                    return (SfpMsaAndNonMsaId)identifierConnectorCode;
                }
                if (Enum.IsDefined(typeof(SfpMsaAndNonMsaId), identifierConnectorCodeTransceiverCode))
                {
                    return (SfpMsaAndNonMsaId)identifierConnectorCodeTransceiverCode;
                }
                return SfpMsaAndNonMsaId.Unknown;
            }
            set { }
        }

        public Func<byte, byte[], bool> WriteData { get; set; }

        #region Table A0
        [Category("Identifier")]
        [Description("SFP Identifier. Table A0, Byte[0]")]
        [DisplayName("SFP Identifier")]
        public byte Identifier
        {
            get { return _rawData[A0][IdentifierReg]; }
            set { /*Read Only. Do nothing.*/ }
        }

        [Category("Connector")]
        [Description("SFP Connector Code. Table A0, Byte[2]")]
        [DisplayName("SFP Connector Code")]
        public byte SfpConnectorCode
        {
            get { return _rawData[A0][ConnectorReg]; }
            set { /*Read Only. Do nothing.*/ }
        }

        [Category("Connector")]
        [Description("SFP Connector Description. Table A0, Byte[2]")]
        [DisplayName("SFP Connector Description")]
        public string SfpConnectorDescription
        {
            get
            {
                // A connector code with no name in SfpConnectorCodes gives null, shown as a fixed
                // text instead.
                var name = Enum.GetName(typeof(SfpConnectorCodes), SfpConnectorCode);
                return name != null ? name : "Not Defined";
            }
            set { /*Read Only. Do nothing.*/ }
        }

        /// <summary>
        /// A single eight-item list that the getter refills on each read; it starts as zeros so the
        /// indexed writes below stay in range.
        /// </summary>
        private List<byte> _transceiverCode = new List<byte>(8) { 0, 0, 0, 0, 0, 0, 0, 0 };
        [Category("Transceiver Code")]
        [Description("Transceiver Code. Table A0, Bytes[3-10]")]
        [DisplayName("Transceiver Code")]
        public List<byte> TransceiverCode
        {
            get
            {
                // Copies A0 bytes 3 to 10 into the same list instance, so a list a caller kept
                // changes on the next read, and edits made to it are overwritten.
                for (var i = 0; i < 8; i++)
                    _transceiverCode[i] = _rawData[A0][i + 3];
                return _transceiverCode;
            }
            set { /*Read Only. Do nothing.*/ }
        }

        [Category("Identifier")]
        [Description("SFP Identifier Sub-ID. Table A0")]
        [DisplayName("SFP Identifier Sub-ID")]
        public int SfpSubId
        {
            get
            {
                int subID;
                // Each check reads TransceiverCode again, refilling the list; identifier 130,
                // connector 130 and transceiver byte 130 give 1, identifier 145 with connector 129
                // and transceiver 130 give 2, and any other triple gives 0.
                if (Identifier == 130 && SfpConnectorCode == 130 && TransceiverCode[0] == 130) subID = 1; // SDI Video Dual Receiver
                else if (Identifier == 145 && SfpConnectorCode == 129 && TransceiverCode[0] == 130) subID = 2; // Low Speed - HD-BNC
                else subID = 0;
                return subID;
            }
            set { /*Read Only. Do nothing.*/ }
        }

        [Category("Sfp Description")]
        [Description("SFP Description. Table A0, Byte[0] and Byte [2]")]
        [DisplayName("SFP Description")]
        public string SfpDescription
        {
            get
            {
                string desc;
                // Sub-IDs 1 and 2 share one description; for any other value only the identifier
                // is reported, in decimal.
                if (SfpSubId == 1 || SfpSubId == 2) desc = "SDI Video - Dual Rx\nNon‐MSA, HD‐BNC";
                else desc = "Unknown Extended Description ID (dec): " + Identifier;

                return desc;
            }
            set { /*Read Only. Do nothing.*/ }
        }
        #endregion

        #region Table A2 Byte 110
        [Category("Video")]
        [Description("SFP Active Video. Ch1 = Table A2, Byte[110].")]
        [DisplayName("SFP Active Video")]
        public bool VideoActiveCh1
        {
            // Activity is reported when bit 1 of A2 byte 110 is clear; a set bit means inactive.
            // Channel 2 applies the same rule to table B2.
            get { return !_rawData[A2][110].BitIsSet(1); }
            set { /*Read Only. Do nothing.*/ }
        }
        #endregion

        #region Table B2 Byte 110
        [Category("Video")]
        [Description("SFP Active Video. Ch2 = Table B2, Byte[110].")]
        [DisplayName("SFP Active Video")]
        public bool VideoActiveCh2
        {
            get { return !_rawData[B2][110].BitIsSet(1); }
            set { /*Read Only. Do nothing.*/ }
        }
        #endregion

        #region Table A0
        [Category("Serial ID")]
        [Description("SFP Vendor Name. Table A0, Bytes[20-35]")]
        [DisplayName("Vendor Name")]
        public string VendorName
        {
            // Decodes 16 bytes as ASCII with no trimming, so stored padding stays in the string;
            // the other text fields work the same way.
            get { return Encoding.ASCII.GetString(_rawData[A0], 20, 16); }
            set { /*Read Only. Do nothing.*/ }
        }

        [Category("Serial ID")]
        [Description("SFP Vendor Part Number. Table A0h, Bytes[40-55]")]
        [DisplayName("Vendor Part Number")]
        public string VendorPN
        {
            get { return Encoding.ASCII.GetString(_rawData[A0], 40, 16); }
            set { /*Read Only. Do nothing.*/ }
        }

        [Category("Serial ID")]
        [Description("Nominal Laser Wavelength (nm). Table A0h, Bytes[60-61]")]
        [DisplayName("Wavelength (nm)")]
        public ushort Wavelength
        {
            get { return _rawData[A0].ToUInt16(60, true); }
            set { /*Read Only. Do nothing.*/ }
        }

        [Category("Serial ID")]
        [Description("Vendor Serial Number. Table A0h, Bytes[68-83]")]
        [DisplayName("Serial Number")]
        public string VendorSN
        {
            get { return Encoding.ASCII.GetString(_rawData[A0], 68, 16); }
            set { /*Read Only. Do nothing.*/ }
        }

        [Category("Serial ID")]
        [Description("Vendor's manufacturing date code. Table A0h, Bytes[84-91]")]
        [DisplayName("Date Code")]
        public string DateCode
        {
            get { return Encoding.ASCII.GetString(_rawData[A0], 84, 8); }
            set { /*Read Only. Do nothing.*/ }
        }

        [Category("General Control/Status Bits")]
        [Description("Indicates that the SFP reports calibrated diagnostic values as opposed to A/D counts. Table A0h, Byte[92:5]")]
        [DisplayName("Internally Calibrated")]
        public bool InternallyCalibrated
        {
            // Selects the scaling path in Temperature and Voltage: set means counts are used as
            // they are; clear means the A2 slope and offset words apply.
            get { return _rawData[A0][92].BitIsSet(5); }
            set { /*Read Only. Do nothing.*/ }
        }
        #endregion

        #region Table A2
        #region Analog Values

        [Category("A/D Values")]
        [Description("Internally measured module temperature (°C). Bytes[96-97]")]
        [DisplayName("Temperature (°C)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Temperature
        {
            get
            {
                // External calibration takes the slope from A2 bytes 84–85 and the signed offset
                // from 86; internal calibration uses 1 and 0, which leaves the counts unchanged.
                var slope = InternallyCalibrated ? 1 : CalculateExternallyCalibratedSlope(84);
                var offset = InternallyCalibrated ? 0 : _rawData[A2].ToInt16(86, true); 
                // Signed words at A2 offsets 0, 2, 4, 6 and 96 are scaled by 1/256: 6400 counts
                // with slope 1 and offset 0 give 25.0 °C.
                return new AnalogTag("Temperature", "°C")
                {
                    HighAlarm =     ScaleAnalogValue(_rawData[A2].ToInt16(0, true), 0.00390625, slope, offset, 3),
                    HighWarning =   ScaleAnalogValue(_rawData[A2].ToInt16(4, true), 0.00390625, slope, offset, 3),
                    Measured =      ScaleAnalogValue(_rawData[A2].ToInt16(96, true), 0.00390625, slope, offset, 3),
                    LowWarning =    ScaleAnalogValue(_rawData[A2].ToInt16(6, true), 0.00390625, slope, offset, 3),
                    LowAlarm =      ScaleAnalogValue(_rawData[A2].ToInt16(2, true), 0.00390625, slope, offset, 3)
                };
            }
            private set { /* Read-only. Do nothing */ }
        }

        [Category("A/D Values")]
        [Description("Internally measured tranceiver supply voltage (V). Bytes[98-99]")]
        [DisplayName("Voltage (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage
        {
            get
            {
                // Voltage calibration words sit at A2 88–89 for the slope and 90 for the offset.
                var slope = InternallyCalibrated ? 1 : CalculateExternallyCalibratedSlope(88);
                var offset = InternallyCalibrated ? 0 : _rawData[A2].ToInt16(90, true);
                // Unsigned words at 8, 10, 12, 14 and 98 are scaled by 0.0001: 33000 counts give
                // 3.3 V with slope 1 and offset 0.
                return new AnalogTag("Voltage", "V")
                {
                    HighAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(8, true), 0.0001, slope, offset, 3),
                    HighWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(12, true), 0.0001, slope, offset, 3),
                    Measured = ScaleAnalogValue(_rawData[A2].ToUInt16(98, true), 0.0001, slope, offset, 3),
                    LowWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(14, true), 0.0001, slope, offset, 3),
                    LowAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(10, true), 0.0001, slope, offset, 3)
                };
            }
            private set { /* Read-only. Do nothing */ }
        }

        public bool AnalogAlarmActive
        {
            get
            {
                if (_analogTags == null)
                    InitializeAnalogTagList();

                // Reads every AnalogTag property through its getter, so each query rebuilds the
                // tags from the current bytes; the result is true if any tag is in alarm.
                return _analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).AlarmActive).Count() > 0;
            }
        }

        public bool AnalogWarningActive
        {
            get
            {
                if (_analogTags == null)
                    InitializeAnalogTagList();

                return _analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).WarningActive).Count() > 0;
            }
        }

        private void InitializeAnalogTagList()
        {
            // Uses the runtime type's public properties, so AnalogTag properties of a subclass are
            // included alongside Temperature and Voltage.
            _analogTags = GetType().GetProperties().Where(p => p.PropertyType == typeof(AnalogTag)).ToList();
        }

        #endregion Analog Values

        #region Helper Methods
        private double CalculateExternallyCalibratedSlope(int startIndex)
        {
            // Integer part from the first byte and a 1/256 fraction from the second: bytes 2 and
            // 64 give 2.25.
            return _rawData[A2][startIndex] + (_rawData[A2][startIndex + 1] / 256d);
        }
        private double CalculateExternallyCalibratedRxPower(ushort adCounts)
        {
            var x4 = _rawData[A2].ToSingle(56, true);
            var x3 = _rawData[A2].ToSingle(60, true);
            var x2 = _rawData[A2].ToSingle(64, true);
            var x1 = _rawData[A2].ToSingle(68, true);
            var x0 = _rawData[A2].ToSingle(72, true);

            //P = (x4*(AD^4)) + (x3*(AD^3)) + (x2*(AD^2)) + (x1*(AD^1)) + (x0*(AD^0))
            //P = ([float32]) * ([unint16]^4) + ([float 32]) * ([uint16]^3) + ([float32]) * (uint16]^2) + ([float32])*(unit16) + ([float32]
            //where: x4 = [float32], x3 = [float32], x2 = [float32], x1 = [float32], x0 = [float32], and AD[] = [uint16]
            var pmw = (x4 * Math.Pow(adCounts, 4)) + (x3 * Math.Pow(adCounts, 3)) + (x2 * Math.Pow(adCounts, 2)) + (x1 * Math.Pow(adCounts, 1)) + x0;
            return pmw * 0.0001;
        }

        private double ScaleAnalogValue(double ADCounts, double scaleFactor, double slope, double offset, int numDecimals)
        {
            // The offset is added in counts and then scaled: counts 200, slope 2, offset -100 and
            // scale 0.0001 give 300 * 0.0001 = 0.03.
            return Math.Round((slope * ADCounts + offset) * scaleFactor, numDecimals);
        }

        private double ConvertTodBm(double mW, int numDecimals)
        {
            return Math.Round(10 * Math.Log10(mW), numDecimals);
        }

        #endregion Helper Methods
        #endregion Table A2
    }
}
