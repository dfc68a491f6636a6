/*
 * Read-only view of installer state: the installer and installed versions, the product version
 * string, the WiX Burn launch and current actions, and the offline and test mode flags.
 */
namespace ixroza.Applications.Installer.Extensibility
{
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    public interface IInstallerInfo
    {
        System.Version InstallerVersion { get; }

        System.Version InstalledVersion { get; }

        string ProductVersion { get; }

        LaunchAction LaunchAction { get; }

        LaunchAction CurrentAction { get; }

        bool IsInstallerOfflineModeActivated { get; }

        bool IsInstallerTestModeActivated { get; }
    }
}
