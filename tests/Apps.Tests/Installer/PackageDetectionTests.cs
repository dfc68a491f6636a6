using ixroza.Applications.Installer.ViewModels;
using Xunit;

namespace Apps.Tests.Installer
{
    /// <summary>
    /// The detect handlers (DetectRelatedMsiPackageEvent, then DetectPackageCompleteEvent) set a
    /// package's CurrentState; they take the installer's context, which names a WPF type that Mono
    /// cannot load, so the test sets the state in their order on the package they update.
    /// </summary>
    public class PackageDetectionTests
    {
        [Fact]
        public void AnOptionalPackageFoundInstalledStartsChosen_AMandatoryOneStaysAsLoaded()
        {
            var installed = new WixPackageInformation { IsOptional = true };
            var olderVersionInstalled = new WixPackageInformation { IsOptional = true };
            var absent = new WixPackageInformation { IsOptional = true };
            var mandatory = new WixPackageInformation { DesiredState = true };

            installed.CurrentState = true;
            // A related older MSI marks it present; the package itself is then detected absent.
            olderVersionInstalled.CurrentState = true;
            olderVersionInstalled.CurrentState = false;
            absent.CurrentState = false;
            mandatory.CurrentState = false;

            Assert.True(installed.DesiredState);
            Assert.False(installed.PackageStateByModification);
            Assert.True(olderVersionInstalled.DesiredState);
            Assert.False(absent.DesiredState);
            Assert.True(mandatory.DesiredState);
        }
    }
}
