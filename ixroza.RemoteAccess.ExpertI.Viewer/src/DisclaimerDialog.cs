using System;
using System.Drawing;
using System.Windows.Forms;

using LibResources = ixroza.RemoteAccess.ExpertI.Resources;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    /// <summary>
    /// Borderless notice shown above the remote image while the picture quality is reduced. The
    /// main form places it; its close button closes it.
    /// </summary>
    internal class DisclaimerDialog : Form
    {
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(DisclaimerDialog));

        /// <summary>
        /// Fixed 440x30 layout. The label covers x 8..408, and the 20 px close button sits at x 414
        /// with 5 px above and below it.
        /// </summary>
        internal DisclaimerDialog(FontAndColorHandler fontAndColorHandler)
        {
            using (new RVTrace(myTraceDomain, "DisclaimerDialog"))
            {
                Label lblMessage = new Label
                {
                    Name = "lblMessage",
                    Text = Resources.CONNECTIONQUALITY_DISCLAIMER_MSG,
                    Location = new Point(8, 0),
                    Size = new Size(400, 30),
                    TextAlign = ContentAlignment.MiddleCenter,
                    UseMnemonic = false
                };
                PictureBox btnDlgCancel = new PictureBox
                {
                    Name = "btnDlgCancel",
                    Image = LibResources.Close_Dialog,
                    Location = new Point(414, 5),
                    Size = new Size(20, 20),
                    SizeMode = PictureBoxSizeMode.Zoom,
                    BackColor = Color.Transparent
                };
                // The close button closes the form without setting a DialogResult.
                btnDlgCancel.Click += (sender, e) => Close();

                Name = "DisclaimerDialog";
                AutoScaleMode = AutoScaleMode.None;
                ClientSize = new Size(440, 30);
                Controls.Add(lblMessage);
                Controls.Add(btnDlgCancel);
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                // Manual, so the Location set by the main form is used as given.
                StartPosition = FormStartPosition.Manual;
                fontAndColorHandler.SetDisclaimerStyle(this, lblMessage, btnDlgCancel);
            }
        }

        /// <summary>
        /// The notice is shown without taking the focus from the remote image.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }
    }
}
