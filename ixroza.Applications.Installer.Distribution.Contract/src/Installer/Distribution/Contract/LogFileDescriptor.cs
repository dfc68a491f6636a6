/*
 * Identifies one log file by name, host and file id, with a timestamp and a free-text description.
 */
using System;

namespace ixroza.Applications.Installer.Distribution.Contract
{
    public class LogFileDescriptor
    {
        public string FileName { get; set; }

        public string HostId { get; set; }

        public string FileId { get; set; }

        public DateTime LoggingDateTime { get; set; }

        public string Description { get; set; }
    }
}
