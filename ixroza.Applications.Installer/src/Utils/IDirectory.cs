namespace ixroza.Applications.Installer.Utils
{
    /// <summary>
    /// Folder access, so the log copy and upload can be tried with a replacement.
    /// </summary>
    interface IDirectory
    {
        bool Exists(string path);

        void CreateDirectory(string path);

        /// <summary>
        /// Zips the whole source folder into the given archive file.
        /// </summary>
        void CreateFromDirectory(string sourceDirectoryName, string destinationArchiveFileName);
    }
}
