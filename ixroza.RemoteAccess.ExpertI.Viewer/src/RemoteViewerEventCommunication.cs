namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    using System;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// class to encapsulate event handling for Expert I remote viewer
    /// </summary>
    internal sealed class RemoteViewerEventCommunication: IDisposable
    {
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(RemoteViewerEventCommunication));

        /// <summary>
        /// true selects an auto-reset event waited on repeatedly; false selects a manual-reset
        /// event handled once.
        /// </summary>
        private readonly bool myIsMultipleInvocations;

        private string myEventName;

        private EventWaitHandle myEvent;

        private volatile bool myIsDisposed;

        private bool myIsCreatedNew;

        internal RemoteViewerEventCommunication(string eventConfigName, string eventTag, bool multipleInvocations)
        {
            using (var traceScope = new RVTrace(myTraceDomain, "RemoteViewerEventCommunication"))
            {
                this.myIsMultipleInvocations = multipleInvocations;
                // The event name suffix is the hex hash of the lowercased tag, so tags differing
                // only in case map to the same event.
                this.Create(eventConfigName, eventTag.ToLower().GetHashCode().ToString("x", CultureInfo.InvariantCulture));
            }
        }

        internal RemoteViewerEventCommunication(string eventConfigName, int eventTag, bool multipleInvocations)
        {
            using (var traceScope = new RVTrace(myTraceDomain, "RemoteViewerEventCommunication"))
            {
                this.myIsMultipleInvocations = multipleInvocations;
                this.Create(eventConfigName, eventTag.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void Create(string eventConfigName, string eventTag)
        {
            using (var traceScope = new RVTrace(myTraceDomain, "Create"))
            {
                // If the configured name is missing or blank, no event is created and IsValid
                // returns false.
                this.myEventName = RemoteViewerMainForm.GetAppConfigValue <string>(eventConfigName) as string;

                if (!string.IsNullOrWhiteSpace(this.myEventName))
                {
                    // to be backward compatible: append hash
                    this.myEventName += eventTag;
                    traceScope.Info("creating event '{0}'", this.myEventName);
                    // A named event is shared system-wide; IsCreatedNew is false when another
                    // process already created it.
                    this.myEvent = new EventWaitHandle(false, this.myIsMultipleInvocations ? EventResetMode.AutoReset : EventResetMode.ManualReset, this.myEventName, out this.myIsCreatedNew);
                    traceScope.Info("event '{0}' created, IsCreatedNew={1}", this.myEventName, this.myIsCreatedNew);
                }
            }
        }

        internal void LaunchWait(Form mainForm, Action callbackAction)
        {
            using (var traceScope = new RVTrace(myTraceDomain, "LaunchWait"))
            {
                // launch waiting in worker thread
                ThreadPool.QueueUserWorkItem(obj => this.WaitForEventSignaledAndLaunchAction(mainForm, callbackAction));
            }
        }

        /// <summary>
        /// wait for event synchronously: enqueue callback action on event
        /// must be called by a non-GUI thread (to not block the GUI thread which must not handle the enqueued action)
        /// </summary>
        /// <param name="mainForm">main form (on this form foreground activation shall be enqueued)</param>
        /// <param name="callbackAction">callback method</param>
        internal void WaitForEventSignaledAndLaunchAction(Form mainForm, Action callbackAction)
        {
            using (var traceScope = new RVTrace(myTraceDomain, "WaitForEventSignaledAndLaunchAction"))
            {
                traceScope.Info("waiting for event '{0}'...", RVTrace.SafeRef(this.myEventName));

                // the thread may wait 2-3 days or even end without that an event has been signalled
                var waitEvent = this.myEvent;
                while (this.WaitSignaled(waitEvent))
                {
                    // some additional precaution: check for disposed object; this way the (temp file) foreground activation event (with empty filename) will be ignored
                    if (this.myIsDisposed)
                    {
                        traceScope.Info("skip action for '{0}' because object is disposed", RVTrace.SafeRef(this.myEventName));
                        break;
                    }

                    // start foreground activation within the GUI thread
                    if (mainForm != null)
                    {
                        traceScope.Info("event '{0}' signalled, enqueue action {1}", RVTrace.SafeRef(this.myEventName), callbackAction.GetType().FullName);
                        // BeginInvoke requires the form's handle to exist and runs the action on
                        // the GUI thread.
                        mainForm.BeginInvoke(new EventHandler((obj, ev) => callbackAction()));
                    }
                    else
                    {
                        traceScope.Info("event '{0}' signalled, call action {1}", RVTrace.SafeRef(this.myEventName), callbackAction.GetType().FullName);
                        callbackAction();
                    }

                    // one-time registered event handler leave here
                    if (!this.myIsMultipleInvocations)
                    {
                        break;
                    }
                }

                // After Dispose, myEventName is still set, but myEvent is null.
                traceScope.Info("waiting for event '{0}' finished", this.myEventName);
            }
        }

        private bool WaitSignaled(EventWaitHandle waitEvent)
        {
            if (waitEvent == null || this.myIsDisposed)
            {
                return false;
            }

            try
            {
                return waitEvent.WaitOne();
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }

        /// <summary>
        /// check whether event object has been created new -> no other instance running
        /// </summary>
        /// <returns><coe>true</coe> if the event has been created new - no other viewer running</returns>
        internal bool IsCreatedNew()
        {
            using (var traceScope = new RVTrace(myTraceDomain, "IsCreatedNew"))
            {
                traceScope.Info("IsCreatedNew('{0}') = {1}", this.myEventName, this.myIsCreatedNew);
                return this.myIsCreatedNew;
            }
        }

        /// <summary>
        /// check whether event object has been properly initialized
        /// </summary>
        /// <returns><coe>true</coe> if the event object has a proper reference; <coe>false</coe>: initialization failed</returns>
        internal bool IsValid()
        {
            using (var traceScope = new RVTrace(myTraceDomain, "IsValid"))
            {
                traceScope.Info("IsValid('{0}') = {1}", this.myEventName, this.myEvent != null);
                return this.myEvent != null;
            }
        }

        /// <summary>
        /// set event object to signalled state
        /// </summary>
        internal void Signal()
        {
            using (var traceScope = new RVTrace(myTraceDomain, "Signal"))
            {
                traceScope.Info("signal event '{0}'", this.myEventName);
                if (this.myEvent != null)
                {
                    this.myEvent.Set();
                }
            }
        }

        internal void Reset()
        {
            if (this.myEvent != null)
            {
                this.myEvent.Reset();
            }
        }

        /// <summary>
        /// cleanup
        /// </summary>
        public void Dispose()
        {
            using (var traceScope = new RVTrace(myTraceDomain, "Dispose"))
            {
                this.myIsDisposed = true;
                traceScope.Info("dispose for {0}", RVTrace.SafeRef(this.myEventName));
                if (this.myEvent != null)
                {
                    // Only the creator signals on dispose to wake its own waiter; a non-creator
                    // setting the shared event would wake the other instance's waiter.
                    if (this.myIsCreatedNew)
                    {
                        // stop waiting for event loop
                        this.myEvent.Set();
                    }
                    // The handle is closed right after Set; a waiter that then waits on the
                    // disposed handle stops waiting.
                    this.myEvent.Dispose();
                    this.myEvent = null;
                }
            }
        }
    }
}
