/*
 * Models one ADC channel, holding a raw count, a scale factor and four threshold levels, and
 * derives from them a voltage tag for property-grid display. Each setter stores the new value and
 * raises a change notification only when the value differs. Setting AdcCounts also announces
 * VoltageAdc, which is rebuilt from the current fields on every read. The base class is given a
 * raw-data layout with one "Main" block of RawDataLengthMain bytes.
 */
namespace Calvero.Model907.Diagnostics.Models
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System;

    public class Adc : FormattedData
    {
        /// <summary>
        /// Passes the static layout to the base; static fields are set before any instance
        /// constructor runs, so RawDataConfigs is already filled in here.
        /// </summary>
        public Adc()
            : base(RawDataConfigs)
        { }

        [DisplayName("Name")]
        public string Name { get; set; }

        [DisplayName("ChNumber")]
        public int ChNumber { get; set; }
        
        private const double ADCWarningLevel = 0.08; // V
        
        private const double ADCAlarmLevel = 0.09; // V

        private int _nominalVoltage;
        [DisplayName("Nominal Voltage")]
        public int NominalVoltage
        {
            get { return this._nominalVoltage; }
            set
            {
                // The equality check stops redundant notifications; setting the value it already
                // holds raises nothing. The other setters follow the same pattern.
                if (value != this._nominalVoltage)
                {
                    this._nominalVoltage = value;
                    this.OnPropertyChanged("NominalVoltage");
                }
            }
        }

        private int _adcCounts;
        [DisplayName("ADC Counts")]
        public int AdcCounts
        {
            get { return this._adcCounts; }
            set
            {
                if (value != this._adcCounts)
                {
                    // The field is stored before notifying, so a listener that reads VoltageAdc
                    // during either event sees the new count.
                    this._adcCounts = value;
                    this.OnPropertyChanged("AdcCounts");
                    // VoltageAdc has no stored value and is computed from AdcCounts, so it is
                    // announced here to make bound views read it again.
                    this.OnPropertyChanged("VoltageAdc");
                }
            }
        }

        private double _warningHighLevel;
        [DisplayName("Warning High Level")]
        public double WarningHighLevel
        {
            get { return this._warningHighLevel; }
            set
            {
                if (value != this._warningHighLevel)
                {
                    this._warningHighLevel = value;
                    this.OnPropertyChanged("WarningHighLevel");
                }
            }
        }

        private double _warningLowLevel;
        [DisplayName("Warning Low Level")]
        public double WarningLowLevel
        {
            get { return this._warningLowLevel; }
            set
            {
                if (value != this._warningLowLevel)
                {
                    this._warningLowLevel = value;
                    this.OnPropertyChanged("WarningLowLevel");
                }
            }
        }

        private double _alarmHighLevel;
        [DisplayName("Alarm High Level")]
        public double AlarmHighLevel
        {
            get { return this._alarmHighLevel; }
            set
            {
                if (value != this._alarmHighLevel)
                {
                    this._alarmHighLevel = value;
                    this.OnPropertyChanged("AlarmHighLevel");
                }
            }
        }

        private double _alarmLowLevel;
        [DisplayName("Alarm Low Level")]
        public double AlarmLowLevel
        {
            get { return this._alarmLowLevel; }
            set
            {
                if (value != this._alarmLowLevel)
                {
                    this._alarmLowLevel = value;
                    this.OnPropertyChanged("AlarmLowLevel");
                }
            }
        }

        private double _scaleFactor;
        [DisplayName("Scale Factor")]
        public double ScaleFactor
        {
            get { return this._scaleFactor; }
            set
            {
                if (value != this._scaleFactor)
                {
                    this._scaleFactor = value;
                    this.OnPropertyChanged("ScaleFactor");
                }
            }
        }
        private const string Main = "Main";
        /// <summary>
        /// RawDataLengthMain is a const, so using it here before its declaration is valid and gives
        /// the value 2.
        /// </summary>
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>
                                                    {{Main, RawDataLengthMain}};

        public const int RawDataLengthMain = 2;

        [DisplayName("ADC Voltage (V)")]
        [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
        [Description("The voltage reading from the ADC channel of the card (V). Bytes[0-1]")]
        [Category("A/D Values")]
        public AnalogTag VoltageAdc
        {
            get
            {
                // A new AnalogTag is built on each read. Only Measured comes from the counts; the
                // four limits are copied from the level fields as they stand. Example: AdcCounts
                // 1234 and ScaleFactor 0.001 give Measured 1.234.
                return new AnalogTag("ADC Voltage", "V")
                {
                    HighAlarm = (AlarmHighLevel),
                    HighWarning = (WarningHighLevel),
                    Measured = ScaleAnalogValue(AdcCounts, ScaleFactor, 3),
                    LowWarning = (WarningLowLevel),
                    LowAlarm = (AlarmLowLevel)
                };
            }

            private set { }
        }

        /// <summary>
        /// The int count is widened to double, multiplied by the factor and rounded with
        /// Math.Round's default midpoint-to-even rule to numDecimals places.
        /// </summary>
        private double ScaleAnalogValue(double adCounts, double scaleFactor, int numDecimals)
        {
            return Math.Round((adCounts * scaleFactor), numDecimals); 
        }
    }
    
}
