/*
 * Wraps one analog measurement with four threshold levels and derives in-range, warning and alarm
 * states by comparing Measured against them. It also lets the reading be passed to Convert as a
 * number through IConvertible. Description, Units and Measured are hidden from property grids,
 * while the thresholds and derived flags appear there under the display names given.
 */
using System;
using System.ComponentModel;

namespace Calvero.Model906.Diagnostics.Models
{
    public class AnalogTag : IConvertible
    {
        public AnalogTag(string description, string units)
        {
            Description = description;
            Units = units;
        }
        /// <summary>
        /// Chains with empty units; the parameterless constructor below chains here with the
        /// description "AnalogTag".
        /// </summary>
        public AnalogTag(string description) : this(description, String.Empty)
        {
        }
        public AnalogTag(): this("AnalogTag")
        {
        }

        [Browsable(false)]
        public string Description { get; set; }

        [Browsable(false)]
        public string Units { get; set; }

        [DisplayName("High Alarm")]
        public double HighAlarm { get; set; }

        [DisplayName("High Warning")]
        public double HighWarning { get; set; }

        [Browsable(false)]
        public double Measured { get; set; }

        [DisplayName("Low Warning")]
        public double LowWarning { get; set; }

        [DisplayName("Low Alarm")]
        public double LowAlarm { get; set; }

        [DisplayName("In Range")]
        public bool InRange
        {
            // Both warning bounds count as inside; e.g. LowWarning 2, HighWarning 10 and Measured
            // 12 gives false.
            get { return Measured <= HighWarning && Measured >= LowWarning; }
        }

        [DisplayName("Alarm Active")]
        public bool AlarmActive
        {
            // Bounds are inclusive: with HighAlarm 15, a Measured of 15 raises the alarm while 12
            // does not.
            get { return Measured >= HighAlarm || Measured <= LowAlarm; }
        }

        [DisplayName("Warning Active")]
        public bool WarningActive
        {
            // With HighWarning 10, HighAlarm 15 and Measured 12, this is true while AlarmActive
            // stays false.
            get { return Measured >= HighWarning || Measured <= LowWarning; }
        }
        
        public override string ToString()
        {
            return Measured.ToString();
        }

        #region Implementation of IConvertible

        public TypeCode GetTypeCode()
        {
            // Reports Object because the tag is not itself a primitive; its conversions go through
            // the methods below.
            return TypeCode.Object;
        }

        public bool ToBoolean(IFormatProvider provider)
        {
            // Only an exact zero gives false, so NaN and any nonzero reading give true.
            if (Measured == 0.0)
                return false;
            return true;
        }

        public byte ToByte(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        public char ToChar(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            // Convert.ToDecimal throws OverflowException for NaN, infinity or a reading beyond
            // decimal's range.
            return Convert.ToDecimal(Measured);
        }

        public double ToDouble(IFormatProvider provider)
        {
            return Measured;
        }

        public short ToInt16(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        public int ToInt32(IFormatProvider provider)
        {
            // Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5 gives 2 and
            // 3.5 gives 4; a reading outside the int range throws OverflowException.
            return Convert.ToInt32(Measured);
        }

        public long ToInt64(IFormatProvider provider)
        {
            // Uses the same rounding as ToInt32, over the 64-bit range.
            return Convert.ToInt64(Measured);
        }

        public sbyte ToSByte(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        public float ToSingle(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        public string ToString(IFormatProvider provider)
        {
            // Formats Measured as the parameterless ToString does, with the current culture.
            return Measured.ToString();
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            // Converts the double reading rather than the tag, so the target type must be
            // reachable from double through Convert.ChangeType.
            return Convert.ChangeType(Measured, conversionType);
        }

        public ushort ToUInt16(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        public uint ToUInt32(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        public ulong ToUInt64(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
