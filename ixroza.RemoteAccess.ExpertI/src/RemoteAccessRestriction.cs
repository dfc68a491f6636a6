using System;
using System.Runtime.Serialization;

namespace ixroza.RemoteAccess.ExpertI
{
    /// <summary>
    /// Isolated mode for ExpertIAgent (m-server).
    /// </summary>
    [DataContract, Flags]
    public enum RemoteAccessRestriction
    {
        /// <summary>
        /// Flags can be combined, for example AllowViewOnly | NoUnattendedLogin. Zero is not a
        /// named value.
        /// </summary>
        [EnumMember]NoRemoteAccess = 0x1,
        [EnumMember]AllowViewOnly = 0x2,
        [EnumMember]NoUnattendedLogin = 0x4
    }
}
