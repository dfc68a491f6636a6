/*
 * Picks a logo resource for the current theme and ignores the bound value. In design mode it loads
 * the library's Dark.xaml dictionary and returns its DarkLogo. At run time it reads DarkLogo or
 * LightLogo from the application resources, depending on ThemeManager.CurrentTheme.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;

namespace siemens.zallabex.ui.wpf
{
    public class LogoConverter : IValueConverter
    {
        [ExcludeFromCodeCoverage]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A new DependencyObject serves only to query the design-mode flag, because the
            // converter has no element of its own.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                ResourceDictionary resourceDictionary = new ResourceDictionary();
                resourceDictionary.Source = new Uri(@"/siemens.zallabex.ui.wpf;component/Themes/Dark.xaml", UriKind.Relative);
                return resourceDictionary["DarkLogo"];
            }
            else
            {
                var CurrentTheme = ThemeManager.CurrentTheme;
                // Any theme string other than the name of Theme.Dark selects LightLogo.
                if (CurrentTheme.Equals(Theme.Dark.ToString()))
                {
                    return System.Windows.Application.Current.Resources["DarkLogo"];
                }
                else
                {
                    return System.Windows.Application.Current.Resources["LightLogo"];
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Empty;
        }
    }
}
