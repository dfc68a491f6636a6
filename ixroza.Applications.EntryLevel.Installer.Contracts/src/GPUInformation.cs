/*
 * Collects the installed video controllers through WMI as a map from name to driver version, and
 * compares two such maps. GetGraphicsCardsInfo feeds both the cache file that BinaryFileOperation
 * creates and the live side of the comparison in GPUValidation.
 */
namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    using System.Collections.Generic;
    using System.Management;

    /// <summary>
    ///     GPU Information
    /// </summary>
    public sealed class GPUInformation : IGPUInformation
    {
        /// <summary>
        ///     Get Gpu Info from the machine
        /// </summary>
        /// <returns>Graphics card values</returns>
        public Dictionary<string, string> GetGraphicsCardsInfo()
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_VideoController");
            // Each Win32_VideoController instance is filtered and added by GetValue, so the map
            // can be empty when no controller qualifies.
            foreach (ManagementBaseObject queryObj in searcher.Get())
            {
                GetValue(queryObj, info);
            }

            return info;
        }

        /// <summary>
        /// To Compare both Graphics info
        /// </summary>
        /// <param name="currentGraphicsCardInfo">currentGraphicsCardInfo</param>
        /// <param name="cacheGraphicsCardInfo">cacheGraphicsCardInfo</param>
        /// <returns>comarison status</returns>
        public int Compare(Dictionary<string, string> currentGraphicsCardInfo, Dictionary<string, string> cacheGraphicsCardInfo)
        {
            if (cacheGraphicsCardInfo != null && currentGraphicsCardInfo != null)
            {
                // Differing counts mean a card was added or removed, and the method returns -1 at
                // once.
                if (!currentGraphicsCardInfo.Count.Equals(cacheGraphicsCardInfo.Count))
                {
                    return -1;
                }
            }

            // 0 means equal and -1 means different. With equal counts, finding every current key
            // with the same version proves both maps hold the same pairs. Example: current {A:
            // 1.0, B: 2.0} against cached {A: 1.0, B: 2.1} stops at B with -1.
            int retVal = 0;
            // A null current map skips the loop and yields 0.
            if (currentGraphicsCardInfo != null)
            {
                foreach (KeyValuePair<string, string> localInfo in currentGraphicsCardInfo)
                {
                    if (cacheGraphicsCardInfo.TryGetValue(localInfo.Key, out string value))
                    {
                        if (value == localInfo.Value)
                        {
                            continue;
                        }
                        else
                        {
                            retVal = -1;
                            break;
                        }
                    }
                    else
                    {
                        retVal = -1;
                        break;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Get Gpu value
        /// </summary>
        /// <param name="graphicsCardInfo">graphicsCardInfo</param>
        /// <param name="info">Graphics card information</param>
        private static void GetValue(ManagementBaseObject graphicsCardInfo, Dictionary<string, string> info)
        {
            ManagementObject controllers = graphicsCardInfo as ManagementObject;
            // Only controllers that report AdapterRAM are recorded.
            if (controllers != null && controllers["AdapterRAM"] != null)
            {
                string name = controllers["Name"].ToString();
                string driverVersion = controllers["DriverVersion"].ToString();
                // Entries with an empty name or version are dropped; when two controllers share a
                // name, the first one's version is kept.
                if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(driverVersion) && !info.ContainsKey(name))
                {
                    info.Add(name, driverVersion);
                }
            }
        }
    }
}
