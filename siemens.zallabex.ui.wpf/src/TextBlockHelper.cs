/*
 * Registers one attached string property, TextValue, with the literal "TextBlock" as its default,
 * so an object that never sets it reads that text instead of null or empty.
 */
using System.Windows;

namespace siemens.zallabex.ui.wpf
{
    public class TextBlockHelper : DependencyObject
    {
        public static readonly DependencyProperty TextValueProperty =
        DependencyProperty.RegisterAttached("TextValue", typeof(string), typeof(TextBlockHelper), new PropertyMetadata("TextBlock"));

        public static string GetTextValue(DependencyObject obj)
        {
            return (string)obj.GetValue(TextValueProperty);
        }

        public static void SetTextValue(DependencyObject obj, string value)
        {
            obj.SetValue(TextValueProperty, value);
        }
    }
}
