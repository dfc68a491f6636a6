/*
 * Defines data-contract types passed with events: a server state snapshot wrapped in
 * StateChangedEventArgs, and a message bus request wrapped in MessageBusEventArgs. ServerStateData
 * reports how it differs from an earlier snapshot through CalculateDiff and summarizes itself
 * through ToString.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Linq;
using System.Text;
using System.Globalization;
using ixroza.RemoteAccess.ExpertI.Internal;

namespace ixroza.RemoteAccess.ExpertI
{
   [DataContract]
   public class StateChangedEventArgs : EventArgs
   {
      public StateChangedEventArgs(ServerStateData serverStateData)
      {
         this.Data = serverStateData;
      }

      [DataMember]
      public ServerStateData Data { get; private set; }
   }

   /// <summary>
   /// KnownType lets the serializer accept List&lt;RemoteClientData&gt; as the runtime type behind
   /// the IList member ConnectedViewers.
   /// </summary>
   [DataContract]
   [KnownType(typeof(List<RemoteClientData>))]
   public sealed class ServerStateData
   {
      [DataMember]
      public int NumberOfOpenConnectionRequests { get; set; }

      [DataMember]
      public IList<RemoteClientData> ConnectedViewers { get; set; }

      [DataMember]
      public bool InErrorState { get; set; }

      [DataMember]
      public bool IsLicenseAvailable { get; set; }

      [DataMember]
      public bool IsUnattendedLoginPending { get; set; }

      [DataMember]
      public bool IsSecurityLocked { get; set; }

      [DataMember]
      public int MaxNumberOfOpenConnectionRequests { get; set; }

      [DataMember]
      public int MaxNumberOfConnections { get; set; }

      /// <summary>
      /// Compares this snapshot with oldState, which must not be null, and returns one
      /// Name:old-&gt;new part per changed field, with the leading space trimmed, or an empty
      /// string if nothing changed. Only open requests, viewers, error state, license and pending
      /// unattended login are compared; the maximums and IsSecurityLocked are not. For example,
      /// open requests going from 0 to 1 and error state from false to true gives
      /// OpenConnectionGates:0-&gt;1 InError:False-&gt;True.
      /// </summary>
      public string CalculateDiff(ServerStateData oldState)
      {
         StringBuilder sb = new StringBuilder();
         if (this.NumberOfOpenConnectionRequests != oldState.NumberOfOpenConnectionRequests)
         {
            sb.AppendFormat(CultureInfo.InvariantCulture, " OpenConnectionGates:{0}->{1}", oldState.NumberOfOpenConnectionRequests, this.NumberOfOpenConnectionRequests);
         }
         // Viewer lists are compared as joined ToString texts, so a change in order counts as a
         // difference, and a null list, shown as (null), differs from an empty one, which joins to
         // an empty string.
         string oldViewers = oldState.ConnectedViewers != null ? string.Join(",", oldState.ConnectedViewers.Select(v => v.ToString()).ToArray()) : "(null)";
         string newViewers = this.ConnectedViewers != null ? string.Join(",", this.ConnectedViewers.Select(v => v.ToString()).ToArray()) : "(null)";
         if (oldViewers != newViewers)
         {
            sb.AppendFormat(CultureInfo.InvariantCulture, " Viewers:'{0}'->'{1}'", oldViewers, newViewers);
         }
         if (this.InErrorState != oldState.InErrorState)
         {
            sb.AppendFormat(CultureInfo.InvariantCulture, " InError:{0}->{1}", oldState.InErrorState, this.InErrorState);
         }
         if (this.IsLicenseAvailable != oldState.IsLicenseAvailable)
         {
            sb.AppendFormat(CultureInfo.InvariantCulture, " LicenseAvailable:{0}->{1}", oldState.IsLicenseAvailable, this.IsLicenseAvailable);
         }
         if (this.IsUnattendedLoginPending != oldState.IsUnattendedLoginPending)
         {
            sb.AppendFormat(CultureInfo.InvariantCulture, " IsUnattendedLoginPending:{0}->{1}", oldState.IsUnattendedLoginPending, this.IsUnattendedLoginPending);
         }
         return sb.ToString().TrimStart();
      }

      /// <summary>
      /// Reports the viewer count rather than the viewers, with 0 for a null list.
      /// </summary>
      public override string ToString()
      {
         return string.Format(CultureInfo.InvariantCulture,
            "InError={0} LicenseAvailable={1} OpenConnectionRequests={2} ConnectedViewers={3} IsUnattendedLoginPending={4}",
            this.InErrorState,
            this.IsLicenseAvailable,
            this.NumberOfOpenConnectionRequests,
            this.ConnectedViewers != null ? this.ConnectedViewers.Count() : 0,
            this.IsUnattendedLoginPending);
      }
   }

   [DataContract]
   public class MessageBusEventArgs : EventArgs
   {
      public MessageBusEventArgs(ExpertIMessageBusRequest request)
      {
         this.Request = request;
      }

      [DataMember]
      public ExpertIMessageBusRequest Request { get; private set; }
   }

}
