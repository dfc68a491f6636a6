using System.IO;

namespace ixroza.Applications.Installer.Utils
{
    /// <summary>
    /// Passes file calls to System.IO.File.
    /// </summary>
    internal sealed class FileWrapper : IFile
    {
        public bool Exists(string path)
        {
            return File.Exists(path);
        }
    }
}
