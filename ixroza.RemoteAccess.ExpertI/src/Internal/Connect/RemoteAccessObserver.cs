/*
 * Keeps a duplex WCF connection over a named pipe to the remote access service and turns the
 * service's callbacks into .NET events. Init reads the pipe address from a config file and
 * attaches an inspector that stamps each outgoing message with a header naming this process,
 * machine and client. State changes are queued and drained in order on the thread pool, message
 * bus events are forwarded there too, and the two unattended login requests are answered
 * synchronously from subscribed handlers. A channel fault or close raises ServiceConnectionLost; a
 * server stopped message disposes the observer, which closes the channel and raises Disposed.
 */
namespace ixroza.RemoteAccess.ExpertI.Internal.Connect
{
  using System;
  using System.Collections.Concurrent;
  using System.Collections.Specialized;
  using System.Diagnostics;
  using System.Globalization;
  using System.IO;
  using System.ServiceModel;
  using System.ServiceModel.Channels;
  using System.ServiceModel.Description;
  using System.ServiceModel.Dispatcher;
  using System.Threading;

  /// <summary>
  /// UseSynchronizationContext = false means callbacks are not posted to a synchronization context
  /// captured when the channel opened; they run on WCF threads.
  /// </summary>
  [CallbackBehavior(UseSynchronizationContext = false)]
  internal sealed class RemoteAccessObserver : IRemoteAccessObserver, IDisposable, IRemoteAccessClientObserver,
                                               IRemoteAccessClientCallback, IRemoteAccessServiceHandler
  {
    private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(RemoteAccessObserver));
    private RemoteAccessObserverClientSvc myRemoteAccessObserverService;
    private IRemoteAccessClientObserver myRemoteAccessClientObserver;
    private RemoteAccessObserverInspector myObserverProxyInspector;
    /// <summary>
    /// Holds state updates that have been received but not yet passed to StateChanged;
    /// ServerStateChanged fills it and CallStateChangedOnRegisteredClients drains it.
    /// </summary>
    private ConcurrentQueue<ServerStateData> myStateDataChangedQueue = new ConcurrentQueue<ServerStateData>();
    /// <summary>
    /// Serializes draining, so updates reach StateChanged one at a time and in arrival order even
    /// when several thread pool items run at once.
    /// </summary>
    private object myStateChangeEventDeliveryLock = new object();
    private IExpertIErrorHandler myErrorHandler;
    private string myClientName;
    /// <summary>
    /// Volatile because Dispose sets it on one thread while callback and thread pool code read it
    /// on others.
    /// </summary>
    private volatile bool myIsDisposed;

    internal RemoteAccessObserver(string clientName, IExpertIErrorHandler errorHandler)
    {
      using (new RVTrace(myTraceDomain, "RemoteAccessObserver"))
      {
        myClientName = clientName;
        // A null error handler is rejected, while clientName may be null; the inspector then sends
        // <noClientName>.
        myErrorHandler = errorHandler ?? throw new ArgumentNullException("errorHandler");
        Init();
      }
    }

    private void Init()
    {
      using (new RVTrace(myTraceDomain, "Init"))
      {
        // The %MED_CONFIG% part is expanded by TranslateEnvironments before the file is read; its
        // ExtensionServiceObserverNamedPipe key must hold the pipe address.
        NameValueCollection clientAppSettings = RemoteAccessSettings.ReadConfigValuesFromFile(
          RemoteAccessSettings.TranslateEnvironments(@"%MED_CONFIG%\Services\RemoteAccess\ixroza.RemoteAccess.ExpertI.ClientAppSettings.config"));

        myObserverProxyInspector = new RemoteAccessObserverInspector(this, myClientName, "EXPERTICLIENTSVRINFO", "urn:siemens-ixroza:RemoteAccess.ExpertI");
        EndpointAddress endpointAddress = new EndpointAddress(clientAppSettings["ExtensionServiceObserverNamedPipe"]);
        myRemoteAccessObserverService = new RemoteAccessObserverClientSvc(this, RemoteAccessProxy.CreateStandardNamedPipeClientBinding(clientAppSettings), endpointAddress);
        // The inspector is added before Channel is read on the next line, because reading
        // ClientBase.Channel builds the channel from the endpoint description; a behavior added
        // later would not take effect.
        myRemoteAccessObserverService.Endpoint.Contract.Behaviors.Add(myObserverProxyInspector);
        myRemoteAccessClientObserver = myRemoteAccessObserverService.ServiceChannel;

        ((ICommunicationObject)myRemoteAccessObserverService).Faulted += OnChannelFaulted;
        ((ICommunicationObject)myRemoteAccessObserverService).Closed += OnChannelClosed;
      }
    }

