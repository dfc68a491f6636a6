/*
 * Moves from the EULA page to the registration page, passing briefly through the progress page.
 * The command is enabled only while the registration information reports the EULA as selected. The
 * message box provider is created lazily on first read unless one has been assigned.
 */
using ixroza.Applications.Installer.MessageBoxHandling;

namespace ixroza.Applications.Installer.ViewModels.Command
{
    internal sealed class EulaCommand : AbstractCommand
    {
        private IMessageBoxProvider myMessageBoxProvider;
        internal IRegistrationInformation RegistrationInformation { get; set; }

        internal IMessageBoxProvider MessageBoxProvider
        {
            get
            {
                // The null-coalescing assignment creates a MessageBoxProvider on the first get and
                // returns that same instance on every later get.
                return myMessageBoxProvider ?? (myMessageBoxProvider = new MessageBoxProvider());
            }
            set
            {
                myMessageBoxProvider = value;
            }
        }

        public EulaCommand(IApplicationContext context, IApplicationViews applicationViews, IRegistrationInformation registrationInformation) : base(context, applicationViews)
        {
            RegistrationInformation = registrationInformation;
        }

        internal override bool CanExecute()
        {
            if (RegistrationInformation.EulaSelectionStatus)
                return true;

            return false;
        }

        internal override void Execute()
        {
            Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.ProgressWizard];
            Context.ProgressIsThinking = true;
            Context.ProgressStatus = Properties.Resources.ProgressPage_Status_PleaseWait;
            // Re-evaluates every command's enabled state while ProgressIsThinking is true. At that
            // point InstallCommand, for one, reports false.
            Context.RaiseAllCommandsCanExecuteChanged();
            Context.ProgressStatus = Properties.Resources.ProgressPage_Status_SuccessEulaRegistration;
            Context.ProgressIsThinking = false;
            Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.RegistrationWizard];
        }
    }
}
