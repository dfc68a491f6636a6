using ixroza.Applications.Installer.Extensibility;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace ixroza.Applications.Installer.ViewModels.Event
{
    /// <summary>
    /// Shared between install and modify to gather services detection information.
    /// </summary>
    internal sealed class DetectBeginEvent : BaseEvent
    {
        #region Constructor

        /// <summary>
        /// Sets the launch operation type before detection: TEST or INSTALL when no bundle is
        /// installed, otherwise UNKNOWN.
        /// </summary>
        public DetectBeginEvent(IApplicationContext context) : base(context)
        {
        }

        #endregion Constructor

        /// <summary>
        /// Occurs when detect begins.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="detectBeginEventArgs">The <see cref="DetectBeginEventArgs"/> instance containing the event data.</param>
        internal void BootstrapperDetectBeginEvent(object sender, DetectBeginEventArgs detectBeginEventArgs)
        {
            if (!detectBeginEventArgs.Installed)
            {
                // Nothing is installed, so any installed version from an earlier detection is
                // cleared.
                Context.InstalledBundleVersion = null;

                if (Context.IsTestModeActivated)
                {
                    // Test mode takes precedence over a normal install.
                    Context.SetLaunchOperationTypeWixVariable("TEST");
                }
                else
                {
                    Context.SetLaunchOperationTypeWixVariable("INSTALL");
                }                               
            }
            else
            {
                // For an existing install the real operation is decided later.
                Context.SetLaunchOperationTypeWixVariable("UNKNOWN");
            }            
        }
    }
}
