/*
 * Reacts to the Burn engine's end-of-run callbacks. Each package completion decides whether a
 * reboot is requested at once or held until the last planned package. Apply completion picks the
 * result page and any follow-up work on the UI thread. Shutdown returns whatever exit result that
 * work left in the shared context. A reboot that is held is tracked in a static flag shared by all
 * instances, while exit choices travel through Context.ExitResult, so
 * BootstrapperApplyCompleteEvent must run before BootstrapperShutdownEvent for its choice to reach
 * the engine.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ixroza.Applications.Installer.Distribution.Contract;
using ixroza.Applications.Installer.Extensibility;
using ixroza.Applications.Installer.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace ixroza.Applications.Installer.ViewModels.Event
{
    /// <summary>
    /// Contains the event handler for engine apply complete event.
    /// </summary>
    internal sealed class ApplyCompleteEvent : BaseEvent
    {
        /// <summary>
        /// Holds the payload last built by UpdateStatusInCloud; each call replaces it with a new
        /// instance, so it reflects only the most recent report.
        /// </summary>
        internal RegistrationInfo myRegistrationInfo;

        /// <summary>
        /// Static, so every instance shares one value that outlives any single event object; this
        /// class only ever sets it to true, when a non-permanent package asks for a reboot.
        /// </summary>
        private static bool myIsRebootRequired;

        /// <summary>
        /// Supplies the LAUNCHTARGET, INSTALLFOLDER and LAUNCHPARAMETERS bundle variables; only the
        /// four-argument constructor assigns it.
        /// </summary>
        internal IWixInformation WixInformation { get; set; }

        private IFile myFile;

        private IProcess myProcessWrapper;

        private IRegistry myRegistryHelper;

        private IBurnEngineLog myBurnEngineLog;

        /// <summary>
        /// Gets or sets the file wrapper.
        /// </summary>
        /// <value>The file wrapper.</value>
        internal IFile FileWrapper
        {
            // Created on first read when nothing was assigned, so a substitute can be set before
            // the handlers run; the other wrapper properties below use the same lazy pattern.
            get { return this.myFile ?? (this.myFile = new FileWrapper()); }
            set { this.myFile = value; }
        }

        /// <summary>
        /// Gets or sets the process wrapper.
        /// </summary>
        /// <value>The process wrapper.</value>
        internal IProcess ProcessWrapper
        {
            get { return this.myProcessWrapper ?? (this.myProcessWrapper = new ProcessWrapper()); }
            set { this.myProcessWrapper = value; }
        }

        /// <summary>Gets or sets the registry helper.</summary>
        /// <value>The registry helper.</value>
        internal IRegistry RegistryHelper
        {
            // The default wrapper is built from the Context set by the base constructor, so it
            // works against the context passed in at construction.
            get { return this.myRegistryHelper ?? (this.myRegistryHelper = new RegistryWrapper(this.Context)); }
            set { this.myRegistryHelper = value; }
        }

        /// <summary>
        /// Gets or sets the appliction views.
        /// </summary>
        /// <value>The appliction views.</value>
        internal IApplicationViews ApplicationViews { get; set; }

        /// <summary>
        /// Gets or sets the external resources property.
        /// </summary>
        /// <value>External resources property.</value>
        internal IExternalResourcesProperty ExternalResourcesProperty { get; set; }

        /// <summary>
        /// Gets or sets the display.
        /// </summary>
        internal Display Display { get; set; }

        /// <summary>
        /// Gets or sets the burne engine log.
        /// </summary>
        /// <value>The burn engine log.</value>
        internal IBurnEngineLog BurnEngineLog
        {
            // Copies and uploads the Burn log after apply; like RegistryHelper, its default
            // instance is bound to Context.
            get => this.myBurnEngineLog ?? (this.myBurnEngineLog = new BurnEngineLog(this.Context));
            set => this.myBurnEngineLog = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyCompleteEvent"/> class.
        /// </summary>
        /// <param name="context">The application context.</param>
        /// <param name="applicationViews">The applcation views.</param>
        internal ApplyCompleteEvent(IApplicationContext context, IApplicationViews applicationViews)
            : base(context)
        {
            this.ApplicationViews = applicationViews;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyCompleteEvent" /> class.
        /// </summary>
        /// <param name="context">The application context.</param>
        /// <param name="applicationViews">The applcation views.</param>
        /// <param name="externalResourcesProperty">The external resources property.</param>
        /// <param name="wixInformation">The wix information.</param>
        public ApplyCompleteEvent(IApplicationContext context, IApplicationViews applicationViews, IExternalResourcesProperty externalResourcesProperty, IWixInformation wixInformation)
            : this(context, applicationViews)
        {
            this.ExternalResourcesProperty = externalResourcesProperty;
            this.WixInformation = wixInformation;
            // Display comes from the engine's command line; the apply-complete handler compares it
            // with Display.Full to decide whether a run without full UI exits without waiting for
            // the user. The two-argument constructor leaves it at its enum default.
            this.Display = context.Bootstrapper.Command.Display;
        }

        /// <summary>
        /// Handler for the Execute Package Complete event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="executePackageCompleteEventArgs"></param>
        internal void BoostrapperExecutePackageCompleteEvent(object sender, ExecutePackageCompleteEventArgs executePackageCompleteEventArgs)
        {
            // Matches the completed package by id; a package with no state entry leaves the
            // engine's result untouched and is not logged.
            var packageInformation = this.Context.PackageStates.FirstOrDefault(ps => ps.PackageId == executePackageCompleteEventArgs.PackageId);
            if (packageInformation is null) return;
            switch (executePackageCompleteEventArgs.Restart)
            {
                // A reboot request from a non-permanent package is held back: Result.None lets the
                // chain continue and the static flag records the need. A permanent package gets
                // Result.Restart at once.
                case ApplyRestart.RestartRequired:
                    if (!packageInformation.IsPackagePermanent)
                    {
                        myIsRebootRequired = true;
                        executePackageCompleteEventArgs.Result = Result.None;
                    }
                    else
                    {
                        executePackageCompleteEventArgs.Result = Result.Restart;
                    }
                    break;
                // Handled exactly like RestartRequired, so even a restart the package already
                // started is answered with Result.None for non-permanent packages.
                case ApplyRestart.RestartInitiated:
                    if (!packageInformation.IsPackagePermanent)
                    {
                        myIsRebootRequired = true;
                        executePackageCompleteEventArgs.Result = Result.None;
                    }
                    else
                    {
                        executePackageCompleteEventArgs.Result = Result.Restart;
                    }
                    break;
            }

            // Compares by reference against the last planned entry, so the held reboot is
            // requested only when the final package finishes, whatever that package reported.
            // Example: with A, B and C planned and non-permanent B asking for a restart, B gets
            // Result.None, then C finishes with no restart and still gets Result.Restart.
            // PlannedPackages must not be empty here, because Last() throws on an empty sequence.
            if (packageInformation == this.Context.PlannedPackages.Last() && myIsRebootRequired)
            {
                executePackageCompleteEventArgs.Result = Result.Restart;
            }

            // Logs the Result after any override above, so the log shows the value finally handed
            // back.
            this.Context.Bootstrapper.Log(LogLevel.Verbose,
                string.Format("Execute Package {0} Complete. Restart: {1}. Returning {2}.", executePackageCompleteEventArgs.PackageId,
                    executePackageCompleteEventArgs.Restart, executePackageCompleteEventArgs.Result));
        }

        /// <summary>
        /// Posts shutdown action to the Burn Engine on completion of installation to exit the burn process.
        /// To avoid restarting the machine automatically, manage the return codes properly.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="shutdownEventArgs">The <see cref="ShutdownEventArgs"/> instance containing the event data.</param>
        /// <remarks>Occurs when the bootstrapper application is shutdown.</remarks>
        internal void BootstrapperShutdownEvent(object sender, ShutdownEventArgs shutdownEventArgs)
        {
            // Passes on the ExitResult stored on the context, for example Close for a NOREBOOT run
            // or Restart for a reboot without full UI, so it decides how the Burn process ends.
            shutdownEventArgs.Result = this.Context.ExitResult;
        }

        internal void BootstrapperApplyCompleteEvent(object sender, ApplyCompleteEventArgs applyCompleteEventArgs)
        {
            this.Context.Bootstrapper.Log(LogLevel.Verbose,
                string.Format("ApplyComplete. Status: {0}; restart: {1}", applyCompleteEventArgs.Status,
                    applyCompleteEventArgs.Restart));

            // All context and wizard updates go through the UI dispatcher. Because the delegate is
            // an async lambda, Invoke returns once the lambda reaches its first incomplete await,
            // and the remaining steps resume later.
            this.Context.UIDispatcher.Invoke(new Action(async () =>
            {
                // A branch below sets this when the installer should close without user input;
                // ExitExecute runs only when it is true.
                var exitAutomatically = false;
                // Restart is checked before Status, so a reboot request takes this branch even
                // when Status is an error code.
                if (applyCompleteEventArgs.Restart == ApplyRestart.RestartInitiated || applyCompleteEventArgs.Restart == ApplyRestart.RestartRequired)
                {
                    this.Context.ActionSuccess = true;
                    this.Context.ProgressIsThinking = false;
                    this.Context.IsApplyPhaseStarted = false;
                    // With NOREBOOT the reboot is skipped: ExitResult Close is handed to the
                    // engine at shutdown and the installer exits at once.
                    if (this.Context.IsNORebootActivated)
                    {
                        this.Context.Bootstrapper.Log(LogLevel.Verbose, "ApplyComplete: Installer launched with NOREBOOT argument, restart is skipped.");
                        this.Context.ExitResult = Result.Close;
                        exitAutomatically = true;
                    }
                    else
                    {
                        this.Context.ProgressStatus = Properties.Resources.ProgressPage_Status_RebootPending;
                        this.Context.ProgressInfoMessage = Properties.Resources.ProgressPage_Details_SaveYourWork;
                        this.Context.CurrentWizard = this.ApplicationViews.ApplicationWizards[WizardPages.RestartWizard];
                        // Only a full UI waits on the restart page for the user; any other display
                        // mode exits at once with Result.Restart, which the shutdown handler
                        // passes on.
                        if (this.Display != Display.Full)
                        {
                            this.Context.ExitResult = Result.Restart;
                            exitAutomatically = true;
                        }
                    }
                }
                else if (applyCompleteEventArgs.Status >= 0)
                {
                    this.Context.ActionSuccess = true;
                    if (this.Context.PlannedAction == LaunchAction.Install)
                    {
                        // Steps run in order: report to the distribution service, run the apply
                        // preconditions off the UI thread, remove the per-user registry trees,
                        // copy and then upload the log, and only then show the success page.
                        // Errors inside UpdateStatusInCloud are logged there and do not stop the
                        // sequence.
                        this.Context.ProgressStatus = Properties.Resources.ProgressPage_Status_ApplyingChanges;
                        this.Context.ProgressInfoMessage = string.Empty;
                        await this.UpdateStatusInCloud();
                        await this.ExecuteApplyPrecondition();
                        this.DeleteKnownRegistry();
                        this.BurnEngineLog.CopyLogFileToSafeLocation();
                        await this.BurnEngineLog.UploadLogToServer();
                        this.Context.ProgressStatus = string.Empty;
                        this.Context.ProgressInfoMessage = this.ExternalResourcesProperty.InstallationSuccessMessage;
                        this.Context.ProgressIsThinking = false;
                        this.Context.IsApplyPhaseStarted = false;
                        this.Context.CurrentWizard = this.ApplicationViews.ApplicationWizards[WizardPages.FinalResultWizard];
                        // The installer closes by itself only when a launch target resolves to a
                        // non-blank path; in test mode the launch is skipped but the automatic
                        // exit still happens. With no target, the success page stays open.
                        var launchTarget = this.GetLaunchTarget();
                        if (!string.IsNullOrWhiteSpace(launchTarget))
                        {
                            if (!this.Context.IsTestModeActivated)
                            {
                                this.LaunchApplication(launchTarget);
                            }

                            exitAutomatically = true;
                        }
                    }
                    else if (this.Context.PlannedAction == LaunchAction.UpdateReplace)
                    {
                        this.Context.ProgressIsThinking = false;
                        this.Context.IsApplyPhaseStarted = false;
                        this.Context.CurrentWizard = this.ApplicationViews.ApplicationWizards[WizardPages.FinalResultWizard];
                        this.Context.ProgressStatus = string.Empty;
                        exitAutomatically = true;
                    }
                    else
                    {
                        // Every other planned action lands here; only Uninstall does follow-up
                        // work, but the exit for runs without full UI below applies to all of
                        // them.
                        if (this.Context.PlannedAction == LaunchAction.Uninstall)
                        {
                            this.Context.ProgressStatus = Properties.Resources.ProgressPage_Status_ApplyingChanges;
                            this.Context.ProgressInfoMessage = string.Empty;
                            await this.ExecuteApplyPrecondition();
                            this.BurnEngineLog.CopyLogFileToSafeLocation();
                            // When UninstallEnabled is false the log is only copied locally and
                            // nothing is sent; when true, the log is uploaded before the status,
                            // the reverse of the install order.
                            if (this.Context.UninstallEnabled)
                            {
                                await this.BurnEngineLog.UploadLogToServer();
                                await this.UpdateStatusInCloud();
                            }

                            this.Context.ProgressStatus = string.Empty;
                            this.Context.ProgressIsThinking = false;
                            this.Context.IsApplyPhaseStarted = false;
                            this.Context.CurrentWizard = this.ApplicationViews.ApplicationWizards[WizardPages.FinalResultWizard];
                            this.Context.ProgressInfoMessage =
                                this.ExternalResourcesProperty.UninstallationSuccessMessage;
                        }

                        if (this.Display != Display.Full)
                        {
                            exitAutomatically = true;
                        }
                    }
                }
                else
                {
                    // On failure the per-user registry trees are cleared and the log is kept, as
                    // on a successful install, but the distribution service is not told.
                    this.Context.ActionSuccess = false;

                    if (this.Context.PlannedAction == LaunchAction.Uninstall)
                    {
                        this.Context.ProgressStatus = Properties.Resources.ProgressPage_Status_UninstallationFailed;
                    }
                    else
                    {
                        this.Context.ProgressStatus = Properties.Resources.ProgressPage_Status_InstallationFailed;
                    }

                    this.DeleteKnownRegistry();
                    this.BurnEngineLog.CopyLogFileToSafeLocation();
                    await this.BurnEngineLog.UploadLogToServer();
                    this.Context.ProgressInfoMessage = string.Empty;
                    this.Context.ProgressIsThinking = false;
                    this.Context.IsApplyPhaseStarted = false;
                    this.Context.CurrentWizard = this.ApplicationViews.ApplicationWizards[WizardPages.FinalResultWizard];
                    // This branch never sets ExitResult itself, so it exits automatically only
                    // when other code has already stored Result.Cancel; otherwise the failure page
                    // waits for the user.
                    if (this.Context.ExitResult == Result.Cancel)
                    {
                        exitAutomatically = true;
                    }
                }

                if (exitAutomatically)
                {
                    // Without an automatic exit, the wizard page set above stays up for the user
                    // to close.
                    this.Context.ExitExecute();
                }
            }));
        }

        /// <summary>
        /// Deletes the registry keys of the optional packages for the current user.
        /// </summary>
        private void DeleteKnownRegistry()
        {
            this.Context.Bootstrapper.Log(LogLevel.Verbose, "start removing registry for optional package from the current user.");
            // Removes two subtrees under HKEY_CURRENT_USER through the 64-bit registry view; both
            // the install success path and the failure path call this.
            this.RegistryHelper.DeleteRegistryTree(RegistryHive.CurrentUser, RegistryView.Registry64, @"Software\Siemens Healthcare GmbH\ixroza.ViewNGo\optional packages");
            this.RegistryHelper.DeleteRegistryTree(RegistryHive.CurrentUser, RegistryView.Registry64, @"Software\Siemens Healthcare GmbH\ixroza.ViewNGo\Installation");
            this.Context.Bootstrapper.Log(LogLevel.Verbose, "Removed registry for optional package from the current user.");
        }

        private async Task UpdateStatusInCloud()
        {
            // A new payload is built on every call, even in offline mode, where it is never sent.
            this.myRegistrationInfo = new RegistrationInfo();
            // Offline mode returns before any field is filled, so no cloud call is made.
            if (this.Context.IsOfflineModeActivated)
            {
                this.Context.Bootstrapper.Log(LogLevel.Verbose, "Installer is in offline mode: Status is not uploading to the cloud.");
                return;
            }

            // Decide whether to go for update or installation based on the planned action
            if (this.Context.PlannedAction == LaunchAction.Install)
            {
                // installed Bundle version is null-->launch action is install
                if (this.Context.InstalledBundleVersion != null)
                {
                    this.Context.Bootstrapper.Log(LogLevel.Verbose, "launch action is update. Set the updated version to the cloud");
                    this.Context.Bootstrapper.Log(LogLevel.Verbose,
                        $"launch action is update. installer version is - {this.Context.CurrentInstallerVersion.ToString()}");
                    this.myRegistrationInfo.IsInstallationSuccessful = true;
                    this.myRegistrationInfo.FinishDate = this.GetFinishDate();
                    this.myRegistrationInfo.IsApplicationUninstalled = false;
                    this.myRegistrationInfo.InstalledVersion = this.Context.CurrentInstallerVersion?.ToString();
                    // Only optional packages whose DesiredState is true are reported: with A
                    // selected and B not, the list is [A]. A null OptionalPackages gives a null
                    // list rather than an empty one.
                    this.myRegistrationInfo.InstalledOptionalPackageIds = this
                        .Context
                        .OptionalPackages?
                        .Where(op => op.DesiredState)
                        .Select(op => op.PackageId)
                        .ToList();
                }
                else
                {
                    this.Context.Bootstrapper.Log(LogLevel.Verbose, "launch action is install. Set the installation details to the cloud");

                    this.myRegistrationInfo.IsInstallationSuccessful = true;
                    this.myRegistrationInfo.FinishDate = this.GetFinishDate();
                    this.myRegistrationInfo.IsApplicationUninstalled = false;
                    this.myRegistrationInfo.InstalledVersion = this.Context.CurrentInstallerVersion?.ToString();
                    this.myRegistrationInfo.InstalledOptionalPackageIds = this
                        .Context
                        .OptionalPackages?
                        .Where(op => op.DesiredState)
                        .Select(op => op.PackageId)
                        .ToList();
                }
            }
            else if (this.Context.PlannedAction == LaunchAction.Uninstall)
            {
                this.Context.Bootstrapper.Log(LogLevel.Verbose,
                    $"launch action is uninstall. installer version is - {this.Context.CurrentInstallerVersion}");
                // An uninstall report sets only the finish time and the uninstalled flag; version
                // and package list are not assigned here.
                this.myRegistrationInfo.FinishDate = this.GetFinishDate();
                this.myRegistrationInfo.IsApplicationUninstalled = true;
            }

            try
            {
                // Any exception from the distribution service is logged and swallowed, so a failed
                // upload does not abort the apply-complete sequence.
                await this.Context.DistributionServicePlugin.UpdateInstallationStatus(this.myRegistrationInfo);
                this.Context.Bootstrapper.Log(LogLevel.Verbose, "Installation status in cloud is set successfully.");
            }
            catch (Exception e)
            {
                this.Context.Bootstrapper.Log(LogLevel.Error, $"Failed to update the installation status in cloud: {e}");
            }
        }

        private DateTime GetFinishDate()
        {
            // Uses UTC, so the reported finish time does not depend on the machine's time zone.
            var date = DateTime.UtcNow;
            this.Context.Bootstrapper.Log(LogLevel.Verbose, $"date time is {date}");

            return date;
        }

        private async Task<PreConditionBasedInstallationFlag> ExecuteApplyPrecondition()
        {
            // Runs the precondition delegate on a thread-pool thread so the UI dispatcher is not
            // blocked; callers await it but ignore the returned flag.
            return await Task.Run(() => this.Context.PreconditionService.ExecutePreConditionDelegate(ExecutablePreconditions.APPLYPRECONDITION));
        }

        private string GetLaunchTarget()
        {
            // A blank or missing LAUNCHTARGET skips expansion and is returned as is, which later
            // turns off both the launch and the automatic exit.
            var launchTarget = this.WixInformation.GetVariableValue("LAUNCHTARGET");
            if (!string.IsNullOrWhiteSpace(launchTarget))
            {
                this.ExpandBundleVariable(ref launchTarget);
            }

            return launchTarget;
        }

        private void ExpandBundleVariable(ref string launchTarget)
        {
            var installFolder = this.WixInformation.GetVariableValue("INSTALLFOLDER");
            // Only the literal [INSTALLFOLDER] token is expanded: LAUNCHTARGET
            // [INSTALLFOLDER]app.exe with INSTALLFOLDER D:\Apps\ becomes D:\Apps\app.exe. If the
            // token is present but INSTALLFOLDER is blank, the target becomes empty and nothing is
            // launched. A target without the token is left unchanged.
            if (launchTarget.Contains("[INSTALLFOLDER]"))
            {
                if (!string.IsNullOrWhiteSpace(installFolder))
                {
                    launchTarget = launchTarget.Replace("[INSTALLFOLDER]", installFolder);
                }
                else
                {
                    launchTarget = string.Empty;
                }
            }
        }

        private void LaunchApplication(string launchTarget)
        {
            var arguments = this.WixInformation.GetVariableValue("LAUNCHPARAMETERS");
            // The process starts only if the resolved path exists as a file; otherwise nothing
            // happens and nothing is logged, though the caller still exits automatically.
            if (!string.IsNullOrWhiteSpace(launchTarget) && this.FileWrapper.Exists(launchTarget))
            {
                this.ProcessWrapper.Start(launchTarget, arguments);
            }
        }
    }
}
