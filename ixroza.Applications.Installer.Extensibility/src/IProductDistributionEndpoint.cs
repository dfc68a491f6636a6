/*
 * Settable properties describing a product's distribution endpoint: material number, name, web
 * installer URL and software version.
 */
namespace ixroza.Applications.Installer.Extensibility
{
    public interface IProductDistributionEndpoint
    {
        string SystemMaterialNumber { get; set; }

        string ProductName { get; set; }

        string WebInstallerUrl { get; set; }

        string SoftwareVersionDescription { get; set; }

        string SoftwareVersion { get; set; }
    }
}
