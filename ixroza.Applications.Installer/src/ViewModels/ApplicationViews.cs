namespace ixroza.Applications.Installer.ViewModels
{
    using System.Collections.Generic;
    using System.Windows.Controls;
    using ixroza.Applications.Installer.Views;

    /// <summary>
    /// Class represent views used for the wizards.
    /// </summary>
    internal sealed class ApplicationViews : IApplicationViews
    {
        /// <summary>
        /// Gets or sets the application context.
        /// </summary>
        /// <value>
        /// The application context.
        /// </value>
        internal IApplicationContext Context { get; set; }

        /// <summary>
        /// Gets or sets application views.
        /// </summary>
        public Dictionary<WizardPages, UserControl> ApplicationWizards { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationViews"/> class.
        /// </summary>
        /// <param name="context">The application context.</param>
        public ApplicationViews(IApplicationContext context)
        {
            // Lookups before Initialize find no page, because the dictionary starts empty.
            this.Context = context;
            this.ApplicationWizards = new Dictionary<WizardPages, UserControl>();
        }

        /// <summary>
        /// Initializes this instance including creation of application views.
        /// </summary>
        public void Initialize()
        {
            this.ApplicationWizards.Add(WizardPages.WelcomeWizard, new Views.WelcomeWizard());
            this.ApplicationWizards.Add(WizardPages.ProgressWizard, new Views.ProgressWizard());
            this.ApplicationWizards.Add(WizardPages.UninstallWizard, new Views.UninstallWizard());
            this.ApplicationWizards.Add(WizardPages.FinalResultWizard, new Views.FinalWizard());
            this.ApplicationWizards.Add(WizardPages.ModifyInstallationWizard, new Views.ModifyInstallerWizard());
            this.ApplicationWizards.Add(WizardPages.InstallSettingsWizard, new Views.InstallSettingsWizard());
            this.ApplicationWizards.Add(WizardPages.RestartWizard, new Views.RestartWizard());
            this.ApplicationWizards.Add(WizardPages.UpdateWizard, new Views.UpdateWizard());
            this.ApplicationWizards.Add(WizardPages.RegistrationWizard, new Views.RegistrationWizard());
            this.ApplicationWizards.Add(WizardPages.EulaRegistrationWizard, new Views.EulaRegistrationWizard());
            this.ApplicationWizards.Add(WizardPages.DownloadWizard, new Views.DownloadWizard());
            this.ApplicationWizards.Add(WizardPages.SkipUpgradeWizard, new Views.SkipUpgradeWizard());
            // The key and view names differ here; callers look the page up by the key.
            this.ApplicationWizards.Add(WizardPages.VNGIDWizard, new Views.ActivationCodeWizard());
        }
    }
}
