/*
 * Passes a bound value only when IPAddress.TryParse accepts it as a string; a non-string becomes
 * null through the as cast and fails with the fixed message.
 */
using System.Globalization;
using System.Net;
using System.Windows.Controls;

namespace Calvero.WPF.Misc
{
    /// <summary>
    /// Accepts text that IPAddress.TryParse takes.
    /// </summary>
    public class IPAddressValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            IPAddress address;
            return IPAddress.TryParse(value as string, out address)
                ? ValidationResult.ValidResult
                : new ValidationResult(false, "Enter a valid IP address.");
        }
    }
}
