using System;
using System.Management;

namespace ixroza.Applications.EntryLevel.Installer.Preconditions
{
    /// <summary>
    /// Raw machine facts that the checks combine; Version, Is64Bit and IsHomeEdition together
    /// decide OS support.
    /// </summary>
    internal interface ISystemInfo
    {
        /// <summary>
        /// Validate required processor is available.
        /// </summary>
        /// <returns>returns true if available, else returns false.</returns>
        bool IsRequiredProcessorAvailable();

        /// <summary>
        /// Validate required RAM Properties is available.
        /// </summary>
        /// <returns>returns true if available, else returns false.</returns>
        bool IsRequiredRAMAvailable();

        /// <summary>
        /// Verifies whether the GPU drivers are installed.
        /// </summary>
        /// <returns>Returns true when driver has installed othewise false.</returns>
        bool IsGpuDriverExits();

        /// <summary>
        /// Compared against SystemSoftwareInformation.MinSupportedVersion, so build numbers must be
        /// present for the comparison to work.
        /// </summary>
        Version Version { get; }

        bool Is64Bit { get; }

        bool IsHomeEdition { get; }

        /// <summary>
        /// Check internet connectivity.
        /// </summary>
        /// <returns>returns string telling 'success' if internet connection present else will return cancel or retry.</returns>
        string CheckForInternetConnection();

        /// <summary>
        /// Gets value whether the user is connected to domain or not.
        /// </summary>
        bool IsUserConnectedToDomain { get; }

        /// <summary>
        /// Returns the registered domain of the user system.
        /// </summary>
        string RegisteredDomain { get; }
    }
}
