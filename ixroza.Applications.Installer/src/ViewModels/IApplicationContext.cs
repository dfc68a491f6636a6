/*
 * Defines the shared state and operations of the installer wizard. It covers the Burn bootstrapper
 * engine and UI dispatcher, the current wizard page, package lists and sizes, and the progress
 * display values. It also holds the planned launch action and versions, folder choices, mode
 * flags, and the precondition and distribution plugins. Getter-only members such as InstallEnabled
 * and DownloadEnabled report availability, while settable members carry state between pages.
 * RaiseAllCommandsCanExecuteChanged is the single hook for refreshing command availability after
 * such state changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Prism.Commands;
using ixroza.Applications.Installer.Distribution.Contract;
using ixroza.Applications.Installer.Extensibility;
using ixroza.Applications.Installer.Utils;
using ixroza.Applications.Installer.Views;
using ixroza.Applications.Installer.ViewModels.Event;

namespace ixroza.Applications.Installer.ViewModels
{
    interface IApplicationContext
    {
        /// <summary>
        /// The plan, apply and logging calls of the Burn engine go through this wrapper; see
        /// IBootstrapperEngine.
        /// </summary>
        IBootstrapperEngine Bootstrapper { get; set; }

        IDispatcher UIDispatcher { get; set; }

        bool IsInstallerUIVisible { get; set; }

        UserControl CurrentWizard { get; set; }

        /// <summary>
        /// ObservableCollection raises CollectionChanged on every add or remove, so views bound to
        /// it see package changes without an extra property notification.
        /// </summary>
        ObservableCollection<WixPackageInformation> PackageStates { get; }

        bool PackageSelectionEnabled { get; }

        string AdditionalPackagesMessage { get; }

        void RaiseAllCommandsCanExecuteChanged();

        List<WixPackageInformation> OptionalPackages { get; }

        bool ProgressIsThinking { get; set; }

        string ProgressStatus { get; set; }

        string ProgressInfoMessage { get; set; }

        string ProgressWaitMessage { get; set; }

        bool IsProgressDisclaimerVisible { get; set; }

        int ProgressCount { get; set; }

        bool IsProgressIndeterminate { get; }

        bool ActionSuccess { get; set; }

        /// <summary>
        /// Holds the same Burn LaunchAction type that IBootstrapperEngine.Plan takes.
        /// </summary>
        LaunchAction PlannedAction { get; set; }

        Version InstalledBundleVersion { get; set; }

        ulong PackagesTotalDownloadSize { get; set; }

        Version AvailableBundleVersion { get; set; }
        Version CurrentInstallerVersion { get; set; }

        bool IsLaunchActionIsRollBack { get; set; }

        string WixBundleLog { get; set; }

        Result ExitResult { get; set; }

        /// <summary>
        /// The interface does not tie this count to PlannedPackages.Count; both are set separately.
        /// </summary>
        int NumberOfPlannedPackage { get; set; }

        List<WixPackageInformation> PlannedPackages { get; set; }

        bool UpdateEnabled { get; }

        void ExitExecute();

        bool InstallEnabled { get;}

        bool UninstallEnabled { get;}

        bool IsModifyEnabled { get; }

        bool DownloadEnabled { get; }

        string AppDestinationFolder { get; set; }

        string DataStorageFolder { get; set; }

        bool AreInstallationFoldersValid { get; }

        bool InstallDesktopShortcut { get; set; }

        bool IsOfflineModeActivated { get; }

        IPreconditionService PreconditionService { get; set; }

        IDistributionServicePlugin DistributionServicePlugin { get; set; }

        InstallerVersionInfo AvailableIntendedVersion { get; set; }

        bool IsForceUpdate { get; }

        bool AllOptions { get; }

        bool IsTestModeActivated { get; }

        bool IsNORebootActivated { get; }
        string BundleProductCode { get; set; }
        bool IsSkipUpgradeEnabled { get; set; }

        bool IsApplyPhaseStarted { get; set; }

        /// <summary>
        /// Getter-only, but the returned List stays mutable through its reference, so callers can
        /// still add or remove paths.
        /// </summary>
        List<string> LogFilesPath { get; }
        void SetLaunchOperationTypeWixVariable(string launchTypeOperation);

        IWixInformation WixInformation { get; }

        /// <summary>
        /// The task yields the same InstallerVersionInfo type that AvailableIntendedVersion holds,
        /// so the awaited result can be stored there.
        /// </summary>
        Task<InstallerVersionInfo> GetIntendedVersion();
        /// <summary>
        /// Takes the version info explicitly rather than reading AvailableIntendedVersion; the
        /// task's bool carries the outcome.
        /// </summary>
        Task<bool> DownloadAndSetUpdateSource(string tempFileName, InstallerVersionInfo intendedVersionInfo);
        Task SetNextWizardPageAsModifyInstallationPage();
        /// <summary>
        /// A Dictionary indexer throws KeyNotFoundException for an absent package key, so use
        /// TryGetValue when an entry may be missing.
        /// </summary>
        Dictionary<string, bool> ChainOptionalPackageCurrentState { get; set; }
        void CheckForRequiredPrivilege();
        bool IsProgressIndicationBasedOnTimer { get; }
        bool IsProgressMessageHaveText { get; }
        int TimerStartPoint { get; }
        void CheckIfCTorCTHisSelected();
    }
}
