/*
 * Decodes an SFP module's two 256-byte pages: A0 for serial identification and A2 for analog
 * diagnostics. Serial ID properties read ASCII and integer fields from A0. Each analog property
 * builds a fresh AnalogTag from A2 on every read, using the InternallyCalibrated bit to choose
 * between raw counts and calibration constants stored in A2. AnalogAlarmActive and
 * AnalogWarningActive find the AnalogTag properties once by reflection, then evaluate every getter
 * to see whether any tag reports an alarm or warning. Setters discard values, so everything tracks
 * the current raw bytes.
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
    [Serializable()]
    [DefaultProperty("RxPwr")]
    public class Sfp : FormattedData
    {
        /// <summary>
        /// Both pages are needed even for diagnostics: analog getters take their values from A2 but
        /// check the calibration bit in A0.
        /// </summary>
        private const string A0 = "A0";
        private const string A2 = "A2";
        public const int RawDataLengthA0 = 256;
        public const int RawDataLengthA2 = 256;

        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>()
		{
			{A0, RawDataLengthA0},
			{A2, RawDataLengthA2}
		};

        /// <summary>
        /// Built on first use by InitializeAnalogTagList and reused afterwards.
        /// </summary>
        private List<PropertyInfo> _analogTags;

        #region Constructors
        public Sfp() : base(RawDataConfigs) { }

        #endregion

        #region Serial ID Properties

        /// <summary>
        /// SFP Vendor Name
        /// </summary>
        [Category("Serial ID"), Description("SFP Vendor Name. Table A0, Bytes[20-35]"), DisplayName("Vendor Name")]
        public string VendorName
        {
            // Vendor strings are returned as raw ASCII with no filtering, so any padding bytes in
            // the field remain in the string.
            get { return Encoding.ASCII.GetString(_rawData[A0], 20, 16); }
            set { }
        }

        /// <summary>
        /// SFP Vendor Part Number
        /// </summary>
        [Category("Serial ID"), Description("SFP Vendor Part Number. Table A0h, Bytes[40-55]"), DisplayName("Vendor Part Number")]
        public string VendorPN
        {
            get { return Encoding.ASCII.GetString(_rawData[A0], 40, 16); }
            set { }
        }

        /// <summary>
        /// The laser wavelength (nm) of the SFP module
        /// </summary>
        [Category("Serial ID"), Description("Nominal Laser Wavelength (nm). Table A0h, Bytes[60-61]"), DisplayName("Wavelength (nm)")]
        public UInt16 Wavelength
        {
            get { return _rawData[A0].ToUInt16(60, true); }
            set { }
        }

        /// <summary>
        /// SFP Vendor Serial Number
        /// </summary>
        [Category("Serial ID"), Description("Vendor Serial Number. Table A0h, Bytes[68-83]"), DisplayName("Serial Number")]
        public string VendorSN
        {
            get { return Encoding.ASCII.GetString(_rawData[A0], 68, 16); }
            set { }
        }

        /// <summary>
        /// Vendor's manufacturing date code
        /// </summary>
        [Category("Serial ID"), Description("Vendor's manufacturing date code. Table A0h, Bytes[84-91]"), DisplayName("Date Code")]
        public string DateCode
        {
            // This field is 8 bytes wide, half the width of the other text fields.
            get { return Encoding.ASCII.GetString(_rawData[A0], 84, 8); }
            set { }
        }

        #endregion Serial ID Properties

        #region General SFP Status

        /// <summary>
        /// Indicates whether the SFP is reporting internally calibrated (true) or
        /// externally calibrated (false) analog values
        /// </summary>
        [Category("General Control/Status Bits"), Description("Indicates that the SFP reports calibrated diagnostic values as opposed to A/D counts. Table A0h, Byte[92:5]"), DisplayName("Internally Calibrated")]
        public bool InternallyCalibrated
        {
            // Bit 5 of A0 byte 92. Every analog getter re-reads it, so the calibration path is
            // chosen on each call.
            get { return _rawData[A0][92].BitIsSet(5); }
            set { }
        }

        #endregion

        #region A/D Values and Alarms/Warnings
        /// <summary>
        /// Temperature
        /// </summary>
        [Category("A/D Values"), Description("Internally measured module temperature (°C). Bytes[96-97]"), DisplayName("Temperature (°C)"), TypeConverterAttribute(typeof(ExpandableObjectConverter))]
        public AnalogTag Temperature
        {
            get
            {
                // With internal calibration, slope 1 and offset 0 leave counts unchanged.
                // Otherwise the slope comes from A2 bytes 84–85 and the offset from 86–87. For
                // example, internally calibrated raw 6400 gives 6400 / 256 = 25.0 °C.
                var slope = InternallyCalibrated ? 1 : CalculateExternallyCalibratedSlope(84);
                var offset = InternallyCalibrated ? 0 : _rawData[A2].ToInt16(86, true);
                // Thresholds at A2 0–7 (high alarm, low alarm, high warning, low warning) and the
                // measurement at 96 share one scaling. They are read as signed values, so raw
                // -2560 gives -10.0 °C.
                return new AnalogTag("Temperature", "°C")
                {
                    HighAlarm = ScaleAnalogValue(_rawData[A2].ToInt16(0, true), (double)1 / 256, slope, offset, 3),
                    HighWarning = ScaleAnalogValue(_rawData[A2].ToInt16(4, true), (double)1 / 256, slope, offset, 3),
                    Measured = ScaleAnalogValue(_rawData[A2].ToInt16(96, true), (double)1 / 256, slope, offset, 3),
                    LowWarning = ScaleAnalogValue(_rawData[A2].ToInt16(6, true), (double)1 / 256, slope, offset, 3),
                    LowAlarm = ScaleAnalogValue(_rawData[A2].ToInt16(2, true), (double)1 / 256, slope, offset, 3)
                };
            }

            private set { }
        }

        /// <summary>
        /// Voltage
        /// </summary>
        [Category("A/D Values"), Description("Internally measured tranceiver supply voltage (V). Bytes[98-99]"), DisplayName("Voltage (V)"), TypeConverterAttribute(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage
        {
            get
            {
                // Voltage counts are unsigned steps of 1/10000 V, e.g. raw 33000 gives 3.3 V.
                // External slope and offset come from A2 88–91.
                var slope = InternallyCalibrated ? 1 : CalculateExternallyCalibratedSlope(88);
                var offset = InternallyCalibrated ? 0 : _rawData[A2].ToInt16(90, true);
                return new AnalogTag("Voltage", "V")
                {
                    HighAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(8, true), (double)1 / 10000, slope, offset, 3),
                    HighWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(12, true), (double)1 / 10000, slope, offset, 3),
                    Measured = ScaleAnalogValue(_rawData[A2].ToUInt16(98, true), (double)1 / 10000, slope, offset, 3),
                    LowWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(14, true), (double)1 / 10000, slope, offset, 3),
                    LowAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(10, true), (double)1 / 10000, slope, offset, 3)
                };
            }

            private set { }
        }

        /// <summary>
        /// Tx Bias Current
        /// </summary>
        [Category("A/D Values"), Description("Internally measured Transmit Bias Current (mA). Bytes[100-101]"), DisplayName("Tx Bias Current (mA)"), TypeConverterAttribute(typeof(ExpandableObjectConverter))]
        public AnalogTag TxBias
        {
            get
            {
                // Bias counts are 0.002 mA each, e.g. raw 3000 gives 6.0 mA. External slope and
                // offset come from A2 76–79.
                var slope = InternallyCalibrated ? 1 : CalculateExternallyCalibratedSlope(76);
                var offset = InternallyCalibrated ? 0 : _rawData[A2].ToInt16(78, true);
                return new AnalogTag("Tx Bias", "mA")
                {
                    HighAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(16, true), (double)2 / 1000, slope, offset, 3),
                    HighWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(20, true), (double)2 / 1000, slope, offset, 3),
                    Measured = ScaleAnalogValue(_rawData[A2].ToUInt16(100, true), (double)2 / 1000, slope, offset, 3),
                    LowWarning = ScaleAnalogValue(_rawData[A2].ToUInt16(22, true), (double)2 / 1000, slope, offset, 3),
                    LowAlarm = ScaleAnalogValue(_rawData[A2].ToUInt16(18, true), (double)2 / 1000, slope, offset, 3)
                };
            }

            private set { }
        }

        /// <summary>
        /// Tx Output Power
        /// </summary>
        [Category("A/D Values"), Description("Internally measured Transmit Output Power (dBm). Bytes[102-103]"), DisplayName("Tx Output Power (dBm)"), TypeConverterAttribute(typeof(ExpandableObjectConverter))]
        public AnalogTag TxPwr
        {
            get
            {
                // Power counts are 0.0001 mW each and are then converted to dBm. For example, raw
                // 5000 gives 0.5 mW, and 10·log10(0.5) = -3.010 dBm. Rounding to 9 places before
                // the log keeps a single count (0.0001 mW) from rounding to zero. A true zero
                // reading still yields negative infinity from Math.Log10.
                var slope = InternallyCalibrated ? 1 : CalculateExternallyCalibratedSlope(80);
                var offset = InternallyCalibrated ? 0 : _rawData[A2].ToInt16(82, true);
                return new AnalogTag("Tx Power", "dBm")
                {
                    HighAlarm = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(24, true), (double)1 / 10000, slope, offset, 9), 3),
                    HighWarning = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(28, true), (double)1 / 10000, slope, offset, 9), 3),
                    Measured = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(102, true), (double)1 / 10000, slope, offset, 9), 3),
                    LowWarning = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(30, true), (double)1 / 10000, slope, offset, 9), 3),
                    LowAlarm = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(26, true), (double)1 / 10000, slope, offset, 9), 3)
                };
            }

            private set { }
        }

        /// <summary>
        /// Rx Input Power
        /// </summary>
        [Category("A/D Values"), Description("Internally measured Receive Input Power (dBm). Bytes[104-105]"), DisplayName("Rx Input Power (dBm)"), TypeConverterAttribute(typeof(ExpandableObjectConverter))]
        public AnalogTag RxPwr
        {
            get
            {
                // Rx power is the only analog value whose external calibration uses a polynomial
                // instead of a slope and offset.
                if (InternallyCalibrated)
                {
                    var slope = 1;
                    var offset = 0;
                    return new AnalogTag("Rx Power", "dBm")
                    {
                        HighAlarm = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(32, true), (double)1/10000, slope, offset, 9), 3),
                        HighWarning = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(36, true), (double)1/10000, slope, offset, 9), 3),
                        Measured = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(104, true), (double)1/10000, slope, offset, 9), 3),
                        LowWarning = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(38, true), (double)1/10000, slope, offset, 9), 3),
                        LowAlarm = ConvertTodBm(ScaleAnalogValue(_rawData[A2].ToUInt16(34, true), (double)1/10000, slope, offset, 9), 3)
                    };
                }
                else
                {
                    // Each raw count goes through the A2 polynomial, which already returns mW,
                    // before conversion to dBm.
                    return new AnalogTag("Rx Power", "dBm")
                    {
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
        /// Indicates if SFP module Analog Warning alarm is set
        /// </summary>
        public bool AnalogAlarmActive
        {
            get
            {
                // Reflection runs only on the first query; later calls reuse the cached list.
                if (_analogTags == null) InitializeAnalogTagList();

                // Every listed getter runs and recomputes its AnalogTag from the current bytes.
                // The result is true if at least one tag reports AlarmActive.
                return (_analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).AlarmActive)).Count() > 0;
            }
        }

        /// <summary>
        /// Indicates if SFP module Analog Warning warning is set
        /// </summary>
        public bool AnalogWarningActive
        {
            get
            {
                if (_analogTags == null) InitializeAnalogTagList();

                return (_analogTags.Where(p => ((AnalogTag)p.GetValue(this, null)).WarningActive)).Count() > 0;
            }
        }

        /// <summary>
        /// Populates the list of AnalogTag properties, if it hasn't already been populated
        /// </summary>
        private void InitializeAnalogTagList()
        {
            // GetType() returns the runtime type, so AnalogTag properties declared by a subclass
            // are included. In this class the matches are Temperature, Voltage, TxBias, TxPwr and
            // RxPwr.
            _analogTags =
                (from p in GetType().GetProperties()
                 where p.PropertyType == typeof(AnalogTag)
                 select p).ToList();
        }

        /// <summary>
        /// The slope is unsigned fixed point: the first byte is the whole part and the second byte
        /// is 256ths. For example, bytes 1 and 128 give 1 + 128/256 = 1.5.
        /// </summary>
        private double CalculateExternallyCalibratedSlope(int startIndex)
        {
            return (double)_rawData[A2][startIndex] + ((double)_rawData[A2][startIndex + 1] / 256);
        }

        private double CalculateExternallyCalibratedRxPower(UInt16 adCounts)
        {
            // Five single-precision coefficients, 4 bytes each, at A2 offsets 56–75.
            var rxPwrCoeff0 = _rawData[A2].ToSingle(56, true);
            var rxPwrCoeff1 = _rawData[A2].ToSingle(60, true);
            var rxPwrCoeff2 = _rawData[A2].ToSingle(64, true);
            var rxPwrCoeff3 = _rawData[A2].ToSingle(68, true);
            var rxPwrCoeff4 = _rawData[A2].ToSingle(72, true);
            // The coefficient at 56 multiplies counts^4, 60 multiplies counts^3, 64 multiplies
            // counts^2, 68 multiplies counts, and 72 is the constant. The sum is scaled by 0.0001
            // to mW. For example, if every coefficient is zero except 1.0 at 68, then 5000 counts
            // gives 0.5 mW.
            return (((rxPwrCoeff0 * System.Math.Pow(adCounts, 4)) + (rxPwrCoeff1 * System.Math.Pow(adCounts, 3)) + (rxPwrCoeff2 * System.Math.Pow(adCounts, 2)) + ((double)rxPwrCoeff3 * adCounts) + rxPwrCoeff4) * 0.0001);
        }

        private double ScaleAnalogValue(double ADCounts, double scaleFactor, double slope, double offset, int numDecimals)
        {
            // Slope and offset act on raw counts before the unit scale factor, and the result is
            // then rounded. For example, slope 1.5, offset 100, counts 1000 and scale 0.002 give
            // (1500 + 100) × 0.002 = 3.2.
            return System.Math.Round((((slope * ADCounts) + offset) * scaleFactor), numDecimals);
        }

        private double ConvertTodBm(double mW, int numDecimals)
        {
            // Input is in mW: 1 mW gives 0 dBm and 0.5 mW gives about -3.010 dBm. A negative input
            // gives NaN from Math.Log10.
            return System.Math.Round(10 * System.Math.Log10(mW), numDecimals);
        }
        #endregion A/D Values and Alarms/Warnings
    }
}
