namespace ixroza.RemoteAccess.ExpertI.Viewer
{
  internal partial class AboutDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    
    private System.Windows.Forms.Label lblMsg;
    private System.Windows.Forms.Panel pnlContent;
    private System.Windows.Forms.Label lblTitle;
    private System.Windows.Forms.Panel pnlHeader;
    private System.Windows.Forms.PictureBox btnDlgCancel;
    private System.Windows.Forms.Panel pnlAboutArea;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.Label lblInstalledVersion;
    private System.Windows.Forms.Label txtInstalledVersion;
    private System.Windows.Forms.Label lblLicenseInfo;
    private System.Windows.Forms.LinkLabel txtLicenseInfo;
    private System.Windows.Forms.Panel pnlTextArea;
    private System.Windows.Forms.LinkLabel lblHealthcareLink;
    
    /// <summary>
    /// Initializes the component. This method is called from
    ///     the constructor to initialize the component.
    /// </summary>
    private void InitializeComponent ()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (AboutDialog));
      this.lblMsg = new System.Windows.Forms.Label ();
      this.pnlContent = new System.Windows.Forms.Panel ();
      this.pnlAboutArea = new System.Windows.Forms.Panel ();
      this.pnlTextArea = new System.Windows.Forms.Panel ();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel ();
      this.lblHealthcareLink = new System.Windows.Forms.LinkLabel ();
      this.lblInstalledVersion = new System.Windows.Forms.Label ();
      this.txtInstalledVersion = new System.Windows.Forms.Label ();
      this.lblLicenseInfo = new System.Windows.Forms.Label ();
      this.txtLicenseInfo = new System.Windows.Forms.LinkLabel ();
      this.lblTitle = new System.Windows.Forms.Label ();
      this.pnlHeader = new System.Windows.Forms.Panel ();
      this.btnDlgCancel = new System.Windows.Forms.PictureBox ();
      this.pnlContent.SuspendLayout ();
      this.pnlAboutArea.SuspendLayout ();
      this.pnlTextArea.SuspendLayout ();
      this.flowLayoutPanel1.SuspendLayout ();
      this.pnlHeader.SuspendLayout ();
      ((System.ComponentModel.ISupportInitialize)(this.btnDlgCancel)).BeginInit ();
      this.SuspendLayout ();
      // 
      // lblMsg
      // 
      this.lblMsg.BackColor = System.Drawing.Color.Transparent;
      this.lblMsg.ForeColor = System.Drawing.Color.Black;
      this.lblMsg.Location = new System.Drawing.Point (3, 0);
      this.lblMsg.Name = "lblMsg";
      this.lblMsg.Size = new System.Drawing.Size (555, 29);
      this.lblMsg.TabIndex = 0;
      this.lblMsg.Text = "<msg1>";
      // 
      // pnlContent
      // 
      this.pnlContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnlContent.BackColor = System.Drawing.SystemColors.Control;
      this.pnlContent.Controls.Add (this.pnlAboutArea);
      this.pnlContent.Location = new System.Drawing.Point (1, 66);
      this.pnlContent.Name = "pnlContent";
      this.pnlContent.Size = new System.Drawing.Size (609, 443);
      this.pnlContent.TabIndex = 21;
      // 
      // pnlAboutArea
      // 
      this.pnlAboutArea.BackColor = System.Drawing.Color.Transparent;
      this.pnlAboutArea.Controls.Add (this.pnlTextArea);
      this.pnlAboutArea.Location = new System.Drawing.Point (11, 15);
      this.pnlAboutArea.Margin = new System.Windows.Forms.Padding (0);
      this.pnlAboutArea.Name = "pnlAboutArea";
      this.pnlAboutArea.Size = new System.Drawing.Size (587, 414);
      this.pnlAboutArea.TabIndex = 0;
      // 
      // pnlTextArea
      // 
      this.pnlTextArea.BackColor = System.Drawing.Color.Transparent;
      this.pnlTextArea.Controls.Add (this.flowLayoutPanel1);
      this.pnlTextArea.Location = new System.Drawing.Point (1, 1);
      this.pnlTextArea.Name = "pnlTextArea";
      this.pnlTextArea.Size = new System.Drawing.Size (561, 412);
      this.pnlTextArea.TabIndex = 0;
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.AutoSize = true;
      this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
      this.flowLayoutPanel1.Controls.Add (this.lblMsg);
      this.flowLayoutPanel1.Controls.Add (this.lblHealthcareLink);
      this.flowLayoutPanel1.Controls.Add (this.lblInstalledVersion);
      this.flowLayoutPanel1.Controls.Add (this.txtInstalledVersion);
      this.flowLayoutPanel1.Controls.Add (this.lblLicenseInfo);
      this.flowLayoutPanel1.Controls.Add (this.txtLicenseInfo);
      this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
      this.flowLayoutPanel1.Location = new System.Drawing.Point (0, 0);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.Size = new System.Drawing.Size (561, 332);
      this.flowLayoutPanel1.TabIndex = 0;
      // 
      // lblHealthcareLink
      // 
      this.lblHealthcareLink.ActiveLinkColor = System.Drawing.Color.White;
      this.lblHealthcareLink.BackColor = System.Drawing.Color.Transparent;
      this.lblHealthcareLink.DisabledLinkColor = System.Drawing.Color.White;
      this.lblHealthcareLink.ForeColor = System.Drawing.Color.Black;
      this.lblHealthcareLink.LinkColor = System.Drawing.Color.Black;
      this.lblHealthcareLink.Location = new System.Drawing.Point (3, 49);
      this.lblHealthcareLink.Margin = new System.Windows.Forms.Padding (3, 20, 3, 0);
      this.lblHealthcareLink.Name = "lblHealthcareLink";
      this.lblHealthcareLink.Size = new System.Drawing.Size (555, 19);
      this.lblHealthcareLink.TabIndex = 7;
      this.lblHealthcareLink.TabStop = true;
      this.lblHealthcareLink.Text = "<lblHealthcareLink>";
      this.lblHealthcareLink.VisitedLinkColor = System.Drawing.Color.White;
      this.lblHealthcareLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler (this.lblHealthcareLink_LinkClicked);
      // 
      // lblInstalledVersion
      // 
      this.lblInstalledVersion.BackColor = System.Drawing.Color.Transparent;
      this.lblInstalledVersion.ForeColor = System.Drawing.Color.Black;
      this.lblInstalledVersion.Location = new System.Drawing.Point (3, 88);
      this.lblInstalledVersion.Margin = new System.Windows.Forms.Padding (3, 20, 3, 0);
      this.lblInstalledVersion.Name = "lblInstalledVersion";
      this.lblInstalledVersion.Size = new System.Drawing.Size (555, 19);
      this.lblInstalledVersion.TabIndex = 1;
      this.lblInstalledVersion.Text = "<lblInstalledVersion>";
      // 
      // txtInstalledVersion
      // 
      this.txtInstalledVersion.BackColor = System.Drawing.Color.Transparent;
      this.txtInstalledVersion.ForeColor = System.Drawing.Color.Black;
      this.txtInstalledVersion.Location = new System.Drawing.Point (33, 107);
      this.txtInstalledVersion.Margin = new System.Windows.Forms.Padding (33, 0, 3, 0);
      this.txtInstalledVersion.Name = "txtInstalledVersion";
      this.txtInstalledVersion.Size = new System.Drawing.Size (525, 29);
      this.txtInstalledVersion.TabIndex = 2;
      this.txtInstalledVersion.Text = "<txtInstalledVersion>";
      // 
      // lblLicenseInfo
      // 
      this.lblLicenseInfo.BackColor = System.Drawing.Color.Transparent;
      this.lblLicenseInfo.ForeColor = System.Drawing.Color.Black;
      this.lblLicenseInfo.Location = new System.Drawing.Point (3, 156);
      this.lblLicenseInfo.Margin = new System.Windows.Forms.Padding (3, 20, 3, 0);
      this.lblLicenseInfo.Name = "lblLicenseInfo";
      this.lblLicenseInfo.Size = new System.Drawing.Size (555, 29);
      this.lblLicenseInfo.TabIndex = 5;
      this.lblLicenseInfo.Text = "<lblLicenseInfo>";
      // 
      // txtLicenseInfo
      // 
      this.txtLicenseInfo.ActiveLinkColor = System.Drawing.Color.White;
      this.txtLicenseInfo.BackColor = System.Drawing.Color.Transparent;
      this.txtLicenseInfo.ForeColor = System.Drawing.Color.Black;
      this.txtLicenseInfo.LinkColor = System.Drawing.Color.Black;
      this.txtLicenseInfo.Location = new System.Drawing.Point (33, 185);
      this.txtLicenseInfo.Margin = new System.Windows.Forms.Padding (33, 0, 3, 0);
      this.txtLicenseInfo.Name = "txtLicenseInfo";
      this.txtLicenseInfo.Size = new System.Drawing.Size (525, 29);
      this.txtLicenseInfo.TabIndex = 6;
      this.txtLicenseInfo.TabStop = true;
      this.txtLicenseInfo.Text = "<txtLicenseInfo>";
      this.txtLicenseInfo.VisitedLinkColor = System.Drawing.Color.White;
      this.txtLicenseInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler (this.txtLicenseInfo_LinkClicked);
      // 
      // lblTitle
      // 
      this.lblTitle.BackColor = System.Drawing.Color.Transparent;
      this.lblTitle.CausesValidation = false;
      this.lblTitle.ForeColor = System.Drawing.Color.White;
      this.lblTitle.Location = new System.Drawing.Point (16, 4);
      this.lblTitle.Name = "lblTitle";
      this.lblTitle.Size = new System.Drawing.Size (582, 54);
      this.lblTitle.TabIndex = 13;
      this.lblTitle.Text = "<title>";
      this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblTitle.MouseDown += new System.Windows.Forms.MouseEventHandler (this.lblTitle_MouseDown);
      this.lblTitle.MouseMove += new System.Windows.Forms.MouseEventHandler (this.lblTitle_MouseMove);
      this.lblTitle.MouseUp += new System.Windows.Forms.MouseEventHandler (this.lblTitle_MouseUp);
      // 
      // pnlHeader
      // 
      this.pnlHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnlHeader.BackColor = System.Drawing.SystemColors.ControlDark;
      this.pnlHeader.Controls.Add (this.btnDlgCancel);
      this.pnlHeader.Controls.Add (this.lblTitle);
      this.pnlHeader.Location = new System.Drawing.Point (1, 1);
      this.pnlHeader.Name = "pnlHeader";
      this.pnlHeader.Size = new System.Drawing.Size (609, 65);
      this.pnlHeader.TabIndex = 20;
      this.pnlHeader.Paint += new System.Windows.Forms.PaintEventHandler (this.pnlHeader_Paint);
      // 
      // btnDlgCancel
      // 
      this.btnDlgCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnDlgCancel.BackColor = System.Drawing.Color.Transparent;
      this.btnDlgCancel.ForeColor = System.Drawing.Color.White;
      this.btnDlgCancel.Image = ((System.Drawing.Image)(resources.GetObject ("btnDlgCancel.Image")));
      this.btnDlgCancel.Location = new System.Drawing.Point (562, 19);
      this.btnDlgCancel.Name = "btnDlgCancel";
      this.btnDlgCancel.Size = new System.Drawing.Size (26, 26);
      this.btnDlgCancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
      this.btnDlgCancel.TabIndex = 19;
      this.btnDlgCancel.TabStop = false;
      this.btnDlgCancel.Text = "X";
      this.btnDlgCancel.Click += new System.EventHandler (this.btnDlgCancel_Click);
      // 
      // AboutDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Black;
      this.ClientSize = new System.Drawing.Size (611, 510);
      this.Controls.Add (this.pnlContent);
      this.Controls.Add (this.pnlHeader);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "AboutDialog";
      this.ShowInTaskbar = false;
      this.Text = "AboutDialog";
      this.pnlContent.ResumeLayout (false);
      this.pnlAboutArea.ResumeLayout (false);
      this.pnlTextArea.ResumeLayout (false);
      this.pnlTextArea.PerformLayout ();
      this.flowLayoutPanel1.ResumeLayout (false);
      this.pnlHeader.ResumeLayout (false);
      ((System.ComponentModel.ISupportInitialize)(this.btnDlgCancel)).EndInit ();
      this.ResumeLayout (false);
    }


  }
}
