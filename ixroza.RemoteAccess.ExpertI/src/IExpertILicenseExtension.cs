namespace ixroza.RemoteAccess.ExpertI
{
    public interface IExpertILicenseExtension
    {
        /// <summary>
        /// Checked separately per LicenseType, so unattended login can be licensed apart from
        /// general use.
        /// </summary>
        LicenseResult CheckExpertILicense(LicenseType licenseType);
    }

    /// <summary>
    /// license types that must be reported
    /// </summary>
    public enum LicenseType
    {
        General,
        UnattendedLogin
    }
}
