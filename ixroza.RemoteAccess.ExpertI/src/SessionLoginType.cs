/*
 * Serializable ways a session was logged in: by invitation, unattended, or confirmed unattended.
 */
using System.Runtime.Serialization;

namespace ixroza.RemoteAccess.ExpertI
{
    [DataContract]
    public enum SessionLoginType
    {
        [EnumMember]
        UponInvite,
        [EnumMember]
        UnattendedLogin,
        [EnumMember]
        ConfirmedUnattendedLogin
    }
}
