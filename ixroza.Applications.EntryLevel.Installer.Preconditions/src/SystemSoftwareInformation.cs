/*
 * Decides whether the operating system is supported. It asks an ISystemInfo for version, bitness
 * and edition and combines them in one property.
 */
using System;
using System.Management;

namespace ixroza.Applications.EntryLevel.Installer.Preconditions
{
    internal sealed class SystemSoftwareInformation : ISystemSoftwareInformation
    {
        /// <summary>
        /// Version compares major, minor and build in order. For example, 10.0.19045 fails on build
        /// and 10.0.22631 passes.
        /// </summary>
        public static Version MinSupportedVersion = new Version(10, 0, 22000);

        private readonly ISystemInfo myEnvironment;

        internal ILog Log { get; set; }
       
        public SystemSoftwareInformation(ISystemInfo environment, ILog log)
        {
            Log = log;

            // Only environment is null-checked; a null log is stored as is.
            myEnvironment = environment ?? throw new ArgumentNullException("environment");
        }

        /// <summary>
        /// Builds a default SystemInfo that shares the same log.
        /// </summary>
        public SystemSoftwareInformation(ILog log) :
            this(new SystemInfo(log), log)
        {
        }

        /// <summary>
        /// Gets true if OS version supported, else false.
        /// </summary>
        public bool IsWindowsVersionSupported
        {
            get
            {
                // All three must hold. For example, a 64-bit 10.0.22631 Home edition still returns
                // false.
                return myEnvironment.Version >= MinSupportedVersion && myEnvironment.Is64Bit && !myEnvironment.IsHomeEdition;
            }
        }
    }
}
