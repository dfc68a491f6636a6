/*
 * Lets a bound number keep a trailing decimal point while the user types. ConvertBack records
 * whether the typed text parses as a number and ends in "."; the next Convert appends "." and
 * clears the record. The two calls must therefore run in that order on the same converter
 * instance.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;

namespace siemens.zallabex.ui.wpf
{
    public class DoubleToStringConverter : IValueConverter
    {
        /// <summary>
        /// Carries state from ConvertBack to the following Convert and is false after any Convert
        /// call.
        /// </summary>
        bool IsDecimal = false;
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (IsDecimal)
            {
                IsDecimal = false;
                // For example, ConvertBack("12.") sets the flag, then Convert(12) returns "12.".
                return value?.ToString() + ".";
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (IsInputDecimal(value.ToString()) && value.ToString().EndsWith("."))
            {
                IsDecimal = true;
            }
            else
            {
                IsDecimal = false;
            }

            return value.ToString();
        }
        private Boolean IsInputDecimal(String inputvalue)
        {
            Decimal inputTypeValue;
            // Parsing uses the invariant culture, so "." is the decimal separator whatever the UI
            // culture.
            return Decimal.TryParse(inputvalue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out inputTypeValue);
        }
    }
}
