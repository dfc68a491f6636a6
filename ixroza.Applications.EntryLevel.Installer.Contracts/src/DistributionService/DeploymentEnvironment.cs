namespace ixroza.Applications.EntryLevel.Installer.Contracts.DistributionService
{
    using System.Collections.Generic;
    using Microsoft.Win32;

    /// <summary>
    /// Describes a deployment environment like production, test or local
    /// </summary>
    public class DeploymentEnvironment
    {
        /// <summary>
        /// Registry sub key holding the product settings
        /// </summary>
        private const string ViewNGoSubKey = @"SOFTWARE\Siemens Healthcare GmbH\ixroza.ViewNGo";

        /// <summary>
        /// Gets or sets RestApiRootUrl
        /// </summary>
        public string RestApiRootUrl { get; set; }

        /// <summary>
        /// Gets or sets EnvironmentName
        /// </summary>
        public string EnvironmentName { get; set; }

        /// <summary>
        /// Gets or sets AzureFunctionAccessKey
        /// </summary>
        public string AzureFunctionAccessKey { get; set; }

        /// <summary>
        /// Gets or sets description 
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets Production
        /// </summary>
        public static DeploymentEnvironment Production
        {
            get
            {
                // A new instance is returned on every get, so changing it never affects later
                // callers.
                return new DeploymentEnvironment
                {
                    // Production
                    RestApiRootUrl = "https://sw-distribution.example/api/",

                    // This function key defines, who can call this API. Set to a random number, if you remove the authorization of the function.
                    AzureFunctionAccessKey = "<AZURE_FUNCTION_ACCESS_KEY>",
                    EnvironmentName = "PRODUCTION",
                    Description = "Azure repository for end customers worldwide."
                };
            }
        }

        /// <summary>
        /// Gets Local
        /// </summary>
        public static DeploymentEnvironment Local
        {
            get
            {
                // The key is empty because a local emulated function needs no key.
                return new DeploymentEnvironment
                {
                    // e.g. http://localhost:7071/api/ (for your local Azure function emulation)
                    RestApiRootUrl = "http://localhost:7071/api/",
                    AzureFunctionAccessKey = "",
                    EnvironmentName = "LOCAL",
                    Description = "Emulated repository on your local computer. You need several preconditions, use DeployUI to install them."
                };
            }
        }

        /// <summary>
        /// Save to registry
        /// </summary>
        public void SaveToRegistry()
        {
            List<RegistryHive> hives = new List<RegistryHive>();

            // Set current user with higher priority, because the MSI should run as the normal customer. Otherwise we will not detect this change later.
            hives.Add(RegistryHive.CurrentUser);
            // The same values are written to both hives. Writing to the LocalMachine hive usually
            // needs elevation, and any exception thrown there is not caught, after the CurrentUser
            // hive has already been written.
            hives.Add(RegistryHive.LocalMachine);
            foreach (RegistryHive hive in hives)
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
                {
                    // CreateSubKey opens the key if it already exists, so saving again overwrites
                    // the four values in place.
                    using (RegistryKey skey = baseKey.CreateSubKey(ViewNGoSubKey, RegistryKeyPermissionCheck.ReadWriteSubTree))
                    {
                        if (skey != null)
                        {
                            // The environment name
                            skey.SetValue("EnvironmentName", this.EnvironmentName);

                            // The UI description of the chosen distribution service
                            skey.SetValue("Description", this.Description);

                            // The URL of the backend web service (Azure function)
                            skey.SetValue("RestApiRootUrl", this.RestApiRootUrl);

                            // The Access key of the backend
                            skey.SetValue("AzureFunctionAccessKey", this.AzureFunctionAccessKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clear registry
        /// </summary>
        public static void ClearRegistry()
        {
            List<RegistryHive> hives = new List<RegistryHive>();
            hives.Add(RegistryHive.CurrentUser);
            hives.Add(RegistryHive.LocalMachine);
            foreach (RegistryHive hive in hives)
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
                {
                    using (RegistryKey subKey = key.OpenSubKey(ViewNGoSubKey, true))
                    {
                        if (subKey != null)
                        {
                            // The false argument makes each delete a no-op when the value is
                            // absent, so clearing can be repeated.
                            subKey.DeleteValue("AzureFunctionAccessKey", false);
                            subKey.DeleteValue("RestApiRootUrl", false);
                            subKey.DeleteValue("EnvironmentName", false);
                            subKey.DeleteValue("Description", false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks Same With Registry
        /// </summary>
        /// <returns>true if the registry holds the same environment name</returns>
        public bool IsSameWithRegistry()
        {
            // Only the LocalMachine hive is checked. A setting saved only under CurrentUser is not
            // seen here.
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                using (RegistryKey subKey = key.OpenSubKey(ViewNGoSubKey))
                {
                    if (subKey != null)
                    {
                        // The environments count as the same only when their names are equal. A
                        // missing registry value compares as null, which equals an environment
                        // whose name is null.
                        return subKey.GetValue("EnvironmentName", null) as string == this.EnvironmentName;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Is Registry Clean
        /// </summary>
        /// <returns>true if registry is clean</returns>
        public static bool IsRegistryClean()
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                using (RegistryKey subKey = key.OpenSubKey(ViewNGoSubKey))
                {
                    if (subKey != null)
                    {
                        // Only the environment name decides this. A blank or whitespace name
                        // counts as clean, even if the URL or key values remain.
                        return string.IsNullOrWhiteSpace(subKey.GetValue("EnvironmentName", null) as string);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gets distribution service
        /// </summary>
        /// <returns>DeploymentEnvironment</returns>
        public static DeploymentEnvironment GetDistributionService()
        {
            // Settings are read from the LocalMachine hive only. If nothing is set there, the
            // result falls back to Production.
            if (!IsRegistryClean())
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    using (RegistryKey subKey = key.OpenSubKey(ViewNGoSubKey))
                    {
                        if (subKey != null)
                        {
                            return new DeploymentEnvironment
                            {
                                RestApiRootUrl = subKey.GetValue("RestApiRootUrl", null) as string,
                                AzureFunctionAccessKey = subKey.GetValue("AzureFunctionAccessKey", null) as string,
                                EnvironmentName = subKey.GetValue("EnvironmentName", null) as string,
                                Description = subKey.GetValue("Description", null) as string
                            };
                        }
                    }
                }
            }

            return DeploymentEnvironment.Production;
        }
    }
}
