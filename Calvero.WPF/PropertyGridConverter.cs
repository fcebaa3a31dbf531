using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace Calvero.WPF.Misc
{
    /// <summary>
    /// Shows a model in a Windows Forms PropertyGrid, hosted for WPF. The grid is refreshed on the
    /// UI thread each time the model raises PropertyChanged.
    /// </summary>
    public class PropertyGridConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            var grid = new PropertyGrid { SelectedObject = value };
            var host = new WindowsFormsHost { Child = grid, Height = 300 };
            var notifier = value as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += (s, e) => host.Dispatcher.BeginInvoke(new Action(grid.Refresh));
            }
            return host;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
