/*
 * Reads disk, network, account and UAC facts about the machine and checks the folders the user
 * picks. The folder checks rest on DriveExists, which tests only the root of a path.
 * ValidateDataFolder rejects empty, malformed or relative paths and then paths whose drive is
 * missing, returning a message or an empty string for success. ValidateInstallFolder adds a
 * free-space comparison on top of that check. UAC policy values are read through a registry
 * wrapper built from the application context.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Principal;
using Microsoft.Win32;
using ixroza.Applications.Installer.ViewModels;

namespace ixroza.Applications.Installer.Utils
{
    /// <summary>
    /// Machine details and folder checks, read from the running system.
    /// </summary>
    internal sealed class SystemInformation : ISystemInformation
    {
        private const string UacPolicyKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Policies\\System";
        private readonly IRegistry myRegistry;

        public SystemInformation(IApplicationContext context)
        {
            myRegistry = new RegistryWrapper(context);
        }

        public DriveMemoryInformation GetFreeBytesAvailable(string rootFolder)
        {
            // An unreadable or missing drive gives null.
            try
            {
                // A null or malformed path makes DriveInfo throw an ArgumentException, and reading
                // a missing drive throws DriveNotFoundException, an IOException; both give null.
                var drive = new DriveInfo(Path.GetPathRoot(rootFolder));
                // AvailableFreeSpace is the space the current user may use, which can be less than
                // the drive's total free space under disk quotas.
                return new DriveMemoryInformation { TotalNumberOfFreeBytes = (ulong)drive.AvailableFreeSpace, TotalNumberofByte = (ulong)drive.TotalSize };
            }
            catch (Exception exception) when (exception is IOException || exception is ArgumentException || exception is UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Example: "D:\App" with no D: drive becomes "App" under Program Files; a default ending
        /// in a backslash has no file name, so the Program Files folder itself is returned.
        /// </summary>
        public string GetInstallationFolder(string defaultInstallationPath)
        {
            // The default stands when its drive exists; otherwise its folder goes under Program Files.
            return DriveExists(defaultInstallationPath) ? defaultInstallationPath
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), Path.GetFileName(defaultInstallationPath));
        }

        /// <summary>
        /// Example: with a system directory of C:\Windows\system32 the root is C:\, so "E:\Data"
        /// with no E: drive becomes "C:\Data".
        /// </summary>
        public string GetStorageFolder(string defaultStoragePath)
        {
            // The default stands when its drive exists; otherwise its folder goes on the system drive.
            return DriveExists(defaultStoragePath) ? defaultStoragePath
                : Path.Combine(Path.GetPathRoot(Environment.SystemDirectory), Path.GetFileName(defaultStoragePath));
        }

        public string ValidateInstallFolder(string folderPath, ulong availableAppFolderSpace, ulong requiredApplicationFolderSpace)
        {
            var problem = ValidateDataFolder(folderPath);
            // Free space is checked only when the path itself passed, so the first problem found
            // is the one returned.
            if (string.IsNullOrEmpty(problem) && availableAppFolderSpace < requiredApplicationFolderSpace)
            {
                problem = "There is not enough free space on the drive of the folder.";
            }

            return problem;
        }

        public string ValidateDataFolder(string folderPath)
        {
            if (string.IsNullOrWhiteSpace(folderPath) || folderPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || !Path.IsPathRooted(folderPath))
            {
                return "The folder path is not valid.";
            }

            if (!DriveExists(folderPath))
            {
                return "The drive of the folder does not exist.";
            }

            return string.Empty;
        }

        public string GetSystemMacAddress()
        {
            var networkInterface = NetworkInterface.GetAllNetworkInterfaces()
                .FirstOrDefault(ni => ni.OperationalStatus == OperationalStatus.Up && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            // PhysicalAddress.ToString gives uppercase hex digits without separators, e.g.
            // 00155D010203; with no matching interface the result is an empty string.
            return networkInterface?.GetPhysicalAddress().ToString() ?? string.Empty;
        }

        public string GetSystemHostName()
        {
            return Dns.GetHostName();
        }

        public string GetSystemUserName()
        {
            return Environment.UserName;
        }

        public string GetSystemIp()
        {
            // Only IPv4 addresses count; IPv6 and loopback addresses are skipped, and if none is
            // left the result is an empty string.
            var address = Dns.GetHostAddresses(Dns.GetHostName())
                .FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(ip));
            return address?.ToString() ?? string.Empty;
        }

        public bool IsCurrentUserAdministrator()
        {
            using (var identity = WindowsIdentity.GetCurrent())
            {
                // IsInRole checks the current process token, so an administrator running with
                // UAC's filtered token gets false until elevated.
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// A missing value becomes -1 and so does not count as never notify; both values must be 0.
        /// </summary>
        public bool IsUACLevelHasNeverNotify()
        {
            // Never notify: administrators are neither asked nor sent to the secure desktop.
            return Convert.ToInt32(myRegistry.GetValueFromRegistry(RegistryHive.LocalMachine, RegistryView.Registry64, UacPolicyKey, "ConsentPromptBehaviorAdmin") ?? -1) == 0
                && Convert.ToInt32(myRegistry.GetValueFromRegistry(RegistryHive.LocalMachine, RegistryView.Registry64, UacPolicyKey, "PromptOnSecureDesktop") ?? -1) == 0;
        }

        public bool IsUACEnabled()
        {
            // A missing EnableLUA counts as 0, which means UAC is off.
            return Convert.ToInt32(myRegistry.GetValueFromRegistry(RegistryHive.LocalMachine, RegistryView.Registry64, UacPolicyKey, "EnableLUA") ?? 0) == 1;
        }

        private static bool DriveExists(string path)
        {
            // A relative or empty path has an empty root and counts as a missing drive.
            var root = string.IsNullOrEmpty(path) ? null : Path.GetPathRoot(path);
            return !string.IsNullOrEmpty(root) && Directory.Exists(root);
        }
    }
}
