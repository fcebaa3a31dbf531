using System.ComponentModel;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Media converter cards, keyed by the assembly number in their EEPROM with its two-digit
    /// suffix dropped (90712 gives 907). MediaConverterFactory builds the class named by the
    /// member's MediaConverterType attribute.
    /// </summary>
    public enum MediaConverterId
    {
        [Description("Unknown")]
        Unknown = 0,

        /// <summary>An EEPROM whose assembly number is not a number (unprogrammed).</summary>
        [MediaConverterType(typeof(MediaConverterSfpMsa))]
        [Description("Blank")]
        Blank = -1,

        [MediaConverterType(typeof(MediaConverterSfpMsa))]
        [Description("McFlex")]
        McFlex = 907,

        [MediaConverterType(typeof(MediaConverterSfpMsa))]
        [Description("McFlex Plus")]
        McFlexPlus = 908
    }
}
