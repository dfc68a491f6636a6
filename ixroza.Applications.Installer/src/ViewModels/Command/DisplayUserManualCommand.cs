using ixroza.Applications.Installer.Utils;
namespace ixroza.Applications.Installer.ViewModels.Command
{
    #region Using

    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Net.Http;
    using ixroza.Applications.EntryLevel.Installer.Distribution.Contract;

    #endregion

    /// <summary>
    /// Implements a command to open product user document in PDF format.
    /// </summary>
    internal sealed class DisplayUserManualCommand : AbstractCommand
    {

        #region Fields

        /// <summary>
        /// Process proxy instance lazy storage
        /// </summary>
        private IProcess myProcessProxy;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the process proxy
        /// </summary>
        internal IProcess ProcessProxy
        {
            // Created on first read; a different process implementation can be assigned before
            // Execute runs.
            get { return myProcessProxy ?? (myProcessProxy = new ProcessWrapper()); }

            set { myProcessProxy = value; }
        }


        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayUserManualCommand" /> class. 
        /// </summary>
        /// <param name="context">The application context.</param>
        /// <param name="applicationViews">The representation of the main application views</param>
        public DisplayUserManualCommand(IApplicationContext context, IApplicationViews applicationViews)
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
        internal override async void Execute()
        {
            try
            {
                // The UI culture name, for example "en-US", is passed as the language of the
                // requested document.
                CultureInfo culture = CultureInfo.CurrentUICulture;
                // "userdocumentation" is the document key sent to the distribution service plugin;
                // a null result opens nothing.
                string file =
                    Context.DistributionServicePlugin == null
                        ? null
                        : await Context.DistributionServicePlugin.GetProductDocument(
                            "userdocumentation",
                            culture.Name);
                if (file != null)
                {
                    // The returned value is handed to the process proxy unchanged.
                    this.ProcessProxy.Start(file);
                }
            }
            catch (InvalidOperationException ex)
            {
                // Invalid operation and process start errors log only the message; file, HTTP and
                // remote server errors log the full exception. Any other exception type is not
                // caught here.
                Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error, string.Format("Exception raised with message: {0}", ex.Message));
            }
            catch (Win32Exception ex)
            {
                Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error, string.Format("Exception raised with message: {0}", ex.Message));
            }
            catch (FileNotFoundException ex)
            {
                Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error, string.Format("Exception raised with message: {0}", ex));
            }
            catch (HttpRequestException ex)
            {
                Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error, string.Format("Exception raised with message: {0}", ex));
            }
            catch (RemoteServerException ex)
            {
                Context.Bootstrapper.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error, string.Format("Exception raised with message: {0}", ex));
            }
        }

        #endregion
    }
}
