/*
 * Implements IProcessWrapper with the static System.Diagnostics.Process calls. The Process
 * property is only stored here; neither method reads or sets it.
 */
using System.Diagnostics;

namespace ixroza.Applications.EntryLevel.Installer.Preconditions.Helper
{
    internal sealed class ProcessWrapper : IProcessWrapper
    {
        public Process Process { get; set; }

        public Process GetCurrentProcess()
        {
            return Process.GetCurrentProcess();
        }

        public Process[] GetProcesses()
        {
            return Process.GetProcesses();
        }
    }
}
