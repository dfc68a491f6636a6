namespace ixroza.Applications.Installer.ViewModels
{
    /// <summary>
    /// Machine details and folder checks behind the settings and registration pages.
    /// </summary>
    interface ISystemInformation
    {
        /// <summary>
        /// Get available space on a given driver letter
        /// </summary>
        /// <param name="rootFolder">path where to check memory available</param>
        /// <returns>Driver object</returns>
        DriveMemoryInformation GetFreeBytesAvailable(string rootFolder);

        /// <summary>
        /// Get the installation folder to use
        /// </summary>
        /// <param name="defaultInstallationPath">installation path by default</param>
        /// <returns>Folder for installation on which we will add app version</returns>
        string GetInstallationFolder(string defaultInstallationPath);

        /// <summary>
        /// Get the storage Folder to use
        /// </summary>
        /// <param name="defaultStoragePath">storage path by default</param>
        /// <returns>Folder for installation</returns>
        string GetStorageFolder(string defaultStoragePath);

        /// <summary>
        /// Validate which path are allowed
        /// </summary>
        /// <param name="folderPath">folder path where to install application</param>
        /// <param name="availableAppFolderSpace">available space</param>
        /// <param name="requiredApplicationFolderSpace">required space</param>
        /// <returns>Problems in folder</returns>
        string ValidateInstallFolder(string folderPath, ulong availableAppFolderSpace, ulong requiredApplicationFolderSpace);

        /// <summary>
        /// Validate data directory
        /// </summary>
        /// <param name="folderPath">folder path where to store patient data</param>
        /// <returns>Problems in folder</returns>
        string ValidateDataFolder(string folderPath);

        /// <summary>
        /// Returns the Mac Address of the system
        /// </summary>
        /// <returns>systemMacAddress</returns>
        string GetSystemMacAddress();

        /// <summary>
        /// Returns the host name of the system
        /// </summary>
        string GetSystemHostName();

        /// <summary>
        /// Returns the user name of the system
        /// </summary>
        string GetSystemUserName();

        /// <summary>
        /// Returns the ip of the system
        /// </summary>
        string GetSystemIp();

        /// <summary>
        /// Verifies whether the current user has Administrator privileges
        /// </summary>
        /// <returns>True or False</returns>
        bool IsCurrentUserAdministrator();

        /// <summary>
        /// Verify whether the USER ACCESS CONTROL LEVEL IS SET TO NEVER NOTIFY
        /// </summary>
        bool IsUACLevelHasNeverNotify();

        /// <summary>
        /// Check whether USER ACCESS CONTROL SETTINGS IS TURNED ON OR NOT
        /// </summary>
        bool IsUACEnabled();
    }
}
