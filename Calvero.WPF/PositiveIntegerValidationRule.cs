/*
 * Passes only digits that parse to an int above zero: NumberStyles.None rejects signs, spaces and
 * separators, "0" fails the number > 0 test, and "2147483648" fails TryParse.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Calvero.WPF.Misc
{
    /// <summary>
    /// Accepts a whole number greater than zero.
    /// </summary>
    public class PositiveIntegerValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int number;
            return int.TryParse(value as string, NumberStyles.None, cultureInfo, out number) && number > 0
                ? ValidationResult.ValidResult
                : new ValidationResult(false, "Enter a whole number greater than zero.");
        }
    }
}
