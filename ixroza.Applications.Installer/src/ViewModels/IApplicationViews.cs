/*
 * Enumerates the installer's wizard pages and declares a page-to-UserControl dictionary along with
 * an Initialize method.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace ixroza.Applications.Installer.ViewModels
{
    enum WizardPages
    {
        WelcomeWizard,
        ProgressWizard,
        InstallSettingsWizard,
        ModifyInstallationWizard,
        UninstallWizard,
        RestartWizard,
        FinalResultWizard,
        UpdateWizard,
        RegistrationWizard,
        EulaRegistrationWizard,
        DownloadWizard,
        SkipUpgradeWizard,
        VNGIDWizard
    };

    interface IApplicationViews
    {
        /// <summary>
        /// Indexing a page that is absent from the map throws KeyNotFoundException.
        /// </summary>
        Dictionary<WizardPages, UserControl> ApplicationWizards { get; set; }
        void Initialize();
    }
}
