/*
 * Starts or stops a timer whose callback delegate mirrors the ElapsedEventHandler signature of
 * System.Timers.
 */
using System.Timers;

namespace ixroza.Applications.Installer.ViewModels
{
    public delegate void OnScheduleTimeOutCallback(object sender, ElapsedEventArgs e);

    interface ITimerWrapper
    {
        void StartTimer(int millisecond, OnScheduleTimeOutCallback action);
        void StopTimer();
    }
}
