/*
 * Decodes the diagnostic memory of a dual-receiver optical SFP module from three 256-byte tables
 * named A0, A2 and B2, which the base class holds in _rawData. The table map goes to the base
 * constructor through the static RawDataConfigs field. Every getter reads those buffers on each
 * call, so results track whatever the buffers hold at that moment, and every setter discards its
 * value. A0 supplies identity strings and the calibration flag. A2 supplies the analog monitors
 * and their thresholds, and B2 supplies the second receive port's power. The calibration flag
 * picks either plain scaling or the slope/offset and polynomial terms stored in A2. The alarm and
 * warning summaries use reflection to find every AnalogTag property and evaluate it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using Calvero.Utilities;
using System.Xml.Serialization;

namespace Calvero.Model907.Diagnostics.Models {
    /// <summary>
    /// Provides encapsulation of SFP DMI with Passive Optical Support A0/A2/B2 data values.
    /// </summary>
    [Serializable()]
    [DefaultProperty("RxPwr")]
    public class SfpOpticalDualRx : FormattedData, ISfpMsaAndNonMsa {

        #region Contructor

        /// <summary>
        /// Passes the table-name-to-length map to the base class; every fixed offset read below
        /// must stay inside the 256 bytes registered for its table.
        /// </summary>
        public SfpOpticalDualRx()
            : base(RawDataConfigs) {
        }

        #endregion

        #region MSA Member list

        [DisplayName("ID")]
        public SfpMsaAndNonMsaId Id {
            // Packs the identifier byte into the high byte and the connector byte into the low
            // byte; for example, identifier 130 (0x82) with connector 7 gives 0x8207, or 33287.
            get {
                byte first = _rawData[A0][IdentifierReg];
                byte second = _rawData[A0][ConnectorReg];
                int value = (first << 8) | second;
                // The combined value is returned only when SfpMsaAndNonMsaId has a member with
                // exactly that number; any other pairing falls back to Unknown, not an undefined
                // enum value.
                if (Enum.IsDefined(typeof(SfpMsaAndNonMsaId), value)) {
                    return (SfpMsaAndNonMsaId)value;
                }
                return SfpMsaAndNonMsaId.Unknown;
            }
            // The empty setter ignores any assignment; the value is always recomputed from A0
            // bytes 0 and 2.
            set { }
        }

        public Func<byte, byte[], bool> WriteData { get; set; }

        #endregion

        #region SFP Identifier

        /// <summary>
        /// Table A0, Byte 0: Identifier - Indicates the SFP model ID
        /// </summary>
        [Category("Identifier"), Description("SFP Identifier. Table A0, Byte[0]"), DisplayName("SFP Identifier")]
        public byte Identifier {
            get {
                byte identifier = _rawData[A0][IdentifierReg];
                return identifier;
            }
            set { }
        }
        #endregion

        #region SFP Description

        /// <summary>
        /// Table A0, Byte 0: Identifier - This function determines the SFP description based on the identifier
        /// </summary>
        [Category("Sfp Description"), Description("SFP Description. Table A0, Byte[0]"), DisplayName("SFP Description")]
        public string SfpDescription {

            get {
                string sfpDescription;
                // Only identifier 130 has a fixed text; every other value falls through to the
                // default message.
                switch (Identifier) {
                    case 130:
                        sfpDescription = "Dual Channel Optical SM Receiver";
                        break;

                    default:
                        // The raw byte is appended in decimal, so identifier 3 reads "Unknown
                        // Extended Description ID (dec): 3".
                        sfpDescription = ("Unknown Extended Description ID (dec): " + Identifier);
                        break;
                }

                return sfpDescription;
            }
            set { }
        }
        #endregion

        #region SFP Connector Code

        /// <summary>
        /// Table A0, Byte 2: Connector Code - Byte indicates SFP connector type
        /// </summary>
        [Category("Connector"), Description("SFP Connector Code. Table A0, Byte[2]"), DisplayName("SFP Connector Code")]
        public byte SfpConnectorCode {
            get {
                byte temp = _rawData[A0][ConnectorReg];
                return temp;
            }
            set { }
        }
        #endregion

        #region SFP Connector Description

        /// <summary>
        /// Convert the connector code into string.
        /// </summary>
        [Category("Connector"), Description("SFP Connector Description. Table A0, Byte[2]"), DisplayName("SFP Connector Description")]
        public string SfpConnectorDescription {
            get {
                // Enum.GetName returns null when the code matches no SfpConnectorCodes member,
                // which the next line turns into "Not Defined".
                string cc = Enum.GetName(typeof(SfpConnectorCodes), SfpConnectorCode);
                return (cc == null) ? "Not Defined" : cc;
            }
            set { }
        }
        #endregion

        #region Auxiliary Monitoring Data
        #region Vendor Name

        /// <summary>
        /// Table A0. Bytes 20-35: Vendor Name - ASCII vendor name
        /// </summary>
        [Category("Serial ID"), Description("SFP Vendor Name. Table A0, Bytes[20-35]"), DisplayName("Vendor Name")]
        public string VendorName {
            get {
                // Returns all 16 bytes at offsets 20 to 35 as they stand, so padding stays in the
                // string; callers comparing names must trim it themselves.
                return Encoding.ASCII.GetString(_rawData[A0], 20, 16);
            }
            set { }
        }
        #endregion

        #region Vendor Part Number

        /// <summary>
        /// Table A0: Bytes 40-55 Vendor PN - ASCII vendor part number
        /// </summary>
        [Category("Serial ID"), Description("SFP Vendor Part Number. Table A0h, Bytes[40-55]"), DisplayName("Vendor Part Number")]
        public string VendorPN {
            get {
                return Encoding.ASCII.GetString(_rawData[A0], 40, 16);
            }
            set { }
        }
        #endregion

        #region Transmitter Wavelength

        /// <summary>
        /// Table A0, Bytes 60-61: Nominal Laser Wavelength. This value is expressed in (nm)
        /// </summary>
        [Category("Serial ID"), Description("Nominal Laser Wavelength (nm). Table A0h, Bytes[60-61]"), DisplayName("Wavelength (nm)")]
        public ushort Wavelength {
            get {
                // Combines bytes 60 and 61 through the ToUInt16 extension, passing true just as
                // every other multi-byte read in this class does.
                return _rawData[A0].ToUInt16(60, true);
            }
            set { }
        }
        #endregion

        #region Receiver Wavelength

        /// <summary>
        /// Receiver wavelength range for both ports, hard coded for part number SPS-9380VW-2RG.
        /// </summary>
        [Category("Serial ID"), Description("Laser Wavelength Rx (nm)"), DisplayName("Wavelength Rx (nm)")]
        public List<string> WavelengthRx {
            get {
                // Trimming matters because VendorPN keeps the 16-byte padding; without it the
                // comparison with the one part number in the code would not match.
                if (VendorPN.Trim() == "SPS-9380VW-2RG") {
                    // Both receive ports get the same range string when the part number matches.
                    _wavelengthRx[0] = "1260/1620";
                    _wavelengthRx[1] = "1260/1620";
                }
                else {
                    _wavelengthRx[0] = "Unspecified";
                    _wavelengthRx[1] = "Unspecified";
                }
                // The same two-element list instance is returned on every read and rewritten each
                // time, so a reference kept by a caller changes after the next read.
                return _wavelengthRx;
            }
            set { }
        }
        #endregion

        #region Vendor SN

        /// <summary>
        /// Table A0, Bytes 68-83: Vendor SN - ASCII vendor serial number
        /// </summary>
        [Category("Serial ID"), Description("Vendor Serial Number. Table A0h, Bytes[68-83]"), DisplayName("Serial Number")]
        public string VendorSN {
            get {
                // Sixteen untrimmed ASCII bytes at offsets 68 to 83.
                return Encoding.ASCII.GetString(_rawData[A0], 68, 16);
            }
            set { }
        }
        #endregion

        #region Date Code

        /// <summary>
        /// Table A0, Bytes 84-91: Date Code - Vendor's manufacturing date code
        /// </summary>
        [Category("Serial ID"), Description("Vendor's manufacturing date code. Table A0h, Bytes[84-91]"), DisplayName("Date Code")]
        public string DateCode {
            get {
                // Eight untrimmed ASCII bytes at offsets 84 to 91.
                return Encoding.ASCII.GetString(_rawData[A0], 84, 8);
            }
            set { }
        }
        #endregion
        #endregion

        #region Internal ADC (A/D) Values
        #region Internally Calibrated

        /// <summary>
        /// Table A0, Byte 92, Bit 5: Indicates if the internal measurments have been internally or externally calibrated.
        /// </summary>
        [Category("General Control/Status Bits"), Description("Indicates that the SFP reports calibrated diagnostic values as opposed to A/D counts. Table A0h, Byte[92:5]"), DisplayName("Internally Calibrated")]
        public bool InternallyCalibrated {
            get {
                // This one bit from A0 byte 92 decides the path for all six analog properties.
                // When it is set, each uses slope 1 and offset 0. When it is clear, each uses the
                // calibration constants stored in A2.
                return _rawData[A0][92].BitIsSet(5);
            }
            set { }
        }
        #endregion

        #region Temperature
        /// <summary>
        /// Table A2, Bytes 96-97: Internally measured module temperature - 1/256 °C LSB
        /// </summary>
        [Category("A/D Values"), Description("Internally measured module temperature (°C). Bytes[96-97]"), DisplayName("Temperature (°C)"), TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Temperature {
            get {
                // In the external case the slope comes from A2 bytes 84 and 85; bytes 1 and 128
                // give 1 + 128/256 = 1.5.
                double temperatureSlope = (InternallyCalibrated) ? 1.0 : CalculateExternallyCalibratedSlope(84);
                // The offset is a signed 16-bit count from A2 bytes 86 and 87, added before the
                // 1/256 scale factor is applied.
                double tOffset = (InternallyCalibrated) ? 0 : _rawData[A2].ToInt16(86, true);
                // Thresholds sit at A2 offsets 0, 4, 6 and 2, and the live reading sits at 96; all
                // are read as signed values. For example, an internally calibrated count of 6400
                // gives 6400 / 256 = 25.0 °C.
                return new AnalogTag("Temperature", "°C") {
                    HighAlarm = ScaleAnalogValue(_rawData[A2].ToInt16(0, true), 1.0 / 256.0, temperatureSlope, tOffset, 3),
                    HighWarning = ScaleAnalogValue(_rawData[A2].ToInt16(4, true), 1.0 / 256.0, temperatureSlope, tOffset, 3),
                    Measured = ScaleAnalogValue(_rawData[A2].ToInt16(96, true), 1.0 / 256.0, temperatureSlope, tOffset, 3),
                    LowWarning = ScaleAnalogValue(_rawData[A2].ToInt16(6, true), 1.0 / 256.0, temperatureSlope, tOffset, 3),
                    LowAlarm = ScaleAnalogValue(_rawData[A2].ToInt16(2, true), 1.0 / 256.0, temperatureSlope, tOffset, 3)
                };
            }
            private set { }

        }
        #endregion

        #region Voltage
        /// <summary>
        ///  Table A2, Bytes 98-99: Internally measured tranceiver supply voltage - 100 uV LSB
        /// </summary>
        [Category("A/D Values"), Description("Internally measured tranceiver supply voltage (V). Bytes[98-99]"), DisplayName("Voltage (V)"), TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage {
            get {
                // Voltage counts are read unsigned, unlike temperature. The slope and offset come
                // from A2 bytes 88 to 91. For example, an internal count of 33000 times 0.0001
                // gives 3.3 V.
                double voltageSlope = (InternallyCalibrated) ? 1.0 : CalculateExternallyCalibratedSlope(88);
                double vOffset = (InternallyCalibrated) ? 0 : _rawData[A2].ToInt16(90, true);
                return new AnalogTag("Voltage", "V") {
                    HighAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(8, true), 0.0001, voltageSlope, vOffset, 3),
                    HighWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(12, true), 0.0001, voltageSlope, vOffset, 3),
                    Measured = ScaleAnalogValue(_rawData[A2].ToUInt16(98, true), 0.0001, voltageSlope, vOffset, 3),
                    LowWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(14, true), 0.0001, voltageSlope, vOffset, 3),
                    LowAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(10, true), 0.0001, voltageSlope, vOffset, 3)
                };
            }
            private set { }
        }
        #endregion

        #region TxBias
        /// <summary>
        /// Table A2, Bytes 100-101: Internally measured Transmit Bias Current - 2uA LSB
        /// </summary>
        [Category("A/D Values"), Description("Internally measured Transmit Bias Current (mA). Bytes[100-101]"), DisplayName("Tx Bias Current (mA)"), TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag TxBias {
            get {
                // Bias uses the slope at A2 bytes 76 and 77 and the offset at 78 and 79. For
                // example, an internal count of 3000 times 0.002 gives 6.0 mA.
                double txBiasSlope = (InternallyCalibrated) ? 1.0 : CalculateExternallyCalibratedSlope(76);
                double tbOffset = (InternallyCalibrated) ? 0 : _rawData[A2].ToInt16(78, true);
                return new AnalogTag("Tx Bias", "mA") {
                    HighAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(16, true), 0.002, txBiasSlope, tbOffset, 3),
                    HighWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(20, true), 0.002, txBiasSlope, tbOffset, 3),
                    Measured = ScaleAnalogValue(_rawData[A2].ToUInt16(100, true), 0.002, txBiasSlope, tbOffset, 3),
                    LowWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(22, true), 0.002, txBiasSlope, tbOffset, 3),
                    LowAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(18, true), 0.002, txBiasSlope, tbOffset, 3)
                };
            }
            private set { }

        }
        #endregion

        #region TxPwr
        /// <summary>
        /// Table A2, Bytes 102-103: Internally measured Transmit Output Power TX_PWR Measured Monitor MSB-LSB - 16-bit unsigned integer
        /// with an LSB equal to 0.1uW, reported in dBm
        /// </summary>
        [Category("A/D Values"), Description("Internally measured Transmit Output Power (dBm). Bytes[102-103]"), DisplayName("Tx Output Power (dBm)"), TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag TxPwr {
            get {
                // The slope at A2 bytes 80 and 81 and the offset at 82 and 83 are applied while
                // still in count units, before the 0.0001 mW scale.
                double txPwrSlope = (InternallyCalibrated) ? 1.0 : CalculateExternallyCalibratedSlope(80);
                double tpOffset = (InternallyCalibrated) ? 0 : _rawData[A2].ToInt16(82, true);
                // Values are rounded to 9 decimals in mW before the dBm conversion so that small
                // powers keep their precision. For example, a count of 10000 is 1.0 mW, which is 0
                // dBm. A count of 0 gives Log10(0), which is negative infinity.
                return new AnalogTag("Tx Power", "dBm") {
                    HighAlarm = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(24, true), 0.0001, txPwrSlope, tpOffset, 9), 3),
                    HighWarning = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(28, true), 0.0001, txPwrSlope, tpOffset, 9), 3),
                    Measured = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(102, true), 0.0001, txPwrSlope, tpOffset, 9), 3),
                    LowWarning = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(30, true), 0.0001, txPwrSlope, tpOffset, 9), 3),
                    LowAlarm = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(26, true), 0.0001, txPwrSlope, tpOffset, 9), 3)
                };
            }
            private set { }
        }
        #endregion

        #region RxPwr
        /// <summary>
        /// Table A2, Bytes 104-105: Internally measured Received Input Power RX_PWR Measured Monitor MSB-LSB - 16-bit unsigned integer
        /// with an LSB equal to 0.1uW, reported in dBm
        /// </summary>
        [Category("A/D Values"), Description("Internally measured Receive Input Power (dBm). Bytes[104-105]"), DisplayName("Rx Input Power Port 1 (dBm)"), TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag RxPwr {
            get {
                // Receive power takes no slope or offset; when the flag is set, the counts are
                // only multiplied by 0.0001 to give mW.
                if (InternallyCalibrated) {
                    return new AnalogTag("Rx Power Port 1", "dBm") {
                        HighAlarm = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(32, true), 0.0001, 1, 0, 9), 3),
                        HighWarning = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(36, true), 0.0001, 1, 0, 9), 3),
                        Measured = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(104, true), 0.0001, 1, 0, 9), 3),
                        LowWarning = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(38, true), 0.0001, 1, 0, 9), 3),
                        LowAlarm = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(34, true), 0.0001, 1, 0, 9), 3) };
                }
                else {
                    // When the flag is clear, each count goes through the fourth-order polynomial
                    // in CalculateExternallyCalibratedRxPower before the dBm conversion, instead
                    // of through linear scaling.
                    return new AnalogTag("Rx Power Port 1", "dBm") {
                        HighAlarm = ConvertTodBm(CalculateExternallyCalibratedRxPower(_rawData[A2].ToUInt16(32, true)), 3),
                        HighWarning = ConvertTodBm(CalculateExternallyCalibratedRxPower(_rawData[A2].ToUInt16(36, true)), 3),
                        Measured = ConvertTodBm(CalculateExternallyCalibratedRxPower(_rawData[A2].ToUInt16(104, true)), 3),
                        LowWarning = ConvertTodBm(CalculateExternallyCalibratedRxPower(_rawData[A2].ToUInt16(38, true)), 3),
                        LowAlarm = ConvertTodBm(CalculateExternallyCalibratedRxPower(_rawData[A2].ToUInt16(34, true)), 3)
                    };
                }
            }
            private set { }
        }

        /// <summary>
        /// Table B2, Bytes 104-105: Internally measured Received Input Power of port 2 - 16-bit unsigned integer
        /// with an LSB equal to 0.1uW, reported in dBm
        /// </summary>
        [Category("A/D Values"), Description("Internally measured Receive Input Power (dBm). Bytes[104-105]"), DisplayName("Rx Input Power Port 2 (dBm)"), TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag RxPwrP2 {
            get {
                // Port 2 reads its thresholds (offsets 32 to 39) and its live reading (104 and
                // 105) from B2. The calibration flag still comes from A0. The external branch
                // still uses the polynomial coefficients stored in A2.
                if (InternallyCalibrated) {
                    return new AnalogTag("Rx Power Port 2", "dBm")
                    {
                        HighAlarm = ConvertTodBm(ScaleAnalogValue(_rawData[B2].ToUInt16(32, true), 0.0001, 1, 0, 9), 3),
                        HighWarning = ConvertTodBm(ScaleAnalogValue(_rawData[B2].ToUInt16(36, true), 0.0001, 1, 0, 9), 3),
                        Measured = ConvertTodBm(ScaleAnalogValue(_rawData[B2].ToUInt16(104, true), 0.0001, 1, 0, 9), 3),
                        LowWarning = ConvertTodBm(ScaleAnalogValue(_rawData[B2].ToUInt16(38, true), 0.0001, 1, 0, 9), 3),
                        LowAlarm = ConvertTodBm(ScaleAnalogValue(_rawData[B2].ToUInt16(34, true), 0.0001, 1, 0, 9), 3)
                    };
                }
                else {
                    return new AnalogTag("Rx Power Port 2", "dBm")
                    {
                        HighAlarm = ConvertTodBm(CalculateExternallyCalibratedRxPower(_rawData[B2].ToUInt16(32, true)), 3),
                        HighWarning = ConvertTodBm(CalculateExternallyCalibratedRxPower(_rawData[B2].ToUInt16(36, true)), 3),
                        Measured = ConvertTodBm(CalculateExternallyCalibratedRxPower(_rawData[B2].ToUInt16(104, true)), 3),
                        LowWarning = ConvertTodBm(CalculateExternallyCalibratedRxPower(_rawData[B2].ToUInt16(38, true)), 3),
                        LowAlarm = ConvertTodBm(CalculateExternallyCalibratedRxPower(_rawData[B2].ToUInt16(34, true)), 3)
                    };
                }
            }
            private set { }
        }
        #endregion
        #endregion

        #region Analog Value Alarm and Warnings
        public bool AnalogAlarmActive {
            get {
                // The property list is built lazily on first use and then cached for the life of
                // the object.
                if (_analogTags == null)
                    InitializeAnalogTagList();

                // Calls each AnalogTag getter through reflection, so every check rebuilds all the
                // tags from the raw bytes; the result is true when at least one tag reports
                // AlarmActive.
                return _analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).AlarmActive).Count() > 0;
            }
        }

        public bool AnalogWarningActive {
            get {
                if (_analogTags == null)
                    InitializeAnalogTagList();

                // Works like AnalogAlarmActive but tests each tag's WarningActive flag.
                return _analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).WarningActive).Count() > 0;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Maps each table name to its byte length; it is static, so it exists before the
        /// constructor hands it to the base class.
        /// </summary>
        readonly static Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>() { { A0, RawDataLengthA0 }, { A2, RawDataLengthA2 }, { B2, RawDataLengthB2 } };

        #region Constant Definition
        // Base address for Identifier
        private const int IdentifierReg = 0;

        // Base address for Connector Codes
        private const int ConnectorReg = 2;

        //Base address for Advanced Status Control
        private const int AdvancedStatusCtrlReg = 120;

        // A0h data table
        private const string A0 = "A0";

        // A2h data table
        private const string A2 = "A2";

        // B2h data table
        private const string B2 = "B2";

        // Should be 256 byte raw data for A0h table
        public const int RawDataLengthA0 = 256;

        // Should be 256 byte raw data for A2h table
        public const int RawDataLengthA2 = 256;

        // Should be 256 byte raw data for B2h table
        public const int RawDataLengthB2 = 256;

        #endregion
        /// <summary>
        /// Stays null until the first alarm or warning query fills it.
        /// </summary>
        private List<PropertyInfo> _analogTags;
        /// <summary>
        /// Receiver wavelengths of both ports
        /// </summary>
        private List<string> _wavelengthRx = new List<string>(2) { "", "" };

        #region Private methods
        /// <summary>
        /// Initialize Analog Tags
        /// </summary>
        private void InitializeAnalogTagList() {
            // GetType() returns the runtime type, so a derived class's AnalogTag properties are
            // found as well. In this class there are six: Temperature, Voltage, TxBias, TxPwr,
            // RxPwr and RxPwrP2.
            _analogTags = GetType().GetProperties().Where(p => p.PropertyType == typeof(AnalogTag)).ToList();
        }

        /// <summary>
        /// Calculate Slope for externally calibrated SFP
        /// </summary>
        private double CalculateExternallyCalibratedSlope(int startIndex) {
            // Treats the first byte as the whole part and the second as 1/256 fractions; bytes 2
            // and 64 give 2.25.
            return _rawData[A2][startIndex] + (_rawData[A2][startIndex + 1] / 256.0);
        }

        /// <summary>
        /// Calculate Received power for externally calibrated SFP
        /// </summary>
        private double CalculateExternallyCalibratedRxPower(ushort adCounts) {
            // Five float coefficients are stored four bytes apart at A2 offsets 56, 60, 64, 68 and
            // 72, ordered from the fourth-power term down to the constant.
            float a = _rawData[A2].ToSingle(56, true);
            float b = _rawData[A2].ToSingle(60, true);
            float c = _rawData[A2].ToSingle(64, true);
            float d = _rawData[A2].ToSingle(68, true);
            float e = _rawData[A2].ToSingle(72, true);
            // Evaluates a·x⁴ + b·x³ + c·x² + d·x + e on the raw count and scales the sum by 0.0001
            // to give mW. For example, with only d = 1 and a count of 10000, the result is 1.0 mW.
            return ((a * Math.Pow(adCounts, 4)) + (b * Math.Pow(adCounts, 3)) + (c * Math.Pow(adCounts, 2)) + (d * adCounts) + e) * 0.0001;
        }

        /// <summary>
        /// Scale of Analog values measured by SFP transceiver base on scalefactor, slope and offset
        /// </summary>
        private double ScaleAnalogValue(double ADCounts, double scaleFactor, double slope, double offset, int numDecimals) {
            // Computes (slope × counts + offset) × scaleFactor, then rounds. For example, slope
            // 1.5, 100 counts, offset 10 and scale 0.002 give (150 + 10) × 0.002 = 0.32.
            return Math.Round(((slope * ADCounts) + offset) * scaleFactor, numDecimals);
        }

        /// <summary>
        /// convert mW to dBm
        /// </summary>
        private double ConvertTodBm(double mW, int numDecimals) {
            // 10·log10(mW); 0.1 mW gives −10 dBm, and a negative input gives NaN.
            return Math.Round(10d * Math.Log10(mW), numDecimals);
        }
        #endregion
        #endregion

    }
}
