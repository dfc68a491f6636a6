/*
 * Starts an update of the installed bundle from either the update page or the skip-upgrade page.
 * On the update page it checks privileges and a free-disk-space threshold, runs the update
 * preconditions on a worker thread, and then plans an install, exits, returns to the update page,
 * or sends the user to the skip-upgrade page when the version rule does not allow installing over
 * the current bundle. On the skip-upgrade page, after the user confirms the data-loss warning, it
 * runs the cached setup of the previous version with uninstall arguments on a background task and
 * then triggers detection again. Registry, process, system and message-box access go through
 * lazily created wrappers that can be replaced.
 */
using Microsoft.Win32;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ixroza.Applications.Installer.Extensibility;
using ixroza.Applications.Installer.Utils;
using System;
using System.Threading.Tasks;
using ixroza.Applications.Installer.MessageBoxHandling;

namespace ixroza.Applications.Installer.ViewModels.Command
{
    using Properties;

    internal sealed class UpdateCommand : AbstractCommand
    {
        private const string myUninstallationParameter = " /uninstall /quiet";
        private IMessageBoxProvider myMessageBoxProvider;
        private ISystemInformation mySystemInformation;
        private IRegistry myRegistryHelper;
        private IProcess myProcessWrapper;

        internal bool IsSkipUpdateAllowed
        {
            get
            {
                string skipUpgradeState = WixInformation.GetVariableValue("IsSkipUpgradeAllowed");
                // True only when the WiX variable IsSkipUpgradeAllowed equals "True" ignoring
                // case; an unset, empty or other value such as "1" yields false.
                return !string.IsNullOrEmpty(skipUpgradeState) && skipUpgradeState.Equals(bool.TrueString, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        ///     Gets or sets the message box provider.
        /// </summary>
        /// <value>The message box provider.</value>
        internal IMessageBoxProvider MessageBoxProvider
        {
            get { return myMessageBoxProvider ?? (myMessageBoxProvider = new MessageBoxProvider()); }
            set { myMessageBoxProvider = value; }
        }

        internal ISystemInformation SystemInformation
        {
            get
            {
                return mySystemInformation ?? (mySystemInformation = new Utils.SystemInformation(Context));
            }

            set
            {
                mySystemInformation = value;
            }
        }

        internal IRegistry RegistryHelper
        {
            get
            {
                return myRegistryHelper ?? (myRegistryHelper = new RegistryWrapper(Context));
            }

            set
            {
                myRegistryHelper = value;
            }
        }

        internal IProcess ProcessWrapper
        {
            get
            {
                // Like the other wrappers in this class, it is created on first use unless
                // assigned earlier; the skip-upgrade task stores the started process on this
                // instance.
                return myProcessWrapper ?? (myProcessWrapper = new ProcessWrapper());

            }

            set
            {
                myProcessWrapper = value;
            }
        }

        internal IWixInformation WixInformation { get; set; }

        internal IExternalResourcesProperty ExternalResourcesProperty { get; set; }

        public UpdateCommand(IApplicationContext context, IApplicationViews applicationViews, IWixInformation wixInformation, IExternalResourcesProperty externalResourcesProperty) : base(context, applicationViews)
        {
            ExternalResourcesProperty = externalResourcesProperty;
            WixInformation = wixInformation;
        }

        internal override bool CanExecute()
        {
            // Disabled while the progress page is busy, which both update paths set before their
            // long-running work.
            return Context.UpdateEnabled && !Context.ProgressIsThinking;
        }

        internal override void Execute()
        {
            // The current page selects the path: the skip-upgrade page uninstalls the old version
            // first, and any other page runs the normal update.
            if (Context.CurrentWizard == ApplicationViews.ApplicationWizards[WizardPages.SkipUpgradeWizard])
            {
                PerformSkipUpgrade();
                return;
            }

            PerformNormalUpdate();
        }

        private void PerformSkipUpgrade()
        {
            bool isUserAgreedToUpgrade;
            // Test mode skips the warning dialog and behaves as if the user chose Continue.
            if (!Context.IsTestModeActivated)
            {
                isUserAgreedToUpgrade = MessageBoxProvider.ShowChoice(ExternalResourcesProperty.SkipUpgradeReinstallationTitle,
                                                       string.Format("{0}\n\n{1}", ExternalResourcesProperty.WarnUserDataLoss, ExternalResourcesProperty.WarnDataLossContinue),
                                                       Properties.Resources.ButtonCaption_Continue, Properties.Resources.ButtonCaption_Cancel, "warn");
            }
            else
            {
                isUserAgreedToUpgrade = true;
            }

            if (isUserAgreedToUpgrade)
            {
                Context.ProgressIsThinking = true;
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.ProgressWizard];
                Context.ProgressStatus = Properties.Resources.ProgressPage_Status_Installing;

                // The uninstall blocks until the old setup exits, so it runs on a thread-pool
                // task; the task is not awaited and Execute returns at once.
                Task.Factory.StartNew(() =>
                   {
                       // Set on the shared context before the uninstall and the re-detection that
                       // follows it.
                       Context.IsSkipUpgradeEnabled = true;
                       var setupExecachePath = GetBundlePath();
                       if (!string.IsNullOrEmpty(setupExecachePath))
                       {
                           PreviousVersionUninstallationAsync(setupExecachePath);
                           // Detection starts again after the old setup exits, and also when
                           // starting it failed and only a log entry was written.
                           Context.Bootstrapper.Engine.Detect();
                       }
                       else
                       {
                           // Without a cached setup path nothing is uninstalled; the busy flag is
                           // cleared and the skip-upgrade page is shown again.
                           Context.Bootstrapper.Log(LogLevel.Verbose, "Unable to find the setup exe to do uninstalltaion of previous version");
                           Context.ProgressIsThinking = false;
                           Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.SkipUpgradeWizard];
                       }
                   });
            }
            else
            {
                Context.ProgressIsThinking = false;
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.SkipUpgradeWizard];
            }
        }

