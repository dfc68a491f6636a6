/*
 * A borderless Windows Forms dialog that shows the server port stored for a deployment context and
 * lets the user enter a new one. The constructor reads the current port. If none is configured, it
 * switches to an error layout that has only a single acknowledgement button. On OK, the new port
 * goes into the optional configuration object and is then written to the settings store, either
 * directly or through an elevated copy of the running assembly started with "/changedefaultport".
 * On Shown and FormClosing it messages the hosting window through WindowHost, and the reply to the
 * first message decides whether the title label may be used to drag the dialog.
 */
namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// Shows a dialog that allows to change the port that the embedded ixroza RemoteAccessExpert.I Server uses for communication.
    /// </summary>
    [SuppressMessage(RVCodeAnalysisRules.MicrosoftPerformance,
                     RVCodeAnalysisRules.AvoidUncalledPrivateCode,
                     Justification = "It is a windows form class that cannot be static and thus needs a constructor.")]
    internal class ChangeServerPortDialog : Form
    {
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(ChangeServerPortDialog));

        /// <summary>
        /// The two message codes are sent to the hosting window. A reply of 1 to the first one
        /// marks the dialog as embedded, and the second one is sent when the dialog closes.
        /// </summary>
        private const int WM_CANCHILDWINDOWMOVE = 11778;
        private const int WM_REMOVECHILDWINDOW = 11779;
        /// <summary>
        /// The only native error code from the elevated process start that btnOK_Click swallows;
        /// any other Win32Exception is rethrown.
        /// </summary>
        private const int ErrorCancelled = 1223;

        /// <summary>
        /// The grab point inside lblTitle while a left-button drag is active; it is only meaningful
        /// while myIsMouseDown is true.
        /// </summary>
        private Point myLastMouseDownPosition;
        private bool myIsMouseDown;
        private DeploymentContext myContext;
        private IExpertIConfiguration myConfiguration;
        /// <summary>
        /// Set once in ChangeServerPortDialog_Shown; while true, lblTitle_MouseDown never starts a
        /// drag.
        /// </summary>
        private bool myIsEmbbededInHostingWindow;
        private IContainer components;
        private Button btnOK;
        private Button btnCancel;
        private Panel pnlFooter;
        private Label lblTitle;
        private Panel pnlContent;
        private PictureBox picPortInfo;
        private Label lblPortInfoMsg;
        private Label lblMsg;
        private TextBox edtPort;
        private Label lblPort;
        private Panel pnlHeader;
        private PictureBox btnDlgHelp;
        private PictureBox btnDlgCancel;
        private Panel pnlEdtPortBackground;
        /// <summary>
        /// Stays -1 unless the constructor reads a positive port. edtPort_TextChanged compares
        /// against it so that OK stays disabled for an unchanged value.
        /// </summary>
        private int myExistingPortValue = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeServerPortDialog"/> class.
        /// </summary>
        /// <param name="context">The deployment context which defines the port to be read from.</param>
        /// <param name="configuration">The ixroza Expert-i configuration settings.</param>
        /// <param name="fontAndColorHandler">A FontAndColorHandler.</param>
        public ChangeServerPortDialog(DeploymentContext context, IExpertIConfiguration configuration, FontAndColorHandler fontAndColorHandler)
        {
            // Must run before anything else here, because every control field used below is
            // created inside InitializeComponent.
            InitializeComponent();

            myContext = context;
            myConfiguration = configuration;

            fontAndColorHandler.SetCaptionStyle(lblTitle);
            fontAndColorHandler.SetStandardTextStyle(lblMsg, lblPort);
            fontAndColorHandler.SetTextBoxStyle(edtPort, pnlEdtPortBackground);
            fontAndColorHandler.SetButtonStyle(btnOK, btnCancel);
            fontAndColorHandler.SetSmallTextStyle(lblPortInfoMsg);
            fontAndColorHandler.SetWorkAreaStyle(pnlContent);
            fontAndColorHandler.SetDialogStyle(this);

            lblTitle.Text = ixroza.RemoteAccess.ExpertI.Resources.CHANGESERVERPORT_CAPTION;
            lblMsg.Text = ixroza.RemoteAccess.ExpertI.Resources.CHANGESERVERPORT_MESSAGE;
            btnOK.Text = ixroza.RemoteAccess.ExpertI.Resources.CHANGESERVERPORT_BUTTON_OK;
            btnCancel.Text = ixroza.RemoteAccess.ExpertI.Resources.CHANGESERVERPORT_BUTTON_CANCEL;
            lblPort.Text = ixroza.RemoteAccess.ExpertI.Resources.CHANGESERVERPORT_LABEL_PORT;
            lblPortInfoMsg.Text = ixroza.RemoteAccess.ExpertI.Resources.CHANGESERVERPORT_INFOMSG;
            picPortInfo.Image = ixroza.RemoteAccess.ExpertI.Resources.Information.ToBitmap();
            btnDlgCancel.Image = ixroza.RemoteAccess.ExpertI.Resources.Close_Dialog;
            btnDlgHelp.Image = ixroza.RemoteAccess.ExpertI.Resources.Help_Dialog;
            // The help button is only offered when a non-default deployment context was passed in.
            btnDlgHelp.Visible = context != default(DeploymentContext);

            // Vertically centres the borderless text box on its background panel; with the
            // designer sizes, 76 + 22/2 - 13/2 = 81.
            edtPort.Top = pnlEdtPortBackground.Top + (pnlEdtPortBackground.Height / 2) - (edtPort.Height / 2);

            // Get port number to be changed.
            myExistingPortValue = ExpertIProxyFactory.RemoteAccessSettings.GetVncServerPort(myContext);
            // A port of zero or below means no server port is configured for this context, so the
            // dialog switches to the error layout instead of offering an edit.
            if (myExistingPortValue > 0)
            {
                // Assigning Text raises edtPort_TextChanged. Because the value equals
                // myExistingPortValue, OK starts out disabled.
                edtPort.Text = myExistingPortValue.ToString();
            }
            else
            {
                // This error case occurs in case somebody calls the tool on a computer that does not have a ixroza Expert-i Server configured.
                edtPort.Visible = false;
                lblPort.Visible = false;
                btnOK.Visible = false;
                picPortInfo.Visible = false;
                lblPortInfoMsg.Visible = false;
                pnlEdtPortBackground.Visible = false;

                lblMsg.Text = ixroza.RemoteAccess.ExpertI.Resources.CHANGESERVERPORT_WRONGDEPLOYCONTEXTMSG;
                // Doubles the message label so the longer error text fits where the hidden port
                // controls used to be.
                lblMsg.Height = lblMsg.Height * 2;

                // Centres the remaining button in the footer, for example (448 - 95) / 2 = 176.
                // Its DialogResult stays Cancel even though its text is replaced.
                btnCancel.Left = (pnlFooter.Width - btnCancel.Width) / 2;
                btnCancel.Text = ixroza.RemoteAccess.ExpertI.Resources.CHANGESERVERPORT_ERRMSG_BUTTON_OK;
            }
        }

        /// <summary>
        /// Gets or sets the window handle of the window that hosts this dialog window (if this form has been opened as a child window within another application).
        /// </summary>
        internal IntPtr WindowHost { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the elevation (i.e. starting a process with admin rights) is prohibited or not.
        ///
        /// If not prohibited then automatically an elevated process (only if the current windows user does not have admin privileges) will be started that overwrites the registry
        /// entry for the TCP port.
        /// </summary>
        internal bool ProhibitElevation { get; set; }

        /// <summary>
        /// Occurs when the user requests help for this dialog.
        /// </summary>
        public event EventHandler<RemoteAccessDialogHelpEventArgs> RemoteAccessHelpRequested;

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // components is only non-null if the designer added container-owned components; the
            // control fields are disposed through the form's Controls collection by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        [SuppressMessage(RVCodeAnalysisRules.MicrosoftMaintainability,
                         RVCodeAnalysisRules.AvoidExcessiveComplexity,
                         Justification = "It is generated.")]
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Legacy code.")]
        private void InitializeComponent()
        {
            btnOK = new SHUI.SHUIButton();
            btnCancel = new SHUI.SHUIButton();
            pnlFooter = new Panel();
            lblTitle = new Label();
            pnlContent = new Panel();
            edtPort = new TextBox();
            pnlEdtPortBackground = new Panel();
            picPortInfo = new PictureBox();
            lblPortInfoMsg = new Label();
            lblMsg = new Label();
            lblPort = new Label();
            pnlHeader = new Panel();
            btnDlgHelp = new PictureBox();
            btnDlgCancel = new PictureBox();
            pnlFooter.SuspendLayout();
            pnlContent.SuspendLayout();
            ((ISupportInitialize)(picPortInfo)).BeginInit();
            pnlHeader.SuspendLayout();
            ((ISupportInitialize)(btnDlgHelp)).BeginInit();
            ((ISupportInitialize)(btnDlgCancel)).BeginInit();
            SuspendLayout();

            // btnOk
            btnOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            btnOK.BackColor = SystemColors.ButtonFace;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.FlatAppearance.BorderColor = Color.FromArgb(((int)(((byte)(110)))), ((int)(((byte)(123)))), ((int)(((byte)(159)))));
            btnOK.FlatAppearance.BorderSize = 0;
            btnOK.FlatStyle = FlatStyle.Flat;
            btnOK.ForeColor = Color.White;
            btnOK.Location = new Point(119, 21);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(95, 36);
            btnOK.TabIndex = 1;
            btnOK.Text = "<ok>";
            btnOK.UseVisualStyleBackColor = false;
            btnOK.Click += new EventHandler(btnOK_Click);

            // btnCancel
            btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            btnCancel.BackColor = SystemColors.ButtonFace;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.FlatAppearance.BorderColor = Color.FromArgb(((int)(((byte)(110)))), ((int)(((byte)(123)))), ((int)(((byte)(159)))));
            btnCancel.FlatAppearance.BorderSize = 0;
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.ForeColor = Color.White;
            btnCancel.Location = new Point(234, 21);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(95, 36);
            btnCancel.TabIndex = 0;
            btnCancel.Text = "<cancel>";
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += new EventHandler(btnCancel_Click);

            // pnlFooter
            pnlFooter.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            pnlFooter.BackColor = SystemColors.ControlDark;
            pnlFooter.Controls.Add(btnOK);
            pnlFooter.Controls.Add(btnCancel);
            pnlFooter.Location = new Point(1, 255);
            pnlFooter.Name = "pnlFooter";
            pnlFooter.Size = new Size(448, 81);
            pnlFooter.TabIndex = 14;
            pnlFooter.Paint += new PaintEventHandler(pnlFooter_Paint);

            // lblTitle
            lblTitle.BackColor = Color.Transparent;
            lblTitle.CausesValidation = false;
            lblTitle.ForeColor = Color.White;
            lblTitle.Location = new Point(16, 4);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(421, 54);
            lblTitle.TabIndex = 13;
            lblTitle.Text = "<title>";
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            lblTitle.MouseDown += new MouseEventHandler(lblTitle_MouseDown);
            lblTitle.MouseMove += new MouseEventHandler(lblTitle_MouseMove);
            lblTitle.MouseUp += new MouseEventHandler(lblTitle_MouseUp);

            // pnlContent
            pnlContent.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            pnlContent.BackColor = SystemColors.AppWorkspace;
            pnlContent.Controls.Add(edtPort);
            pnlContent.Controls.Add(pnlEdtPortBackground);
            pnlContent.Controls.Add(picPortInfo);
            pnlContent.Controls.Add(lblPortInfoMsg);
            pnlContent.Controls.Add(lblMsg);
            pnlContent.Controls.Add(lblPort);
            pnlContent.Location = new Point(1, 66);
            pnlContent.Name = "pnlContent";
            pnlContent.Size = new Size(448, 189);
            pnlContent.TabIndex = 15;

            // edtPort
            edtPort.BackColor = Color.Silver;
            edtPort.BorderStyle = BorderStyle.None;
            edtPort.ForeColor = Color.White;
            edtPort.Location = new Point(146, 78);
            edtPort.MaxLength = 10;
            edtPort.Name = "edtPort";
            edtPort.Size = new Size(159, 13);
            edtPort.TabIndex = 1;
            edtPort.TextChanged += new EventHandler(edtPort_TextChanged);

            // pnlEdtPortBackground
            pnlEdtPortBackground.BackColor = Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            pnlEdtPortBackground.Location = new Point(144, 76);
            pnlEdtPortBackground.Name = "pnlEdtPortBackground";
            pnlEdtPortBackground.Size = new Size(163, 22);
            pnlEdtPortBackground.TabIndex = 6;

            // picPortInfo
            picPortInfo.Location = new Point(113, 113);
            picPortInfo.Name = "picPortInfo";
            picPortInfo.Size = new Size(25, 22);
            picPortInfo.SizeMode = PictureBoxSizeMode.CenterImage;
            picPortInfo.TabIndex = 5;
            picPortInfo.TabStop = false;

            // lblPortInfoMsg
            lblPortInfoMsg.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblPortInfoMsg.ForeColor = Color.White;
            lblPortInfoMsg.Location = new Point(144, 113);
            lblPortInfoMsg.Name = "lblPortInfoMsg";
            lblPortInfoMsg.Size = new Size(293, 58);
            lblPortInfoMsg.TabIndex = 4;
            lblPortInfoMsg.Text = "line1\r\nline2\r\nline3";

            // lblMsg
            lblMsg.ForeColor = Color.White;
            lblMsg.Location = new Point(11, 18);
            lblMsg.Name = "lblMsg";
            lblMsg.Size = new Size(426, 57);
            lblMsg.TabIndex = 3;
            lblMsg.Text = "<msg>";
            lblMsg.TextAlign = ContentAlignment.TopCenter;

            // lblPort
            lblPort.ForeColor = Color.White;
            lblPort.Location = new Point(3, 67);
            lblPort.Name = "lblPort";
            lblPort.Size = new Size(135, 40);
            lblPort.TabIndex = 0;
            lblPort.Text = "port";
            lblPort.TextAlign = ContentAlignment.MiddleRight;

            // pnlHeader
            pnlHeader.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            pnlHeader.BackColor = SystemColors.ControlDark;
            pnlHeader.Controls.Add(btnDlgHelp);
            pnlHeader.Controls.Add(btnDlgCancel);
            pnlHeader.Controls.Add(lblTitle);
            pnlHeader.Location = new Point(1, 1);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Size = new Size(448, 65);
            pnlHeader.TabIndex = 16;
            pnlHeader.Paint += new PaintEventHandler(pnlHeader_Paint);

            // btnDlgHelp
            btnDlgHelp.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            btnDlgHelp.BackColor = Color.Transparent;
            btnDlgHelp.ForeColor = Color.White;
            btnDlgHelp.Location = new Point(374, 19);
            btnDlgHelp.Name = "btnDlgHelp";
            btnDlgHelp.Size = new Size(26, 26);
            btnDlgHelp.SizeMode = PictureBoxSizeMode.Zoom;
            btnDlgHelp.TabIndex = 15;
            btnDlgHelp.TabStop = false;
            btnDlgHelp.Text = "?";
            btnDlgHelp.Click += new EventHandler(btnDlgHelp_Click);

            // btnDlgCancel
            btnDlgCancel.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            btnDlgCancel.BackColor = Color.Transparent;
            btnDlgCancel.ForeColor = Color.White;
            btnDlgCancel.Location = new Point(403, 19);
            btnDlgCancel.Name = "btnDlgCancel";
            btnDlgCancel.Size = new Size(26, 26);
            btnDlgCancel.SizeMode = PictureBoxSizeMode.Zoom;
            btnDlgCancel.TabIndex = 14;
            btnDlgCancel.TabStop = false;
            btnDlgCancel.Text = "X";
            btnDlgCancel.Click += new EventHandler(btnDlgCancel_Click);

            // ChangeServerPortDialog
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Black;
            CancelButton = btnCancel;
            ClientSize = new Size(450, 337);
            Controls.Add(pnlFooter);
            Controls.Add(pnlContent);
            Controls.Add(pnlHeader);
            FormBorderStyle = FormBorderStyle.None;
            Name = "ChangeServerPortDialog";
            ShowInTaskbar = false;
            Text = "ChangeServerPortDialog";
            FormClosing += new FormClosingEventHandler(ChangeServerPortDialog_FormClosing);
            Shown += new EventHandler(ChangeServerPortDialog_Shown);
            pnlFooter.ResumeLayout(false);
            pnlContent.ResumeLayout(false);
            pnlContent.PerformLayout();
            ((ISupportInitialize)(picPortInfo)).EndInit();
            pnlHeader.ResumeLayout(false);
            ((ISupportInitialize)(btnDlgHelp)).EndInit();
            ((ISupportInitialize)(btnDlgCancel)).EndInit();
            ResumeLayout(false);
        }

        private void ChangeServerPortDialog_Shown(object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, nameof(ChangeServerPortDialog_Shown)))
            {
                // The host's reply decides movability: exactly 1 means embedded, and any other
                // value leaves the dialog draggable.
                int result = RemoteViewerMainForm.SendMessageToWindowHost(WindowHost, WM_CANCHILDWINDOWMOVE, Handle);

                // If we are embedded in a host window then we cannot
                // be moved.
                myIsEmbbededInHostingWindow = result == 1;
            }
        }

        private void ChangeServerPortDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            using (new RVTrace(myTraceDomain, nameof(ChangeServerPortDialog_FormClosing)))
            {
                // Tells the host window to drop this dialog as a child before the form goes away.
                RemoteViewerMainForm.SendMessageToWindowHost(WindowHost, WM_REMOVECHILDWINDOW, IntPtr.Zero);
            }
        }

        private void lblTitle_MouseDown(object sender, MouseEventArgs e)
        {
            // Dragging only starts for the left button and only when the dialog is not embedded in
            // a host window.
            if (!myIsEmbbededInHostingWindow && (e.Button == MouseButtons.Left))
            {
                myIsMouseDown = true;
                myLastMouseDownPosition = e.Location;
            }
        }

        private void lblTitle_MouseUp(object sender, MouseEventArgs e)
        {
            // Must be done because otherwise the Mouse Up events from any
            // button on the dialog (OK or Cancel button) would also call
            // this method.
            if (e.Button == MouseButtons.Left)
            {
                myIsMouseDown = false;
            }
        }

        private void lblTitle_MouseMove(object sender, MouseEventArgs e)
        {
            if (myIsMouseDown && (e.Button == MouseButtons.Left))
            {
                // The offsets are measured in lblTitle client coordinates relative to the original
                // grab point.
                int diffX = e.Location.X - myLastMouseDownPosition.X;
                int diffY = e.Location.Y - myLastMouseDownPosition.Y;

                // Move the dialog if necessary.
                if (diffX != 0)
                {
                    Left += diffX;
                }

                if (diffY != 0)
                {
                    Top += diffY;
                }

                // Moving the form also moves the label under the cursor, so the stored point is
                // set back to e.Location minus the offset, which is the original grab point. For
                // example, grabbing at (10,10) and moving to (15,12) moves the form by (5,2) and
                // keeps (10,10) as the reference.
                myLastMouseDownPosition = e.Location;
                myLastMouseDownPosition.Offset(-diffX, -diffY);
            }
        }

        private void edtPort_TextChanged(object sender, EventArgs e)
        {
            int tmp = -1;
            // OK is enabled only for an invariant-culture integer from 1 to 65535 that differs
            // from the current port. With an existing port of 5900, "8080" enables it, while
            // "5900", "0", "70000" or "abc" disable it.
            btnOK.Enabled = !string.IsNullOrWhiteSpace(edtPort.Text.Trim())
                            && int.TryParse(edtPort.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out tmp)
                            && tmp > 0
                            && tmp <= 65535
                            && tmp != myExistingPortValue;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            using (RVTrace trace = new RVTrace(myTraceDomain, nameof(btnOK_Click)))
            {
                int newPortValue = -1;
                // If parsing fails, nothing is saved and the dialog stays open. Normally this
                // cannot happen, because edtPort_TextChanged keeps OK disabled for such text.
                if (int.TryParse(edtPort.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out newPortValue))
                {
                    // The new port is completely independent from the port written into the registry.
                    if (myConfiguration != null)
                    {
                        // The configuration value is written and saved first, independently of
                        // whether the settings-store write below succeeds or is declined.
                        myConfiguration.ConnectionPort = newPortValue;
                        myConfiguration.Save();
                    }

                    // Change port in the registry (we might need elevation for this process).
                    if (!ProhibitElevation && !WindowsApi.IsAdmin())
                    {
                        // Without admin rights, and with elevation allowed, the settings write is
                        // delegated to a new elevated process instead of SetVncServerPort.
                        trace.Info("user has no Admin rights, need to elevate for setting new port value {0}", new object[] { newPortValue });

                        // Start an elevated instance of this program that writes the new port value.
                        ProcessStartInfo startInfo = new ProcessStartInfo(System.Reflection.Assembly.GetExecutingAssembly().CodeBase, "/changedefaultport " + newPortValue);
                        // The "runas" verb makes the shell request elevation for the started
                        // assembly.
                        startInfo.Verb = "runas";

                        Process proc1 = null;
                        try
                        {
                            proc1 = Process.Start(startInfo);
                            // Waits at most 5000 ms. The exit state is not checked, and the dialog
                            // closes with OK whether or not the child has finished.
                            proc1.WaitForExit(5000);
                        }
                        catch (Win32Exception wex)
                        {
                            // Logs every failure to start the process. Only ErrorCancelled, the
                            // user declining elevation, is swallowed, and in that case the
                            // settings-store port stays unchanged.
                            trace.Error(wex);

                            // Occurs if the user has disallowed elevation of permissions. In this case the port value in the
                            // registry is not overwritten.
                            if (wex.NativeErrorCode != ErrorCancelled)
                            {
                                throw;
                            }
                        }
                        finally
                        {
                            if (proc1 != null)
                            {
                                proc1.Dispose();
                            }
                        }
                    }
                    else
                    {
                        // The direct write path, used when the user is already an admin or when
                        // elevation is prohibited.
                        ExpertIProxyFactory.RemoteAccessSettings.SetVncServerPort(myContext, newPortValue);
                    }

                    // Set even when elevation was declined, so OK only means the configuration
                    // object was updated.
                    DialogResult = DialogResult.OK;

                    // Close the window (which is modal) and return from DoModal
                    Close();
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Also raised for Escape, since the designer makes btnCancel the form's CancelButton.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnDlgCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            // The header's close image behaves exactly like the Cancel button.
            Close();
        }

        private void btnDlgHelp_Click(object sender, EventArgs e)
        {
            // The event is raised only when a handler is attached. Guid.Parse throws if the help
            // ID constant is not a valid GUID.
            if (RemoteAccessHelpRequested != null)
            {
                RemoteAccessHelpRequested(this, new RemoteAccessDialogHelpEventArgs(Guid.Parse(RemoteAccessConstants.ConnectHelpID)));
            }
        }

        private void pnlHeader_Paint(object sender, PaintEventArgs e)
        {
            // Painting of the header and footer backgrounds is delegated to the shared
            // FontAndColorHandler helpers, so both panels match the other dialogs that use them.
            FontAndColorHandler.DrawDialogHeaderBackground(pnlHeader, e.Graphics);
        }

        private void pnlFooter_Paint(object sender, PaintEventArgs e)
        {
            FontAndColorHandler.DrawDialogFooterBackground(pnlFooter, e.Graphics);
        }

        #endregion
    }
}
