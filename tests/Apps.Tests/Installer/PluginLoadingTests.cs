using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using ixroza.Applications.Installer.Distribution.Contract;
using ixroza.Applications.Installer.Extensibility;
using ixroza.Applications.Installer.ViewModels.Event;
using ixroza.Applications.Installer.ViewModels.Extension;
using ixroza.Applications.Installer.ViewModels.Extension.Element;
using ixroza.Applications.Installer.ViewModels.Extension.Helper;
using Xunit;

namespace Apps.Tests.Installer
{
    /// <summary>
    /// The loaders themselves need an IApplicationContext, which names a WPF type and so cannot be
    /// implemented under Mono; these tests take the steps they rest on: the config file beside the
    /// installer, its extensions section, and the library it names with its plug-in type.
    /// </summary>
    public class PluginLoadingTests
    {
        [Theory]
        [InlineData("ResourceExtension.config", typeof(IResourcePlugin))]
        [InlineData("PreconditionExtension.config", typeof(IPreconditionPlugin))]
        [InlineData("DistributionService.config", typeof(IDistributionServicePlugin))]
        public void EachPluginConfigBesideTheInstallerNamesALibraryThereWithItsPlugin(string configFile, Type pluginInterface)
        {
            // The test host may run a shadow copy; the files beside the built installer are where
            // the code base points.
            var folder = Path.GetDirectoryName(new Uri(typeof(ExtensionConfig).Assembly.CodeBase).LocalPath);
            var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(folder, configFile) };
            var section = (ExtensionsSection)new ConfigurationManagerWrapper().OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None).GetSection("extensions");
            var type = section.Extensions[0].Type;

            var assembly = new AssemblyWrapper();
            assembly.LoadFile(Path.Combine(folder, type.Substring(0, type.IndexOf(',')) + ".dll"));
            var plugin = Activator.CreateInstance(assembly.GetTypes().First(t => t.GetInterfaces().Contains(pluginInterface)));

            Assert.True(pluginInterface.IsInstanceOfType(plugin));
        }

        [Fact]
        public void ADownloadErrorOtherThanTheNetworkGivesTheDownloadUp()
        {
            var cacheEvent = (CacheEvent)FormatterServices.GetUninitializedObject(typeof(CacheEvent));

            Assert.Equal(DownloadExceptionHandlingFlag.CANCEL, cacheEvent.HandleDownloadExceptions(new InvalidOperationException()));
        }
    }
}
