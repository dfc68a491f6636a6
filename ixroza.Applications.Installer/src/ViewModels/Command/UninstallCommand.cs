/*
 * Starts an uninstall. Execute shows the progress wizard with an uninstalling status, then awaits
 * the uninstall precondition on a worker task, and only after that records and plans the Uninstall
 * action with the bootstrapper. CanExecute allows this only when uninstall is enabled, no progress
 * is running and every optional package already matches its desired state.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ixroza.Applications.Installer.Extensibility;
using System.Linq;
using System.Threading.Tasks;

namespace ixroza.Applications.Installer.ViewModels.Command
{
    internal sealed class UninstallCommand : AbstractCommand
    {
        public UninstallCommand(IApplicationContext context, IApplicationViews applicationViews)
            : base(context, applicationViews)
        {
        }

        internal override bool CanExecute()
        {
            return this.Context.UninstallEnabled && !this.Context.ProgressIsThinking &&
                   this.Context.OptionalPackages.All(ps => ps.CurrentState == ps.DesiredState);
        }

        internal override async void Execute()
        {
            this.Context.ProgressIsThinking = true;
            Context.IsProgressDisclaimerVisible = true;
            this.Context.CurrentWizard = this.ApplicationViews.ApplicationWizards[WizardPages.ProgressWizard];
            this.Context.ProgressStatus = Properties.Resources.ProgressPage_Status_Uninstalling;
            // Execute does not call CanExecute itself, so it checks this flag again before running
            // the precondition.
            if (Context.UninstallEnabled)
            {
                //Execute UninstallExecutablePreconditions
                await ExecuteUninstallPrecondition();
            }
            // PlannedAction is stored before Plan so it is already set when planning begins.
            this.Context.PlannedAction = LaunchAction.Uninstall;
            this.Context.Bootstrapper.Plan(LaunchAction.Uninstall);
        }

        private async Task ExecuteUninstallPrecondition()
        {
            // The precondition delegate runs inside Task.Run, and its result is discarded.
            await Task<PreConditionBasedInstallationFlag>.Run(() => Context.PreconditionService.ExecutePreConditionDelegate(ExecutablePreconditions.UNINSTALLPRECONDITION));
        }
    }
}
