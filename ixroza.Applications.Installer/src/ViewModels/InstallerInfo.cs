namespace ixroza.Applications.Installer.ViewModels
{
    using System;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using ixroza.Applications.Installer.Extensibility;

    /// <summary>
    /// The installer state handed to the precondition plug-in, read from the application context
    /// each time so the plug-in sees the values current at the check.
    /// </summary>
    internal sealed class InstallerInfo : IInstallerInfo
    {
        internal IApplicationContext Context { get; set; }

        public InstallerInfo(IApplicationContext context)
        {
            Context = context;
        }

        public Version InstallerVersion => Context.CurrentInstallerVersion;

        public Version InstalledVersion => Context.InstalledBundleVersion;

        /// <summary>
        /// Product release name, taken from the Burn variable of the same name.
        /// </summary>
        public string ProductVersion => Context.WixInformation.GetVariableValue("ProductVersion");

        public LaunchAction LaunchAction => Context.Bootstrapper.Command.Action;

        public LaunchAction CurrentAction => Context.PlannedAction;

        public bool IsInstallerOfflineModeActivated => Context.IsOfflineModeActivated;

        public bool IsInstallerTestModeActivated => Context.IsTestModeActivated;
    }
}
