/*
 * Marks a known package as installed whenever Burn reports a related MSI for it, and records which
 * kind of related operation was found. DetectPackageCompleteEvent and PlanPackageBeginEvent read
 * the resulting flags to decide desired states and download totals.
 */
namespace ixroza.Applications.Installer.ViewModels.Event
{
    using System;
    using System.Linq;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    internal sealed class DetectRelatedMsiPackageEvent : BaseEvent
    {
        public DetectRelatedMsiPackageEvent(IApplicationContext context)
            : base(context)
        {
        }

        internal void BootstrapperDetectRelatedMsiPackageEvent(object sender, DetectRelatedMsiPackageEventArgs detectRelatedMsiPackageEventArgs)
        {
            Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("DetectRelatedMsiPackage. {0}: {1}; Version: {2}", detectRelatedMsiPackageEventArgs.PackageId, detectRelatedMsiPackageEventArgs.Operation, detectRelatedMsiPackageEventArgs.Version));
            Context.UIDispatcher.Invoke(new Action(() =>
            {
                var packageInformation = Context.PackageStates.FirstOrDefault(p => p.PackageId == detectRelatedMsiPackageEventArgs.PackageId);

                if (packageInformation != null)
                {
                    packageInformation.CurrentState = true;
                    // The three flags are mutually exclusive and overwritten on every call. For
                    // operations such as None or Remove all three become false, and a later
                    // related MSI for the same package replaces the earlier result.
                    packageInformation.MajorUpgradeDetected = detectRelatedMsiPackageEventArgs.Operation == RelatedOperation.MajorUpgrade;
                    packageInformation.MinorUpdateDetected = detectRelatedMsiPackageEventArgs.Operation == RelatedOperation.MinorUpdate;
                    packageInformation.DowngradeDetected = detectRelatedMsiPackageEventArgs.Operation == RelatedOperation.Downgrade;
                }
            }));
        }
    }
}
