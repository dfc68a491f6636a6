using ixroza.Applications.Installer.Utils;

namespace ixroza.Applications.Installer.ViewModels.Command
{
    #region Using
    
    using System;
    using System.ComponentModel;
    using System.IO;

    #endregion

    /// <summary>
    /// Implements a command which displays the installer log in a text editor like Notepad.
    /// </summary>
    internal sealed class DisplayInstallerLogCommand : AbstractCommand
    {

        #region Fields
        
        /// <summary>
        /// process wrapper
        /// </summary>
        private IProcess myProcessWrapper;
        
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the process wrapper
        /// </summary>
        internal IProcess ProcessWrapper
        {
            // Created on first read; a different process implementation can be assigned before
            // Execute runs.
            get { return myProcessWrapper ?? (myProcessWrapper = new ProcessWrapper()); }

            set { myProcessWrapper = value; }
        }


        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayInstallerLogCommand" /> class. 
        /// </summary>
        /// <param name="context">The application context.</param>
        /// <param name="applicationViews">The representation of the main application views</param>
        public DisplayInstallerLogCommand(IApplicationContext context, IApplicationViews applicationViews)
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
            try
            {
                // With no bundle log path, nothing is started and nothing is logged.
                if (!String.IsNullOrEmpty(Context.WixBundleLog))
                {
                    ProcessWrapper.Start(Context.WixBundleLog);
                }
            }
            catch (FileNotFoundException fileNotFoundException)
            {
                // Launch failures are only written to the setup log, with the full exception, and
                // the user sees no message. Exception types other than these three are not caught
                // here.
                Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error,
                                         string.Format(
                                             "Exception raised while launching installer log file with message: {0}",
                                             fileNotFoundException));
            }
            catch (Win32Exception win32Exception)
            {
                Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error,
                                         string.Format(
                                             "Exception raised while launching installer log file with message: {0}",
                                             win32Exception));
            }
            catch (ObjectDisposedException objectDisposedException)
            {
                Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error,
                                         string.Format(
                                             "Exception raised while launching installer log file with message: {0}",
                                             objectDisposedException));
            }
        }

        #endregion
    }
}
