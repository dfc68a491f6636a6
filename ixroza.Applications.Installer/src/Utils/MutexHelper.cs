using System;
using System.Threading;

namespace ixroza.Applications.Installer.Utils
{
    /// <summary>
    /// Passes the call to Mutex.OpenExisting.
    /// </summary>
    internal sealed class MutexHelper : IMutexHelper
    {
        public IDisposable OpenExisting(string name)
        {
            return Mutex.OpenExisting(name);
        }
    }
}
