/*
 * Resets the download size, planned count and planned package list at the start of each planning
 * pass. The totals that PlanPackageBeginEvent and the related-bundle handler then accumulate
 * therefore cover only the current plan.
 */
namespace ixroza.Applications.Installer.ViewModels.Event
{
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    internal sealed class PlanBeginEvent : BaseEvent
    {
        public PlanBeginEvent(IApplicationContext context)
            : base(context)
        {
        }

        internal void BootstrapperPlanBeginEvent(object sender, PlanBeginEventArgs planBeginEventArgs)
        {
            Context.PackagesTotalDownloadSize = 0;
            Context.NumberOfPlannedPackage = 0;
            Context.PlannedPackages.Clear();
        }
    }
}
