using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ixroza.RemoteAccess.ExpertI.Internal.Connect
{
    /// <summary>
    /// Proxy for RemoteAccess extension service (running in MeVC[+]).
    /// </summary>
    [KnownType(typeof (RestrictionToken))]
    internal sealed class RemoteAccessProxy : IRemoteAccessServiceProxy, IRemoteAccessInternalServiceProxy
    {
        // maintainence: no other threading in this class, because WCF serializes access. (We do not open WCF duplex connections,
        //               only one commandinfrastructure)
        private RemoteAccessClientSvc myRemoteAccessService;
        /// <summary>
        /// Every public method calls through this channel; it is null after Dispose, so calls made
        /// after disposal end in a NullReferenceException, not in a WCF error.
        /// </summary>
        private IRemoteAccessClient myRemoteAccessClient;
        private RemoteAccessProxyInspector myProxyInspector;
        private string myClientName;
        private bool myIsDisposed;

        /// <summary>
        /// One trace domain shared by all instances, so trace output from several proxies can only
        /// be told apart by the client name sent in the message header.
        /// </summary>
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof (RemoteAccessProxy));


        /// <summary>
        /// creates a RemoteAccessProxy
        /// </summary>
        /// <param name="clientName">name of the client, used in RemoteAccessSvc for trace</param>
        internal RemoteAccessProxy(String clientName)
        {
            // The client name has to be stored before Init, because Init passes it to the
            // inspector that builds the per-request header.
            using (new RVTrace(myTraceDomain, "RemoteAccessProxy"))
            {
                myClientName = clientName;
                Init();
            }
        }

        // for test
        internal RemoteAccessProxy(String clientName, IRemoteAccessClient remoteAccessClient)
        {
            // This constructor skips Init: no channel, binding or inspector is created, so Dispose
            // only clears the injected client and never closes it.
            using (new RVTrace(myTraceDomain, "RemoteAccessProxy"))
            {
                myClientName = clientName;
                myRemoteAccessClient = remoteAccessClient;
            }
        }

        /// <summary>
        /// Reads the timeouts and the pipe address from the config file, attaches the header
        /// inspector to the contract and keeps the typed channel. A missing or unparsable timeout
        /// key throws here, so the constructor fails before any channel exists.
        /// </summary>
        private void Init()
        {
            using (new RVTrace(myTraceDomain, "Init"))
            {
                NameValueCollection appSettings = RemoteAccessSettings.ReadConfigValuesFromFile(
                    RemoteAccessSettings.TranslateEnvironments(
                        @"%MED_CONFIG%\Services\RemoteAccess\ixroza.RemoteAccess.ExpertI.ClientAppSettings.config"));

                myProxyInspector = new RemoteAccessProxyInspector(this, myClientName, "EXPERTICLIENTSVRINFO",
                                                                  "urn:siemens-ixroza:RemoteAccess.ExpertI");

                // An empty or missing "ExtensionServiceNamedPipe" value makes EndpointAddress
                // throw, so the proxy cannot be built without that setting.
                var remoteAddress = new EndpointAddress(appSettings["ExtensionServiceNamedPipe"]);

                myRemoteAccessService = new RemoteAccessClientSvc(CreateStandardNamedPipeClientBinding(appSettings),
                                                                  remoteAddress);

                // The behavior has to be added before the channel is first fetched, because WCF
                // applies contract behaviors when the channel factory opens. Adding it later would
                // leave requests without the client header.
                myRemoteAccessService.Endpoint.Contract.Behaviors.Add(myProxyInspector);
                myRemoteAccessClient = myRemoteAccessService.ServiceChannel;
            }
        }


        #region IDisposable

        /// <summary>
        /// Releases all resources.
        /// </summary>
        public void Dispose()
        {
            using (new RVTrace(myTraceDomain, "Dispose"))
            {
                // The flag is set first, so a second Dispose, even one made after the first failed
                // part way, does nothing.
                if (!myIsDisposed)
                {
                    myIsDisposed = true;
                    if (myRemoteAccessService != null)
                    {
                        // A faulted WCF client throws on Close, so Abort is the only way to tear
                        // it down.
                        if (myRemoteAccessService.State == CommunicationState.Faulted)
                        {
                            myRemoteAccessService.Abort();
                        }
                        else
                        {
                            // Close can still fail if the pipe breaks during the graceful
                            // shutdown. That is ignored so that the Dispose and cleanup calls
                            // below always run.
                            try
                            {
                                myRemoteAccessService.Close();
                            }
                            catch (CommunicationException)
                            {
                            }
                        }
                        ((IDisposable) myRemoteAccessService).Dispose();
                        myRemoteAccessService = null;

                        // close this session in proxy client
                        if (myProxyInspector != null)
                        {
                            // Releasing the inspector's back reference only happens when a service
                            // existed, that is, only for the Init-built instance.
                            myProxyInspector.Close();
                            myProxyInspector = null;
                        }
                    }
                    myRemoteAccessClient = null;
                }
            }
        }

        #endregion


        internal static Binding CreateStandardNamedPipeClientBinding(NameValueCollection appSettings)
        {
            using (new RVTrace(myTraceDomain, "CreateNamedPipeClientBinding"))
            {
                // MaxConnections of 2000 bounds pooled pipe connections on the client side; the
                // four timeouts come from the config file.
                var namedPipeBinding = new NetNamedPipeBinding
                    {
                        MaxConnections = 2000,
                        OpenTimeout = GetTimeoutApplicationConfigurationValue(appSettings, "ClientProxyOpenTimeout"),
                        CloseTimeout = GetTimeoutApplicationConfigurationValue(appSettings, "ClientProxyCloseTimeout"),
                        ReceiveTimeout = GetTimeoutApplicationConfigurationValue(appSettings, "ClientProxyReceiveTimeout"),
                        SendTimeout = GetTimeoutApplicationConfigurationValue(appSettings, "ClientProxySendTimeout"),
                        MaxReceivedMessageSize = int.MaxValue,
                    };

                // All reader quotas are raised to their maximum together with
                // MaxReceivedMessageSize, so large replies such as client lists are not rejected
                // by the default XML reader limits.
                namedPipeBinding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                namedPipeBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                namedPipeBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                namedPipeBinding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
                namedPipeBinding.ReaderQuotas.MaxDepth = int.MaxValue;

                return namedPipeBinding;
            }
        }

        /// <summary>
        /// The value must be in TimeSpan invariant format, for example "00:01:30" for 90 seconds. A
        /// null or badly formed value throws ArgumentNullException or FormatException.
        /// </summary>
        private static TimeSpan GetTimeoutApplicationConfigurationValue(NameValueCollection appSettings, string name)
        {
            using (new RVTrace(myTraceDomain, "GetTimeoutApplicationConfigurationValue"))
            {
                return TimeSpan.Parse(appSettings[name], CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// Suspends RemoteAccess until RestrictionToken is returned
        /// </summary>
        /// <exception cref="ExpertIServerNotAvailableException">Thrown when the RestrictionToken could not be returned (e.g. MXM was not running).</exception>
        /// <exception cref="ExpertIServerNotReadyException">Thrown when the Expert-i server is not ready.</exception>
        /// <exception cref="ExpertIDisconnectClientFailedException">Thrown when the Expert-i server failed to disconnect clients.</exception>
        /// <exception cref="ExpertIVncServerNotInstalledException">Thrown when the Vnc server is not installed correctly.</exception>
        /// <exception cref="ExpertIUnattendedLoginValidationPendingException">Thrown when there is an unattended login in progress.</exception>
        /// <param name="restriction">Restriction required</param>
        public SetRestrictionResult SetRemoteAccessRestriction(RemoteAccessRestriction restriction)
        {
            using (new RVTrace(myTraceDomain, "SetRemoteAccessRestriction"))
            {
                try
                {
                    // A fresh token with a new GUID is created for each call. The server's
                    // returned token carries the violating-connection count and is the one kept
                    // for release.
                    var restrictionToken = myRemoteAccessClient.SetRestriction(new RestrictionToken(restriction));

                    return new SetRestrictionResult(restrictionToken.NumberOfViolatingConnections,
                                                    new RestrictionReleaseToken(myRemoteAccessClient, restrictionToken));
                }
                catch (EndpointNotFoundException ex)
                {
                    // EndpointNotFoundException means nothing is listening on the pipe. Other
                    // communication failures, such as timeouts or a faulted channel, are not
                    // translated and reach the caller as-is.
                    throw new ExpertIServerNotAvailableException("Expert-i extension service is not available", ex);
                }
                catch (FaultException<ExpertIFaultDescription> faultException)
                {
                    // Only the listed exception types may be created from the fault detail; the
                    // set differs per operation and matches the documented exceptions.
                    throw faultException.Detail.CreateException(typeof (ExpertIServerNotReadyException),
                                                                typeof (ExpertIDisconnectClientFailedException),
                                                                typeof (ExpertIVncServerNotInstalledException),
                                                                typeof (ExpertIUnattendedLoginValidationPendingException));
                }
            }
        }

        /// <summary>
        /// Starts allowing incoming RemoteAccess connections, that is RemoteAccess proxies (m-viewers) may connect.
        /// an external client (initiator) can connect to the m-server (connectee)
        /// </summary>
        /// <exception cref="ExpertIServerNotAvailableException">Thrown when the RestrictionToken could not be returned (e.g. MXM was not running).</exception>
        /// <exception cref="ExpertIServerNotReadyException">Thrown when the Expert-i server is not ready.</exception>
        /// <exception cref="ExpertINoMoreConnectionRequestsPossibleException">Thrown when currently no more connections are allowed.</exception>
        /// <exception cref="ExpertIVncServerNotInstalledException">Thrown when the Vnc server is not installed correctly.</exception>
        /// <exception cref="ExpertIRestrictionException">Thrown when RemoteAccess changement failed (because of conflicting currently active restrictions).</exception>
        /// <exception cref="ExpertIUnattendedLoginValidationPendingException">Thrown when there is an unattended login in progress.</exception>
        /// <exception cref="ExpertISecurityException">Thrown when exceeding security constraints.</exception>
        /// <param name="accessCode">Access code</param>
        /// <param name="accessMode">Access mode</param>
        /// <param name="timeout">Gate will be open for this timespan</param>
        /// <returns></returns>
        public ConnectionRequestData AllowConnections(string accessCode, AccessModes accessMode, TimeSpan timeout)
        {
            using (new RVTrace(myTraceDomain, "AllowConnections"))
            {
                // Zero is reserved internally to mean "no timeout" for the two-argument overload,
                // so callers may not pass it explicitly. Negative spans are not rejected here.
                if (timeout == TimeSpan.Zero)
                {
                    throw new ArgumentException(
                        "Timespan.Zero is not allowed, use AllowConnections method without TimeSpan argument");
                }
                return AllowConnectionsImpl(accessCode, accessMode, timeout);
            }
        }

        /// <summary>
        /// Starts allowing incoming RemoteAccess connections, that is RemoteAccess proxies (m-viewers) may connect.
        /// an external client (initiator) can connect to the m-server (connectee)
        /// </summary>
        /// <exception cref="ExpertIServerNotAvailableException">Thrown when the RestrictionToken could not be returned (e.g. MXM was not running).</exception>
        /// <exception cref="ExpertIServerNotReadyException">Thrown when the Expert-i server is not ready.</exception>
        /// <exception cref="ExpertINoMoreConnectionRequestsPossibleException">Thrown when currently no more connections are allowed.</exception>
        /// <exception cref="ExpertIVncServerNotInstalledException">Thrown when the Vnc server is not installed correctly.</exception>
        /// <exception cref="ExpertIRestrictionException">Thrown when RemoteAccess changement failed (because of conflicting currently active restrictions).</exception>
        /// <exception cref="ExpertIUnattendedLoginValidationPendingException">Thrown when there is an unattended login in progress.</exception>
        /// <exception cref="ExpertISecurityException">Thrown when exceeding security constraints.</exception>
        /// <param name="accessMode">Access mode</param>
        /// <param name="accessCode">Access code</param>
        /// <returns></returns> 
        public ConnectionRequestData AllowConnections(string accessCode, AccessModes accessMode)
        {
            using (new RVTrace(myTraceDomain, "AllowConnections"))
            {
                return AllowConnectionsImpl(accessCode, accessMode, TimeSpan.Zero);
            }
        }

        private ConnectionRequestData AllowConnectionsImpl(string accessCode, AccessModes accessMode, TimeSpan timeout)
        {
            using (new RVTrace(myTraceDomain, "AllowConnectionsImpl"))
            {
                // Null is rejected, but an empty code is passed on to the server unchecked.
                if (accessCode == null)
                {
                    throw new ArgumentNullException("accessCode");
                }
                // Length is counted in UTF-16 chars; a code exactly MAX_PASSWORD_LEN long is
                // accepted.
                if (accessCode.Length > RemoteAccessConstants.MAX_PASSWORD_LEN)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.InvariantCulture, "Password exceed maximum length of {0}",
                                      RemoteAccessConstants.MAX_PASSWORD_LEN));
                }

                try
                {
                    // Note the server contract takes the timeout first, in a different parameter
                    // order from the public methods.
                    return myRemoteAccessClient.AllowConnections(timeout, accessCode, accessMode);
                }
                catch (EndpointNotFoundException ex)
                {
                    throw new ExpertIServerNotAvailableException("Expert-i extension service is not available", ex);
                }
                catch (FaultException<ExpertIFaultDescription> faultException)
                {
                    throw faultException.Detail.CreateException(typeof (ExpertIServerNotReadyException),
                                                                 typeof (ExpertINoMoreConnectionRequestsPossibleException),
                                                                 typeof (ExpertIVncServerNotInstalledException),
                                                                 typeof (ExpertIRestrictionException),
                                                                 typeof (ExpertIUnattendedLoginValidationPendingException),
                                                                 typeof (ExpertISecurityException));
                }
            }
        }

        /// <summary>
        /// Modifies the AccessMode of a client that is currently connected
        /// </summary>
        /// <exception cref="ExpertIServerNotAvailableException">Thrown when the RestrictionToken could not be returned (e.g. MXM was not running).</exception>
        /// <exception cref="ExpertIServerNotReadyException">Thrown when the Expert-i server is not ready.</exception>
        /// <exception cref="ExpertIDisconnectClientFailedException">Thrown when the Expert-i server failed to disconnect clients.</exception>
        /// <exception cref="ExpertIAccessModeNotAllowedException">Thrown when AccessMode is not allowed.</exception>
        /// <exception cref="ExpertIChangeAccessModeFailedException">Thrown when changing the AccessMode is not allowed.</exception>
        /// <exception cref="ExpertIVncServerNotInstalledException">Thrown when the Vnc server is not installed correctly.</exception>
        /// <exception cref="ExpertIUnattendedLoginValidationPendingException">Thrown when there is an unattended login in progress.</exception>
        /// <exception cref="ExpertISecurityException">Thrown when exceeding security constraints.</exception>
        /// <param name="accessMode"></param>
        /// <param name="clientUID">uid of client</param>      
        public void SetAccessMode(RemoteClientUid clientUID, AccessModes accessMode)
        {
            using (new RVTrace(myTraceDomain, "SetAccessMode"))
            {
                if (clientUID == null)
                {
                    throw new ArgumentNullException("clientUID");
                }
                try
                {
                    myRemoteAccessClient.SetAccessMode(clientUID, accessMode);
                }
                catch (EndpointNotFoundException ex)
                {
                    throw new ExpertIServerNotAvailableException("Expert-i extension service is not available", ex);
                }
                catch (FaultException<ExpertIFaultDescription> faultException)
                {
                    throw faultException.Detail.CreateException(typeof (ExpertIServerNotReadyException),
                                                                typeof (ExpertIDisconnectClientFailedException),
                                                                typeof (ExpertIAccessModeNotAllowedException),
                                                                typeof (ExpertIChangeAccessModeFailedException),
                                                                typeof (ExpertIVncServerNotInstalledException),
                                                                typeof (ExpertIUnattendedLoginValidationPendingException),
                                                                typeof (ExpertISecurityException));
                }
            }
        }

        /// <summary>
        /// Disconnects all clients
        /// </summary>
        /// <exception cref="ExpertIServerNotAvailableException">Thrown when the RestrictionToken could not be returned (e.g. MXM was not running).</exception>
        /// <exception cref="ExpertIServerNotReadyException">Thrown when the Expert-i server is not ready.</exception>
        /// <exception cref="ExpertIDisconnectClientFailedException">Thrown when the Expert-i server failed to disconnect clients.</exception>
        public void DisconnectAllClients()
        {
            using (new RVTrace(myTraceDomain, "DisconnectAllClients"))
            {
                try
                {
                    myRemoteAccessClient.DisconnectAllClients();
                }
                catch (EndpointNotFoundException ex)
                {
                    throw new ExpertIServerNotAvailableException("Expert-i extension service is not available", ex);
                }
                catch (FaultException<ExpertIFaultDescription> faultException)
                {
                    throw faultException.Detail.CreateException(typeof (ExpertIServerNotReadyException),
                                                                typeof (ExpertIDisconnectClientFailedException));
                }
            }
        }

        /// <summary>
        /// Gets the list of currently conected clients
        /// </summary>
        ///<exception cref="ExpertIServerNotAvailableException">Thrown when the RestrictionToken could not be returned (e.g. MXM was not running).</exception>
        ///<exception cref="ExpertIServerNotReadyException">Thrown when the Expert-i server is not ready.</exception>
        public IList<RemoteClientData> GetConnectedClients()
        {
            using (new RVTrace(myTraceDomain, "GetConnectedClients"))
            {
                try
                {
                    return myRemoteAccessClient.GetConnectedClients();
                }
                catch (EndpointNotFoundException ex)
                {
                    throw new ExpertIServerNotAvailableException("Expert-i extension service is not available", ex);
                }
                catch (FaultException<ExpertIFaultDescription> faultException)
                {
                    throw faultException.Detail.CreateException(typeof (ExpertIServerNotReadyException));
                }
            }
        }

        /// <summary>
        /// Gets the RequestData of a client.
        /// RequestData is the information sent in an allow connection request. 
        /// </summary>
        ///<exception cref="ExpertIServerNotAvailableException">Thrown when the RestrictionToken could not be returned (e.g. MXM was not running).</exception>
        ///<exception cref="ExpertIServerNotReadyException">Thrown when the Expert-i server is not ready.</exception>
        public ConnectionRequestData GetConnectionRequestData(string accessCode)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, "GetConnectionRequestData"))
            {
                if (accessCode == null)
                {
                    throw new ArgumentNullException("accessCode");
                }

                try
                {
                    // The access code is masked in the trace; only the returned data is logged.
                    trace.Info("accessCode={0}", "***");
                    ConnectionRequestData requestData = myRemoteAccessClient.GetConnectionRequestData(accessCode);
                    trace.Info("requestData={0}", requestData);
                    return requestData;
                }
                catch (EndpointNotFoundException ex)
                {
                    throw new ExpertIServerNotAvailableException("Expert-i extension service is not available", ex);
                }
                catch (FaultException<ExpertIFaultDescription> faultException)
                {
                    throw faultException.Detail.CreateException(typeof (ExpertIServerNotReadyException));
                }
            }
        }

        /// <summary>
        /// Gets the state of the remote access server
        /// </summary>
        ///<exception cref="ExpertIServerNotAvailableException">Thrown when the RestrictionToken could not be returned (e.g. MXM was not running).</exception>
        public ServerStateData GetServerStateData()
        {
            using (new RVTrace(myTraceDomain, "GetServerStateData"))
            {
                try
                {
                    return myRemoteAccessClient.GetServerStateData();
                }
                catch (EndpointNotFoundException ex)
                {
                    throw new ExpertIServerNotAvailableException("Expert-i extension service is not available", ex);
                }
                catch (FaultException<ExpertIFaultDescription> faultException)
                {
                    // CreateException is called here with no allowed types, unlike the other
                    // operations.
                    throw faultException.Detail.CreateException();
                }
            }
        }


        /// <summary>
        /// Posts a request to the RemoteAccess.
        /// The m-server must be configured correctly.
        /// </summary>
        ///<exception cref="ExpertIServerNotAvailableException">Thrown when the RestrictionToken could not be returned (e.g. MXM was not running).</exception>
        public int PostRequest(AbstractExpertIInternalRequestBase request)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, "PostRequest"))
            {
                try
                {
                    int result = myRemoteAccessClient.PostRequest(request);
                    // Logs only the runtime type name of the request, so a null request fails here
                    // with NullReferenceException, after the server call has completed.
                    trace.Info("request '{0}' returned {1}", request.GetType().Name, result);
                    return result;
                }
                catch (EndpointNotFoundException ex)
                {
                    throw new ExpertIServerNotAvailableException("Expert-i extension service is not available", ex);
                }
                catch (FaultException<ExpertIFaultDescription> faultException)
                {
                    throw faultException.Detail.CreateException();
                }
            }
        }

        /// <summary>
        /// Releases the RemoteAccess restriction
        /// </summary>
        /// <remarks>
        /// This method should normally not be called, use <see cref="SetRemoteAccessRestriction"/>and the returned <see cref="RestrictionReleaseToken"/> instead.
        /// If running, the Expert-i agent (m-server) will be restarted.</remarks>
        public bool ReleaseRemoteAccessRestriction(RestrictionToken restrictionToken)
        {
            using (new RVTrace(myTraceDomain, "ReleaseRemoteAccessRestriction"))
            {
                // Unlike the other calls, nothing is caught here, so raw WCF exceptions reach the
                // caller.
                return myRemoteAccessClient.ReleaseRestriction(restrictionToken);
            }
        }


        //
        // wcf support internal classes
        //
        private class RemoteAccessClientSvc : ClientBase<IRemoteAccessClient>
        {
            /// <summary>
            /// Exposes the protected Channel so the outer proxy can hold the typed contract. Each
            /// read returns the ClientBase channel, which is created when first used.
            /// </summary>
            public IRemoteAccessClient ServiceChannel
            {
                get { return Channel; }
            }

            public RemoteAccessClientSvc(Binding binding, EndpointAddress remoteAddress)
                : base(binding, remoteAddress)
            {
            }
        }
    }


    /// <summary>
    /// MessageInspector, is used in RemoteAccessClient to pass a MessageHeader to the server. 
    /// The Service will print the message header in trace, allowing the association
    /// between a service trace entry and a RemoteAccessProxy.
    /// </summary>
    internal class RemoteAccessProxyInspector : IContractBehavior, IClientMessageInspector
    {
        /// <summary>
        /// Back reference cleared by Close; it is never read in this class.
        /// </summary>
        private RemoteAccessProxy myProxy;
        
        /// <summary>
        /// message header, containing this client information
        /// </summary>
        private MessageHeader myClientProcessHeader;


        /// <summary>
        /// MessageHeader, containing this client's process name, to be used in WCF client.
        /// </summary>
        /// <param name="proxy">client proxy</param>
        /// <param name="clientName">client name, e.g. "MXM"</param>
        /// <param name="headerName">MessageHeader name</param>
        /// <param name="ns">name space</param>
        internal RemoteAccessProxyInspector(RemoteAccessProxy proxy, String clientName, String headerName, String ns)
        {
            myProxy = proxy;

            // Header value format is "pid@machine@client", for example "4711@WS01@MXM"; a null
            // client name becomes "<noClientName>".
            string clientProcessInfo =
                String.Format(CultureInfo.InvariantCulture, "{0}@{1}@{2}",
                              Process.GetCurrentProcess().Id, Environment.MachineName, clientName ?? "<noClientName>");

            // The header is built once and the same instance is added to every outgoing request.
            // mustUnderstand is false, so a server unaware of it still accepts the message.
            myClientProcessHeader = MessageHeader.CreateHeader(headerName, ns, null, false, clientProcessInfo);
        }


        /// <summary>
        /// disconnects from proxy (at RemoteAccessClient.Dispose()) 
        /// </summary>
        internal void Close()
        {
            myProxy = null;
        }


        #region IContractBehavior Members

        void IContractBehavior.AddBindingParameters(ContractDescription contractDescription,
                                                    ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }


        /// <summary>
        /// Client side behavior addition.
        /// </summary>
        /// <remarks>
        /// see http://msdn.microsoft.com/en-us/library/ms752176.aspx
        /// <para />
        /// In IContractBehavior implementations, the implementation's ApplyClientBehavior(contractDescription, endpoint, clientRuntime) method is called at client side proxy creation time by adding the provided IContractBehavior implementation to the ContractDescription.ContractBehaviors collection of the proxy's ContractDescription
        /// </remarks>
        void IContractBehavior.ApplyClientBehavior(ContractDescription contractDescription,
                                                   ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Registering itself as message inspector makes BeforeSendRequest run for every call
            // on this client.
            clientRuntime.MessageInspectors.Add(this);
        }


        void IContractBehavior.ApplyDispatchBehavior(ContractDescription contractDescription,
                                                     ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime)
        {
        }

        void IContractBehavior.Validate(ContractDescription contractDescription, ServiceEndpoint endpoint)
        {
        }

        #endregion


        #region IClientMessageInspector Members

        void IClientMessageInspector.AfterReceiveReply(ref Message reply, Object correlationState)
        {
        }


        Object IClientMessageInspector.BeforeSendRequest(ref Message request,
                                                          IClientChannel channel)
        {
            request.Headers.Add(myClientProcessHeader);

            // No correlation state is needed because AfterReceiveReply does nothing.
            return null;
        }

        #endregion
    }
}
