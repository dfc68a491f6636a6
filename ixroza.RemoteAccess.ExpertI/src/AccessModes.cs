using System.Runtime.Serialization;

namespace ixroza.RemoteAccess.ExpertI
{
    /// <summary>
    /// Defines the AccessMode of a RemoteClient
    /// </summary>
    [DataContract]
    public enum AccessModes
    {
        /// <summary>
        /// Ordered from least to most access; the server may refuse a mode with
        /// ExpertIAccessModeNotAllowedException.
        /// </summary>
        [EnumMember]
        NoAccess,
        [EnumMember]
        ViewOnly,
        [EnumMember]
        FullAccess
    }
}