        private void PreviousVersionUninstallationAsync(string setupExeCachePath)
        {
            try
            {


                // The started process is stored on the wrapper before WaitForExit, which blocks
                // this background thread until the old setup run with the uninstall and quiet
                // arguments finishes.
                ProcessWrapper.Process = ProcessWrapper.Start(setupExeCachePath, myUninstallationParameter);
                ProcessWrapper.WaitForExit();
            }
            catch (InvalidOperationException exception)
            {
                // Each start failure is only logged; the caller continues to detection either way.
                Context.Bootstrapper.Log(LogLevel.Error, string.Format("InvalidOperationException exception raised while starting process: {0}", exception));
            }
            catch (System.ComponentModel.Win32Exception exception)
            {
                Context.Bootstrapper.Log(LogLevel.Error, string.Format("Win32Exception exception raised while starting process: {0}", exception));
            }
            catch (System.IO.FileNotFoundException exception)
            {
                Context.Bootstrapper.Log(LogLevel.Error, string.Format("FileNotFoundException exception raised while starting process: {0}", exception));
            }
        }

        private string GetBundlePath()
        {
            // Points at the bundle's entry under the Uninstall key, keyed by BundleProductCode,
            // and is read through the 32-bit registry view of HKLM.
            string subKeyName = string.Format("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\\\{0}", Context.BundleProductCode);
            // The as cast yields null when the value is missing or not a string, which the caller
            // treats as no setup found.
            return RegistryHelper.GetValueFromRegistry(RegistryHive.LocalMachine, RegistryView.Registry32, subKeyName, "BundleCachePath") as string;
        }

