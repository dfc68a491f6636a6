namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// A time of day as UXTimePicker keeps it: the hour as given (0-23 when built by the Add
    /// methods), minutes, seconds and the meridian. The Add methods return a new Time that wraps
    /// round the day, so 23:30 plus one hour is 00:30.
    /// </summary>
    public class Time
    {
        private const int SecondsPerDay = 24 * 60 * 60;

        public Time(int hour, int minutes, int seconds, AMPM meridian)
        {
            Hour = hour;
            Minutes = minutes;
            Seconds = seconds;
            Meridian = meridian;
        }

        public int Hour { get; }

        public int Minutes { get; }

        public int Seconds { get; }

        public AMPM Meridian { get; }

        public Time AddHours(int hours)
        {
            return AddSeconds(hours * 60 * 60);
        }

        public Time AddMinutes(int minutes)
        {
            return AddSeconds(minutes * 60);
        }

        public Time AddSeconds(int seconds)
        {
            // The sum is brought back into one day, also for negative steps: 00:00:10 minus 20
            // seconds gives 23:59:50. The meridian follows the new hour.
            int total = ((Hour * 3600 + Minutes * 60 + Seconds + seconds) % SecondsPerDay + SecondsPerDay) % SecondsPerDay;
            int hour = total / 3600;
            return new Time(hour, total / 60 % 60, total % 60, hour > 11 ? AMPM.PM : AMPM.AM);
        }
    }
}
