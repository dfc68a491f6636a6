/*
 * Handles the activation-id page. Once the entered id has the exact required length, it shows the
 * progress page and, unless offline mode is on, asks the distribution service for the product
 * endpoint belonging to that id. The endpoint's software version and web installer URL become an
 * InstallerVersionInfo, and SetNextInstallerWizard uses it to choose which welcome precondition
 * set to run on a worker thread. The outcome of those preconditions decides whether the installer
 * exits. Service failures return the user to the id page with a message box.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ixroza.Applications.EntryLevel.Installer.Distribution.Contract;
using ixroza.Applications.Installer.Distribution.Contract;
using ixroza.Applications.Installer.Extensibility;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ixroza.Applications.Installer.MessageBoxHandling;

namespace ixroza.Applications.Installer.ViewModels.Command
{
    internal class VNGIDCommand : AbstractCommand
    {
        private InstallerVersionInfo intendedVersionInfo;
        private IMessageBoxProvider myMessageBoxProvider;

        internal IRegistrationInformation RegistrationInformation { get; set; }
        private IExternalResourcesProperty ExternalResourcesProperty { get; set; }
        internal IPreconditionPlugin PreconditionPlugin { get; set; }
        /// <summary>
        ///     Gets or sets the message box provider.
        /// </summary>
        /// <value>The message box provider.</value>
        internal IMessageBoxProvider MessageBoxProvider
        {
            get { return myMessageBoxProvider ?? (myMessageBoxProvider = new MessageBoxProvider()); }
            set { myMessageBoxProvider = value; }
        }

        private string log = "Application";
        public VNGIDCommand(IApplicationContext context, IApplicationViews applicationViews, IRegistrationInformation registrationInformation, IExternalResourcesProperty externalResourcesProperty) : base(context, applicationViews)
        {
            RegistrationInformation = registrationInformation;
            ExternalResourcesProperty = externalResourcesProperty;
        }

        internal override bool CanExecute()
        {
            // Only the id is checked here; the name and e-mail checks live in RegisterCommand.
            return ValidateViewNGoIdField();
        }

        private bool ValidateViewNGoIdField()
        {
            // Same rule as in RegisterCommand: null, empty or any length other than
            // ViewNGoIDLength disables the command.
            if (string.IsNullOrEmpty(RegistrationInformation.ViewNGoId) || RegistrationInformation.ViewNGoId.Length != RegistrationInformation.ViewNGoIDLength)
            {
                return false;
            }

            return true;
        }

        internal override void Execute()
        {
            Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.ProgressWizard];
            Context.ProgressIsThinking = true;
            // Raised after the busy flag is set so every command re-evaluates against it; the
            // fetch then runs fire-and-forget.
            Context.RaiseAllCommandsCanExecuteChanged();
            ActivationIdFetchExecute();
        }

        private async void ActivationIdFetchExecute()
        {
            try
            {
                if (Context.IsOfflineModeActivated == false)
                {
                    // Exceptions from this lookup are handled by the catches below.
                    IProductDistributionEndpoint productDistributionEndPointDetails = await Context.DistributionServicePlugin.GetProductDistributionEndpoint(RegistrationInformation.ViewNGoId);
                    // Only the version string and the web installer URL from the endpoint are
                    // carried over.
                    InstallerVersionInfo intendedVersionInfo = new InstallerVersionInfo
                    {
                        VersionString = productDistributionEndPointDetails.SoftwareVersion,
                        WebInstallerUrl = productDistributionEndPointDetails.WebInstallerUrl
                    };
                    // Not awaited: this method returns before the preconditions finish, and
                    // SetNextInstallerWizard changes the page on its own.
                    SetNextInstallerWizard(intendedVersionInfo);
                }
                else
                {
                    // Offline mode skips the lookup and preconditions and goes straight to the
                    // EULA/registration page, leaving ProgressIsThinking as Execute set it.
                    Context.Bootstrapper.Log(LogLevel.Verbose, "For testing purpose");
                    Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.EulaRegistrationWizard];
                }
            }
            catch (RemoteServerException remoteServerException)
            {
                // All three catches return to the id page with the busy flag cleared; an invalid
                // id shows the text from ExternalResourcesProperty, and other failures show a
                // generic fetch error.
                Context.Bootstrapper.Log(LogLevel.Error, string.Format("failed with HTTPStatusCode {0}: {1}", remoteServerException.StatusCode, remoteServerException));
                Context.ProgressIsThinking = false;
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.VNGIDWizard];
                MessageBoxProvider.ShowMessage(Properties.Resources.MessageBox_Title_ActivationCodeFetchFailed, Properties.Resources.MessageBox_Content_ActivationCodeError, "error");
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                Context.Bootstrapper.Log(LogLevel.Error, string.Format("Activation code is invalid: {0}", unauthorizedAccessException));
                Context.ProgressIsThinking = false;
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.VNGIDWizard];
                MessageBoxProvider.ShowMessage(Properties.Resources.MessageBox_Title_ActivationCodeInvalid, ExternalResourcesProperty.RegistrationActivationCodeNotValid, "error");
            }
            catch (HttpRequestException httpRequestException)
            {
                Context.Bootstrapper.Log(LogLevel.Error, string.Format("Activation Code Retrieval Failed: {0}", httpRequestException));
                Context.ProgressIsThinking = false;
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.VNGIDWizard];
                MessageBoxProvider.ShowMessage(Properties.Resources.MessageBox_Title_ActivationCodeFetchFailed, Properties.Resources.MessageBox_Content_ActivationCodeError, "error");
            }
        }

        private async void SetNextInstallerWizard(InstallerVersionInfo intendedVersionInfo)
        {
            // A null info leaves the progress page showing with the busy flag still set.
            if (intendedVersionInfo != null)
            {
                PreConditionBasedInstallationFlag welcomePageDisplayed;
                if (intendedVersionInfo.Version < new Version("13.0.2310.401"))
                {
                    Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("Intended version available in the cloud: {0}", intendedVersionInfo.Version));
                    Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("Parsed size: {0}", intendedVersionInfo.MemorySize));
                    Context.AvailableBundleVersion = intendedVersionInfo.Version;
                    welcomePageDisplayed = await ExecuteWelcomePreconditionSkipOsVersionCheck();
                }
                else
                {
                    welcomePageDisplayed = await ExecuteWelcomePrecondtion();
                }
                // Every result other than ABORT, including CANCEL, continues to
                // the EULA/registration page.
                if (welcomePageDisplayed == PreConditionBasedInstallationFlag.ABORT)
                {
                    Context.ExitExecute();
                }
                else
                {
                    Context.ProgressIsThinking = false;
                    Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.EulaRegistrationWizard];
                }
            }
        }

        private async Task<PreConditionBasedInstallationFlag> ExecuteWelcomePrecondtion()
        {
            // Both helpers run the precondition delegate on the thread pool and differ only in
            // which precondition set they pass.
            return await Task.Run(() => Context.PreconditionService.ExecutePreConditionDelegate(ExecutablePreconditions.WELCOMEPRECONDITION));
        }

        private async Task<PreConditionBasedInstallationFlag> ExecuteWelcomePreconditionSkipOsVersionCheck()
        {
            return await Task.Run(() => Context.PreconditionService.ExecutePreConditionDelegate(ExecutablePreconditions.WelcomePreconditionSkipOsVersionCheck));
        }
    }
}
