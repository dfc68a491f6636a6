using System.Configuration;

namespace ixroza.Applications.Installer.ViewModels.Extension.Helper
{
    /// <summary>
    /// This class provides the wrapper methods for the configuration manager.
    /// </summary>
    internal sealed class ConfigurationWrapper : IConfigurationWrapper
    {
        /// <summary>
        /// Held for the wrapper's lifetime; every lookup reads this one opened configuration.
        /// </summary>
        private readonly Configuration myConfiguration;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationWrapper"/> class.
        /// </summary>
        /// <param name="config">The configuration object.</param>
        public ConfigurationWrapper(Configuration config)
        {
            this.myConfiguration = config;
        }

        /// <inheritdoc/>
        public ConfigurationSection GetSection(string sectionName)
        {
            // Returns null when the file declares no section of that name.
            return this.myConfiguration.GetSection(sectionName);
        }
    }
}
