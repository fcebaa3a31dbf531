using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Calvero.WPF.Misc
{
    /// <summary>
    /// Hands a MultiBinding's values (the card-config editor's controls, in binding order) to a
    /// command as one List&lt;object&gt;.
    /// </summary>
    public class ControlListConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return new List<object>(values);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
