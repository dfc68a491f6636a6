/*
 * Holds the wizard state that pages bind to, commands read and engine event handlers write, and
 * mirrors the user's settings into Burn variables. Setters that affect what may be done call
 * RaiseAllCommandsCanExecuteChanged, so bound buttons re-check. Derived flags such as
 * UpdateEnabled, InstallEnabled and AreInstallationFoldersValid are computed on each read from the
 * detected versions, the offered version, the package selection and the disk. The start sets the
 * plumbing properties after construction, and ExternalResources must be set before
 * LoadPackageStates for resource names to be used. ExitExecute stops the dispatcher loop so the
 * start can return ExitResult to Burn.
 */
namespace ixroza.Applications.Installer.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using System.Xml.Linq;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using Prism.Commands;
    using Prism.Mvvm;
    using ixroza.Applications.Installer.Distribution.Contract;
    using ixroza.Applications.Installer.Extensibility;
    using ixroza.Applications.Installer.Utils;
    using ixroza.Applications.Installer.ViewModels.Extension;

    /// <summary>
    /// State of the setup wizard shared by the pages, the commands and the engine events; the data
    /// context of the main window and of every page.
    /// </summary>
    internal sealed class ApplicationViewModel : BindableBase, IApplicationContext, ICommand, IExternalResourcesProperty, IRegistrationInformation
    {
        /// <summary>
        /// Length of an activation code (ViewNGo ID) as the user types it.
        /// </summary>
        private const int ActivationCodeLength = 16;

        private bool myIsInstallerUIVisible = true;
        private UserControl myCurrentWizard;
        private bool myProgressIsThinking;
        private string myProgressStatus;
        private string myProgressInfoMessage;
        private string myProgressWaitMessage;
        private bool myIsProgressDisclaimerVisible;
        private int myProgressCount;
        private bool myActionSuccess;
        private Version myInstalledBundleVersion;
        private Version myAvailableBundleVersion;
        private string myAppDestinationFolder;
        private string myDataStorageFolder;
        private bool myInstallDesktopShortcut;
        private bool myIsApplyPhaseStarted;
        private string myInstitutionName;
        private string mySurname;
        private string myGivenName;
        private string myEmail;
        private string myViewNGoId;
        private bool myEulaSelectionStatus;

        /// <summary>
        /// WixInformation must be built before the two reads below, which take the bundle version
        /// and log path from Burn variables; SystemInformation receives this instance as its
        /// IApplicationContext for registry access.
        /// </summary>
        public ApplicationViewModel(IBootstrapperEngine bootstrapper, IDispatcher uiDispatcher)
        {
            Bootstrapper = bootstrapper;
            UIDispatcher = uiDispatcher;
            WixInformation = new WixInformation(bootstrapper);
            PackageStates = new ObservableCollection<WixPackageInformation>();
            PlannedPackages = new List<WixPackageInformation>();
            LogFilesPath = new List<string>();
            ChainOptionalPackageCurrentState = new Dictionary<string, bool>();
            CurrentInstallerVersion = WixInformation.GetVersionVariables("WixBundleVersion");
            WixBundleLog = WixInformation.GetVariableValue("WixBundleLog");
            SystemInformation = new SystemInformation(this);
        }

        #region Plumbing set by the start

        public IBootstrapperEngine Bootstrapper { get; set; }

        public IDispatcher UIDispatcher { get; set; }

        public IWixInformation WixInformation { get; private set; }

        internal IApplicationViews ApplicationViews { get; set; }

        internal IExternalResources ExternalResources { get; set; }

        public IPreconditionService PreconditionService { get; set; }

        public IDistributionServicePlugin DistributionServicePlugin { get; set; }

        /// <summary>
        /// Set once in the constructor and never replaced.
        /// </summary>
        internal ISystemInformation SystemInformation { get; }

        #endregion

        #region Wizard and progress state

        public bool IsInstallerUIVisible
        {
            get => myIsInstallerUIVisible;
            set => SetProperty(ref myIsInstallerUIVisible, value);
        }

        /// <summary>
        /// Replacing the control raises PropertyChanged, which is how the wizard moves between
        /// pages such as the progress and modify pages.
        /// </summary>
        public UserControl CurrentWizard
        {
            get => myCurrentWizard;
            set => SetProperty(ref myCurrentWizard, value);
        }

        public bool ProgressIsThinking
        {
            get => myProgressIsThinking;
            set
            {
                // SetProperty raises PropertyChanged only when the value changes, but the two
                // lines after it run on every set, so IsProgressIndeterminate is raised and every
                // command re-checks CanExecute even for a repeated value.
                SetProperty(ref myProgressIsThinking, value);
                RaisePropertyChanged(nameof(IsProgressIndeterminate));
                RaiseAllCommandsCanExecuteChanged();
            }
        }

        public string ProgressStatus
        {
            get => myProgressStatus;
            set => SetProperty(ref myProgressStatus, value);
        }

        public string ProgressInfoMessage
        {
            get => myProgressInfoMessage;
            set
            {
                SetProperty(ref myProgressInfoMessage, value);
                // IsProgressMessageHaveText is derived from this text, so it is raised with it.
                RaisePropertyChanged(nameof(IsProgressMessageHaveText));
            }
        }

        public string ProgressWaitMessage
        {
            get => myProgressWaitMessage;
            set => SetProperty(ref myProgressWaitMessage, value);
        }

        public bool IsProgressDisclaimerVisible
        {
            get => myIsProgressDisclaimerVisible;
            set => SetProperty(ref myIsProgressDisclaimerVisible, value);
        }

        public int ProgressCount
        {
            get => myProgressCount;
            set
            {
                // Example: while thinking, a count of 0 keeps the bar indeterminate; the first
                // progress of 5 makes IsProgressIndeterminate false, so that property is raised
                // here as well.
                SetProperty(ref myProgressCount, value);
                RaisePropertyChanged(nameof(IsProgressIndeterminate));
            }
        }

        /// <summary>
        /// The bar runs without a value while work goes on and no percentage has come yet.
        /// </summary>
        public bool IsProgressIndeterminate => ProgressIsThinking && ProgressCount == 0;

        public bool IsProgressMessageHaveText => !string.IsNullOrEmpty(ProgressInfoMessage);

        /// <summary>
        /// Burn variable IsProgressIndicationBasedOnTimer, "True" (any case) switches it on.
        /// </summary>
        public bool IsProgressIndicationBasedOnTimer
        {
            get
            {
                string value = WixInformation.GetVariableValue("IsProgressIndicationBasedOnTimer");
                // Only the word True counts: "TRUE" or "true" switch the timer on, while "1",
                // "yes", an empty value or a missing one leave it off.
                return !string.IsNullOrEmpty(value) && value.Equals(bool.TrueString, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Burn variable TimerStartPoint (a percentage); 0 when unset.
        /// </summary>
        public int TimerStartPoint
        {
            get
            {
                // A failed parse leaves the out variable at 0, e.g. "45" gives 45 and "abc" or a
                // missing value gives 0.
                int.TryParse(WixInformation.GetVariableValue("TimerStartPoint"), out int timerStartPoint);
                return timerStartPoint;
            }
        }

        public bool ActionSuccess
        {
            get => myActionSuccess;
            set => SetProperty(ref myActionSuccess, value);
        }

        public bool IsApplyPhaseStarted
        {
            get => myIsApplyPhaseStarted;
            set
            {
                // Only the commands are told of the change; no PropertyChanged is raised for this
                // flag.
                myIsApplyPhaseStarted = value;
                RaiseAllCommandsCanExecuteChanged();
            }
        }

        public bool IsLaunchActionIsRollBack { get; set; }

        public Result ExitResult { get; set; }

        #endregion

        #region Packages and plan

        public ObservableCollection<WixPackageInformation> PackageStates { get; }

        /// <summary>
        /// Built anew on each read, so adding to or removing from the returned list leaves
        /// PackageStates unchanged, while the package objects in it are shared.
        /// </summary>
        public List<WixPackageInformation> OptionalPackages => PackageStates.Where(ps => ps.IsOptional).ToList();

        /// <summary>
        /// False when the bundle data lists no optional package or was not found.
        /// </summary>
        public bool PackageSelectionEnabled => OptionalPackages.Any();

        public string AdditionalPackagesMessage => PackageSelectionEnabled ? "Additional packages" : string.Empty;

        public Dictionary<string, bool> ChainOptionalPackageCurrentState { get; set; }

        public LaunchAction PlannedAction { get; set; }

        public ulong PackagesTotalDownloadSize { get; set; }

        public int NumberOfPlannedPackage { get; set; }

        public List<WixPackageInformation> PlannedPackages { get; set; }

        public List<string> LogFilesPath { get; }

        public string WixBundleLog { get; set; }

        public string BundleProductCode { get; set; }

        public bool IsSkipUpgradeEnabled { get; set; }

        /// <summary>
        /// Fills PackageStates from BootstrapperApplicationData.xml, which Burn writes beside this
        /// assembly: one WixPackageProperties row per package of the chain. A package that is not
        /// vital is optional; the mandatory ones start selected.
        /// </summary>
        internal void LoadPackageStates()
        {
            // The path is built from this assembly's location, not from the working directory.
            string dataFile = Path.Combine(Path.GetDirectoryName(typeof(ApplicationViewModel).Assembly.Location), "BootstrapperApplicationData.xml");
            if (!File.Exists(dataFile))
            {
                // Without the file PackageStates stays empty, so no package is optional,
                // PackageSelectionEnabled is false and AreInstallationFoldersValid requires 0
                // bytes.
                Bootstrapper.Log(LogLevel.Error, "BootstrapperApplicationData.xml not found: " + dataFile);
                return;
            }

            // Elements are matched with this namespace, so rows in any other namespace are not
            // read.
            XNamespace ns = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";
            foreach (XElement package in XDocument.Load(dataFile).Root.Elements(ns + "WixPackageProperties"))
            {
                string packageId = (string)package.Attribute("Package");
                // Only Vital="no" makes a package optional; "yes" or a missing Vital attribute
                // keeps it mandatory.
                bool isOptional = (string)package.Attribute("Vital") == "no";
                // Example: package "A.B" is named from resource "A_B" when that gives a value,
                // else from DisplayName, else "A.B"; a missing DownloadSize counts as 0, and an
                // optional package starts unselected.
                PackageStates.Add(new WixPackageInformation
                {
                    PackageId = packageId,
                    // The resource plug-in names packages under their id with dots as underscores.
                    PackageName = ExternalResources?.GetResourceValue(packageId.Replace('.', '_')) ?? (string)package.Attribute("DisplayName") ?? packageId,
                    IsOptional = isOptional,
                    IsPackagePermanent = (string)package.Attribute("Permanent") == "yes",
                    DownloadSize = Convert.ToUInt64((string)package.Attribute("DownloadSize") ?? "0", CultureInfo.InvariantCulture),
                    DesiredState = !isOptional
                });
            }
        }

        /// <summary>
        /// Only optional packages that are currently selected count; the variable is set to TRUE
        /// when one of the two ids matches, and nothing here sets it back if the selection changes
        /// later.
        /// </summary>
        public void CheckIfCTorCTHisSelected()
        {
            // A chosen CT or CTH plug-in package is planned together with its optional parts.
            if (OptionalPackages.Any(ps => ps.DesiredState && (ps.PackageId == "ixroza.via.ViewNGo.CTPlugins" || ps.PackageId == "ixroza.via.ViewNGo.CTH_Plugins")))
            {
                WixInformation.SetVariableValue("SelectedCTorCTHasOptionalPackage", "TRUE");
            }
        }

        public void SetLaunchOperationTypeWixVariable(string launchTypeOperation)
        {
            WixInformation.SetVariableValue("LAUNCHOPERATIONTYPE", launchTypeOperation);
        }

        #endregion

        #region Versions and what may be done

        public Version InstalledBundleVersion
        {
            get => myInstalledBundleVersion;
            set => SetProperty(ref myInstalledBundleVersion, value);
        }

        public Version AvailableBundleVersion
        {
            get => myAvailableBundleVersion;
            set => SetProperty(ref myAvailableBundleVersion, value);
        }

        public Version CurrentInstallerVersion { get; set; }

        public InstallerVersionInfo AvailableIntendedVersion { get; set; }

        /// <summary>
        /// An older version of the bundle is installed, so this bundle updates it.
        /// </summary>
        public bool UpdateEnabled => InstalledBundleVersion != null && InstalledBundleVersion < CurrentInstallerVersion;

        /// <summary>
        /// The distribution service offers a newer installer than this one.
        /// </summary>
        public bool DownloadEnabled => AvailableIntendedVersion != null && AvailableIntendedVersion.Version > CurrentInstallerVersion;

        /// <summary>
        /// Example with this installer at 2.1: nothing installed gives true, 2.0 installed gives
        /// true through UpdateEnabled, and 2.1 installed gives true only when Burn was launched
        /// with the Modify action.
        /// </summary>
        public bool InstallEnabled => InstalledBundleVersion == null || UpdateEnabled || Bootstrapper.Command.Action == LaunchAction.Modify;

        /// <summary>
        /// Any detected installed version, whether older, equal or newer, allows uninstall.
        /// </summary>
        public bool UninstallEnabled => InstalledBundleVersion != null;

        /// <summary>
        /// Modify needs an installed bundle and at least one optional package to choose.
        /// </summary>
        public bool IsModifyEnabled => InstalledBundleVersion != null && PackageSelectionEnabled;

        /// <summary>
        /// Without an answer from the distribution service, no update is forced.
        /// </summary>
        public bool IsForceUpdate => AvailableIntendedVersion != null && AvailableIntendedVersion.IsMandatoryUpdate;

        public Task<InstallerVersionInfo> GetIntendedVersion()
        {
            // DistributionServicePlugin must be set before this is called.
            return DistributionServicePlugin.GetIntendedVersion();
        }

        /// <summary>
        /// Downloads the web installer of the intended version into the temp file and hands it to
        /// Burn as the update bundle.
        /// </summary>
        public async Task<bool> DownloadAndSetUpdateSource(string tempFileName, InstallerVersionInfo intendedVersionInfo)
        {
            try
            {
                // ResponseHeadersRead returns once the headers arrive, and the body is then
                // streamed into the file instead of being buffered in memory first.
                using (var client = new HttpClient())
                using (var response = await client.GetAsync(intendedVersionInfo.WebInstallerUrl, HttpCompletionOption.ResponseHeadersRead))
                {
                    // A non-success status throws HttpRequestException, which the filter below
                    // turns into a logged false.
                    response.EnsureSuccessStatusCode();
                    // File.Create overwrites an existing file of the same name.
                    using (var file = File.Create(tempFileName))
                    {
                        await response.Content.CopyToAsync(file);
                    }
                }
            }
            catch (Exception exception) when (exception is HttpRequestException || exception is IOException || exception is ArgumentException || exception is InvalidOperationException || exception is UnauthorizedAccessException)
            {
                // The exception's ToString puts its type, message and stack trace in the Burn log.
                Bootstrapper.Log(LogLevel.Error, $"Download of installer {intendedVersionInfo.VersionString} failed: {exception}");
                return false;
            }

            // Burn is pointed at the file only after the whole body was written, with MemorySize
            // as the size it is given.
            Bootstrapper.SetUpdate(tempFileName, intendedVersionInfo.MemorySize);
            return true;
        }

        public Task SetNextWizardPageAsModifyInstallationPage()
        {
            // Ending the thinking state first also makes every command re-check before the page
            // changes.
            ProgressIsThinking = false;
            CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.ModifyInstallationWizard];
            return Task.CompletedTask;
        }

        #endregion

        #region Command line switches

        /// <summary>
        /// Command line switch OFFLINE: no distribution service is asked.
        /// </summary>
        public bool IsOfflineModeActivated => HasCommandLineSwitch("OFFLINE");

        /// <summary>
        /// Command line switch TEST.
        /// </summary>
        public bool IsTestModeActivated => HasCommandLineSwitch("TEST");

        /// <summary>
        /// Command line switch NOREBOOT.
        /// </summary>
        public bool IsNORebootActivated => HasCommandLineSwitch("NOREBOOT");

        /// <summary>
        /// Command line switch ALLOPTIONS: every optional package is installed.
        /// </summary>
        public bool AllOptions => HasCommandLineSwitch("ALLOPTIONS");

        private bool HasCommandLineSwitch(string name)
        {
            // All leading slashes and dashes are stripped before an ordinal, case-insensitive
            // compare: "/OFFLINE", "-offline" and "--Offline" match, "OFFLINE=1" does not.
            return Bootstrapper.Command.GetCommandLineArgs().Any(arg => arg.TrimStart('/', '-').Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region Installation settings

        /// <summary>
        /// Also the Burn variable INSTALLFOLDER that the packages install to.
        /// </summary>
        public string AppDestinationFolder
        {
            get => myAppDestinationFolder;
            set
            {
                SetProperty(ref myAppDestinationFolder, value);
                // The Burn variable is written on every set, even when SetProperty found the value
                // unchanged; commands re-check because AreInstallationFoldersValid depends on this
                // value.
                WixInformation.SetVariableValue("INSTALLFOLDER", value);
                RaiseAllCommandsCanExecuteChanged();
            }
        }

        /// <summary>
        /// Also the Burn variable DATASTORAGEFOLDER.
        /// </summary>
        public string DataStorageFolder
        {
            get => myDataStorageFolder;
            set
            {
                SetProperty(ref myDataStorageFolder, value);
                // Same order as AppDestinationFolder: field, then DATASTORAGEFOLDER, then the
                // command refresh.
                WixInformation.SetVariableValue("DATASTORAGEFOLDER", value);
                RaiseAllCommandsCanExecuteChanged();
            }
        }

        /// <summary>
        /// Also the Burn variable INSTALLDESKTOPSHORTCUT ("1" or "0").
        /// </summary>
        public bool InstallDesktopShortcut
        {
            get => myInstallDesktopShortcut;
            set
            {
                SetProperty(ref myInstallDesktopShortcut, value);
                WixInformation.SetVariableValue("INSTALLDESKTOPSHORTCUT", value ? "1" : "0");
            }
        }

        /// <summary>
        /// Both folders pass the checks of SystemInformation; the application folder must hold the
        /// selected packages.
        /// </summary>
        public bool AreInstallationFoldersValid
        {
            get
            {
                // An unset folder fails before any disk is read.
                if (string.IsNullOrEmpty(AppDestinationFolder) || string.IsNullOrEmpty(DataStorageFolder))
                {
                    return false;
                }

                // An unreadable drive gives null and so 0 free bytes, which fails any nonzero
                // requirement.
                ulong available = SystemInformation.GetFreeBytesAvailable(AppDestinationFolder)?.TotalNumberOfFreeBytes ?? 0;
                // Required space is the sum of DownloadSize over the selected packages, e.g. 300
                // MB and 200 MB selected need 500 MB free on the application drive.
                ulong required = PackageStates.Where(ps => ps.DesiredState).Aggregate(0UL, (sum, ps) => sum + ps.DownloadSize);
                // Both checks return an empty string on success; any message means a folder is
                // invalid.
                return string.IsNullOrEmpty(SystemInformation.ValidateInstallFolder(AppDestinationFolder, available, required))
                       && string.IsNullOrEmpty(SystemInformation.ValidateDataFolder(DataStorageFolder));
            }
        }

        /// <summary>
        /// Burn raises rights through a UAC prompt; a user without administrator rights on a machine
        /// where UAC cannot prompt cannot install, so the installer ends.
        /// </summary>
        public void CheckForRequiredPrivilege()
        {
            // Cases: an elevated administrator passes; anyone else, including an administrator
            // whose token is not elevated, passes only when UAC is on and not set to never notify;
            // otherwise the installer ends with Error.
            if (!SystemInformation.IsCurrentUserAdministrator() && (!SystemInformation.IsUACEnabled() || SystemInformation.IsUACLevelHasNeverNotify()))
            {
                Bootstrapper.Log(LogLevel.Error, "The current user has no administrator rights and UAC cannot ask for them.");
                ExitResult = Result.Error;
                // ExitExecute only stops the dispatcher loop; Run then passes Result.Error to
                // Engine.Quit.
                ExitExecute();
            }
        }

        /// <summary>
        /// Ends the dispatcher loop; the start then hands ExitResult to Burn.
        /// </summary>
        public void ExitExecute()
        {
            // Dispatcher.Run in the start returns once this shutdown is processed.
            UIDispatcher.CurrentDispatcher.InvokeShutdown();
        }

        /// <summary>
        /// Shows a byte count in the largest unit that keeps it at least 1, e.g. 1536 as "1.5 KB".
        /// </summary>
        public static string GetStorageSizeAsString(ulong size)
        {
            string[] units = { "bytes", "KB", "MB", "GB", "TB" };
            double value = size;
            int unit = 0;
            // The loop stops at TB, so 2^50 bytes shows as "1024 TB"; below 1024 no division
            // happens, e.g. 1023 gives "1023 bytes".
            while (value >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }

            // The format 0.## keeps at most two decimals with the current culture's separator:
            // 1,300,000 bytes is 1269.53 KB, then shows as "1.24 MB".
            return string.Format(CultureInfo.CurrentCulture, "{0:0.##} {1}", value, units[unit]);
        }

        #endregion

        #region ICommand

        public DelegateCommand CancelCommand { get; internal set; }

        public DelegateCommand ContinueCommand { get; internal set; }

        public DelegateCommand UninstallCommand { get; internal set; }

        public DelegateCommand DisplayInstallerLogCommand { get; internal set; }

        public DelegateCommand RestartCommand { get; internal set; }

        public DelegateCommand UpdateCommand { get; internal set; }

        public DelegateCommand InstallCommand { get; internal set; }

        public DelegateCommand AppDestinationBrowseCommand { get; internal set; }

        public DelegateCommand DataStorageBrowseCommand { get; internal set; }

        public DelegateCommand RegisterCommand { get; internal set; }

        public DelegateCommand ModifyCommand { get; internal set; }

        public DelegateCommand DownloadCommand { get; internal set; }

        public DelegateCommand EulaCommand { get; internal set; }

        public DelegateCommand DisplayPrivacyPolicyCommand { get; internal set; }

        public DelegateCommand DisplayTermOfUseCommand { get; internal set; }

        public DelegateCommand DisplayUserManualCommand { get; internal set; }

        public DelegateCommand VNGIDCommand { get; internal set; }

        public void RaiseAllCommandsCanExecuteChanged()
        {
            // Every command property is listed here, so a new command must be added here as well;
            // commands still null before CreateCommands are skipped.
            foreach (var command in new[]
            {
                CancelCommand, ContinueCommand, UninstallCommand, DisplayInstallerLogCommand, RestartCommand, UpdateCommand,
                InstallCommand, AppDestinationBrowseCommand, DataStorageBrowseCommand, RegisterCommand, ModifyCommand,
                DownloadCommand, EulaCommand, DisplayPrivacyPolicyCommand, DisplayTermOfUseCommand, DisplayUserManualCommand, VNGIDCommand
            })
            {
                command?.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region IExternalResourcesProperty

        public string InstallerTitle => GetResource(ExternalResourceConstants.InstallerTitle);

        public string WelcomePageTextBlockYouAreAbout => GetResource(ExternalResourceConstants.WelcomePageTextBlockYouAreAbout);

        public string WelcomePageTextBlockItWillRun => GetResource(ExternalResourceConstants.WelcomePageTextBlockItWillRun);

        public string WelcomePageTextBlockThanksForChoosingUs => GetResource(ExternalResourceConstants.WelcomePageTextBlockThanksForChoosingUs);

        public string WelcomePageTextBlockRebootInfo => GetResource(ExternalResourceConstants.WelcomePageTextBlockRebootInfo);

        public string ProgressDisclaimer => GetResource(ExternalResourceConstants.ProgressPageLabelDoNotTurnOff);

        public string UninstallDescription => GetResource(ExternalResourceConstants.UninstallDescription);

        public string InstallationSuccessMessage => GetResource(ExternalResourceConstants.InstallationSuccessMessage);

        public string UninstallationSuccessMessage => GetResource(ExternalResourceConstants.UninstallationSuccessMessage);

        public string ChangePageBasicFunctionality => GetResource(ExternalResourceConstants.ChangePageBasicFunctionality);

        public string UpdateDesriptionWithVersion => GetResource(ExternalResourceConstants.UpdateDesriptionWithVersion);

        public string InstallFolderCaptionName => GetResource(ExternalResourceConstants.InstallFolderCaptionName);

        public string StorageFolderCaptionName => GetResource(ExternalResourceConstants.StorageFolderCaptionName);

        public string RecommendedDataStorageSpace => GetResource(ExternalResourceConstants.RecommendedDataStorageSpace);

        public string DownloadAvailableVersionCaption => GetResource(ExternalResourceConstants.DownloadAvailableVersionCaption);

        public string UpdateVersionCaption => GetResource(ExternalResourceConstants.UpdateVersionCaption);

        public string RegistrationViewNGoID => GetResource(ExternalResourceConstants.ViewNGoID);

        public string RegistrationActivationCodeNotValid => GetResource(ExternalResourceConstants.RegistrationActivationCodeNotValid);

        public string RegistrationActivationCodeAlreadyInUse => GetResource(ExternalResourceConstants.RegistrationActivationCodeAlreadyInUse);

        public string SkipUpgradeReinstallationTitle => GetResource(ExternalResourceConstants.SkipUpgradeReinstallationTitle);

        public string ReinstallationMessage => GetResource(ExternalResourceConstants.ReinstallationMessage);

        public string PatientBackupMessage => GetResource(ExternalResourceConstants.PatientBackupMessage);

        public string WarnUserDataLoss => GetResource(ExternalResourceConstants.WarnUserDataLoss);

        public string WarnDataLossContinue => GetResource(ExternalResourceConstants.WarnDataLossContinue);

        private string GetResource(string resourceId)
        {
            // Null until the start assigns ExternalResources.
            return ExternalResources?.GetResourceValue(resourceId);
        }

        #endregion

        #region IRegistrationInformation

        public string InstitutionName
        {
            get => myInstitutionName;
            set => SetRegistrationField(ref myInstitutionName, value);
        }

        public string Surname
        {
            get => mySurname;
            set => SetRegistrationField(ref mySurname, value);
        }

        public string GivenName
        {
            get => myGivenName;
            set => SetRegistrationField(ref myGivenName, value);
        }

        public string Email
        {
            get => myEmail;
            set => SetRegistrationField(ref myEmail, value);
        }

        public string ViewNGoId
        {
            get => myViewNGoId;
            set => SetRegistrationField(ref myViewNGoId, value);
        }

        public bool EulaSelectionStatus
        {
            get => myEulaSelectionStatus;
            set => SetRegistrationField(ref myEulaSelectionStatus, value);
        }

        public int ViewNGoIDLength => ActivationCodeLength;

        /// <summary>
        /// The register, activation code and EULA buttons are enabled by what the user types.
        /// </summary>
        private void SetRegistrationField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // CallerMemberName supplies the calling property's name, e.g. "Email" from the Email
            // setter; commands re-check after every set, even when the value is unchanged.
            SetProperty(ref field, value, propertyName);
            RaiseAllCommandsCanExecuteChanged();
        }

        #endregion
    }
}
