/*
 * Builds a clickable map of the remote monitors: InitializeDisplay adds one panel for each monitor
 * that is not excluded, placed by dividing its desktop-relative coordinates by the configuration's
 * scale factor, and each panel holds a picture box that starts with a placeholder image. Hovering,
 * or calling ShowMonitorAsSelected(int), moves a single highlight kept in mySelectedMonitor, and
 * HandleSelectMonitor reports that highlighted monitor through MonitorSelected.
 * DesktopCatureDataAvailable swaps each picture for a crop of a captured bitmap. InitializeDisplay
 * must run first, because the other members work on myMonitorList, which starts empty.
 */
namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    internal class MonitorSelectionControl : UserControl
    {
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(MonitorSelectionControl));

        /// <summary>
        /// Holds only monitors that are not excluded, in ascending monitor index, so a list
        /// position can differ from MonitorIndex: with three monitors and monitor 1 excluded,
        /// positions 0 and 1 hold indices 0 and 2.
        /// </summary>
        private List<MonitorDescriptor> myMonitorList = new List<MonitorDescriptor>();
        internal EventHandler<SelectedMonitorEventArgs> MonitorSelected;
        /// <summary>
        /// Read only when InitializeDisplay creates the picture boxes, so changing it afterwards
        /// leaves existing boxes unchanged.
        /// </summary>
        internal PictureBoxSizeMode ImageDisplayMode = PictureBoxSizeMode.Zoom;
        private RemoteMonitorConfiguration myMonitorConfiguration;
        /// <summary>
        /// The highlighted descriptor or null; the hover handlers, the index stepping and
        /// HandleSelectMonitor all share it.
        /// </summary>
        private MonitorDescriptor mySelectedMonitor;
        // remote monitors layout panel settings
        private Color myPanelDefaultColor;
        private Color myPanelSelectedColor;
        private IContainer components;

        /// <summary>
        /// Initializes a new instance of the MonitorSelectionControl class
        /// </summary>
        /// <param name="monitorConfiguration">number and coordinates of remote monitors</param>
        /// <param name="fontAndColorHandler">font and color handler</param>
        internal MonitorSelectionControl(RemoteMonitorConfiguration monitorConfiguration, FontAndColorHandler fontAndColorHandler)
        {
            using (var traceScope = new RVTrace(myTraceDomain, "MonitorSelectionControl"))
            {
                this.InitializeComponent();
                this.myMonitorConfiguration = monitorConfiguration;
                // Panels start out Transparent, but once a highlight is removed its panel takes
                // myPanelDefaultColor rather than going back to transparent.
                fontAndColorHandler.GetMonitorSelectionItemsStyle(out this.myPanelDefaultColor, out this.myPanelSelectedColor);
            }
        }

        /// <summary>
        /// Initializes a form with empty monitors
        /// </summary>
        /// <param name="currentMonitor">currently viewed monitor</param>
        internal void InitializeDisplay(int currentMonitor)
        {
            var trace = new RVTrace(myTraceDomain, "InitializeDisplay");
            using (trace)
            {
                for (int i = 0; i < this.myMonitorConfiguration.NumberOfMonitors; i++)
                {
                    if (this.myMonitorConfiguration.IsMonitorExcluded(i))
                    {
                        trace.Info("skip monitor with index {0} because it is excluded", i);
                        continue;
                    }

                    Point monitorPosition = this.myMonitorConfiguration.MonitorLocations[i];
                    Size monitorSize = this.myMonitorConfiguration.MonitorDimensions[i];

                    // Integer division truncates: a monitor at X=1920 on a desktop starting at
                    // X=0, 1920x1080, with factor 20 gives left 96, top 0, width 96, height 54. A
                    // factor of zero throws DivideByZeroException.
                    Rectangle selectionRange = new Rectangle(
                            (monitorPosition.X - this.myMonitorConfiguration.DesktopLocation.X) / this.myMonitorConfiguration.MonitorSelectionScaleFactor,
                            (monitorPosition.Y - this.myMonitorConfiguration.DesktopLocation.Y) / this.myMonitorConfiguration.MonitorSelectionScaleFactor,
                            monitorSize.Width / this.myMonitorConfiguration.MonitorSelectionScaleFactor,
                            monitorSize.Height / this.myMonitorConfiguration.MonitorSelectionScaleFactor);

                    MonitorDescriptor monDescr = new MonitorDescriptor(selectionRange, i);

                    // The shared Monitor_Setup resource acts as a placeholder; Dispose and
                    // DesktopCatureDataAvailable compare references against it so that it is never
                    // disposed.
                    monDescr.Snapshot = new PictureBox
                    {
                        Name = "PictureBoxM" + (i + 1),
                        Dock = DockStyle.Fill,
                        SizeMode = this.ImageDisplayMode,
                        BackColor = Color.Transparent,
                        Image = Resources.Monitor_Setup,
                    };

                    monDescr.SelectionPanel = new Panel
                    {
                        Name = "PanelM" + (i + 1),
                        AutoSizeMode = AutoSizeMode.GrowAndShrink,
                        Width = selectionRange.Width,
                        Height = selectionRange.Height,
                        Top = selectionRange.Top,
                        Left = selectionRange.Left,
                        Padding = new Padding(10),
                        BackColor = Color.Transparent,
                    };

                    this.myMonitorList.Add(monDescr);

                    monDescr.SelectionPanel.Controls.Add(monDescr.Snapshot);
                    this.Controls.Add(monDescr.SelectionPanel);

                    // Taking the maximum means the minimum size only grows, so it ends up covering
                    // the right and bottom edges of every panel added so far.
                    this.MinimumSize = new Size(
                        Math.Max(monDescr.SelectionPanel.Right + this.Padding.Right, this.MinimumSize.Width),
                        Math.Max(monDescr.SelectionPanel.Bottom + this.Padding.Bottom + this.Padding.Right, this.MinimumSize.Height));

                    // A click raises the event for the current highlight, which the MouseEnter
                    // handler has normally just set to this monitor.
                    monDescr.Snapshot.Click += (sender, e) =>
                    {
                        this.HandleSelectMonitor();
                    };
                    monDescr.Snapshot.MouseEnter += (sender, e) =>
                    {
                        this.ShowMonitorAsSelected(monDescr);
                    };
                    // Leaving a picture clears every highlight, including the initial one for the
                    // currently viewed monitor.
                    monDescr.Snapshot.MouseLeave += (sender, e) =>
                    {
                        this.ShowMonitorAsSelected(null);
                    };

                    // indicate currently viewed host monitor (on first draw)
                    if (i == currentMonitor)
                    {
                        this.ShowMonitorAsSelected(monDescr);
                    }
                }
            }
        }

        /// <summary>
        /// select monitor (background panel) and release selection (background panel) for old selected monitor
        /// </summary>
        /// <param name="monitorDescriptor"><code>null</code> resets the selected monitor</param>
        private void ShowMonitorAsSelected(MonitorDescriptor monitorDescriptor)
        {
            // remove panel background color from current panel
            if (this.mySelectedMonitor != null)
            {
                // The old panel is restored before the new one is coloured, so at most one panel
                // is highlighted even when the same descriptor is selected again.
                this.mySelectedMonitor.SelectionPanel.BackColor = this.myPanelDefaultColor;
                this.mySelectedMonitor = null;
            }

            // set panel background color on new panel
            if (monitorDescriptor != null)
            {
                monitorDescriptor.SelectionPanel.BackColor = this.myPanelSelectedColor;
                this.mySelectedMonitor = monitorDescriptor;
            }
        }

        /// <summary>
        /// Moves the highlight by indexOffset and wraps at either end. With no current highlight,
        /// the first list entry is chosen. The new index is computed from the list position of the
        /// current highlight. Throws if the list is empty.
        /// </summary>
        internal void ShowMonitorAsSelected(int indexOffset)
        {
            // Overshooting jumps to the opposite end instead of taking a modulo: with 3 entries,
            // position 2 plus 1 gives 0, position 0 minus 1 gives 2, and position 1 plus 5 also
            // gives 0. With no highlight the offset is ignored.
            int idx = 0;
            if (this.mySelectedMonitor != null)
            {
                idx = this.myMonitorList.IndexOf(this.mySelectedMonitor) + indexOffset;
                if (idx >= this.myMonitorList.Count)
                    idx = 0;
                if (idx < 0)
                    idx = this.myMonitorList.Count - 1;
            }
            this.ShowMonitorAsSelected(this.myMonitorList[idx]);
        }

        internal void HandleSelectMonitor()
        {
            // Nothing is raised when no monitor is highlighted or nobody has subscribed.
            if (this.mySelectedMonitor != null && MonitorSelected != null)
            {
                this.MonitorSelected(this, new SelectedMonitorEventArgs(this.mySelectedMonitor.MonitorIndex));
            }
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent always creates components, so after construction this branch
            // depends only on disposing.
            if (disposing && (components != null))
            {
                for (int i = 0; i < this.myMonitorList.Count; i++)
                {
                    // Only the captured crops belong to this control; the image is detached before
                    // it is disposed so the picture box never refers to a disposed image.
                    if (this.myMonitorList[i].Snapshot.Image != Resources.Monitor_Setup)
                    {
                        Image img = this.myMonitorList[i].Snapshot.Image;
                        this.myMonitorList[i].Snapshot.Image = null;
                        img.Dispose();
                    }
                }
                this.myMonitorList.Clear();

                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// show bitmap snapshots of the remote monitors
        /// </summary>
        internal void DesktopCatureDataAvailable(Bitmap bitmap, int scaleFactor)
        {
            using (var traceScope = new RVTrace(myTraceDomain, "DesktopCatureDataAvailable"))
            {
                for (int i = 0; i < this.myMonitorList.Count; i++)
                {
                    Image oldImage = this.myMonitorList[i].Snapshot.Image;
                    // Rect is the scaled rectangle computed in InitializeDisplay, so the bitmap is
                    // cropped in the same coordinates as the panel layout. The new image is
                    // assigned before the old one is disposed, and the placeholder is never
                    // disposed.
                    this.myMonitorList[i].Snapshot.Image = bitmap.Clone(this.myMonitorList[i].Rect, bitmap.PixelFormat);
                    if (oldImage != null && oldImage != Resources.Monitor_Setup)
                    {
                        oldImage.Dispose();
                    }
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion Windows Form Designer generated code


        /// <summary>
        /// Pairs the scaled rectangle and the remote monitor index, both fixed at construction,
        /// with the picture box and panel that InitializeDisplay attaches afterwards.
        /// </summary>
        internal class MonitorDescriptor
        {
            internal MonitorDescriptor(Rectangle rect, int index)
            {
                this.Rect = rect;
                this.MonitorIndex = index;
            }

            internal Rectangle Rect { get; private set; }

            internal int MonitorIndex { get; private set; }

            internal PictureBox Snapshot { get; set; }
            internal Panel SelectionPanel { get; set; }
        }
    }

    /// <summary>
    /// Carries the remote monitor index taken from MonitorDescriptor.MonitorIndex, not the position
    /// in myMonitorList.
    /// </summary>
    internal class SelectedMonitorEventArgs : EventArgs
    {
        internal int SelectedMonitor { get; private set; }
        internal SelectedMonitorEventArgs(int selectedMonitor)
        {
            this.SelectedMonitor = selectedMonitor;
        }
    }
}
