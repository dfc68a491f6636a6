/*
 * Opens a mapped executable configuration through ConfigurationManager and wraps it in
 * ConfigurationWrapper, so callers read sections through IConfigurationWrapper rather than the
 * static API.
 */
using System.Configuration;

namespace ixroza.Applications.Installer.ViewModels.Extension.Helper
{
    internal sealed class ConfigurationManagerWrapper : IConfigurationManagerWrapper
    {
        /// <inheritdoc/>
        public IConfigurationWrapper OpenMappedExeConfiguration(ExeConfigurationFileMap fileMap, ConfigurationUserLevel userLevel)
        {
            return new ConfigurationWrapper(ConfigurationManager.OpenMappedExeConfiguration(fileMap, userLevel));
        }
    }
}
