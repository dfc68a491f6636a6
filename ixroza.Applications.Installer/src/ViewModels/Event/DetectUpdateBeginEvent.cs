/*
 * Checks for a newer installer at the start of update detection, but only when the bundle was
 * launched to modify or an earlier bundle version was detected. The intended version is fetched
 * from the context and compared against the running installer's version on the UI thread. Only a
 * strictly newer result is stored in AvailableBundleVersion and AvailableIntendedVersion;
 * otherwise those properties stay untouched.
 */
namespace ixroza.Applications.Installer.ViewModels.Event
{
    using System;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using ixroza.Applications.Installer.Distribution.Contract;

    internal sealed class DetectUpdateBeginEvent : BaseEvent
    {
        public DetectUpdateBeginEvent(IApplicationContext context)
            : base(context)
        {
        }

        internal void BootstrapperDetectUpdateBeginEvent(object sender, DetectUpdateBeginEventArgs e)
        {
            InstallerVersionInfo latestVersionEntity;

            // If Launch Action is MODIFY or a previous version is installed
            if (Context.PlannedAction == LaunchAction.Modify || Context.InstalledBundleVersion != null)
            {
                Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("Launch Action is : {0} : Check for intended version or update is called ", Context.PlannedAction));

                // Offline mode returns before any remote lookup, leaving the available-version
                // properties as they were.
                if (Context.IsOfflineModeActivated)
                {
                    Context.Bootstrapper.Log(LogLevel.Verbose, "Running in OFFLINE mode, check for update skipped!");
                    return;
                }

                // Reading Result blocks this callback until the intended version task completes,
                // so the comparison always sees the finished lookup.
                latestVersionEntity = Context.GetIntendedVersion().Result;

                Context.UIDispatcher.Invoke(new Action(() =>
                {
                    this.CompareVersions(latestVersionEntity);
                }));
            }
            else
            {
                Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("Launch Action is : {0} : Fresh installation - so check for intended version or update is skipped", Context.PlannedAction));
            }
        }

        /// <summary>
        /// A null result counts as no update, and a version equal to or lower than
        /// CurrentInstallerVersion is only logged. Example: with installer 2.1, a cloud version of
        /// 2.2 is stored, while 2.1 changes nothing.
        /// </summary>
        private void CompareVersions(InstallerVersionInfo latestVersion)
        {
            Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("Current Installer version: {0}", Context.CurrentInstallerVersion));

            if (latestVersion != null)
            {
                Context.Bootstrapper.Log(LogLevel.Verbose,
                                         string.Format("Latest version available in the cloud: {0}", latestVersion.Version));

                //// Latest version available in the cloud
                if (latestVersion.Version > Context.CurrentInstallerVersion)
                {
                    Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("Parsed size: {0}", latestVersion.MemorySize));
                    Context.AvailableBundleVersion = latestVersion.Version;
                    Context.AvailableIntendedVersion = latestVersion;
                }
                else
                {
                    Context.Bootstrapper.Log(LogLevel.Verbose,
                    "Latest Version in cloud Version is lower or equal with current version, nothing to update");
                }
            }
            else
            {
                Context.Bootstrapper.Log(LogLevel.Verbose, "No new Version in the cloud");
            }
        }
    }
}
