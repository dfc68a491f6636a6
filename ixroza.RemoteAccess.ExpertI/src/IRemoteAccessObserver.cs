/*
 * Disposable observer that is configured by flags and raises events for state changes, a lost
 * service connection and its own disposal.
 */
using System;

namespace ixroza.RemoteAccess.ExpertI
{
    public interface IRemoteAccessObserver : IDisposable
    {
        void Configure(ObserverConfiguration observerConfiguration);

        bool IsDisposed { get; }

        event EventHandler<StateChangedEventArgs> StateChanged;
        event EventHandler ServiceConnectionLost;
        event EventHandler Disposed;

    }
}
