/*
 * Applies a changed package selection. It runs the modify precondition on a worker thread and,
 * unless that aborts or cancels, hands over to the shared InstallCommand, which runs its own
 * install precondition in turn. ABORT exits the application, and CANCEL keeps the user on the
 * modify installation page.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Threading.Tasks;
using ixroza.Applications.Installer.Extensibility;
using System;
using System.Linq;

namespace ixroza.Applications.Installer.ViewModels.Command
{
    internal sealed class ModifyCommand : AbstractCommand
    {
        internal ICommand Command { get; set; }
        public ModifyCommand(IApplicationContext context, IApplicationViews applicationViews, ICommand command) : base(context, applicationViews)
        {
            Command = command;
        }

        internal override bool CanExecute()
        {
            // Enabled when at least one optional package has PackageStateByModification set. An
            // empty package list leaves the command disabled.
            return Context.OptionalPackages.Any(ps => ps.PackageStateByModification);
        }

        internal override async void Execute()
        {

            if (Context.CurrentWizard == ApplicationViews.ApplicationWizards[WizardPages.ModifyInstallationWizard])
            {
                // This is called only when the command is invoked from the modify installation
                // page, and always before the modify precondition runs.
                Context.CheckIfCTorCTHisSelected();
            }

            var preConditionResult = await ExecuteModifyPrecondition();

            //Precondition Fail
            if (preConditionResult == PreConditionBasedInstallationFlag.ABORT)
            {
                Context.ExitExecute();
            }

            //Cancel
            else if (preConditionResult == PreConditionBasedInstallationFlag.CANCEL)
            {
                Context.ProgressIsThinking = false;
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.ModifyInstallationWizard];
            }
            else
            {
                // Any result other than ABORT or CANCEL goes on to installation through the shared
                // InstallCommand.
                Command.InstallCommand.Execute();
            }
        }

        private async Task<PreConditionBasedInstallationFlag> ExecuteModifyPrecondition()
        {
            return await Task.Run(() =>
            {
                return Context.PreconditionService.ExecutePreConditionDelegate(ExecutablePreconditions.MODIFYPRECONDITION);
            });
        }
    }
}
