using System;
using System.Globalization;
using System.Threading;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Helper class to compare double variables.
    /// </summary>
    public static class DoubleHelper
    {
        /// <summary>
        /// Each thread keeps the number format of the culture it had on first use; changing a
        /// thread's culture later does not update this.
        /// </summary>
        private static readonly ThreadLocal<NumberFormatInfo> _numbersFormat =
            new ThreadLocal<NumberFormatInfo>(() => Thread.CurrentThread.CurrentCulture.NumberFormat);

        /// <summary>
        /// The absolute tolerance used by every comparison here; it is not scaled to the size of
        /// the values.
        /// </summary>
        private const double Epsilon = 0.00000153;

        /// <summary>
        /// Compares two double numbers.
        /// </summary>
        /// <param name="value1">First value</param>
        /// <param name="value2">Second values</param>
        /// <returns></returns>
        public static bool AreClose(double value1, double value2)
        {
            //in case they are Infinities (then epsilon check does not work)
            if (value1.Equals(value2))
            {
                // The Equals check catches equal infinities, whose difference would be NaN and
                // would fail the test below.
                return true;
            }

            double difference = value1 - value2;
            // Both bounds are strict, so a difference of exactly Epsilon is not close; NaN on
            // either side returns false.
            return difference < Epsilon && difference > -Epsilon;
        }

        /// <summary>
        /// Whether value1 is less than value2 and not close to it
        /// </summary>
        /// <param name="value1">value1</param>
        /// <param name="value2">value2</param>
        /// <returns></returns>
        public static bool LessThan(double value1, double value2)
        {
            // Values within Epsilon of each other never count as strictly less.
            return (value1 < value2) && !AreClose(value1, value2);
        }

        /// <summary>
        /// Whether value1 is greater than value2 and not close to it
        /// </summary>
        /// <param name="value1">value1</param>
        /// <param name="value2">value2</param>
        /// <returns></returns>
        public static bool GreaterThan(double value1, double value2)
        {
            return (value1 > value2) && !AreClose(value1, value2);
        }

        /// <summary>
        /// Whether value is less than or close
        /// </summary>
        /// <param name="value1">value1</param>
        /// <param name="value2">value2</param>
        /// <returns></returns>
        public static bool LessThanOrClose(double value1, double value2)
        {
            // True for values within Epsilon, so 1.0 and 1.000001 count as less-than-or-close in
            // either order.
            return ((value1 < value2) || AreClose(value1, value2));
        }

        /// <summary>
        /// Whether value is greaterthan or close
        /// </summary>
        /// <param name="value1">value1</param>
        /// <param name="value2">value2</param>
        /// <returns></returns>
        public static bool GreaterThanOrClose(double value1, double value2)
        {
            return ((value1 > value2) || AreClose(value1, value2));
        }

        /// <summary>
        /// Whether the value is finite
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsFinite(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        /// <summary>
        /// Whether the size is valid
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsValidSize(Double value)
        {
            // Zero and tiny negatives within Epsilon, such as -0.000001, count as valid sizes.
            return IsFinite(value) && DoubleHelper.GreaterThanOrClose(value, 0.0);
        }

        /// <summary>
        /// Gets whether the string is a double or not
        /// </summary>
        /// <param name="text">string </param>
        /// <returns>true if double else false</returns>
        public static bool IsValid(string text)
        {
            // Empty or null input is valid, so an empty field passes.
            if (string.IsNullOrEmpty(text)) return true;
            // A lone decimal separator or sign, or a sign followed by the separator, is valid as
            // partial input while the user is still typing.
            if (text == _numbersFormat.Value.NumberDecimalSeparator
                 || text == _numbersFormat.Value.NegativeSign
                  || text == _numbersFormat.Value.PositiveSign
                   || text == _numbersFormat.Value.NegativeSign + _numbersFormat.Value.NumberDecimalSeparator
                    || text == _numbersFormat.Value.PositiveSign + _numbersFormat.Value.NumberDecimalSeparator)
                return true;

            if (IsDouble(text)) return true;

            int occurrences = CountOccurances(text, _numbersFormat.Value.NumberDecimalSeparator);

            // No separator, or more than one, with a failed parse means the text is invalid.
            if (occurrences != 1) return false;

            string textWithoutDecimalSeparator = RemoveFirstOccurrance(text, _numbersFormat.Value.NumberDecimalSeparator);
            // A single separator is removed and the rest is parsed, so partial input such as "5."
            // in a culture using a period becomes "5" and is valid.
            if (string.IsNullOrEmpty(textWithoutDecimalSeparator)) return true;

            return IsDouble(textWithoutDecimalSeparator);
        }

        /// <summary>
        /// Gets whether the string is a double or not
        /// </summary>
        /// <param name="s">string </param>
        /// <returns>true if double else false</returns>
        public static bool IsDouble(string s)
        {
            double d;
            // Null format provider means the current culture; group separators and exponents are
            // rejected.
            return double.TryParse(s, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, null, out d);
        }

        private static int CountOccurances(string text, string value)
        {
            var substrings = text.Split(new[] { value }, StringSplitOptions.None);
            // Split with None keeps empty pieces, so separators at either end still count; "a.b.c"
            // with "." gives 3 pieces and 2 occurrences.
            return substrings.Length - 1;
        }

        private static string RemoveFirstOccurrance(string text, string value)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            if (string.IsNullOrEmpty(value)) return text;

            // Finds only the first match; later occurrences are left in place.
            int iFirstIndex = text.IndexOf(value, StringComparison.InvariantCulture);
            if (iFirstIndex == -1) return text;

            return text.Remove(iFirstIndex, value.Length);
        }
    }
}
