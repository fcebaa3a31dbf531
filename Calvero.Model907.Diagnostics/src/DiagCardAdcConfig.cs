/*
 * Decodes an 8-byte block of diagnostics-card A/D counts into voltage tags for the 1.2 V, 3.3 V,
 * backplane 3.3 V, 2.5 V and 5 V rails. The base class is given one buffer named Main, and every
 * rail getter reads a 16-bit count from it, scales it with ScaleAnalogValue and wraps it in a new
 * AnalogTag with fixed warning and alarm limits. Nothing is cached, so each read reflects the
 * bytes currently in the buffer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Text;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    public class DiagCardAdcConfig : FormattedData, ICloneable
    {
        private const string Main = "Main";
        /// <summary>
        /// Four two-byte readings fill the buffer, at offsets 0, 2, 4 and 6.
        /// </summary>
        public const int RawDataLengthMain = 8;

        /// <summary>
        /// These fractions match the literal limits below: warning at nominal ±10%, alarm at ±20%,
        /// e.g. 1.2 V gives 1.32/1.08 and 1.44/0.96.
        /// </summary>
        private const double ADCWarningLevel = 0.10;
        private const double ADCAlarmLevel = 0.20;

        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>
        {
            {Main, RawDataLengthMain}
        };


        public DiagCardAdcConfig() : base(RawDataConfigs)
        {
        }


        [Category("A/D Values")]
        [Description("The voltage reading from the 1.2VDC rail on the diagnostics card (V). Bytes[0-1]")]
        [DisplayName("Voltage 1.2V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage12
        {
            // Scale is 3.0 V over 0x400 (1024) counts, so 512 counts gives 1.50 V. A new tag is
            // built on every read, so a tag kept by a caller does not follow later buffer changes.
            get
            {
                return new AnalogTag("1.2V Rail", "V")
                {
                    HighAlarm = 1.44,
                    HighWarning = 1.3199999999999998,
                    Measured = ScaleAnalogValue(_rawData[Main].ToUInt16(0, true), 3.0/0x400, 2),
                    LowWarning = 1.08,
                    LowAlarm = 0.96
                };
            }
            // Assignments are discarded; the value comes only from the buffer.
            private set { }
        }


        [Category("A/D Values")]
        [Description("The current reading from the 3.3VDC rail on the diagnostics card (V). Bytes[2-3]")]
        [DisplayName("voltage 3.3V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage33
        {
            // With a 6.0 V full scale, 563 counts gives 563 × 6 / 1024 ≈ 3.2988, rounded to 3.30
            // V.
            get
            {
                return new AnalogTag("3.3V Rail", "V")
                {
                    HighAlarm = 3.96,
                    HighWarning = 3.63,
                    Measured = ScaleAnalogValue(_rawData[Main].ToUInt16(2, true), 6.0/0x400, 2),
                    LowWarning = 2.9699999999999998,
                    LowAlarm = 2.6399999999999997
                };
            }
            private set { }
        }

        [Category("A/D Values")]
        [Description("The voltage reading from the Backplane 3.3VDC rail on the diagnostics card (V). Bytes[4-5]")]
        [DisplayName("Voltage Backplane 3.3V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage33Backplane
        {
            get
            {
                // Decodes bytes 4-5, the same bytes and scale as Voltage25; only the label and
                // limits differ.
                return new AnalogTag("Backplane 3.3V Rail", "V")
                {
                    HighAlarm = 3.96,
                    HighWarning = 3.63,
                    Measured = ScaleAnalogValue(_rawData[Main].ToUInt16(4, true), 6.0/0x400, 2),
                    LowWarning = 2.9699999999999998,
                    LowAlarm = 2.6399999999999997
                };
            }
            private set { }
        }

        [Category("A/D Values")]
        [Description("The voltage reading from the 2.5DC rail on the TalsaRix Custom 907+ with integrated diagnostics card (V). Bytes[4-5]")]
        [DisplayName("Voltage 2.5V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage25
        {
            get
            {
                return new AnalogTag("2.5V Rail", "V")
                {
                    HighAlarm = 3,
                    HighWarning = 2.75,
                    Measured = ScaleAnalogValue(_rawData[Main].ToUInt16(4, true), 6.0/0x400, 2),
                    LowWarning = 2.25,
                    LowAlarm = 2
                };
            }
            private set { }
        }



        [Category("A/D Values")]
        [Description("The voltage reading from the 5VDC rail on the diagnostics card (V). Bytes[6-7]")]
        [DisplayName("Voltage 5V Rail (V)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AnalogTag Voltage5
        {
            get   
            {
                // Scale is 9.0 V over 1024 counts: 569 counts gives 5121 / 1024 ≈ 5.001, rounded
                // to 5.0 V.
                return new AnalogTag("5V Rail", "V")
                {
                    HighAlarm = 6,
                    HighWarning = 5.5,
                    Measured = ScaleAnalogValue(_rawData[Main].ToUInt16(6, true), 9.0/0x400, 2),
                    LowWarning = 4.5,
                    LowAlarm = 4
                };
            }
            private set { }
        }

        /// <summary>
        /// Math.Round with a digit count rounds midpoints to the even digit by default.
        /// </summary>
        private double ScaleAnalogValue(double adCounts, double scaleFactor, int numDecimals)
        {
            return Math.Round(adCounts*scaleFactor, numDecimals);
        }

        /// <summary>
        /// Lists the 5 V, 3.3 V, backplane 3.3 V and 1.2 V tags in that order; Voltage25 is not
        /// included.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("5V: [");
            sb.Append(Voltage5.ToString());
            sb.Append("], 3.3V: [");
            sb.Append(Voltage33.ToString());
            sb.Append("], 3.3V Backplane: [");
            sb.Append(Voltage33Backplane.ToString());
            sb.Append("], 1.2V: [");
            sb.Append(Voltage12.ToString());
            sb.Append("]");
            return sb.ToString();
        }

        /// <summary>
        /// The deep path copies this Main buffer's bytes into the new instance's Main buffer, so
        /// the two then change independently. MemberwiseClone copies field references, so a shallow
        /// copy reads the same raw data as the original.
        /// </summary>
        public object Clone(bool doDeepCopy)
        {
            if (doDeepCopy)
            {
                var copy = new DiagCardAdcConfig();
                Array.Copy(_rawData[Main], copy[Main], _rawData[Main].Length);
                return copy;
            }
             return MemberwiseClone();
        }

        /// <summary>
        /// The ICloneable entry point always takes the deep-copy path.
        /// </summary>
        public object Clone()
        {
            return Clone(true);
        }

    }
}
