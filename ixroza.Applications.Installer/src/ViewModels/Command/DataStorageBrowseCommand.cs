using ixroza.Applications.Installer.Utils;

namespace ixroza.Applications.Installer.ViewModels.Command
{
    #region Using

    using System;
    using System.IO;

    #endregion

    /// <summary>
    /// Implements a command which opens a dialog to let the user browse for a data storage folder
    /// </summary>
    internal sealed class DataStorageBrowseCommand : AbstractCommand
    {
        #region Fields

        /// <summary>
        /// The browse dialog
        /// </summary>
        private IBrowseDialog myBrowseDialog;

        /// <summary>
        /// The path wrapper
        /// </summary>
        private IPath myPathWrapper;

        #endregion

        #region Properties


        /// <summary>
        /// Gets or sets the browse dialog
        /// </summary>
        internal IBrowseDialog BrowseDialog
        {
            // Created on first read; assigning a different dialog replaces it, and assigning null
            // rebuilds the default.
            get { return myBrowseDialog ?? (myBrowseDialog = new BrowseDialogWrapper()); }

            set { myBrowseDialog = value; }
        }

        /// <summary>
        /// Gets or sets the path wrapper
        /// </summary>
        internal IPath PathWrapper
        {
            // Same lazy pattern for the path helper used to build the final folder.
            get { return myPathWrapper ?? (myPathWrapper = new PathWrapper()); }

            set { myPathWrapper = value; }
        }

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="DataStorageBrowseCommand" /> class. 
        /// </summary>
        /// <param name="context">The application context.</param>
        /// <param name="applicationViews">The representation of the main application views</param>
        public DataStorageBrowseCommand(IApplicationContext context, IApplicationViews applicationViews)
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
            BrowseDialog.SelectedPath = Context.DataStorageFolder;

            if (BrowseDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // The data folder name is appended unless the chosen path already ends with
                    // it, ignoring case and trailing backslashes. Example: "D:\Images\" becomes
                    // "D:\Images\ixroza.ViewNGO.Data", while "D:\ixroza.ViewNGO.Data\" is kept
                    // as chosen, trailing backslash included.
                    if (!BrowseDialog.SelectedPath.TrimEnd('\\').ToLower().EndsWith("ixroza.viewngo.data", StringComparison.OrdinalIgnoreCase))
                    {
                        Context.DataStorageFolder = PathWrapper.Combine(BrowseDialog.SelectedPath, "ixroza.ViewNGO.Data");
                    }
                    else
                    {
                        Context.DataStorageFolder = BrowseDialog.SelectedPath;
                    }

                    // The resolved folder is written to the setup log.
                    Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Verbose, string.Format("Data storage path is {0}", Context.DataStorageFolder));
                }
                catch (PathTooLongException pathTooLong)
                {
                    // PathTooLongException derives from IOException, so this handler has to stay
                    // ahead of the IOException one. Failures are only logged and the user gets no
                    // message here.
                    Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error, string.Format("Failed to set Data storage folder path since the path is too long: {0}", pathTooLong));
                }
                catch (IOException ioException)
                {
                    Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error, string.Format("Failed to set Data storage folder path : {0}", ioException));
                }
            }
        }

        #endregion
    }
}
