/*
 * Holds one LED's diagnostic configuration as a seven-byte "Main" record in the base class's raw
 * data and exposes typed views of it for a property grid. Byte 0 is the I2C device address, byte 1
 * the register number, byte 2 a flag byte, bytes 3–4 either a comparison operator or a bit mask,
 * and bytes 5–6 the comparison value. Bit 0 of the flag byte selects which meaning bytes 3–4
 * carry, so the flag must be set before writing the operator or the mask. Cloning copies the
 * identity fields and the raw bytes.
 */
namespace Calvero.Model907.Diagnostics.Models
{
	using Calvero.Utilities;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Xml.Serialization;

	/// <summary>
	/// LED Configuration data.
	/// </summary>
	/// <remarks>
	/// Since some of the data for this configuration uses less than 8 bits,
	///  we need to create a friendly name for each of the things that we would
	///  use in the code-behind
	/// </remarks>
	public class DiagCardLedConfig : FormattedData, ICloneable
	{
		private const string Main = "Main";
		/// <summary>
		/// Passed to the base constructor so the raw data gets one "Main" entry of
		/// RawDataLengthMain (7) bytes, which every indexer below addresses.
		/// </summary>
		private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>()
		{
			{Main, RawDataLengthMain},
		};

		#region Constructors

		/// <summary>
		/// Defaults to LED number 0 named "LED".
		/// </summary>
		public DiagCardLedConfig()
			: this(0, "LED")
		{
		}

		public DiagCardLedConfig(int ledNumber, string ledName)
			: base(RawDataConfigs)
		{
			LedNumber = ledNumber;
			Name = ledName;
		}

		#endregion

		#region Properties

		[Browsable(false)]
		public int LedNumber
		{
			get;
			set;
		}

		[Browsable(false)]
		public string Name
		{
			get;
			set;
		}

		#endregion
		
		#region Configuration

		/// <summary>
		/// Values 0–7 are valid operators. NotDefined (8) is what the getter reports for any stored
		/// value of 8 or more.
		/// </summary>
		public enum LedComparisonOperator : ushort
		{
			GreaterThan = 0,
			GreaterThanEqual,
			Equal,
			LessThanEqual,
			LessThan,
			NotEqual,
			Bounded10pc,
			Bounded3pc,
			NotDefined,
		}

		public const int RawDataLengthMain = 7;

		[Category("LED Configuration")]
		[Description("The I2C Device Address.")]
		[DisplayName("I2C Device Address")]
		public byte I2CAddress
		{
			get
			{
				return this._rawData[Main][0];
			}
			set
			{
				this._rawData[Main][0] = value;
				this.OnPropertyChanged("I2CAddress");
			}
		}

		[Category("LED Configuration")]
		[Description("The I2C Register Number.")]
		[DisplayName("I2C Register Number")]
		public byte I2CRegNum
		{
			get
			{
				return this._rawData[Main][1];
			}
			set
			{
				this._rawData[Main][1] = value;
				this.OnPropertyChanged("I2CRegNum");
			}
		}

		[Category("LED Configuration")]
		[Description("[bit_0]: 0=bit-mask equality test, 1=word-level comparison \n" +
					 "[bit_1]: 0=8-bit register comparison, 1=16-bit register comparison \n" +
					 "[bit_2]: 0=little endian, 1=big endian  (bit2 is only relevant if bit_1 is set).")]
		[DisplayName("Configuration Flags")]
		[XmlIgnore] // don't allow this property to be serialized/deserialized!
		public byte ConfigFlags
		{
			get
			{
				return this._rawData[Main][2];
			}
			set
			{
				this._rawData[Main][2] = value;
				this.OnPropertyChanged("ConfigFlags");
			}
		}

		[Category("LED Configuration")]
		[Description("Indicates that the comparison for this led will be a word-level threshold comparison rather than a bit-mask equality test.")]
		[DisplayName("IsWordLevel")]
		public bool IsWordLevel
		{
			get
			{
				return this.ConfigFlags.BitIsSet(0);
			}
			// The write happens only when the bit actually changes. As a result, ConfigFlags
			// raises its change notification only on a real change, and no notification is raised
			// under the name IsWordLevel itself.
			set
			{
				if (value != this.ConfigFlags.BitIsSet(0))
				{
					if (value)
					{
						this.ConfigFlags = this.ConfigFlags.SetBit(0); // turn flag "on" (bit is set == 1)
					}
					else
					{
						this.ConfigFlags = this.ConfigFlags.ClearBit(0); // turn flag "off" (bit is clear == 0)
					}
				}
			}
		}

		[Category("LED Configuration")]
		[Description("Indicates that the comparison for this led will be 16-bit rather than 8-bit.")]
		[DisplayName("Is16Bit")]
		public bool Is16Bit
		{
			get
			{
				return this.ConfigFlags.BitIsSet(1);
			}
			set
			{
				if (value != this.ConfigFlags.BitIsSet(1))
				{
					if (value)
					{
						this.ConfigFlags = this.ConfigFlags.SetBit(1); // turn flag "on" (bit is set == 1)
					}
					else
					{
						this.ConfigFlags = this.ConfigFlags.ClearBit(1); // turn flag "off" (bit is clear == 0)
					}
				}
			}
		}

