using System.Runtime.Serialization;

namespace ixroza.RemoteAccess.ExpertI.Internal
{
    /// <summary>
    /// Base of the requests posted to the server by <see cref="IRemoteAccessInternalServiceProxy.PostRequest"/>.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ExpertIServerShutdownRequest))]
    public abstract class AbstractExpertIInternalRequestBase
    {
    }

    /// <summary>
    /// Asks the server to shut down in the given mode; the server answers with its process id.
    /// </summary>
    [DataContract]
    internal sealed class ExpertIServerShutdownRequest : AbstractExpertIInternalRequestBase
    {
        internal ExpertIServerShutdownRequest(ExpertIServerShutdownMode shutdownMode)
        {
            ShutdownMode = shutdownMode;
        }

        [DataMember]
        internal ExpertIServerShutdownMode ShutdownMode { get; private set; }
    }

    /// <summary>
    /// Result of <see cref="ExpertIProxyFactory.ShutdownServer"/>.
    /// </summary>
    internal enum ExpertIServerShutdownResult
    {
        NotRunning,
        Accepted,
        ProzessNotExitedAfterTimeout,
        Exception
    }
}
