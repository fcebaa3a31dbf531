/*
 * Decodes the memory image of a dual-port optical transmitter SFP into read-only display
 * properties. FormattedData is given three named 256-byte tables, and every getter reads _rawData
 * directly when called, so the values always match the latest image. A0 holds identity, connector,
 * serial ID, per-port wavelength bytes and the calibration flag. A2 holds port 1's thresholds,
 * readings and calibration constants, and B2 holds port 2's transmit power block at the same
 * offsets. The analog getters share one scaling path: raw count, then slope and offset, then unit
 * scale and rounding, with dBm conversion for power. The alarm and warning flags run every
 * AnalogTag getter through reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Calvero.Utilities;
using System.Linq;

namespace Calvero.Model907.Diagnostics.Models
{
    [DefaultProperty("RxPwr")]
    [Serializable()]
    public class SfpOpticalDualTx : FormattedData, ISfpMsaAndNonMsa
    {
        /// <summary>
        /// Offsets into A0; Id, Identifier and SfpConnectorCode all read these same two bytes.
        /// </summary>
        private const int IdentifierReg = 0;    // 1 Byte
        private const int ConnectorReg = 2;     // 1 Byte
        private const int AdvancedStatusCtrlReg = 0x78; //120
        //Table names
        private const string A0 = "A0";
        /// <summary>
        /// These names key both RawDataConfigs and every _rawData lookup, so a rename must keep
        /// both uses in step.
        /// </summary>
        private const string A2 = "A2";
        private const string B2 = "B2";
        //Data length (byte[] length)
        public const int RawDataLengthA0 = 256;
        /// <summary>
        /// All three tables are 256 bytes, so every fixed offset below, up to the 16-byte string
        /// read at 68, lies inside the array.
        /// </summary>
        public const int RawDataLengthA2 = 256;
        public const int RawDataLengthB2 = 256;

        //RawData byte[] lengths for all tables on the SFP module
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>()
        {
            {A0, RawDataLengthA0},
            {A2, RawDataLengthA2},
            {B2, RawDataLengthB2}
        };

        /// <summary>
        /// Cache of this object's AnalogTag properties, built on the first read of
        /// AnalogAlarmActive or AnalogWarningActive.
        /// </summary>
        private List<System.Reflection.PropertyInfo> _analogTags;

        /// <summary>
        /// Passes the table layout to FormattedData; the getters assume _rawData answers to A0, A2
        /// and B2.
        /// </summary>
        public SfpOpticalDualTx()
            : base(RawDataConfigs)
        { }

        /// <summary>
        /// The identifier byte becomes the high byte and the connector code the low byte, so
        /// identifier 0x81 with connector 0x07 gives 0x8107. Any pair with no matching
        /// SfpMsaAndNonMsaId member returns Unknown. The setter ignores assignments.
        /// </summary>
        [DisplayName("ID")]
        public SfpMsaAndNonMsaId Id
        {
            get 
            {
                byte idRegisterValue = _rawData[A0][IdentifierReg];
                byte connectorRegisterValue = _rawData[A0][ConnectorReg];

                int idValue = (idRegisterValue << 8) | connectorRegisterValue;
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

        //Coupled A0 Identifier.
        [Category("Identifier"), Description("SFP Identifier. Table A0, Byte[0]"), DisplayName("SFP Identifier")]
        public byte Identifier
        {
            // The setter is empty, so reads always reflect A0 byte 0.
            get { return _rawData[A0][IdentifierReg]; }
            set { } 
        }
        
        [Category("Sfp Description"), Description("SFP Description. Table A0, Byte[0]"), DisplayName("SFP Description")]
        public string SfpDescription
        {
            get
            {
                string desc;
                // Only identifier 0x81 has a text here, and the connector byte plays no part. Any
                // other value falls to the default branch, which prints the identifier in decimal,
                // so 0x8D prints 141.
                switch (Identifier)
                {
                    case 0x81:
                        desc = "Dual Channel Optical SM Transmitter";
                        break;
                    default:
                        desc = "Unknown Extended Description ID (dec): " + Identifier;
                        break;
                }
                return desc;
            } 
            set { } 
        }

        [Category("Connector"), Description("SFP Connector Code. Table A0, Byte[2]"), DisplayName("SFP Connector Code")]
        public byte SfpConnectorCode
        {
            get { return _rawData[A0][ConnectorReg]; }
            set { }
        }

        [Category("Connector"), Description("SFP Connector Description. Table A0, Byte[2]"), DisplayName("SFP Connector Description")]
        public string SfpConnectorDescription
        {
            get
            {
                // A byte with no SfpConnectorCodes member makes Enum.GetName return null, and this
                // getter shows that case as "Not Defined".
                String name = Enum.GetName(typeof(SfpConnectorCodes), SfpConnectorCode);
                return name ?? "Not Defined";
            }
            set { }
        }

        [Category("Serial ID"), Description("SFP Vendor Name. Table A0, Bytes[20-35]"), DisplayName("Vendor Name")]
        public string VendorName
        {
            // Reads 16 ASCII bytes as they are, including any padding; VendorPN, VendorSN and
            // DateCode read fixed spans the same way.
            get { return Encoding.ASCII.GetString(_rawData[A0], 20, 16); }
            set { }
        }

        [Category("Serial ID"), Description("SFP Vendor Part Number. Table A0h, Bytes[40-55]"), DisplayName("Vendor Part Number")]
        public string VendorPN
        {
            get { return Encoding.ASCII.GetString(_rawData[A0], 40, 16); }
            set { }
        }

        [Category("Serial ID"), Description("Nominal Laser Wavelength (nm). Table A0h, Bytes[60]"), DisplayName("Wavelength (nm)")]
        public ushort WavelengthPort1
        {
            // A0 byte 60 holds port 1's wavelength as a single code: raw 31 gives (31 + 100) × 10
            // = 1310 nm. Zero is kept as 0 to mean not set, instead of becoming 1000. The largest
            // byte, 255, gives 3550, which fits in a ushort.
            get
            {
                // wavelength equals (value + 100) * 10
                // Set the value
                int intWvlLs = _rawData[A0][60];

                // Check if the value was set
                intWvlLs = (intWvlLs != 0) ? ((intWvlLs + 100) * 10) : 0;

                // Return in nm
                return (ushort)intWvlLs;
            }
            set { }
        }

        [Category("Serial ID"), Description("Nominal Laser Wavelength (nm). Table A0h, Bytes[61]"), DisplayName("Wavelength (nm)")]
        public ushort WavelengthPort2
        {
            // Same decoding as WavelengthPort1, applied to A0 byte 61 for port 2: raw 55 gives
            // 1550 nm, and 0 stays 0.
            get
            {
                // wavelength equals (value + 100) * 10
                // Set the value
                int intWvlLs = _rawData[A0][61];

                // Check if the value was set
                intWvlLs = (intWvlLs != 0) ? ((intWvlLs + 100) * 10) : 0;

                // Return in nm
                return (ushort)intWvlLs;
            }
            set { }
        }

        [Category("Serial ID"), Description("Vendor Serial Number. Table A0h, Bytes[68-83]"), DisplayName("Serial Number")]
        public string VendorSN
        {
            get { return Encoding.ASCII.GetString(_rawData[A0], 68, 16); }
            set { }
        }

        [Category("Serial ID"), Description("Vendor's manufacturing date code. Table A0h, Bytes[84-91]"), DisplayName("Date Code")]
        public string DateCode
        {
            get { return Encoding.ASCII.GetString(_rawData[A0], 84, 8); }
            set { }
        }

        [Category("General Control/Status Bits"), Description("Indicates that the SFP reports calibrated diagnostic values as opposed to A/D counts. Table A0h, Byte[92:5]"), DisplayName("Internally Calibrated")]
        public bool InternallyCalibrated
        {
            // Bit 5 of A0 byte 92 chooses the calibration for every analog getter. When it is set,
            // they use slope 1 and offset 0. When it is clear, they use the slope and offset pairs
            // read from the calibration bytes.
            get { return _rawData[A0][92].BitIsSet(5); }
            set { }
        }

        [Category("A/D Values"), Description("Internally measured module temperature (°C). Bytes[96-97]"), DisplayName("Temperature (°C)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Temperature
        {
            get
            {
                int decimals = 3;
                // The scale is 1/256 °C per count, so a raw 6400 with internal calibration gives
                // 25.0 °C. With external calibration, the slope comes from A2 84-85 and the offset
                // from 86-87.
                double scaleFactor = 0.00390625;
                double slope = (InternallyCalibrated) ? (double)1 : CalculateExternallyCalibratedSlope(84);
                double offset = (InternallyCalibrated) ? (double)0 : (double)_rawData[A2].ToInt16(86, true);

                AnalogTag tag = new AnalogTag("Temperature", "°C");
                // Thresholds at A2 0-7 and the reading at 96-97 share one conversion, so alarm
                // comparisons use the same units.
                tag.HighAlarm = ScaleAnalogValue((double)(_rawData[A2].ToInt16(0, true)), scaleFactor, slope, offset, decimals); // Byte[0,1]
                tag.HighWarning = ScaleAnalogValue((double)(_rawData[A2].ToInt16(4, true)), scaleFactor, slope, offset, decimals); // Byte[4,5]
                tag.Measured = ScaleAnalogValue((double)(_rawData[A2].ToInt16(96, true)), scaleFactor, slope, offset, decimals); // Byte[96,97]
                tag.LowWarning = ScaleAnalogValue((double)(_rawData[A2].ToInt16(6, true)), scaleFactor, slope, offset, decimals); // Byte[6,7]
                tag.LowAlarm = ScaleAnalogValue((double)(_rawData[A2].ToInt16(2, true)), scaleFactor, slope, offset, decimals); // Byte[2,3]

                return tag;
            }
            private set { }
        }

        [Category("A/D Values"), Description("Internally measured tranceiver supply voltage (V). Bytes[98-99]"), DisplayName("Voltage (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage
        {
            get
            {
                int decimals = 3;
                // The scale is 0.0001 V per count, so 33000 counts give 3.3 V. The counts are read
                // unsigned and the external offset at A2 90-91 signed.
                double scaleFactor = 0.0001;
                double slope = (InternallyCalibrated) ? (double)1 : CalculateExternallyCalibratedSlope(88);
                double offset = (InternallyCalibrated) ? (double)0 : (double)_rawData[A2].ToInt16(90, true);

                AnalogTag tag = new AnalogTag("Voltage", "V");
                tag.HighAlarm = ScaleAnalogValue((double)(_rawData[A2].ToUInt16(8, true)), scaleFactor, slope, offset, decimals); // Byte[8,9]
                tag.HighWarning = ScaleAnalogValue((double)(_rawData[A2].ToUInt16(12, true)), scaleFactor, slope, offset, decimals); // Byte[12,13]
                tag.Measured = ScaleAnalogValue((double)(_rawData[A2].ToUInt16(98, true)), scaleFactor, slope, offset, decimals); // Byte[98,99]
                tag.LowWarning = ScaleAnalogValue((double)(_rawData[A2].ToUInt16(14, true)), scaleFactor, slope, offset, decimals); // Byte[14,15]
                tag.LowAlarm = ScaleAnalogValue((double)(_rawData[A2].ToUInt16(10, true)), scaleFactor, slope, offset, decimals); // Byte[10,11]

                return tag;
            }
            private set { }
        }

        [Category("A/D Values"), Description("Internally measured Transmit Bias Current (mA). Bytes[100-101]"), DisplayName("Tx Bias Current (mA)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag TxBias
        {
            get
            {
                int decimals = 3;
                // The scale is 0.002 mA per count, so 3000 counts give 6.0 mA with internal
                // calibration. External calibration takes the slope from A2 76-77 and the offset
                // from 78-79.
                double scaleFactor = 0.002;
                double slope = (InternallyCalibrated) ? (double)1 : CalculateExternallyCalibratedSlope(76);
                double offset = (InternallyCalibrated) ? (double)0 : (double)_rawData[A2].ToInt16(78, true);

                AnalogTag tag = new AnalogTag("Tx Bias", "mA");
                // The bias thresholds sit at A2 16-23 and the reading at 100-101, all read with
                // ToUInt16.
                tag.HighAlarm = ScaleAnalogValue((double)(_rawData[A2].ToUInt16(16, true)), scaleFactor, slope, offset, decimals); // Byte[16,17]
                tag.HighWarning = ScaleAnalogValue((double)(_rawData[A2].ToUInt16(20, true)), scaleFactor, slope, offset, decimals); // Byte[20,21]
                tag.Measured = ScaleAnalogValue((double)(_rawData[A2].ToUInt16(100, true)), scaleFactor, slope, offset, decimals); // Byte[100,101]
                tag.LowWarning = ScaleAnalogValue((double)(_rawData[A2].ToUInt16(22, true)), scaleFactor, slope, offset, decimals); // Byte[22,23]
                tag.LowAlarm = ScaleAnalogValue((double)(_rawData[A2].ToUInt16(18, true)), scaleFactor, slope, offset, decimals); // Byte[18,19]

                return tag;
            }
            private set { }
        }

        [Category("A/D Values"), Description("Internally measured Transmit Output Power (dBm). Bytes[104-105]"), DisplayName("Tx Output Power Port 1 (dBm)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag TxPwr
        {
            get
            {
                int decimals = 3;
                // Power is scaled to milliwatts at 0.0001 mW per count and then converted to dBm.
                // External calibration takes the slope from A2 80-81 and the offset from 82-83.
                double scaleFactor = 0.0001;
                double slope = (InternallyCalibrated) ? (double)1 : CalculateExternallyCalibratedSlope(80);
                double offset = (InternallyCalibrated) ? (double)0 : (double)_rawData[A2].ToInt16(82, true);

                AnalogTag tag = new AnalogTag("Tx Power Port 1", "dBm");
                // The milliwatt value is rounded to decimals + 6 = 9 places before the log, and
                // only the dBm result is rounded to 3. One count is 0.0001 mW, which gives -40
                // dBm. Rounding that to 3 places first would give 0 mW and negative infinity. Zero
                // counts still give negative infinity from Math.Log10.
                tag.HighAlarm = ConvertTodBm(ScaleAnalogValue((double)(_rawData[A2].ToUInt16(24, true)), scaleFactor, slope, offset, decimals + 6), decimals); // Byte[24,25]
                tag.HighWarning = ConvertTodBm(ScaleAnalogValue((double)(_rawData[A2].ToUInt16(28, true)), scaleFactor, slope, offset, decimals + 6), decimals); // Byte[28,29]
                tag.Measured = ConvertTodBm(ScaleAnalogValue((double)(_rawData[A2].ToUInt16(102, true)), scaleFactor, slope, offset, decimals + 6), decimals); // Byte[102,103]
                tag.LowWarning = ConvertTodBm(ScaleAnalogValue((double)(_rawData[A2].ToUInt16(30, true)), scaleFactor, slope, offset, decimals + 6), decimals); // Byte[30,31]
                tag.LowAlarm = ConvertTodBm(ScaleAnalogValue((double)(_rawData[A2].ToUInt16(26, true)), scaleFactor, slope, offset, decimals + 6), decimals); // Byte[26,27]

                return tag;
            }
            private set { }
        }

        [Category("A/D Values"), Description("Internally measured Receive Input Power (dBm). Bytes[104-105]"), DisplayName("Tx Output Power Port 2 (dBm)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag TxPwrP2
        {
            get
            {
                int decimals = 3;
                double scaleFactor = 0.0001;
                double slope = (InternallyCalibrated) ? (double)1 : CalculateExternallyCalibratedSlope(80);
                // The slope comes from A2 bytes 80-81 through CalculateExternallyCalibratedSlope,
                // while the offset and every count below come from B2.
                double offset = (InternallyCalibrated) ? (double)0 : (double)_rawData[B2].ToInt16(82, true);

                AnalogTag tag = new AnalogTag("Tx Power Port 2", "dBm");
                // Reads the same offsets as TxPwr, thresholds 24-31 and reading 102-103, but from
                // table B2, so port 2 uses the same layout as port 1.
                tag.HighAlarm = ConvertTodBm(ScaleAnalogValue((double)(_rawData[B2].ToUInt16(24, true)), scaleFactor, slope, offset, decimals + 6), decimals); // Byte[24,25]
                tag.HighWarning = ConvertTodBm(ScaleAnalogValue((double)(_rawData[B2].ToUInt16(28, true)), scaleFactor, slope, offset, decimals + 6), decimals); // Byte[28,29]
                tag.Measured = ConvertTodBm(ScaleAnalogValue((double)(_rawData[B2].ToUInt16(102, true)), scaleFactor, slope, offset, decimals + 6), decimals); // Byte[102,103]
                tag.LowWarning = ConvertTodBm(ScaleAnalogValue((double)(_rawData[B2].ToUInt16(30, true)), scaleFactor, slope, offset, decimals + 6), decimals); // Byte[30,31]
                tag.LowAlarm = ConvertTodBm(ScaleAnalogValue((double)(_rawData[B2].ToUInt16(26, true)), scaleFactor, slope, offset, decimals + 6), decimals); // Byte[26,27]

                return tag;
            }
            private set { }
        }

        public bool AnalogAlarmActive
        {
            get
            {
                // Builds the reflected tag list once, on first use.
                if (_analogTags == null) InitializeAnalogTagList();

                // True when any AnalogTag property reports AlarmActive. Each read runs every tag
                // getter, including the dBm conversions, against the current bytes.
                return _analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).AlarmActive).Count() > 0;
            }
        }

        public bool AnalogWarningActive
        {
            get
            {
                if (_analogTags == null) InitializeAnalogTagList();

                // Same scan as AnalogAlarmActive, using WarningActive instead.
                return _analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).WarningActive).Count() > 0;
            }
        }

        #region Private Methods

        private void InitializeAnalogTagList()
        {
            // GetType() returns the runtime type, so a subclass's AnalogTag properties are scanned
            // too. Only properties whose declared type is exactly AnalogTag match.
            _analogTags = GetType().GetProperties().Where(p => p.PropertyType == typeof(AnalogTag)).ToList();
        }

        private double CalculateExternallyCalibratedSlope(int startIndex)
        {
            // The two bytes form an 8.8 fixed-point slope: the first byte is the integer part and
            // the second is the fraction over 256. Bytes 2 and 64 give 2.25. The D suffix keeps
            // the division in double.
            return _rawData[A2][startIndex] + (_rawData[A2][startIndex + 1] / 256D);
        }

        /// <summary>
        /// Sums c4·n⁴ + c3·n³ + c2·n² + c1·n + c0 over the count n. The float coefficients are read
        /// from A2 bytes 56-75, starting with c4, and the sum is scaled by 0.0001. With c1 = 2 and
        /// the rest 0, 1000 counts give 0.2.
        /// </summary>
        private double CalculateExternallyCalibratedRxPower(ushort adCounts)
        {
            float c4 = _rawData[A2].ToSingle(56, true);
            float c3 = _rawData[A2].ToSingle(60, true);
            float c2 = _rawData[A2].ToSingle(64, true);
            float c1 = _rawData[A2].ToSingle(68, true);
            float c0 = _rawData[A2].ToSingle(72, true);

            double mW = c4 * (Math.Pow(adCounts, 4)) + c3 * (Math.Pow(adCounts, 3)) + c2 * (Math.Pow(adCounts, 2)) + ((double)c1 * (double)adCounts) + c0;

            return mW * .0001;
        }

        /// <summary>
        /// The slope and offset act on raw counts before the unit scale. Slope 1, offset -100,
        /// 10100 counts and scale 0.0001 give 10000 × 0.0001 = 1.0.
        /// </summary>
        private double ScaleAnalogValue(double ADCounts, double scaleFactor, double slope, double offset, int numDecimals)
        {
            return Math.Round((((slope * ADCounts) + offset) * scaleFactor), numDecimals); 
        }

        /// <summary>
        /// Returns 10·log10(mW) rounded to numDecimals: 1 mW gives 0 dBm, 2 mW gives 3.010 dBm, and
        /// 0 gives negative infinity.
        /// </summary>
        private double ConvertTodBm(double mW, int numDecimals)
        {
            return Math.Round((10 * Math.Log10(mW)), numDecimals);
        }

        #endregion
    }
}
