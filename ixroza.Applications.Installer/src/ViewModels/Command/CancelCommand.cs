namespace ixroza.Applications.Installer.ViewModels.Command
{
    #region Using

    #endregion

    /// <summary>
    /// Implements a command which allows exiting the installation.
    /// </summary>
    internal sealed class CancelCommand : AbstractCommand
    {
        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="CancelCommand" /> class. 
        /// </summary>
        /// <param name="context">The application context.</param>
        /// <param name="applicationViews">The representation of the main application views</param>
        public CancelCommand(IApplicationContext context, IApplicationViews applicationViews)
            : base(context, applicationViews)
        {
        }

        #endregion

        #region AbstractCommand Implementation

        /// <summary>
        /// Indicates if the command can be executed.
        /// </summary>
        /// <returns> True if the command can be executed.</returns>
        internal override bool CanExecute()
        {
            // Cancel is disabled once the apply phase of an update has started; in every other
            // state it stays available.
            if (Context.UpdateEnabled && Context.IsApplyPhaseStarted)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts the command.
        /// </summary>
        internal override void Execute()
        {
            // While a planned action is being applied, Cancel is only recorded in ExitResult and
            // the window is not closed here.
            if (Context.PlannedAction != Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Unknown &&
                Context.ProgressIsThinking && Context.IsApplyPhaseStarted)
            {
                Context.ExitResult = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Cancel;
            }

            // Skipped when Cancel is already recorded, so a pending cancel is not overwritten by
            // Close; otherwise setup exits at once.
            if (Context.ExitResult != Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Cancel)
            {
                Context.ExitResult = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Close;
                Context.ExitExecute();
            }
        }

        #endregion
    }
}