        private async void PerformNormalUpdate()
        {
            if (!Context.IsTestModeActivated)
            {
                // The privilege check is skipped in test mode.
                Context.CheckForRequiredPrivilege();
            }

            string diskSpaceLimitValue = WixInformation.GetVariableValue("UPDATESPACELIMIT");
            // An unset UPDATESPACELIMIT skips the check; a set value must parse as an unsigned
            // integer, since Convert.ToUInt64 throws on text such as "10%".
            if (!string.IsNullOrEmpty(diskSpaceLimitValue) && !IsSpaceAvailableForUpdate(Convert.ToUInt64(diskSpaceLimitValue)))
            {
                MessageBoxProvider.ShowMessage(Resources.MessageBox_Title_UpdateInstallation, Resources.MessageBox_Content_AvailableSpaceError, "error");
                Context.ProgressIsThinking = false;
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.UpdateWizard];
                return;
            }

            Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.ProgressWizard];
            Context.ProgressIsThinking = true;
            Context.IsProgressDisclaimerVisible = true;
            Context.ProgressStatus = Properties.Resources.ProgressPage_Status_Downloading;
            
            // Preconditions run on a background thread. ABORT exits the installer,
            // CANCEL goes back to the update page, and any other result continues with
            // planning.
            var updateResult = await ExecuteUpdatePrecondition();
            if (updateResult == PreConditionBasedInstallationFlag.ABORT)
            {
                Context.ExitExecute();
            }
            else if (updateResult == PreConditionBasedInstallationFlag.CANCEL)
            {
                Context.ProgressIsThinking = false;
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.UpdateWizard];
            }
            else if (Context.InstalledBundleVersion == null)
            {
                // No installed bundle version means there is nothing to update from, so a plain
                // install is planned.
                Context.PlannedAction = LaunchAction.Install;
                Context.Bootstrapper.Plan(LaunchAction.Install);
            }
            else if (Context.CurrentInstallerVersion.Major - Context.InstalledBundleVersion.Major == 1
                     || (Context.InstalledBundleVersion.Major == Context.CurrentInstallerVersion.Major
                         && Context.InstalledBundleVersion.Minor == Context.CurrentInstallerVersion.Minor
                         || !IsSkipUpdateAllowed
                         || Context.CurrentInstallerVersion.Major >= 15 && Context.InstalledBundleVersion.Major >= 9))
            {
                Context.PlannedAction = LaunchAction.Install;
                Context.Bootstrapper.Plan(LaunchAction.Install);
            }
            else
            {
                // Clearing the busy flag re-enables the command on the skip-upgrade page, where
                // Execute then takes the PerformSkipUpgrade path.
                Context.ProgressIsThinking = false;
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.SkipUpgradeWizard];
            }
        }

        private bool IsSpaceAvailableForUpdate(ulong spaceLimit)
        {

            var installDrive = WixInformation.GetVariableValue("INSTALLFOLDER");
            Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("installation drive is {0}", installDrive));
            // The INSTALLFOLDER value is passed as is to look up the drive's sizes.
            var driveInfo = SystemInformation.GetFreeBytesAvailable(installDrive);
            if (driveInfo != null)
            {
                // Gives the share of the drive that is free, in percent: 30 GB free of 200 GB
                // gives 15.
                var freeSpacePercentage = driveInfo.TotalNumberOfFreeBytes * 100 / driveInfo.TotalNumberofByte;
                Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("free space percentage is {0}", freeSpacePercentage));
                // The comparison is strict, so with a limit of 15 that drive fails; a null
                // driveInfo also returns false, which blocks the update.
                if (freeSpacePercentage > spaceLimit)
                {
                    return true;
                }
            }

            return false;
        }

        private async Task<PreConditionBasedInstallationFlag> ExecuteUpdatePrecondition()
        {
            // The precondition delegate runs on the thread pool so the UI thread stays responsive
            // while it executes.
            return await Task.Run(() => Context.PreconditionService.ExecutePreConditionDelegate(ExecutablePreconditions.UPDATEPRECONDITION));
        }
    }
}
