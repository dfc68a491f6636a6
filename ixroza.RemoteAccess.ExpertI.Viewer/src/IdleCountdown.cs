using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    /// <summary>
    /// Shown when the viewer reports no user input for idleSec seconds. It counts closeDelaySec
    /// seconds down and then closes the main form; Close does so at once, Cancel keeps the
    /// connection and restarts the viewer's idle detection.
    /// </summary>
    internal class IdleCountdown : DialogFrame
    {
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(IdleCountdown));

        private readonly RemoteViewerMainForm myMainForm;
        private readonly int myIdleSec;
        private readonly Label lblMessage;
        /// <summary>
        /// A WinForms timer, so ticks run on the UI thread and can close the form directly.
        /// </summary>
        private readonly Timer myCountdownTimer = new Timer { Interval = 1000 };
        private int myRemainingSec;

        internal IdleCountdown(int idleSec, RemoteViewerMainForm mainForm, int closeDelaySec, FontAndColorHandler fontAndColorHandler)
            : base(fontAndColorHandler, new Size(498, 120), true, RemoteViewerVncPanel.ID_IDLECOUNTDOWNDIALOGSHOWN, RemoteViewerVncPanel.ID_IDLECOUNTDOWNDIALOGCLOSED, null)
        {
            using (new RVTrace(myTraceDomain, "IdleCountdown"))
            {
                myMainForm = mainForm;
                myIdleSec = idleSec;
                // A delay of zero or less closes the dialog on the first tick.
                myRemainingSec = closeDelaySec;

                Name = "IdleCountdown";
                lblTitle.Text = Text = Resources.IDLEDETECTED_CAPTION;
                lblMessage = new Label { Name = "lblMessage", Location = new Point(20, 20), Size = new Size(460, 85), UseMnemonic = false };
                fontAndColorHandler.SetStandardTextStyle(lblMessage);
                pnlContent.Controls.Add(lblMessage);
                UpdateMessage();

                AcceptButton = AddFooterButton(Resources.IDLEDETECTED_BTN_CLOSE, DialogResult.Abort, 100);
                CancelButton = AddFooterButton(Resources.IDLEDETECTED_BTN_CANCEL, DialogResult.Cancel, 260);

                myCountdownTimer.Tick += OnCountdownTimerTick;
                // Counting starts only once the dialog is visible, so the user sees the full
                // delay.
                Shown += (sender, e) => myCountdownTimer.Start();
                FormClosed += OnFormClosed;
            }
        }

        private void UpdateMessage()
        {
            lblMessage.Text = string.Format(CultureInfo.CurrentCulture, Resources.IDLEDETECTED_MSG_IDLE, myIdleSec, myRemainingSec);
        }

        private void OnCountdownTimerTick(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "OnCountdownTimerTick"))
            {
                // The decrement comes first. With a 30 s delay the first tick shows 29, and the
                // thirtieth tick reaches 0 and closes.
                myRemainingSec--;
                UpdateMessage();
                if (myRemainingSec <= 0)
                {
                    DialogResult = DialogResult.Abort;
                    Close();
                }
            }
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, "OnFormClosed"))
            {
                // Stopped first, so no further tick runs while the main form closes or idle
                // detection restarts.
                myCountdownTimer.Stop();
                trace.Info("idle countdown closed with {0}", DialogResult);
                // Only Abort ends the connection. Any other result, including Cancel from Esc or
                // the header close button, resets idle detection.
                if (DialogResult == DialogResult.Abort)
                {
                    myMainForm.CloseRequested();
                }
                else
                {
                    myMainForm.ResetIdleInputTimeDetection(true);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                myCountdownTimer.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
