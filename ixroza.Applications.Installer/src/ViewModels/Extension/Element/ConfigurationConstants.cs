/*
 * Collects fixed strings for extension configuration: element and attribute names, three
 * configuration file names, and the resource and DLL file suffixes.
 */
namespace ixroza.Applications.Installer.ViewModels.Extension.Element
{
    static class ConfigurationConstants
    {
        public const string ExtensonLiteral = "extension";
        public const string ExtensionsLiteral = "extensions";
        public const string NameLiteral = "name";
        public const string ExtensionTypeLiteral = "type";
        /// <summary>
        /// Starts with a dot, like DLLExtensionName, so it can be appended straight to a base file
        /// name with no separator.
        /// </summary>
        public const string ResourceLiteral = ".resources";
        public const string ResourceExtensionConfigLiteral = "ResourceExtension.config";
        public const string PreconditionExtensionConfigLiteral = "PreconditionExtension.config";
        public const string DistributionServiceConfigLiteral = "DistributionService.config";
        public const string DLLExtensionName = ".dll";
    }
}
