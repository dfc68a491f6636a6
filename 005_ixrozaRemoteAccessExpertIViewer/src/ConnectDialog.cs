using System;
using System.Drawing;
using System.Windows.Forms;

using ixroza.RemoteAccess.ExpertI.Internal.Connect;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    /// <summary>
    /// Dialog around ConnectControl: the list of saved connections. Choosing one closes the
    /// dialog with OK, with the choice written into the ConnectionInfo given; Close and Escape
    /// close it with Cancel. Help requests of the control are passed on.
    /// </summary>
    internal class ConnectDialog : DialogFrame
    {
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(ConnectDialog));

        private readonly ConnectControl myConnectControl;

        internal ConnectDialog(ConnectionInfo connInfo, FontAndColorHandler fontAndColorHandler)
            : base(fontAndColorHandler, new Size(572, 420), false, 11772, 11773, RemoteAccessConstants.ConnectHelpID)
        {
            using (new RVTrace(myTraceDomain, "ConnectDialog"))
            {
                Name = "ConnectDialog";
                lblTitle.Text = Text = Resources.CONNECTIONSETTING_CAPTION;

                myConnectControl = new ConnectControl(fontAndColorHandler, connInfo) { Dock = DockStyle.Fill };
                myConnectControl.AuthenticationRequired += (sender, e) =>
                {
                    DialogResult = DialogResult.OK;
                    Close();
                };
                myConnectControl.Cancel += (sender, e) =>
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                };
                myConnectControl.RemoteAccessHelpRequested += OnHelpRequested;
                pnlContent.Controls.Add(myConnectControl);
            }
        }

        /// <summary>
        /// The host window is passed on to the control, whose add and edit dialogs report to it.
        /// </summary>
        internal new IntPtr WindowHost
        {
            get { return base.WindowHost; }
            set { base.WindowHost = myConnectControl.WindowHost = value; }
        }
    }
}
