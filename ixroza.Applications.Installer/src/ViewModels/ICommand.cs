using Prism.Commands;

namespace ixroza.Applications.Installer.ViewModels
{
    /// <summary>
    /// Commands bound to the wizard buttons; their enabled state is refreshed through
    /// RaiseAllCommandsCanExecuteChanged.
    /// </summary>
    interface ICommand
    {
        /// <summary>
        /// Exit the installer
        /// </summary>
        DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Continue with uninstall
        /// </summary>
        DelegateCommand ContinueCommand { get; }

        /// <summary>
        /// Start uninstall
        /// </summary>
        DelegateCommand UninstallCommand { get; }

        /// <summary>        
        /// Display the Burn log on notepad
        /// </summary>
        DelegateCommand DisplayInstallerLogCommand { get; }

        /// <summary>
        /// Restart the system
        /// </summary>
        DelegateCommand RestartCommand { get; }

        /// <summary>
        /// Start update process
        /// </summary>
        DelegateCommand UpdateCommand { get; }

        /// <summary>
        /// Start install
        /// </summary>
        DelegateCommand InstallCommand { get; }

        /// <summary>
        /// Browse for the application destination folder
        /// </summary>
        DelegateCommand AppDestinationBrowseCommand { get; }

        /// <summary>
        /// Browse for the data storage folder
        /// </summary>
        DelegateCommand DataStorageBrowseCommand { get; }

        /// <summary>
        /// Navigate Back to registration page
        /// </summary>
        DelegateCommand RegisterCommand { get; }

        /// <summary>
        /// Modify the installation
        /// </summary>
        DelegateCommand ModifyCommand { get; }

        /// <summary>
        /// Start the download
        /// </summary>
        DelegateCommand DownloadCommand { get; }

        /// <summary>
        /// Open the Eula URL
        /// </summary>
        DelegateCommand EulaCommand { get; }

        /// <summary>
        /// Shows the privacy policy.
        /// </summary>
        DelegateCommand DisplayPrivacyPolicyCommand { get; }

        /// <summary>
        /// Shows the terms of use.
        /// </summary>
        DelegateCommand DisplayTermOfUseCommand { get; }

        /// <summary>
        /// Shows the user manual.
        /// </summary>
        DelegateCommand DisplayUserManualCommand { get; }

        /// <summary>
        /// Open Registratrion ViewNGo URL
        /// </summary>
        DelegateCommand VNGIDCommand { get; }
    }
}
