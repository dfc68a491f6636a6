/*
 * Returns the resource from Geometries.xaml whose key is the bound string value, or null when the
 * value is null. The dictionary is reloaded on every Convert call.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace siemens.zallabex.ui.wpf
{
    public class StaticResourceConverter : IValueConverter
    {
        ResourceDictionary Dark;
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            
            Dark = new ResourceDictionary() { Source = new Uri("/siemens.zallabex.ui.wpf;component/Extensions/Geometries.xaml", UriKind.Relative) };

            if (value != null)
            {
                // The value must be a string; other types make this cast throw
                // InvalidCastException.
                string key = (string)value;
                return Dark[key];
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
