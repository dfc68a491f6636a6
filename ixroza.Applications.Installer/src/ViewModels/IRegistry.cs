/*
 * Abstracts Windows registry access by hive, view (default, 32-bit or 64-bit) and subkey path. It
 * reads any value as object, writes bool or string values, deletes subtrees and opens subkeys.
 */
using Microsoft.Win32;

namespace ixroza.Applications.Installer.ViewModels
{
    interface IRegistry
    {
        object GetValueFromRegistry(RegistryHive registryHive, RegistryView registryView, string subKeyname, string keyname);
        void SetBoolValueToRegistry(RegistryHive registryHive, RegistryView registryView, string subKeyname, string keyname, bool value);
        void SetStringValueToRegistry(RegistryHive registryHive, RegistryView registryView, string subKeyname, string keyname, string value);
        void DeleteRegistryTree(RegistryHive registryHive, RegistryView registryView, string subKeyname);
        /// <summary>
        /// RegistryKey is disposable; the caller owns the returned key.
        /// </summary>
        RegistryKey OpenSubKey(RegistryHive registryHive, RegistryView registryView, string subKeyname);
    }
}
