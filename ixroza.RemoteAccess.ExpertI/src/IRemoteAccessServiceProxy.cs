using System;
using System.Collections.Generic;
using ixroza.RemoteAccess.ExpertI.Internal.Connect;

namespace ixroza.RemoteAccess.ExpertI
{
    /// <summary>
    /// various methods to control behavior of external remote access clients at a server
    /// </summary>
    public interface IRemoteAccessServiceProxy : IDisposable
    {
        /// <see cref="RemoteAccessProxy.SetRemoteAccessRestriction"/>
        SetRestrictionResult SetRemoteAccessRestriction(RemoteAccessRestriction restriction);

        /// <see cref="RemoteAccessProxy.AllowConnections(string, AccessModes, TimeSpan)"/>
        ConnectionRequestData AllowConnections(string accessCode, AccessModes accessMode, TimeSpan timeout);

        /// <see cref="RemoteAccessProxy.AllowConnections(string, AccessModes)"/>
        ConnectionRequestData AllowConnections(string accessCode, AccessModes accessMode);

        /// <see cref="RemoteAccessProxy.SetAccessMode(RemoteClientUid,AccessModes)"/>
        void SetAccessMode(RemoteClientUid clientUID, AccessModes accessMode);

        /// <see cref="RemoteAccessProxy.DisconnectAllClients"/>
        void DisconnectAllClients();

        /// <see cref="RemoteAccessProxy.GetConnectedClients"/>
        IList<RemoteClientData> GetConnectedClients();

        /// <see cref="RemoteAccessProxy.GetConnectionRequestData"/>
        ConnectionRequestData GetConnectionRequestData(string accessCode);

        /// <see cref="RemoteAccessProxy.GetServerStateData"/>
        ServerStateData GetServerStateData();
    }
}
