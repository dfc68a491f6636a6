using System.Runtime.Serialization;

namespace ixroza.RemoteAccess.ExpertI.Internal
{
    /// <summary>
    /// Defines if the remote access server or client screen are locked
    /// </summary>
    [DataContract]
    public enum ScreenLockStates
    {
        /// <summary>
        /// The server (or client) screen are unlocked, login is possible 
        /// </summary>
        [EnumMember]
        Unlocked,

        /// <summary>
        /// The server (or client) screen are locked, no login is possible
        /// </summary>
        [EnumMember]
        Locked
    }
}
