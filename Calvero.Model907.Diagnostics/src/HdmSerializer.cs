using System;
using System.Collections.Generic;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The control/status block of the HDM card's image transmitter (video serializer): the 26
    /// bytes Fpga907Hdm copies from offset 16 of its table into "Main". Bytes 0-2 odd, 3-5 even,
    /// 6-8 blanking, 9-11 luma, 12-14 chroma-R, 15-17 chroma-B, 18 the transmitter fault register
    /// (usually 0x3F).
    /// </summary>
    [Serializable]
    public class HdmSerializer : FormattedData
    {
        private const string Main = "Main";
        public const int RawDataLengthMain = 26;
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int> { { Main, RawDataLengthMain } };

        public HdmSerializer()
            : base(RawDataConfigs)
        { }

        public override string ToString()
        {
            return BitConverter.ToString(_rawData[Main]);
        }
    }
}
