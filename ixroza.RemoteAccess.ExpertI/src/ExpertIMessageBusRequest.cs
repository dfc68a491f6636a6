using System.Runtime.Serialization;

namespace ixroza.RemoteAccess.ExpertI
{
   /// <summary>
   /// Payload of a message bus event sent by the server to its observers.
   /// </summary>
   [DataContract]
   [KnownType(typeof(ExpertIServerStoppedRequest))]
   public class ExpertIMessageBusRequest
   {
   }

   /// <summary>
   /// Sent when the server stops; an observer receiving it disposes itself.
   /// </summary>
   [DataContract]
   public class ExpertIServerStoppedRequest : ExpertIMessageBusRequest
   {
   }
}
