using System;
using System.Windows.Threading;

namespace ixroza.Applications.EntryLevel.Installer.Preconditions.Helper
{
    /// <summary>
    /// It allows to post operations to <see cref="Dispatcher"/>.
    /// </summary>
    internal sealed class DispatcherWrapper : IDispatcher
    {
        public Dispatcher CurrentDispatcher { get; set; }

        public void Invoke(Action callback)
        {
            // Dispatcher.Invoke blocks until the callback has run on the dispatcher thread;
            // CurrentDispatcher must be set first, or this throws.
            CurrentDispatcher.Invoke(callback);
        }
    }
}
