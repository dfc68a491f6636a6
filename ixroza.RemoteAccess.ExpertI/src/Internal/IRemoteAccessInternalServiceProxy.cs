/*
 * Disposable proxy that posts an internal request and returns an integer result.
 */
using System;

namespace ixroza.RemoteAccess.ExpertI.Internal
{
    public interface IRemoteAccessInternalServiceProxy : IDisposable
    {
        int PostRequest(AbstractExpertIInternalRequestBase request);
    }
}
