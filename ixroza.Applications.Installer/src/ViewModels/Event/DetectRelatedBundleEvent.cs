/*
 * Records the version and product code of a related bundle found during detection, and marks the
 * launch operation as UNKNOWN when a version is reported. When an older bundle is installed and
 * offline mode is off, it runs the host id migration and waits for it. Each call overwrites the
 * stored version and code, so the last related bundle reported wins.
 */
namespace ixroza.Applications.Installer.ViewModels.Event
{
    using System;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    internal sealed class DetectRelatedBundleEvent : BaseEvent
    {
        public DetectRelatedBundleEvent(IApplicationContext context)
            : base(context)
        {
        }

        internal void BootstrapperDetectRelatedBundleEvent(object sender, DetectRelatedBundleEventArgs detectRelatedBundleEventArgs)
        {
            Context.InstalledBundleVersion = detectRelatedBundleEventArgs.Version;
            Context.BundleProductCode = detectRelatedBundleEventArgs.ProductCode;
            Context.Bootstrapper.Log(LogLevel.Verbose, $"DetectRelatedBundle: Tag={detectRelatedBundleEventArgs.BundleTag}, Version={Context.InstalledBundleVersion}");

            // Update Operation
            if (Context.InstalledBundleVersion != null)
            {
                Context.SetLaunchOperationTypeWixVariable("UNKNOWN");
            }

            this.MigrateHostIdIfNecessary();
        }

        private void MigrateHostIdIfNecessary()
        {
            // Migration only runs when upgrading from a lower installed version; an equal or newer
            // installed bundle, or offline mode, skips it.
            if (Context.InstalledBundleVersion != null && Context.InstalledBundleVersion < Context.CurrentInstallerVersion && !Context.IsOfflineModeActivated)
            {
                try
                {
                    // Blocks for at most 120 seconds; if the task has not finished by then, Wait
                    // returns false and detection carries on. A faulted task surfaces as an
                    // AggregateException and is only logged.
                    Context.DistributionServicePlugin.MigrateHostId().Wait(TimeSpan.FromSeconds(120));
                }
                catch (AggregateException e)
                {
                    Context.Bootstrapper.Log(LogLevel.Error, $"Error in MigrateHostId: {e}");
                }
            }
        }
    }
}
