namespace ixroza.Applications.Installer.ViewModels
{
    using System;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    /// <summary>
    /// Provides services related to execution commands and additional logging.
    /// </summary>
    internal sealed class BootstrapperEngine : IBootstrapperEngine
    {
        /// <summary>
        /// Gets or sets the bootstrapper engine.
        /// </summary>
        public Engine Engine { get; set; }

        /// <summary>
        /// Gets or sets the bootstrapper command.
        /// </summary>
        public Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Command Command { get; set; }

        /// <summary>
        /// Apply the installation actions.
        /// </summary>
        /// <param name="hwndParent">Handle window related to apply method.</param>
        public void Apply(IntPtr hwndParent)
        {
            // The Burn engine expects Plan to have completed before Apply is called.
            this.Engine.Apply(hwndParent);
        }

        /// <summary>
        /// Write message to log file.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="message">The message to log.</param>
        public void Log(LogLevel level, string message)
        {
            // This writes to the engine's own log, which is one of the files later copied and
            // uploaded.
            this.Engine.Log(level, message);
        }

        /// <summary>
        /// Plan the installation actions.
        /// </summary>
        /// <param name="launchAction">Action to be planned.</param>
        public void Plan(LaunchAction launchAction)
        {
            // Engine must be set before any of these methods is called, because none of them
            // checks it for null.
            this.Engine.Plan(launchAction);
        }

        /// <summary>
        /// Set the path for the installer source.
        /// </summary>
        /// <param name="packageOrContainerId">Id of the element to set.</param>
        /// <param name="payloadId">Id of the payload related to the element set.</param>
        /// <param name="url">New path to use.</param>
        public void SetLocalSource(string packageOrContainerId, string payloadId, string url)
        {
            this.Engine.SetLocalSource(packageOrContainerId, payloadId, url);
        }

        /// <summary>
        /// Sets the update path to use for an update, and check available memory size.
        /// </summary>
        /// <param name="localSource">Path to new installer.</param>
        /// <param name="memorySize">Free space available.</param>
        public void SetUpdate(string localSource, long memorySize)
        {
            // With no download source, the update can come only from localSource. memorySize is
            // passed as the size argument, and no hash is supplied.
            this.Engine.SetUpdate(localSource: localSource, downloadSource: null, size: memorySize, hashType: 0, hash: null);
        }
    }
}
