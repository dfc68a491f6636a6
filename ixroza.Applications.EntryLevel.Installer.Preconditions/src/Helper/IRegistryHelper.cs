/*
 * Contract for reading one named value under a subkey of a registry hive, in a chosen registry
 * view.
 */
using Microsoft.Win32;

namespace ixroza.Applications.EntryLevel.Installer.Preconditions.Helper
{
    internal interface IRegistryHelper
    {
        object GetValueFromRegistry(
                RegistryHive registryHive,
                RegistryView registryView,
                string subKeyname,
                string keyname);
    }
}
