/*
 * Checks the calendar helpers: comparisons that ignore the time of day or the day of the month, an
 * inclusive day range, rounding down to a decade, truncation, and text formatting that stays
 * Gregorian under a non-Gregorian culture.
 */
using System;
using System.Globalization;
using siemens.zallabex.ui.wpf;
using Xunit;

namespace Apps.Tests.Wpf
{
    public class CalendarHelperTests
    {
        [Fact]
        public void DateRulesCompareByDayMonthAndDecade()
        {
            // 23:00 on the same day compares equal, so time of day is ignored.
            Assert.Equal(0, CalendarHelper.CompareDays(new DateTime(2024, 3, 5, 23, 0, 0), new DateTime(2024, 3, 5)));
            // The year decides before the month: January 2024 is later than December 2023 even
            // though 1 < 12.
            Assert.True(CalendarHelper.CompareYearMonth(new DateTime(2024, 1, 1), new DateTime(2023, 12, 31)) > 0);
            Assert.True(CalendarHelper.CompareYearMonth(new DateTime(2023, 12, 31), new DateTime(2024, 1, 1)) < 0);
            // The end day is inclusive: noon on 5 March is in range even though the bound is 5
            // March at midnight.
            Assert.True(CalendarHelper.InRange(new DateTime(2024, 3, 5, 12, 0, 0), new DateTime(2024, 3, 1), new DateTime(2024, 3, 5)));
            Assert.False(CalendarHelper.InRange(new DateTime(2024, 3, 6), new DateTime(2024, 3, 1), new DateTime(2024, 3, 5)));
            // 2029 rounds down to 2020, the multiple of ten at or below the year.
            Assert.Equal(2020, CalendarHelper.DecadeOfDate(new DateTime(2029, 12, 31)));
            // Keeps year and month and sets day 1 at midnight; DiscardMonth below also goes back
            // to 1 January.
            Assert.Equal(new DateTime(2024, 3, 1), CalendarHelper.DiscardDayTime(new DateTime(2024, 3, 17, 8, 0, 0)));
            Assert.Equal(new DateTime(2024, 1, 1), CalendarHelper.DiscardMonth(new DateTime(2024, 3, 17)));
        }

        [Fact]
        public void TextsUseTheGregorianCalendarWhateverTheCulture()
        {
            var thai = new CultureInfo("th-TH");
            // Thai's default calendar is the Thai Buddhist one, whose years are 543 higher; this
            // guard makes sure the next assert really tests a non-Gregorian culture.
            Assert.IsNotType<GregorianCalendar>(thai.Calendar);

            Assert.Contains("2024", CalendarHelper.ToYearMonthPatternString(new DateTime(2024, 5, 1), thai));
            Assert.Equal("May", CalendarHelper.ToAbbreviatedMonthString(new DateTime(2024, 5, 1), CultureInfo.InvariantCulture));
            Assert.Equal("7", CalendarHelper.ToDayString(new DateTime(2024, 5, 7), CultureInfo.InvariantCulture));
            // A null date gives an empty string, not an exception.
            Assert.Equal(string.Empty, CalendarHelper.ToDayString(null, CultureInfo.InvariantCulture));
        }
    }
}
