/*
 * Holds the settings for one I2C access as hex text: a device address, a start byte index, a
 * mux/address-control field and the data to write. Each string setter raises a property-changed
 * notification. The matching byte or byte-array getter parses the current text through
 * ConvertStringToHexByteArray on every read and falls back to zero when the text does not parse.
 * The base class is set up with a single 20-byte raw buffer named Main, which Clone copies along
 * with the four strings.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Calvero.Model907.Diagnostics.Models
{
    public class DiagCardSystemConfig : FormattedData, ICloneable
    {
        /// <summary>
        /// Key of the only raw buffer this class registers with the base; Clone reads and writes
        /// the buffer through this same key.
        /// </summary>
        const string Main = "Main";

        public const int RawDataLengthMain = 20;

        private string _i2CAddress;
        private string _startByteIndex;
        private string _muxNumAddressCtrl;
        private string _dataToWrite;

        /// <summary>
        /// Passed to the base constructor so it allocates one 20-byte buffer under Main; the
        /// dictionary is static and shared by every instance.
        /// </summary>
        static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>()
        {
            {Main, RawDataLengthMain}
        };

        public DiagCardSystemConfig()
            : base(RawDataConfigs)
        {
        }

        [Category("System Configuration")]
        [Description("The I2C address that needs to be accessed. Bytes[0]")]
        [DisplayName("I2C Address")]
        public string I2CAddress
        {
            get { return _i2CAddress; }
            set
            {
                _i2CAddress = value;
                OnPropertyChanged("I2CAddress");
            }
        }

        [Category("System Configuration")]
        [Description("The I2C address in Hex that needs to be accessed. Bytes[0]")]
        [DisplayName("I2C Address Hex")]
        public byte I2CAddressHex
        {
            // Accepts only text that parses to exactly one byte: "1A" gives 0x1A, while "1A2B"
            // (two bytes), "5" (odd length) or "G1" (not hex) all give 0.
            get
            {
                byte retVal = 0;
                byte[] bArr = ConvertStringToHexByteArray(I2CAddress, false);
                if (bArr != null && bArr.Length == 1)
                {
                    return bArr[0];
                }
                else
                {
                    return retVal;
                }                
            }
            set { }
        }

        [Category("System Configuration")]
        [Description("The Start Byte Index that needs to be accessed. Bytes[1]")]
        [DisplayName("Start Byte Index")]
        public string StartByteIndex
        {
            get { return _startByteIndex; }
            set
            {
                _startByteIndex = value;
                OnPropertyChanged("StartByteIndex");
            }
        }

        [Category("System Configuration")]
        [Description("The Start Byte Index in Hex that needs to be accessed. Bytes[1]")]
        [DisplayName("Start Byte Index (HEX)")]
        public byte StartByteIndexHex
        {
            get
            {
                byte retVal = 0;
                // Same one-byte rule as I2CAddressHex: any text that is not exactly one hex byte
                // reads as 0.
                byte[] bArr = ConvertStringToHexByteArray(StartByteIndex, false);
                if (bArr != null && bArr.Length == 1)
                {
                    return bArr[0];
                }
                else
                {
                    return retVal;
                }
            }
            set { }
        }
        
        [Category("System Configuration")]
        [Description("The Mux Num and Address Ctrl that needs to be accessed. Bytes[1]")]
        [DisplayName("Mux Num and Address Ctrl")]
        public string MuxNumAddressCtrl
        {
            get { return _muxNumAddressCtrl; }
            set
            {
                _muxNumAddressCtrl = value;
                OnPropertyChanged("MuxNumAddressCtrl");
            }
        }

        [Category("System Configuration")]
        [Description("The Mux Num and Address Ctrl Array that needs to be accessed. Bytes[1]")]
        [DisplayName("Mux Num and Address Ctrl Array")]
        public byte[] MuxNumAddressCtrlArray
        {
            get
            {
                byte[] retVal = new byte[1];
                // Parses with the pair check on, so the text must hold an even number of bytes:
                // "01020304" gives four bytes, but "0102FF" (three bytes) fails and the getter
                // returns a single zero byte instead.
                byte[] byteArr = ConvertStringToHexByteArray(MuxNumAddressCtrl, true);
                if (byteArr != null)
                {
                    return byteArr;
                }
                else
                {
                    return retVal;
                }                
            }
            set { }
        }

        [Category("System Configuration")]
        [Description("The Data To Write that needs to be sent")]
        [DisplayName("Data To Write")]
        public string DataToWrite
        {
            get { return _dataToWrite; }
            set
            {
                _dataToWrite = value;
                OnPropertyChanged("DataToWrite");
            }
        }

        [Category("System Configuration")]
        [Description("The Data To Write that needs to be sent")]
        [DisplayName("Data To Write Array")]
        public byte[] DataToWriteArray
        {
            get
            {
                byte[] retVal = new byte[1];
                // No pair check here, so any whole number of hex bytes is accepted; unparsable
                // text yields a one-element array holding 0 rather than null, so callers always
                // get at least one byte.
                byte[] byteArr = ConvertStringToHexByteArray(DataToWrite, false);
                if (byteArr != null)
                {
                    return byteArr;
                }
                else
                {
                    return retVal;
                }
            }
            set { }
        }

        /// <summary>
        /// Parses text two characters at a time into bytes and returns null on any failure instead
        /// of throwing. Example: "0A1b" gives {0x0A, 0x1B}; with verifyPairArray set it also
        /// requires an even byte count, which two is.
        /// </summary>
        public byte[] ConvertStringToHexByteArray(string str, bool verifyPairArray)
        {
            try
            {
                // Empty text and odd-length text both fall through to the final return null.
                if (str != string.Empty)
                {

                    if (str.Length % 2 == 0)
                    {
                        int byteArrLen = str.Length / 2;
                        // The pair check counts bytes, not characters: "AABB" (2 bytes) passes,
                        // "AABBCC" (3 bytes) returns null.
                        if (verifyPairArray)
                        {
                            if (byteArrLen % 2 != 0)
                            {
                                return null;
                            }
                        }
                        byte[] retArr = new byte[byteArrLen];

                        for (int i = 0; i < retArr.Length; i++)
                        {
                            string temp = str.Substring(i * 2, 2);
                            // Each two-character slice is validated before conversion, so a
                            // non-hex slice such as "0G" ends parsing with null rather than a
                            // partial array.
                            if ( OnlyHexInString(temp) )
                            {
                                retArr[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);                          
                            }
                            else
                            {
                                return null;
                            }
                        }

                        return retArr;
                    }
                }

                return null;
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred while attempting to get the MuxNumAddressCtrlArray." + Environment.NewLine + Environment.NewLine + e.ToString());
                return null;
            }
        }

        public bool OnlyHexInString(string str)
        {
            // Anchored at both ends, so the whole slice must be hex digits; a slice with a space
            // or sign, such as " 1" or "-1", does not match.
            return Regex.IsMatch(str, @"\A\b[0-9a-fA-F]+\b\Z");
        }

        /// <summary>
        /// With doDeepCopy set, builds a new instance with its own Main buffer filled from this
        /// one; otherwise MemberwiseClone returns a shallow copy whose reference-type fields point
        /// at the same objects as this instance.
        /// </summary>
        public object Clone(bool doDeepCopy)
        {            
            if (doDeepCopy)
            {
                DiagCardSystemConfig retVal = new DiagCardSystemConfig();
                // The deep copy carries the raw Main buffer and the I2C address, start index,
                // mux and data strings.
                Array.Copy(_rawData[Main], retVal[Main], _rawData[Main].Length);
                retVal._i2CAddress = _i2CAddress;
                retVal._startByteIndex = _startByteIndex;
                retVal._muxNumAddressCtrl = _muxNumAddressCtrl;
                retVal._dataToWrite = _dataToWrite;

                return retVal;
            }
            else
            {
                return MemberwiseClone();
            }
        }

        /// <summary>
        /// The parameterless ICloneable form always deep-copies.
        /// </summary>
        public object Clone()
        {
            return Clone(true);
        }

    }
}
