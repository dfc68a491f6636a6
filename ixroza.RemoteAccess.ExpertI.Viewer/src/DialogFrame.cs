using System;
using System.Drawing;
using System.Windows.Forms;

using LibResources = ixroza.RemoteAccess.ExpertI.Resources;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    /// <summary>
    /// Frame shared by the viewer's smaller dialogs, laid out like AuthenticationDialog: a header
    /// with title, help and close buttons, a content panel and an optional footer for the
    /// buttons. Shown and closed are reported to the host window with the given message codes.
    /// </summary>
    internal class DialogFrame : Form
    {
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(DialogFrame));

        private readonly int myShownMessage;
        private readonly int myClosedMessage;
        private Point myLastMouseDownPosition;
        private bool myIsMouseDown;
        /// <summary>
        /// Set from the host's reply each time the dialog is shown. While it is true, the title
        /// label never starts a drag.
        /// </summary>
        private bool myIsEmbbededInHostingWindow;

        protected readonly Panel pnlHeader = new Panel();
        protected readonly Label lblTitle = new Label();
        protected readonly PictureBox btnDlgHelp = new PictureBox();
        protected readonly PictureBox btnDlgCancel = new PictureBox();
        protected readonly Panel pnlContent = new Panel();
        protected readonly Panel pnlFooter = new Panel();
        protected readonly FontAndColorHandler myFontAndColorHandler;

        internal IntPtr WindowHost { get; set; }

        internal Rectangle LastClientRectangle { get; private set; }

        internal event EventHandler<RemoteAccessDialogHelpEventArgs> RemoteAccessHelpRequested;

        /// <summary>
        /// All sizes are fixed pixels: a 1 px border around a 61 px header, the content panel at
        /// contentSize and an optional 72 px footer. For example, 498x220 with a footer puts the
        /// content at y 62..282 and the footer at 282..354, for a client size of 500x355.
        /// </summary>
        protected DialogFrame(FontAndColorHandler fontAndColorHandler, Size contentSize, bool withFooter, int shownMessage, int closedMessage, string helpID)
        {
            using (new RVTrace(myTraceDomain, "DialogFrame"))
            {
                myFontAndColorHandler = fontAndColorHandler;
                myShownMessage = shownMessage;
                myClosedMessage = closedMessage;

                SuspendLayout();
                int width = contentSize.Width;
                pnlHeader.SetBounds(1, 1, width, 61);
                pnlHeader.Paint += (sender, e) => FontAndColorHandler.DrawDialogHeaderBackground(pnlHeader, e.Graphics);
                // The title leaves 90 px on the right for the two 26 px buttons. At width 498 the
                // title ends at 424, help spans 424..450 and close spans 453..479.
                lblTitle.SetBounds(16, 4, width - 90, 50);
                lblTitle.BackColor = Color.Transparent;
                lblTitle.TextAlign = ContentAlignment.MiddleLeft;
                // Mnemonics are off, so an ampersand in a title shows as typed.
                lblTitle.UseMnemonic = false;
                lblTitle.MouseDown += lblTitle_MouseDown;
                lblTitle.MouseMove += lblTitle_MouseMove;
                // Releasing any mouse button ends a drag started in lblTitle_MouseDown.
                lblTitle.MouseUp += (sender, e) => myIsMouseDown = false;
                btnDlgHelp.SetBounds(width - 74, 17, 26, 26);
                btnDlgCancel.SetBounds(width - 45, 17, 26, 26);
                foreach (PictureBox button in new[] { btnDlgHelp, btnDlgCancel })
                {
                    button.BackColor = Color.Transparent;
                    button.SizeMode = PictureBoxSizeMode.Zoom;
                }
                btnDlgHelp.Image = LibResources.Help_Dialog;
                btnDlgCancel.Image = LibResources.Close_Dialog;
                // The help button is shown only when a help ID is given. Its click parses that ID
                // as a Guid.
                btnDlgHelp.Visible = helpID != null;
                btnDlgHelp.Click += (sender, e) => OnHelpRequested(this, new RemoteAccessDialogHelpEventArgs(new Guid(helpID)));
                btnDlgCancel.Click += (sender, e) =>
                {
                    // Cancel is set before Close, so a ShowDialog caller gets Cancel as the
                    // result.
                    DialogResult = DialogResult.Cancel;
                    Close();
                };
                pnlHeader.Controls.AddRange(new Control[] { btnDlgHelp, btnDlgCancel, lblTitle });

                pnlContent.SetBounds(1, 62, width, contentSize.Height);
                Controls.Add(pnlHeader);
                Controls.Add(pnlContent);
                int height = pnlContent.Bottom;
                if (withFooter)
                {
                    pnlFooter.SetBounds(1, height, width, 72);
                    pnlFooter.Paint += (sender, e) => FontAndColorHandler.DrawDialogFooterBackground(pnlFooter, e.Graphics);
                    Controls.Add(pnlFooter);
                    height = pnlFooter.Bottom;
                }

                // Scaling is off because every bound here is a fixed pixel value.
                AutoScaleMode = AutoScaleMode.None;
                // Two extra pixels of width cover the borders on both sides. One extra pixel of
                // height covers the bottom border, since the top one is already in the panel
                // positions.
                ClientSize = new Size(width + 2, height + 1);
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.CenterParent;
                Icon = Resources.RemoteAccessViewer;

                fontAndColorHandler.SetCaptionStyle(lblTitle);
                fontAndColorHandler.SetWorkAreaStyle(pnlContent);
                fontAndColorHandler.SetDialogStyle(this);
                ResumeLayout(false);

                Shown += DialogFrame_Shown;
                FormClosing += DialogFrame_FormClosing;
            }
        }

        /// <summary>
        /// Adds a footer button styled like the other dialogs' buttons; it closes the dialog with
        /// the given result.
        /// </summary>
        protected Button AddFooterButton(string text, DialogResult result, int left)
        {
            SHUI.SHUIButton button = new SHUI.SHUIButton
            {
                Text = text,
                DialogResult = result,
                FlatStyle = FlatStyle.Flat,
                Location = new Point(left, 17),
                Size = new Size(140, 36),
                UseVisualStyleBackColor = false
            };
            button.FlatAppearance.BorderSize = 0;
            myFontAndColorHandler.SetButtonStyle(button);
            pnlFooter.Controls.Add(button);
            return button;
        }

        protected void OnHelpRequested(object sender, RemoteAccessDialogHelpEventArgs ev)
        {
            using (new RVTrace(myTraceDomain, "OnHelpRequested"))
            {
                if (RemoteAccessHelpRequested != null)
                {
                    RemoteAccessHelpRequested(sender, ev);
                }
            }
        }

        /// <summary>
        /// The host receives this form's handle together with the shown message code.
        /// </summary>
        private void DialogFrame_Shown(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "DialogFrame_Shown"))
            {
                // Like the other dialogs: a reply of 1 from the host means the dialog is embedded
                // and must not be dragged.
                myIsEmbbededInHostingWindow = RemoteViewerMainForm.SendMessageToWindowHost(WindowHost, myShownMessage, Handle) == 1;
            }
        }

        private void DialogFrame_FormClosing(object sender, FormClosingEventArgs e)
        {
            using (new RVTrace(myTraceDomain, "DialogFrame_FormClosing"))
            {
                // The bounds are captured while the form still exists, so callers can read them
                // after it has closed.
                LastClientRectangle = Bounds;
                // The closed message carries no handle.
                RemoteViewerMainForm.SendMessageToWindowHost(WindowHost, myClosedMessage, IntPtr.Zero);
            }
        }

        private void lblTitle_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a drag, and only when the host did not report the dialog
            // as embedded.
            if (!myIsEmbbededInHostingWindow && e.Button == MouseButtons.Left)
            {
                myIsMouseDown = true;
                // The grab point is kept in label coordinates, which the move handler compares
                // against.
                myLastMouseDownPosition = e.Location;
            }
        }

        private void lblTitle_MouseMove(object sender, MouseEventArgs e)
        {
            if (myIsMouseDown && e.Button == MouseButtons.Left)
            {
                // The label moves with the form, so the grab point stays where it was.
                Location = new Point(Left + e.X - myLastMouseDownPosition.X, Top + e.Y - myLastMouseDownPosition.Y);
            }
        }
    }
}
