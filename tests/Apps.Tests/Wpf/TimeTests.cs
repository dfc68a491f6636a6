using siemens.zallabex.ui.wpf;
using Xunit;

namespace Apps.Tests.Wpf
{
    public class TimeTests
    {
        [Theory]
        [InlineData(23, 30, 0, "hours", 1, 0, 30, 0, AMPM.AM)]
        [InlineData(0, 0, 10, "seconds", -20, 23, 59, 50, AMPM.PM)]
        [InlineData(11, 0, 0, "minutes", 90, 12, 30, 0, AMPM.PM)]
        [InlineData(1, 0, 0, "hours", -25, 0, 0, 0, AMPM.AM)]
        public void AddWrapsRoundTheDayAndSetsTheMeridian(int hour, int minutes, int seconds, string unit, int step,
            int newHour, int newMinutes, int newSeconds, AMPM meridian)
        {
            var time = new Time(hour, minutes, seconds, AMPM.AM);

            Time result = unit == "hours" ? time.AddHours(step) : unit == "minutes" ? time.AddMinutes(step) : time.AddSeconds(step);

            Assert.Equal(new[] { newHour, newMinutes, newSeconds }, new[] { result.Hour, result.Minutes, result.Seconds });
            Assert.Equal(meridian, result.Meridian);
        }
    }
}
