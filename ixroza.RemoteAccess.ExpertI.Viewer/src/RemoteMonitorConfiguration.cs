namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// This class holds number, location, dimensions of remote monitors.
    /// It provides some functionality to ease up the synchronization with the local monitors.
    /// </summary>
    internal class RemoteMonitorConfiguration
    {
        /// <summary>
        /// This default is also the fallback when no configuration entry matches.
        /// </summary>
        internal const int DEFAULT_MONITORSELECTION_SCALEFACTOR = 20;

        /// <summary>
        /// trace domain for monitor configuration information
        /// </summary>
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(RemoteMonitorConfiguration));

        /// <summary>
        /// local monitor configuration
        /// </summary>
        private static readonly List<Screen> myLocalScreens = Screen.AllScreens.ToList();

        internal int NumberOfMonitors { get; set; }

        internal Point DesktopLocation { get; set; }

        internal Size DesktopDimension { get; set; }

        /// <summary>
        /// start coordinate of each remote monitor in the "virtual desktop bounds"
        /// </summary>
        internal Point[] MonitorLocations { get; set; }

        /// <summary>
        /// dimensions of each remote monitor
        /// </summary>
        internal Size[] MonitorDimensions { get; set; }

        /// <summary>
        /// IsActive is only stored here; nothing in this class reads it.
        /// </summary>
        internal bool IsActive { get; set; }

        /// <summary>
        /// bit mask set for each monitor that should be excluded
        /// </summary>
        internal int ExcludedMonitorsMask { get; set; }

        /// <summary>
        /// size factor for showing remote monitor snapshots in the configuration view
        /// </summary>
        internal int MonitorSelectionScaleFactor { get; set; }

        /// <summary>
        /// minimum number of monitors controlled by the Remote Monitor Selection GUI
        /// </summary>
        internal int MonitorSelectionMinMonitors { get; set; }

        /// <summary>
        /// creates description of monitor configuration
        /// </summary>
        /// <param name="numOfMonitors">number of remote monitors</param>
        internal RemoteMonitorConfiguration(int numOfMonitors)
        {
            using (var traceScope = new RVTrace(myTraceDomain, "RemoteMonitorConfiguration"))
            {
                this.NumberOfMonitors = numOfMonitors;
                this.MonitorLocations = new Point[numOfMonitors];
                this.MonitorDimensions = new Size[numOfMonitors];
                this.MonitorSelectionScaleFactor = DEFAULT_MONITORSELECTION_SCALEFACTOR;
                this.MonitorSelectionMinMonitors = 1;
            }
        }

        /// <summary>
        /// get the largest monitor which left coordinate is left-most from the remote monitor configuration
        /// </summary>
        internal Rectangle GetMostLeftMonitor()
        {
            using (var traceScope = new RVTrace(myTraceDomain, "GetMostLeftMonitor"))
            {
                Rectangle mostLeftScreen = Rectangle.Empty;

                // find most left remote monitor coordinate
                if (this.NumberOfMonitors > 0)
                {
                    // asume that the "most left" screen is "not on the left-side" of the initial screen (empty)
                    mostLeftScreen.X = 99999;

                    for (int i = 0; i < this.NumberOfMonitors; i++)
                    {
                        if (this.MonitorLocations[i].X < mostLeftScreen.X)
                        {
                            mostLeftScreen = this.Bounds(i);
                        }
                    }
                }

                // With no monitors, the result is Rectangle.Empty.
                traceScope.Info("left most remote screen {0}", mostLeftScreen);
                return mostLeftScreen;
            }
        }

        /// <summary>
        /// get the largest monitor which left coordinate is left-most from the local monitor configuration
        /// </summary>
        internal Rectangle GetMostLeftLocalMonitor()
        {
            using (var traceScope = new RVTrace(myTraceDomain, "GetMostLeftLocalMonitor"))
            {
                // The 99999 sentinel is returned unchanged only if no local screen has a smaller
                // Left value.
                Rectangle mostLeftScreen = new Rectangle(99999, 0, 100, 100);

                for (int i = 0; i < myLocalScreens.Count; i++)
                {
                    Rectangle screenRect = myLocalScreens[i].Bounds;
                    if (screenRect.Left < mostLeftScreen.Left)
                    {
                        mostLeftScreen = myLocalScreens[i].Bounds;
                    }
                }

                traceScope.Info("left most local screen {0}", mostLeftScreen);
                return mostLeftScreen;
            }
        }

        /// <summary>
        /// get the largest monitor which top coordinate is upper-most from the remote monitor configuration
        /// </summary>
        internal Rectangle GetUpperMostMonitor()
        {
            using (var traceScope = new RVTrace(myTraceDomain, "GetUpperMostMonitor"))
            {
                Rectangle upperMostMonitor = Rectangle.Empty;

                // find upper most remote monitor coordinate
                if (this.NumberOfMonitors > 0)
                {
                    // asume that the "upper most" screen is "not on the upper-side" of the initial screen (empty)
                    upperMostMonitor.Y = 99999;

                    for (int i = 0; i < this.NumberOfMonitors; i++)
                    {
                        if (this.MonitorLocations[i].Y < upperMostMonitor.Y)
                        {
                            upperMostMonitor = this.Bounds(i);
                        }
                    }
                }

                traceScope.Info("upper most remote screen {0}", upperMostMonitor);
                return upperMostMonitor;
            }
        }

        /// <summary>
        /// get the largest monitor which top coordinate is upper-most from the local monitor configuration
        /// </summary>
        internal Rectangle GetUpperMostLocalMonitor()
        {
            using (var traceScope = new RVTrace(myTraceDomain, "GetUpperMostLocalMonitor"))
            {
                Rectangle upperMostScreen = new Rectangle(0, 99999 /* to be compared with the y=0 */, 100, 100);

                for (int i = 0; i < myLocalScreens.Count; i++)
                {
                    Rectangle screenRect = myLocalScreens[i].Bounds;
                    if (screenRect.Top < upperMostScreen.Top)
                    {
                        upperMostScreen = myLocalScreens[i].Bounds;
                    }
                }

                traceScope.Info("upper most local screen {0}", upperMostScreen);
                return upperMostScreen;
            }
        }

        /// <summary>
        /// calculate the local monitor index for a remote screen position
        /// </summary>
        /// <param name="rectInScreenCoordinates">screen coordinates in the local system</param>
        /// <returns>local monitor index 1..X or -1: no local monitor found for the position provided</returns>
        internal static int PositionToMonitorNumber(Rectangle rectInScreenCoordinates)
        {
            using (var traceScope = new RVTrace(myTraceDomain, "PositionToMonitorNumber"))
            {
                // call of FromRectangle requires to be in screen coordinates
                string screenName = Screen.FromRectangle(rectInScreenCoordinates).DeviceName;
                int idx = myLocalScreens.FindIndex(s => s.DeviceName == screenName);
                return (idx >= 0) ? idx + 1 : -1;
            }
        }

        /// <summary>
        /// check whether the local and the remote screen configurations are identical for a _dual(2) screen_ configuration
        /// for horizontal oriented monitors
        /// </summary>
        /// <returns><code>true</code>: screen configurations are identical</returns>
        internal bool DualScreensHorizontal()
        {
            using (var traceScope = new RVTrace(myTraceDomain, "DualScreensHorizontal"))
            {
                // True only when both sides have exactly two monitors, nothing is excluded, and on
                // each side the two monitors do not overlap horizontally. Sizes are not compared.
                if (this.NumberOfMonitors == 2 && myLocalScreens.Count == 2 && this.ExcludedMonitorsMask == 0)
                {
                    Rectangle rm1Bounds = this.Bounds(0);
                    Rectangle rm2Bounds = this.Bounds(1);

                    Rectangle lm1Bounds = myLocalScreens[0].Bounds;
                    Rectangle lm2Bounds = myLocalScreens[1].Bounds;

                    return ((rm1Bounds.Left >= rm2Bounds.Right || rm2Bounds.Left >= rm1Bounds.Right) && // same width/different monitors
                            (lm1Bounds.Left >= lm2Bounds.Right || lm2Bounds.Left >= lm1Bounds.Right)); // same width/different monitors
                }
                return false;
            }
        }

        /// <summary>
        /// check whether the local and the remote screen configurations are identical for a _dual(2) screen_ configuration
        /// for vertical oriented monitors
        /// </summary>
        /// <returns><code>true</code>: screen configurations are identical</returns>
        internal bool DualScreensVertical()
        {
            using (var traceScope = new RVTrace(myTraceDomain, "DualScreensVertical"))
            {
                // True only when both sides have exactly two monitors, nothing is excluded, and on
                // each side the two monitors do not overlap vertically.
                if (this.NumberOfMonitors == 2 && myLocalScreens.Count == 2 && this.ExcludedMonitorsMask == 0)
                {
                    Rectangle rm1Bounds = this.Bounds(0);
                    Rectangle rm2Bounds = this.Bounds(1);

                    Rectangle lm1Bounds = myLocalScreens[0].Bounds;
                    Rectangle lm2Bounds = myLocalScreens[1].Bounds;

                    return ((rm1Bounds.Top >= rm2Bounds.Bottom || rm2Bounds.Top >= rm1Bounds.Bottom) && // same height/different monitors
                            (lm1Bounds.Top >= lm2Bounds.Bottom || lm2Bounds.Top >= lm1Bounds.Bottom)); // same height/different monitors
                }
                return false;
            }
        }

        /// <summary>
        /// bounds of one monitor
        /// </summary>
        /// <param name="monitorIndex">index of the remote monitor (0..X)</param>
        /// <returns>location and size of remote monitor with the specified index</returns>
        internal Rectangle Bounds(int monitorIndex)
        {
            using (var traceScope = new RVTrace(myTraceDomain, "Bounds"))
            {
                // Only the upper bound is checked; a negative index would throw on array access.
                if (monitorIndex < this.NumberOfMonitors)
                {
                    return new Rectangle(this.MonitorLocations[monitorIndex], this.MonitorDimensions[monitorIndex]);
                }
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// get number of active monitors: subtract excluded monitors
        /// </summary>
        /// <returns>number of monitors except excluded ones</returns>
        internal int GetNumberOfMonitorsExceptExcluded()
        {
            int numberOfActiveMonitors = 0;
            for (int i = 0; i < this.NumberOfMonitors; i++)
            {
                numberOfActiveMonitors += this.IsMonitorExcluded(i) ? 0 : 1;
            }
            return numberOfActiveMonitors;
        }

        /// <summary>
        /// test whether the specified monitor is excluded (not assigned to the current session)
        /// </summary>
        /// <param name="monitorIndex">monitor to check (0..X)</param>
        /// <returns><code>true</code> specified monitor is excluded</returns>
        internal bool IsMonitorExcluded(int monitorIndex)
        {
            // Only indices 0 to 31 are meaningful, because C# masks the shift count to 5 bits, so
            // index 32 tests bit 0 again.
            return (this.ExcludedMonitorsMask & (1 << monitorIndex)) != 0;
        }

        #region string conversions

        /// <summary>
        /// convert current monitor settings into a string representation
        /// </summary>
        /// <returns>string describing current remote monitor configuration</returns>
        internal string ConfigToString()
        {
            List<Rectangle> bounds = new List<Rectangle>(this.NumberOfMonitors);
            for (int i = 0; i < this.NumberOfMonitors; i++)
            {
                bounds.Add(this.Bounds(i));
            }
            return ConfigToString(bounds.Count, this.ExcludedMonitorsMask, bounds);
        }

        /// <summary>
        /// create string representation for the list of monitors
        /// </summary>
        /// <param name="bounds">monitors</param>
        /// <returns>string</returns>
        internal static string ConfigToString(IEnumerable<Rectangle> bounds)
        {
            return ConfigToString(bounds.Count(), 0, bounds);
        }

        /// <summary>
        /// create string representation for one monitor with number of monitors, bitmask of excluded monitors and (list of) monitor descriptions
        /// </summary>
        /// <param name="numberOfMonitors">number of monitors</param>
        /// <param name="excludedMonitorsMask">bit mask of excluded monitors</param>
        /// <param name="bounds">monitors</param>
        /// <returns>string</returns>
		internal static string ConfigToString(int numberOfMonitors, int excludedMonitorsMask, IEnumerable<Rectangle> bounds)
        {
            StringBuilder sb = new StringBuilder();

            // Example output: "2 monitors, 0:{X=0,Y=0,Width=1920,Height=1080}, 1:{...}(excluded)".
            sb.AppendFormat("{0} monitors", numberOfMonitors);

            int currentMonitor = 0;
            int monitorMask = 1;
            foreach (Rectangle monitor in bounds)
            {
                sb.AppendFormat(", {0}:{1}{2}", currentMonitor++, monitor, (excludedMonitorsMask & monitorMask) != 0 ? "(excluded)" : string.Empty);
                monitorMask <<= 1;
            }

            return sb.ToString();
        }

        /// <summary>
        /// extract scalefactor from string configuration, e.g. "800x600:4;1600x1200:8", default fallback: 20
        /// one screen even with 1920x1200 does not fit in this default size
        /// </summary>
        /// <param name="config">list of resolutions with scale factors</param>
        internal void CalculateMonitorSelectionScaleFactor(string config)
        {
            using (var traceScope = new RVTrace(myTraceDomain, "CalculateMonitorSelectionScaleFactor"))
            {
                // to stay on the safe side take the maximum scale factor (20) if the input conversion fails any reason
                this.MonitorSelectionScaleFactor = DEFAULT_MONITORSELECTION_SCALEFACTOR;
                if (!string.IsNullOrWhiteSpace(config))
                {
                    try
                    {
                        // now take the scale factor of first configuration that is smaller than the current screen resolution
                        foreach (string maxResWithScale in config.Split(';'))
                        {
                            // split tripple: resolution pair and scale factor
                            string[] maxResWithScaleArray = maxResWithScale.Trim().Split("x:".ToArray());
                            if (this.DesktopDimension.Width >= Int32.Parse(maxResWithScaleArray[0], NumberStyles.None, CultureInfo.InvariantCulture))
                                break;
                            if (this.DesktopDimension.Height >= Int32.Parse(maxResWithScaleArray[1], NumberStyles.None, CultureInfo.InvariantCulture))
                                break;
                            this.MonitorSelectionScaleFactor = Int32.Parse(maxResWithScaleArray[2], NumberStyles.None, CultureInfo.InvariantCulture);
                        }
                    }
                    catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is IndexOutOfRangeException)
                    {
                        traceScope.Info("scale factor configuration not usable {0}", config);
                        this.MonitorSelectionScaleFactor = DEFAULT_MONITORSELECTION_SCALEFACTOR;
                    }
                }
            }
        }

        #endregion string conversions
    }
}
