/*
 * Serializable server shutdown modes with fixed numeric values 0 to 4; each trailing comment names
 * the constant that value mirrors.
 */
using System.Runtime.Serialization;

namespace ixroza.RemoteAccess.ExpertI.Internal
{
    [DataContract]
    internal enum ExpertIServerShutdownMode
    {
        [EnumMember]
        None = 0, // ExpertIServerShutdownMode.NONE
        [EnumMember]
        Default = 1, // ExpertIServerShutdownMode.DEFAULT
        [EnumMember]
        OnIdle = 2, // ExpertIServerShutdownMode.ON_IDLE
        [EnumMember]
        OnIdleEnforced = 3, // ExpertIServerShutdownMode.ON_IDLE_ENFORCED
        [EnumMember]
        Kill = 4 // ExpertIServerShutdownMode.KILL
    }
}