    public void Dispose()
    {
      using (RVTrace trace = new RVTrace(myTraceDomain, "Dispose"))
      {
        // Calls after the first do nothing; the flag is set before any cleanup, so callbacks
        // arriving meanwhile already see the object as disposed.
        if (!myIsDisposed)
        {
          myIsDisposed = true;

          if (myRemoteAccessObserverService != null)
          {
            ((ICommunicationObject)myRemoteAccessObserverService).Faulted -= OnChannelFaulted;
            ((ICommunicationObject)myRemoteAccessObserverService).Closed -= OnChannelClosed;

            try
            {
              // Close is skipped on a faulted channel, where it would throw a
              // CommunicationException.
              if (myRemoteAccessObserverService.State != CommunicationState.Faulted)
                myRemoteAccessObserverService.Close();

              ((IDisposable)myRemoteAccessObserverService).Dispose();
            }
            catch (CommunicationException exception)
            {
              trace.Info("exception during closing observer ignored, {0}", exception);
            }
            catch (PipeException exception)
            {
              trace.Info("exception during closing observer ignored, {0}", exception);
            }
            catch (TimeoutException exception)
            {
              trace.Info("exception during closing observer ignored, {0}", exception);
              // After a timed-out close, the channel is aborted to tear it down at once.
              myRemoteAccessObserverService.Abort();
            }


            myRemoteAccessObserverService = null;
            myRemoteAccessClientObserver = null;

            if (myObserverProxyInspector != null)
            {
              myObserverProxyInspector.Close();
              myObserverProxyInspector = null;
            }
          }

          myErrorHandler = null;

          // Disposed is raised last, after the channel and error handler are released, so its
          // handlers already see IsDisposed as true.
          var hndlr = Disposed;
          if (hndlr != null)
            hndlr.DynamicInvoke(this, EventArgs.Empty);
        }
      }
    }

    public bool IsDisposed
    {
      get
      {
        return myIsDisposed;
      }
    }

    private void OnChannelFaulted(object sender, EventArgs args)
    {
      using (new RVTrace(myTraceDomain, "OnChannelFaulted"))
      {
        OnChannelClosed(sender, args);
      }
    }

    private void OnChannelClosed(object sender, EventArgs args)
    {
      using (new RVTrace(myTraceDomain, "OnChannelClosed"))
      {
        // Nothing is reported once Dispose has started.
        if (!myIsDisposed)
        {
          // may not run on the object server's thread
          ThreadPool.QueueUserWorkItem(obj =>
          {
            var callback = ServiceConnectionLost;
            if (callback != null)
              callback.DynamicInvoke(this, EventArgs.Empty);
          });
        }
      }
    }

    public void Configure(ObserverConfiguration observerConfiguration)
    {
      using (new RVTrace(myTraceDomain, "Configure"))
      {
        myRemoteAccessClientObserver.Configure(observerConfiguration);
      }
    }

    public void ConfigureMessageBusDelivery(MessageBusObserverConfiguration observerConfiguration)
    {
      using (new RVTrace(myTraceDomain, "ConfigureMessageBusDelivery"))
      {
        myRemoteAccessClientObserver.ConfigureMessageBusDelivery(observerConfiguration);
      }
    }

    public void ConfigureVerifyUnattendedLogin(ObserverConfiguration observerConfiguration)
    {
      using (new RVTrace(myTraceDomain, "ConfigureVerifyUnattendedLogin"))
      {
        myRemoteAccessClientObserver.ConfigureVerifyUnattendedLogin(observerConfiguration);
      }
    }

    /// <summary>
    /// Each call enqueues one update and schedules one drain; a drain may find the queue already
    /// emptied by an earlier one, so the counts of drains and of raised events need not match.
    /// </summary>
    public void ServerStateChanged(ServerStateData serverStateData)
    {
      using (new RVTrace(myTraceDomain, "ServerStateChanged"))
      {
        // the callback can not run concurrently, need an additional queue
        myStateDataChangedQueue.Enqueue(serverStateData);

        // may not run on the object server's thread
        ThreadPool.QueueUserWorkItem(obj => CallStateChangedOnRegisteredClients());
      }
    }

