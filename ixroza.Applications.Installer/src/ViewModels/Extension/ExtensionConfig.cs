/*
 * Resolves the on-disk path of an extension assembly from a small mapped .config file that sits
 * next to the executing assembly. GetExternalResourceAssemblyPathName finds the executing
 * assembly's directory and has GetExternalResourceFileName open the named config there and read
 * the first entry of its "extensions" section. It then turns the text before the first comma of
 * that type string into a ".dll" file name in the same directory. A missing section, an empty
 * section or a malformed type string is logged through the bootstrapper and reported as an empty
 * string. The three wrapper properties create default implementations lazily, so a replacement
 * must be assigned before its first use to take effect.
 */
using System;
using System.Configuration;
using ixroza.Applications.Installer.Utils;
using ixroza.Applications.Installer.ViewModels.Extension.Element;
using ixroza.Applications.Installer.ViewModels.Extension.Helper;

namespace ixroza.Applications.Installer.ViewModels.Extension
{
    internal sealed class ExtensionConfig : IExtensionConfig
    {
        private IConfigurationManagerWrapper myConfigurationManagerWrapper;
        private IPath myPathWrapper;
        private IAssembly myAssemblyWrapper;
        internal IConfigurationManagerWrapper ConfigurationManagerWrapper
        {
            get => myConfigurationManagerWrapper ?? (myConfigurationManagerWrapper = new ConfigurationManagerWrapper());
            set { myConfigurationManagerWrapper = value; }
        }

        internal IPath PathWrapper
        {
            get { return myPathWrapper ?? (myPathWrapper = new PathWrapper()); }
            set { myPathWrapper = value; }
        }

        internal IAssembly AssemblyWrapper
        {
            get => myAssemblyWrapper ?? (myAssemblyWrapper = new AssemblyWrapper());
            set => myAssemblyWrapper = value;
        }

        internal IApplicationContext Context { get; set; }

        /// <summary>
        /// Context must carry a Bootstrapper before either method runs, because both methods log
        /// through it on every path.
        /// </summary>
        public ExtensionConfig(IApplicationContext context)
        {
            Context = context;
        }

        /// <summary>
        /// Get the external resource file name from the configuration file
        /// </summary>
        /// <param name="executionLocation">Assembly directory path</param>
        /// <param name="extensionFileName">Name of the extension config file</param>
        /// <returns>Returns the resource file name</returns>
        public string GetExternalResourceFileName(string executionLocation, string extensionFileName)
        {
            Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "Reading extension configuration file");
            var path = PathWrapper.Combine(executionLocation, extensionFileName);

            Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, string.Format("Reading extension configuration file from : {0}", path));
            var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = path };

            // The "is ExtensionsSection section" pattern is false when GetSection returns null or
            // a section of another type, so a config without an "extensions" section reaches the
            // empty-string path instead of failing on a null reference.
            if (ConfigurationManagerWrapper.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None).GetSection("extensions") is ExtensionsSection section
                && section.Extensions.Count > 0)
            {
                // Only the first extension entry is used; extra entries are ignored, and an empty
                // collection falls through to the empty result.
                return section.Extensions[0].Type;
            }
            // Reached both when the section is missing and when it has no entries, so this message
            // does not tell the two cases apart.
            Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, string.Format("Extension configutaion file : {0} does not exits", extensionFileName));
            return string.Empty;
        }

        /// <summary>
        /// Returns either a full .dll path or an empty string, never null. For example, an
        /// executing assembly in C:\App whose config's first type is "Ext.Plugin, Ext.Assembly"
        /// yields C:\App\Ext.Plugin.dll.
        /// </summary>
        public string GetExternalResourceAssemblyPathName(string filename)
        {
            var assembly = AssemblyWrapper.GetExecutingAssembly();
            var assemblyQualifiedName = GetExternalResourceFileName(PathWrapper.GetDirectoryName(assembly.Location), filename);
            if (string.IsNullOrEmpty(assemblyQualifiedName))
            {
                Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, string.Format("Assembly information does not exits for file :- {0}", filename));
                return string.Empty;
            }
            Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, string.Format("External dll details : {0}", assemblyQualifiedName));

            // A type string without a comma is rejected here, because the file name below is cut
            // off at the first comma and IndexOf would otherwise return -1.
            if (!assemblyQualifiedName.Contains(","))
            {
                Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, "External assembly information is not in correct format");
                return string.Empty;
            }

            var resourceAssemblyFile = assemblyQualifiedName.Substring(0, assemblyQualifiedName.IndexOf(',')) + ".dll";
            var resourceAssemblyName = PathWrapper.Combine(PathWrapper.GetDirectoryName(assembly.Location), resourceAssemblyFile);

            Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, string.Format("External assembly path : {0}", resourceAssemblyName));
            return resourceAssemblyName;
        }
    }
}
