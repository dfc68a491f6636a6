using System;
using System.Diagnostics.CodeAnalysis;

using System.Runtime.Serialization;

namespace ixroza.RemoteAccess.ExpertI
{
   /// <summary>
   /// Identifies a remote client by string; "*" is a wildcard for Matches only.
   /// </summary>
   [DataContract]
   public sealed class RemoteClientUid
   {
      /// <summary>
      /// A new instance is returned on each access.
      /// </summary>
      internal static RemoteClientUid Any
      {
         get
         {
            return new RemoteClientUid("*");
         }
      }

      [DataMember]
      public string Uid { get; private set; }
      public RemoteClientUid(string uid)
      {
         if (uid == null)
         {
            throw new ArgumentNullException("uid");
         }
         this.Uid = uid;
      }

      /// <summary>
      /// The wildcard applies only to the argument: x.Matches(Any) is true for every x, while
      /// Any.Matches(x) is true only for another "*". Throws if uid is null.
      /// </summary>
      public bool Matches(RemoteClientUid uid)
      {
         return uid.Uid == RemoteClientUid.Any.Uid || this.Uid == uid.Uid;
      }

      public override bool Equals(object obj)
      {
         return this.Equals(obj as RemoteClientUid);
      }

      /// <summary>
      /// Equality is by ordinal string comparison of Uid, so "*" equals only "*" here.
      /// </summary>
      public bool Equals(RemoteClientUid p)
      {
         // If parameter is null return false:
         if ((object)p == null)
         {
            return false;
         }

         // Return true if the fields match:
         return this.Uid == p.Uid;
      }

      public static bool operator ==(RemoteClientUid a, RemoteClientUid b)
      {
         // If both are null, or both are same instance, return true.
         if (System.Object.ReferenceEquals(a, b))
         {
            return true;
         }

         // If one is null, but not both, return false.
         if (((object)a == null) || ((object)b == null))
         {
            return false;
         }

         // Return true if the fields match:
         return a.Equals(b);
      }

      public static bool operator !=(RemoteClientUid a, RemoteClientUid b)
      {
         return !(a == b);
      }

      /// <summary>
      /// Uid is never null through the constructor, which keeps this hash consistent with Equals.
      /// </summary>
      public override int GetHashCode()
      {
         return this.Uid.GetHashCode();
      }
      public override string ToString()
      {
         return Uid;
      }
   }
}
