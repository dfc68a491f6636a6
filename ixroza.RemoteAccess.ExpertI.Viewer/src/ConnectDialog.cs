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

        internal ConnectDialog(ConnectionInfo connInfo, FontAndColorHandler fontAndColorHandler)
            : base(fontAndColorHandler, new Size(572, 420), false, RemoteViewerVncPanel.ID_CONNECTSETTINGSDIALOGSHOWN, RemoteViewerVncPanel.ID_CONNECTSETTINGSDIALOGCLOSED, RemoteAccessConstants.ConnectHelpID)
        {
            using (new RVTrace(myTraceDomain, "ConnectDialog"))
            {
                Name = "ConnectDialog";
                lblTitle.Text = Text = Resources.CONNECTIONSETTING_CAPTION;

                ConnectControl connectControl = new ConnectControl(fontAndColorHandler, connInfo) { Dock = DockStyle.Fill };
                connectControl.AuthenticationRequired += (sender, e) =>
                {
                    DialogResult = DialogResult.OK;
                    Close();
                };
                connectControl.Cancel += (sender, e) =>
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                };
                connectControl.RemoteAccessHelpRequested += OnHelpRequested;
                pnlContent.Controls.Add(connectControl);

                // The control's add and edit dialogs report to the host window the caller set.
                Shown += (sender, e) => connectControl.WindowHost = WindowHost;
            }
        }
    }
}
