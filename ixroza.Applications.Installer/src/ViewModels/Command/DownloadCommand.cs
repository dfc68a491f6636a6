using ixroza.Applications.Installer.Properties;

namespace ixroza.Applications.Installer.ViewModels.Command
{
    #region Using

    using System;
    using System.IO;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    #endregion

    /// <summary>
    /// Implements a command which allows downloading the update installer.
    /// </summary>
    internal sealed class DownloadCommand : AbstractCommand
    {
        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadCommand" /> class.     
        /// </summary>
        /// <param name="context">The application context.</param>
        /// <param name="applicationViews">The representation of the main application views</param>
        public DownloadCommand(IApplicationContext context, IApplicationViews applicationViews)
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
            // ProgressIsThinking is set by the download itself, so the command stays disabled
            // while a download is running.
            return Context.DownloadEnabled && (!this.Context.ProgressIsThinking);
        }

        /// <summary>
        /// Starts the command.
        /// </summary>
        internal override void Execute()
        {
            // The progress page is shown first; DownloadExecute returns here at its first await,
            // so the page is visible during the download.
            Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.ProgressWizard];
            this.DownloadExecute();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Downloads the update installer and plans the update
        /// </summary>
        private async void DownloadExecute()
        {
            this.Context.ProgressIsThinking = true;

            this.Context.ProgressStatus = Resources.ProgressPage_Status_DownloadingLatestInstaller;

            bool executeRsult = false;
            try
            {
                // GetTempFileName creates an empty file and throws IOException when no unique name
                // is left; that case ends on the error page below.
                string tempFile = Path.GetTempFileName();
                // Without an intended version nothing is downloaded and executeRsult stays false,
                // which leads to the error page.
                if (Context.AvailableIntendedVersion != null)
                {
                    executeRsult = await Context.DownloadAndSetUpdateSource(tempFile, Context.AvailableIntendedVersion);
                }
            }
            catch (IOException ioException)
            {
                Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("Exception thrown while creating temp file is {0}", ioException));
            }

            if (executeRsult == false)
            {
                // Clearing the busy flag enables the download command again.
                this.Context.ProgressIsThinking = false;
                this.Context.ProgressInfoMessage = Resources.ProgressPage_Details_DownloadError;
                Context.CurrentWizard = ApplicationViews.ApplicationWizards[WizardPages.FinalResultWizard];
            }
            else
            {
                this.Context.ProgressInfoMessage = Resources.ProgressPage_Details_InstallerStartsAfterDownload;
                // PlannedAction is set before commands are re-evaluated, so their CanExecute sees
                // the planned update. ProgressIsThinking stays true on this path.
                this.Context.PlannedAction = LaunchAction.UpdateReplace;
                Context.RaiseAllCommandsCanExecuteChanged();
                this.Context.Bootstrapper.Plan(LaunchAction.UpdateReplace);
            }
        }
        #endregion
    }
}
