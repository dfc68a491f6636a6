namespace ixroza.Applications.EntryLevel.Installer.Preconditions
{
    internal interface ISystemSoftwareInformation
    {
        /// <summary>
        /// Gets true if OS version supported, else false.
        /// </summary>
        bool IsWindowsVersionSupported { get;  }
    }
}
