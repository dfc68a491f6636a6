using System;
using ixroza.RemoteAccess.ExpertI.Internal.Connect;

namespace ixroza.RemoteAccess.ExpertI
{
	/// <summary>
	/// Result of <see cref="IRemoteAccessServiceProxy.SetRemoteAccessRestriction"/>: the number of connections
	/// violating the restriction, and the token that releases it when disposed.
	/// </summary>
	public sealed class SetRestrictionResult
	{
		internal SetRestrictionResult(int numberOfViolatingConnections, RestrictionReleaseToken releaseToken)
		{
			NumberOfViolatingConnections = numberOfViolatingConnections;
			ReleaseToken = releaseToken;
		}

		public int NumberOfViolatingConnections { get; private set; }

		public IDisposable ReleaseToken { get; private set; }
	}
}
