/*
 * Forwards path joining and parent-folder lookup to System.IO.Path, so code written against IPath
 * can be given a replacement.
 */
using System.IO;

namespace ixroza.Applications.Installer.Utils
{
    /// <summary>
    /// Passes path calls to System.IO.Path.
    /// </summary>
    internal sealed class PathWrapper : IPath
    {
        public string Combine(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }

        public string GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }
    }
}
