/*
 * Carries the access mode, remaining waiting time and access code security level of a connection
 * request as a data contract, with a helper that formats a waiting time for display.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using ixroza.RemoteAccess.ExpertI.Internal.Security;

namespace ixroza.RemoteAccess.ExpertI
{
   [DataContract]
   public sealed class ConnectionRequestData
   {
      public ConnectionRequestData()
      {
      }
      /// <summary>
      /// Copies all three properties from requestData, which must not be null.
      /// </summary>
      public ConnectionRequestData(ConnectionRequestData requestData)
      {
         this.AccessMode = requestData.AccessMode;
         this.RemainingWaitingTime = requestData.RemainingWaitingTime;
         this.AccessCodeSecurityLevel = requestData.AccessCodeSecurityLevel;
      }

      [DataMember]
      [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
      public AccessModes AccessMode { get; set; }

      /// <summary>
      /// Gets or sets the remaining waiting time.
      /// </summary>
      /// <value>The remaining time.</value>
      [DataMember]
      public TimeSpan RemainingWaitingTime { get; set; }

      [DataMember]
      public AccessCodeSecurityLevels AccessCodeSecurityLevel { get; set; }

      /// <summary>
      /// Starts with mm:ss, widens to hh:mm:ss from one hour and to dd.hh:mm:ss from one day; the
      /// day check runs last, so it wins. For example, 90 minutes gives 01:30:00 and 26 hours gives
      /// 01.02:00:00.
      /// </summary>
      public static string RemainingTimeToString(TimeSpan remainingTime)
      {
         string format = "mm\\:ss";
         if (remainingTime.TotalHours >= 1)
         {
            format = "hh\\:mm\\:ss";
         }
         if (remainingTime.TotalDays >= 1)
         {
            format = "dd\\.hh\\:mm\\:ss";
         }
         return remainingTime.ToString(format);
      }
   }
}
