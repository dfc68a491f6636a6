using System;
using System.Windows.Threading;

namespace ixroza.Applications.EntryLevel.Installer.Preconditions.Helper
{
    /// <summary>
    /// It allows to post operations to <see cref="Dispatcher"/>.
    /// </summary>
    internal interface IDispatcher
    {
        /// <summary>
        /// Must be assigned before Invoke is called.
        /// </summary>
        Dispatcher CurrentDispatcher { get; set; }

        void Invoke(Action callback);
    }
}
