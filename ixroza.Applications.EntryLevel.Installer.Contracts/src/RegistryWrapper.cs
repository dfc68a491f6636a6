/*
 * Reads one registry value from a given hive, view, subkey and value name. A missing key or value
 * and several access and IO exceptions all become null, so callers can fall back to other sources.
 */
namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    using System;
    using System.IO;
    using System.Security;
    using Microsoft.Win32;

    /// <summary>
    /// registry operation
    /// </summary>
    internal sealed class RegistryWrapper : IRegistry
    {
        /// <summary>
        /// Initializes a new instance of the RegistryWrapper class.
        /// </summary>
        public RegistryWrapper()
        {
        }

        /// <summary>
        /// Get value from registry
        /// </summary>
        /// <param name="registryHive">registryHive</param>
        /// <param name="registryView">registryView</param>
        /// <param name="subKeyname">subKeyname</param>
        /// <param name="keyname">keyname</param>
        /// <returns>Registry value, or null if it cannot be read</returns>
        public object GetValueFromRegistry(RegistryHive registryHive, RegistryView registryView, string subKeyname, string keyname)
        {
            try
            {
                // On 64-bit Windows the view selects the 64-bit or the 32-bit registry;
                // BinaryFileOperation tries both in turn.
                using (var baseKey = RegistryKey.OpenBaseKey(registryHive, registryView))
                {
                    if (baseKey != null)
                    {
                        using (var key = baseKey.OpenSubKey(subKeyname))
                        {
                            if (key != null)
                            {
                                // The value is returned as stored, so callers cast it, e.g. with
                                // as string, and a value that is not a string becomes null there.
                                return key.GetValue(keyname, null);
                            }
                        }
                    }
                }
            }
            catch (NullReferenceException)
            {
                // Each listed failure returns null, the same as a missing value; any other
                // exception type reaches the caller.
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
            catch (SecurityException)
            {
                return null;
            }
            catch (ObjectDisposedException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }

            // Reached when the subkey does not exist.
            return null;
        }
    }
}