    internal void CallStateChangedOnRegisteredClients()
    {
      using (new RVTrace(myTraceDomain, "CallStateChangedOnRegisteredClients"))
      {
        // After Dispose, any updates still queued are never delivered.
        if (!myIsDisposed)
        {
          try
          {
            EventHandler<StateChangedEventArgs> callback = StateChanged;
            // Without a StateChanged subscriber the queue is left intact, and its updates go out
            // with the first drain that finds one.
            if (callback != null)
            {
              lock (myStateChangeEventDeliveryLock)
              {
                ServerStateData serverStateData = null;
                // Dequeuing inside the lock keeps FIFO order across threads; if a handler throws,
                // the remaining updates stay queued for the next drain.
                while (myStateDataChangedQueue.TryDequeue(out serverStateData))
                {
                  callback(this, new StateChangedEventArgs(serverStateData));
                }
              }
            }
          }
          catch (Exception exception)
          {
            if (!myIsDisposed)
            {
              // Copied to a local because Dispose may set the field to null on another thread at
              // any moment.
              IExpertIErrorHandler errorHandler = myErrorHandler;
              if (errorHandler != null)
                errorHandler.LogAndShowUnhandledException(exception);
            }
          }
        }
      }
    }

    public void MessageBusEvent(ExpertIMessageBusRequest request)
    {
      using (RVTrace trace = new RVTrace(myTraceDomain, "MessageBusEvent"))
      {
        trace.Info("message bus event {0} received", request);

        // A server stopped request is not forwarded to MessageBusEventReceived; it disposes this
        // observer instead.
        if (request is ExpertIServerStoppedRequest)
        {
          trace.Info("disposing observer due to message bus request");

          // may not run on the object server's thread
          ThreadPool.QueueUserWorkItem(obj => Dispose());
          return;
        }
        else
        {
          // may not run on the object server's thread
          ThreadPool.QueueUserWorkItem(obj => CallMessageBusEventOnClient(request));
        }
      }
    }

    /// <summary>
    /// Runs on a thread pool thread; the handler runs even after Dispose, and only the error report
    /// checks the disposed flag.
    /// </summary>
    private void CallMessageBusEventOnClient(ExpertIMessageBusRequest request)
    {
      using (RVTrace trace = new RVTrace(myTraceDomain, "CallMessageBusEventOnClient"))
      {
        try
        {
          trace.Info("handling message bus event {0}", request);

          EventHandler<MessageBusEventArgs> callback = MessageBusEventReceived;
          if (callback != null)
          {
            trace.Info("calling client handler '{0}'", callback.Method.Name);
            callback(this, new MessageBusEventArgs(request));
          }
        }
        catch (Exception exception)
        {
          if (!myIsDisposed)
          {
            IExpertIErrorHandler errorHandler = myErrorHandler;
            if (errorHandler != null)
              errorHandler.LogAndShowUnhandledException(exception);
          }
        }
      }
    }

    /// <summary>
    /// Answers the service synchronously with the access mode that a VerifyUnattendedLogin handler
    /// writes into remoteClientData.AccessMode; the handler sees the configured timeout and access
    /// modes through the event arguments.
    /// </summary>
    public LoginRequestResult VerifyUnattendedLoginRequest(RemoteClientData remoteClientData, VerifyUnattendedLoginRequestParameter requestParameter)
    {
      using (new RVTrace(myTraceDomain, "VerifyUnattendedLoginRequest"))
      {
        try
        {
          EventHandler<VerifyUnattendedLoginEventArgs> callback = VerifyUnattendedLogin;
          if (callback != null)
          {
            // define a default (fail secure) behavior if nobody is answering
            remoteClientData.AccessMode = AccessModes.NoAccess;

            var eventArgs = new VerifyUnattendedLoginEventArgs(remoteClientData)
            {
              ConfirmationTimeout = requestParameter.ConfirmationTimeout,
              TimeoutAccessMode = requestParameter.TimeoutAccessMode,
              ConfirmedAccessMode = requestParameter.ConfirmedAccessMode,
              NonConfirmedAccessMode = requestParameter.NonConfirmedAccessMode,
              ScreenLockedAccessMode = requestParameter.ScreenLockedAccessMode,
            };

            callback(this, eventArgs);

            // A refusal carries the resource id REJECT_REASON_REFUSED, any granted mode comes back
            // without a reason, and the login type is taken from the client data.
            return remoteClientData.AccessMode == AccessModes.NoAccess
              ? new LoginRequestResult(remoteClientData.AccessMode, "REJECT_REASON_REFUSED", remoteClientData.LoginType)
              : new LoginRequestResult(remoteClientData.AccessMode, remoteClientData.LoginType);
          }
        }
        catch (Exception exception)
        {
          if (!myIsDisposed)
            myErrorHandler.LogAndShowUnhandledException(exception);
        }

        // Reached when nobody subscribes or the handler throws: access is denied with the
        // UnattendedLogin login type and no reason.
        return new LoginRequestResult(AccessModes.NoAccess, SessionLoginType.UnattendedLogin);
      }
    }

