/*
 * Contract for a handler that both logs and displays unhandled exceptions.
 */
using System;

namespace ixroza.RemoteAccess.ExpertI
{
    public interface IExpertIErrorHandler
    {
        void LogAndShowUnhandledException(Exception exception);
    }
}
