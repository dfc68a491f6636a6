/*
 * Sets the installer's exit result to the restart-required code and asks the application context
 * to exit; the command can always run.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace ixroza.Applications.Installer.ViewModels.Command
{
    internal sealed class RestartCommand:AbstractCommand
    {
        private const int ExitResultRestartRequired = 102;

        public RestartCommand(IApplicationContext context, IApplicationViews applicationViews)
            : base(context, applicationViews)
        {
        }

        internal override bool CanExecute()
        {
            return true;
        }

        internal override void Execute()
        {
            // The cast stores the raw code as a Result value, and it is set before ExitExecute
            // runs.
            this.Context.ExitResult = (Result)(ExitResultRestartRequired);
            this.Context.ExitExecute();
        }
    }
}
