/*
 * Drives the registration step of the installer wizard. The command is enabled only when the form
 * fields are filled in, the e-mail matches a pattern and the activation id has the required
 * length; it then shows the progress page and registers asynchronously. RegisterExecute awaits
 * RegisterUser, which gathers form values and machine details into a RegistrationInfo and sends it
 * to the distribution service unless offline mode is on. On success, SetNextInstallerWizard asks
 * for the intended installer version and then either downloads it and plans an update-replace, or
 * moves on to the modify-installation page. Each failure logs, clears the busy flag, returns to
 * the registration page and shows a message box.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ixroza.Applications.EntryLevel.Installer.Distribution.Contract;
using ixroza.Applications.Installer.Distribution.Contract;
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ixroza.Applications.Installer.MessageBoxHandling;

namespace ixroza.Applications.Installer.ViewModels.Command
{
    /// <summary>
    /// Bound to the registration page; it reads the shared Context and ApplicationViews from
    /// AbstractCommand and the entered values from RegistrationInformation.
    /// </summary>
    internal sealed class RegisterCommand : AbstractCommand
    {
        private IMessageBoxProvider myMessageBoxProvider;
        private ISystemInformation mySystemInformation;

        internal IRegistrationInformation RegistrationInformation { get; set; }

        /// <summary>
        ///     Gets or sets the message box provider.
        /// </summary>
        /// <value>The message box provider.</value>
        internal IMessageBoxProvider MessageBoxProvider
        {
            // Created on first read unless a provider was assigned beforehand, so a replacement
            // has to be set before any message is shown.
            get { return myMessageBoxProvider ?? (myMessageBoxProvider = new MessageBoxProvider()); }
            set { myMessageBoxProvider = value; }
        }

        internal ISystemInformation SystemInformation
        {
            get
            {
                // Lazily built from the same Context the command uses; RegisterUser reads the MAC
                // address, user name, host name and IP from it.
                return mySystemInformation ?? (mySystemInformation = new Utils.SystemInformation(Context));
            }

            set
            {
                mySystemInformation = value;
            }
        }

        private IExternalResourcesProperty ExternalResourcesProperty { get; set; }
        public RegisterCommand(IApplicationContext context, IApplicationViews applicationViews, IRegistrationInformation registrationInformation, IExternalResourcesProperty externalResourcesProperty) : base(context, applicationViews)
        {
            RegistrationInformation = registrationInformation;
            ExternalResourcesProperty = externalResourcesProperty;
        }

        internal override bool CanExecute()
        {
            // The field check runs first and short-circuits, so ValidateEmailId never passes a
            // null or empty Email to Regex.Match, which throws on null.
            return ValidateRegistrationField() && ValidateEmailId() && ValidateViewNGoIdField();
        }

        private bool ValidateEmailId()
        {
            Regex emailIdregex = new Regex("^[a-zA-Z0-9_.+-]+@[a-zA-Z0-9-]+\\.[a-zA-Z0-9-.]+$");

            return emailIdregex.Match(RegistrationInformation.Email).Success;
        }

        private bool ValidateRegistrationField()
        {
            if (string.IsNullOrEmpty(RegistrationInformation.InstitutionName) || string.IsNullOrEmpty(RegistrationInformation.Surname) || string.IsNullOrEmpty(RegistrationInformation.GivenName) || string.IsNullOrEmpty(RegistrationInformation.Email))
            {
                return false;
            }

            return true;
        }

        private bool ValidateViewNGoIdField()
        {
            // An exact length is required, not a maximum: if ViewNGoIDLength were 12, an 11- or
            // 13-character id keeps the command disabled.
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

            Context.ProgressStatus = Properties.Resources.ProgressPage_Status_RegistrationProgress;
            // Raised after the progress page and busy flag are set, so every command re-evaluates
            // CanExecute against the busy state.
            Context.RaiseAllCommandsCanExecuteChanged();
            // Fire-and-forget: Execute returns as soon as RegisterUser first awaits, and all later
            // page changes happen in RegisterExecute's continuation.
            RegisterExecute();
        }

        private async void RegisterExecute()
        {
            try
            {
                await RegisterUser();
                // Reached only after RegisterUser completes without throwing; any of the caught
                // exceptions skips the version check and download.
                MoveToNextStep();
            }
            catch (RemoteServerException remoteServerException)
            {
                // Every catch here follows the same steps: log, clear the busy flag, go back to
                // the registration page and show a message box. They differ only in the text
                // shown, and rejected or reused activation codes take their text from
                // ExternalResourcesProperty.
                Context.Bootstrapper.Log(LogLevel.Error, string.Format("Registration failed with HTTPStatusCode {0}: {1}", remoteServerException.StatusCode, remoteServerException));
                Context.ProgressIsThinking = false;
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.RegistrationWizard];
                MessageBoxProvider.ShowMessage(Properties.Resources.MessageBox_Title_RegistrationFailed, Properties.Resources.MessageBox_Content_RegistrationError, "error");
                return;
            }
            catch (UnauthorizedAccessException exception)
            {
                Context.Bootstrapper.Log(LogLevel.Error, string.Format("Registration failed: {0}", exception));
                Context.ProgressIsThinking = false;
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.RegistrationWizard];
                MessageBoxProvider.ShowMessage(Properties.Resources.MessageBox_Title_RegistrationFailed, ExternalResourcesProperty.RegistrationActivationCodeNotValid, "error");
                return;
            }
            catch (ActivationCodeAlreadyUsedException exception)
            {
                Context.Bootstrapper.Log(LogLevel.Error, string.Format("Registration failed, activation code already in use: {0}", exception));
                Context.ProgressIsThinking = false;
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.RegistrationWizard];
                MessageBoxProvider.ShowMessage(Properties.Resources.MessageBox_Title_RegistrationFailed, ExternalResourcesProperty.RegistrationActivationCodeAlreadyInUse, "error");
                return;
            }
            catch (HttpRequestException httpRequestException)
            {
                Context.Bootstrapper.Log(LogLevel.Error, string.Format("Registration failed: {0}", httpRequestException));
                Context.ProgressIsThinking = false;
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.RegistrationWizard];
                MessageBoxProvider.ShowMessage(Properties.Resources.MessageBox_Title_RegistrationFailed, Properties.Resources.MessageBox_Content_RegisterInvalidUriError, "error");
                return;
            }
        }

        /// <summary>
        /// Marks the success in the log and status, then hands over to SetNextInstallerWizard,
        /// which replaces that status straight away.
        /// </summary>
        private async void MoveToNextStep()
        {
            Context.Bootstrapper.Log(LogLevel.Verbose, "Registration is successful");
            Context.ProgressStatus = Properties.Resources.ProgressPage_Status_SuccessfulRegistration;
            SetNextInstallerWizard();
        }

        private async void SetNextInstallerWizard()
        {
            Context.ProgressStatus = Properties.Resources.ProgressPage_Details_DetectForIntendedVesrion;
            InstallerVersionInfo intendedVersionInfo = null;
            // In offline mode no version lookup happens, intendedVersionInfo stays null, and the
            // flow falls through to the modify-installation page.
            if (!Context.IsOfflineModeActivated)
            {
                try
                {
                    intendedVersionInfo = await Context.GetIntendedVersion();
                }
                catch (HttpRequestException httpRequestException)
                {
                    // A failed lookup is reported with the registration-failed title and returns
                    // the user to the registration page, although Activate has already succeeded.
                    Context.Bootstrapper.Log(LogLevel.Error, string.Format("Fetching intended version failed: {0}", httpRequestException));
                    Context.ProgressIsThinking = false;
                    Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.RegistrationWizard];
                    MessageBoxProvider.ShowMessage(Properties.Resources.MessageBox_Title_RegistrationFailed, Properties.Resources.MessageBox_Content_RegisterInvalidUriError, "error");
                    return;
                }
            }

            // A download is needed only when a version was returned and it differs from the
            // running installer. For example, running 3.1 with an intended 3.2 or 3.0 downloads,
            // while equal versions go to the modify page.
            if (intendedVersionInfo != null && intendedVersionInfo.Version != Context.CurrentInstallerVersion)
            {
                Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("intended version available in the cloud: {0}", intendedVersionInfo.Version));
                Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("Parsed size: {0}", intendedVersionInfo.MemorySize));
                Context.AvailableBundleVersion = intendedVersionInfo.Version;
                Context.ProgressStatus = Properties.Resources.ProgressPage_Status_DownloadingLatestInstaller;
                var v2_0_1812_1201 = new Version("2.0.1812.1201");
                // Only when the intended version is exactly 2.0.1812.1201 is the plugin's
                // SupportOldHostId awaited before the download starts.
                if (intendedVersionInfo.Version == v2_0_1812_1201)
                {
                    await Context.DistributionServicePlugin.SupportOldHostId();
                }

                bool result = false;
                try
                {
                    // GetTempFileName creates an empty file and returns its path; if it throws
                    // IOException, result stays false and the download-error branch below is
                    // taken.
                    string updateSourceDestination = System.IO.Path.GetTempFileName();
                    result = await Context.DownloadAndSetUpdateSource(updateSourceDestination, intendedVersionInfo);
                }
                catch (System.IO.IOException exception)
                {
                    Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("Exception thrown while creating temp file is {0}", exception));
                }

                // False covers both a failed download and a failed temp file; the user lands on
                // the final result page with the download error text.
                if (!result)
                {
                    Context.ProgressIsThinking = false;
                    Context.ProgressInfoMessage = Properties.Resources.ProgressPage_Details_DownloadError;
                    Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.FinalResultWizard];
                }
                else
                {
                    Context.ProgressInfoMessage = Properties.Resources.ProgressPage_Details_InstallerStartsAfterDownload;
                    // PlannedAction is stored before Plan is called, and the busy flag stays set
                    // while the bootstrapper plans the update-replace.
                    Context.PlannedAction = LaunchAction.UpdateReplace;
                    Context.RaiseAllCommandsCanExecuteChanged();
                    Context.Bootstrapper.Plan(LaunchAction.UpdateReplace);
                }
            }
            else
            {
                Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("Current installer version : {0} is the intended version", Context.CurrentInstallerVersion));
                // Also the path taken in offline mode, since no version was fetched there.
                await Context.SetNextWizardPageAsModifyInstallationPage();
            }
        }

        private async Task<RegistrationInfo> RegisterUser()
        {

            // EulaCheckStatus is always sent as true, and StartDate is the current UTC time from
            // GetStartDate.
            RegistrationInfo registrationInfo = new RegistrationInfo
            {
                ActivationCode = RegistrationInformation.ViewNGoId,
                GivenName = RegistrationInformation.GivenName,
                SurName = RegistrationInformation.Surname,
                Email = RegistrationInformation.Email,
                Institution = RegistrationInformation.InstitutionName,
                EulaCheckStatus = true,
                MacAddress = SystemInformation.GetSystemMacAddress(),
                SystemUserName = SystemInformation.GetSystemUserName(),
                SystemHostName = SystemInformation.GetSystemHostName(),
                SystemIp = SystemInformation.GetSystemIp(),
                StartDate = GetStartDate()
            };
            // Offline mode returns the locally built record without calling the service, so
            // RegisterExecute goes on as if activation had succeeded.
            if (Context.IsOfflineModeActivated)
            {
                Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("Running in OFFLINE mode, registration is skipped!"));
                return registrationInfo;
            }
            // Exceptions from Activate propagate through this await to the catches in
            // RegisterExecute.
            return await Context.DistributionServicePlugin.Activate(registrationInfo);
        }

        private DateTime GetStartDate()
        {
            // UTC is used, so the logged and sent date does not depend on the machine's time zone.
            DateTime startDate = DateTime.UtcNow;
            Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("date time is {0}", startDate));
            return startDate;
        }
    }
}
