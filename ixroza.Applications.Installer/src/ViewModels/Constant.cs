namespace ixroza.Applications.Installer.ViewModels
{
    /// <summary>
    /// Fixed values of the progress display.
    /// </summary>
    internal static class Constant
    {
        internal const int OneMinuteInMilliseconds = 60000;

        internal const int MaxProgressBarPercentage = 100;
    }
}
