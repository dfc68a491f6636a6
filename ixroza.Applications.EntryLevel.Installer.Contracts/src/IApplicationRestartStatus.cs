/*
 * Exposes a read-only flag telling whether the application needs a restart.
 */
namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    public interface IApplicationRestartStatus
    {
        bool IsApplicationRestartRequired { get; }
    }
}
