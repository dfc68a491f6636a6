/*
 * Flag set for configuring an observer; only event delivery is defined.
 */
using System;
using System.Runtime.Serialization;

namespace ixroza.RemoteAccess.ExpertI
{
    [Flags, DataContract]
    public enum ObserverConfiguration
    {
        [EnumMember]None = 0x0,
        [EnumMember]EventsEnabled = 0x1,
    }
}
