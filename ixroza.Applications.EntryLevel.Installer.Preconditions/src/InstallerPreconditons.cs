namespace ixroza.Applications.EntryLevel.Installer.Preconditions
{
    using System;
    using System.Windows.Threading;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using ixroza.Applications.EntryLevel.Installer.Preconditions.Helper;
    using ixroza.Applications.EntryLevel.Installer.Preconditions.Properties;
    using ixroza.Applications.Installer.Extensibility;
    using ixroza.Applications.Installer.MessageBoxHandling;
    using ixroza.Applications.EntryLevel.Installer.Contracts;

    /// <summary>
    /// Implements the preconditions for checking
    /// </summary>
    internal sealed class InstallerPreconditons : IPreconditionPlugin
    {
        /// <summary>
        /// Stores the dispatcher object
        /// </summary>
        private IDispatcher myDispatcher;

        /// <summary>
        /// Stores the log object
        /// </summary>
        private ILog myLog;

        /// <summary>
        /// Stores the BinaryFileOperation object
        /// </summary>
        private IBinaryFileOperation myBinaryFileOperation;

        /// <summary>
        /// Stores the message box UI object
        /// </summary>
        private IMessageBoxProvider myMessageBoxProvider;

        /// <summary>
        /// the field reference for syngoproduct information
        /// </summary>
        private IIxrozaProductInformation myIxrozaProductInformation;

        /// <summary>
        /// the field reference for hardware information
        /// </summary>
        private ISystemHardwareInformation mySystemHardwareInformation;

        /// <summary>
        /// the field reference for software information
        /// </summary>
        private ISystemSoftwareInformation mySystemSoftwareInformation;

        /// <summary>
        /// the field reference for system information
        /// </summary>
        private ISystemInfo mySystemInfo;

        /// <summary>
        /// Stores the file wrapper object
        /// </summary>
        private IFile myFileWrapper;

        /// <summary>
        /// Gets or sets the handle on the precondition service
        /// </summary>
        internal IPreconditionService PreconditionService
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Installer info object
        /// </summary>
        internal IInstallerInfo InstallerInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the dispatcher wrapper object
        /// </summary>
        internal IDispatcher UIDispatcher
        {
            get
            {
                return this.myDispatcher ?? (this.myDispatcher = new DispatcherWrapper());
            }

            set
            {
                this.myDispatcher = value;
            }
        }

        /// <summary>
        /// Gets or sets the log object
        /// </summary>
        internal ILog Log
        {
            get
            {
                return this.myLog ?? (this.myLog = new Log());
            }

            set
            {
                this.myLog = value;
            }
        }

        /// <summary>
        /// Gets or sets the BinaryFileOperation object
        /// </summary>
        internal IBinaryFileOperation BinaryFileOperation
        {
            get
            {
                return this.myBinaryFileOperation ?? (this.myBinaryFileOperation = new BinaryFileOperation());
            }

            set
            {
                this.myBinaryFileOperation = value;
            }
        }

        /// <summary>
        /// Gets or sets the message box UI object
        /// </summary>
        internal IMessageBoxProvider MessageBoxProvider
        {
            get
            {
                return this.myMessageBoxProvider ?? (this.myMessageBoxProvider = new MessageBoxProvider());
            }

            set
            {
                this.myMessageBoxProvider = value;
            }
        }

        /// <summary>
        /// Gets or sets the myIxrozaProduct object
        /// </summary>
        internal IIxrozaProductInformation IxrozaProductInformation
        {
            get
            {
                return this.myIxrozaProductInformation ?? (this.myIxrozaProductInformation = new IxrozaProductInformation(this.Log));
            }

            set
            {
                this.myIxrozaProductInformation = value;
            }
        }

        /// <summary>
        /// Gets or sets the mySystemHardwareInformation object
        /// </summary>
        internal ISystemHardwareInformation SystemHardwareInformation
        {
            get
            {
                return this.mySystemHardwareInformation ?? (this.mySystemHardwareInformation = new SystemHardwareInformation(this.Log));
            }

            set
            {
                this.mySystemHardwareInformation = value;
            }
        }

        /// <summary>
        /// Gets or sets the mySystemSoftwareInformation object
        /// </summary>
        internal ISystemSoftwareInformation SystemSoftwareInformation
        {
            get
            {
                return this.mySystemSoftwareInformation ?? (this.mySystemSoftwareInformation = new SystemSoftwareInformation(this.Log));
            }

            set
            {
                this.mySystemSoftwareInformation = value;
            }
        }

        /// <summary>
        /// Gets or sets the mySystemInfo object
        /// </summary>
        internal ISystemInfo SystemInfo
        {
            get
            {
                return this.mySystemInfo ?? (this.mySystemInfo = new SystemInfo(this.Log, this.UIDispatcher));
            }

            set
            {
                this.mySystemInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the file manager object
        /// </summary>
        internal IFile FileWrapper
        {
            get
            {
                return this.myFileWrapper ?? (this.myFileWrapper = new FileProxy());
            }

            set
            {
                this.myFileWrapper = value;
            }
        }

        /// <summary>
        /// Called once by the wizard host before any precondition delegate runs; the log file and
        /// dispatcher are set up first because every check logs and may show a message box on the
        /// UI thread.
        /// </summary>
        public void Init(IPreconditionService preconditionService, Dispatcher uiDispatcher, IInstallerInfo installerInfo)
        {
            this.PreconditionService = preconditionService;
            this.Log.CreateLogFile();
            this.UIDispatcher.CurrentDispatcher = uiDispatcher;
            this.InstallerInfo = installerInfo;

            // Registering the precondition delegate
            this.PreconditionService.RegisterWelcomePrecondtionDelegate(this.WelcomePrecondition);
            this.PreconditionService.RegisterWelcomePreconditionSkipOsVersionCheckDelegate(this.WelcomePreconditionSkipOsVersionCheck);
            this.PreconditionService.RegisterInstallPrecondtionDelegate(this.InstallPrecondition);
            this.PreconditionService.RegisterUninstallPrecondtionDelegate(this.UninstallPrecondition);
            this.PreconditionService.RegisterUpdatePrecondtionDelegate(this.UpdatePrecondition);
            this.PreconditionService.RegisterModifyPrecondtionDelegate(this.ModifyPrecondition);
            // These two registrations use the parameter rather than the property; both refer to
            // the same service that was just assigned.
            preconditionService.RegisterApplyPrecondtionDelegate(this.ApplyPrecondition);
            preconditionService.RegisterApplyBeginPrecondtionDelegate(this.ApplyBeginPrecondition);
        }

        /// <summary>
        /// performs the apply begin pre condition
        /// </summary>
        /// <returns>a value whether to proceed with the installation</returns>
        private PreConditionBasedInstallationFlag ApplyBeginPrecondition()
        {
            this.Log.Info("performing apply begin check");

            // For installation we need to check the connection to domain
            if (this.InstallerInfo.CurrentAction == LaunchAction.Install)
            {
                // A failed or cancelled domain check aborts the whole setup rather than blocking
                // the current page.
                if (!this.IsConnectionToRegisteredDomainAvailable())
                {
                    return PreConditionBasedInstallationFlag.ABORT;
                }
            }

            return PreConditionBasedInstallationFlag.CONTINUE;
        }

        /// <summary>
        /// performs the apply condition check
        /// </summary>
        /// <returns>a value whether to proceed with the installation</returns>
        private PreConditionBasedInstallationFlag ApplyPrecondition()
        {
            this.Log.Info("performing before apply finish");

            // The local cache is rewritten only after an install action, and only when the stored
            // binary file could be read back; on any other read result the file is left untouched.
            if (this.InstallerInfo.CurrentAction == LaunchAction.Install)
            {
                SerializationResult binaryOperationResult = this.BinaryFileOperation.GetDataFromBinaryFile();
                if (binaryOperationResult.ExitCode == ExitMessage.SUCCESS)
                {
                    // Write out the local cache information
                    LocalCacheInfo localInfo = binaryOperationResult.LocalCacheResult;

                    // InstalledVersion null means no earlier version is present, so the validation
                    // status starts out false for a first install.
                    if (this.InstallerInfo.CurrentAction == LaunchAction.Install && this.InstallerInfo.InstalledVersion == null)
                    {
                        localInfo.MedicalDeviceValidationStatus = false;
                    }

                    // Once the installation is successfully completed then set the last sync timestamp to current dateTime
                    localInfo.LastSyncTimeStamp = DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    // For a modify run, or in test mode, the update flags and skip count are kept
                    // and only the what's-new dialog is marked as shown; every other install
                    // clears the pending update state.
                    if (this.InstallerInfo.LaunchAction == LaunchAction.Modify || this.InstallerInfo.IsInstallerTestModeActivated)
                    {
                        localInfo.IsWhatsNewDialogDisplayed = true;
                    }
                    else
                    {
                        localInfo.IsMandatoryUpdate = false;
                        localInfo.IsUpdateAvailable = false;
                        localInfo.IsWhatsNewDialogDisplayed = false;
                        localInfo.SkipCount = 0;
                    }

                    localInfo.InstalledVersion = this.InstallerInfo.InstallerVersion;
                    localInfo.ProductVersion = this.InstallerInfo.ProductVersion;
                    // The result of the store call is assigned but not inspected, and the method
                    // returns CONTINUE either way.
                    binaryOperationResult = this.BinaryFileOperation.StoreDataToBinaryFile(localInfo);
                }
            }

            return PreConditionBasedInstallationFlag.CONTINUE;
        }

        /// <summary>
        /// performs the modify installation check
        /// </summary>
        /// <returns>a value whether to proceed with the installation</returns>
        private PreConditionBasedInstallationFlag ModifyPrecondition()
        {
            this.Log.Info("performing pre modification check");

            if (this.IxrozaProductInformation.AreIxrozaProcessesRunning())
            {
                bool choice = false;
                // The message box must run on the UI dispatcher; the lambda writes the user's
                // answer back into the local variable.
                this.UIDispatcher.Invoke(() => { choice = this.MessageBoxProvider.ShowChoice(Resources.MessageBox_Title_ChangeInstallation, Resources.MessageBox_Content_EndProcessBeforeChange, Resources.ButtonCaption_Continue, Resources.ButtonCaption_Cancel, "warn"); });

                if (!choice)
                {
                    return PreConditionBasedInstallationFlag.CANCEL;
                }

                // CloseRunningProcess returns only after the kill loop has run, so the installation
                // does not go on before the processes were asked to end.
                this.CloseRunningProcess();
            }

            return PreConditionBasedInstallationFlag.CONTINUE;
        }

        /// <summary>
        /// performs the update installation check
        /// </summary>
        /// <returns>a value whether to proceed with the installation</returns>
        private PreConditionBasedInstallationFlag UpdatePrecondition()
        {
            this.Log.Info("performing pre update check");

            // In offline mode the internet check is skipped, but running product processes are
            // still handled below.
            if (!this.InstallerInfo.IsInstallerOfflineModeActivated)
            {
                PreConditionBasedInstallationFlag result = this.PerformInternetCheck();
                // Only CANCEL stops here; any other result falls through to the process check.
                if (result == PreConditionBasedInstallationFlag.CANCEL)
                {
                    return result;
                }
            }

            if (this.IxrozaProductInformation.AreIxrozaProcessesRunning())
            {
                bool choice = false;
                this.UIDispatcher.Invoke(() => { choice = this.MessageBoxProvider.ShowChoice(Resources.MessageBox_Title_UpdateInstallation, Resources.MessageBox_Content_SaveAndCloseToUpdate, Resources.ButtonCaption_Update, Resources.ButtonCaption_Cancel, "warn"); });

                if (!choice)
                {
                    return PreConditionBasedInstallationFlag.CANCEL;
                }

                this.CloseRunningProcess();
            }

            return PreConditionBasedInstallationFlag.CONTINUE;
        }

        /// <summary>
        /// performs the uninstallation check
        /// </summary>
        /// <returns>a value whether to proceed with the installation</returns>
        private PreConditionBasedInstallationFlag UninstallPrecondition()
        {
            this.Log.Info("performing pre uninstallation check");
            // Uninstall closes the product processes without asking the user.
            this.CloseRunningProcess();
            // Both sides of this comparison are the same property, so the cache file is deleted on
            // every uninstall.
            if (this.InstallerInfo.InstallerVersion == this.InstallerInfo.InstallerVersion)
            {
                this.DeleteCacheBinFile();
            }

            return PreConditionBasedInstallationFlag.CONTINUE;
        }

        /// <summary>
        /// Deletes the cache bin file
        /// </summary>
        private void DeleteCacheBinFile()
        {
            // Deleting only when the file exists keeps an uninstall on a machine without a cache
            // from failing here.
            string fileName = this.BinaryFileOperation.GetBinaryFileName();
            if (this.FileWrapper.FileExists(fileName))
            {
                this.FileWrapper.Delete(fileName);
            }
        }

        /// <summary>
        /// Closes all the running ixroza processes
        /// </summary>
        private void CloseRunningProcess()
        {
            // The kill loop runs on the calling thread, and any exception it throws is raised to
            // the caller.
            this.IxrozaProductInformation.CloseRunningIxrozaProcesses();
        }

        /// <summary>
        /// performs the installation check
        /// </summary>
        /// <returns>a value whether to proceed with the installation</returns>
        private PreConditionBasedInstallationFlag InstallPrecondition()
        {
            this.Log.Info("performing pre installation check");
            // Offline mode skips both the internet and the domain checks.
            if (this.InstallerInfo.IsInstallerOfflineModeActivated)
            {
                return PreConditionBasedInstallationFlag.CONTINUE;
            }

            // Internet failure blocks the page, whereas a domain failure aborts the setup.
            if (this.PerformInternetCheck() == PreConditionBasedInstallationFlag.CANCEL)
            {
                return PreConditionBasedInstallationFlag.CANCEL;
            }

            if (!this.IsConnectionToRegisteredDomainAvailable())
            {
                return PreConditionBasedInstallationFlag.ABORT;
            }

            return PreConditionBasedInstallationFlag.CONTINUE;
        }

        /// <summary>
        /// performs the internet check
        /// </summary>
        /// <returns>a value whether to proceed with the installation</returns>
        private PreConditionBasedInstallationFlag PerformInternetCheck()
        {
            string internetCheckResult;
            // CheckForInternetConnection is called again for as long as it reports "retry", so the
            // loop ends only on another answer; any answer other than "success", compared without
            // regard to case, blocks.
            do
            {
                internetCheckResult = this.SystemInfo.CheckForInternetConnection();
            }
            while (internetCheckResult.Equals("retry", StringComparison.OrdinalIgnoreCase));

            if (!internetCheckResult.Equals("success", StringComparison.OrdinalIgnoreCase))
            {
                return PreConditionBasedInstallationFlag.CANCEL;
            }

            return PreConditionBasedInstallationFlag.CONTINUE;
        }

        /// <summary>
        /// performs the welcome check
        /// </summary>
        /// <returns>a value whether to proceed with the installation</returns>
        private PreConditionBasedInstallationFlag WelcomePrecondition()
        {
            this.Log.Info("performing welcome check");

            // The order matters: the domain check, then a conflicting client, then the OS version,
            // then the hardware; the first failure aborts before any later dialog is shown.
            if (!this.IsConnectionToRegisteredDomainAvailable())
            {
                return PreConditionBasedInstallationFlag.ABORT;
            }

            if (this.IxrozaProductInformation.IsIxrozaViaClientInstalled())
            {
                this.UIDispatcher.Invoke(() => { this.MessageBoxProvider.ShowMessage(Resources.ProgressPage_Status_InstallationFailed, Resources.WelcomePage_ContinueButtonInstallationAbortMessage, "error"); });
                return PreConditionBasedInstallationFlag.ABORT;
            }

            this.Log.Info("Performing operating system check");
            if (!this.SystemSoftwareInformation.IsWindowsVersionSupported)
            {
                this.UIDispatcher.Invoke(() => { this.MessageBoxProvider.ShowMessage(Resources.MessageBox_Title_InstallationAborted, Resources.MessageBox_Content_OSNotSupportAbortMessage, "error"); });
                return PreConditionBasedInstallationFlag.ABORT;
            }

            string hardwareCheckMessage = this.SystemHardwareInformation.IsRequiredHardwareAvailable();

            // Missing hardware only warns the user; both branches return CONTINUE.
            if (!string.IsNullOrEmpty(hardwareCheckMessage))
            {
                this.UIDispatcher.Invoke(() => { this.MessageBoxProvider.ShowMessage(Resources.MessageBox_Title_HardwareCheck, hardwareCheckMessage, "warn"); });
                return PreConditionBasedInstallationFlag.CONTINUE;
            }

            return PreConditionBasedInstallationFlag.CONTINUE;
        }

        /// <summary>
        /// performs the welcome precondition without the OS check
        /// </summary>
        /// <returns>a value whether to proceed with the installation</returns>
        private PreConditionBasedInstallationFlag WelcomePreconditionSkipOsVersionCheck()
        {
            this.Log.Info("performing welcome check");

            if (!this.IsConnectionToRegisteredDomainAvailable())
            {
                return PreConditionBasedInstallationFlag.ABORT;
            }

            if (this.IxrozaProductInformation.IsIxrozaViaClientInstalled())
            {
                this.UIDispatcher.Invoke(() => { this.MessageBoxProvider.ShowMessage(Resources.ProgressPage_Status_InstallationFailed, Resources.WelcomePage_ContinueButtonInstallationAbortMessage, "error"); });
                return PreConditionBasedInstallationFlag.ABORT;
            }

            string hardwareCheckMessage = this.SystemHardwareInformation.IsRequiredHardwareAvailable();

            if (!string.IsNullOrEmpty(hardwareCheckMessage))
            {
                this.UIDispatcher.Invoke(() => { this.MessageBoxProvider.ShowMessage(Resources.MessageBox_Title_HardwareCheck, hardwareCheckMessage, "warn"); });
                return PreConditionBasedInstallationFlag.CONTINUE;
            }

            return PreConditionBasedInstallationFlag.CONTINUE;
        }

        /// <summary>
        /// Checks for the network connection has established sucessfully
        /// </summary>
        /// <returns>Flag indicating network connection status</returns>
        private bool IsConnectionToRegisteredDomainAvailable()
        {
            // Offline mode treats the domain as reachable without querying SystemInfo.
            if (this.InstallerInfo.IsInstallerOfflineModeActivated)
            {
                return true;
            }

            // With no registered domain there is nothing to check and the result is true.
            if (!string.IsNullOrEmpty(this.SystemInfo.RegisteredDomain))
            {
                string domainCheckResult;
                do
                {
                    // Each "retry" comes from the user pressing Retry in the domain failure
                    // dialog, so the loop runs until the machine is on the domain or the user
                    // cancels.
                    domainCheckResult = this.CheckForDomainConnection();
                }
                while (domainCheckResult.Equals("retry", StringComparison.OrdinalIgnoreCase));

                if (!domainCheckResult.Equals("success", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks for the domain name has resolved successfully
        /// </summary>
        /// <returns>retry, cancel or success</returns>
        private string CheckForDomainConnection()
        {
            string registerDomainName = this.SystemInfo.RegisteredDomain;
            if (!this.SystemInfo.IsUserConnectedToDomain)
            {
                bool choice = false;
                // The registered domain name is read once, before the dialog, and is substituted
                // into the message text with the invariant culture.
                this.UIDispatcher.Invoke(() => { choice = this.MessageBoxProvider.ShowChoice(Resources.MessageBox_Title_DomainFailureTitle, string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.MessageBox_Content_DomainFailureMessage, registerDomainName), Resources.ButtonCaption_Retry, Resources.ButtonCaption_Cancel, "error"); });

                if (!choice)
                {
                    return "cancel";
                }

                return "retry";
            }

            return "success";
        }
    }
}
