/*
 * Decodes the memory of a dual-transmitter reclocking SDI video SFP into display properties. The
 * memory is held as three 256-byte pages named A0, A2 and B2 in the base class's _rawData. The
 * decoded properties recompute from the raw bytes on every get, and their setters are empty, so
 * values change only when the underlying bytes do. Identity, serial ID strings and the calibration
 * flag come from A0. Alarm thresholds, measurements, calibration constants and channel 1 reclocker
 * status come from A2, and channel 2 status comes from B2. Analog readings go through
 * ScaleAnalogValue, and the alarm and warning summaries find every AnalogTag property by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Reflection;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    [DefaultProperty("RxPwr")]
    [Serializable]
    public class SfpDualTxReclockSdiVideo : FormattedData, ISfpMsaAndNonMsa
    {
        /// <summary>
        /// Byte offsets within page A0; ConnectorReg also supplies the low byte of Id.
        /// </summary>
        private const int IdentifierReg = 0;
        private const int ConnectorReg = 2;

        /// <summary>
        /// Offset of the per-channel status/control byte, read at the same position in A2 for
        /// channel 1 and B2 for channel 2.
        /// </summary>
        private const int AdvancedStatusCtrlReg = 120;

        private const string A0 = "A0";
        private const string A2 = "A2";
        private const string B2 = "B2";
        public const int RawDataLengthA0 = 256;
        public const int RawDataLengthA2 = 256;
        public const int RawDataLengthB2 = 256;
        /// <summary>
        /// Page names mapped to buffer lengths and handed to the base constructor; every offset
        /// read in this class stays below 256.
        /// </summary>
        private static readonly Dictionary<string, int> RawDataConfigs
            = new Dictionary<string, int> { { A0, RawDataLengthA0 },
                                            { A2, RawDataLengthA2 },
                                            { B2, RawDataLengthB2 }
            };

        /// <summary>
        /// Null until AnalogAlarmActive or AnalogWarningActive first fills it through
        /// InitializeAnalogTagList, then reused.
        /// </summary>
        List<PropertyInfo> _analogTags;
        /// <summary>
        /// Starts with two entries so ReclockerBypass can assign indices 0 and 1; the getter
        /// overwrites them in place and returns this same instance, so a list a caller kept changes
        /// on the next read.
        /// </summary>
        List<string> _reclockerBypass = new List<string>{"",""};

        public SfpDualTxReclockSdiVideo()
            : base(SfpDualTxReclockSdiVideo.RawDataConfigs)
        {

        }

        [DisplayName("ID")]
        public SfpMsaAndNonMsaId Id
        {
            get
            {
                byte valueMsb = _rawData[A0][IdentifierReg];
                byte valueLsb = _rawData[A0][ConnectorReg];
                // Identifier becomes the high byte and connector code the low byte, e.g. 0x81 and
                // 0x23 give 0x8123; a combination not named in SfpMsaAndNonMsaId falls back to
                // Unknown.
                int idValue = (valueMsb << 8) | valueLsb;

                if (Enum.IsDefined(typeof(SfpMsaAndNonMsaId), idValue))
                {
                    return (SfpMsaAndNonMsaId)idValue;
                }
                else
                {
                    return SfpMsaAndNonMsaId.Unknown;
                }
            }
            set { }
        }

        public Func<byte, byte[], bool> WriteData { get; set; }

        [Category("Identifier")]
        [Description("SFP Identifier. Table A0, Byte[0]")]
        [DisplayName("SFP Identifier")]
        public byte Identifier
        {
            get { return _rawData[A0][IdentifierReg]; }
            set { }
        }

        [Category("Sfp Description")]
        [Description("SFP Description. Table A0, Byte[0]")]
        [DisplayName("SFP Description")]
        public string SfpDescription
        {
            get
            {
                string sfpDescription;

                // Only identifier 0x81 has a fixed text; any other byte is appended in decimal, so
                // 0x03 yields "Unknown Extended Description ID (dec): 3".
                switch (Identifier)
                {
                    case 0x81:
                        sfpDescription = "SDI Video - Dual Tx\nReclock, Non‐MSA, HD‐BNC";
                        break;

                    default: sfpDescription = "Unknown Extended Description ID (dec): " + Identifier; break;
                }

                return sfpDescription;
            }
            set { }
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
                // Enum.GetName returns null when no member matches, which is reported as "Not
                // Defined".
                string name = Enum.GetName(typeof(SfpConnectorCodes), SfpConnectorCode);
                return name != null ? name : "Not Defined";
            }
            set { }
        }

        [Category("Video")]
        [Description("SFP Reclocker Bypass. Ch1 = Table A2, Byte[120].")]
        [DisplayName("SFP Reclocker Bypass")]
        public bool ReclockerBypassCh1
        {
            // Bypass is bit 2 of byte 120 as counted by BitIsSet; channel 2 reads the same bit
            // from page B2.
            get { return _rawData[A2][AdvancedStatusCtrlReg].BitIsSet(2); }
            set { }
        }

        [Category("Video")]
        [Description("SFP Reclocker Bypass. Ch2 = Table B2, Byte[120].")]
        [DisplayName("SFP Reclocker Bypass")]
        public bool ReclockerBypassCh2
        {
            get { return _rawData[B2][AdvancedStatusCtrlReg].BitIsSet(2); }
            set { }
        }

        [Category("Video")]
        [Description("SFP Reclocker Bypass. Ch1/2 = Table A2/B2, Byte[120].")]
        [DisplayName("SFP Reclocker Bypass")]
        public List<string> ReclockerBypass
        {
            get
            {
                string yesResp = "(Bypass Reclock)";
                string noResp = "(Auto Bypass)";

                // Set bit maps to "(Bypass Reclock)", clear bit to "(Auto Bypass)", channel 1
                // first.
                _reclockerBypass[0] = ReclockerBypassCh1 ? yesResp : noResp;
                _reclockerBypass[1] = ReclockerBypassCh2 ? yesResp : noResp;

                return _reclockerBypass;
            }
            set {}
        }

        [Category("Video")]
        [Description("SFP Reclocker Lock. Ch1 = Table A2, Byte[120].")]
        [DisplayName("SFP Reclocker Lock")]
        public bool ReclockerLockCh1
        {
            // Lock is bit 1 of the same status byte that holds the bypass and rate bits.
            get { return _rawData[A2][AdvancedStatusCtrlReg].BitIsSet(1); }
            set { }
        }

        [Category("Video")]
        [Description("SFP Reclocker Lock. Ch2 = Table B2, Byte[120].")]
        [DisplayName("SFP Reclocker Lock")]
        public bool ReclockerLockCh2
        {
            get { return _rawData[B2][AdvancedStatusCtrlReg].BitIsSet(1); }
            set { }
        }

        [Category("Video")]
        [Description("SFP Reclocker Rate. Ch1 = Table A2, Byte[120].")]
        [DisplayName("SFP Reclocker Rate")]
        public string ReclockerRateCh1
        {
            // Rate is reported only while locked: unlocked gives an empty string, otherwise bit 3
            // set gives "HD" and clear gives "SD".
            get { return ReclockerLockCh1 ? (_rawData[A2][AdvancedStatusCtrlReg].BitIsSet(3) ? "HD" : "SD") : ""; }
            set { }
        }

        [Category("Video")]
        [Description("SFP Reclocker Rate. Ch2 = Table B2, Byte[120].")]
        [DisplayName("SFP Reclocker Rate")]
        public string ReclockerRateCh2
        {
            get { return ReclockerLockCh2 ? (_rawData[B2][AdvancedStatusCtrlReg].BitIsSet(3) ? "HD" : "SD") : ""; }
            set { }
        }

        [Category("Serial ID")]
        [Description("SFP Vendor Name. Table A0, Bytes[20-35]")]
        [DisplayName("Vendor Name")]
        public string VendorName
        {
            // Raw 16-byte ASCII field returned untrimmed, so any padding bytes stay in the string.
            get { return Encoding.ASCII.GetString(_rawData[A0], 20, 16); }
            set { }
        }

        [Category("Serial ID")]
        [Description("SFP Vendor Part Number. Table A0h, Bytes[40-55]")]
        [DisplayName("Vendor Part Number")]
        public string VendorPN
        {
            get { return Encoding.ASCII.GetString(_rawData[A0], 40, 16); }
            set { }
        }

        [Category("Serial ID")]
        [Description("Nominal Laser Wavelength (nm). Table A0h, Bytes[60-61]")]
        [DisplayName("Wavelength (nm)")]
        public ushort Wavelength
        {
            // Two-byte read at offsets 60 and 61, using the same flag as every other multi-byte
            // read here.
            get { return _rawData[A0].ToUInt16(60, true); }
            set { }
        }

        [Category("Serial ID")]
        [Description("Vendor Serial Number. Table A0h, Bytes[68-83]")]
        [DisplayName("Serial Number")]
        public string VendorSN
        {
            get { return Encoding.ASCII.GetString(_rawData[A0], 68, 16); }
            set { }
        }

        [Category("Serial ID")]
        [Description("Vendor's manufacturing date code. Table A0h, Bytes[84-91]")]
        [DisplayName("Date Code")]
        public string DateCode
        {
            get { return Encoding.ASCII.GetString(_rawData[A0], 84, 8); }
            set { }
        }

        [Category("General Control/Status Bits")]
        [Description("Indicates that the SFP reports calibrated diagnostic values as opposed to A/D counts. Table A0h, Byte[92:5]")]
        [DisplayName("Internally Calibrated")]
        public bool InternallyCalibrated
        {
            // Bit 5 of A0 byte 92 decides whether Temperature and Voltage use slope 1 and offset 0
            // or the calibration constants stored in A2.
            get { return _rawData[A0][92].BitIsSet(5); }
            set { }
        }

        [Category("A/D Values")]
        [Description("Internally measured module temperature (°C). Bytes[96-97]")]
        [DisplayName("Temperature (°C)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Temperature
        {
            get
            {
                // With external calibration, the slope comes from A2 bytes 84 and 85 and the
                // signed offset from byte 86.
                var slope = (InternallyCalibrated) ? 1 : CalculateExternallyCalibratedSlope(84);
                var offset = (InternallyCalibrated) ? 0 : _rawData[A2].ToInt16(86, true);

                // Thresholds sit at A2 offsets 0 (high alarm), 2 (low alarm), 4 (high warning) and
                // 6 (low warning), read signed so limits can go below zero; at 1/256 °C per count,
                // a measured 6528 with internal calibration gives 25.5 °C.
                return new AnalogTag("Temperature", "°C")
                {
                    HighAlarm = ScaleAnalogValue(_rawData[A2].ToInt16(0, true), 0.00390625, slope, offset, 3),
                    HighWarning = ScaleAnalogValue(_rawData[A2].ToInt16(4, true), 0.00390625, slope, offset, 3),
                    Measured = ScaleAnalogValue(_rawData[A2].ToInt16(96, true), 0.00390625, slope, offset, 3),
                    LowWarning = ScaleAnalogValue(_rawData[A2].ToInt16(6, true), 0.00390625, slope, offset, 3),
                    LowAlarm = ScaleAnalogValue(_rawData[A2].ToInt16(2, true), 0.00390625, slope, offset, 3)
                };
            }
            private set { }
        }

        [Category("A/D Values")]
        [Description("Internally measured tranceiver supply voltage (V). Bytes[98-99]")]
        [DisplayName("Voltage (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage
        {
            get
            {
                // With external calibration, the slope comes from A2 bytes 88 and 89 and the
                // signed offset from byte 90.
                var slope = (InternallyCalibrated) ? 1 : CalculateExternallyCalibratedSlope(88);
                var offset = (InternallyCalibrated) ? 0 : _rawData[A2].ToInt16(90, true);

                // Counts are read unsigned at 0.0001 V each, so 33000 gives 3.3 V; thresholds sit
                // at offsets 8 (high alarm), 10 (low alarm), 12 (high warning) and 14 (low
                // warning).
                return new AnalogTag("Voltage", "V")
                {
                    HighAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(8, true), 0.0001, slope, offset, 3),
                    HighWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(12, true), 0.0001, slope, offset, 3),
                    Measured = ScaleAnalogValue(_rawData[A2].ToUInt16(98, true), 0.0001, slope, offset, 3),
                    LowWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(14, true), 0.0001, slope, offset, 3),
                    LowAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(10, true), 0.0001, slope, offset, 3)
                };
            }
            private set { }
        }

        public bool AnalogAlarmActive
        {
            get
            {
                if (_analogTags == null)
                {
                    InitializeAnalogTagList();
                }

                // Each reflected getter builds a fresh tag from the current bytes, so the answer
                // reflects the data at call time; true when any tag reports an active alarm.
                return _analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).AlarmActive).Count() > 0;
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

                return _analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).WarningActive).Count() > 0;
            }
        }

        private void InitializeAnalogTagList()
        {
            // GetType() finds public AnalogTag properties on the runtime type, including any a
            // subclass declares; here that is Temperature and Voltage.
            _analogTags = GetType().GetProperties().Where(p => p.PropertyType == typeof(AnalogTag)).ToList();

        }

        private double CalculateExternallyCalibratedSlope(int startIndex)
        {
            // Integer byte plus the next byte as a fraction of 256, e.g. 1 and 128 give a slope of
            // 1.5.
            return _rawData[A2][startIndex] + (_rawData[A2][startIndex + 1] / 256.0);
        }

        private double CalculateExternallyCalibratedRxPower(ushort adCounts)
        {
            // Five 4-byte floats at A2 offsets 56 to 75, highest order first.
            var rxPwrCoeff4 = _rawData[A2].ToSingle(56, true);
            var rxPwrCoeff3 = _rawData[A2].ToSingle(60, true);
            var rxPwrCoeff2 = _rawData[A2].ToSingle(64, true);
            var rxPwrCoeff1 = _rawData[A2].ToSingle(68, true);
            var rxPwrCoeff0 = _rawData[A2].ToSingle(72, true);

            // Fourth-order polynomial in the counts, scaled by 0.0001; with only coefficient 1 set
            // to 1.0, 5000 counts give 0.5.
            return (rxPwrCoeff4 * Math.Pow(adCounts, 4) +
                    rxPwrCoeff3 * Math.Pow(adCounts, 3) +
                    rxPwrCoeff2 * Math.Pow(adCounts, 2) +
                    (double)rxPwrCoeff1 * adCounts + rxPwrCoeff0) * 0.0001;
        }

        private double ScaleAnalogValue(double ADCounts, double scaleFactor, double slope, double offset, int numDecimals)
        {
            // The offset is added in raw counts before scaling, e.g. 6400 counts, slope 1, offset
            // -256 and scale 1/256 give 24.0.
            return Math.Round((slope * ADCounts + offset) * scaleFactor, numDecimals);
        }

        private double ConvertTodBm(double mW, int numDecimals)
        {
            // 1 mW gives 0 dBm and 0.5 mW gives -3.01 at two decimals; 0 yields negative infinity
            // and a negative input yields NaN.
            return Math.Round(10 * Math.Log10(mW), numDecimals);
        }
    }
}
