using System;
using System.ComponentModel;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// A generic structure to display measured data with high and low alarm levels, high and low warnings levels and
    /// a discription and unit of measure.
    /// </summary>
    public class AnalogTag : IConvertible
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="description">The description of the measured data.</param>
        /// <param name="units">The units of the measured data.</param>
        public AnalogTag(string description, string units)
        {
            // The description and units are kept for callers; both are hidden from the property
            // grid.
            Description = description;
            Units = units;
        }

        /// <summary>
        /// Constructor without an explicit unit of measure.
        /// </summary>
        /// <param name="description">The description of the measured data.</param>
        public AnalogTag(string description) : this(description, String.Empty)
        {
        }

        /// <summary>
        /// Constructor without explicit units of measure or an description.
        /// </summary>
        public AnalogTag() : this("AnalogTag")
        {
        }

        /// <summary>
        /// The description of the AnalogTag.
        /// </summary>
        [Browsable(false)]
        public string Description { get; set; }

        /// <summary>
        /// The units of measure of the AnalogTag
        /// </summary>
        [Browsable(false)]
        public string Units { get; set; }

        /// <summary>
        /// The high alarm level of the AnalogTag
        /// </summary>
        [DisplayName("High Alarm")]
        public double HighAlarm { get; set; }

        /// <summary>
        /// The high warning level of the AnalogTag
        /// </summary>
        [DisplayName("High Warning")]
        public double HighWarning { get; set; }

        /// <summary>
        /// The actual measured value of the AnalogTag.
        /// </summary>
        [Browsable(false)]
        public double Measured { get; set; }

        /// <summary>
        /// The low warning level of the AnalogTag
        /// </summary>
        [DisplayName("Low Warning")] 
        public double LowWarning { get; set; }

        /// <summary>
        /// The low alarm level of the AnalogTag
        /// </summary>
        [DisplayName("Low Alarm")] 
        public double LowAlarm { get; set; }

        /// <summary>
        /// Is the AnalogTag in range? (Is its value within warning levels.)
        /// </summary>
        [DisplayName("In Range")] 
        public bool InRange { get { return Measured <= HighWarning && Measured >= LowWarning; } }

        /// <summary>
        /// Is the AnalogTag alarming?
        /// </summary>
        [DisplayName("Alarm Active")]
        public bool AlarmActive { get { return Measured >= HighAlarm || Measured <= LowAlarm; } }

        /// <summary>
        /// Is the AnalogTag warning (but no alarming?)
        /// </summary>
        [DisplayName("Warning Active")]
        public bool WarningActive { get { return Measured >= HighWarning || Measured <= LowWarning; } }

        /// <summary>
        /// Shows only the measured value in the grid, with no units attached.
        /// </summary>
        public override string ToString()
        {
            return Measured.ToString();
        }


        /// <summary>
        /// Reports Object because the tag wraps a double rather than being a primitive type.
        /// </summary>
        public TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        public bool ToBoolean(IFormatProvider provider)
        {
            // Only an exact 0 gives false; any other value, including tiny values and NaN, gives
            // true.
            if (Measured == 0)
            {
                return false;
            }
            return true;
        }

        public byte ToByte(IFormatProvider provider)
        {
            // Convert rounds to the nearest integer, with halves going to even (2.5 -> 2), and
            // throws OverflowException outside 0..255.
            return Convert.ToByte(Measured);
        }

        public char ToChar(IFormatProvider provider)
        {
            // Convert.ToChar has no conversion from double and throws InvalidCastException.
            return Convert.ToChar(Measured);
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            // Convert.ToDateTime has no conversion from double and throws InvalidCastException.
            return Convert.ToDateTime(Measured);
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(Measured);
        }

        public double ToDouble(IFormatProvider provider)
        {
            return Measured;
        }

        public short ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(Measured);
        }

        public int ToInt32(IFormatProvider provider)
        {
            // Rounds half to even, e.g. 3.5 -> 4 and 4.5 -> 4; values outside the Int32 range
            // throw OverflowException.
            return Convert.ToInt32(Measured);
        }

        public long ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(Measured);
        }

        public sbyte ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(Measured);
        }

        public float ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(Measured);
        }

        /// <summary>
        /// The provider is not used, so the output follows the current culture, exactly as
        /// ToString() does.
        /// </summary>
        public string ToString(IFormatProvider provider)
        {
            return Measured.ToString();
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            // The provider is not passed on; ChangeType applies the same rounding and exceptions
            // as the methods above.
            return Convert.ChangeType(Measured, conversionType);
        }

        public ushort ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16(Measured);
        }

        public uint ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(Measured);
        }

        /// <summary>
        /// Negative measured values throw OverflowException for all unsigned targets.
        /// </summary>
        public ulong ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(Measured);
        }
    }
}
