/*
 * Turns the raw bytes of a dual-receiver composite video module's memory tables into read-only
 * display properties. The constructor hands the base class three 256-byte table sizes keyed A0, A2
 * and B2, and every getter works its value out from _rawData under those keys on each read.
 * Identity comes from A0 bytes 0 and 2, serial data and the calibration flag from other A0 bytes,
 * channel activity from byte 128 of A2 and B2, and temperature and voltage from A2 through
 * ScaleAnalogValue. The alarm and warning summaries find the AnalogTag properties by reflection
 * once, then read each of them again on every query.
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
    public class SfpDualRxVideoComposite : FormattedData, ISfpMsaAndNonMsa
    {
        #region Defaults and Magic Numbers
        /// <summary>
        /// Byte offsets within table A0 of the identifier and the connector code; Id, Identifier
        /// and SfpConnectorCode all read through these.
        /// </summary>
        const int IdentifierReg = 0;
        const int ConnectorReg = 2;

        /// <summary>
        /// Keys into _rawData; the same strings name the tables in RawDataConfigs.
        /// </summary>
        private const string A0 = "A0";
        private const string A2 = "A2";
        private const string B2 = "B2";
        public const int RawDataLengthA0 = 256;
        public const int RawDataLengthA2 = 256;
        public const int RawDataLengthB2 = 256;

        /// <summary>
        /// Reflected list of AnalogTag-typed properties, filled lazily by InitializeAnalogTagList
        /// on the first alarm or warning query and reused afterwards.
        /// </summary>
        private List<PropertyInfo> _analogTags;
        #endregion

        /// <summary>
        /// Static, so every instance shares one size map; 256 bytes per table covers the highest
        /// offset read here, byte 128 of A2 and B2.
        /// </summary>
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int> {
            { A0, RawDataLengthA0 },
            { A2, RawDataLengthA2 },
            { B2, RawDataLengthB2 },
        };

        /// <summary>
        /// Passes the table map to FormattedData, whose _rawData every getter indexes.
        /// </summary>
        public SfpDualRxVideoComposite() : base(RawDataConfigs) { }

        [DisplayName("ID")]
        public SfpMsaAndNonMsaId Id
        {
            get
            {
                byte identifier = _rawData[A0][IdentifierReg];
                byte connectorCode = _rawData[A0][ConnectorReg];
                // Identifier goes in the high byte and connector in the low byte: identifier 140
                // and connector 130 give 140 * 256 + 130 = 35970.
                var identifierConnectorCode = (identifier << 8) | connectorCode;

                // Only values named in SfpMsaAndNonMsaId are cast; any other combination reports
                // Unknown rather than an unnamed enum value.
                if (Enum.IsDefined(typeof(SfpMsaAndNonMsaId), identifierConnectorCode))
                {
                    return (SfpMsaAndNonMsaId)identifierConnectorCode;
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
                // Enum.GetName returns null when the code has no named member, and that case is
                // replaced with a fixed text.
                var name = Enum.GetName(typeof(SfpConnectorCodes), SfpConnectorCode);
                return name != null ? name : "Not Defined";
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
                // Only identifier 140 together with connector 130 gets the dual-Rx composite text;
                // any other pair reports just the identifier in decimal.
                if (Identifier == 140 && SfpConnectorCode == 130) desc = "Composite Video - Dual Rx\nNon‐MSA, HD‐BNC";
                else desc = "Unknown Extended Description ID (dec): " + Identifier;
                return desc;
            }
            set { /*Read Only. Do nothing.*/ }
        }
        #endregion

        #region Table A2 Byte 128
        [Category("Video")]
        [Description("SFP Active Video. Ch1 = Table A2, Byte[128].")]
        [DisplayName("SFP Active Video")]
        public bool VideoActiveCh1
        {
            // Channel 1 activity is bit 6 of A2 byte 128; channel 2 reads the same bit position
            // from table B2.
            get { return _rawData[A2][128].BitIsSet(6); }
            set { /*Read Only. Do nothing.*/ }
        }
        #endregion

        #region Table B2 Byte 128
        [Category("Video")]
        [Description("SFP Active Video. Ch2 = Table B2, Byte[128].")]
        [DisplayName("SFP Active Video")]
        public bool VideoActiveCh2
        {
            get { return _rawData[B2][128].BitIsSet(6); }
            set { /*Read Only. Do nothing.*/ }
        }
        #endregion

        #region Table A0
        [Category("Serial ID")]
        [Description("SFP Vendor Name. Table A0, Bytes[20-35]")]
        [DisplayName("Vendor Name")]
        public string VendorName
        {
            // Decodes 16 raw bytes as ASCII without trimming, so padding bytes stored in the field
            // stay in the returned string; the other text fields behave the same way.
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
            // Chooses the conversion in Temperature and Voltage: when set, counts are scaled
            // directly; when clear, the A2 slope and offset words are applied first.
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
                // With external calibration the slope comes from A2 bytes 84 and 85 and the offset
                // from the signed word at 86; internal calibration uses slope 1 and offset 0, so
                // the counts pass through unchanged.
                var slope = InternallyCalibrated ? 1 : CalculateExternallyCalibratedSlope(84);
                var offset = InternallyCalibrated ? 0 : _rawData[A2].ToInt16(86, true);
                // Thresholds sit at A2 offsets 0, 2, 4 and 6 and the reading at 96, all signed and
                // scaled by 1/256: 6400 counts with slope 1 and offset 0 give 25.0 °C.
                return new AnalogTag("Temperature", "°C")
                {
                    HighAlarm = ScaleAnalogValue(_rawData[A2].ToInt16(0, true), 0.00390625, slope, offset, 3),
                    HighWarning = ScaleAnalogValue(_rawData[A2].ToInt16(4, true), 0.00390625, slope, offset, 3),
                    Measured = ScaleAnalogValue(_rawData[A2].ToInt16(96, true), 0.00390625, slope, offset, 3),
                    LowWarning = ScaleAnalogValue(_rawData[A2].ToInt16(6, true), 0.00390625, slope, offset, 3),
                    LowAlarm = ScaleAnalogValue(_rawData[A2].ToInt16(2, true), 0.00390625, slope, offset, 3)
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
                // Uses the voltage calibration bytes at A2 88–89 for the slope and 90 for the
                // offset, the same way Temperature does.
                var slope = InternallyCalibrated ? 1 : CalculateExternallyCalibratedSlope(88);
                var offset = InternallyCalibrated ? 0 : _rawData[A2].ToInt16(90, true);
                // Limits and reading are unsigned words at 8, 10, 12, 14 and 98 scaled by 0.0001:
                // 33000 counts with slope 1 and offset 0 give 3.3 V.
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

                // Each GetValue runs the property getter and builds a fresh AnalogTag from the
                // current bytes; the result is true when any of them reports an alarm.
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


        /// <summary>
        /// GetType() gives the runtime type, so AnalogTag properties declared on a derived class
        /// are included; in this class that means Temperature and Voltage.
        /// </summary>
        private void InitializeAnalogTagList()
        {
            _analogTags = GetType().GetProperties().Where(p => p.PropertyType == typeof(AnalogTag)).ToList();
        }

        #endregion Analog Values

        #region Helper Methods
        /// <summary>
        /// Whole part from the first byte plus a fraction from the second: bytes 1 and 128 give 1 +
        /// 128/256 = 1.5.
        /// </summary>
        private double CalculateExternallyCalibratedSlope(int startIndex)
        {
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

        /// <summary>
        /// The offset is added in raw counts before scaling: counts 100, slope 1.5, offset 10 and
        /// scale 0.0001 give (150 + 10) * 0.0001 = 0.016.
        /// </summary>
        private double ScaleAnalogValue(double ADCounts, double scaleFactor, double slope, double offset, int numDecimals)
        {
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
