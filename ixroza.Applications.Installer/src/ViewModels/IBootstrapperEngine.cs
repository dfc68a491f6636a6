/*
 * Wraps the WiX Burn Engine: logging, planning a launch action, setting update and local sources,
 * and applying.
 */
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace ixroza.Applications.Installer.ViewModels
{
    interface IBootstrapperEngine
    {
        Engine Engine { get; set; }

        void Log(LogLevel level, string message);

        void Plan(LaunchAction launchAction);

        Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Command Command { get; set; }
        void SetUpdate(string localSource, long memorySize);
        void SetLocalSource(string packageOrContainerId, string payloadId, string url);
        /// <summary>
        /// Burn applies only a completed plan, so Plan must come first; hwndParent is the owner
        /// window handle.
        /// </summary>
        void Apply(IntPtr hwndParent);
    }
}
