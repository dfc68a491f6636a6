/*
 * Internal contract that reads one registry value by hive, view, subkey and name, returned as
 * object.
 */
namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    interface IRegistry
    {
        object GetValueFromRegistry(Microsoft.Win32.RegistryHive registryHive, Microsoft.Win32.RegistryView registryView, string subKeyname, string keyname);
    }
}
