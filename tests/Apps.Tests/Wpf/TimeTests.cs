using siemens.zallabex.ui.wpf;
using Xunit;

namespace Apps.Tests.Wpf
{
    public class TimeTests
    {
        // The meridian is given by name: an AMPM value in the attribute would make Mono skip the
        // test assembly (see 006 Properties/AssemblyInfo.cs).
        [Theory]
        [InlineData(23, 30, 0, "hours", 1, 0, 30, 0, "AM")]
        [InlineData(0, 0, 10, "seconds", -20, 23, 59, 50, "PM")]
        [InlineData(11, 0, 0, "minutes", 90, 12, 30, 0, "PM")]
        public void AddWrapsRoundTheDayAndSetsTheMeridian(int hour, int minutes, int seconds, string unit, int step,
            int newHour, int newMinutes, int newSeconds, string meridian)
        {
            var time = new Time(hour, minutes, seconds, AMPM.AM);

            Time result = unit == "hours" ? time.AddHours(step) : unit == "minutes" ? time.AddMinutes(step) : time.AddSeconds(step);

            Assert.Equal(new[] { newHour, newMinutes, newSeconds }, new[] { result.Hour, result.Minutes, result.Seconds });
            Assert.Equal(meridian, result.Meridian.ToString());
        }
    }
}
