/*
 * Each constant holds a text resource key. Most keys begin with the page or dialog they belong to,
 * such as WelcomePage_, ProgressPage_ or MessageBox_Content_, then the control kind and a short
 * name. Most constants also share their name with a property of IExternalResourcesProperty, so a
 * key can be traced from that property name.
 */
namespace ixroza.Applications.Installer.ViewModels.Extension
{
    static class ExternalResourceConstants
    {
        public const string InstallerTitle = "Installer_Title";
        public const string WelcomePageTextBlockYouAreAbout = "WelcomePage_TextBlock_YouAreAbout";
        public const string WelcomePageTextBlockThanksForChoosingUs = "WelcomePage_TextBlock_ThanksForChoosingUs";
        public const string WelcomePageTextBlockRebootInfo = "WelcomePage_TextBlock_RebootInfo";
        public const string WelcomePageTextBlockItWillRun = "WelcomePage_TextBlock_ItWillRun";
        /// <summary>
        /// Unlike most constants here, no member of IExternalResourcesProperty has this name.
        /// </summary>
        public const string ProgressPageLabelDoNotTurnOff = "ProgressPage_Label_DoNotTurnOff";
        public const string UninstallDescription = "Uninstall_Description";
        /// <summary>
        /// The key sits under ProgressPage_Details_, which the constant name does not show, so
        /// search resource files by the key string.
        /// </summary>
        public const string UninstallationSuccessMessage = "ProgressPage_Details_UninstallationSuccess";
        public const string InstallationSuccessMessage = "ProgressPage_Details_InstallationSuccess";
        public const string ChangePageBasicFunctionality = "ChangePage_BasicFunctionality";
        /// <summary>
        /// The name does not mirror the key: the value names the update page's currently installed
        /// version caption.
        /// </summary>
        public const string UpdateDesriptionWithVersion = "UpdatePage_TextBlock_CurrentlyInstalledVersionCaption";
        public const string InstallFolderCaptionName = "InstallFolder_CaptionName";
        public const string StorageFolderCaptionName = "StorageFolder_CaptionName";
        /// <summary>
        /// The only key here with no underscore-separated page or control prefix.
        /// </summary>
        public const string RecommendedDataStorageSpace = "RecommendedDataStorageSpace";
        public const string DownloadAvailableVersionCaption = "DownloadPage_AvailableVersionCaption";
        public const string UpdateVersionCaption = "UpdatePage_TextBlock_UpdateVersionCaption";
        /// <summary>
        /// The matching property in IExternalResourcesProperty is named RegistrationViewNGoID, not
        /// ViewNGoID.
        /// </summary>
        public const string ViewNGoID = "RegistrationPage_Label_ViewNGoID";
        public const string RegistrationActivationCodeNotValid = "MessageBox_Content_RegistrationActivationCodeNotValid";
        public const string RegistrationActivationCodeAlreadyInUse = "MessageBox_Content_RegistrationActivationCodeAlreadyInUse";
        public const string SkipUpgradeReinstallationTitle = "SkipUpgradePage_TextBlock_ReinstallationTitle";
        public const string ReinstallationMessage = "SkipUpgradePage_TextBlock_ReinstallationMessage";
        public const string PatientBackupMessage = "SkipUpgradePage_TextBlock_PatientBackupMessage";
        public const string WarnUserDataLoss = "MessageBox_Content_WarnUserDataLoss";
        public const string WarnDataLossContinue = "MessageBox_Content_WarnDataLossContinue";
    }
}
