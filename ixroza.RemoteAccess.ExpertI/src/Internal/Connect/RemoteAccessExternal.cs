/*
 * Defines the WCF contracts between the remote access service and its clients: a request-reply
 * control contract, a duplex observer contract, and the callback contract the service uses to push
 * state, message bus events and unattended-login queries back to the client.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;

namespace ixroza.RemoteAccess.ExpertI.Internal.Connect
{
    #region IRemoteAccessClient

    /// <summary>
    /// Every operation here is request-reply and declares an ExpertIFaultDescription fault, so a
    /// service error reaches the caller as FaultException&lt;ExpertIFaultDescription&gt;.
    /// </summary>
    [ServiceContract()]
    interface IRemoteAccessClient
    {
        [OperationContract]
        [FaultContract(typeof(ExpertIFaultDescription))]
        bool ReleaseRestriction(RestrictionToken restrictionToken);

        [OperationContract]
        [FaultContract(typeof(ExpertIFaultDescription))]
        RestrictionToken SetRestriction(RestrictionToken restrictionToken);

        [OperationContract]
        [FaultContract(typeof(ExpertIFaultDescription))]
        ConnectionRequestData AllowConnections(TimeSpan timeout, string accessCode, AccessModes accessMode);

        [OperationContract]
        [FaultContract(typeof(ExpertIFaultDescription))]
        void SetAccessMode(RemoteClientUid clientUID, AccessModes accessMode);

        [OperationContract]
        [FaultContract(typeof(ExpertIFaultDescription))]
        void DisconnectAllClients();

        [OperationContract]
        [FaultContract(typeof(ExpertIFaultDescription))]
        IList<RemoteClientData> GetConnectedClients();

        [OperationContract]
        [FaultContract(typeof(ExpertIFaultDescription))]
        ConnectionRequestData GetConnectionRequestData(string accessCode);

        [OperationContract]
        [FaultContract(typeof(ExpertIFaultDescription))]
        ServerStateData GetServerStateData();

        [OperationContract]
        [FaultContract(typeof(ExpertIFaultDescription))]
        int PostRequest(AbstractExpertIInternalRequestBase request);
    }

    #endregion

    #region IRemoteAccessClientCallback

    [ServiceContract()]
    interface IRemoteAccessClientCallback
    {
        /// <summary>
        /// One-way: the service sends without waiting for the client, so it sees no result or
        /// callback fault, and the operation must return void.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ServerStateChanged(ServerStateData serverStateData);

        [OperationContract(IsOneWay = true)]
        void MessageBusEvent(ExpertIMessageBusRequest request);

        /// <summary>
        /// Request-reply callback: the service waits for the client's LoginRequestResult before it
        /// can go on.
        /// </summary>
        [OperationContract]
        LoginRequestResult VerifyUnattendedLoginRequest(RemoteClientData remoteClientData, VerifyUnattendedLoginRequestParameter requestParameter);

        [OperationContract]
        FindUnattendedLoginHandlerEventArgs FindUnattendedLoginHandlerRequest();
    }

    #endregion

    #region IRemoteAccessClientObserver

    /// <summary>
    /// A duplex contract: clients must use a binding that supports callbacks and supply an
    /// IRemoteAccessClientCallback implementation for the service to call.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IRemoteAccessClientCallback))]
    public interface IRemoteAccessClientObserver
    {
        [OperationContract]
        void Configure(ObserverConfiguration observerConfiguration);

        [OperationContract]
        void ConfigureVerifyUnattendedLogin(ObserverConfiguration observerConfiguration);

        /// <summary>
        /// The value is a flags set, so categories combine: for example, ConnectToEventsEnabled |
        /// ScreenLockChangedEventsEnabled gives 0x5.
        /// </summary>
        [OperationContract]
        void ConfigureMessageBusDelivery(MessageBusObserverConfiguration observerConfiguration);
    }

    #endregion
}
