/*
 * Optional package entry that InstallerVersionInfoVA20A.PackageOptions lists, naming it and saying
 * whether it starts enabled.
 */
namespace ixroza.Applications.Installer.Distribution.Contract
{
    public class PackageOptionInfo
    {
        public string PackageId { get; set; }

        public bool EnabledByDefault { get; set; }
    }
}
