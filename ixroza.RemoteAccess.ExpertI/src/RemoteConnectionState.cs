/*
 * Serializable states of a remote connection: connecting, connected and authorized.
 */
using System.Runtime.Serialization;

namespace ixroza.RemoteAccess.ExpertI
{
    /// <summary>
    /// see RemoteConnection.State
    /// </summary>
    [DataContract]
    public enum RemoteConnectionState
    {
        [EnumMember]
        Connecting,
        [EnumMember]
        Connected,
        [EnumMember]
        Authorized
    }
}
