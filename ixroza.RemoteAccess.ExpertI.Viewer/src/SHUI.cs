/*
 * Draws custom-styled Windows Forms buttons and clips panes to rounded shapes, switched by a
 * process-wide set of mode flags. SetMode stores the flags in one static field. Every SHUIButton
 * reads that field on each paint, and the corner-rounding helpers read it when they are called. A
 * button paints either a flat rectangle or, in rounded mode, a pill shape from CalculateRoundPath
 * that also becomes its Region. In both modes the fill follows hover and left-press state, and a
 * frame is drawn when the button is focused or default. Brushes, pens and paths are created lazily
 * on first paint, cached, and released by ResetColorsAndPathes.
 */
namespace ixroza.RemoteAccess.ExpertI.Viewer
{
  internal class SHUI
  {
    private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(SHUI));

    /// <summary>
    /// Shared by all buttons and helpers; it starts with no rounding, so buttons paint rectangular
    /// until SetMode enables RoundedButtons.
    /// </summary>
    private static SHUIModes mySHUIMode = SHUIModes.None;


    /// <summary>
    /// Paints itself instead of using the system look; each hover, press or focus change sets a
    /// flag and invalidates, so the next OnPaint picks the matching brush or frame.
    /// </summary>
    internal class SHUIButton : System.Windows.Forms.Button
    {
      private static readonly RVTraceDomain myTraceDomain =
        new RVTraceDomain(typeof(SHUIButton));

      /// <summary>
      /// The press brush only shows while this is also true, so a pressed button with the pointer
      /// moved off it shows the standard brush.
      /// </summary>
      private bool myIsMouseOver;

      private bool myHasFocus;

      private bool myMouseDown;

      /// <summary>
      /// Built from the colour properties by InitColors on first paint; colours changed later only
      /// apply after ResetColorsAndPathes drops these.
      /// </summary>
      private System.Drawing.SolidBrush myMouseOverBrush;

      private System.Drawing.SolidBrush myMouseDownBrush;

      private System.Drawing.SolidBrush myStandardBrush;

      private System.Drawing.Pen mySelectedButtonPen;

      /// <summary>
      /// Computed once from the first paint's clip rectangle and client size, and kept until
      /// ResetColorsAndPathes, so a resized button keeps its old shape until then.
      /// </summary>
      private System.Drawing.Drawing2D.GraphicsPath myDrawingPath;

      private System.Drawing.Drawing2D.GraphicsPath mySelectedPath;

      /// <summary>
      /// Point.Empty marks the location as not yet measured; OnTextChanged resets it to that.
      /// </summary>
      private System.Drawing.Point myTextLocation;

      internal System.Drawing.Color MouseDownColor { get; set; }

      internal System.Drawing.Color MouseOverColor { get; set; }

      internal System.Drawing.Color SelectedFrameColor { get; set; }

      /// <summary>
      /// Inset in pixels between the edge and the focus frame; zero unless set, and 1 in
      /// SHUILightBGButton.
      /// </summary>
      internal int SelectedFrameDistance { get; set; }

      protected override void Dispose(bool disposing)
      {
        using (new RVTrace(myTraceDomain, "Dispose"))
        {
          // Cached GDI objects are released only on explicit disposal, not from a finalizer.
          if (disposing)
          {
            this.ResetColorsAndPathes();
          }

          base.Dispose(disposing);
        }
      }

      protected override void OnPaint(System.Windows.Forms.PaintEventArgs pevent)
      {
        // The mode is read on every paint, so SetMode takes effect at each button's next repaint.
        if (SHUI.IsActive(SHUIModes.RoundedButtons))
        {
          this.PaintRoundButton(pevent);
        }
        else
        {
          this.PaintStandardButton(pevent);
        }
      }

