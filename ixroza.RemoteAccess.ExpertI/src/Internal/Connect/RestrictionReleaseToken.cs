/*
 * Pairs a restriction token with the client it was issued through, so that disposing the wrapper
 * asks that client to release the restriction. The release is sent at most once, because Dispose
 * clears the client reference after a successful call. Later Dispose calls only write a trace
 * line.
 */
using System;

namespace ixroza.RemoteAccess.ExpertI.Internal.Connect
{
    /// <summary>
    /// Token returned from <see cref="RemoteAccessProxy.SetRemoteAccessRestriction"/>.
    /// The restriction is released when disposing this token.
    /// </summary>
    internal sealed class RestrictionReleaseToken : IDisposable
    {
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof (RestrictionReleaseToken));
        private IRemoteAccessClient myProxy;
        private RestrictionToken myRestrictionToken;

        internal RestrictionReleaseToken(IRemoteAccessClient proxy, RestrictionToken token)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, "RestrictionReleaseToken"))
            {
                myProxy = proxy;
                myRestrictionToken = token;
                trace.Info("token {0}", RVTrace.SafeRef(token));
            }
        }

        #region IDisposable

        /// <summary>
        /// releases the RemoteAccess restriction.
        /// </summary>
        /// <remarks>see also <see cref="RemoteAccessProxy.SetRemoteAccessRestriction"/></remarks>
        public void Dispose()
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, "Dispose"))
            {
                trace.Info("release for token {0}", RVTrace.SafeRef(myRestrictionToken));
                // A null client means this token was already released or was built without a
                // client; in both cases nothing is sent.
                if (myProxy != null)
                {
                    myProxy.ReleaseRestriction(myRestrictionToken);
                    // This runs only after ReleaseRestriction returns, so if that call throws, the
                    // reference is kept and a later Dispose tries again.
                    myProxy = null;
                }
            }
        }

        #endregion

        public override string ToString()
        {
            return RVTrace.SafeRef(myRestrictionToken).ToString();
        }
    }
}
