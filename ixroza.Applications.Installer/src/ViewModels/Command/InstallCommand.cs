/*
 * Starts installation. It shows the progress page, checks privileges outside test mode, and runs
 * the install precondition on a worker thread. Depending on the result it then exits, returns to
 * the previous settings page, or plans an install with the bootstrapper. The launch action is
 * copied from the bootstrapper command in the constructor and only decides which page a cancel
 * returns to.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Threading.Tasks;
using System.Security.Principal;
using System;
using ixroza.Applications.Installer.Extensibility;

namespace ixroza.Applications.Installer.ViewModels.Command
{
    internal sealed class InstallCommand : AbstractCommand
    {    

        internal LaunchAction Action { get; set; }

        public InstallCommand(IApplicationContext context, IApplicationViews applicationViews) : base(context, applicationViews)
        {
           Action  = context.Bootstrapper.Command.Action;
        }

        internal override bool CanExecute()
        {
            // Enabled only when the folders are valid, install is enabled and no progress is
            // running. Because Execute sets ProgressIsThinking before raising CanExecuteChanged,
            // the command disables itself while it runs.
            return Context.AreInstallationFoldersValid && Context.InstallEnabled && !Context.ProgressIsThinking;
        }

        internal override async void Execute()
        {
            Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.ProgressWizard];
            Context.ProgressIsThinking = true;
            Context.IsProgressDisclaimerVisible = true;
            Context.ProgressStatus = Properties.Resources.ProgressPage_Status_Downloading;
            Context.RaiseAllCommandsCanExecuteChanged();

            //TEST
            if (Context.IsTestModeActivated == false)
            {
                Context.CheckForRequiredPrivilege();
            }


            //Preconditon
            var preConditionResult = await ExecuteInstallPrecondition();

            //Precondition Fail
            if (preConditionResult == PreConditionBasedInstallationFlag.ABORT)
            {
                Context.ExitExecute();
            }

            //Cancel
            else if (preConditionResult == PreConditionBasedInstallationFlag.CANCEL)
            {
                Context.ProgressIsThinking = false;
                // A modify launch returns to the modify installation page, and any other launch
                // returns to the install settings page.
                if (Action == LaunchAction.Modify)
                {
                    Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.ModifyInstallationWizard];
                }
                else
                {
                    Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.InstallSettingsWizard];
                }
            }

            else
            {
                // Even for a modify launch, the plan is an Install. PlannedAction records this in
                // the context alongside the Plan call.
                Context.PlannedAction = LaunchAction.Install;
                Context.Bootstrapper.Plan(LaunchAction.Install);

            }
        }

        private async Task<PreConditionBasedInstallationFlag> ExecuteInstallPrecondition()
        {
            return await Task.Run(() =>
                {
                    return Context.PreconditionService.ExecutePreConditionDelegate(ExecutablePreconditions.INSTALLPRECONDITION);
                });
        }
    }
}
