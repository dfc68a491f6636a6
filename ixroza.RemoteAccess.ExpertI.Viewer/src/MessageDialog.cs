using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using LibResources = ixroza.RemoteAccess.ExpertI.Resources;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    /// <summary>
    /// Message box of the viewer. The text is the resource with the given ID, looked up in the
    /// viewer's resources and then in the library's, and formatted with the given arguments. The
    /// root cause text is only traced. With okButtonOnly false a Cancel button is offered too.
    /// </summary>
    internal class MessageDialog : DialogFrame
    {
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(MessageDialog));

        internal MessageDialog(FontAndColorHandler fontAndColorHandler, Image icon, string messageResourceID, object[] messageArgs, string rootCauseMessageFormat, params object[] rootCauseMessageArgs)
            : this(fontAndColorHandler, icon, true, messageResourceID, messageArgs, rootCauseMessageFormat, rootCauseMessageArgs)
        {
        }

        internal MessageDialog(FontAndColorHandler fontAndColorHandler, Image icon, bool okButtonOnly, string messageResourceID, object[] messageArgs, string rootCauseMessageFormat, params object[] rootCauseMessageArgs)
            : base(fontAndColorHandler, new Size(498, 160), true, RemoteViewerVncPanel.ID_MESSAGEWINDOWSHOWN, RemoteViewerVncPanel.ID_MESSAGEWINDOWCLOSED, null)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, "MessageDialog"))
            {
                if (rootCauseMessageFormat != null)
                {
                    trace.Info(rootCauseMessageFormat, rootCauseMessageArgs);
                }

                Name = "MessageDialog";
                lblTitle.Text = Text = Resources.MSGBOX_CAPTION;

                // An ID found in neither resource set is shown as it is.
                string message = Resources.ResourceManager.GetString(messageResourceID) ?? LibResources.ResourceManager.GetString(messageResourceID) ?? messageResourceID;
                if (messageArgs != null && messageArgs.Length > 0)
                {
                    message = string.Format(CultureInfo.CurrentCulture, message, messageArgs);
                }

                PictureBox picIcon = new PictureBox { Image = icon, Location = new Point(20, 20), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.Zoom };
                Label lblMessage = new Label { Name = "lblMessage", Text = message, Location = new Point(70, 20), Size = new Size(410, 125), UseMnemonic = false };
                pnlContent.Controls.Add(picIcon);
                pnlContent.Controls.Add(lblMessage);

                if (okButtonOnly)
                {
                    AcceptButton = CancelButton = AddFooterButton(Resources.MSGBOX_BTN_OK, DialogResult.OK, 179);
                }
                else
                {
                    AcceptButton = AddFooterButton(Resources.MSGBOX_BTN_OK, DialogResult.OK, 100);
                    CancelButton = AddFooterButton(LibResources.MSGBOX_BTN_CANCEL, DialogResult.Cancel, 260);
                }

                fontAndColorHandler.SetMessageBoxStyle(this, lblTitle, lblMessage, btnDlgCancel, pnlContent);
            }
        }
    }
}
