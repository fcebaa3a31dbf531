/*
 * Decodes the memory image of a dual-transmitter composite video SFP module into read-only display
 * properties. The base FormattedData receives three named 256-byte tables (A0, A2 and B2). Every
 * getter here reads the current bytes in _rawData when it is called, and only the reflected list
 * of AnalogTag properties is kept between calls. A0 supplies identity, connector, serial data and
 * the calibration flag. A2 supplies thresholds, live readings and external calibration constants,
 * and byte 191 of A2 and of B2 each holds one channel's lock bit.
 */
using System;
using System.Text;
using System.ComponentModel;
using Calvero.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Calvero.Model907.Diagnostics.Models
{
    [DefaultProperty("RxPwr")]
    [Serializable()]
    public class SfpDualTxVideoComposite : FormattedData, ISfpMsaAndNonMsa
    {
        /// <summary>
        /// Offsets into table A0; Id, Identifier and SfpConnectorCode all read these same two
        /// bytes.
        /// </summary>
        private const int IdentifierReg = 0;    // 1 Byte
        private const int ConnectorReg = 2;     // 1 Byte
        //Table names
        private const string A0 = "A0";
        /// <summary>
        /// These names are the keys in RawDataConfigs and the keys the getters use to index
        /// _rawData, so a rename must keep both uses in step.
        /// </summary>
        private const string A2 = "A2";
        private const string B2 = "B2";
        //Data length (byte[] length)
        public const int RawDataLengthA0 = 256;
        /// <summary>
        /// Every table is 256 bytes, so the fixed offsets used below, up to byte 191 and the
        /// 16-byte string read at 68, stay inside the array.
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
        /// Reflected AnalogTag properties, filled on the first read of AnalogAlarmActive or
        /// AnalogWarningActive and reused after that.
        /// </summary>
        private List<System.Reflection.PropertyInfo> _analogTags;

        /// <summary>
        /// Hands the table layout to FormattedData; the getters assume _rawData can be indexed by
        /// the names A0, A2 and B2.
        /// </summary>
        public SfpDualTxVideoComposite()
            : base(RawDataConfigs)
        { }

        /// <summary>
        /// Puts the identifier byte in the high byte and the connector code in the low byte, so
        /// identifier 0x8D with connector 0x82 gives 0x8D82. A pair with no matching
        /// SfpMsaAndNonMsaId member returns Unknown instead of an undefined enum value. The setter
        /// ignores assignments.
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
            // The setter is empty, so this value always follows A0 byte 0 of the current image.
            get { return _rawData[A0][IdentifierReg]; }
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
                // Enum.GetName returns null when the byte matches no SfpConnectorCodes member, and
                // the ?? turns that into "Not Defined".
                String name = Enum.GetName(typeof(SfpConnectorCodes), SfpConnectorCode);
                return name ?? "Not Defined";
            }
            set { }
        }

        [Category("Sfp Description"), Description("SFP Description. Table A0, Byte[0] and Byte [2]"), DisplayName("SFP Description")]
        public string SfpDescription
        {
            get
            {
                string desc;
                // Only the exact pair of identifier 0x8D and connector 0x82 is recognised. If
                // either byte differs, the text falls through to the generic branch with the
                // identifier in decimal, so identifier 0x8D with another connector prints 141.
                if (Identifier == 0x8D && SfpConnectorCode == 0x82)
                {
                    // The '\n' char splits the description into two lines for display.
                    desc = "Composite Video - Dual Tx" + '\n' + "Non‐MSA, HD‐BNC";
                }
                else
                {
                    desc = "Unknown Extended Description ID (dec): " + Identifier;
                }
                return desc;
            }
            set { }
        }

        [Category("Video"), Description("SFP Deserializer Lock. Ch1 = Table A2, Byte[191]."), DisplayName("SFP Deserializer Lock")]
        public bool VideoActiveCh1
        {
            // Bit 0 of A2 byte 191 gives channel 1's lock state; VideoActiveCh2 reads the same bit
            // from B2.
            get { return _rawData[A2][191].BitIsSet(0); }
            set { }
        }

        [Category("Video"), Description("SFP Deserializer Lock. Ch2 = Table B2, Byte[191]."), DisplayName("SFP Deserializer Lock")]
        public bool VideoActiveCh2
        {
            get { return _rawData[B2][191].BitIsSet(0); }
            set { }
        }

        [Category("Serial ID"), Description("SFP Vendor Name. Table A0, Bytes[20-35]"), DisplayName("Vendor Name")]
        public string VendorName
        {
            // Reads 16 raw ASCII bytes without trimming, so any padding bytes stay in the returned
            // string; VendorPN and VendorSN behave the same way.
            get { return Encoding.ASCII.GetString(_rawData[A0], 20, 16); }
            set { }
        }

        [Category("Serial ID"), Description("SFP Vendor Part Number. Table A0h, Bytes[40-55]"), DisplayName("Vendor Part Number")]
        public string VendorPN
        {
            get { return Encoding.ASCII.GetString(_rawData[A0], 40, 16); }
            set { }
        }

        [Category("Serial ID"), Description("Nominal Laser Wavelength (nm). Table A0h, Bytes[60-61]"), DisplayName("Wavelength (nm)")]
        public ushort Wavelength
        {
            // Combines bytes 60 and 61 through the ToUInt16 helper and returns the result without
            // scaling.
            get { return _rawData[A0].ToUInt16(60, true); }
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
            // Returns eight ASCII bytes as text without parsing them into a date.
            get { return Encoding.ASCII.GetString(_rawData[A0], 84, 8); }
            set { }
        }

        [Category("General Control/Status Bits"), Description("Indicates that the SFP reports calibrated diagnostic values as opposed to A/D counts. Table A0h, Byte[92:5]"), DisplayName("Internally Calibrated")]
        public bool InternallyCalibrated
        {
            // Bit 5 of A0 byte 92 sets how Temperature and Voltage are calibrated. When it is set,
            // they use slope 1 and offset 0. When it is clear, they read slope and offset from A2.
            get { return _rawData[A0][92].BitIsSet(5); }
            set { }
        }

        [Category("A/D Values"), Description("Internally measured module temperature (°C). Bytes[96-97]"), DisplayName("Temperature (°C)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Temperature
        {
            get
            {
                // The scale is 1/256 °C per count, so an internally calibrated raw 6400 gives 6400
                // × 0.00390625 = 25.0 °C. With external calibration, the slope comes from A2 bytes
                // 84-85 and the offset from 86-87, and both are applied before scaling.
                int decimals = 3;
                double scaleFactor = 0.00390625;
                double slope = (InternallyCalibrated) ? (double)1 : CalculateExternallyCalibratedSlope(84);
                double offset = (InternallyCalibrated) ? (double)0 : (double)_rawData[A2].ToInt16(86, true);

                AnalogTag tag = new AnalogTag("Temperature", "°C");
                // The thresholds and the reading pass through the same conversion so they can be
                // compared directly. The thresholds sit at A2 bytes 0-7 and the reading at 96-97.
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
                // The scale is 0.0001 V per count, so an internally calibrated raw 33000 gives 3.3
                // V. The counts are read with ToUInt16, while the external offset at A2 90-91 is
                // read with ToInt16.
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

        /// <summary>
        /// True when any AnalogTag property reports AlarmActive. Each read calls every tag getter
        /// through reflection, so the tags are rebuilt from the current bytes every time.
        /// </summary>
        public bool AnalogAlarmActive
        {
            get
            {
                if (_analogTags == null) InitializeAnalogTagList();

                return _analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).AlarmActive).Count() > 0;
            }
        }

        public bool AnalogWarningActive
        {
            get
            {
                if (_analogTags == null) InitializeAnalogTagList();

                return _analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).WarningActive).Count() > 0;
            }
        }

        #region Private Methods

        private void InitializeAnalogTagList()
        {
            // GetType() returns the runtime type, so AnalogTag properties declared in a subclass
            // are included too. Only properties whose type is exactly AnalogTag match.
            _analogTags = GetType().GetProperties().Where(p => p.PropertyType == typeof(AnalogTag)).ToList();
        }

        /// <summary>
        /// Reads the slope as an 8.8 fixed-point pair: the integer part is in the first byte and
        /// the fraction is in the second. Bytes 1 and 128 give 1 + 128/256 = 1.5. The 256D keeps
        /// the division in double, because integer division would drop the fraction.
        /// </summary>
        private double CalculateExternallyCalibratedSlope(int startIndex)
        {
            return _rawData[A2][startIndex] + (_rawData[A2][startIndex + 1] / 256D);
        }

        /// <summary>
        /// Evaluates a fourth-order polynomial in the A/D count, with float coefficients read from
        /// A2 bytes 56-75, c4 first. The sum is then multiplied by 0.0001. With c1 = 1 and every
        /// other coefficient 0, 5000 counts give 0.5.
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
        /// Applies slope and offset to the raw count, then the unit scale, then rounds. Slope 1.5,
        /// offset 10, 100 counts and scale 0.0001 give (150 + 10) × 0.0001 = 0.016.
        /// </summary>
        private double ScaleAnalogValue(double ADCounts, double scaleFactor, double slope, double offset, int numDecimals)
        {
            double calculatedValue = Math.Round(((slope * ADCounts) + offset) * scaleFactor, numDecimals);
            return calculatedValue; 
        }

        /// <summary>
        /// Returns 10·log10(mW), so 1 mW gives 0 dBm and 0.1 mW gives -10 dBm. Math.Log10 returns
        /// negative infinity for 0 and NaN for negative input.
        /// </summary>
        private double ConvertTodBm(double mW, int numDecimals)
        {
            return Math.Round((10 * Math.Log10(mW)), numDecimals);
        }

        #endregion
    }
}
