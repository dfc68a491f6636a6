using ixroza.Applications.Installer.Utils;

namespace ixroza.Applications.Installer.ViewModels.Command
{
    #region Using


    #endregion

    /// <summary>
    /// Implements a command which opens a dialog to let the user browse for an application destination
    /// </summary>
    internal sealed class AppDestinationBrowseCommand : AbstractCommand
    {
        #region Fields

        /// <summary>
        /// The browse dialog
        /// </summary>
        private IBrowseDialog myBrowseDialog;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the browse dialog
        /// </summary>
        internal IBrowseDialog BrowseDialog
        {
            // Created on first read, so a different dialog can be assigned before Execute runs;
            // assigning null makes the next read build a new BrowseDialogWrapper.
            get { return myBrowseDialog ?? (myBrowseDialog = new BrowseDialogWrapper()); }

            set { myBrowseDialog = value; }
        }

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="AppDestinationBrowseCommand" /> class. 
        /// </summary>
        /// <param name="context">The application context.</param>
        /// <param name="applicationViews">The representation of the main application views</param>
        public AppDestinationBrowseCommand(IApplicationContext context, IApplicationViews applicationViews)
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
            return true;
        }

        /// <summary>
        /// Starts the command.
        /// </summary>        
        internal override void Execute()
        {
            // Preselect the current destination so the dialog opens at the folder already chosen.
            BrowseDialog.SelectedPath = Context.AppDestinationFolder;

            // Any result other than OK leaves AppDestinationFolder unchanged.
            if (BrowseDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Context.AppDestinationFolder = BrowseDialog.SelectedPath;
            }
        }

        #endregion
    }
}
