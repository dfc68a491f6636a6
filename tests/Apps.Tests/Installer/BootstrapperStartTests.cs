using System;
using System.IO;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;

namespace Apps.Tests.Installer
{
    public class BootstrapperStartTests
    {
        /// <summary>
        /// Burn's managed host starts an app domain on BootstrapperCore.config and asks WiX's factory
        /// for the application; the config and the assembly attribute must lead it to the installer.
        /// </summary>
        [Fact]
        public void BurnsFactoryCreatesTheInstallerFromBootstrapperCoreConfig()
        {
            // CodeBase, not Location: the runner may shadow-copy the assembly away from its neighbours.
            string directory = Path.GetDirectoryName(new Uri(typeof(ixroza.Applications.Installer.InstallerApplication).Assembly.CodeBase).LocalPath);
            var setup = new AppDomainSetup { ApplicationBase = directory, ConfigurationFile = Path.Combine(directory, "BootstrapperCore.config") };
            AppDomain host = AppDomain.CreateDomain("mbahost", null, setup);
            try
            {
                var factory = (IBootstrapperApplicationFactory)host.CreateInstanceAndUnwrap(typeof(BootstrapperApplicationFactory).Assembly.FullName, typeof(BootstrapperApplicationFactory).FullName);
                var command = new Command();

                IBootstrapperApplication application = factory.Create(null, ref command);

                Assert.Equal(typeof(ixroza.Applications.Installer.InstallerApplication), application.GetType());
            }
            finally
            {
                AppDomain.Unload(host);
            }
        }

        /// <summary>
        /// No Application object exists in a Burn host, so the main window takes the control library's
        /// theme itself; without it the progress page's UXProgressBar shows neither Header nor Info.
        /// </summary>
        [Fact]
        public void MainWindowTakesTheControlLibrarysDarkTheme()
        {
            string baml = Wpf.ThemeResourceTests.Baml(typeof(ixroza.Applications.Installer.InstallerApplication).Assembly, "src/views/mainwindow.baml");

            Assert.Matches("(?s)siemens\\.zallabex\\.ui\\.wpf\\.ThemeManager.{1,16}Theme.{1,8}Dark", baml);
        }
    }
}
