using System.Timers;

namespace ixroza.Applications.Installer.ViewModels
{
    /// <summary>
    /// Calls the callback every given number of milliseconds until StopTimer.
    /// </summary>
    internal sealed class TimerWrapper : ITimerWrapper
    {
        private Timer myTimer;

        public void StartTimer(int millisecond, OnScheduleTimeOutCallback action)
        {
            myTimer = new Timer(millisecond);
            myTimer.Elapsed += (sender, e) => action(sender, e);
            myTimer.Start();
        }

        public void StopTimer()
        {
            myTimer?.Stop();
        }
    }
}
