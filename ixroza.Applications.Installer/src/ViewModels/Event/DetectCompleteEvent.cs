/*
 * Handles the end of the bootstrapper's detect phase and decides what the installer does next.
 * When skip-upgrade is enabled it marks the operation and starts the install at once. Otherwise,
 * for an update or upgrade bundle while online, it first waits a bounded time for the plugin's
 * host-id migration. It then, on the UI dispatcher, checks in order for a running Windows
 * Installer session, a pending reboot, and a resume with a known install folder. If none of these
 * apply, it either picks a wizard page for full display or runs the install or uninstall command
 * directly. The message box, mutex, registry and system-information helpers are created lazily and
 * can be replaced through their setters.
 */
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using ixroza.Applications.Installer.Extensibility;
using ixroza.Applications.Installer.MessageBoxHandling;
using ixroza.Applications.Installer.Utils;
using Resources = ixroza.Applications.Installer.Properties.Resources;

namespace ixroza.Applications.Installer.ViewModels.Event
{
    /// <summary>
    /// Called when the bundle has determined what it needs to do with each package/feature payload.
    /// This event is commonly used to decide if the UI needs to change based on what needs to be
    /// installed, uninstalled, upgraded or repaired.
    /// </summary>
    internal sealed class DetectCompleteEvent : BaseEvent
    {
        #region Constructor

