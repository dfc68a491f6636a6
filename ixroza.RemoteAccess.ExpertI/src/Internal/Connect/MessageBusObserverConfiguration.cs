using System;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;

namespace ixroza.RemoteAccess.ExpertI.Internal.Connect
{
    /// <summary>
    /// Defines if changes of the remote access server or client events are raised through the message bus
    /// </summary>
    [Flags]
    [DataContract]
    public enum MessageBusObserverConfiguration
    {
        /// <summary>
        /// No Internal events are raised
        /// </summary>
        [EnumMember]
        None = 0x0,

        /// <summary>
        /// Connect to events are raised (e.g. new incoming request receipt, new connection request)
        /// </summary>
        [EnumMember]
        ConnectToEventsEnabled = 0x1,

        /// <summary>
        /// Provide access events are actived (e.g. new client connected successfully)
        /// </summary>
        [EnumMember]
        ProvideAccessEventsEnabled = 0x2,

        /// <summary>
        /// Screen lock events are raised (e.g. the server has been locked)
        /// </summary>
        [EnumMember]
        ScreenLockChangedEventsEnabled = 0x4,

        /// <summary>
        /// Internal deliver events are raised
        /// </summary>
        [EnumMember]
        InfrastructureEventsEnabled = 0x8,

        /// <summary>
        /// All events are raised
        /// </summary>
        [EnumMember]
        AllEventsEnabled = 0xF,
    }
}