		[Category("LED Configuration")]
		[Description("Indicates that the comparison for this led will be Big Endian rather than Little Endian.")]
		[DisplayName("IsBigEndian")]
		public bool IsBigEndian
		{
			get
			{
				return this.ConfigFlags.BitIsSet(2);
			}
			set
			{
				if (value != this.ConfigFlags.BitIsSet(2))
				{
					if (value)
					{
						this.ConfigFlags = this.ConfigFlags.SetBit(2); // turn flag "on" (bit is set == 1)
					}
					else
					{
						this.ConfigFlags = this.ConfigFlags.ClearBit(2); // turn flag "off" (bit is clear == 0)
					}
				}
			}
		}

		[Category("LED Configuration")]
		[Description("Indicates that the led should be turned OFF if the comparison succeeds.")]
		[DisplayName("LedOffIfMatch")]
		public bool LedOffIfMatch
		{
			get
			{
				return this.ConfigFlags.BitIsSet(3);
			}
			set
			{
				if (value != this.ConfigFlags.BitIsSet(3))
				{
					if (value)
					{
						this.ConfigFlags = this.ConfigFlags.SetBit(3); // turn flag "on" (bit is set == 1)
					}
					else
					{
						this.ConfigFlags = this.ConfigFlags.ClearBit(3); // turn flag "off" (bit is clear == 0)
					}
				}
			}
		}

		[Category("LED Configuration")]
		[Description("Only relevant if [Config_Flags:bit_0] is TRUE (word-level comparison). \n" +
					 "GREATER_THAN            0 \n" +
					 "GREATER_THAN_EQUAL      1 \n" +
					 "EQUAL                   2 \n" +
					 "LESS_THAN_EQUAL         3 \n" +
					 "LESS_THAN               4 \n" +
					 "NOT_EQUAL               5")]
		[DisplayName("Comparison Operator")]
		public LedComparisonOperator? ComparisonOperator
		{
			// Returns null when bit 0 is clear, because bytes 3–4 then hold a mask instead.
			get
			{
				if (this.IsWordLevel)
				{
					ushort value = this._rawData[Main].ToUInt16(3, false);
					// Clamps out-of-range stored values: for example, a raw 12 comes back as
					// NotDefined rather than as an undeclared enum value.
					if (value >= (ushort)LedComparisonOperator.NotDefined)
					{
						return LedComparisonOperator.NotDefined;
					}
					return (LedComparisonOperator)value;
				}

				return null;
			}
			set
			{
				// Writes are silently dropped when bit 0 is clear or the value is null, so set
				// IsWordLevel first. The low byte goes to index 3 and the high byte to index 4.
				if (this.IsWordLevel && value.HasValue)
				{
					this._rawData[Main][3] = Convert.ToByte(((ushort)value.Value) & 0xFF);
					this._rawData[Main][4] = Convert.ToByte((((ushort)value.Value) >> 8) & 0xFF);
					this.OnPropertyChanged("ComparisonOperator");
				}
			}
		}

		[Category("LED Configuration")]
		[Description("Only relevant if [Config_Flags:bit_0] is TRUE (word-level comparison). \n" +
					 "GREATER_THAN            0 \n" +
					 "GREATER_THAN_EQUAL      1 \n" +
					 "EQUAL                   2 \n" +
					 "LESS_THAN_EQUAL         3 \n" +
					 "LESS_THAN               4 \n" +
					 "NOT_EQUAL               5")]
		[DisplayName("Comparison Mask")]
		public ushort? ComparisonMask
		{
			// Shares bytes 3–4 with ComparisonOperator but is readable and writable only when bit
			// 0 is clear. Otherwise it yields null or ignores the write.
			get
			{
				if (this.IsWordLevel == false)
				{
					return this._rawData[Main].ToUInt16(3, false);
				}

				return null;
			}
			set
			{
				if (this.IsWordLevel == false && value.HasValue)
				{
					// Stores low byte first: a mask of 0x01F0 puts 0xF0 in byte 3 and 0x01 in byte
					// 4.
					this._rawData[Main][3] = Convert.ToByte(value.Value & 0xFF);
					this._rawData[Main][4] = Convert.ToByte((value.Value >> 8) & 0xFF);
					this.OnPropertyChanged("ComparisonMask");
				}
			}
		}

		[Category("LED Configuration")]
		[Description("If [Config_Flags:bit_0] is TRUE: the bit-mask to compare the register value to. \n" +
					 "If [Config_Flags:bit_0] is FALSE: the word-level threshold to compare the register value to.")]
		[DisplayName("Comparison Value")]
		public ushort ComparisonValue
		{
			get
			{
				return this._rawData[Main].ToUInt16(5, false);
			}
			// Always written regardless of the flags. For example, 0x1234 stores 0x34 in byte 5
			// and 0x12 in byte 6.
			set
			{
				this._rawData[Main][5] = Convert.ToByte(value & 0xFF);
				this._rawData[Main][6] = Convert.ToByte((value >> 8) & 0xFF);
				this.OnPropertyChanged("ComparisonValue");
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Returns the display name, so lists and grids show the LED's name instead of the type
		/// name.
		/// </summary>
		public override string ToString()
		{
			return this.Name;
		}

		public object Clone(bool doDeepCopy)
		{
			if (doDeepCopy)
			{
				// Builds a fresh instance with its own seven-byte buffer, then copies the
				// original's bytes into it, so later edits to either object don't affect the
				// other.
				var clone = new DiagCardLedConfig(LedNumber,Name);

				Array.Copy(_rawData[Main], clone[Main], _rawData[Main].Length);

				return clone;
			}

			//Otherwise perform a shallow copy (default)
			return this.MemberwiseClone();
		}

		public object Clone()
		{
			// The ICloneable entry point always takes the deep path.
			return Clone(true);
		}

		#endregion

	}
}
