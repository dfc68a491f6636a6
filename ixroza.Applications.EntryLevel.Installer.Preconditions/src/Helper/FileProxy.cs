/*
 * Routes IFile calls to the static System.IO.File Delete and Exists methods, adding no handling of
 * its own.
 */
using System.IO;

namespace ixroza.Applications.EntryLevel.Installer.Preconditions.Helper
{
    internal sealed class FileProxy : IFile
    {
        public void Delete(string fileName)
        {
            File.Delete(fileName);
        }

        public bool FileExists(string FilePath)
        {
            return File.Exists(FilePath);
        }
    }
}