      private void PaintStandardButton(System.Windows.Forms.PaintEventArgs pevent)
      {
        // InitColors builds all brushes and the pen together, so checking one brush is enough.
        if (this.myStandardBrush == null)
        {
          this.InitColors();
        }

        System.Drawing.SolidBrush fillBrush = this.myStandardBrush;
        if (this.myIsMouseOver)
        {
          fillBrush = this.myMouseDown ?
            this.myMouseDownBrush :
            this.myMouseOverBrush;
        }

        pevent.Graphics.FillRectangle(fillBrush, pevent.ClipRectangle);
        // The frame always shows on the default button, and on the focused button except while it
        // is pressed.
        if ((this.myHasFocus && !this.myMouseDown) || this.IsDefault)
        {
          // With an 80x24 clip at the origin and SelectedFrameDistance 1, this gives (1,1,77,21).
          // DrawRectangle covers width+1 pixels, so the frame spans x 1..78, one pixel in from
          // each edge.
          var rect =
            new System.Drawing.Rectangle(
              pevent.ClipRectangle.X + this.SelectedFrameDistance,
              pevent.ClipRectangle.Y + this.SelectedFrameDistance,
              pevent.ClipRectangle.Width - 1 - 2 * this.SelectedFrameDistance,
              pevent.ClipRectangle.Height - 1 - 2 * this.SelectedFrameDistance);
          pevent.Graphics.DrawRectangle(mySelectedButtonPen, rect);
        }

        this.PaintButtonText(pevent);
      }

      private void PaintButtonText(System.Windows.Forms.PaintEventArgs pevent)
      {
        // Measured once per text and centred: for example, 40x14 text in an 80x24 button lands at
        // (20,5), and wider text gets a negative x.
        if (this.myTextLocation == System.Drawing.Point.Empty)
        {
          var size =
            System.Windows.Forms.TextRenderer.MeasureText(
              pevent.Graphics,
              this.Text,
              this.Font,
              new System.Drawing.Size(500, 100));
          this.myTextLocation =
            new System.Drawing.Point(
              (this.Width - size.Width) / 2,
              (this.Height - size.Height) / 2);
        }

        System.Windows.Forms.TextRenderer.DrawText(
          pevent.Graphics,
          this.Text,
          this.Font,
          this.myTextLocation,
          this.ForeColor);
      }

      private void PaintRoundButton(System.Windows.Forms.PaintEventArgs pevent)
      {
        pevent.Graphics.SmoothingMode = 
          System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        // Called for its side effect of building brushes, paths and Region on first use; the
        // cached myDrawingPath is used directly below.
        var path = this.GetRoundPath(pevent.ClipRectangle);

        System.Drawing.SolidBrush fillBrush = this.myStandardBrush;
        if (this.myIsMouseOver)
        {
          fillBrush = this.myMouseDown ?
            this.myMouseDownBrush :
            this.myMouseOverBrush;
        }

        // Region is already the rounded path, so only the pill shape of this fill is visible.
        pevent.Graphics.FillRectangle(fillBrush, pevent.ClipRectangle);
        pevent.Graphics.FillPath(fillBrush, this.myDrawingPath);
        if ((this.myHasFocus && !this.myMouseDown) || this.IsDefault)
        {
          pevent.Graphics.DrawPath(this.mySelectedButtonPen, this.mySelectedPath);
        }

        this.PaintButtonText(pevent);
      }

      private System.Drawing.Drawing2D.GraphicsPath GetRoundPath(
        System.Drawing.RectangleF rect)
      {
        if (this.myDrawingPath == null)
        {
          this.InitColors();

          this.myDrawingPath = SHUI.CalculateRoundPath(rect);

          // The focus outline is inset by 1 plus SelectedFrameDistance on each side; an 80x24
          // client with distance 1 gives (2,2,76,20).
          System.Drawing.Rectangle selectedRect =
            new System.Drawing.Rectangle(
              1 + this.SelectedFrameDistance,
              1 + this.SelectedFrameDistance,
              this.ClientRectangle.Width - 2 - 2 * this.SelectedFrameDistance,
              this.ClientRectangle.Height - 2 - 2 * this.SelectedFrameDistance);
          this.mySelectedPath = 
            SHUI.CalculateRoundPath(selectedRect);
          this.myDrawingPath.CloseFigure();
          // The Region limits the control's visible and clickable area to the rounded shape.
          this.Region = new System.Drawing.Region(this.myDrawingPath);
        }

        return this.myDrawingPath;
      }

      private void InitColors()
      {
        using (new RVTrace(myTraceDomain, "InitColors"))
        {
          this.myStandardBrush = new System.Drawing.SolidBrush(this.BackColor);
          this.myMouseDownBrush = new System.Drawing.SolidBrush(this.MouseDownColor);
          this.myMouseOverBrush = new System.Drawing.SolidBrush(this.MouseOverColor);
          this.mySelectedButtonPen =
            new System.Drawing.Pen(this.SelectedFrameColor);
        }
      }

