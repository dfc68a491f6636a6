/*
 * Declares a single check that returns true or false for cloud synchronization.
 */
namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    public interface ICloudSyncValidation
    {
        bool CloudSyncValidate();
    }
}
