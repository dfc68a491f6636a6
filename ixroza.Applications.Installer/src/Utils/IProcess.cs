using System.Diagnostics;

namespace ixroza.Applications.Installer.Utils
{
    /// <summary>
    /// Starts documents and programs; WaitForExit waits for the process held in Process.
    /// </summary>
    interface IProcess
    {
        Process Process { get; set; }

        Process Start(string fileName);

        Process Start(string fileName, string arguments);

        void WaitForExit();
    }
}