      /// <summary>
      /// Each object is null-checked, so calling this twice or before any paint does nothing
      /// harmful. The next paint rebuilds everything from the current colours and size, while the
      /// Region set earlier is left in place.
      /// </summary>
      internal void ResetColorsAndPathes()
      {
        using (new RVTrace(myTraceDomain, "ResetColorsAndPathes"))
        {
          if (this.myDrawingPath != null)
          {
            this.myDrawingPath.Dispose();
            this.myDrawingPath = null;
          }

          if (this.mySelectedPath != null)
          {
            this.mySelectedPath.Dispose();
            this.mySelectedPath = null;
          }

          if (this.myStandardBrush != null)
          {
            this.myStandardBrush.Dispose();
            this.myStandardBrush = null;
          }

          if (this.myMouseDownBrush != null)
          {
            this.myMouseDownBrush.Dispose();
            this.myMouseDownBrush = null;
          }

          if (this.myMouseOverBrush != null)
          {
            this.myMouseOverBrush.Dispose();
            this.myMouseOverBrush = null;
          }

          if (this.mySelectedButtonPen != null)
          {
            this.mySelectedButtonPen.Dispose();
            this.mySelectedButtonPen = null;
          }
        }
      }

      /// <summary>
      /// Only the left button changes the pressed state and triggers a repaint.
      /// </summary>
      protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs mevent)
      {
        if (mevent.Button == System.Windows.Forms.MouseButtons.Left)
        {
          this.myMouseDown = true;
        }

        base.OnMouseDown(mevent);
        if (mevent.Button == System.Windows.Forms.MouseButtons.Left)
        {
          this.Invalidate();
        }
      }

      protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs mevent)
      {
        if (mevent.Button == System.Windows.Forms.MouseButtons.Left)
        {
          this.myMouseDown = false;
        }

        base.OnMouseUp(mevent);
        if (mevent.Button == System.Windows.Forms.MouseButtons.Left)
        {
          this.Invalidate();
        }
      }

      protected override void OnGotFocus(System.EventArgs e)
      {
        this.myHasFocus = true;
        base.OnGotFocus(e);
        this.Invalidate();
      }

      protected override void OnLostFocus(System.EventArgs e)
      {
        this.myHasFocus = false;
        base.OnLostFocus(e);
        this.Invalidate();
      }

      protected override void OnMouseEnter(System.EventArgs e)
      {
        this.myIsMouseOver = true;
        base.OnMouseEnter(e);
        this.Invalidate();
      }

      protected override void OnMouseLeave(System.EventArgs e)
      {
        this.myIsMouseOver = false;
        base.OnMouseLeave(e);
        this.Invalidate();
      }

      /// <summary>
      /// IsDefault feeds the frame condition, so a change of default status repaints.
      /// </summary>
      public override void NotifyDefault(bool value)
      {
        base.NotifyDefault(value);
        this.Invalidate();
      }

      protected override void OnTextChanged(System.EventArgs e)
      {
        this.myTextLocation = System.Drawing.Point.Empty;
        base.OnTextChanged(e);
      }
    }

    /// <summary>
    /// Draws its focus frame one pixel further in from the edge.
    /// </summary>
    internal class SHUILightBGButton : SHUIButton
    {
      internal SHUILightBGButton()
      {
        this.SelectedFrameDistance = 1;
      }
    }

    /// <summary>
    /// IsActive is true when any requested bit is set; for example, with mode RoundedButtons,
    /// IsActive(All) is true and IsActive(RoundedPanes) is false.
    /// </summary>
    [System.Flags]
    internal enum SHUIModes { None = 0, RoundedButtons = 1, RoundedPanes = 2, All = RoundedButtons|RoundedPanes }

    /// <summary>
    /// Buttons follow the new mode at their next repaint, but Regions already applied stay.
    /// </summary>
    internal static void SetMode(SHUIModes shuiMode)
    {
      using (new RVTrace(myTraceDomain, "SetMode"))
      {
        mySHUIMode = shuiMode;
      }
    }

    internal static bool IsActive(SHUIModes shuiMode)
    {
      return (mySHUIMode & shuiMode) != 0;
    }

    /// <summary>
    /// Uses the client size at call time, so a later resize keeps the old shape. For a 100x50
    /// client: the top edge runs to x 96, a 10x10 quarter arc at x 89 turns down, then straight
    /// right, bottom and left edges follow.
    /// </summary>
    internal static void RoundElementUpperRight(System.Windows.Forms.Control control)
    {
      if (SHUI.IsActive(SHUIModes.RoundedPanes))
      {
        System.Drawing.Rectangle rect = control.ClientRectangle;
        int rounding = 5;
        int diameter = rounding * 2;
        System.Drawing.Drawing2D.GraphicsPath path =
          new System.Drawing.Drawing2D.GraphicsPath();
        path.AddLine(rect.X, rect.Y, rect.Width - rounding + 1, rect.Y);
        path.AddArc((rect.X + rect.Width) - diameter - 1, rect.Y, diameter, diameter, 270f, 90f);
        path.AddLine(rect.Width, rect.Y + rounding, rect.Width, rect.Height);
        path.AddLine(rect.Width, rect.Height, rect.X, rect.Height);
        path.AddLine(rect.X, rect.Height, rect.X, rect.Y);
        path.CloseFigure();
        control.Region = new System.Drawing.Region(path);
      }
    }

    /// <summary>
    /// Mirror of RoundElementUpperRight for the upper-left corner, with a 180-to-270 degree arc in
    /// the first 10x10 cell.
    /// </summary>
    internal static void RoundElementUpperLeft(System.Windows.Forms.Control control)
    {
      if (SHUI.IsActive(SHUIModes.RoundedPanes))
      {
        System.Drawing.Rectangle rect = control.ClientRectangle;
        int rounding = 5;
        int diameter = rounding * 2;
        System.Drawing.Drawing2D.GraphicsPath path =
          new System.Drawing.Drawing2D.GraphicsPath();
        path.AddArc(rect.X, rect.Y, diameter, diameter, 180f, 90f);
        path.AddLine(rect.X + rounding, rect.Y, rect.Width, rect.Y);
        path.AddLine(rect.Width, rect.Y, rect.Width, rect.Height);
        path.AddLine(rect.Width, rect.Height, rect.X, rect.Height);
        path.AddLine(rect.X, rect.Height, rect.X, rect.Y + rounding);
        path.CloseFigure();
        control.Region = new System.Drawing.Region(path);
      }
    }

    /// <summary>
    /// Ends are half circles whose diameter is the height truncated to int. For (0,0,80,24):
    /// rounding is 12, the top line runs from x 12 to 69, the right arcs sit at x 55, and the right
    /// edge at x 79 runs from y 12 to 13.
    /// </summary>
    internal static System.Drawing.Drawing2D.GraphicsPath
      CalculateRoundPath(System.Drawing.RectangleF rect)
    {
      using (RVTrace trace = new RVTrace(myTraceDomain, "CalculateRoundPath"))
      {
        trace.Info("rect {0}", rect);

        int height = (int)rect.Height;
        int rounding = height / 2;
        System.Drawing.Drawing2D.GraphicsPath path =
          new System.Drawing.Drawing2D.GraphicsPath();
        path.AddArc(rect.X, rect.Y, height, height, 180f, 90f);
        path.AddLine(rect.X + rounding, rect.Y, rect.Width - rounding + 1, rect.Y);
        path.AddArc(rect.X + rect.Width - height - 1, rect.Y, height, height, 270f, 90f);

        path.AddLine(rect.Right - 1, rect.Y + rounding, rect.Right - 1, rect.Bottom - rounding + 1);
        path.AddArc((rect.Right - height) - 1, rect.Bottom - height, height, height, 0f, 90f);

        path.AddLine(rect.Width - rounding + 1, rect.Bottom, rect.X + rounding, rect.Bottom);
        path.AddArc(rect.X, rect.Y + rect.Height - height, height, height, 90f, 90f);
        path.AddLine(rect.X, rect.Bottom - rounding, rect.X, rect.Y + rounding);

        // The caller owns the returned path; SHUIButton disposes its copies in
        // ResetColorsAndPathes.
        path.CloseFigure();

        return path;
      }
    }
  }
}
