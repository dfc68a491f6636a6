/*
 * Logging contract: one call creates the log file, another writes info messages.
 */
namespace ixroza.Applications.EntryLevel.Installer.Preconditions
{
    internal interface ILog
    {
        void CreateLogFile();

        void Info(string message);
    }
}
