/*
 * Starts programs and documents through Process.Start and waits on whichever instance is stored in
 * the Process property.
 */
using System.Diagnostics;

namespace ixroza.Applications.Installer.Utils
{
    /// <summary>
    /// Passes process calls to System.Diagnostics.Process.
    /// </summary>
    internal sealed class ProcessWrapper : IProcess
    {
        public Process Process { get; set; }

        public Process Start(string fileName)
        {
            return Process.Start(fileName);
        }

        public Process Start(string fileName, string arguments)
        {
            return Process.Start(fileName, arguments);
        }

        public void WaitForExit()
        {
            // The Start calls do not store what they return, so callers must assign Process first.
            Process.WaitForExit();
        }
    }
}
