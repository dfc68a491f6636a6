/*
 * Registers two log entries for each planned package, one for its normal log and one for its
 * rollback log, each named from the package id.
 */
namespace ixroza.Applications.Installer.ViewModels.Event
{
    using System;
    using System.Linq;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    internal sealed class PlanPackageCompleteEvent : BaseEvent
    {
        public PlanPackageCompleteEvent(IApplicationContext context)
            : base(context)
        {
        }

        public void BootstrapperPlanPackageComplete(object sender, PlanPackageCompleteEventArgs progressEventArgs)
        {
            // The Contains checks keep entries unique when a package is planned more than once.
            // For package id A, the entries are WixBundleLog_A and WixBundleRollbackLog_A.
            if (!Context.LogFilesPath.Contains("WixBundleLog_" + progressEventArgs.PackageId))
            {
                Context.LogFilesPath.Add("WixBundleLog_" + progressEventArgs.PackageId);
            }

            if (!Context.LogFilesPath.Contains("WixBundleRollbackLog_" + progressEventArgs.PackageId))
            {
                Context.LogFilesPath.Add("WixBundleRollbackLog_" + progressEventArgs.PackageId);
            }
        }
    }
}
