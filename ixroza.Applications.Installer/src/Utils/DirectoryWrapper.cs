/*
 * Forwards existence checks, folder creation and zipping of a folder to the static System.IO and
 * ZipFile calls, so code written against IDirectory can be given another implementation.
 */
using System.IO;
using System.IO.Compression;

namespace ixroza.Applications.Installer.Utils
{
    /// <summary>
    /// Passes folder calls to System.IO.Directory and ZipFile.
    /// </summary>
    internal sealed class DirectoryWrapper : IDirectory
    {
        public bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public void CreateFromDirectory(string sourceDirectoryName, string destinationArchiveFileName)
        {
            // ZipFile.CreateFromDirectory throws IOException when the archive file already exists.
            ZipFile.CreateFromDirectory(sourceDirectoryName, destinationArchiveFileName);
        }
    }
}
