/*
 * Fails a bound value that is null, not a string, empty or only white space, because the as cast
 * turns a non-string into null.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Calvero.WPF.Misc
{
    /// <summary>
    /// Refuses empty or blank text.
    /// </summary>
    public class NotEmptyValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return string.IsNullOrWhiteSpace(value as string)
                ? new ValidationResult(false, "A value is required.")
                : ValidationResult.ValidResult;
        }
    }
}
