/*
 * Decodes a copper gigabit SFP from three 256-byte memory pages held by the FormattedData base in
 * _rawData: A0 serial ID, A2 diagnostics and B2 Ethernet PHY registers. Each getter re-reads the
 * current page bytes, and the empty setters discard assigned values. The analog properties build
 * AnalogTag objects. They scale raw A/D counts with either internal calibration or the external
 * slope, offset or polynomial stored in A2, and they convert optical power from mW to dBm. The
 * alarm and warning flags use reflection to check every AnalogTag property. PortStatus copies
 * selected PHY registers out of B2 into a single port object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Calvero.Utilities;
using System.Collections.ObjectModel;
using System.Reflection;

namespace Calvero.Model907.Diagnostics.Models
{
    [Serializable]
    [DefaultProperty("RxPwr")]
    public class SfpGbe : FormattedData, ISfpMsaAndNonMsa
    {
        /// <summary>
        /// Holds the public AnalogTag properties found by reflection. It stays null until
        /// AnalogAlarmActive or AnalogWarningActive first calls InitializeAnalogTagList, and it is
        /// reused after that.
        /// </summary>
        private List<PropertyInfo> _analogTags;

        /// <summary>
        /// A single PHY named "Port 1". PortStatus overwrites its "Main" data in place on every
        /// read and returns a read-only view of this same list, so earlier views also show the
        /// latest copy.
        /// </summary>
        private List<GigabitEthernetPhy> _portStatus = new List<GigabitEthernetPhy>(1) { new GigabitEthernetPhy() { Name = "Port 1" } };

        /// <summary>
        /// Byte offsets in page A0. Id and SfpDescription combine the identifier and connector
        /// bytes to classify the module.
        /// </summary>
        private const int IdentifierReg = 0;

        private const int ConnectorReg = 2;

        // Address 0xA0 for serial ID
        private const string A0 = "A0";

        // Address 0xA2 for Diagnostics
        private const string A2 = "A2";

        // Address 0xB2 for Ethernet PHY Registers
        private const string B2 = "B2";

        public const int RawDataLengthA0 = 256;

        public const int RawDataLengthA2 = 256;

        public const int RawDataLengthB2 = 256;

        /// <summary>
        /// Passed to the base constructor so each page name has a buffer length; all three pages
        /// are 256 bytes.
        /// </summary>
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>()
        {
            {A0, RawDataLengthA0},
            {A2, RawDataLengthA2},
            {B2, RawDataLengthB2}
        };

        public SfpGbe() : base(RawDataConfigs) { }

        [DisplayName("ID")]
        public SfpMsaAndNonMsaId Id
        {
            get
            {
                byte identifier = _rawData[A0][IdentifierReg];
                byte connectorCode = _rawData[A0][ConnectorReg];
                // The identifier becomes the high byte and the connector code the low byte. For
                // example, identifier 0x03 with connector 0x22 gives 0x0322. Any combination that
                // is not a defined enum member reports Unknown.
                int identifierConnectorCode = (identifier << 8 | connectorCode);
                if (Enum.IsDefined(typeof(SfpMsaAndNonMsaId), identifierConnectorCode))
                {
                    return (SfpMsaAndNonMsaId)identifierConnectorCode;
                }
                else
                {
                    return SfpMsaAndNonMsaId.Unknown;
                }
            }
            // Assignments are ignored, as with the other empty setters here, so setting a property
            // never changes the raw page data.
            set {}
        }

        /// <summary>
        /// The factory assigns this from the I2C device config when one is supplied; nothing in
        /// this class invokes it.
        /// </summary>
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
                string val;
                // value for SFP/SFP+/SFP28 -- copper only
                if (this.Identifier == 0x03 && this.SfpConnectorCode == 0x22)
                {
                    val = "Copper SFP (Ethernet)";
                }
                else
                {
                    val = "Unknown Extended Description ID (dec):" + this.Identifier;
                }

                // If No Description Is Available, as per table 3-1.
                // Return the decimal coded ID value
                return val;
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

        [Category("Serial ID")]
        [Description("SFP Vendor Name. Table A0, Bytes[20-35]")]
        [DisplayName("Vendor Name")]
        public string VendorName
        {
            // Decodes exactly 16 ASCII bytes, so any padding bytes stay in the returned string;
            // the part number, serial number and date code below work the same way.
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
            // Bytes 60 and 61 are read together as one unsigned 16-bit value.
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
            // Bit 5 of byte 92 chooses between the calibration modes used by every analog property
            // below.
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
                // External calibration takes an 8.8 fixed-point slope from A2 bytes 84-85 and a
                // signed offset from bytes 86-87. Values are read as signed because temperatures
                // can be negative, and each count is 1/256 °C. For example, with internal
                // calibration a raw 6400 gives 6400 × 0.00390625 = 25.0 °C.
                double s = (InternallyCalibrated) ? 1 : this.CalculateExternallyCalibratedSlope(84);
                double o = (InternallyCalibrated) ? 0 : (double)_rawData[A2].ToInt16(86, true);

                return new AnalogTag("Temperature", "°C")
                {
                    HighAlarm = ScaleAnalogValue(_rawData[A2].ToInt16(0, true), 0.00390625, s, o, 3),
                    HighWarning = ScaleAnalogValue(_rawData[A2].ToInt16(4, true), 0.00390625, s, o, 3),
                    Measured = ScaleAnalogValue(_rawData[A2].ToInt16(96, true), 0.00390625, s, o, 3),
                    LowWarning = ScaleAnalogValue(_rawData[A2].ToInt16(6, true), 0.00390625, s, o, 3),
                    LowAlarm = ScaleAnalogValue(_rawData[A2].ToInt16(2, true), 0.00390625, s, o, 3)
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
                // Slope comes from bytes 88-89 and offset from 90-91. Each unsigned count is 0.1
                // mV, so 33000 counts gives 3.3 V.
                double s = (InternallyCalibrated) ? 1 : this.CalculateExternallyCalibratedSlope(88);
                double o = (InternallyCalibrated) ? 0 : (double)_rawData[A2].ToInt16(90, true);

                return new AnalogTag("Voltage", "V")
                {
                    HighAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(8, true), 0.0001, s, o, 3),
                    HighWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(12, true), 0.0001, s, o, 3),
                    Measured = ScaleAnalogValue(_rawData[A2].ToUInt16(98, true), 0.0001, s, o, 3),
                    LowWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(14, true), 0.0001, s, o, 3),
                    LowAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(10, true), 0.0001, s, o, 3)
                };
            }
            private set { }
        }

        [Category("A/D Values")]
        [Description("Internally measured Transmit Bias Current (mA). Bytes[100-101]")]
        [DisplayName("Tx Bias Current (mA)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag TxBias
        {
            get
            {
                // Slope comes from bytes 76-77 and offset from 78-79. Each count is 0.002 mA, so
                // 5000 counts gives 10.0 mA.
                double s = (InternallyCalibrated) ? 1 : this.CalculateExternallyCalibratedSlope(76);
                double o = (InternallyCalibrated) ? 0 : (double)_rawData[A2].ToInt16(78, true);

                return new AnalogTag("Tx Bias", "mA")
                {
                    HighAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(16, true), 0.002, s, o, 3),
                    HighWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(20, true), 0.002, s, o, 3),
                    Measured = ScaleAnalogValue(_rawData[A2].ToUInt16(100, true), 0.002, s, o, 3),
                    LowWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(22, true), 0.002, s, o, 3),
                    LowAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(18, true), 0.002, s, o, 3)
                };
            }
            private set { }
        }

        [Category("A/D Values")]
        [Description("Internally measured Transmit Output Power (dBm). Bytes[102-103]")]
        [DisplayName("Tx Output Power (dBm)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag TxPwr
        {
            get
            {
                // Counts are scaled to mW at 0.0001 per count and rounded to 9 decimals before the
                // dBm conversion, which keeps very small powers from rounding to zero. For
                // example, 10000 counts gives 1.0 mW and then 0 dBm. A count of zero gives
                // log10(0), which is negative infinity.
                double s = (InternallyCalibrated) ? 1 : this.CalculateExternallyCalibratedSlope(80);
                double o = (InternallyCalibrated) ? 0 : (double)_rawData[A2].ToInt16(82, true);

                return new AnalogTag("Tx Power", "dBm")
                {
                    HighAlarm = this.ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(24, true), 0.0001, s, o, 9), 3),
                    HighWarning = this.ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(28, true), 0.0001, s, o, 9), 3),
                    Measured = this.ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(102, true), 0.0001, s, o, 9), 3),
                    LowWarning = this.ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(30, true), 0.0001, s, o, 9), 3),
                    LowAlarm = this.ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(26, true), 0.0001, s, o, 9), 3)
                };
            }
            private set { }
        }

        [Category("A/D Values")]
        [Description("Internally measured Receive Input Power (dBm). Bytes[104-105]")]
        [DisplayName("Rx Input Power (dBm)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag RxPwr
        {
            get
            {
                // If the SFP is internally calibrated, use the same calculations,
                // but without the external calibration
                if (InternallyCalibrated)
                {
                    return new AnalogTag("Rx Power", "dBm")
                    {
                        HighAlarm = this.ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(32, true), 0.0001, 1, 0, 9), 3),
                        HighWarning = this.ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(36, true), 0.0001, 1, 0, 9), 3),
                        Measured = this.ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(104, true), 0.0001, 1, 0, 9), 3),
                        LowWarning = this.ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(38, true), 0.0001, 1, 0, 9), 3),
                        LowAlarm = this.ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(34, true), 0.0001, 1, 0, 9), 3)
                    };
                }

                // Otherwise the SFP is externally calibrated, use those calculations instead
                return new AnalogTag("Rx Power", "dBm")
                {
                    HighAlarm = this.ConvertTodBm(this.CalculateExternallyCalibratedRxPower(_rawData[A2].ToUInt16(32, true)), 3),
                    HighWarning = this.ConvertTodBm(this.CalculateExternallyCalibratedRxPower(_rawData[A2].ToUInt16(36, true)), 3),
                    Measured = this.ConvertTodBm(this.CalculateExternallyCalibratedRxPower(_rawData[A2].ToUInt16(104, true)), 3),
                    LowWarning = this.ConvertTodBm(this.CalculateExternallyCalibratedRxPower(_rawData[A2].ToUInt16(38, true)), 3),
                    LowAlarm = this.ConvertTodBm(this.CalculateExternallyCalibratedRxPower(_rawData[A2].ToUInt16(34, true)), 3)
                };
            }
            private set { }
        }

        public bool AnalogAlarmActive
        {
            get
            {
                // Populated lazily, so the reflection cost is paid once per instance.
                if (_analogTags == null) { this.InitializeAnalogTagList(); }

                // Reading each property builds a fresh AnalogTag from the current raw data. The
                // result is true when at least one tag reports an active alarm, and false when the
                // list is empty.
                return (from p in _analogTags
                        let v = (AnalogTag)p.GetValue(this, null)
                        where v.AlarmActive
                        select p).Count() > 0;
            }
        }

        public bool AnalogWarningActive
        {
            get
            {
                if (_analogTags == null) { this.InitializeAnalogTagList(); }

                return (from p in _analogTags
                        let v = (AnalogTag)p.GetValue(this, null)
                        where v.WarningActive
                        select p).Count() > 0;
            }
        }

        public ReadOnlyCollection<GigabitEthernetPhy> PortStatus
        {
            get
            {

                // PHY register numbers to copy. Each 16-bit register sits at byte offset register
                // × 2 in B2, so register 25 is read from bytes 50-51. Seven registers give the 14
                // bytes copied below.
                int[] registers = new int[] { 1, 2, 3, 10, 15, 17, 25 };

                // Make an array to hold all the data from B2
                byte[] bytes = new byte[(registers.Length * 2)];

                // j walks the packed output buffer and k walks B2, so each register's two bytes
                // keep their stored order.
                int j = 0;
                int k;
                foreach (int i in registers)
                {
                    k = i * 2;
                    bytes[j++] = _rawData[B2][k++];
                    bytes[j++] = _rawData[B2][k];
                }

                // The PHY still only has one effective port...
                // This is the Main port
                // Copy the 14 register bytes into the start
                // of that port's data
                Array.Copy(bytes, 0, _portStatus[0]["Main"], 0, 14);
                return _portStatus.AsReadOnly();
            }
            set {}
        }

        private void InitializeAnalogTagList()
        {
            // Uses the runtime type, so it also finds any AnalogTag properties declared on a
            // subclass.
            _analogTags = this.GetType().GetProperties().Where(p => p.PropertyType == typeof(AnalogTag)).ToList();
        }

        private double CalculateExternallyCalibratedSlope(int startIndex)
        {
            // Reads an unsigned 8.8 fixed-point value: the first byte is the integer part and the
            // second byte is the fraction in 256ths. For example, bytes 1 and 128 give 1.5.
            return (_rawData[A2][startIndex] + (_rawData[A2][startIndex + 1] / (double)256));
        }

        private double CalculateExternallyCalibratedRxPower(ushort adCounts)
        {
            // Five 4-byte floats in A2 bytes 56-75 hold the coefficients, highest power first.
            float c4 = _rawData[A2].ToSingle(56, true);
            float c3 = _rawData[A2].ToSingle(60, true);
            float c2 = _rawData[A2].ToSingle(64, true);
            float c1 = _rawData[A2].ToSingle(68, true);
            float c0 = _rawData[A2].ToSingle(72, true);

            // Evaluates the polynomial in the raw count and then scales it to mW. For example,
            // with c1 = 1, the other coefficients 0 and 5000 counts, the result is 0.5 mW.
            return ((c4 * Math.Pow(adCounts, 4)) + (c3 * Math.Pow(adCounts, 3)) + (c2 * Math.Pow(adCounts, 2)) + (c1 * (double)adCounts) + c0) * 0.0001;
        }

        private double ScaleAnalogValue(double ADCounts, double scaleFactor, double slope, double offset, int numDecimals)
        {
            // Applies the slope and offset to the raw counts before the unit scale factor. For
            // example, 100 counts with slope 2, offset 0 and scale 0.002 gives 0.4.
            return Math.Round(((slope * ADCounts) + offset) * scaleFactor, numDecimals);
        }

        private double ConvertTodBm(double mW, int numDecimals)
        {
            // dBm is 10·log10 of the power in mW, so 0.5 mW gives -3.01 dBm and 1 mW gives 0.
            return Math.Round((10 * Math.Log10(mW)), numDecimals);
        }
    }
}
