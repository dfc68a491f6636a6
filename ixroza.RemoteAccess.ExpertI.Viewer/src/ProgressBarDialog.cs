/*
 * Shows a borderless waiting dialog with a caption, a message and a thin progress bar, plus help
 * and cancel image buttons. When shown, it sends its handle to the window in WindowHost, and
 * closing sends a matching message once. The host's reply decides whether the title label can drag
 * the form. LastClientRectangle keeps the dialog's latest bounds after it is shown, dragged or
 * cancelled. The timeout constructor also closes the dialog on its own after the given interval.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
	internal class ProgressBarDialog:Form
	{
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressBarDialog));
			this.panel2 = new Panel();
			this.btnDlgCancel = new PictureBox();
			this.btnDlgHelp = new PictureBox();
			this.lblTitle = new Label();
			this.panel1 = new Panel();
			this.lbWaitingMsg = new Label();
			this.panel2.SuspendLayout();
			((ISupportInitialize) this.btnDlgCancel).BeginInit();
			((ISupportInitialize) this.btnDlgHelp).BeginInit();
			this.panel1.SuspendLayout();
			base.SuspendLayout();
			this.panel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.panel2.BackColor = SystemColors.AppWorkspace;
			this.panel2.Controls.Add(this.btnDlgCancel);
			this.panel2.Controls.Add(this.btnDlgHelp);
			this.panel2.Controls.Add(this.lblTitle);
			this.panel2.Location = new Point(1, 1);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(446, 65);
			this.panel2.TabIndex = 15;
			this.panel2.Paint += new PaintEventHandler(this.panel2_Paint);
			this.btnDlgCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnDlgCancel.BackColor = Color.Transparent;
			this.btnDlgCancel.ForeColor = Color.White;
			this.btnDlgCancel.Image = (Image) resources.GetObject("btnDlgCancel.Image");
			this.btnDlgCancel.Location = new Point(401, 19);
			this.btnDlgCancel.Name = "btnDlgCancel";
			this.btnDlgCancel.Size = new Size(26, 26);
			this.btnDlgCancel.SizeMode = PictureBoxSizeMode.Zoom;
			this.btnDlgCancel.TabIndex = 17;
			this.btnDlgCancel.TabStop = false;
			this.btnDlgCancel.Text = "X";
			this.btnDlgCancel.Click += new EventHandler(this.btnDlgCancel_Click);
			this.btnDlgHelp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnDlgHelp.BackColor = Color.Transparent;
			this.btnDlgHelp.ForeColor = Color.White;
			this.btnDlgHelp.Image = (Image) resources.GetObject("btnDlgHelp.Image");
			this.btnDlgHelp.Location = new Point(373, 19);
			this.btnDlgHelp.Name = "btnDlgHelp";
			this.btnDlgHelp.Size = new Size(26, 26);
			this.btnDlgHelp.SizeMode = PictureBoxSizeMode.Zoom;
			this.btnDlgHelp.TabIndex = 18;
			this.btnDlgHelp.TabStop = false;
			this.btnDlgHelp.Text = "?";
			this.btnDlgHelp.Click += new EventHandler(this.btnDlgHelp_Click);
			this.lblTitle.BackColor = Color.Transparent;
			this.lblTitle.CausesValidation = false;
			this.lblTitle.ForeColor = Color.White;
			this.lblTitle.Location = new Point(16, 4);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(421, 54);
			this.lblTitle.TabIndex = 13;
			this.lblTitle.Text = "<title>";
			this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
			this.lblTitle.MouseDown += new MouseEventHandler(this.lblTitle_MouseDown);
			this.lblTitle.MouseMove += new MouseEventHandler(this.lblTitle_MouseMove);
			this.lblTitle.MouseUp += new MouseEventHandler(this.lblTitle_MouseUp);
			this.panel1.BackColor = SystemColors.AppWorkspace;
			this.panel1.Controls.Add(this.lbWaitingMsg);
			this.panel1.Location = new Point(1, 66);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(446, 157);
			this.panel1.TabIndex = 16;
			this.lbWaitingMsg.BackColor = Color.Transparent;
			this.lbWaitingMsg.ForeColor = Color.White;
			this.lbWaitingMsg.Location = new Point(11, 15);
			this.lbWaitingMsg.Name = "lbWaitingMsg";
			this.lbWaitingMsg.Size = new Size(424, 69);
			this.lbWaitingMsg.TabIndex = 0;
			this.lbWaitingMsg.Text = "<msg1>";
			this.lbWaitingMsg.TextAlign = ContentAlignment.TopCenter;
			base.AutoScaleDimensions = new SizeF(6.0F, 13.0F);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.Black;
			base.ClientSize = new Size(448, 224);
			base.Controls.Add(this.panel1);
			base.Controls.Add(this.panel2);
			this.FormBorderStyle = FormBorderStyle.None;
			base.Name = "ProgressBarDialog";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "RemoteViewerProgressBar";
			base.FormClosing += new FormClosingEventHandler(this.ProgressBarDialog_FormClosing);
			base.Shown += new EventHandler(this.ProgressBarDialog_Shown);
			this.panel2.ResumeLayout(false);
			((ISupportInitialize) this.btnDlgCancel).EndInit();
			((ISupportInitialize) this.btnDlgHelp).EndInit();
			this.panel1.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(ProgressBarDialog));

		private Point myLastMouseDownPosition;

		private bool myIsMouseDown;

		private HProgressBar myProgressBar;

		private Timer myTimer;

		private bool myDialogShownMsgToParentSent;

		private bool myIsEmbbededInHostingWindow;

		private IContainer components;

		private Panel panel2;

		private Label lblTitle;

		private Panel panel1;

		private Label lbWaitingMsg;

		private PictureBox btnDlgCancel;

		private PictureBox btnDlgHelp;

		internal Rectangle LastClientRectangle { get; private set; }

		internal IntPtr WindowHost { get; set; }

		/// <summary>
		/// Runs the full setup in the other constructor first, then starts a one-shot close timer;
		/// a Windows Forms timer rejects an interval below 1 ms.
		/// </summary>
		internal ProgressBarDialog(ixroza.RemoteAccess.ExpertI.Internal.Connect.ConnectionInfo connInfo, string captionText, string messageText, int timeoutInMs, FontAndColorHandler fontAndColorHandler)
			: this(connInfo, captionText, messageText, fontAndColorHandler)
		{
			this.myTimer = new Timer
			{
				Enabled = true,
				Interval = timeoutInMs
			};
			this.myTimer.Tick += delegate(object sender, EventArgs ev)
			{
				// The timer is disposed before Close so that it ticks only once.
				this.myTimer.Dispose();
				this.Close();
			};
		}

		internal ProgressBarDialog(ixroza.RemoteAccess.ExpertI.Internal.Connect.ConnectionInfo connInfo, string captionText, string messageText, FontAndColorHandler fontAndColorHandler)
		{
			using (new RVTrace(myTraceDomain, "ProgressBarDialog"))
			{
				InitializeComponent();
				Icon = Resources.RemoteAccessViewer;
				fontAndColorHandler.SetCaptionStyle(lblTitle);
				lblTitle.Text = captionText;
				fontAndColorHandler.SetStandardTextStyle(new Control[]
				{
					lbWaitingMsg
				});
				fontAndColorHandler.SetWorkAreaStyle(new Control[]
				{
					panel1
				});
				fontAndColorHandler.SetDialogStyle(this);
				lbWaitingMsg.Text = messageText;
				// Left 25 and Width minus 50 leave a 25-pixel margin on each side, so the bar is
				// centered relative to the form's width.
				myProgressBar = new HProgressBar
				{
					Top = 103,
					Left = 25,
					Width = Width - 50,
					Height = 5,
					Name = "progressBar1",
					Parent = panel1,
					ForeColor = Color.White
				};
				fontAndColorHandler.SetProgressBarStyle(myProgressBar);
				// The help button shows only when the connection has a non-default deployment
				// context.
				btnDlgHelp.Visible = (connInfo.Context != default(DeploymentContext));
			}
		}

		private void ProgressBarDialog_Shown(object sender, EventArgs e)
		{
			using (new RVTrace(myTraceDomain, "ProgressBarDialog_Shown"))
			{
				// The host's reply is kept: a reply of 1 marks the dialog as embedded, and that
				// turns off title dragging.
				int hostReply = RemoteViewerMainForm.SendMessageToWindowHost(WindowHost, 11768, Handle);
				myIsEmbbededInHostingWindow = (hostReply == 1);
				// Setting this flag means a later close, or an explicit call, sends the closed
				// message to the host.
				myDialogShownMsgToParentSent = true;
				myProgressBar.Enabled = true;
				LastClientRectangle = Bounds;
			}
		}

		private void ProgressBarDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			using (new RVTrace(myTraceDomain, "ProgressBarDialog_FormClosing"))
			{
				SendDialogClosedMessageToParent();
			}
		}

		/// <summary>
		/// Sends the closed message only if the shown message went out, then clears the flag, so
		/// repeated calls or a later FormClosing send it at most once.
		/// </summary>
		internal void SendDialogClosedMessageToParent()
		{
			using (new RVTrace(myTraceDomain, "SendDialogClosedMessageToParent"))
			{
				if (myDialogShownMsgToParentSent)
				{
					RemoteViewerMainForm.SendMessageToWindowHost(WindowHost, 11769, IntPtr.Zero);
					myDialogShownMsgToParentSent = false;
				}
			}
		}

		private void lblTitle_MouseDown(object sender, MouseEventArgs e)
		{
			// An embedded dialog never starts a drag, so MouseMove does nothing.
			if (!myIsEmbbededInHostingWindow && e.Button == MouseButtons.Left)
			{
				myIsMouseDown = true;
				myLastMouseDownPosition = e.Location;
			}
		}

		private void lblTitle_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				myIsMouseDown = false;
			}
		}

		private void lblTitle_MouseMove(object sender, MouseEventArgs e)
		{
			if (myIsMouseDown && e.Button == MouseButtons.Left)
			{
				// The form moves by the cursor's offset from the anchor point inside the label.
				int deltaX = e.Location.X - myLastMouseDownPosition.X;
				int deltaY = e.Location.Y - myLastMouseDownPosition.Y;
				if (deltaX != 0)
				{
					base.Left += deltaX;
				}
				if (deltaY != 0)
				{
					base.Top += deltaY;
				}
				// Because the form itself moved, the anchor returns to its old label coordinates;
				// for example, down at (10,5) and move to (14,5) gives deltaX 4, Left grows by 4,
				// and the anchor stays (10,5).
				myLastMouseDownPosition = e.Location;
				myLastMouseDownPosition.Offset(-deltaX, -deltaY);
				LastClientRectangle = Bounds;
			}
		}

		private void btnDlgCancel_Click(object sender, EventArgs e)
		{
			using (new RVTrace(myTraceDomain, "btnDlgCancel_Click"))
			{
				// Bounds are saved before closing so a caller can read where the dialog last was.
				LastClientRectangle = Bounds;
				base.DialogResult = DialogResult.Cancel;
				Close();
			}
		}

		private void btnDlgHelp_Click(object sender, EventArgs e)
		{
			using (new RVTrace(myTraceDomain, "btnDlgHelp_Click"))
			{
				// Only raised when someone subscribes; it passes a fixed help ID, parsed as a
				// Guid, for the waiting-for-connection topic.
				if (RemoteAccessHelpRequested != null)
				{
					RemoteAccessHelpRequested(this, new RemoteAccessDialogHelpEventArgs(Guid.Parse(RemoteAccessConstants.WaitingForConnectionEstablishedHelpID)));
				}
			}
		}

		private void panel2_Paint(object sender, PaintEventArgs e)
		{
			FontAndColorHandler.DrawDialogHeaderBackground(panel2, e.Graphics);
		}

		internal event EventHandler<RemoteAccessDialogHelpEventArgs> RemoteAccessHelpRequested;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
