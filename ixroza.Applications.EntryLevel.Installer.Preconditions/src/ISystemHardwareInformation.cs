using System.Management;

namespace ixroza.Applications.EntryLevel.Installer.Preconditions
{
    /// <summary>
    /// Unlike ISystemInfo, reports the result as a string: Constants.SUCCESS or a message to show.
    /// </summary>
    internal interface ISystemHardwareInformation
    {
        /// <summary>
        /// Validate required hardware Properties is available.
        /// </summary>
        /// <returns>returns error message if not available, else returns success.</returns>
        string IsRequiredHardwareAvailable();
    }
}
