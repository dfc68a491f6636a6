using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using ixroza.RemoteAccess.ExpertI.Internal.Connect;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
  /// <summary>
  /// Dialog for displaying the installed version, an optional link and the license information.
  /// </summary>
  internal partial class AboutDialog : Form
  {
    #region Private fields

    /// <summary>
    /// Trace domain object issued in all trace instances for AboutDialog type.
    /// </summary>
    private static readonly RVTraceDomain myTraceDomain =
      new RVTraceDomain (typeof (AboutDialog));
    /// <summary>ScrollBar implementation for Windows.Form</summary>
    private ixroza.RemoteAccess.ExpertI.Internal.Connect.VScrollBar myScrollbar;

    /// <summary>Last Position of the mouse left button down</summary>
    private Point myLastMouseDownPosition;

    /// <summary>Internal management informtion that mouse is down</summary>
    private Boolean myIsMouseDown = false;

    private readonly String myReadmeOSSFilename;
    private readonly String myHealthcareLink;
    #endregion Private fields

    #region Constructors and Destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="AboutDialog"/> class. Creates
    ///     an instance of the <see cref="AboutDialog" /> class.
    /// </summary>
    /// <param name="installedVersion">the installed version to display.</param>
    /// <param name="readmeOSSFilename">the file name of the license information.</param>
    /// <param name="healthcareLink">the link to open from the dialog.</param>
    /// <param name="fontAndColorHandler">the FontAndColorHandler handling
    ///   styling issues.</param>
    public AboutDialog(String                installedVersion,
                       String                readmeOSSFilename,
                       String                healthcareLink,
                       FontAndColorHandler   fontAndColorHandler)
    {
      using (var traceScope = new RVTrace (myTraceDomain, "AboutDialog"))
      {
        InitializeComponent ();
        myHealthcareLink = healthcareLink;

        // set style ...
        fontAndColorHandler.SetCaptionStyle (this.lblTitle);

        // Styles are applied before the texts are set, because SetItemText measures with the
        // control's current font.
        fontAndColorHandler.SetWorkAreaStyle (new Control[]
                                       { this.pnlContent});

        // ... and text content
        this.lblTitle.Text = Resources.ABOUT_TITLE;
        
        fontAndColorHandler.SetSmallTextStyle (new Control[]
                                        { this.lblMsg
                                        , this.lblHealthcareLink
                                        , this.lblInstalledVersion
                                        , this.lblLicenseInfo
                                        , this.txtInstalledVersion
                                        , this.txtLicenseInfo
                                        });

        fontAndColorHandler.SetDialogStyle (this);

        SetItemText (this.lblMsg,              Resources.ABOUT_MAINMSG);
        SetItemText (this.lblHealthcareLink,   Resources.ABOUT_LBL_HEALTHCARE_LINK);
        SetItemText (this.lblInstalledVersion, Resources.ABOUT_LBL_INSTALLEDVERSION);
        SetItemText (this.lblLicenseInfo,      Resources.ABOUT_LBL_LICENSEINFO);
        
        // A null, empty or whitespace version shows the not-defined resource text instead.
        SetItemText (this.txtInstalledVersion, String.IsNullOrWhiteSpace (installedVersion) ? Resources.ABOUT_NOTDEFINED : installedVersion);
        SetItemText (this.txtLicenseInfo,      Resources.ABOUT_LINK_LICENSEINFO);

        // The web link is hidden when no link is given; its click handler then never runs.
        lblHealthcareLink.Visible = !String.IsNullOrWhiteSpace (healthcareLink);

        myScrollbar = new ixroza.RemoteAccess.ExpertI.Internal.Connect.VScrollBar
        {
          Name = "scrollbarAboutArea",
          Top = this.pnlTextArea.Top,
          Height = this.pnlAboutArea.Height - 2 * this.pnlTextArea.Top,
          BackColor = this.pnlContent.BackColor,
          Parent = this.pnlAboutArea
        };
        // The scrollbar sits 1 px inside the right edge of the about area; the text area and flow
        // panel are then narrowed so they end where the scrollbar starts.
        myScrollbar.Left = this.pnlAboutArea.Width - myScrollbar.Width - 1;

        // The flow panel width must match the text area so wrapped labels measure against the
        // visible width.
        this.pnlTextArea.Width = myScrollbar.Left - this.pnlTextArea.Left;
        this.flowLayoutPanel1.Width = this.pnlTextArea.Width;
        
        // Scrollbar range and page are counted in text lines. Example: a 332 px content height and
        // a 414 px area with a 16 px font give 20 lines and a 25-line page.
        myScrollbar.SetValues (this.flowLayoutPanel1.Height / lblMsg.Font.Height,
                               this.pnlAboutArea.Height / lblMsg.Font.Height);
        myScrollbar.ValueChanged += (sender, ev) =>
          {
            // One scrollbar step scrolls by one line of lblMsg font height; the result is clamped
            // between 0 and the negative overflow, so the content never moves below its start or
            // past its last line.
            int top = -(myScrollbar.Value * lblMsg.Font.Height);
            top = Math.Min (top, 0);
            top = Math.Max (top, -(flowLayoutPanel1.Height - this.pnlTextArea.Height));
            flowLayoutPanel1.Top = top;
          };

        // The scrollbar is shown only when the content is taller than the visible text area.
        myScrollbar.Visible = (this.flowLayoutPanel1.Height > this.pnlTextArea.Height);

        // Without a readme file name the licence row is hidden and the constructor returns early,
        // so myReadmeOSSFilename stays null.
        if (String.IsNullOrWhiteSpace (readmeOSSFilename))
        {
          lblLicenseInfo.Visible = false;
          txtLicenseInfo.Visible = false;
          return;
        }

        // Environment references in the setting are resolved first; a relative result is taken
        // against the application base directory, not the current directory.
        myReadmeOSSFilename = RemoteAccessSettings.TranslateEnvironments (readmeOSSFilename);
          
        if (!Path.IsPathRooted (myReadmeOSSFilename))
          myReadmeOSSFilename = Path.Combine (AppDomain.CurrentDomain.BaseDirectory, myReadmeOSSFilename);
          
        // A readme that does not exist hides the licence row, so the link is only clickable for an
        // existing file.
        if (!File.Exists (myReadmeOSSFilename))
        {
          lblLicenseInfo.Visible = false;
          txtLicenseInfo.Visible = false;
        }
      }
    }

    /// <summary>
    /// Sets the item text.
    /// </summary>
    /// <param name="labelControl">the target label control.</param>
    /// <param name="text">The text.</param>
    private void SetItemText (Label labelControl, String text)
    {
      using (var traceScope = new RVTrace (myTraceDomain, "SetItemText"))
      {
        labelControl.Text = text;

        using (var g = labelControl.CreateGraphics ())
        {
          // Only the width constrains the measurement; the height of 10 is a minimum, and
          // WordBreak lets the text grow into as many lines as it needs.
          var size = TextRenderer.MeasureText (
                        text, labelControl.Font,
                        new Size (labelControl.Width, 10), 
                        TextFormatFlags.WordBreak
                      | TextFormatFlags.PreserveGraphicsTranslateTransform // otherwise TextRenderer ignores the current graphics translation when measuring
                        );
          // The label gets exactly the height of its wrapped text, so the flow panel stacks the
          // rows without gaps or clipping.
          labelControl.Height = size.Height;
          traceScope.Info ("Size for item {0} calculated to {1}x{2}",
                           labelControl.Name, size.Width, size.Height);
        }
      }
    }

    /// <summary>
    ///   Clicked on label <see cref="lblTitle" />.
    /// </summary>
    /// <param name="sender">label <see cref="lblTitle" /> raising this event.</param>
    /// <param name="e">Mouse event arguments as supplied for the event.</param>
    internal void lblTitle_MouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button == System.Windows.Forms.MouseButtons.Left)
      {
        myIsMouseDown = true;
        myLastMouseDownPosition = e.Location;
      }
    }

    /// <summary>
    /// 	Moved on <see cref="lblTitle" />.
    /// </summary>
    /// <param name="sender">label <see cref="lblTitle" /> raising this event.</param>
    /// <param name="e">Mouse event arguments as supplied for the event.</param>
    internal void lblTitle_MouseMove(object sender, MouseEventArgs e)
    {
      // Dragging only happens while the left button went down on the title; a move without that
      // prior press is ignored.
      if (myIsMouseDown == true)
      {
        if (e.Button == System.Windows.Forms.MouseButtons.Left)
        {
          int x = e.Location.X - myLastMouseDownPosition.X;
          int y = e.Location.Y - myLastMouseDownPosition.Y;
          if (x != 0)
          {
            this.Left += x;
          }
          if (y != 0)
          {
            this.Top += y;
          }
          myLastMouseDownPosition = e.Location;
          // After Left/Top change, the label moves with the form, so the next MouseMove reports a
          // location shifted by the same delta; offsetting the anchor by (-x,-y) keeps it at the
          // original grab point in label coordinates. Example: grab at (10,5), move to (14,5):
          // form moves 4 right, anchor becomes (10,5) again.
          myLastMouseDownPosition.Offset(-x,-y);
        }
      }
    }

    /// <summary>
    /// 	Mouse button up on <see cref="lblTitle" />.
    /// </summary>
    /// <param name="sender">label <see cref="lblTitle" /> raising this event.</param>
    /// <param name="e">Mouse event arguments as supplied for the event.</param>
    internal void lblTitle_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button == System.Windows.Forms.MouseButtons.Left)
      {
        myIsMouseDown = false;
      }
    }

    /// <summary>
    /// Handles the Click event of the btnDlgCancel control. Closes this dialogue.
    /// </summary>
    /// <param name="sender">Image control that is clicked.</param>
    /// <param name="e">Event Arguments</param>
    private void btnDlgCancel_Click (object sender, EventArgs e)
    {
      using (var traceScope = new RVTrace (myTraceDomain, "btnDlgCancel_Click"))
      {
        this.Close ();
      }
    }

    /// <summary>
    /// 	Mouse click on <see cref="txtLicenseInfo" /> to open contained file.
    /// </summary>
    /// <param name="sender">label <see cref="txtLicenseInfo" /> raising this event.</param>
    /// <param name="e">Link click event arguments as supplied for the event.</param>
    private void txtLicenseInfo_LinkClicked (object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Opens the readme in the application associated with its file type.
      Process.Start (myReadmeOSSFilename);
    }
    
    private void lblHealthcareLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Opens the link in the default application for it.
      Process.Start (myHealthcareLink);
    }
    
    private void pnlHeader_Paint (object sender, PaintEventArgs e)
    {
      FontAndColorHandler.DrawDialogHeaderBackground (pnlHeader, e.Graphics);
    }
    #endregion Constructors and Destructor

    #region Private methods

    /// <summary>
    /// Releases unmanaged and, optionally, managed resources
    /// </summary>
    /// <param name="disposing"><see langword="true"/> to release both
    ///     managed and unmanaged resources; <see langword="false"/> to
    ///     release only unmanaged resources.</param>
    protected override void Dispose (bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose ();
      }
      base.Dispose (disposing);
    }
    #endregion Private methods
  }
}
