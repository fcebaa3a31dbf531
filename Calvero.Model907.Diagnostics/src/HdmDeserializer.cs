using System;
using System.Collections.Generic;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The control/status block of the HDM card's image receiver (video deserializer): the 22
    /// bytes Fpga907Hdm copies from offset 48 of its table into "Main". Bytes 0-1 port status,
    /// 2-6 odd pixels, 7-11 even pixels, 12-16 Y, Y odd, Y even, chroma-R, chroma-G, 17 the
    /// receiver fault register (usually 0x3F).
    /// </summary>
    [Serializable]
    public class HdmDeserializer : FormattedData
    {
        private const string Main = "Main";
        public const int RawDataLengthMain = 22;
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int> { { Main, RawDataLengthMain } };

        public HdmDeserializer()
            : base(RawDataConfigs)
        { }

        public override string ToString()
        {
            return BitConverter.ToString(_rawData[Main]);
        }
    }
}
