namespace ixroza.Applications.Installer.ViewModels
{
    /// <summary>
    /// Localized texts for the wizard pages, read through the keys in ExternalResourceConstants.
    /// </summary>
    interface IExternalResourcesProperty
    {
        /// <summary>
        /// Property for InstallerTitle text
        /// </summary>
        string InstallerTitle { get; }

        /// <summary>
        /// Property for WelcomePage TextBlockYouAreAbout text
        /// </summary>
        string WelcomePageTextBlockYouAreAbout { get; }

        /// <summary>
        /// Property for WelcomePage TextBlockItWillRun text
        /// </summary>
        string WelcomePageTextBlockItWillRun { get; }

        /// <summary>
        /// Property for WelcomePage TextBlockThanksForChoosingUs text
        /// </summary>
        string WelcomePageTextBlockThanksForChoosingUs { get; }

        /// <summary>
        /// Property for WelcomePage TextBlockRebootInfo text
        /// </summary>
        string WelcomePageTextBlockRebootInfo { get; }

        /// <summary>
        /// Property for ProgressPage Disclaimer text
        /// </summary>
        string ProgressDisclaimer { get; }

        /// <summary>
        /// Returns Unistall Description text
        /// </summary>
        string UninstallDescription { get; }
        /// <summary>
        /// Returns Installation Success text
        /// </summary>
        string InstallationSuccessMessage { get; }

        /// <summary>
        /// Property for Unistallation Success text
        /// </summary>
        string UninstallationSuccessMessage { get; }

        /// <summary>
        /// Property for ChangePage BasicFunctionality text
        /// </summary>
        string ChangePageBasicFunctionality { get; }

        /// <summary>
        /// Property for Update Difference Description with version text
        /// </summary>
        string UpdateDesriptionWithVersion { get; }

        /// <summary>
        /// Property for InstallFolder CaptionName text
        /// </summary>
        string InstallFolderCaptionName { get; }

        /// <summary>
        /// Property for StorageFolder CaptionName text
        /// </summary>
        string StorageFolderCaptionName { get; }

        /// <summary>
        /// Property for Recommended Disk space for data storage text
        /// </summary>
        string RecommendedDataStorageSpace { get; }

        /// <summary>
        /// Property for Download downloadable version
        /// </summary>
        string DownloadAvailableVersionCaption { get; }

        /// <summary>
        /// Property for Update Prerequisite Content for Update version
        /// </summary>
        string UpdateVersionCaption { get; }

        /// <summary>
        /// Returns view and go Id (registration page)
        /// </summary>
        string RegistrationViewNGoID { get; }

        /// <summary>
        /// Return the string for the message in case of registration issue because activation code not valid
        /// </summary>
        string RegistrationActivationCodeNotValid { get; }

        /// <summary>
        /// Return the string for the message in case of registration issue because activation code already in use
        /// </summary>
        string RegistrationActivationCodeAlreadyInUse { get; }

        /// <summary>
        /// Property for SkipUpgradePage title "Continue the reinstallation"
        /// </summary>
        string SkipUpgradeReinstallationTitle { get; }

        /// <summary>
        /// Return the string for "The application will restart automatically once the reinstallation has finished."
        /// </summary>
        string ReinstallationMessage { get; }

        /// <summary>
        /// Return the string for "If you would like to start the installation without preserving your patient data, 
        /// uncheck the option Preserve patient data and then click Continue."
        /// </summary>
        string PatientBackupMessage { get; }

        /// <summary>
        /// Returns the string "Warn user data"
        /// </summary>
        string WarnUserDataLoss { get; }

        /// <summary>
        /// Asks the user to confirm going on when data will be lost.
        /// </summary>
        string WarnDataLossContinue { get; }
    }
}
