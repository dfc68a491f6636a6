namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    public partial class RemoteViewerMainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel pnlClientArea;
        private System.Windows.Forms.Panel pnlViewer;


        /// <summary>
        /// Initializes the component members.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteViewerMainForm));

            this.pnlClientArea = new System.Windows.Forms.Panel();
            this.pnlViewer = new ixroza.RemoteAccess.ExpertI.Viewer.RemoteViewerVncPanel();
            this.pnlClientArea.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlClientArea
            // 
            this.pnlClientArea.BackColor = System.Drawing.Color.Black;
            this.pnlClientArea.Controls.Add(this.pnlViewer);
            this.pnlClientArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlClientArea.Location = new System.Drawing.Point(0, 0);
            this.pnlClientArea.Margin = new System.Windows.Forms.Padding(0);
            this.pnlClientArea.Name = "pnlClientArea";
            this.pnlClientArea.Text = "pnlClientArea";
            this.pnlClientArea.Size = new System.Drawing.Size(824, 511);
            this.pnlClientArea.TabIndex = 1;
            this.pnlClientArea.Resize += new System.EventHandler(this.pnlClientArea_Resize);
            this.pnlClientArea.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnPanelClientAreaMouseMove);
            // 
            // pnlViewer
            // 
            this.pnlViewer.Location = new System.Drawing.Point(0, 0);
            this.pnlViewer.Margin = new System.Windows.Forms.Padding(0);
            this.pnlViewer.Name = "pnlViewer";
            this.pnlViewer.Text = "pnlViewer";
            this.pnlViewer.Size = new System.Drawing.Size(812, 499);
            this.pnlViewer.TabIndex = 2;
            this.pnlViewer.Resize += new System.EventHandler(this.pnlViewer_Resize);
            // 
            // RemoteViewerMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(824, 511);
            this.Controls.Add(this.pnlClientArea);
            this.Name = "RemoteViewerMainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "RemoteAccessViewer";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.LocationChanged += new System.EventHandler(this.MainForm_LocationChanged);
            this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
            this.Move += new System.EventHandler(this.MainForm_Move);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.StyleChanged += new System.EventHandler(this.MainForm_StyleChanged);
            this.pnlClientArea.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
