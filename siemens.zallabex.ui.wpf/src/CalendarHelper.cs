using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Date comparisons and texts of the calendar pages. Dates are always Gregorian: a culture
    /// whose own calendar is another one gives its names and numbers on a Gregorian calendar.
    /// </summary>
    public static class CalendarHelper
    {
        /// <summary>
        /// Compares the days only; the time of day is ignored.
        /// </summary>
        public static int CompareDays(DateTime dt1, DateTime dt2)
        {
            return DateTime.Compare(dt1.Date, dt2.Date);
        }

        public static int CompareYear(DateTime dt1, DateTime dt2)
        {
            return dt1.Year.CompareTo(dt2.Year);
        }

        /// <summary>
        /// The number of months from dt2 to dt1: negative when dt1 is in an earlier month.
        /// </summary>
        public static int CompareYearMonth(DateTime dt1, DateTime dt2)
        {
            return (dt1.Year - dt2.Year) * 12 + (dt1.Month - dt2.Month);
        }

        /// <summary>
        /// The first year of the date's decade: 2027 gives 2020.
        /// </summary>
        public static int DecadeOfDate(DateTime date)
        {
            return date.Year - (date.Year % 10);
        }

        /// <summary>
        /// The first day of the date's month, at midnight.
        /// </summary>
        public static DateTime DiscardDayTime(DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        /// <summary>
        /// The first day of the date's year, at midnight.
        /// </summary>
        public static DateTime DiscardMonth(DateTime date)
        {
            return new DateTime(date.Year, 1, 1);
        }

        /// <summary>
        /// Whether the day lies between start and end, both days included.
        /// </summary>
        public static bool InRange(DateTime date, DateTime start, DateTime end)
        {
            return CompareDays(date, start) >= 0 && CompareDays(date, end) <= 0;
        }

        /// <summary>
        /// The culture of the element's Language when one is set on it or inherited, else the
        /// current culture.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public static CultureInfo GetCulture(FrameworkElement element)
        {
            if (element == null || DependencyPropertyHelper.GetValueSource(element, FrameworkElement.LanguageProperty).BaseValueSource == BaseValueSource.Default)
                return CultureInfo.CurrentCulture;
            try
            {
                return element.Language.GetSpecificCulture();
            }
            catch (InvalidOperationException)
            {
                return CultureInfo.CurrentCulture;
            }
        }

        /// <summary>
        /// The culture's date format on the Gregorian calendar; the invariant format when the
        /// culture offers no Gregorian calendar.
        /// </summary>
        public static DateTimeFormatInfo GetDateFormat(CultureInfo culture)
        {
            if (culture.Calendar is GregorianCalendar)
                return culture.DateTimeFormat;
            GregorianCalendar gregorian = culture.OptionalCalendars.OfType<GregorianCalendar>().FirstOrDefault();
            if (gregorian == null)
                return DateTimeFormatInfo.InvariantInfo;
            DateTimeFormatInfo format = (DateTimeFormatInfo)culture.DateTimeFormat.Clone();
            format.Calendar = gregorian;
            return format;
        }

        /// <summary>
        /// The day of the month as text; an empty string for no date.
        /// </summary>
        public static string ToDayString(DateTime? date, CultureInfo culture)
        {
            return date.HasValue ? date.Value.Day.ToString(GetDateFormat(culture)) : string.Empty;
        }

        public static string ToAbbreviatedMonthString(DateTime date, CultureInfo culture)
        {
            return GetDateFormat(culture).AbbreviatedMonthNames[date.Month - 1];
        }

        public static string ToYearMonthPatternString(DateTime date, CultureInfo culture)
        {
            DateTimeFormatInfo format = GetDateFormat(culture);
            return date.ToString(format.YearMonthPattern, format);
        }

        public static string ToYearString(DateTime date, CultureInfo culture)
        {
            return date.Year.ToString(GetDateFormat(culture));
        }

        /// <summary>
        /// The years of a decade page, e.g. "2020-2029".
        /// </summary>
        [ExcludeFromCodeCoverage]
        public static string ToDecadeRangeString(int decade, FrameworkElement element)
        {
            DateTimeFormatInfo format = GetDateFormat(GetCulture(element));
            return decade.ToString(format) + "-" + (decade + 9).ToString(format);
        }
    }
}
