/*
 * Installer release data as a chain of classes: VA15A holds the base fields, VA16A adds document
 * URLs, VA20A adds package options, and InstallerVersionInfo inherits everything without adding
 * fields.
 */
using System.Collections.Generic;

namespace ixroza.Applications.Installer.Distribution.Contract
{
    public class InstallerVersionInfo : InstallerVersionInfoVA20A
    {
    }

    public class InstallerVersionInfoVA20A : InstallerVersionInfoVA16A
    {
        public List<PackageOptionInfo> PackageOptions { get; set; }
    }

    public class InstallerVersionInfoVA16A : InstallerVersionInfoVA15A
    {
        //VA16A
        public string PrivacyPolicyUrl { get; set; }
        public string TermsOfUseUrl { get; set; }
        public string UserManualUrl { get; set; }
    }

    public class InstallerVersionInfoVA15A
    {
        public string VersionString { get; set; }

        /// <summary>
        /// Parsed again from VersionString on every read, so "2.1.0" gives Major 2, Minor 1, Build
        /// 0; a null or badly formed string makes the getter throw.
        /// </summary>
        public System.Version Version => new System.Version(VersionString);

        public System.DateTime ReleaseDate { get; set; }

        public string Descriptions { get; set; }

        public string WebInstallerUrl { get; set; }

        public bool IsMandatoryUpdate { get; set; }

        public long MemorySize { get; set; }
    }
}
