namespace ixroza.Applications.EntryLevel.Installer.Contracts.DistributionService
{
    using System.Linq;
    using System.Management;
    using System.Net.NetworkInformation;

    /// <summary>
    ///     Helper methods to generate unique values to identify the host.
    /// </summary>
    public static class HostIdProvider
    {
        /// <summary>
        ///     myBiosUuid
        /// </summary>
        private static string myBiosUuid;

        /// <summary>
        /// Gets OldHostId
        /// </summary>
        public static string OldHostId
        {
            get
            {
                string macId = string.Empty;
                // Only the first interface that the system enumerates is used, and that order can
                // change, for example when adapters are added. The result is the MAC address, an
                // underscore, then the machine name, or just an underscore and the machine name
                // when there is no interface.
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault();
                if (nic != null)
                {
                    macId += nic.GetPhysicalAddress().ToString();
                }

                return macId + "_" + System.Environment.MachineName;
            }
        }

        /// <summary>
        /// Gets HostId
        /// </summary>
        public static string HostId
        {
            get
            {
                return HostIdProvider.BiosUuid;
            }
        }

        /// <summary>
        /// Gets BiosUuid
        /// </summary>
        public static string BiosUuid
        {
            get
            {
                // The value is cached after the first query. A null result is not cached, so a
                // missing UUID makes WMI be queried again on every call.
                if (myBiosUuid == null)
                {
                    myBiosUuid = HostIdProvider.GetBiosUuid();
                }

                return myBiosUuid;
            }
        }

        /// <summary>
        /// This returns the BiosUuid from the current computer by using WMI query.
        /// </summary>
        /// <returns>BiosUuid as a string.</returns>
        private static string GetBiosUuid()
        {
            ManagementScope scope = new ManagementScope(@"\\localhost\root\CIMV2");
            // Connect throws when the WMI service cannot be reached. The exception is not caught
            // here and passes to the caller.
            scope.Connect();
            ObjectQuery query = new ObjectQuery("SELECT UUID FROM Win32_ComputerSystemProduct");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
            var enumerator = searcher.Get().GetEnumerator();
            if (enumerator.MoveNext())
            {
                // Only the first product entry is used, and UUID is null if the property is not a
                // string.
                return enumerator.Current["UUID"] as string;
            }

            return null;
        }
    }
}
