using System;

namespace ixroza.Applications.Installer.Utils
{
    /// <summary>
    /// Opens a named system mutex; throws WaitHandleCannotBeOpenedException when none exists.
    /// </summary>
    interface IMutexHelper
    {
        IDisposable OpenExisting(string name);
    }
}
