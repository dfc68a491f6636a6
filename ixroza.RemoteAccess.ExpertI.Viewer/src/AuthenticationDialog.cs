/*
 * Shows a borderless modal dialog that asks for a user name and access code for a remote
 * connection and writes the entries back into the ConnectionInfo passed to the constructor. The
 * constructor styles the controls and fills in the texts, and the handlers then share that
 * ConnectionInfo: OK copies the typed values into it, and RecordMonitorPosition stores the monitor
 * the dialog sits on. On show and on close it sends messages to the WindowHost window, and the
 * reply on show decides whether the title label can be dragged to move the form. Closing clears
 * the password box and drops the ConnectionInfo reference, so every handler that writes to it must
 * run before FormClosing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ixroza.RemoteAccess.ExpertI.Internal.Connect;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    internal class AuthenticationDialog : Form
    {
        /// <summary>
        /// Set in the constructor and set to null in FormClosing; the constructor may fill in User,
        /// btnOK_Click writes User and Password, and RecordMonitorPosition writes MonitorSetting.
        /// </summary>
        private ConnectionInfo myConnInfo;
        private Point myLastMouseDownPosition;
        private bool myIsMouseDown;
        /// <summary>
        /// Set from the host's reply in the Shown handler; while true, lblTitle_MouseDown never
        /// starts a drag, so the form cannot be moved by its title.
        /// </summary>
        private bool myIsEmbbededInHostingWindow;
        /// <summary>
        /// Holds this.Bounds as last captured by RecordMonitorPosition, so it keeps the final
        /// position after the form closes.
        /// </summary>
        internal Rectangle LastClientRectangle { get; private set; }

        /// <summary>
        /// Window handle set by the caller before showing; it is the target of the messages sent on
        /// Shown and FormClosing.
        /// </summary>
        internal IntPtr WindowHost { get; set; }
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(AuthenticationDialog));

        private const int WM_KEYDOWN = 0x100;
        private const int WM_SYSKEYDOWN = 0x104;

        private IContainer components;
        private Button btnOK;
        private Button btnCancel;
        private Panel pnlFooter;
        private Label lblTitle;
        private Panel pnlContent;
        private Label lblPassword;
        private TextBox edtPassword;
        private Panel pnlHeader;
        private Label lblUserLabel;
        private PictureBox btnDlgCancel;
        private PictureBox btnDlgHelp;
        private Label lblAccessCodeInfoMsg;
        private PictureBox picAccessCodeInfo;
        private Panel pnlEdtPasswordBackground;
        private Panel pnlEdtUserBackground;
        private TextBox edtUser;

        internal AuthenticationDialog(ConnectionInfo connInfo, FontAndColorHandler fontAndColorHandler, bool isClassicIxrozaConnection)
        {
            using (new RVTrace(myTraceDomain, "AuthenticationDialog"))
            {
                InitializeComponent();

                this.myConnInfo = connInfo;

                this.Icon = Resources.RemoteAccessViewer;

                fontAndColorHandler.SetCaptionStyle(lblTitle);

                fontAndColorHandler.SetStandardTextStyle(lblUserLabel, lblPassword);
                fontAndColorHandler.SetTextBoxStyle(edtPassword, this.pnlEdtPasswordBackground);
                fontAndColorHandler.SetTextBoxStyle(edtUser, this.pnlEdtUserBackground);
                fontAndColorHandler.SetButtonStyle(btnOK, btnCancel);
                fontAndColorHandler.SetSmallTextStyle(lblAccessCodeInfoMsg);

                fontAndColorHandler.SetWorkAreaStyle(this.pnlContent);
                fontAndColorHandler.SetDialogStyle(this);

                // An empty user is replaced before edtUser is filled below, so the box starts with
                // the determined user.
                if (string.IsNullOrEmpty(this.myConnInfo.User))
                {
                    this.myConnInfo.User = RemoteAccessSettings.DetermineUser();
                }

                this.lblTitle.Text = this.Text = ixroza.RemoteAccess.ExpertI.Resources.AUTHENTICATION_CAPTION;
                this.lblUserLabel.Text = ixroza.RemoteAccess.ExpertI.Resources.AUTHENTICATION_USER_LABEL;
                this.lblPassword.Text = ixroza.RemoteAccess.ExpertI.Resources.AUTHENTICATION_ACCESSCODE_LABEL;
                // With no connection name only the server is put into the message; a null server
                // is shown as the text "(null)".
                this.lblAccessCodeInfoMsg.Text = string.IsNullOrWhiteSpace(connInfo.Name) ?
                        string.Format(ixroza.RemoteAccess.ExpertI.Resources.AUTHENTICATION_MSG_NOCONNNAME, connInfo.ServerWithoutOptionsAndPort ?? "(null)") :
                        string.Format(ixroza.RemoteAccess.ExpertI.Resources.AUTHENTICATION_MSG_WITHCONNNAME, connInfo.ServerWithoutOptionsAndPort ?? "(null)", connInfo.Name);

                this.picAccessCodeInfo.Image = ixroza.RemoteAccess.ExpertI.Resources.Information.ToBitmap();

                this.edtPassword.MaxLength = RemoteAccessConstants.MAX_PASSWORD_LEN;

                this.btnOK.Text = ixroza.RemoteAccess.ExpertI.Resources.AUTHENTICATION_BTN_OK;
                this.btnCancel.Text = ixroza.RemoteAccess.ExpertI.Resources.AUTHENTICATION_BTN_CANCEL;

                this.btnDlgCancel.Image = ixroza.RemoteAccess.ExpertI.Resources.Close_Dialog;
                this.btnDlgHelp.Image = ixroza.RemoteAccess.ExpertI.Resources.Help_Dialog;

                // Max username len in DPS is 128, but 127 is necessary for API bug otherwise user entries causes problems & crash.
                this.edtUser.MaxLength = RemoteAccessConstants.MAX_USERNAME_LEN - 1;
                // Assigning Text raises edtUser_TextChanged, so OK starts disabled when this
                // initial user is blank.
                this.edtUser.Text = connInfo.User ?? string.Empty;

                // Either flag makes the user box read-only, and giving it the content panel's
                // colour makes it look like plain text.
                if (connInfo.IsClassicIxrozaConnection || isClassicIxrozaConnection)
                {
                    this.edtUser.ReadOnly = true;
                    this.pnlEdtUserBackground.BackColor = this.edtUser.BackColor = this.pnlContent.BackColor;
                }

                // Centres each borderless text box vertically in its background panel; e.g. panel
                // top 77, height 22, box height 13 gives 77 + 11 - 6 = 82.
                this.edtPassword.Top = this.pnlEdtPasswordBackground.Top + (this.pnlEdtPasswordBackground.Height / 2) - (this.edtPassword.Height / 2);
                this.edtUser.Top = this.pnlEdtUserBackground.Top + (this.pnlEdtUserBackground.Height / 2) - (this.edtUser.Height / 2);

                // The help icon is hidden for standalone deployments.
                this.btnDlgHelp.Visible = connInfo.Context != DeploymentContext.Standalone;
            }
        }

        private void AuthenticationDialog_Shown(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "AuthenticationDialog_Shown"))
            {
                var response = 0;
                // A reply of 1 from the host marks the dialog as embedded; any other value,
                // including no reply, leaves it movable.
                response = RemoteViewerMainForm.SendMessageToWindowHost(this.WindowHost, 11766, this.Handle);
                this.myIsEmbbededInHostingWindow = response == 1;
                this.edtPassword.Focus();
                RecordMonitorPosition();
            }
        }

        private void btnDlgCancel_Click(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "btnDlgCancel_Click"))
            {
                RecordMonitorPosition();

                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            using (new RVTrace(myTraceDomain, "ProcessCmdKey"))
            {
                // Escape is handled on key-down only, and the message still goes on to the base
                // method after the form is closed.
                if (msg.Msg == WM_KEYDOWN || msg.Msg == WM_SYSKEYDOWN)
                {
                    if (keyData == Keys.Escape)
                    {
                        RecordMonitorPosition();

                        this.DialogResult = DialogResult.Cancel;
                        this.Close();
                    }
                }

                return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        internal event EventHandler<RemoteAccessDialogHelpEventArgs> RemoteAccessHelpRequested;

        private void btnDlgHelp_Click(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "btnDlgHelp_Click"))
            {
                if (this.RemoteAccessHelpRequested != null)
                {
                    // The handler receives the authentication help ID as a Guid, so that constant
                    // must be a valid Guid string.
                    this.RemoteAccessHelpRequested(this, new RemoteAccessDialogHelpEventArgs(new Guid(RemoteAccessConstants.AuthenticationHelpID)));
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "btnOK_Click"))
            {
                RecordMonitorPosition();

                // btnOK has DialogResult OK, so the form closes after this handler returns; the
                // values are copied here, before FormClosing empties the password box. TrimEnd
                // drops any trailing characters found in Environment.NewLine.
                this.myConnInfo.User = edtUser.Text.TrimEnd(Environment.NewLine.ToCharArray());
                this.myConnInfo.Password = edtPassword.Text.TrimEnd(Environment.NewLine.ToCharArray());
            }
        }

        private void AuthenticationDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            using (new RVTrace(myTraceDomain, "AuthenticationDialog_FormClosing"))
            {
                // Sent on every close, whether by OK, Cancel, Escape or the header close icon.
                RemoteViewerMainForm.SendMessageToWindowHost(this.WindowHost, 11767, IntPtr.Zero);

                this.edtPassword.Text = string.Empty;
                this.myConnInfo = null;
            }
        }

        private void lblTitle_MouseDown(object sender, MouseEventArgs e)
        {
            if (!this.myIsEmbbededInHostingWindow)
            {
                if (e.Button == MouseButtons.Left)
                {
                    this.myIsMouseDown = true;
                    this.myLastMouseDownPosition = e.Location;
                }
            }
        }

        private void lblTitle_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.myIsMouseDown = false;
            }
        }

        private void lblTitle_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.myIsMouseDown && e.Button == MouseButtons.Left)
            {
                // The mouse position is relative to lblTitle, which moves with the form, so this
                // delta is the movement since the last event.
                var X = e.Location.X - this.myLastMouseDownPosition.X;
                var Y = e.Location.Y - this.myLastMouseDownPosition.Y;

                if (X != 0)
                {
                    this.Left = this.Left + X; //horizontal position
                }

                if (Y != 0)
                {
                    this.Top = this.Top + Y; //vertical position
                }

                // Setting the position to the new point minus the delta keeps the original grab
                // point; e.g. down at (10,5) and moved to (14,5) gives X = 4, the form moves right
                // by 4 and the stored point stays (10,5).
                this.myLastMouseDownPosition = e.Location;
                this.myLastMouseDownPosition.Offset(-X, -Y);

                RecordMonitorPosition();
            }
        }

        private void RecordMonitorPosition()
        {
            using (new RVTrace(myTraceDomain, "RecordMonitorPosition"))
            {
                // Bounds of a top-level form are in screen coordinates, unlike the client
                // rectangle, which is converted below.
                LastClientRectangle = this.Bounds;

                var monitorNumber = RemoteMonitorConfiguration.PositionToMonitorNumber(
                    this.RectangleToScreen(this.ClientRectangle));

                // The setting is changed only when the lookup returns a positive monitor number;
                // otherwise the previous value stays.
                if (monitorNumber > 0)
                {
                    this.myConnInfo.MonitorSetting = monitorNumber.ToString();
                }
            }
        }

        private void pnlHeader_Paint(object sender, PaintEventArgs e)
        {
            FontAndColorHandler.DrawDialogHeaderBackground(pnlHeader, e.Graphics);
        }

        private void pnlFooter_Paint(object sender, PaintEventArgs e)
        {
            FontAndColorHandler.DrawDialogFooterBackground(pnlFooter, e.Graphics);
        }

        private void edtUser_TextChanged(object sender, EventArgs e)
        {
            // A user made only of white space also keeps OK disabled.
            btnOK.Enabled = !string.IsNullOrWhiteSpace(edtUser.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// btnCancel has no Click handler and closes through its DialogResult alone, so unlike
        /// Escape and the header close icon it does not record the monitor position.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new SHUI.SHUIButton();
            this.btnCancel = new SHUI.SHUIButton();
            this.pnlFooter = new Panel();
            this.lblTitle = new Label();
            this.pnlContent = new Panel();
            this.edtUser = new TextBox();
            this.pnlEdtUserBackground = new Panel();
            this.edtPassword = new TextBox();
            this.pnlEdtPasswordBackground = new Panel();
            this.picAccessCodeInfo = new PictureBox();
            this.lblAccessCodeInfoMsg = new Label();
            this.lblUserLabel = new Label();
            this.lblPassword = new Label();
            this.pnlHeader = new Panel();
            this.btnDlgHelp = new PictureBox();
            this.btnDlgCancel = new PictureBox();
            this.pnlFooter.SuspendLayout();
            this.pnlContent.SuspendLayout();
            ((ISupportInitialize)(this.picAccessCodeInfo)).BeginInit();
            this.pnlHeader.SuspendLayout();
            ((ISupportInitialize)(this.btnDlgHelp)).BeginInit();
            ((ISupportInitialize)(this.btnDlgCancel)).BeginInit();
            this.SuspendLayout();
            //
            // btnOK
            //
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnOK.BackColor = SystemColors.ButtonFace;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.FlatAppearance.BorderColor = Color.FromArgb(110, 123, 159);
            this.btnOK.FlatAppearance.BorderSize = 0;
            this.btnOK.FlatStyle = FlatStyle.Flat;
            this.btnOK.ForeColor = Color.White;
            this.btnOK.Location = new Point(100, 17);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(140, 36);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "<ok>";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.BackColor = SystemColors.ButtonFace;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.FlatAppearance.BorderColor = Color.FromArgb(110, 123, 159);
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.ForeColor = Color.White;
            this.btnCancel.Location = new Point(260, 17);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(140, 36);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "<cancel>";
            this.btnCancel.UseVisualStyleBackColor = false;
            //
            // pnlFooter
            //
            this.pnlFooter.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlFooter.BackColor = SystemColors.ControlDark;
            this.pnlFooter.Controls.Add(this.btnOK);
            this.pnlFooter.Controls.Add(this.btnCancel);
            this.pnlFooter.Location = new Point(1, 250);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new Size(498, 72);
            this.pnlFooter.TabIndex = 10;
            this.pnlFooter.Paint += new PaintEventHandler(this.pnlFooter_Paint);
            //
            // lblTitle
            //
            this.lblTitle.BackColor = Color.Transparent;
            this.lblTitle.CausesValidation = false;
            this.lblTitle.ForeColor = Color.White;
            this.lblTitle.Location = new Point(16, 4);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(421, 50);
            this.lblTitle.TabIndex = 11;
            this.lblTitle.Text = "<title>";
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.lblTitle.MouseDown += new MouseEventHandler(this.lblTitle_MouseDown);
            this.lblTitle.MouseMove += new MouseEventHandler(this.lblTitle_MouseMove);
            this.lblTitle.MouseUp += new MouseEventHandler(this.lblTitle_MouseUp);
            //
            // pnlContent
            //
            this.pnlContent.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlContent.BackColor = SystemColors.AppWorkspace;
            this.pnlContent.Controls.Add(this.edtUser);
            this.pnlContent.Controls.Add(this.pnlEdtUserBackground);
            this.pnlContent.Controls.Add(this.edtPassword);
            this.pnlContent.Controls.Add(this.pnlEdtPasswordBackground);
            this.pnlContent.Controls.Add(this.picAccessCodeInfo);
            this.pnlContent.Controls.Add(this.lblAccessCodeInfoMsg);
            this.pnlContent.Controls.Add(this.lblUserLabel);
            this.pnlContent.Controls.Add(this.lblPassword);
            this.pnlContent.Location = new Point(1, 62);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new Size(498, 188);
            this.pnlContent.TabIndex = 12;
            //
            // edtUser
            //
            this.edtUser.BackColor = Color.Silver;
            this.edtUser.BorderStyle = BorderStyle.None;
            this.edtUser.ForeColor = Color.White;
            this.edtUser.Location = new Point(199, 37);
            this.edtUser.Name = "edtUser";
            this.edtUser.Size = new Size(159, 13);
            this.edtUser.TabIndex = 1;
            this.edtUser.TextChanged += new EventHandler(this.edtUser_TextChanged);
            //
            // pnlEdtUserBackground
            //
            this.pnlEdtUserBackground.BackColor = Color.FromArgb(224, 224, 224);
            this.pnlEdtUserBackground.Location = new Point(197, 39);
            this.pnlEdtUserBackground.Name = "pnlEdtUserBackground";
            this.pnlEdtUserBackground.Size = new Size(163, 22);
            this.pnlEdtUserBackground.TabIndex = 13;
            //
            // edtPassword
            //
            this.edtPassword.BackColor = Color.Silver;
            this.edtPassword.BorderStyle = BorderStyle.None;
            this.edtPassword.ForeColor = Color.White;
            this.edtPassword.Location = new Point(199, 77);
            this.edtPassword.MaxLength = 64;
            this.edtPassword.Name = "edtPassword";
            this.edtPassword.PasswordChar = '*';
            this.edtPassword.Size = new Size(159, 13);
            this.edtPassword.TabIndex = 2;
            this.edtPassword.UseSystemPasswordChar = true;
            //
            // pnlEdtPasswordBackground
            //
            this.pnlEdtPasswordBackground.BackColor = Color.FromArgb(224, 224, 224);
            this.pnlEdtPasswordBackground.Location = new Point(197, 77);
            this.pnlEdtPasswordBackground.Name = "pnlEdtPasswordBackground";
            this.pnlEdtPasswordBackground.Size = new Size(163, 22);
            this.pnlEdtPasswordBackground.TabIndex = 14;
            //
            // picAccessCodeInfo
            //
            this.picAccessCodeInfo.Location = new Point(163, 113);
            this.picAccessCodeInfo.Name = "picAccessCodeInfo";
            this.picAccessCodeInfo.Size = new Size(25, 22);
            this.picAccessCodeInfo.SizeMode = PictureBoxSizeMode.CenterImage;
            this.picAccessCodeInfo.TabIndex = 15;
            this.picAccessCodeInfo.TabStop = false;
            //
            // lblAccessCodeInfoMsg
            //
            this.lblAccessCodeInfoMsg.ForeColor = Color.White;
            this.lblAccessCodeInfoMsg.Location = new Point(194, 113);
            this.lblAccessCodeInfoMsg.Name = "lblAccessCodeInfoMsg";
            this.lblAccessCodeInfoMsg.Size = new Size(293, 58);
            this.lblAccessCodeInfoMsg.TabIndex = 16;
            this.lblAccessCodeInfoMsg.Text = "line1\r\nline2\r\nline3";
            this.lblAccessCodeInfoMsg.UseMnemonic = false;
            //
            // lblUserLabel
            //
            this.lblUserLabel.ForeColor = Color.White;
            this.lblUserLabel.Location = new Point(3, 28);
            this.lblUserLabel.Name = "lblUserLabel";
            this.lblUserLabel.Size = new Size(185, 40);
            this.lblUserLabel.TabIndex = 17;
            this.lblUserLabel.Text = "usr";
            this.lblUserLabel.TextAlign = ContentAlignment.MiddleRight;
            //
            // lblPassword
            //
            this.lblPassword.ForeColor = Color.White;
            this.lblPassword.Location = new Point(3, 67);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new Size(185, 40);
            this.lblPassword.TabIndex = 18;
            this.lblPassword.Text = "pwd";
            this.lblPassword.TextAlign = ContentAlignment.MiddleRight;
            //
            // pnlHeader
            //
            this.pnlHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlHeader.BackColor = SystemColors.ControlDark;
            this.pnlHeader.Controls.Add(this.btnDlgHelp);
            this.pnlHeader.Controls.Add(this.btnDlgCancel);
            this.pnlHeader.Controls.Add(this.lblTitle);
            this.pnlHeader.Location = new Point(1, 1);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new Size(498, 61);
            this.pnlHeader.TabIndex = 19;
            this.pnlHeader.Paint += new PaintEventHandler(this.pnlHeader_Paint);
            //
            // btnDlgHelp
            //
            this.btnDlgHelp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnDlgHelp.BackColor = Color.Transparent;
            this.btnDlgHelp.ForeColor = Color.White;
            this.btnDlgHelp.Location = new Point(424, 17);
            this.btnDlgHelp.Name = "btnDlgHelp";
            this.btnDlgHelp.Size = new Size(26, 26);
            this.btnDlgHelp.SizeMode = PictureBoxSizeMode.Zoom;
            this.btnDlgHelp.TabIndex = 7;
            this.btnDlgHelp.TabStop = false;
            this.btnDlgHelp.Text = "?";
            this.btnDlgHelp.Click += new EventHandler(this.btnDlgHelp_Click);
            //
            // btnDlgCancel
            //
            this.btnDlgCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnDlgCancel.BackColor = Color.Transparent;
            this.btnDlgCancel.ForeColor = Color.White;
            this.btnDlgCancel.Location = new Point(453, 17);
            this.btnDlgCancel.Name = "btnDlgCancel";
            this.btnDlgCancel.Size = new Size(26, 26);
            this.btnDlgCancel.SizeMode = PictureBoxSizeMode.Zoom;
            this.btnDlgCancel.TabIndex = 6;
            this.btnDlgCancel.TabStop = false;
            this.btnDlgCancel.Text = "X";
            this.btnDlgCancel.Click += new EventHandler(this.btnDlgCancel_Click);
            //
            // AuthenticationDialog
            //
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(500, 323);
            this.Controls.Add(this.pnlHeader);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlFooter);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "AuthenticationDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "AuthenticationDialog";
            this.FormClosing += new FormClosingEventHandler(this.AuthenticationDialog_FormClosing);
            this.Shown += new EventHandler(this.AuthenticationDialog_Shown);
            this.pnlFooter.ResumeLayout(false);
            this.pnlContent.ResumeLayout(false);
            this.pnlContent.PerformLayout();
            ((ISupportInitialize)(this.picAccessCodeInfo)).EndInit();
            this.pnlHeader.ResumeLayout(false);
            ((ISupportInitialize)(this.btnDlgHelp)).EndInit();
            ((ISupportInitialize)(this.btnDlgCancel)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
