/*
 * Serializable outcomes of a license check, covering no, available, expired, unsupported and
 * not-required licenses; CheckExpertILicense returns them.
 */
using System.Runtime.Serialization;

namespace ixroza.RemoteAccess.ExpertI
{
    /// <summary>
    /// maintainence: license checks 
    /// </summary>
    [DataContract]
    public enum LicenseResult
    {
        [EnumMember]NoLicense,
        [EnumMember]LicenseAvailable,
        [EnumMember]LicenseExpired,
        [EnumMember]Unsupported,
        [EnumMember]LicenseNotRequired
    }
}
