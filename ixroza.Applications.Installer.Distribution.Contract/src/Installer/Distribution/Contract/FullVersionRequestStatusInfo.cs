/*
 * Record of a full-version request that holds when it was made and the requester's email.
 */
using System;

namespace ixroza.Applications.Installer.Distribution.Contract
{
    public sealed class FullVersionRequestStatusInfo
    {
        public DateTime RequestedDate { get; set; }
        public string RequesterEmail { get; set; }
    }
}
