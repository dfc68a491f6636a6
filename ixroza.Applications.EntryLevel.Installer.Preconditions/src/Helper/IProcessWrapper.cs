/*
 * Contract for listing running processes, getting the current process, and holding one Process.
 */
using System.Diagnostics;

namespace ixroza.Applications.EntryLevel.Installer.Preconditions.Helper
{
    internal interface IProcessWrapper
    {
        Process Process { get; set; }

        Process[] GetProcesses();

        Process GetCurrentProcess();
    }
}
