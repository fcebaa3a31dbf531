/*
 * Exposes the 128-byte "M0" EEPROM table as four identification strings for display. Each is
 * decoded from a fixed 16-byte ASCII field and passed through LettersAndDigitsOnly. Getters read
 * the raw table on every call and setters ignore assignments, so values always track the bytes the
 * base class currently holds.
 */
using Calvero.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace Calvero.Model907.Diagnostics.Models
{
    [Serializable]
    [DefaultProperty("SerialNumber")]
    public class Eeprom : FormattedData
    {
        /// <summary>
        /// Table key for the single raw table; EepromFactory fills it using the literal "M0", so
        /// both must stay identical.
        /// </summary>
        private const string M0 = "M0";
        public const int RawDataLengthM0 = 128;
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>()
		{
			{M0, RawDataLengthM0}
		};

        public Eeprom() : base(RawDataConfigs) { }

        #region Serial Identification Properties

        /// <summary>
        /// The simplex serial number
        /// </summary>
        [Category("Serial ID"), Description("EEPROM Serial Number. Table M0, Bytes[0-15]"), DisplayName("Serial Number")]
        public string SerialNumberEeprom
        {
            // Bytes 0–15. The other three fields follow at 16, 32 and 48, so bytes 64–127 are not
            // read by this class.
            get { return Encoding.ASCII.GetString(_rawData[M0], 0, 16).LettersAndDigitsOnly(); }
            set { }
        }

        /// <summary>
        /// The device date code
        /// </summary>
        [Category("Serial ID"), Description("EEPROM Date Code. Table M0, Bytes[16-31]"), DisplayName("Date Code")]
        public string DateCodeEeprom
        {
            get { return Encoding.ASCII.GetString(_rawData[M0], 16, 16).LettersAndDigitsOnly(); }
            set { }
        }

        /// <summary>
        /// The assembly library number
        /// </summary>
        [Category("Serial ID"), Description("EEPROM Assembly Number. Table M0, Bytes[32-47]"), DisplayName("Assembly Number")]
        public string AssemblyNumberEeprom
        {
            get { return Encoding.ASCII.GetString(_rawData[M0], 32, 16).LettersAndDigitsOnly(); }
            set { }
        }

        /// <summary>
        /// The embedded PCB Number
        /// </summary>
        [Category("Serial ID"), Description("EEPROM Pcb Number. Table M0, Bytes[48-63]"), DisplayName("PCB Number")]
        public string PcbNumberEeprom
        {
            get { return Encoding.ASCII.GetString(_rawData[M0], 48, 16).LettersAndDigitsOnly(); }
            set { }
        }

        #endregion
    }
}
