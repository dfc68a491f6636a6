namespace ixroza.Applications.Installer.Utils
{
    /// <summary>
    /// File access, so a check for a file can be replaced.
    /// </summary>
    interface IFile
    {
        bool Exists(string path);
    }
}
