namespace ixroza.Applications.Installer.ViewModels
{
    /// <summary>
    /// Free and total bytes of one drive.
    /// </summary>
    internal sealed class DriveMemoryInformation
    {
        internal ulong TotalNumberOfFreeBytes { get; set; }

        internal ulong TotalNumberofByte { get; set; }
    }
}
