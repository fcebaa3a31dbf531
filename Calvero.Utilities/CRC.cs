namespace Calvero.Utilities
{
    /// <summary>
    /// Checksums of the frames sent to the cards.
    /// </summary>
    public static class CRC
    {
        /// <summary>
        /// CRC-16/MODBUS (reflected polynomial 0xA001, initial value 0xFFFF) of the first count
        /// bytes of data.
        /// </summary>
        public static ushort CalcCRC16(byte[] data, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x0001) != 0
                        ? (ushort)((crc >> 1) ^ 0xA001)
                        : (ushort)(crc >> 1);
                }
            }
            return crc;
        }
    }
}
