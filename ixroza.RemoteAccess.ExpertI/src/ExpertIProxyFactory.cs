using System;
using System.Diagnostics;
using System.Drawing;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using ixroza.RemoteAccess.ExpertI.Internal;
using ixroza.RemoteAccess.ExpertI.Internal.Connect;

namespace ixroza.RemoteAccess.ExpertI
{
    /// <summary>
    /// Entry point for clients; test hooks can replace each created proxy with a preset instance.
    /// </summary>
    public static class ExpertIProxyFactory
    {
        #region fields
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(ExpertIProxyFactory));
        private static IRemoteAccessServiceProxy myTestServiceProxy;
        private static IRemoteAccessInternalServiceProxy myTestInternalServiceProxy;
        private static IRemoteAccessObserver myTestObserverProxy;
        private static IRemoteAccessSettings myRemoteAccessSettings = new RemoteAccessSettings();
        private static object myLock = new object();
        private static Bitmap myExpertIStatusActiveIcon;
        private static Bitmap myExpertIStatusInactiveIcon;
        private static Bitmap myExpertIStatusPendingIcon;
        private static Bitmap myExpertIStatusErrorIcon;
        #endregion fields

        #region methods
        /// <summary>
        /// Creates a service proxy that can be used to interact with a remote access server available on this machine
        /// An instance of your application which wants to communicate with RemoteAccess shall use this class for interaction
        /// </summary>
        /// <param name="clientName">a name that identifies your client application, e.g. the name of your executable</param>
        /// <returns>a proxy instance that can be used to send requests to a running instance of a remote acces server</returns>
        public static IRemoteAccessServiceProxy CreateServiceProxy(string clientName)
        {
            using (new RVTrace(myTraceDomain, "CreateServiceProxy"))
            {
                if (string.IsNullOrEmpty(clientName))
                {
                    throw new ArgumentException("The argument 'clientName' has to identify your client application and must not be null or empty");
                }
    
                // A test proxy set through SetServiceProxyForTest is returned to every caller and
                // clientName is otherwise ignored.
                if (myTestServiceProxy != null)
                {
                    return myTestServiceProxy; // no need to cast here as this method returns as interface type ..
                }
                return new RemoteAccessProxy(clientName);
            }
        }

        /// <summary>
        /// Creates an observer proxy that can be used to get information about remote access server connections.
        /// </summary>
        /// <param name="clientName">a name that identifies your client application, e.g. the name of your executable</param>
        /// <param name="errorHandler">an error handler instance that allows error reporting for this client</param>
        /// <returns>an observer proxy instance that can be used to monitor connection of the remote access server</returns>
        public static IRemoteAccessObserver CreateObserverProxy(string clientName, IExpertIErrorHandler errorHandler)
        {
            using (new RVTrace(myTraceDomain, "CreateObserverProxy"))
            {
                if (string.IsNullOrEmpty(clientName))
                {
                    throw new ArgumentException("The argument 'clientName' has to identify your client application and must not be null or empty");
                }
    
                if (errorHandler == null)
                {
                    throw new ArgumentNullException("errorHandler");
                }

                if (myTestObserverProxy != null)
                {
                    return myTestObserverProxy; // no need to cast here as this method returns as interface type ..
                }
                return new RemoteAccessObserver(clientName, errorHandler);
            }
        }

        /// <summary>
        /// Closes a proxy that was created by this factory
        /// </summary>
        /// <param name="clientProxy">the proxy instance to be closed</param>
        public static void CloseProxy(IDisposable clientProxy)
        {
            using (new RVTrace(myTraceDomain, "CloseProxy"))
            {
                if (clientProxy == null)
                {
                    throw new ArgumentNullException("clientProxy");
                }

                // Closing a proxy is just disposing it; the factory keeps no record of proxies it
                // created.
                clientProxy.Dispose();
            }
        }

        /// <summary>
        /// Creates an internal service proxy which can be used for testing
        /// </summary>
        /// <param name="clientName">a name that identifies your client application, e.g. the name of your executable</param>
        /// <returns>a proxy instance that can be used to to internal tests</returns>
        internal static IRemoteAccessInternalServiceProxy CreateInternalServiceProxy(string clientName)
        {
            using (new RVTrace(myTraceDomain, "CreateInternalServiceProxy"))
            {
                if (string.IsNullOrEmpty(clientName))
                {
                    throw new ArgumentException("The argument 'clientName' has to identify your client application and must not be null or empty");
                }
    
                if (myTestInternalServiceProxy != null)
                {
                    return myTestInternalServiceProxy;
                }
                return new RemoteAccessProxy(clientName);
            }
        }

        /// <summary>
        /// Determines if the extension server is up and running.
        /// </summary>
        /// <param name="waitTime">time to wait until the service should start. Should be 0 if you don't want to wait.</param>
        /// <returns>True if the extension service is running, false if not</returns>
        public static bool WaitForExtensionServiceIsRunning(TimeSpan waitTime)
        {
            using (new RVTrace(myTraceDomain, "WaitForExtensionServiceIsRunning"))
            {
                // The event is granted full control to everyone so processes under other accounts
                // can open or create the same named event.
                var evs = new EventWaitHandleSecurity();
                evs.AddAccessRule(new EventWaitHandleAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), EventWaitHandleRights.FullControl, AccessControlType.Allow));

