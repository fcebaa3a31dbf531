/*
 * Decodes a 128-byte raw block describing a media converter into text fields and an ID. Each text
 * field is a 16-byte ASCII slice of the "Main" block, at offset 0, 16, 32 or 48, passed through
 * LettersAndDigitsOnly. The ID comes from the assembly number parsed as an integer. The setters
 * are empty, so every value reflects the current raw data only.
 */
namespace Calvero.Model907.Diagnostics.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Text;
    using Calvero.Utilities;

    [Serializable]
    public class MediaConverterSfpMsa : FormattedData, IMediaConverter
    {
        private const string Main = "Main";
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>
                                                    {{Main, RawDataLengthMain}};
       
        public MediaConverterSfpMsa()
            : base(RawDataConfigs)
        { }

        public const int RawDataLengthMain = 128;

        [DisplayName("ID")]
        public MediaConverterId Id 
        {
            get
            {
                // Integer division drops the last two digits: assembly number 12345 gives 123. If
                // the enum has no member with that value, the result is Unknown.
                int num = this.AssemblyNumberInt;
                num /= 100;
                if (Enum.IsDefined(typeof(MediaConverterId), num))
                {
                    return (MediaConverterId)num;
                }
                return MediaConverterId.Unknown;

            }
            set { }
        }

        public string SerialNumber 
        { 
            get
            {
                return Encoding.ASCII.GetString(_rawData[Main], 0, 16).LettersAndDigitsOnly();
            } 
            set { }
        }

        public string DateCode 
        { 
            get
            {
                return Encoding.ASCII.GetString(_rawData[Main], 16, 16).LettersAndDigitsOnly();
            } 
            set { }
        }
    
        public string AssemblyNumber
        {
            get
            {
                return Encoding.ASCII.GetString(_rawData[Main], 32, 16).LettersAndDigitsOnly();
            }
            set { }
        }

        public int AssemblyNumberInt
        {
            get
            {
                int result;
                // If parsing fails, a message goes to the console and 0 is returned. Id then
                // becomes 0 / 100 = 0, which maps to Unknown unless the enum defines 0.
                if( int.TryParse(AssemblyNumber, out result))
                {
                    return result;
                }
                Console.WriteLine("{0} String could not be parsed.", AssemblyNumber);
                return 0;
            }
            set { }

        }

        public string PcbNumber 
        {
            get
            {
                return Encoding.ASCII.GetString(_rawData[Main], 48, 16).LettersAndDigitsOnly();
            }
            set { }
        }
        public Func<byte, byte[], bool> WriteData { get; set; }
    }
}
