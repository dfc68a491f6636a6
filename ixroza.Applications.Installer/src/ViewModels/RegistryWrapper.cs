using Microsoft.Win32;

namespace ixroza.Applications.Installer.ViewModels
{
    /// <summary>
    /// Registry access by hive and view; reading goes through the contracts' registry wrapper.
    /// </summary>
    internal sealed class RegistryWrapper : IRegistry
    {
        private readonly ixroza.Applications.EntryLevel.Installer.Contracts.RegistryWrapper myReader = new ixroza.Applications.EntryLevel.Installer.Contracts.RegistryWrapper();

        /// <summary>
        /// Callers hand over the installer's context; reading and writing the registry needs none of it.
        /// </summary>
        public RegistryWrapper(IApplicationContext context)
        {
        }

        public object GetValueFromRegistry(RegistryHive registryHive, RegistryView registryView, string subKeyname, string keyname)
        {
            return myReader.GetValueFromRegistry(registryHive, registryView, subKeyname, keyname);
        }

        public void SetBoolValueToRegistry(RegistryHive registryHive, RegistryView registryView, string subKeyname, string keyname, bool value)
        {
            SetValue(registryHive, registryView, subKeyname, keyname, value);
        }

        public void SetStringValueToRegistry(RegistryHive registryHive, RegistryView registryView, string subKeyname, string keyname, string value)
        {
            SetValue(registryHive, registryView, subKeyname, keyname, value);
        }

        public void DeleteRegistryTree(RegistryHive registryHive, RegistryView registryView, string subKeyname)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(registryHive, registryView))
            {
                baseKey.DeleteSubKeyTree(subKeyname, false);
            }
        }

        public RegistryKey OpenSubKey(RegistryHive registryHive, RegistryView registryView, string subKeyname)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(registryHive, registryView))
            {
                return baseKey.OpenSubKey(subKeyname);
            }
        }

        private static void SetValue(RegistryHive registryHive, RegistryView registryView, string subKeyname, string keyname, object value)
        {
            // The key is created when missing; a bool is stored as its text, which Convert.ToBoolean reads back.
            using (var baseKey = RegistryKey.OpenBaseKey(registryHive, registryView))
            using (var key = baseKey.CreateSubKey(subKeyname))
            {
                key.SetValue(keyname, value);
            }
        }
    }
}
