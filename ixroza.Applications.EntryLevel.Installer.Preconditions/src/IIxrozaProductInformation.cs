namespace ixroza.Applications.EntryLevel.Installer.Preconditions
{
    /// <summary>
    /// Checks and controls the installed client and its processes before setup changes components.
    /// </summary>
    internal interface IIxrozaProductInformation
    {
        /// <summary>
        /// Checks if ixroza via client is installed.
        /// </summary>
        /// <returns>True if installed, else false.</returns>
        bool IsIxrozaViaClientInstalled();

        /// <summary>
        /// Checks ixroza via client is running or not.
        /// </summary>
        /// <returns>True if running, else false.</returns>
        bool AreIxrozaProcessesRunning();

        /// <summary>
        /// This method used to close the running ixroza processes.
        /// </summary>
        void CloseRunningIxrozaProcesses();
    }
}
