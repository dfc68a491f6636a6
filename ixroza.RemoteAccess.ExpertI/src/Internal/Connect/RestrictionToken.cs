/*
 * Serializable token that describes a requested remote access restriction. Each instance gets a
 * fresh GUID string as its UID when it is constructed. Its restriction and UID have private
 * setters, so they cannot be changed from outside the class; the count of violating connections
 * stays publicly settable.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace ixroza.RemoteAccess.ExpertI.Internal.Connect
{
    /// <summary>
    /// Token returned from <see cref="RemoteAccessProxy.SetRemoteAccessRestriction"/>
    /// </summary>
    /// @see RemoteAccessProxy.SetRemoteAccessRestriction
    [DataContract]
    public sealed class RestrictionToken
    {
        public RestrictionToken(RemoteAccessRestriction restriction)
        {
            UID = Guid.NewGuid().ToString();
            Restriction = restriction;
        }

        [DataMember]
        public int NumberOfViolatingConnections
        {
            get;
            set;
        }

        [DataMember]
        public RemoteAccessRestriction Restriction
        {
            get;
            private set;
        }

        [DataMember]
        public String UID
        {
            get;
            private set;
        }


        #region Object overrides

        /// <summary>
        /// Joins restriction, UID and violating-connection count with commas, e.g.
        /// "NoRemoteAccess,&lt;guid&gt;,0"; a combined flag value adds its own ", " separators.
        /// </summary>
        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", Restriction, UID,
                                 NumberOfViolatingConnections);
        }

        #endregion
    }
}
