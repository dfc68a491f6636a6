/*
 * Identifies a utilization file by its name, its host id and its blob id.
 */
namespace ixroza.Applications.Installer.Distribution.Contract
{
    public class UtilizationFileDescriptor
    {
        public string FileName { get; set; }
        
        public string HostId { get; set; }

        public string BlobId { get; set; }
    }
}
