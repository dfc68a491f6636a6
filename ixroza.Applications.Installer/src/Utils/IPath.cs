namespace ixroza.Applications.Installer.Utils
{
    /// <summary>
    /// Path handling, so built paths can be replaced.
    /// </summary>
    interface IPath
    {
        string Combine(string path1, string path2);

        string GetDirectoryName(string path);
    }
}
