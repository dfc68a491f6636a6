/*
 * Moves the installer wizard on by one step from whichever page is current. Execute branches on
 * the current page, the OS check, the test and offline mode flags, and the bootstrapper's resume
 * type and launch action, all read from the shared context. From the welcome page it runs the
 * welcome precondition on a worker thread, and an ABORT result exits the application. The resume
 * type and launch action are copied from the bootstrapper command once, in the constructor, so
 * later changes to that command are not seen here.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Threading.Tasks;
using ixroza.Applications.Installer.Extensibility;

namespace ixroza.Applications.Installer.ViewModels.Command
{
    internal sealed class ContinueCommand : AbstractCommand
    {
        internal ICommand Command { get; set; }
        internal ResumeType ResumeType { get; set; }
        internal LaunchAction Action { get; set; }
        /// <summary>
        /// True only for major version 10 with a build from 10240 up to, but not including, 22000.
        /// For example, build 19045 gives true and build 22631 gives false.
        /// </summary>
        public bool IsWindows10 { get; internal set; }

        public ContinueCommand(IApplicationContext context, IApplicationViews applicationViews, ICommand command) : base(context, applicationViews)
        {
            Command = command;
            ResumeType = context.Bootstrapper.Command.Resume;
            Action = Context.Bootstrapper.Command.Action;
            IsWindows10 = (Environment.OSVersion.Version.Major == 10) && (Environment.OSVersion.Version.Build >= 10240 && Environment.OSVersion.Version.Build < 22000);
        }

        internal override bool CanExecute()
        {
            return true;
        }

        internal override async void Execute()
        {
            // This runs before the page chain below. Because the modify page is neither the
            // welcome page nor the download page, Execute then falls through to the ARP branch or
            // to the install settings page.
            if (Context.CurrentWizard == ApplicationViews.ApplicationWizards[WizardPages.ModifyInstallationWizard])
            {
                Context.CheckIfCTorCTHisSelected();
            }
            if (Context.CurrentWizard == ApplicationViews.ApplicationWizards[WizardPages.WelcomeWizard])
            {
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.ProgressWizard];
                Context.ProgressIsThinking = true;
                Context.ProgressStatus = Properties.Resources.ProgressPage_Status_RequirementCheck;

                if (IsWindows10)
                {
                    // In this OS range, test mode or online mode goes straight to the VNGID page
                    // and skips the welcome precondition entirely.
                    if (Context.IsTestModeActivated || (!Context.IsOfflineModeActivated))
                    {
                        Context.ProgressIsThinking = false;
                        Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.VNGIDWizard];
                        return;
                    }
                }

                
                //Precondition check 
                var preConditionResult = await ExecuteWelcomePrecondtion();

                if (preConditionResult == PreConditionBasedInstallationFlag.ABORT)
                {
                    Context.ExitExecute();
                    return;
                }

                // Only offline mode without test mode reaches package selection or install
                // settings. Every other combination goes to the EULA registration page.
                if (Context.IsOfflineModeActivated && (!Context.IsTestModeActivated))
                {
                    //PackageSelectionCheck
                    if (Context.PackageSelectionEnabled)
                    {
                        await Context.SetNextWizardPageAsModifyInstallationPage();
                        Context.RaiseAllCommandsCanExecuteChanged();
                    }
                    else
                    {
                        Context.ProgressIsThinking = false;
                        Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.InstallSettingsWizard];
                    }

                }
                else
                {
                    Context.ProgressIsThinking = false;
                    Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.EulaRegistrationWizard];
                }
            }
            else if (Context.CurrentWizard == ApplicationViews.ApplicationWizards[WizardPages.DownloadWizard])
            {
                if (Context.PackageSelectionEnabled && Action == LaunchAction.Modify)
                {
                    await Context.SetNextWizardPageAsModifyInstallationPage();
                }
                else
                {
                    Context.ExitResult = Result.Close;
                    Context.ExitExecute();
                }
            }
            else if (ResumeType == ResumeType.Arp)
            {
                // When resumed from ARP, installation starts at once through the shared
                // InstallCommand, and no further page is shown.
                Command.InstallCommand.Execute();
            }
            else
            {
                Context.ProgressIsThinking = false;
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.InstallSettingsWizard];
            }
        }

        private async Task<PreConditionBasedInstallationFlag> ExecuteWelcomePrecondtion()
        {
            return await Task.Run(() =>
            {
                return Context.PreconditionService.ExecutePreConditionDelegate(ExecutablePreconditions.WELCOMEPRECONDITION);
            });
        }
    }
}