        public DetectCompleteEvent(
            IApplicationContext context,
            IApplicationViews applicationViews,
            ICommand command) : base(context)
        {
            ApplicationViews = applicationViews;
            Command = command;

            // Command values are captured once at construction; later decisions read these copies,
            // not the bootstrapper command.
            this.Action = context.Bootstrapper.Command.Action;
            this.Display = context.Bootstrapper.Command.Display;
            this.CommandResumeType = context.Bootstrapper.Command.Resume;
            this.BundleRelationType = context.Bootstrapper.Command.Relation;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the application views.
        /// </summary>
        /// <value>
        /// The application views.
        /// </value>
        internal IApplicationViews ApplicationViews { get; set; }

        internal LaunchAction Action { get; set; }

        internal Display Display { get; set; }

        internal ResumeType CommandResumeType { get; set; }

        internal ICommand Command { get; set; }

        internal RelationType BundleRelationType { get; set; }

        /// <summary>
        /// Created on first use; the setter allows another provider to be supplied.
        /// </summary>
        internal IMessageBoxProvider MessageBoxProvider
        {
            get => myMessageBoxProvider ?? (myMessageBoxProvider = new MessageBoxProvider());
            set => myMessageBoxProvider = value;
        }

        internal IMutexHelper MutexHelper
        {
            get => myMutexHelper ?? (myMutexHelper = new MutexHelper());
            set => myMutexHelper = value;
        }
        
        /// <summary>
        /// Created lazily with the application context; used for the pending-reboot keys and the
        /// installation Status value.
        /// </summary>
        internal IRegistry RegistryHelper
        {
            get => myRegistryHelper ?? (myRegistryHelper = new RegistryWrapper(Context));
            set => myRegistryHelper = value;
        }       

        internal ISystemInformation SystemInformation
        {
            get => mySystemInformation ?? (mySystemInformation =
                new SystemInformation(Context));
            set => mySystemInformation = value;
        }    
        #endregion Properties

        #region Attributes
        private IMessageBoxProvider myMessageBoxProvider;
        private IMutexHelper myMutexHelper;
        private IRegistry myRegistryHelper;       
        private ISystemInformation mySystemInformation;    
        #endregion Attributes

        /// <summary>
        /// Occurs when detection of related bundles completes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DetectCompleteEventArgs"/> instance containing the event data.</param>
        internal void BootstrapperDetectCompleteEvent(object sender, DetectCompleteEventArgs e)
        {
            // Skip-upgrade bypasses every other check below, including the running-installer and
            // pending-reboot checks.
            if(Context.IsSkipUpgradeEnabled)
            {
                StartSkipUpgrade();
                return;
            }

            // Host-id migration runs only for update or upgrade bundles and only when not in
            // offline mode.
            if (BundleRelationType == RelationType.Update || BundleRelationType == RelationType.Upgrade)
            {
                if (!Context.IsOfflineModeActivated)
                {
                    try
                    {
                        var task = Context.DistributionServicePlugin.MigrateHostId();
                        // Wait with a timeout returns after at most 120 seconds even if the task
                        // is still running, and detection then continues; a faulted task surfaces
                        // as AggregateException, which is logged like the other two caught types.
                        task.Wait(TimeSpan.FromSeconds(120));
                    }
                    catch (UnauthorizedAccessException unauthorizedAccessException)
                    {
                        Context.Bootstrapper.Log(LogLevel.Verbose, $"Exception raised while checking the user registration - {unauthorizedAccessException}");
                    }
                    catch (ixroza.Applications.EntryLevel.Installer.Distribution.Contract.RemoteServerException remoteServerException)
                    {
                        Context.Bootstrapper.Log(LogLevel.Verbose, $"Exception raised while checking the user registration - {remoteServerException}");
                    }
                    catch (AggregateException aggregateException)
                    {
                        Context.Bootstrapper.Log(LogLevel.Verbose, $"Exception raised while checking the user registration - {aggregateException}");
                    }
                }
            }

            // All branches below change UI state or run commands, so they execute synchronously on
            // the UI dispatcher.
            Context.UIDispatcher.Invoke(new Action(() =>
            {
                // A running Windows Installer session takes priority: the user is warned and the
                // installer exits without choosing a page.
                if (IsAnotherInstallationProcessRunning())
                {
                    MessageBoxProvider.ShowMessage(Resources.ProgressPage_Status_InstallationFailed, Resources.ProgressPage_AnotherInstallationFailure, "warn");
                    Context.ExitExecute();
                }
                else if (IsRebootPending() || this.CommandResumeType == ResumeType.RebootPending)
                {
                    // Either a reboot pending in the registry or a resume flagged as
                    // reboot-pending leads to the restart page with a Restart exit result.
                    Context.ExitResult = Result.Restart;
                    Context.ProgressIsThinking = false;
                    Context.CurrentWizard = this.ApplicationViews.ApplicationWizards[WizardPages.RestartWizard];
                    Context.ProgressStatus = Resources.ProgressPage_Status_RebootPending;
                    Context.ProgressInfoMessage = Resources.ProgressPage_Details_SaveYourWork;
                    Context.RaiseAllCommandsCanExecuteChanged();
                }
                else if (!string.IsNullOrEmpty(Context.WixInformation.GetVariableValue("INSTALLFOLDER")) 
                    && (this.CommandResumeType is ResumeType.Reboot || this.CommandResumeType is ResumeType.Interrupted))
                {
                    // Resuming after a reboot or interruption with INSTALLFOLDER already set
                    // repeats the interrupted operation without showing a wizard.
                    if (this.Action is LaunchAction.Uninstall)
                    {
                        Command.UninstallCommand.Execute();
                    }
                    else if (this.Action is LaunchAction.Install)
                    {
                        // Reads the Status value that StartSkipUpgrade writes, so a resumed
                        // install keeps the operation type it was started with.
                        string operationType = RegistryHelper.GetValueFromRegistry(RegistryHive.CurrentUser, RegistryView.Registry64, "Software\\Siemens Healthcare GmbH\\ixroza.ViewNGo\\Installation", "Status") as string;

                        if (!string.IsNullOrEmpty(operationType))
                        {
                            Context.SetLaunchOperationTypeWixVariable(operationType);
                        }
                        else
                        {
                            //If the registery value is empty, operation type is set to UNKNOWN.
                            Context.SetLaunchOperationTypeWixVariable("UNKNOWN");
                        }

                        Command.UpdateCommand.Execute();
                    }
                }
                else if (Display.Equals(Display.Full))
                {
                    // Full display shows a wizard page instead of running a command.
                    SetNextWizardWithDisplayFull();
                }
                else
                {
                    // Reduced display: at most one of these two commands runs, and other launch
                    // actions run no command here.
                    if (Action is LaunchAction.Uninstall)
                    {
                        Command.UninstallCommand.Execute();
                    }

                    if (Action is LaunchAction.Install)
                    {
                        Command.InstallCommand.Execute();
                    }
                }
            }));

            Context.Bootstrapper.Log(LogLevel.Verbose, $"DetectCompete. - Command Action: {Action}, Display: {Display}.");
            Context.Bootstrapper.Log(LogLevel.Verbose, $"  Installed bundle version: {Context.InstalledBundleVersion}");
            Context.Bootstrapper.Log(LogLevel.Verbose, $"  Available bundle version: {Context.AvailableBundleVersion}");
            Context.Bootstrapper.Log(LogLevel.Verbose, $"  This bundle version: {Context.CurrentInstallerVersion}");
        }

        private void StartSkipUpgrade()
        {
            // Runs on the UI dispatcher because it executes the install command directly.
            Context.UIDispatcher.Invoke(new Action(() =>
            {
                Context.Bootstrapper.Log(LogLevel.Verbose, $"Skip upgrade is enabled. start installation");

                if (!Context.IsTestModeActivated)
                {
                    Context.SetLaunchOperationTypeWixVariable("SKIPUPGRADE");
                    // Stored in the current user's registry so that a resume after reboot reads
                    // SKIPUPGRADE back as its operation type; test mode only sets the variable.
                    RegistryHelper.SetStringValueToRegistry(RegistryHive.CurrentUser, RegistryView.Registry64, "Software\\Siemens Healthcare GmbH\\ixroza.ViewNGo\\Installation", "Status", "SKIPUPGRADE");
                }
                else
                {
                    Context.SetLaunchOperationTypeWixVariable("TEST");
                }

                Command.InstallCommand.Execute();
            }));                      
        }


        /// <summary>
        ///  Check whether any reboot is pending on system
        /// </summary>
        /// <returns>
        /// true when reboot is pending
        /// false when reboot is not pending
        /// </returns>
        private bool IsRebootPending()
        {
            // Check the registry pending for reboot commponets
            var componentBasedServicing = RegistryHelper.OpenSubKey(RegistryHive.LocalMachine, RegistryView.Registry64, "Software\\Microsoft\\Windows\\CurrentVersion\\Component Based Servicing\\RebootPending");
            // A non-null result from the helper is taken as the key existing; the first key found
            // ends the check.
            if (componentBasedServicing != null)
            {
                return true;
            }

            // The same servicing key is checked again in the 32-bit registry view.
            componentBasedServicing = RegistryHelper.OpenSubKey(RegistryHive.LocalMachine, RegistryView.Registry32, "Software\\Microsoft\\Windows\\CurrentVersion\\Component Based Servicing\\RebootPending");
            if (componentBasedServicing != null)
            {
                return true;
            }

            // Windows Update's reboot-required key is checked only in the 64-bit view.
            var windowsUpdate = RegistryHelper.OpenSubKey(RegistryHive.LocalMachine, RegistryView.Registry64, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\WindowsUpdate\\Auto Update\\RebootRequired");
            if (windowsUpdate != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if another installation process is running.
        /// </summary>
        /// <returns>true if the mutex exists, false otherwise</returns>
        private bool IsAnotherInstallationProcessRunning()
        {
            bool mutexExists = false;

            // Windows Installer's global execution mutex; the Global prefix checks across all
            // sessions.
            const string mutexPath = "Global\\_MSIExecute";

            try
            {
                // Opening succeeds only when the mutex exists; the handle is disposed at once
                // because only its presence matters.
                using (MutexHelper.OpenExisting(mutexPath))
                {
                    Context.Bootstrapper.Log(LogLevel.Verbose, "Another installation process is running on the system");
                    mutexExists = true;
                }
            }
            catch (System.Threading.WaitHandleCannotBeOpenedException)
            {
                // This exception means the mutex is absent, so false is returned.
                Context.Bootstrapper.Log(LogLevel.Verbose, "Another installation process is not running on the system");
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                // Access denied is logged as an error and also reported as not running.
                Context.Bootstrapper.Log(LogLevel.Error, $"Exception raised while checking another installation process {unauthorizedAccessException}");
            }

            return mutexExists;
        }

        private void SetNextWizardWithDisplayFull()
        {
            Context.ProgressStatus = Resources.ProgressPage_Status_DetectPackageComplete;
            Context.ProgressIsThinking = false;

            // A null installed version means no bundle is installed; DetectBeginEvent clears it in
            // that case.
            if (Context.InstalledBundleVersion == null)
            {
                if (BundleRelationType == RelationType.Update || BundleRelationType == RelationType.Upgrade)
                {
                    // An update or upgrade bundle with nothing installed goes to the modify page
                    // with the busy indicator on.
                    Context.ProgressIsThinking = true;
                    Context.SetNextWizardPageAsModifyInstallationPage();
                }
                else
                {
                    // Default folders are filled only when empty, so values already set on the
                    // context are kept.
                    if (string.IsNullOrEmpty(Context.AppDestinationFolder))
                    {
                        Context.AppDestinationFolder = SystemInformation.GetInstallationFolder("C:\\Program Files\\ixroza.ViewNGo");
                    }

                    if (string.IsNullOrEmpty(Context.DataStorageFolder))
                    {
                        Context.DataStorageFolder = SystemInformation.GetStorageFolder("C:\\ixroza.ViewNGo.Data");
                    }

                    Context.Bootstrapper.Log(LogLevel.Verbose, $"realtion type is {BundleRelationType}");
                    Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.WelcomeWizard];
                }
            }
            else if (Action is LaunchAction.Uninstall)
            {
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.UninstallWizard];
            }
            else if (Action is LaunchAction.Modify)
            {
                LaunchModifyOptions();
            }
            else if (Context.DownloadEnabled)
            {
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.DownloadWizard];
            }
            else if (Context.UpdateEnabled)
            {
                // A forced update runs the update command without showing the update page.
                if (Context.IsForceUpdate)
                {
                    Command.UpdateCommand.Execute();
                }
                else
                {
                    Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.UpdateWizard];
                }
            }
            else
            {
                // With an installed bundle and no download, update, uninstall or modify case, the
                // uninstall page is shown.
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.UninstallWizard];
            }
        }

        private void LaunchModifyOptions()
        {
            // Same order as for full display, download before update, but without the
            // forced-update shortcut; with neither enabled the modify page is shown.
            if (Context.DownloadEnabled)
            {
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.DownloadWizard];
            }
            else if (Context.UpdateEnabled)
            {
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.UpdateWizard];
            }
            else
            {
                Context.ProgressIsThinking = true;
                Context.SetNextWizardPageAsModifyInstallationPage();
            }
        }
    }
}
