using System;

namespace Calvero.Utilities
{
    /// <summary>
    /// Bit tests and conversions of raw bytes read from the cards.
    /// </summary>
    public static class ByteExtensions
    {
        public static bool BitIsSet(this byte value, int bit) { return (value & (1 << bit)) != 0; }
        public static bool BitIsSet(this ushort value, int bit) { return (value & (1 << bit)) != 0; }

        /// <summary>Returns the value with the bit set; the value itself is not changed.</summary>
        public static byte SetBit(this byte value, int bit) { return (byte)(value | (1 << bit)); }
        public static ushort SetBit(this ushort value, int bit) { return (ushort)(value | (1 << bit)); }

        /// <summary>Returns the value with the bit cleared; the value itself is not changed.</summary>
        public static byte ClearBit(this byte value, int bit) { return (byte)(value & ~(1 << bit)); }
        public static ushort ClearBit(this ushort value, int bit) { return (ushort)(value & ~(1 << bit)); }

        /// <summary>
        /// The 16-bit unsigned value at offset; bigEndian = most significant byte first.
        /// </summary>
        public static ushort ToUInt16(this byte[] data, uint offset, bool bigEndian)
        {
            return bigEndian
                ? (ushort)((data[offset] << 8) | data[offset + 1])
                : (ushort)(data[offset] | (data[offset + 1] << 8));
        }

        /// <summary>Big-endian, as the SFF fields are stored.</summary>
        public static ushort ToUInt16(this byte[] data, uint offset) { return data.ToUInt16(offset, true); }

        public static short ToInt16(this byte[] data, uint offset, bool bigEndian) { return (short)data.ToUInt16(offset, bigEndian); }
        public static short ToInt16(this byte[] data, uint offset) { return data.ToInt16(offset, true); }

        public static uint ToUInt32(this byte[] data, uint offset, bool bigEndian)
        {
            return bigEndian
                ? ((uint)data.ToUInt16(offset, true) << 16) | data.ToUInt16(offset + 2, true)
                : ((uint)data.ToUInt16(offset + 2, false) << 16) | data.ToUInt16(offset, false);
        }

        /// <summary>The IEEE 754 single at offset.</summary>
        public static float ToSingle(this byte[] data, uint offset, bool bigEndian)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(data.ToUInt32(offset, bigEndian)), 0);
        }

        public static float ToSingle(this byte[] data, uint offset) { return data.ToSingle(offset, true); }
    }
}
