/*
 * Wraps a raw M0 byte array in an Eeprom, returning null for a null array.
 */
namespace Calvero.Model907.Diagnostics.Models
{
    public static class EepromFactory
    {
        public static Eeprom CreateEeprom(byte[] rawDataM0)
        {
            if (rawDataM0 == null) return null;
            return new Eeprom { ["M0"] = rawDataM0 };
        }
    }
}
