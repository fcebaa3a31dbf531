using System;

namespace Calvero.Utilities
{
    /// <summary>
    /// Conversions of raw bytes read from the cards.
    /// </summary>
    public static class ByteExtensions
    {
        /// <summary>
        /// The 16-bit unsigned value at offset; bigEndian = most significant byte first.
        /// </summary>
        public static ushort ToUInt16(this byte[] data, uint offset, bool bigEndian)
        {
            return bigEndian
                ? (ushort)((data[offset] << 8) | data[offset + 1])
                : (ushort)(data[offset] | (data[offset + 1] << 8));
        }
    }
}
