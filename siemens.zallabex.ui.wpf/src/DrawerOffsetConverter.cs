/*
 * Turns a size into a negative margin on the side named by a Dock parameter, shifting the element
 * outward by that size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace siemens.zallabex.ui.wpf
{
    public class DrawerOffsetConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is null, not a double, NaN or infinite becomes 0. For example, 250 with
            // Dock.Top gives Thickness(0, -250, 0, 0).
            var val = (value as double?) ?? 0;
            if (double.IsInfinity(val) || double.IsNaN(val)) val = 0;
            // A missing parameter or one that is not a Dock falls back to Left.
            var dock = parameter is Dock ? parameter : Dock.Left;
            switch ((Dock)dock)
            {
                case Dock.Left:
                default:
                    return new Thickness(-val, 0, 0, 0);
                case Dock.Right:
                    return new Thickness(0, 0, -val, 0);
                case Dock.Top:
                    return new Thickness(0, -val, 0, 0);
                case Dock.Bottom:
                    return new Thickness(0, 0, 0, -val);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