                bool createdNew;
                // Opens the named event or creates it unset if the service has not; a newly
                // created event stays unset until the service signals it, so the wait times out.
                using (var eventWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, RemoteAccessConstants.ExtensionServiceUpAndRunningEvent, out createdNew, evs))
                {
                    // TimeSpan.Zero only tests the current state without blocking.
                    return eventWaitHandle.WaitOne(waitTime);
                }
            }
        }

        internal static void SetServiceProxyForTest(IRemoteAccessServiceProxy serviceProxy)
        {
            myTestServiceProxy = serviceProxy;
        }

        internal static void SetInternalServiceProxyForTest(IRemoteAccessInternalServiceProxy serviceProxy)
        {
            myTestInternalServiceProxy = serviceProxy;
        }

        internal static void SetObserverProxyForTest(IRemoteAccessObserver observerProxy)
        {
            myTestObserverProxy = observerProxy;
        }

        internal static void SetSettingsForTest(IRemoteAccessSettings settings)
        {
            myRemoteAccessSettings = settings ?? new RemoteAccessSettings();
        } 
        #endregion methods

        #region properties
        public static Bitmap ExpertIStatusActiveIcon
        {
            get
            {
                // Icons are loaded once under a lock and then shared; callers get the same Bitmap
                // each time and must not dispose it.
                lock (myLock)
                {
                    if (myExpertIStatusActiveIcon == null)
                    {
                        myExpertIStatusActiveIcon = Resources.ExpertIStatusActive;
                    }

                    return myExpertIStatusActiveIcon;
                }
            }
        }

        public static Bitmap ExpertIStatusErrorIcon
        {
            get
            {
                lock (myLock)
                {
                    if (myExpertIStatusErrorIcon == null)
                    {
                        myExpertIStatusErrorIcon = Resources.ExpertIStatusError;
                    }

                    return myExpertIStatusErrorIcon;
                }
            }
        }

        public static Bitmap ExpertIStatusInactiveIcon
        {
            get
            {
                lock (myLock)
                {
                    if (myExpertIStatusInactiveIcon == null)
                    {
                        myExpertIStatusInactiveIcon = Resources.ExpertIStatusInactive;
                    }

                    return myExpertIStatusInactiveIcon;
                }
            }
        }

        public static Bitmap ExpertIStatusPendingIcon
        {
            get
            {
                lock (myLock)
                {
                    if (myExpertIStatusPendingIcon == null)
                    {
                        myExpertIStatusPendingIcon = Resources.ExpertIStatusPending;
                    }

                    return myExpertIStatusPendingIcon;
                }
            }
        }

        internal static IRemoteAccessSettings RemoteAccessSettings
        {
            get
            {
                return myRemoteAccessSettings;
            }
        }

        /// <summary>
        /// Returns an ExpertIServerShutdownResult as int: NotRunning, Accepted,
        /// ProzessNotExitedAfterTimeout or Exception.
        /// </summary>
        internal static int ShutdownServer(ExpertIServerShutdownMode shutdownMode, TimeSpan waitTimeForProcessExit)
        {
            using (var trace = new RVTrace(myTraceDomain, "ShutdownServer"))
            {
                trace.Info("shutdown mode {0}", shutdownMode);

                if (!WaitForExtensionServiceIsRunning(TimeSpan.Zero))
                {
                    trace.Info("ExpertI service not running, no shut down necessary");
                    return (int)ExpertIServerShutdownResult.NotRunning;
                }

                try
                {
                    // The client name carries this process id so the server can tell shutdown
                    // requests from different callers apart.
                    using (var con = CreateServiceProxy("ShutdownServerPID" + Process.GetCurrentProcess().Id))
                    {
                        if (waitTimeForProcessExit == TimeSpan.Zero)
                        {
                            var expertIServerProcessId = ((IRemoteAccessInternalServiceProxy)con).PostRequest(new ExpertIServerShutdownRequest(shutdownMode));
                            trace.Info("extension service with pid {0} requested to shut down", expertIServerProcessId);
                        }
                        else
                        {
                            // A request with mode None first obtains the server process id, so the
                            // process handle can be opened before the real shutdown is sent.
                            var expertIServerProcessId = ((IRemoteAccessInternalServiceProxy)con).PostRequest(new ExpertIServerShutdownRequest(ExpertIServerShutdownMode.None));
                            trace.Info("extension service detected running with pid {0}", expertIServerProcessId);

                            // The handle is taken before the shutdown request; opening it
                            // afterwards could fail once the process has already exited.
                            using (var process = Process.GetProcessById(expertIServerProcessId))
                            {
                                expertIServerProcessId = ((IRemoteAccessInternalServiceProxy)con).PostRequest(new ExpertIServerShutdownRequest(shutdownMode));
                                trace.Info("extension service with pid {0} requested to shut down, waiting {1} for process exit...", expertIServerProcessId, waitTimeForProcessExit);

                                // Converting to int milliseconds overflows for waits longer than
                                // about 24.8 days.
                                if (process.WaitForExit((int)waitTimeForProcessExit.TotalMilliseconds))
                                {
                                    trace.Info("extension service process {0} exited", expertIServerProcessId);
                                }
                                else
                                {
                                    trace.Info("extension service process {0} not exited after {1}", expertIServerProcessId, waitTimeForProcessExit);
                                    return (int)ExpertIServerShutdownResult.ProzessNotExitedAfterTimeout;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    trace.Error(e);
                    return (int)ExpertIServerShutdownResult.Exception;
                }

                return (int) ExpertIServerShutdownResult.Accepted;
            }
        }
        #endregion properties
    }
}
