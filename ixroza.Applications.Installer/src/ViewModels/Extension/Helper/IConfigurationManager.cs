/*
 * Puts System.Configuration's mapped exe-configuration opening behind an interface, and returns a
 * wrapper whose GetSection reads one named section.
 */
using System.Configuration;

namespace ixroza.Applications.Installer.ViewModels.Extension.Helper
{
    interface IConfigurationManagerWrapper
    {
        IConfigurationWrapper OpenMappedExeConfiguration(ExeConfigurationFileMap fileMap, ConfigurationUserLevel userLevel);
    }

    interface IConfigurationWrapper
    {
        ConfigurationSection GetSection(string sectionName);
    }
}
