/*
 * Describes one remote client connection as a data contract: its access mode, identifier, host,
 * user name, login type and connection state. It supports copying and a slash-separated text form
 * for logs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using System.Runtime.Serialization;
using ixroza.RemoteAccess.ExpertI.Internal;

namespace ixroza.RemoteAccess.ExpertI
{
   [DataContract]
   [KnownType(typeof(List<RemoteClientData>))]
   public class RemoteClientData
   {
      [DataMember]
      [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
      public AccessModes AccessMode { get; set; }

      [DataMember]
      public RemoteClientUid ClientUID { get; set; }

      [DataMember]
      public string ClientHost { get; set; }

      [DataMember]
      public string ClientUserName { get; set; }

      [DataMember]
      public SessionLoginType LoginType { get; set; }

      [DataMember]
      public RemoteConnectionState ConnectionState { get; set; }

      /// <summary>
      /// Copies every property into a new instance; ClientUID refers to the same RemoteClientUid
      /// instance, not a copy.
      /// </summary>
      public RemoteClientData Clone()
      {
         return new RemoteClientData
         {
            AccessMode = this.AccessMode,
            ClientUID = this.ClientUID,
            ClientHost = this.ClientHost,
            ClientUserName = this.ClientUserName,
            LoginType = this.LoginType,
            ConnectionState = this.ConnectionState
         };
      }
      /// <summary>
      /// Fields appear as user/host/access mode/uid/connection state, with a null user name or host
      /// also printed as (null).
      /// </summary>
      public override string ToString()
      {
         // Prints "(null)" when ClientUID or its Uid is null.
         return String.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}/{3}/{4}", ClientUserName ?? "(null)", ClientHost ?? "(null)", AccessMode, (ClientUID != null ? ClientUID.Uid : null) ?? "(null)", ConnectionState);
      }
   }
}