    public FindUnattendedLoginHandlerEventArgs FindUnattendedLoginHandlerRequest()
    {
      using (new RVTrace(myTraceDomain, "FindUnattendedLoginHandlerRequest"))
      {
        try
        {
          EventHandler<FindUnattendedLoginHandlerEventArgs> callback = FindUnattendedLoginHandler;
          // catch all exceptions as they come from the client's code
          if (callback != null)
          {
            // Handlers set the flags on this object, which is sent back as the answer.
            var result = new FindUnattendedLoginHandlerEventArgs();
            callback(this, result);
            return result;
          }
        }
        catch (Exception exception)
        {
          if (!myIsDisposed)
            myErrorHandler.LogAndShowUnhandledException(exception);
        }

        // Without a subscriber, or after an exception, all four flags are false.
        return new FindUnattendedLoginHandlerEventArgs();
      }
    }

    /// <summary>
    /// StateChanged, MessageBusEventReceived and ServiceConnectionLost are raised here from thread
    /// pool work items; VerifyUnattendedLogin and FindUnattendedLoginHandler run on the thread of
    /// the incoming service call; Disposed runs on whichever thread calls Dispose.
    /// </summary>
    public event EventHandler<StateChangedEventArgs> StateChanged;
    public event EventHandler<MessageBusEventArgs> MessageBusEventReceived;
    public event EventHandler<VerifyUnattendedLoginEventArgs> VerifyUnattendedLogin;
    public event EventHandler<FindUnattendedLoginHandlerEventArgs> FindUnattendedLoginHandler;
    public event EventHandler ServiceConnectionLost;
    public event EventHandler Disposed;

    /// <summary>
    /// Exposes the protected Channel of DuplexClientBase so Init can keep the typed proxy; the
    /// callback instance passed in receives the service's calls.
    /// </summary>
    private class RemoteAccessObserverClientSvc : DuplexClientBase<IRemoteAccessClientObserver>
    {
      public IRemoteAccessClientObserver ServiceChannel { get { return Channel; } }

      public RemoteAccessObserverClientSvc(IRemoteAccessClientCallback callbackInstance, System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress)
        : base(callbackInstance, binding, remoteAddress)
      {
      }
    }
  }

  /// <summary>
  /// Attached as a contract behavior, it registers itself as a client message inspector and adds
  /// the identifying header to each outgoing message.
  /// </summary>
  internal sealed class RemoteAccessObserverInspector : IContractBehavior, IClientMessageInspector
  {
    private RemoteAccessObserver myObserverProxy;
    private MessageHeader myClientProcessHeader;

    internal RemoteAccessObserverInspector(RemoteAccessObserver observerProxy, string clientName, string headerName, string ns)
    {
      myObserverProxy = observerProxy;
      // The value has the form <process id>@<machine name>@<client name>, e.g. 1234@PC1@client,
      // and is built once per observer.
      string customValue = string.Format(CultureInfo.InvariantCulture, "{0}@{1}@{2}",
        Process.GetCurrentProcess().Id, Environment.MachineName, clientName ?? "<noClientName>");
      // With no actor and mustUnderstand false, the service may ignore the header; the same header
      // instance is added to every request.
      myClientProcessHeader = MessageHeader.CreateHeader(headerName, ns, null, false, customValue);
    }

    internal void Close()
    {
      // Only releases the reference to the observer.
      myObserverProxy = null;
    }

    #region IContractBehavior Members

    void IContractBehavior.AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
    {
    }

    void IContractBehavior.ApplyClientBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, ClientRuntime clientRuntime)
    {
      clientRuntime.MessageInspectors.Add(this);
    }

    void IContractBehavior.ApplyDispatchBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime)
    {
    }

    void IContractBehavior.Validate(ContractDescription contractDescription, ServiceEndpoint endpoint)
    {
    }

    #endregion

    #region IClientMessageInspector Members

    void IClientMessageInspector.AfterReceiveReply(ref Message reply, object correlationState)
    {
    }

    object IClientMessageInspector.BeforeSendRequest(ref Message request, IClientChannel channel)
    {
      // No correlation state is returned, so AfterReceiveReply gets null and leaves the reply
      // untouched.
      request.Headers.Add(myClientProcessHeader);

      return null;
    }

    #endregion
  }
}
