using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    /// <summary>
    /// Help of a topic. The viewer carries no help texts, so every topic shows the help error
    /// message naming it.
    /// </summary>
    internal class HelpDialog : DialogFrame
    {
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(HelpDialog));

        /// <summary>
        /// A null help ID hides the frame's own help button on this dialog. The content area is
        /// 498x220.
        /// </summary>
        internal HelpDialog(Guid helpID, FontAndColorHandler fontAndColorHandler)
            : base(fontAndColorHandler, new Size(498, 220), true, RemoteViewerVncPanel.ID_MESSAGEWINDOWSHOWN, RemoteViewerVncPanel.ID_MESSAGEWINDOWCLOSED, null)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, "HelpDialog"))
            {
                trace.Info("help topic {0}", helpID);
                Name = "HelpDialog";
                lblTitle.Text = Text = Resources.HELP_CAPTION;

                string helpText = string.Format(CultureInfo.CurrentCulture, Resources.HELP_ERRMSG, helpID);
                Label lblHelp = new Label { Name = "lblHelp", Text = helpText, Location = new Point(20, 20), Size = new Size(460, 185), UseMnemonic = false };
                fontAndColorHandler.SetStandardTextStyle(lblHelp);
                pnlContent.Controls.Add(lblHelp);

                // OK is both the accept and the cancel button, so Enter and Esc both close with
                // OK. A left of 179 centres the 140 px button in the 498 px footer.
                AcceptButton = CancelButton = AddFooterButton(Resources.MSGBOX_BTN_OK, DialogResult.OK, 179);
            }
        }
    }
}
