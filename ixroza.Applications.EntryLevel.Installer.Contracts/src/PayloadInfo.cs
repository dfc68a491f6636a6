namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    /// <summary>
    /// Provides information on the full installation payload provided by cloud service.
    /// </summary>
    public class PayloadInfo
    {
        /// <summary>
        /// Gets or sets temporarily available download url. Mandatory parameter, but due to backward compatilibitiy, could be null.
        /// </summary>
        public string DownloadUrl { get; set; }

        /// <summary>
        /// Gets or sets  the file length, not less then 1024 bytes. Mandatory parameter, but due to backward compatilibitiy, could be 0.
        /// </summary>
        public long FileLength { get; set; }

        /// <summary>
        ///  Gets or sets MD5 Hash of the file. Mandatory parameter, but due to backward compatilibitiy, could be null.
        /// </summary>
        public string MD5Hash { get; set; }

        /// <summary>
        /// Gets or sets the relative file name.
        /// </summary>
        public string RelativeFileName { get; set; }
    }
}
