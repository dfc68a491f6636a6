/*
 * Reads one registry value by opening the base key for the given hive and view, then the subkey,
 * and returns the value or null.
 */
using Microsoft.Win32;

namespace ixroza.Applications.EntryLevel.Installer.Preconditions.Helper
{
    /// <summary>
    /// Read the Registry to gather the required information.
    /// </summary>
    internal sealed class RegistryHelper : IRegistryHelper
    {
        public object GetValueFromRegistry(
            RegistryHive registryHive, 
            RegistryView registryView, 
            string subKeyname, 
            string keyname)
        {
            // The base key is for whichever hive is passed, not only the local machine. Both keys
            // sit in using blocks, so they are disposed even on the early return.
            using (RegistryKey regKeyLocalMachine = RegistryKey.OpenBaseKey(registryHive, registryView))
            {
                if (regKeyLocalMachine != null)
                {
                    // A missing subkey yields null here, so control falls through to the final
                    // null.
                    using (RegistryKey regKeyAppRoot = regKeyLocalMachine.OpenSubKey(subKeyname))
                    {
                        if (regKeyAppRoot != null)
                        {
                            // The null default makes a missing value name return null too, so
                            // callers see one result for all of these misses.
                            return regKeyAppRoot.GetValue(keyname, null);
                        }
                    }
                }
            }

            return null;
        }
    }
}
