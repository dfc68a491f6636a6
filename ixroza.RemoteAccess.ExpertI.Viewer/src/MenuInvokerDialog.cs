/*
 * Shows a small menu icon in a borderless form whose magenta colour is made transparent. The icon
 * slides in and out of view, and clicking it opens a menu of viewer commands, a quality submenu
 * and a monitor selection panel. Mouse clicks, Enter in WndProc and LaunchCommand turn a chosen
 * row into one of the internal events, so the owner carries out the command. Three timers drive
 * the icon: timerMenuIconShown waits, timerRollOut then lifts pnlMenu one pixel per tick until it
 * is hidden, and timerRollIn lowers it until Top is 0, with myMenuIconState recording the phase.
 * The owner pushes state in through the properties, UpdateMenuItems, SetActivePixelFormat and
 * EnableGreyScalesUpTo224Grey, which decide which rows are visible and which quality row carries
 * the check image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ixroza.RemoteAccess.ExpertI.Internal.Connect;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    /// <summary>
    /// The dialog used to display the client menu.
    /// </summary>
    internal class MenuInvokerDialog : Form
    {
        #region Constants

        /// <summary>
        /// Bit flags tested against myTestMode, which the constructor reads as a hexadecimal
        /// number; a value of 3, for example, sets both this flag and the next one.
        /// </summary>
        private const int TESTMODE_MARKCHECKEDMENUITEMS = 0x0001;
        /// <summary>
        /// When set, HasToShowMonitorSelectionDialog returns true even without a monitor
        /// configuration.
        /// </summary>
        private const int TESTMODE_ALWAYSSHOWMONITORSELECTION = 0x0002;
        /// <summary>
        /// When set, ShowMonitorSelectionControl images use PictureBoxSizeMode.Normal instead of
        /// the control's own default.
        /// </summary>
        private const int TESTMODE_MONITORSELECTION_LEFTALIGNEDSCREENIMAGES = 0x0004;

        /// <summary>
        /// One trace domain shared by every RVTrace scope opened in this class.
        /// </summary>
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(MenuInvokerDialog));

        #endregion

        #region Event handlers

        /// <summary> 
        /// This event is triggered when the 'toggle fullscreen' button is clicked.
        /// </summary>
        internal event EventHandler ToggleFullScreenClicked;

        /// <summary> 
        /// This event is triggered when the 'next monitor' button is clicked.
        /// </summary>
        internal event EventHandler SwitchMonitorClicked;

        /// <summary> 
        /// This event is triggered when the 'all monitors' button is clicked.
        /// </summary>
        internal event EventHandler AllMonitorsClicked;

        /// <summary> 
        /// This event is triggered when the 'dual monitor' button is clicked.
        /// </summary>
        internal event EventHandler DualMonitorClicked;

        /// <summary> 
        /// This event is triggered when the 'refresh' button is clicked.
        /// </summary>
        internal event EventHandler RefreshClicked;

        /// <summary> 
        /// This event is triggered when the 'close' button is clicked.
        /// </summary>
        internal event EventHandler CloseClicked;

        /// <summary> 
        /// This event is triggered when the menu is opened.
        /// </summary>
        internal event EventHandler Opening;

        /// <summary>
        /// This event is triggered when a monitor is selected.
        /// </summary>
        internal event EventHandler<SelectedMonitorEventArgs> MonitorSelected;

        /// <summary>
        /// This event is triggered when a desktop capture is required.
        /// </summary>
        internal event EventHandler<MonitorSelectionEventArgs> DesktopCaptureRequired;

        /// <summary>
        /// This event is triggered when a pixel format menu item was clicked.
        /// </summary>
        internal event EventHandler<PixelFormatItemEventArgs> PixelFormatItemClicked;

        #endregion

        #region Event Handlerargs

        /// <summary>
        /// This event is triggered when a pixel format menu item was clicked.
        /// </summary>
        internal class PixelFormatItemEventArgs : EventArgs
        {
            /// <summary>
            /// Created by OnQualityItemClick for each quality choice, whether it comes from a label
            /// click or from LaunchCommand on a row panel.
            /// </summary>
            internal PixelFormatItemEventArgs(RemoteViewerVncPanel.VncPixelFormat pixelFormat)
            {
                // The format stays fixed after construction because the setter is private.
                Format = pixelFormat;
            }

            internal RemoteViewerVncPanel.VncPixelFormat Format { get; private set; }
        }

        /// <summary>
        /// Sent with DesktopCaptureRequired when the monitor selection panel opens;
        /// ShowMonitorSelectionDialog fills ScaleFactor from the monitor configuration, or with 20
        /// when there is none.
        /// </summary>
        internal class MonitorSelectionEventArgs : EventArgs
        {
            internal int ScaleFactor { get; private set; }

            internal MonitorSelectionEventArgs(int scaleFactor)
            {
                ScaleFactor = scaleFactor;
            }
        }

        #endregion

        #region Types

        /// <summary>
        /// Phase of the slide animation of pnlMenu. RollInMenuIcon only starts from Hidden or
        /// RollingOut, and timerMenuIconShown_Tick only starts a roll out from Shown, so a roll
        /// already running is not restarted.
        /// </summary>
        private enum MenuIconState
        {
            /// <summary>
            /// Reached when timerRollOut_Tick has moved pnlMenu a full icon height above the form.
            /// </summary>
            Hidden = 0,
            RollingIn = 1,
            RollingOut = 2,
            /// <summary>
            /// Set whenever pnlMenu.Top is back at 0, either by ShowClientMenuIcon or at the end of
            /// a roll in.
            /// </summary>
            Shown = 3
        }

        /// <summary>
        /// indicates if special, not default compatible connection quality options are available, so will be enabled in menu
        /// </summary>
        internal enum ConnectionQualityLevels
        {
            /// <summary>
            /// Only default-compatible connection quality options available
            /// </summary>
            DefaultCompatible = 0,

            /// <summary>
            /// Reduced additional options, display options interface visible
            /// </summary>
            Reduced = 1,

            /// <summary>
            /// All connection quality options, even non-default compatible, are available
            /// </summary>
            AllOptions = 2
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Provides the icon show time for timerMenuIconShown and receives mouse moves over the
        /// icon.
        /// </summary>
        private IRemoteViewerMainForm myMainForm;
        /// <summary>
        /// Cleared in Dispose so no reference to the viewer outlives the dialog.
        /// </summary>
        private RemoteViewerMainForm.ViewerProxy myViewerProxy;
        /// <summary>
        /// Last top position reported through VncViewerScrollPositionChanged.
        /// </summary>
        private int myVncViewerTopPosition;
        private MenuIconState myMenuIconState;
        /// <summary>
        /// Default row colours, read from the fullscreen row after the font and colour handler has
        /// styled it. DeselectAllInMenu treats any row whose BackColor differs from
        /// myDefButtonColor as highlighted.
        /// </summary>
        private Color myDefButtonColor;
        private Color myDefButtonFontColor;
        /// <summary>
        /// Highlight colour for the row under the mouse or keyboard selection, returned by
        /// SetMenuItemStyle.
        /// </summary>
        private Color myMouseOverButtonColor;
        private FontAndColorHandler myFontAndColorHandler;
        /// <summary>
        /// When true, UpdateMenuItems hides and disables the fullscreen toggle row in the standard
        /// menu.
        /// </summary>
        private bool myLayoutFixed;
        /// <summary>
        /// Last arguments given to UpdateMenuItems, kept so ShowClientMenu can reapply them each
        /// time the menu opens.
        /// </summary>
        private bool myLastFullscreen;
        /// <summary>
        /// When true, the show timer is never restarted after a reset, so the icon stays in view
        /// instead of rolling out.
        /// </summary>
        private bool myIsAlwaysVisible;
        private ViewerWindowState myLastViewerWindowState;
        /// <summary>
        /// Row panel currently highlighted, or null when none is; Enter launches it and the arrow
        /// keys move from it.
        /// </summary>
        private Panel mySelectedMenuItem;
        /// <summary>
        /// Also decides whether a quality click marks its own row as checked, or waits for
        /// SetActivePixelFormat.
        /// </summary>
        private bool myServerSupportsGreyScalesUpTo224Grey;
        private bool myShowAllQualityOptions;
        /// <summary>
        /// Zero unless the test mode environment variable is set; combined with the TESTMODE_ flags
        /// by bitwise AND.
        /// </summary>
        private int myTestMode;
        /// <summary>
        /// Created anew each time the monitor selection panel opens and disposed and set to null
        /// when it closes, so null means the panel is closed.
        /// </summary>
        private MonitorSelectionControl myMonitorSelectionControl;
        /// <summary>
        /// Maps each check label in the quality submenu to its pixel format;
        /// SetQualityMenuItemChecked walks it to move the check image.
        /// </summary>
        private Dictionary<Label, RemoteViewerVncPanel.VncPixelFormat> myItemCheckedList = new Dictionary<Label, RemoteViewerVncPanel.VncPixelFormat>();

        private System.ComponentModel.IContainer components;
        private Panel pnlMenu;
        private PictureBox btnClientMenu;
        private Panel pnlMenuIcon;
        private Timer timerRollIn;
        private Timer timerRollOut;
        private Timer timerMenuIconShown;
        private FlowLayoutPanel pnlMenuItems;
        /// <summary>
        /// Its colour, set by SetMenuStyle, also becomes the background of both item panels, and
        /// GetNextMenuItem skips it during keyboard navigation.
        /// </summary>
        internal Label lblSeparator;
        private Panel pnlMenuItemToggleFullscreen;
        private Label lblShortcutToggleFullscreen;
        private Panel pnlMenuItemSwitchMonitor;
        private Label lblShortcutNextMonitor;
        private Panel pnlMenuItemClose;
        private Label lblShortcutClose;
        private Panel pnlMenuItemRefresh;
        private Label lblShortcutRefresh;
        private Label lblNextMonitor;
        private Label lblRefresh;
        private Label lblClose;
        private Label lblToggleFullscreen;
        private Panel pnlMenuItemDualMonitor;
        private Label lblDualMonitor;
        private Label lblShortcutDualMonitor;
        private Panel pnlMenuItemAllMonitors;
        private Label lblAllMonitors;
        private Label lblShortcutAllMonitors;
        private Panel pnlMenuItemQualityMode;
        private Label lblShortcutQualityMode;
        private Label lblQualityMode;
        private Panel pnlMenuItemFullColor;
        private Label lblMenuItemFullColor;
        private FlowLayoutPanel pnlMenuItemsQualities;
        private Panel pnlMenuItem256Colors;
        private Label lblMenuItem256Colors;
        private Panel pnlMenuItem128Grey;
        private Label lblMenuItem128Grey;
        private Panel pnlMenuItemGreyLightness;
        private Label lblMenuItemGreyLightness;
        private Panel pnlMenuItemGreyAverage;
        private Label lblMenuItemGreyAverage;
        private Panel pnlMenuItemGreyLuminosity;
        private Label lblMenuItemGreyLuminosity;
        private Panel pnlMenuItem224Grey;
        private Label lblMenuItem224Grey;
        private Label lblCheckFullColor;
        private Label lblCheck256Color;
        private Label lblCheck128Grey;
        private Label lblCheckGreyLightness;
        private Label lblCheckGreyAverage;
        private Label lblCheckGreyLuminosity;
        private Label lblCheck224Grey;
        private Panel pnlMenuItem64Colors;
        private Label lblCheck64Color;
        private Label lblMenuItem64Colors;
        private Panel pnlMenuItem8Grey;
        private Label lblCheck8Grey;
        private Label lblMenuItem8Grey;
        private Panel pnlMonitorSelection;
        private Panel pnlMonitorDisplay;

        #endregion

        #region Internal properties

        /// <summary>
        /// Gets or sets the available number of monitors
        /// </summary>
        internal int AvailableNumberOfMonitors { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the UAC Cover panel is active.
        /// </summary>
        internal bool IsUACCoverPanelActive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if dual monitor mode is possible.
        /// </summary>
        internal bool IsDualMonitorPossible { get; set; }

        /// <summary>
        /// Returns true if switch monitor button is enabled
        /// </summary>
        internal bool IsSwitchMonitorMenuItemEnabled { get; set; }

        /// <summary>
        /// Returns true if toggle fullscreen button is enabled
        /// </summary>
        internal bool IsToggleFullScreenMenuItemEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether all monitors are shown.
        /// </summary>
        internal bool IsAllMonitorsShown { get; set; }

        /// <summary>
        /// Returns true if at least two monitors are excluded by Monitor Inclusion Filter (via RDDG)
        /// </summary>
        internal bool AreMonitorsExcluded { get; set; }

        /// <summary>
        /// Gets the height of the menu icon
        /// </summary>
        internal int MenuIconHeight { get; private set; }

        /// <summary>
        /// Return the instance of RemoteMonitorConfiguration.
        /// </summary>
        internal RemoteMonitorConfiguration MonitorConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the index of the monitor that is currently used for display.
        /// </summary>
        internal int CurrentMonitor { get; set; }

        /// <summary> Get/set way to display all options in quality menu. Should go<br/>
        ///           to property, as somebody outside could change it.
        /// </summary>
        internal bool ShowAllQualityOptions
        {
            // Backed by a field so the setter can refresh the quality submenu right away.
            get { return myShowAllQualityOptions; }
            set
            {
                myShowAllQualityOptions = value;
                // Visibility and label texts of the quality rows follow the new value without
                // waiting for the next menu opening.
                AdjustQualityOptionsMenu();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="mainForm">the main form of the client</param>
        /// <param name="viewerProxy">the Vnc viewer</param>>
        /// <param name="layoutFixed">indicates if the table layout has to be fixed to the defined number of columns and
        /// rows or if automated calculation of best layout should be performed</param>
        /// <param name="fontAndColorHandler">Object handling the font and color configuration</param>
        public MenuInvokerDialog(IRemoteViewerMainForm mainForm,
            RemoteViewerMainForm.ViewerProxy viewerProxy,
            bool layoutFixed,
            FontAndColorHandler fontAndColorHandler)
        {
            // The trace scope covers the whole constructor, including control creation and the
            // first menu update.
            using (new RVTrace(myTraceDomain, "MenuInvokerDialog"))
            {
                InitializeComponent();

                // An empty or missing variable leaves myTestMode at 0, so no test behaviour is
                // active.
                string testMode = Environment.GetEnvironmentVariable("IXROZA_EXPERTI_REMOTEVIEWER_CLIENTMENU_TESTMODE");
                if (!String.IsNullOrEmpty(testMode))
                {
                    // Parsed as hexadecimal, so "6" sets the second and third flags; text that is
                    // not hexadecimal makes Convert.ToInt32 throw, and the exception leaves the
                    // constructor.
                    myTestMode = Convert.ToInt32(testMode, 16);
                }

                // -1 stands for no monitor chosen yet and is passed on to
                // MonitorSelectionControl.InitializeDisplay until the owner sets a monitor.
                CurrentMonitor = -1;

                // Kept for ShowMonitorSelectionDialog, which styles every new selection panel with
                // it.
                myFontAndColorHandler = fontAndColorHandler;

                // Set the background color of menus
                myFontAndColorHandler.SetMenuStyle(pnlMenuIcon, lblSeparator);
                // Both item panels take the separator colour, so the one-pixel side margins of
                // each row show as a frame in that colour.
                pnlMenuItems.BackColor = lblSeparator.BackColor;
                pnlMenuItemsQualities.BackColor = lblSeparator.BackColor;

                // Each row in this list gets the configured row style; rows left out would keep
                // the designer colours and would not match the highlight logic.
                myFontAndColorHandler.SetMenuItemStyle(out myMouseOverButtonColor,
                    new Control[]
                    {
                        pnlMenuItemToggleFullscreen,
                        pnlMenuItemSwitchMonitor,
                        pnlMenuItemAllMonitors,
                        pnlMenuItemDualMonitor,
                        pnlMenuItemRefresh,
                        pnlMenuItemClose,
                        pnlMenuItemQualityMode,
                        pnlMenuItemFullColor,
                        pnlMenuItem256Colors,
                        pnlMenuItem64Colors,
                        pnlMenuItem128Grey,
                        pnlMenuItem224Grey,
                        pnlMenuItemGreyAverage,
                        pnlMenuItemGreyLightness,
                        pnlMenuItemGreyLuminosity,
                        pnlMenuItem8Grey
                    });

                myMainForm = mainForm;
                myViewerProxy = viewerProxy;
                myLayoutFixed = layoutFixed;

                // Replaces the designer interval of 3000 ms with the time configured by the main
                // form.
                timerMenuIconShown.Interval = myMainForm.GetClientMenuIconShowTime();
                // Read once here; later changes to the picture box size are not reflected.
                MenuIconHeight = btnClientMenu.Height;

                //loading the images for the buttons from the resurce file
                btnClientMenu.Image = Resources.ExpertClientMenu;

                lblNextMonitor.Text = Resources.MENU_NEXTMONITOR;
                lblAllMonitors.Text = Resources.MENU_ALLMONITORS;
                lblDualMonitor.Text = Resources.MENU_DUALMONITOR;
                lblRefresh.Text = Resources.MENU_REFRESH;
                lblClose.Text = Resources.MENU_CLOSE;

                lblQualityMode.Text = Resources.MENU_QUALITY;
                lblMenuItem128Grey.Text = Resources.MENU_128GREY;
                lblMenuItemGreyLightness.Text = Resources.MENU_GREYLIGHTNESS;
                lblMenuItemGreyAverage.Text = Resources.MENU_GREYAVERAGE;
                lblMenuItemGreyLuminosity.Text = Resources.MENU_GREYLUMINOSITY;
                lblMenuItem224Grey.Text = Resources.MENU_224GREY;
                lblMenuItem8Grey.Text = Resources.MENU_8GREY;

                lblShortcutToggleFullscreen.Text = Resources.SHORTCUT_TOGGLEFULLSCREEN;
                lblShortcutNextMonitor.Text = Resources.SHORTCUT_SWITCHMONITOR;
                lblShortcutClose.Text = Resources.SHORTCUT_CLOSE;
                // Refresh and all-monitors have no keyboard shortcut, so their shortcut labels are
                // cleared.
                lblShortcutRefresh.Text = "";
                lblShortcutAllMonitors.Text = "";

                // Must run after SetMenuItemStyle so the stored defaults are the styled colours;
                // otherwise every styled row would look highlighted to DeselectAllInMenu.
                myDefButtonColor = pnlMenuItemToggleFullscreen.BackColor;
                myDefButtonFontColor = pnlMenuItemToggleFullscreen.ForeColor;

                // First layout pass with windowed, non-fullscreen state, using whatever the
                // monitor properties hold at this point.
                UpdateMenuItems(false, ViewerWindowState.Full);

                // Both the text label and the check label of each quality row report the same
                // format. Clicks on the row panel itself are not wired; keyboard Enter reaches the
                // formats through LaunchCommand instead.
                lblMenuItemFullColor.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PFFullColor);
                lblMenuItem256Colors.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF256Colors);
                lblMenuItem64Colors.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF64Colors);
                lblMenuItem128Grey.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF128HalfGreyHalfColor);
                lblMenuItemGreyLightness.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF256GreyColorsLightness);
                lblMenuItemGreyAverage.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF256GreyColorsAverage);
                lblMenuItemGreyLuminosity.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF256GreyColorsLuminosity);
                lblMenuItem224Grey.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF224GreyCustomColor);
                lblMenuItem8Grey.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF8GreyCustomColor);
                lblCheckFullColor.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PFFullColor);
                lblCheck256Color.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF256Colors);
                lblCheck64Color.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF64Colors);
                lblCheck128Grey.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF128HalfGreyHalfColor);
                lblCheckGreyLightness.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF256GreyColorsLightness);
                lblCheckGreyAverage.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF256GreyColorsAverage);
                lblCheckGreyLuminosity.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF256GreyColorsLuminosity);
                lblCheck224Grey.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF224GreyCustomColor);
                lblCheck8Grey.Click += (sender, ev) => OnQualityItemClick(sender, RemoteViewerVncPanel.VncPixelFormat.PF8GreyCustomColor);

                // Only check labels are keys, so only they ever show the check image.
                myItemCheckedList.Add(lblCheckFullColor, RemoteViewerVncPanel.VncPixelFormat.PFFullColor);
                myItemCheckedList.Add(lblCheck256Color, RemoteViewerVncPanel.VncPixelFormat.PF256Colors);
                myItemCheckedList.Add(lblCheck64Color, RemoteViewerVncPanel.VncPixelFormat.PF64Colors);
                myItemCheckedList.Add(lblCheck128Grey, RemoteViewerVncPanel.VncPixelFormat.PF128HalfGreyHalfColor);
                myItemCheckedList.Add(lblCheckGreyLightness, RemoteViewerVncPanel.VncPixelFormat.PF256GreyColorsLightness);
                myItemCheckedList.Add(lblCheckGreyAverage, RemoteViewerVncPanel.VncPixelFormat.PF256GreyColorsAverage);
                myItemCheckedList.Add(lblCheckGreyLuminosity, RemoteViewerVncPanel.VncPixelFormat.PF256GreyColorsLuminosity);
                myItemCheckedList.Add(lblCheck224Grey, RemoteViewerVncPanel.VncPixelFormat.PF224GreyCustomColor);
                myItemCheckedList.Add(lblCheck8Grey, RemoteViewerVncPanel.VncPixelFormat.PF8GreyCustomColor);

                // Starts as if the server had not reported grey scale support, which also runs
                // AdjustQualityOptionsMenu and sets the first visibility and texts of the quality
                // rows.
                EnableGreyScalesUpTo224Grey(false);

                // The dialog starts with the icon in view and, unless always visible, with the
                // roll-out countdown running.
                ShowClientMenuIcon();
            }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only on explicit disposal; the base call below runs in both
            // cases.
            if (disposing)
            {
                // Stop all timers before disposing components
                timerRollOut.Stop();
                // Timers are stopped before their components are disposed so no Tick arrives
                // halfway through teardown; the Tick handlers also return early once IsDisposed is
                // true.
                timerRollIn.Stop();
                timerMenuIconShown.Stop();

                if (components != null)
                {
                    components.Dispose();
                }

                // remove the reference to the viewer component to prevent nullreferenceexceptions after the
                // object has been disposed.
                myViewerProxy = null;
            }

            // Base disposal runs last, after the timers are stopped and the viewer reference is
            // released.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows the client menu icon.
        /// </summary>
        internal void ShowClientMenuIcon()
        {
            // Resets the dialog to its resting state: icon fully shown, menus closed and a fresh
            // countdown.
            using (new RVTrace(myTraceDomain, "ShowClientMenuIcon"))
            {
                // All three timers are stopped first so a roll still running cannot move pnlMenu
                // after it is reset below.
                timerRollOut.Stop();
                timerRollIn.Stop();
                timerMenuIconShown.Stop();

                // Closes both submenus and the monitor selection panel and clears every highlight.
                HideMenues();
                // Shrinks the form to the picture box size so only the icon area stays on screen.
                Size = btnClientMenu.Size;
                // Top 0 is the fully shown position that timerRollIn_Tick also aims for.
                pnlMenu.Top = 0;

                myMenuIconState = MenuIconState.Shown;

                // With always-visible set, no timer is left running, so the icon never rolls out.
                if (!myIsAlwaysVisible)
                {
                    StartRollInRollOut(timerMenuIconShown, null);
                }
            }
        }

        /// <summary>
        /// Shows the client menu and all options.
        /// </summary>
        internal void ShowClientMenu()
        {
            // Opens the main menu from the icon, at the current slide position.
            using (new RVTrace(myTraceDomain, "ShowClientMenu"))
            {
                if (Opening != null)
                {
                    // Raised before the menu is refreshed so the owner can update properties such
                    // as IsAllMonitorsShown first, and UpdateMenuItems below uses them.
                    Opening(this, EventArgs.Empty);
                }

                // Reapplies the state from the last UpdateMenuItems call with the properties as
                // they are now.
                UpdateMenuItems(myLastFullscreen, myLastViewerWindowState);

                //Make the icon disappear and show client menu
                pnlMenuItems.Visible = true;
                pnlMenu.Visible = true;
                // The form grows to cover pnlMenu from its current Top; if the icon is partly
                // rolled out, for example at Top -5 with a height of 215, the form becomes 210
                // pixels high.
                Size = new Size(pnlMenu.Width, pnlMenu.Top + pnlMenu.Height);

                //clear selection
                mySelectedMenuItem = null;
            }
        }

        /// <summary>
        /// Hides the menu and shows the menu icon
        /// </summary>
        internal void HideMenu()
        {
            // Hiding the menu returns to the icon and restarts the roll-out countdown.
            ShowClientMenuIcon();
        }

        /// <summary>
        /// Hides the menu completely
        /// </summary>
        internal void HideAll()
        {
            // Only ShowClientMenu makes pnlMenu visible again; the timers are left as they are.
            pnlMenu.Visible = false;
        }

        /// <summary>
        /// Hide the menu panels
        /// </summary>
        internal void HideMenues()
        {
            // Closes everything below the icon and removes all highlights, without touching the
            // slide position or timers.
            pnlMenuItems.Visible = false;
            pnlMenuItemsQualities.Visible = false;
            // Also disposes the monitor selection control, so its captures are dropped from now
            // on.
            CloseMonitorSelectionMenu();

            if (mySelectedMenuItem != null)
            {
                // The highlight is removed before the reference is cleared, since
                // OnMenuItemMouseLeave needs the control.
                OnMenuItemMouseLeave(mySelectedMenuItem, EventArgs.Empty);
                mySelectedMenuItem = null;
            }

            // The quality row is reset on its own because it stays highlighted as the parent while
            // a quality row is selected, without being mySelectedMenuItem.
            OnMenuItemMouseLeave(pnlMenuItemQualityMode, EventArgs.Empty);
        }

        /// <summary>
        /// Hides the monitor selection menu
        /// </summary>
        private void CloseMonitorSelectionMenu()
        {
            // Hides the panel and releases its control; setting the field to null makes
            // DesktopCatureDataAvailable ignore later captures.
            pnlMonitorSelection.Visible = false;

            if (myMonitorSelectionControl != null)
            {
                myMonitorSelectionControl.Dispose();
                myMonitorSelectionControl = null;
            }
        }

        /// <summary>
        /// Updates the menu items
        /// </summary>
        /// <param name="fullscreen">true if the window is currently in fullscreen mode</param>
        /// <param name="windowState">current window state, used to determine if window is maximized or not</param>
        internal void UpdateMenuItems(bool fullscreen, ViewerWindowState windowState)
        {
            // Stores the window state and decides which rows are visible and how they are
            // labelled.
            using (new RVTrace(myTraceDomain, "UpdateMenuItems"))
            {
                // Saved so ShowClientMenu can repeat this update with the same arguments.
                myLastFullscreen = fullscreen;
                myLastViewerWindowState = windowState;

                // With enough monitors the next-monitor row shows a pointer arrow, because Right
                // or a click on that label opens the monitor selection.
                if (HasToShowMonitorSelectionDialog())
                {
                    lblShortcutNextMonitor.Text = String.Empty;
                    lblShortcutNextMonitor.Image = Resources.MenuPointerRight;
                }
                else
                {
                    lblShortcutNextMonitor.Text = Resources.SHORTCUT_SWITCHMONITOR;
                    lblShortcutNextMonitor.Image = null;
                }

                // The image is set again from the same test, so it matches the text choice above.
                lblShortcutNextMonitor.Image = (HasToShowMonitorSelectionDialog() ? Resources.MenuPointerRight : null);

                // window is small and shows overview mode, than adapt menu items to hide obsolete ones
                if (!myLastFullscreen && myLastViewerWindowState == ViewerWindowState.Overview)
                {
                    lblToggleFullscreen.Text = Resources.MENU_FULLSCREEN;

                    pnlMenuItemToggleFullscreen.Visible = false;
                    pnlMenuItemSwitchMonitor.Visible = false;
                    pnlMenuItemAllMonitors.Visible = false;

                    lblDualMonitor.Text = Resources.MENU_EXIT_DUALMONITOR;
                    // The dual monitor row takes the fullscreen shortcut text in this state.
                    lblShortcutDualMonitor.Text = Resources.SHORTCUT_TOGGLEFULLSCREEN;

                    IsSwitchMonitorMenuItemEnabled = false;
                    IsToggleFullScreenMenuItemEnabled = false;
                }
                else //default standard menu, items will be shown
                {
                    lblDualMonitor.Text = Resources.MENU_DUALMONITOR;
                    lblShortcutDualMonitor.Text = String.Empty;

                    // The label states the action the click will take, so in fullscreen it offers
                    // to leave it.
                    lblToggleFullscreen.Text = fullscreen ? Resources.MENU_EXIT_FULLSCREEN : Resources.MENU_FULLSCREEN;
                    IsToggleFullScreenMenuItemEnabled = !myLayoutFixed;
                    pnlMenuItemToggleFullscreen.Visible = !myLayoutFixed;

                    // Only exactly one monitor disables switching; for example, a count of 0 still
                    // counts as enabled.
                    IsSwitchMonitorMenuItemEnabled = !(AvailableNumberOfMonitors == 1);
                    // A UAC cover panel hides the row without changing the enabled flag.
                    pnlMenuItemSwitchMonitor.Visible = (IsSwitchMonitorMenuItemEnabled && !IsUACCoverPanelActive);

                    // The all-monitors row appears only with at least two monitors, when they are
                    // not already all shown, with no UAC cover panel and no excluded monitors.
                    pnlMenuItemAllMonitors.Visible = (AvailableNumberOfMonitors > 1 && !IsAllMonitorsShown && !IsUACCoverPanelActive && !AreMonitorsExcluded);

                    // With all monitors shown, the same row switches back to a single monitor and
                    // shows no shortcut text.
                    lblNextMonitor.Text = IsAllMonitorsShown ? Resources.MENU_SINGLE_MONITOR : Resources.MENU_NEXTMONITOR;
                    // This overwrites the shortcut text chosen above, while the pointer image set
                    // above stays in place.
                    lblShortcutNextMonitor.Text = IsAllMonitorsShown ? String.Empty : Resources.SHORTCUT_SWITCHMONITOR;

                    pnlMenuItemQualityMode.Visible = !IsUACCoverPanelActive;
                    pnlMenuItemRefresh.Visible = !IsUACCoverPanelActive;
                    // Dual monitor needs the owner's IsDualMonitorPossible flag as well as no UAC
                    // cover panel.
                    pnlMenuItemDualMonitor.Visible = IsDualMonitorPossible && !IsUACCoverPanelActive;
                }
            }
        }

        /// <summary>
        /// if called with true this client has to be always visible without fading
        /// </summary>
        /// <param name="isAlwaysVisible">true iff viewer shall always be visible</param>
        internal void SetIsAlwaysVisible(bool isAlwaysVisible)
        {
            // Turning it off does not restart the countdown here; that happens at the next lost
            // focus, viewer position change or icon reset.
            myIsAlwaysVisible = isAlwaysVisible;
            if (myIsAlwaysVisible)
            {
                // Resets to the shown icon with every timer stopped, so the icon stays in view.
                ShowClientMenuIcon();
            }
        }

        /// <summary>
        /// Event handler for the close menu click event
        /// </summary>
        private void btnCloseMenu_Click(object sender, EventArgs e)
        {
            // Closing the menu means going back to the icon state, not closing the form.
            HideMenu();
        }

        /// <summary>
        /// Event handler for the btnClientMenu click event.
        /// </summary>
        private void btnClientMenu_Click(object sender, EventArgs e)
        {
            // Opens the menu; the call after it runs once the menu is shown.
            ShowClientMenu();
            CheckAndShowCustomItems();
        }

        private void CheckAndShowCustomItems()
        {
        }

        /// <summary>
        /// Fires when the dialog loses focus
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            // Losing focus closes every submenu but leaves the main item panel's slide state to
            // the timers.
            HideMenues();

            // The countdown is restarted, not resumed, so the icon stays for a full interval after
            // focus is lost.
            timerMenuIconShown.Stop();

            if (!myIsAlwaysVisible)
            {
                StartRollInRollOut(timerMenuIconShown, null);
            }

            // The base call still raises LostFocus for any other listeners.
            base.OnLostFocus(e);
        }

        #region Roll in/ roll out methods
        /// <summary>
        /// Rolls in the dialog, effectively showing it.
        /// Call any method exposed in Form class to
        /// roll out the dialog.
        /// </summary>
        internal void RollInMenuIcon()
        {
            //if we are rolled out or is doing roll out, we
            //start the roll in
            if (myMenuIconState == MenuIconState.Hidden ||
                myMenuIconState == MenuIconState.RollingOut)
            {
                // The state is set before starting the timer so a second call during the roll in
                // does nothing.
                myMenuIconState = MenuIconState.RollingIn;
                // Stops any roll out under way and starts moving pnlMenu down from wherever it is.
                StartRollInRollOut(timerRollIn, timerRollOut);
            }
        }

        /// <summary>
        /// Method used by the VncViewer to signal the top position of the VncViewer.
        /// </summary>
        internal void VncViewerScrollPositionChanged(int viewerTopPosition)
        {
            // Only stored here; the shown code does not read it elsewhere.
            myVncViewerTopPosition = viewerTopPosition;

            // as viewer pos changed (maybe adding a new system monitor) hide the menu icon again
            timerMenuIconShown.Stop();
            // A position change restarts the countdown, so the icon stays for a full interval
            // afterwards unless it is always visible.
            if (!myIsAlwaysVisible)
            {
                StartRollInRollOut(timerMenuIconShown, null);
            }
        }

        /// <summary>
        /// invoked when timer rolls in
        /// </summary>
        private void timerRollIn_Tick(object sender, EventArgs e)
        {
            // if disposing, do never again call anything on control
            if (IsDisposed)
            {
                return;
            }

            // Moves down one pixel per tick of the 10 ms timer and stops at 0; from -22 that takes
            // 22 ticks.
            pnlMenu.Top = Math.Min(pnlMenu.Top + 1, 0);
            if (pnlMenu.Top >= 0)
            {
                myMenuIconState = MenuIconState.Shown;
                // Once fully shown, the countdown starts and the roll-in timer stops.
                StartRollInRollOut(timerMenuIconShown, timerRollIn);
            }
        }

        /// <summary>
        /// invoked when timer rolls out
        /// </summary>
        private void timerRollOut_Tick(object sender, EventArgs e)
        {
            // if disposing, do never again call anything on control
            if (IsDisposed)
            {
                return;
            }

            // A cursor over the icon panel cancels the roll out and returns to the fully shown
            // state with a fresh countdown.
            if (pnlMenuIcon.RectangleToScreen(pnlMenuIcon.ClientRectangle).Contains(Cursor.Position))
            {
                ShowClientMenuIcon();
                return;
            }

            // The item panel is hidden on every tick, so an open menu does not slide away with the
            // icon.
            pnlMenuItems.Visible = false;
            // Moves up one pixel per 30 ms tick and stops at minus the icon panel height; a
            // 22-pixel panel takes 22 ticks to hide.
            pnlMenu.Top = Math.Max(pnlMenu.Top - 1, -pnlMenuIcon.Height);
            if (pnlMenu.Top <= -pnlMenuIcon.Height)
            {
                myMenuIconState = MenuIconState.Hidden;
                // Hidden state ends the animation; only RollInMenuIcon or ShowClientMenuIcon
                // brings the icon back.
                StartRollInRollOut(null, timerRollOut);
            }
        }

        /// <summary>
        /// invoked when menu icon has been visible certain amount of time
        /// </summary>
        private void timerMenuIconShown_Tick(object sender, EventArgs e)
        {
            // if disposing, do never again call anything on control
            if (IsDisposed)
            {
                return;
            }

            // Ticks in any other state are ignored, so a roll under way is not interrupted.
            if (myMenuIconState == MenuIconState.Shown)
            {
                if (pnlMenuItems.Visible)
                {
                    // do not roll out visible menu, just chek again
                    StartRollInRollOut(null, timerMenuIconShown);
                }
                else
                {
                    // The state changes before the roll-out timer starts, so RollInMenuIcon can
                    // reverse it at any tick.
                    myMenuIconState = MenuIconState.RollingOut;
                    StartRollInRollOut(timerRollOut, timerRollIn);
                }
            }
        }

        /// <summary>
        /// Starts rolling in or out of the menu icon
        /// </summary>
        /// <param name="startRollTimer">timer for the rolling process to be started</param>
        /// <param name="stopRollTimer">timer for the rolling process to be stopped</param>
        private void StartRollInRollOut(Timer startRollTimer, Timer stopRollTimer)
        {
            // Either argument may be null; the stop always runs before the start, so passing the
            // same timer for both would leave it running.
            if (stopRollTimer != null)
            {
                stopRollTimer.Stop();
                stopRollTimer.Enabled = false;
            }

            // No timer is started on a disposed dialog, though a stop is still allowed.
            if (!IsDisposed && startRollTimer != null)
            {
                startRollTimer.Start();
                startRollTimer.Enabled = true;
            }
        }
        #endregion

        /// <summary>
        /// Event handler for mouse movements over the menu icon.
        /// </summary>
        private void btnClientMenu_MouseMove(object sender, MouseEventArgs e)
        {
            // Coordinates are relative to the picture box and are forwarded unchanged to the main
            // form.
            myMainForm.OnClientMenuIconMouseMove(e.X, e.Y);
        }

        /// <summary>
        /// Event handler for mouse enters over the menu.
        /// </summary>
        private void OnMenuItemMouseEnter(object sender, EventArgs e)
        {
            // Highlights the entered row and clears other highlights; this method also serves
            // keyboard navigation, which passes panels or labels as the sender.
            mySelectedMenuItem = SelectMenuItem(sender);
            // The quality submenu stays open while the quality row or any row inside it is
            // selected and closes for every other row.
            pnlMenuItemsQualities.Visible = mySelectedMenuItem == pnlMenuItemQualityMode || mySelectedMenuItem.Parent == pnlMenuItemsQualities;
            pnlMenuItemsQualities.BringToFront();
            // Positions the submenu 50 pixels above the quality row, clamped at 0; with item panel
            // Top 22 and quality row Top 109 it lands at 81.
            pnlMenuItemsQualities.Top = Math.Max(pnlMenuItems.Top + pnlMenuItemQualityMode.Top - 50, 0);

            // Entering any row closes the monitor selection panel.
            pnlMonitorSelection.Visible = false;

            if (mySelectedMenuItem.Parent == pnlMenuItemsQualities)
            {
                // Keeps the quality row highlighted as the parent; passing false stops that call
                // from clearing the submenu highlight just set.
                SelectMenuItem(pnlMenuItemQualityMode, false);
            }
        }

        /// <summary>
        /// Selects the given menu item.
        /// </summary>
        /// <returns>The selected menu item.</returns>
        private Panel SelectMenuItem(object sender, bool allowClearingQualitiesMenu = true)
        {
            // The sender may be a row panel or a label inside one, and in both cases the row panel
            // is used.
            Panel result = (sender as Panel) ?? ((Control)sender).Parent as Panel;

            // Only siblings in the same menu are deselected, so the highlight in the other menu is
            // kept.
            DeselectAllInMenu(result.Parent);

            if (allowClearingQualitiesMenu && result.Parent == pnlMenuItems)
            {
                // A choice in the main menu also clears any quality row highlight left in the
                // submenu.
                DeselectAllInMenu(pnlMenuItemsQualities);
            }

            // The same highlight colours are applied for mouse and keyboard selection.
            result.BackColor = myMouseOverButtonColor;
            result.ForeColor = Color.White;

            return result;
        }

        /// <summary>
        /// Deselects all selected items in the given menu
        /// </summary>
        private void DeselectAllInMenu(Control menu)
        {
            // A child counts as highlighted when its BackColor differs from the stored default,
            // and is reset through the mouse-leave handler.
            foreach (Control control in menu.Controls)
            {
                if (control.BackColor != myDefButtonColor)
                {
                    OnMenuItemMouseLeave(control, EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// Event handler for mouse leaves over the menu.
        /// </summary>
        private void OnMenuItemMouseLeave(object sender, EventArgs e)
        {
            // Resolves the row panel the same way as SelectMenuItem, so leaving a label resets its
            // whole row.
            Panel item = (sender as Panel) ?? ((Control)sender).Parent as Panel;
            item.BackColor = myDefButtonColor;
            item.ForeColor = myDefButtonFontColor;
        }

        private void OnToggleFullscreenClick(object sender, EventArgs e)
        {
            // Each click handler sends the row panel as the sender, not the label that was
            // clicked.
            if (ToggleFullScreenClicked != null)
            {
                ToggleFullScreenClicked(pnlMenuItemToggleFullscreen, e);
            }
        }

        private void OnNextMonitorClick(object sender, EventArgs e)
        {
            // Only the shortcut label, which carries the pointer arrow, opens the monitor
            // selection; the name label and Enter on the row switch the monitor instead.
            if (sender == lblShortcutNextMonitor && HasToShowMonitorSelectionDialog())
            {
                ShowMonitorSelectionDialog();
            }
            else if (SwitchMonitorClicked != null)
            {
                // Also reached when the monitor selection is not offered, so a click on the arrow
                // label then switches the monitor.
                SwitchMonitorClicked(pnlMenuItemSwitchMonitor, e);
            }
        }

        private void OnAllMonitorsClick(object sender, EventArgs e)
        {
            if (AllMonitorsClicked != null)
            {
                AllMonitorsClicked(pnlMenuItemAllMonitors, e);
            }
        }

        private void OnDualMonitorClick(object sender, EventArgs e)
        {
            if (DualMonitorClicked != null)
            {
                DualMonitorClicked(pnlMenuItemDualMonitor, e);
            }
        }



        private void OnRefreshClick(object sender, EventArgs e)
        {
            if (RefreshClicked != null)
            {
                RefreshClicked(pnlMenuItemRefresh, e);
            }
        }

        private void OnCloseClick(object sender, EventArgs e)
        {
            if (CloseClicked != null)
            {
                CloseClicked(pnlMenuItemClose, e);
            }
        }

        /// <summary>
        /// The sender is the clicked label, or the row panel when reached through LaunchCommand.
        /// </summary>
        private void OnQualityItemClick(object sender, RemoteViewerVncPanel.VncPixelFormat pixelFormat)
        {
            if (PixelFormatItemClicked != null)
            {
                // Subscribers get the sender unchanged together with the chosen format.
                PixelFormatItemClicked(sender, new PixelFormatItemEventArgs(pixelFormat));
            }

            // only mark clicked item as checked when server doesn't report its available connection qualities
            if (!myServerSupportsGreyScalesUpTo224Grey)
            {
                // When the server reports its qualities, the check stays put until the owner
                // confirms the active format through SetActivePixelFormat.
                SetQualityMenuItemChecked(pixelFormat);
            }
        }

        /// <summary>
        /// Maps a highlighted row panel to its handler; rows with no entry here, such as the
        /// quality row itself, do nothing on Enter.
        /// </summary>
        private void LaunchCommand(Panel menuItem)
        {
            using (new RVTrace(myTraceDomain, "LaunchCommand"))
            {
                // quality options
                if (menuItem == pnlMenuItemFullColor)
                {
                    // Each branch returns after one handler so only one command runs per key
                    // press.
                    OnQualityItemClick(menuItem, RemoteViewerVncPanel.VncPixelFormat.PFFullColor);
                    return;
                }

                if (menuItem == pnlMenuItem256Colors)
                {
                    OnQualityItemClick(menuItem, RemoteViewerVncPanel.VncPixelFormat.PF256Colors);
                    return;
                }

                if (menuItem == pnlMenuItem128Grey)
                {
                    OnQualityItemClick(menuItem, RemoteViewerVncPanel.VncPixelFormat.PF128HalfGreyHalfColor);
                    return;
                }

                if (menuItem == pnlMenuItemGreyLightness)
                {
                    OnQualityItemClick(menuItem, RemoteViewerVncPanel.VncPixelFormat.PF256GreyColorsLightness);
                    return;
                }

                if (menuItem == pnlMenuItemGreyAverage)
                {
                    OnQualityItemClick(menuItem, RemoteViewerVncPanel.VncPixelFormat.PF256GreyColorsAverage);
                    return;
                }

                if (menuItem == pnlMenuItemGreyLuminosity)
                {
                    OnQualityItemClick(menuItem, RemoteViewerVncPanel.VncPixelFormat.PF256GreyColorsLuminosity);
                    return;
                }

                if (menuItem == pnlMenuItem224Grey)
                {
                    OnQualityItemClick(menuItem, RemoteViewerVncPanel.VncPixelFormat.PF224GreyCustomColor);
                    return;
                }

                if (menuItem == pnlMenuItem8Grey)
                {
                    OnQualityItemClick(menuItem, RemoteViewerVncPanel.VncPixelFormat.PF8GreyCustomColor);
                    return;
                }

                if (menuItem == pnlMenuItem64Colors)
                {
                    OnQualityItemClick(menuItem, RemoteViewerVncPanel.VncPixelFormat.PF64Colors);
                    return;
                }

                if (menuItem == pnlMenuItemToggleFullscreen)
                {
                    OnToggleFullscreenClick(menuItem, EventArgs.Empty);
                    return;
                }

                if (menuItem == pnlMenuItemSwitchMonitor)
                {
                    // Passing the panel means Enter on this row always switches the monitor; Right
                    // is the key that opens the monitor selection.
                    OnNextMonitorClick(menuItem, EventArgs.Empty);
                    return;
                }

                if (menuItem == pnlMenuItemRefresh)
                {
                    OnRefreshClick(pnlMenuItemRefresh, EventArgs.Empty);
                    return;
                }

                if (menuItem == pnlMenuItemDualMonitor)
                {
                    OnDualMonitorClick(pnlMenuItemDualMonitor, EventArgs.Empty);
                    return;
                }

                if (menuItem == pnlMenuItemClose)
                {
                    OnCloseClick(pnlMenuItemClose, EventArgs.Empty);
                    return;
                }

                if (menuItem == pnlMenuItemAllMonitors)
                {
                    OnAllMonitorsClick(pnlMenuItemAllMonitors, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Methods to enable some menu items and mark the defined one as active one
        /// </summary>
        /// <param name="pixelFormat"></param>
        internal void SetActivePixelFormat(RemoteViewerVncPanel.VncPixelFormat pixelFormat)
        {
            // Called by the owner once the server has reported its active format.
            using (new RVTrace(myTraceDomain, "SetActivePixelFormat"))
            {
                // enable the 128 greys, 224 greys and mono 8 menu option
                EnableGreyScalesUpTo224Grey(true);

                // The check image moves to the reported format regardless of how the format was
                // chosen.
                SetQualityMenuItemChecked(pixelFormat);
            }
        }

        /// <summary>
        /// Updates the quality menu item checked state for the specified pixel format
        /// </summary>
        internal void SetQualityMenuItemChecked(RemoteViewerVncPanel.VncPixelFormat pixelFormat)
        {
            using (new RVTrace(myTraceDomain, "SetQualityMenuItemChecked"))
            {
                // At most one label gets the image, since each format appears once; a format that
                // is not in the map clears every check.
                foreach (KeyValuePair<Label, RemoteViewerVncPanel.VncPixelFormat> kvp in myItemCheckedList)
                {
                    kvp.Key.Image = pixelFormat == kvp.Value ? Resources.MenuItemChecked : null;
                    if ((myTestMode & TESTMODE_MARKCHECKEDMENUITEMS) != 0)
                    {
                        // In test mode a star also marks the checked row as text, next to the
                        // image.
                        kvp.Key.Text = pixelFormat == kvp.Value ? "*" : string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Called to indicate if enhanced connection quality (gray level) options shall be available
        /// </summary>
        /// <param name="serverSupportsGreyScalesUpTo224Grey">true if the server supports grey scales up to 224 grey</param>
        internal void EnableGreyScalesUpTo224Grey(bool serverSupportsGreyScalesUpTo224Grey)
        {
            // store value to retrieve it in other method calls
            myServerSupportsGreyScalesUpTo224Grey = serverSupportsGreyScalesUpTo224Grey;

            // make visible the additional connection quality menu items
            AdjustQualityOptionsMenu();
        }

        /// <summary>
        /// Adjusts the display options area
        /// </summary>
        internal void AdjustQualityOptionsMenu()
        {
            // Connection qualities that cause colour banding or artefacts are not offered among the display options.
            // item always visible
            pnlMenuItemFullColor.Visible = true;

            // The colour rows at 256 and 64 are shown when the server does not report grey scale
            // support or when all options are requested.
            pnlMenuItem256Colors.Visible =
                ShowAllQualityOptions ||
                !myServerSupportsGreyScalesUpTo224Grey;
            pnlMenuItem64Colors.Visible =
                ShowAllQualityOptions ||
                !myServerSupportsGreyScalesUpTo224Grey;

            // 128 grey scales visible depending on the size.x of the color profile
            pnlMenuItem128Grey.Visible =
                myServerSupportsGreyScalesUpTo224Grey ||
                ShowAllQualityOptions;

            // 256 grey color profiles either visible or new menu item visible
            pnlMenuItemGreyLightness.Visible = ShowAllQualityOptions;
            // Lightness, average, 224 grey and 8 grey appear only when all options are requested.
            pnlMenuItemGreyAverage.Visible = ShowAllQualityOptions;
            pnlMenuItemGreyLuminosity.Visible =
                myServerSupportsGreyScalesUpTo224Grey ||
                ShowAllQualityOptions;

            // new menu item for 224 grey color profile depending on color profiles
            pnlMenuItem224Grey.Visible = ShowAllQualityOptions;

            // grayscale 8 bit menu item visibility
            pnlMenuItem8Grey.Visible = ShowAllQualityOptions;

            // With all options the rows carry their technical format names.
            if (ShowAllQualityOptions)
            {
                // RDDGs are caching whether to use object host data or those from the provider (see SipDisplayDataHandler).
                // Therefore ensure updating the UI text here, although having configured same texts.
                lblMenuItemFullColor.Text = Resources.MENU_FULLCOLOR;
                lblMenuItem256Colors.Text = Resources.MENU_256COLORS;
                lblMenuItem64Colors.Text = Resources.MENU_64COLORS;
                lblMenuItem128Grey.Text = Resources.MENU_128GREY;
                lblMenuItemGreyLuminosity.Text = Resources.MENU_GREYLUMINOSITY;
            }
            else // tweak names according to available profiles
            {
                // Otherwise the three visible rows are named as high, medium and low quality.
                lblMenuItemFullColor.Text = ExpertI.Resources.QUALITY_HIGH;
                lblMenuItem256Colors.Text = ExpertI.Resources.QUALITY_MEDIUM;
                lblMenuItem64Colors.Text = ExpertI.Resources.QUALITY_LOW;
                if (myServerSupportsGreyScalesUpTo224Grey)
                {
                    // With server support the visible rows are full colour, 128 grey and
                    // luminosity, so they get their own names.
                    lblMenuItemFullColor.Text = Resources.MENU_HIGHFULLCOLOR;
                    lblMenuItem128Grey.Text = Resources.MENU_MEDIUMCOMPRESSED;
                    lblMenuItemGreyLuminosity.Text = Resources.MENU_LOWGREYSCALE;
                }
            }
        }

        /// <summary>
        /// Overriden WndProc method to catch key response
        /// </summary>
        /// <param name="m">Message</param>
        protected override void WndProc(ref Message m)
        {
            // Standard Win32 message and virtual key codes compared against the message and its
            // WParam.
            const int WM_KEYDOWN = 0x0100;
            const int VK_RETURN = 0x0D;
            const int VK_LEFT = 0x25;
            const int VK_UP = 0x26;
            const int VK_RIGHT = 0x27;
            const int VK_DOWN = 0x28;
            const int VK_ESCAPE = 0x1B;

            // react on key down event, handle menu navigation
            if (m.Msg == WM_KEYDOWN)
            {
                // Handled keys return before the base call so the form does not process them
                // again; unhandled keys fall through to base.WndProc.
                if (m.WParam == (IntPtr)VK_DOWN || m.WParam == (IntPtr)VK_UP)
                {
                    // Down moves forward through the children and Up moves back.
                    int step = m.WParam == (IntPtr)VK_DOWN ? 1 : -1;

                    // Down arrow key leads to model menu if only icon is shown
                    if (!pnlMenuItems.Visible)
                    {
                        // With only the icon in view, Up or Down opens the menu and highlights the
                        // first child of the item panel.
                        ShowClientMenu();
                        OnMenuItemMouseEnter(pnlMenuItems.Controls[0], EventArgs.Empty);
                    }
                    else if (pnlMonitorSelection.Visible)
                    {
                        // While the monitor selection panel is open, Up and Down move its
                        // selection instead of the menu.
                        myMonitorSelectionControl.ShowMonitorAsSelected(step);
                    }
                    else if (mySelectedMenuItem == null)
                    {
                        OnMenuItemMouseEnter(pnlMenuItems.Controls[0], EventArgs.Empty);
                    }
                    else
                    {
                        // GetNextMenuItem stays inside the current parent, so navigation within
                        // the quality submenu never leaves it.
                        OnMenuItemMouseEnter(GetNextMenuItem(mySelectedMenuItem, step), EventArgs.Empty);
                    }
                    return;
                }
                else if (m.WParam == (IntPtr)VK_RIGHT)
                {
                    // move focus into the quality submenu or open the monitor selection menu
                    if (mySelectedMenuItem == pnlMenuItemQualityMode && pnlMenuItemsQualities.Visible)
                    {
                        // Right on the quality row moves the highlight to the first quality row.
                        OnMenuItemMouseEnter(pnlMenuItemsQualities.Controls[0], EventArgs.Empty);
                        return;
                    }
                    else if (mySelectedMenuItem == pnlMenuItemSwitchMonitor && HasToShowMonitorSelectionDialog())
                    {
                        // Right on the switch-monitor row opens the monitor selection and clears
                        // the highlight, so Up and Down now go to the selection control.
                        ShowMonitorSelectionDialog();
                        mySelectedMenuItem = null;
                        DeselectAllInMenu(pnlMenuItems);
                    }
                }
                else if (m.WParam == (IntPtr)VK_LEFT)
                {
                    // close monitor selection menu
                    if (pnlMonitorSelection.Visible)
                    {
                        // Left first closes the monitor selection panel and otherwise leaves the
                        // quality submenu.
                        CloseMonitorSelectionMenu();
                    }
                    else if (HideQualitiesMenu())
                    {
                        // HideQualitiesMenu returns true only when the selection was inside the
                        // submenu, and then the quality row takes the highlight.
                        mySelectedMenuItem = SelectMenuItem(pnlMenuItemQualityMode);
                    }
                }
                else if (m.WParam == (IntPtr)VK_ESCAPE)
                {
                    // Escape closes one level per press: the quality submenu, then the monitor
                    // selection, then the main menu.
                    if (pnlMenuItemsQualities.Visible)
                    {
                        HideQualitiesMenu();
                        return;
                    }
                    else if (pnlMonitorSelection.Visible)
                    {
                        CloseMonitorSelectionMenu();
                        return;
                    }
                    else if (pnlMenuItems.Visible)
                    {
                        HideMenu();
                        return;
                    }
                }
                // return / enter key. Handle monitor selection dialog or launch command
                else if (m.WParam == (IntPtr)VK_RETURN)
                {
                    if (pnlMonitorSelection.Visible)
                    {
                        // Enter in the selection panel is handed to its control, and the message
                        // then still reaches base.WndProc.
                        myMonitorSelectionControl.HandleSelectMonitor();
                    }
                    else if (mySelectedMenuItem != null && mySelectedMenuItem.Parent.Visible) // prevent launching invisible functions like the monitor selection
                    {
                        // Runs the command of the highlighted row and skips base processing.
                        LaunchCommand(mySelectedMenuItem);
                        return;
                    }
                }
            }

            // Messages not consumed above, including unhandled keys, keep their normal form
            // behaviour.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Hides the quality menu and moves to the parent menu item if necessary.
        /// </summary>
        private bool HideQualitiesMenu()
        {
            // Reports whether the selection was inside the submenu, so the caller can move the
            // highlight to the parent.
            bool qualitySelected = false;
            if (mySelectedMenuItem != null && mySelectedMenuItem.Parent == pnlMenuItemsQualities)
            {
                // The first child of the quality row is its shortcut label, which resolves to the
                // row panel; this call also makes the submenu visible, so the hide must follow it.
                OnMenuItemMouseEnter(pnlMenuItemQualityMode.Controls[0], EventArgs.Empty);
                qualitySelected = true;
            }
            // Runs after the highlight change, since OnMenuItemMouseEnter reopens the submenu for
            // the quality row.
            pnlMenuItemsQualities.Visible = false;
            return qualitySelected;
        }

        /// <summary>
        /// Calculates the next menu item based on the given offset.
        /// Wraps the selection from top to bottom.
        /// </summary>
        private Control GetNextMenuItem(Control item, int offset)
        {
            // Index within the same parent plus offset; with eight children, index 7 plus 1 wraps
            // to 0, and 0 minus 1 wraps to 7.
            int nextIndex = item.Parent.Controls.GetChildIndex(item) + offset;

            if (nextIndex >= item.Parent.Controls.Count)
            {
                nextIndex = 0;
            }
            if (nextIndex < 0)
            {
                nextIndex = item.Parent.Controls.Count - 1;
            }
            Control newItem = item.Parent.Controls[nextIndex];
            // The separator and hidden rows are skipped by recursing from the skipped item in the
            // same direction until a visible row is found.
            if (newItem != lblSeparator && newItem.Visible)
            {
                return newItem;
            }
            return GetNextMenuItem(newItem, offset);
        }

        /// <summary>
        /// Called when a desktop capture is available.
        /// </summary>
        /// <param name="bitmap">The desktop image.</param>
        internal void DesktopCatureDataAvailable(Bitmap bitmap, int scaleFactor)
        {
            using (new RVTrace(myTraceDomain, "DesktopCatureDataAvailable"))
            {
                // Captures arriving after the panel was closed are dropped, since the control is
                // then null.
                if (myMonitorSelectionControl != null)
                {
                    myMonitorSelectionControl.DesktopCatureDataAvailable(bitmap, scaleFactor);
                }
            }
        }

        /// <summary>
        /// Checks if the monitor selection dialog can be displayed.
        /// </summary>
        /// <returns></returns>
        private bool HasToShowMonitorSelectionDialog()
        {
            using (new RVTrace(myTraceDomain, "HasToShowMonitorSelectionDialog"))
            {
                // True when the monitors left after exclusion reach the configured minimum, for
                // example 3 of a minimum of 3; without a configuration only the test flag can
                // enable it.
                return ((MonitorConfiguration != null &&
                    MonitorConfiguration.GetNumberOfMonitorsExceptExcluded() >= MonitorConfiguration.MonitorSelectionMinMonitors) ||
                    (myTestMode & TESTMODE_ALWAYSSHOWMONITORSELECTION) != 0);
            }
        }

        /// <summary>
        /// Displays the MonitorSelection menu item.
        /// </summary>
        private void ShowMonitorSelectionDialog()
        {
            using (new RVTrace(myTraceDomain, "ShowMonitorSelectionDialog"))
            {
                // An existing control is disposed before a new one replaces it, so only one is
                // ever attached.
                if (myMonitorSelectionControl != null)
                {
                    myMonitorSelectionControl.Dispose();
                }

                pnlMonitorSelection.Visible = true;
                pnlMonitorSelection.BringToFront();
                // Places the panel 5 pixels above the switch-monitor row, clamped at 0, and in
                // front of the other panels.
                pnlMonitorSelection.Top = Math.Max(pnlMenuItems.Top + pnlMenuItemSwitchMonitor.Top - 5, 0);

                // The control fills the inner display panel and is built from the current
                // configuration and colour handler.
                myMonitorSelectionControl = new MonitorSelectionControl(MonitorConfiguration, myFontAndColorHandler)
                {
                    Dock = DockStyle.Fill,
                    Name = "MonitorSelectionControl"
                };

                if ((myTestMode & TESTMODE_MONITORSELECTION_LEFTALIGNEDSCREENIMAGES) != 0)
                {
                    myMonitorSelectionControl.ImageDisplayMode = PictureBoxSizeMode.Normal;
                }

                // Marks the currently shown monitor; -1 is passed through when none was set.
                myMonitorSelectionControl.InitializeDisplay(CurrentMonitor);

                pnlMonitorSelection.BackColor = myMonitorSelectionControl.BackColor;
                // Outer size is the control's minimum plus the inner padding on both sides plus a
                // one-pixel frame on each side; with padding 20 and a minimum of 200 by 30 that
                // gives 242 by 72. The padding used here is read before SetMonitorSelectionStyle
                // runs.
                pnlMonitorSelection.Size = new Size(myMonitorSelectionControl.MinimumSize.Width + 2 * pnlMonitorDisplay.Padding.All + 2,
                    myMonitorSelectionControl.MinimumSize.Height + 2 * pnlMonitorDisplay.Padding.All + 2);

                myFontAndColorHandler.SetMonitorSelectionStyle(pnlMonitorSelection, pnlMonitorDisplay);

                // fill it with MonitorSelectionControl
                pnlMonitorDisplay.Controls.Add(myMonitorSelectionControl);

                // A capture is requested only when there is a subscriber; the image comes back
                // later through DesktopCatureDataAvailable.
                if (DesktopCaptureRequired != null)
                {
                    // Have an additional margin measured in number of monitors around the extended client area.
                    var eventArgs = new MonitorSelectionEventArgs(MonitorConfiguration != null ? MonitorConfiguration.MonitorSelectionScaleFactor : 20);
                    // Raised after the control is attached, so an answer that arrives at once
                    // still finds the control.
                    DesktopCaptureRequired(this, eventArgs);
                }

                // Forwards the control's selection with this dialog as the sender; the handler is
                // added after the capture request and goes away with the disposed control.
                myMonitorSelectionControl.MonitorSelected += (sender, ev) =>
                {
                    if (MonitorSelected != null)
                    {
                        MonitorSelected(this, ev);
                    }
                };
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            pnlMenu = new Panel();
            pnlMonitorSelection = new Panel();
            pnlMonitorDisplay = new Panel();
            pnlMenuItemsQualities = new FlowLayoutPanel();
            pnlMenuItemFullColor = new Panel();
            lblCheckFullColor = new Label();
            lblMenuItemFullColor = new Label();
            pnlMenuItem256Colors = new Panel();
            lblCheck256Color = new Label();
            lblMenuItem256Colors = new Label();
            pnlMenuItem64Colors = new Panel();
            lblCheck64Color = new Label();
            lblMenuItem64Colors = new Label();
            pnlMenuItem128Grey = new Panel();
            lblCheck128Grey = new Label();
            lblMenuItem128Grey = new Label();
            pnlMenuItemGreyLightness = new Panel();
            lblCheckGreyLightness = new Label();
            lblMenuItemGreyLightness = new Label();
            pnlMenuItemGreyAverage = new Panel();
            lblCheckGreyAverage = new Label();
            lblMenuItemGreyAverage = new Label();
            pnlMenuItemGreyLuminosity = new Panel();
            lblCheckGreyLuminosity = new Label();
            lblMenuItemGreyLuminosity = new Label();
            pnlMenuItem224Grey = new Panel();
            lblCheck224Grey = new Label();
            lblMenuItem224Grey = new Label();
            pnlMenuItem8Grey = new Panel();
            lblCheck8Grey = new Label();
            lblMenuItem8Grey = new Label();
            pnlMenuItems = new FlowLayoutPanel();
            pnlMenuItemToggleFullscreen = new Panel();
            lblToggleFullscreen = new Label();
            lblShortcutToggleFullscreen = new Label();
            pnlMenuItemSwitchMonitor = new Panel();
            lblNextMonitor = new Label();
            lblShortcutNextMonitor = new Label();
            pnlMenuItemAllMonitors = new Panel();
            lblAllMonitors = new Label();
            lblShortcutAllMonitors = new Label();
            pnlMenuItemDualMonitor = new Panel();
            lblDualMonitor = new Label();
            lblShortcutDualMonitor = new Label();
            pnlMenuItemQualityMode = new Panel();
            lblShortcutQualityMode = new Label();
            lblQualityMode = new Label();
            pnlMenuItemRefresh = new Panel();
            lblRefresh = new Label();
            lblShortcutRefresh = new Label();
            lblSeparator = new Label();
            pnlMenuItemClose = new Panel();
            lblShortcutClose = new Label();
            lblClose = new Label();
            pnlMenuIcon = new Panel();
            btnClientMenu = new PictureBox();
            timerRollIn = new Timer(components);
            timerRollOut = new Timer(components);
            timerMenuIconShown = new Timer(components);
            pnlMenu.SuspendLayout();
            pnlMonitorSelection.SuspendLayout();
            pnlMenuItemsQualities.SuspendLayout();
            pnlMenuItemFullColor.SuspendLayout();
            pnlMenuItem256Colors.SuspendLayout();
            pnlMenuItem64Colors.SuspendLayout();
            pnlMenuItem128Grey.SuspendLayout();
            pnlMenuItemGreyLightness.SuspendLayout();
            pnlMenuItemGreyAverage.SuspendLayout();
            pnlMenuItemGreyLuminosity.SuspendLayout();
            pnlMenuItem224Grey.SuspendLayout();
            pnlMenuItem8Grey.SuspendLayout();
            pnlMenuItems.SuspendLayout();
            pnlMenuItemToggleFullscreen.SuspendLayout();
            pnlMenuItemSwitchMonitor.SuspendLayout();
            pnlMenuItemAllMonitors.SuspendLayout();
            pnlMenuItemDualMonitor.SuspendLayout();
            pnlMenuItemQualityMode.SuspendLayout();
            pnlMenuItemRefresh.SuspendLayout();
            pnlMenuItemClose.SuspendLayout();
            pnlMenuIcon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)btnClientMenu).BeginInit();
            SuspendLayout();
            //
            // pnlMenu
            //
            pnlMenu.AutoSize = true;
            pnlMenu.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            pnlMenu.BackColor = Color.Transparent;
            pnlMenu.Controls.Add(pnlMonitorSelection);
            pnlMenu.Controls.Add(pnlMenuItemsQualities);
            pnlMenu.Controls.Add(pnlMenuItems);
            pnlMenu.Controls.Add(pnlMenuIcon);
            pnlMenu.Location = new Point(0, 0);
            pnlMenu.Name = "pnlMenu";
            pnlMenu.Size = new Size(643, 379);
            pnlMenu.TabIndex = 1;
            //
            // pnlMonitorSelection
            //
            pnlMonitorSelection.BackColor = Color.Gray;
            pnlMonitorSelection.Controls.Add(pnlMonitorDisplay);
            pnlMonitorSelection.Location = new Point(359, 51);
            pnlMonitorSelection.Name = "pnlMonitorSelection";
            pnlMonitorSelection.Size = new Size(246, 74);
            pnlMonitorSelection.TabIndex = 15;
            pnlMonitorSelection.Visible = false;
            //
            // pnlMonitorDisplay
            //
            pnlMonitorDisplay.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlMonitorDisplay.BackColor = Color.LightGray;
            pnlMonitorDisplay.Location = new Point(1, 1);
            pnlMonitorDisplay.Name = "pnlMonitorDisplay";
            pnlMonitorDisplay.Padding = new Padding(20);
            pnlMonitorDisplay.Size = new Size(244, 72);
            pnlMonitorDisplay.TabIndex = 0;
            //
            // pnlMenuItemsQualities
            //
            pnlMenuItemsQualities.AutoSize = true;
            pnlMenuItemsQualities.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            pnlMenuItemsQualities.Controls.Add(pnlMenuItemFullColor);
            pnlMenuItemsQualities.Controls.Add(pnlMenuItem256Colors);
            pnlMenuItemsQualities.Controls.Add(pnlMenuItem64Colors);
            pnlMenuItemsQualities.Controls.Add(pnlMenuItem128Grey);
            pnlMenuItemsQualities.Controls.Add(pnlMenuItemGreyLightness);
            pnlMenuItemsQualities.Controls.Add(pnlMenuItemGreyAverage);
            pnlMenuItemsQualities.Controls.Add(pnlMenuItemGreyLuminosity);
            pnlMenuItemsQualities.Controls.Add(pnlMenuItem224Grey);
            pnlMenuItemsQualities.Controls.Add(pnlMenuItem8Grey);
            pnlMenuItemsQualities.FlowDirection = FlowDirection.TopDown;
            pnlMenuItemsQualities.Location = new Point(358, 131);
            pnlMenuItemsQualities.Name = "pnlMenuItemsQualities";
            pnlMenuItemsQualities.Padding = new Padding(0, 1, 0, 1);
            pnlMenuItemsQualities.Size = new Size(282, 245);
            pnlMenuItemsQualities.TabIndex = 14;
            pnlMenuItemsQualities.Visible = false;
            //
            // pnlMenuItemFullColor
            //
            pnlMenuItemFullColor.BackColor = SystemColors.Control;
            pnlMenuItemFullColor.Controls.Add(lblCheckFullColor);
            pnlMenuItemFullColor.Controls.Add(lblMenuItemFullColor);
            pnlMenuItemFullColor.Location = new Point(1, 1);
            pnlMenuItemFullColor.Margin = new Padding(1, 0, 1, 0);
            pnlMenuItemFullColor.Name = "pnlMenuItemFullColor";
            pnlMenuItemFullColor.Size = new Size(280, 27);
            pnlMenuItemFullColor.TabIndex = 16;
            //
            // lblCheckFullColor
            //
            lblCheckFullColor.BackColor = Color.Transparent;
            lblCheckFullColor.FlatStyle = FlatStyle.Flat;
            lblCheckFullColor.Location = new Point(0, 0);
            lblCheckFullColor.Margin = new Padding(0);
            lblCheckFullColor.Name = "lblCheckFullColor";
            lblCheckFullColor.Padding = new Padding(3, 0, 0, 0);
            lblCheckFullColor.Size = new Size(30, 27);
            lblCheckFullColor.TabIndex = 11;
            lblCheckFullColor.TextAlign = ContentAlignment.MiddleLeft;
            lblCheckFullColor.UseMnemonic = false;
            lblCheckFullColor.MouseEnter += OnMenuItemMouseEnter;
            lblCheckFullColor.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblMenuItemFullColor
            //
            lblMenuItemFullColor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblMenuItemFullColor.BackColor = Color.Transparent;
            lblMenuItemFullColor.FlatStyle = FlatStyle.Flat;
            lblMenuItemFullColor.ImageAlign = ContentAlignment.MiddleLeft;
            lblMenuItemFullColor.Location = new Point(32, 0);
            lblMenuItemFullColor.Margin = new Padding(0);
            lblMenuItemFullColor.Name = "lblMenuItemFullColor";
            lblMenuItemFullColor.Padding = new Padding(3, 0, 0, 0);
            lblMenuItemFullColor.Size = new Size(247, 27);
            lblMenuItemFullColor.TabIndex = 10;
            lblMenuItemFullColor.Text = "<fullcolor>";
            lblMenuItemFullColor.TextAlign = ContentAlignment.MiddleLeft;
            lblMenuItemFullColor.UseMnemonic = false;
            lblMenuItemFullColor.MouseEnter += OnMenuItemMouseEnter;
            lblMenuItemFullColor.MouseLeave += OnMenuItemMouseLeave;
            //
            // pnlMenuItem256Colors
            //
            pnlMenuItem256Colors.BackColor = SystemColors.Control;
            pnlMenuItem256Colors.Controls.Add(lblCheck256Color);
            pnlMenuItem256Colors.Controls.Add(lblMenuItem256Colors);
            pnlMenuItem256Colors.Location = new Point(1, 28);
            pnlMenuItem256Colors.Margin = new Padding(1, 0, 1, 0);
            pnlMenuItem256Colors.Name = "pnlMenuItem256Colors";
            pnlMenuItem256Colors.Size = new Size(280, 27);
            pnlMenuItem256Colors.TabIndex = 17;
            //
            // lblCheck256Color
            //
            lblCheck256Color.BackColor = Color.Transparent;
            lblCheck256Color.FlatStyle = FlatStyle.Flat;
            lblCheck256Color.Location = new Point(0, 0);
            lblCheck256Color.Margin = new Padding(0);
            lblCheck256Color.Name = "lblCheck256Color";
            lblCheck256Color.Padding = new Padding(3, 0, 0, 0);
            lblCheck256Color.Size = new Size(30, 27);
            lblCheck256Color.TabIndex = 12;
            lblCheck256Color.TextAlign = ContentAlignment.MiddleLeft;
            lblCheck256Color.UseMnemonic = false;
            lblCheck256Color.MouseEnter += OnMenuItemMouseEnter;
            lblCheck256Color.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblMenuItem256Colors
            //
            lblMenuItem256Colors.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblMenuItem256Colors.BackColor = Color.Transparent;
            lblMenuItem256Colors.FlatStyle = FlatStyle.Flat;
            lblMenuItem256Colors.ImageAlign = ContentAlignment.MiddleLeft;
            lblMenuItem256Colors.Location = new Point(32, 0);
            lblMenuItem256Colors.Margin = new Padding(0);
            lblMenuItem256Colors.Name = "lblMenuItem256Colors";
            lblMenuItem256Colors.Padding = new Padding(3, 0, 0, 0);
            lblMenuItem256Colors.Size = new Size(247, 27);
            lblMenuItem256Colors.TabIndex = 10;
            lblMenuItem256Colors.Text = "<256colors>";
            lblMenuItem256Colors.TextAlign = ContentAlignment.MiddleLeft;
            lblMenuItem256Colors.UseMnemonic = false;
            lblMenuItem256Colors.MouseEnter += OnMenuItemMouseEnter;
            lblMenuItem256Colors.MouseLeave += OnMenuItemMouseLeave;
            //
            // pnlMenuItem64Colors
            //
            pnlMenuItem64Colors.BackColor = SystemColors.Control;
            pnlMenuItem64Colors.Controls.Add(lblCheck64Color);
            pnlMenuItem64Colors.Controls.Add(lblMenuItem64Colors);
            pnlMenuItem64Colors.Location = new Point(1, 55);
            pnlMenuItem64Colors.Margin = new Padding(1, 0, 1, 0);
            pnlMenuItem64Colors.Name = "pnlMenuItem64Colors";
            pnlMenuItem64Colors.Size = new Size(280, 27);
            pnlMenuItem64Colors.TabIndex = 18;
            //
            // lblCheck64Color
            //
            lblCheck64Color.BackColor = Color.Transparent;
            lblCheck64Color.FlatStyle = FlatStyle.Flat;
            lblCheck64Color.Location = new Point(0, 0);
            lblCheck64Color.Margin = new Padding(0);
            lblCheck64Color.Name = "lblCheck64Color";
            lblCheck64Color.Padding = new Padding(3, 0, 0, 0);
            lblCheck64Color.Size = new Size(30, 27);
            lblCheck64Color.TabIndex = 12;
            lblCheck64Color.TextAlign = ContentAlignment.MiddleLeft;
            lblCheck64Color.UseMnemonic = false;
            lblCheck64Color.MouseEnter += OnMenuItemMouseEnter;
            lblCheck64Color.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblMenuItem64Colors
            //
            lblMenuItem64Colors.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblMenuItem64Colors.BackColor = Color.Transparent;
            lblMenuItem64Colors.FlatStyle = FlatStyle.Flat;
            lblMenuItem64Colors.ImageAlign = ContentAlignment.MiddleLeft;
            lblMenuItem64Colors.Location = new Point(32, 0);
            lblMenuItem64Colors.Margin = new Padding(0);
            lblMenuItem64Colors.Name = "lblMenuItem64Colors";
            lblMenuItem64Colors.Padding = new Padding(3, 0, 0, 0);
            lblMenuItem64Colors.Size = new Size(247, 27);
            lblMenuItem64Colors.TabIndex = 10;
            lblMenuItem64Colors.Text = "<64colors>";
            lblMenuItem64Colors.TextAlign = ContentAlignment.MiddleLeft;
            lblMenuItem64Colors.UseMnemonic = false;
            lblMenuItem64Colors.MouseEnter += OnMenuItemMouseEnter;
            lblMenuItem64Colors.MouseLeave += OnMenuItemMouseLeave;
            //
            // pnlMenuItem128Grey
            //
            pnlMenuItem128Grey.BackColor = SystemColors.Control;
            pnlMenuItem128Grey.Controls.Add(lblCheck128Grey);
            pnlMenuItem128Grey.Controls.Add(lblMenuItem128Grey);
            pnlMenuItem128Grey.Location = new Point(1, 82);
            pnlMenuItem128Grey.Margin = new Padding(1, 0, 1, 0);
            pnlMenuItem128Grey.Name = "pnlMenuItem128Grey";
            pnlMenuItem128Grey.Size = new Size(280, 27);
            pnlMenuItem128Grey.TabIndex = 17;
            //
            // lblCheck128Grey
            //
            lblCheck128Grey.BackColor = Color.Transparent;
            lblCheck128Grey.FlatStyle = FlatStyle.Flat;
            lblCheck128Grey.Location = new Point(0, 0);
            lblCheck128Grey.Margin = new Padding(0);
            lblCheck128Grey.Name = "lblCheck128Grey";
            lblCheck128Grey.Padding = new Padding(3, 0, 0, 0);
            lblCheck128Grey.Size = new Size(30, 27);
            lblCheck128Grey.TabIndex = 12;
            lblCheck128Grey.TextAlign = ContentAlignment.MiddleLeft;
            lblCheck128Grey.UseMnemonic = false;
            lblCheck128Grey.MouseEnter += OnMenuItemMouseEnter;
            lblCheck128Grey.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblMenuItem128Grey
            //
            lblMenuItem128Grey.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblMenuItem128Grey.BackColor = Color.Transparent;
            lblMenuItem128Grey.FlatStyle = FlatStyle.Flat;
            lblMenuItem128Grey.Location = new Point(32, 0);
            lblMenuItem128Grey.Margin = new Padding(0);
            lblMenuItem128Grey.Name = "lblMenuItem128Grey";
            lblMenuItem128Grey.Padding = new Padding(3, 0, 0, 0);
            lblMenuItem128Grey.Size = new Size(247, 27);
            lblMenuItem128Grey.TabIndex = 10;
            lblMenuItem128Grey.Text = "<128grey>";
            lblMenuItem128Grey.TextAlign = ContentAlignment.MiddleLeft;
            lblMenuItem128Grey.UseMnemonic = false;
            lblMenuItem128Grey.MouseEnter += OnMenuItemMouseEnter;
            lblMenuItem128Grey.MouseLeave += OnMenuItemMouseLeave;
            //
            // pnlMenuItemGreyLightness
            //
            pnlMenuItemGreyLightness.BackColor = SystemColors.Control;
            pnlMenuItemGreyLightness.Controls.Add(lblCheckGreyLightness);
            pnlMenuItemGreyLightness.Controls.Add(lblMenuItemGreyLightness);
            pnlMenuItemGreyLightness.Location = new Point(1, 109);
            pnlMenuItemGreyLightness.Margin = new Padding(1, 0, 1, 0);
            pnlMenuItemGreyLightness.Name = "pnlMenuItemGreyLightness";
            pnlMenuItemGreyLightness.Size = new Size(280, 27);
            pnlMenuItemGreyLightness.TabIndex = 17;
            //
            // lblCheckGreyLightness
            //
            lblCheckGreyLightness.BackColor = Color.Transparent;
            lblCheckGreyLightness.FlatStyle = FlatStyle.Flat;
            lblCheckGreyLightness.Location = new Point(0, 0);
            lblCheckGreyLightness.Margin = new Padding(0);
            lblCheckGreyLightness.Name = "lblCheckGreyLightness";
            lblCheckGreyLightness.Padding = new Padding(3, 0, 0, 0);
            lblCheckGreyLightness.Size = new Size(30, 27);
            lblCheckGreyLightness.TabIndex = 12;
            lblCheckGreyLightness.TextAlign = ContentAlignment.MiddleLeft;
            lblCheckGreyLightness.UseMnemonic = false;
            lblCheckGreyLightness.MouseEnter += OnMenuItemMouseEnter;
            lblCheckGreyLightness.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblMenuItemGreyLightness
            //
            lblMenuItemGreyLightness.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblMenuItemGreyLightness.BackColor = Color.Transparent;
            lblMenuItemGreyLightness.FlatStyle = FlatStyle.Flat;
            lblMenuItemGreyLightness.Location = new Point(32, 0);
            lblMenuItemGreyLightness.Margin = new Padding(0);
            lblMenuItemGreyLightness.Name = "lblMenuItemGreyLightness";
            lblMenuItemGreyLightness.Padding = new Padding(3, 0, 0, 0);
            lblMenuItemGreyLightness.Size = new Size(247, 27);
            lblMenuItemGreyLightness.TabIndex = 10;
            lblMenuItemGreyLightness.Text = "<greylightness>";
            lblMenuItemGreyLightness.TextAlign = ContentAlignment.MiddleLeft;
            lblMenuItemGreyLightness.UseMnemonic = false;
            lblMenuItemGreyLightness.MouseEnter += OnMenuItemMouseEnter;
            lblMenuItemGreyLightness.MouseLeave += OnMenuItemMouseLeave;
            //
            // pnlMenuItemGreyAverage
            //
            pnlMenuItemGreyAverage.BackColor = SystemColors.Control;
            pnlMenuItemGreyAverage.Controls.Add(lblCheckGreyAverage);
            pnlMenuItemGreyAverage.Controls.Add(lblMenuItemGreyAverage);
            pnlMenuItemGreyAverage.Location = new Point(1, 136);
            pnlMenuItemGreyAverage.Margin = new Padding(1, 0, 1, 0);
            pnlMenuItemGreyAverage.Name = "pnlMenuItemGreyAverage";
            pnlMenuItemGreyAverage.Size = new Size(280, 27);
            pnlMenuItemGreyAverage.TabIndex = 17;
            //
            // lblCheckGreyAverage
            //
            lblCheckGreyAverage.BackColor = Color.Transparent;
            lblCheckGreyAverage.FlatStyle = FlatStyle.Flat;
            lblCheckGreyAverage.Location = new Point(0, 0);
            lblCheckGreyAverage.Margin = new Padding(0);
            lblCheckGreyAverage.Name = "lblCheckGreyAverage";
            lblCheckGreyAverage.Padding = new Padding(3, 0, 0, 0);
            lblCheckGreyAverage.Size = new Size(30, 27);
            lblCheckGreyAverage.TabIndex = 12;
            lblCheckGreyAverage.TextAlign = ContentAlignment.MiddleLeft;
            lblCheckGreyAverage.UseMnemonic = false;
            lblCheckGreyAverage.MouseEnter += OnMenuItemMouseEnter;
            lblCheckGreyAverage.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblMenuItemGreyAverage
            //
            lblMenuItemGreyAverage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblMenuItemGreyAverage.BackColor = Color.Transparent;
            lblMenuItemGreyAverage.FlatStyle = FlatStyle.Flat;
            lblMenuItemGreyAverage.Location = new Point(32, 0);
            lblMenuItemGreyAverage.Margin = new Padding(0);
            lblMenuItemGreyAverage.Name = "lblMenuItemGreyAverage";
            lblMenuItemGreyAverage.Padding = new Padding(3, 0, 0, 0);
            lblMenuItemGreyAverage.Size = new Size(247, 27);
            lblMenuItemGreyAverage.TabIndex = 10;
            lblMenuItemGreyAverage.Text = "<greyaverage>";
            lblMenuItemGreyAverage.TextAlign = ContentAlignment.MiddleLeft;
            lblMenuItemGreyAverage.UseMnemonic = false;
            lblMenuItemGreyAverage.MouseEnter += OnMenuItemMouseEnter;
            lblMenuItemGreyAverage.MouseLeave += OnMenuItemMouseLeave;
            //
            // pnlMenuItemGreyLuminosity
            //
            pnlMenuItemGreyLuminosity.BackColor = SystemColors.Control;
            pnlMenuItemGreyLuminosity.Controls.Add(lblCheckGreyLuminosity);
            pnlMenuItemGreyLuminosity.Controls.Add(lblMenuItemGreyLuminosity);
            pnlMenuItemGreyLuminosity.Location = new Point(1, 163);
            pnlMenuItemGreyLuminosity.Margin = new Padding(1, 0, 1, 0);
            pnlMenuItemGreyLuminosity.Name = "pnlMenuItemGreyLuminosity";
            pnlMenuItemGreyLuminosity.Size = new Size(280, 27);
            pnlMenuItemGreyLuminosity.TabIndex = 17;
            //
            // lblCheckGreyLuminosity
            //
            lblCheckGreyLuminosity.BackColor = Color.Transparent;
            lblCheckGreyLuminosity.FlatStyle = FlatStyle.Flat;
            lblCheckGreyLuminosity.Location = new Point(0, 0);
            lblCheckGreyLuminosity.Margin = new Padding(0);
            lblCheckGreyLuminosity.Name = "lblCheckGreyLuminosity";
            lblCheckGreyLuminosity.Padding = new Padding(3, 0, 0, 0);
            lblCheckGreyLuminosity.Size = new Size(30, 27);
            lblCheckGreyLuminosity.TabIndex = 12;
            lblCheckGreyLuminosity.TextAlign = ContentAlignment.MiddleLeft;
            lblCheckGreyLuminosity.UseMnemonic = false;
            lblCheckGreyLuminosity.MouseEnter += OnMenuItemMouseEnter;
            lblCheckGreyLuminosity.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblMenuItemGreyLuminosity
            //
            lblMenuItemGreyLuminosity.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblMenuItemGreyLuminosity.BackColor = Color.Transparent;
            lblMenuItemGreyLuminosity.FlatStyle = FlatStyle.Flat;
            lblMenuItemGreyLuminosity.Location = new Point(32, 0);
            lblMenuItemGreyLuminosity.Margin = new Padding(0);
            lblMenuItemGreyLuminosity.Name = "lblMenuItemGreyLuminosity";
            lblMenuItemGreyLuminosity.Padding = new Padding(3, 0, 0, 0);
            lblMenuItemGreyLuminosity.Size = new Size(247, 27);
            lblMenuItemGreyLuminosity.TabIndex = 10;
            lblMenuItemGreyLuminosity.Text = "<greyluminosity>";
            lblMenuItemGreyLuminosity.TextAlign = ContentAlignment.MiddleLeft;
            lblMenuItemGreyLuminosity.UseMnemonic = false;
            lblMenuItemGreyLuminosity.MouseEnter += OnMenuItemMouseEnter;
            lblMenuItemGreyLuminosity.MouseLeave += OnMenuItemMouseLeave;
            //
            // pnlMenuItem224Grey
            //
            pnlMenuItem224Grey.BackColor = SystemColors.Control;
            pnlMenuItem224Grey.Controls.Add(lblCheck224Grey);
            pnlMenuItem224Grey.Controls.Add(lblMenuItem224Grey);
            pnlMenuItem224Grey.Location = new Point(1, 190);
            pnlMenuItem224Grey.Margin = new Padding(1, 0, 1, 0);
            pnlMenuItem224Grey.Name = "pnlMenuItem224Grey";
            pnlMenuItem224Grey.Size = new Size(280, 27);
            pnlMenuItem224Grey.TabIndex = 17;
            //
            // lblCheck224Grey
            //
            lblCheck224Grey.BackColor = Color.Transparent;
            lblCheck224Grey.FlatStyle = FlatStyle.Flat;
            lblCheck224Grey.Location = new Point(0, 0);
            lblCheck224Grey.Margin = new Padding(0);
            lblCheck224Grey.Name = "lblCheck224Grey";
            lblCheck224Grey.Padding = new Padding(3, 0, 0, 0);
            lblCheck224Grey.Size = new Size(30, 27);
            lblCheck224Grey.TabIndex = 12;
            lblCheck224Grey.TextAlign = ContentAlignment.MiddleLeft;
            lblCheck224Grey.UseMnemonic = false;
            lblCheck224Grey.MouseEnter += OnMenuItemMouseEnter;
            lblCheck224Grey.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblMenuItem224Grey
            //
            lblMenuItem224Grey.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblMenuItem224Grey.BackColor = Color.Transparent;
            lblMenuItem224Grey.FlatStyle = FlatStyle.Flat;
            lblMenuItem224Grey.Location = new Point(32, 0);
            lblMenuItem224Grey.Margin = new Padding(0);
            lblMenuItem224Grey.Name = "lblMenuItem224Grey";
            lblMenuItem224Grey.Padding = new Padding(3, 0, 0, 0);
            lblMenuItem224Grey.Size = new Size(247, 27);
            lblMenuItem224Grey.TabIndex = 10;
            lblMenuItem224Grey.Text = "<224grey>";
            lblMenuItem224Grey.TextAlign = ContentAlignment.MiddleLeft;
            lblMenuItem224Grey.UseMnemonic = false;
            lblMenuItem224Grey.MouseEnter += OnMenuItemMouseEnter;
            lblMenuItem224Grey.MouseLeave += OnMenuItemMouseLeave;
            //
            // pnlMenuItem8Grey
            //
            pnlMenuItem8Grey.BackColor = SystemColors.Control;
            pnlMenuItem8Grey.Controls.Add(lblCheck8Grey);
            pnlMenuItem8Grey.Controls.Add(lblMenuItem8Grey);
            pnlMenuItem8Grey.Location = new Point(1, 217);
            pnlMenuItem8Grey.Margin = new Padding(1, 0, 1, 0);
            pnlMenuItem8Grey.Name = "pnlMenuItem8Grey";
            pnlMenuItem8Grey.Size = new Size(280, 27);
            pnlMenuItem8Grey.TabIndex = 18;
            //
            // lblCheck8Grey
            //
            lblCheck8Grey.BackColor = Color.Transparent;
            lblCheck8Grey.FlatStyle = FlatStyle.Flat;
            lblCheck8Grey.Location = new Point(0, 0);
            lblCheck8Grey.Margin = new Padding(0);
            lblCheck8Grey.Name = "lblCheck8Grey";
            lblCheck8Grey.Padding = new Padding(3, 0, 0, 0);
            lblCheck8Grey.Size = new Size(30, 27);
            lblCheck8Grey.TabIndex = 12;
            lblCheck8Grey.TextAlign = ContentAlignment.MiddleLeft;
            lblCheck8Grey.UseMnemonic = false;
            lblCheck8Grey.MouseEnter += OnMenuItemMouseEnter;
            lblCheck8Grey.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblMenuItem8Grey
            //
            lblMenuItem8Grey.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblMenuItem8Grey.BackColor = Color.Transparent;
            lblMenuItem8Grey.FlatStyle = FlatStyle.Flat;
            lblMenuItem8Grey.Location = new Point(32, 0);
            lblMenuItem8Grey.Margin = new Padding(0);
            lblMenuItem8Grey.Name = "lblMenuItem8Grey";
            lblMenuItem8Grey.Padding = new Padding(3, 0, 0, 0);
            lblMenuItem8Grey.Size = new Size(247, 27);
            lblMenuItem8Grey.TabIndex = 10;
            lblMenuItem8Grey.Text = "<8grey>";
            lblMenuItem8Grey.TextAlign = ContentAlignment.MiddleLeft;
            lblMenuItem8Grey.UseMnemonic = false;
            lblMenuItem8Grey.MouseEnter += OnMenuItemMouseEnter;
            lblMenuItem8Grey.MouseLeave += OnMenuItemMouseLeave;
            //
            // pnlMenuItems
            //
            pnlMenuItems.AutoSize = true;
            pnlMenuItems.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            pnlMenuItems.BackColor = SystemColors.ControlLight;
            pnlMenuItems.Controls.Add(pnlMenuItemToggleFullscreen);
            pnlMenuItems.Controls.Add(pnlMenuItemSwitchMonitor);
            pnlMenuItems.Controls.Add(pnlMenuItemAllMonitors);
            pnlMenuItems.Controls.Add(pnlMenuItemDualMonitor);
            pnlMenuItems.Controls.Add(pnlMenuItemQualityMode);
            pnlMenuItems.Controls.Add(pnlMenuItemRefresh);
            pnlMenuItems.Controls.Add(lblSeparator);
            pnlMenuItems.Controls.Add(pnlMenuItemClose);
            pnlMenuItems.FlowDirection = FlowDirection.TopDown;
            pnlMenuItems.Location = new Point(0, 22);
            pnlMenuItems.MinimumSize = new Size(50, 50);
            pnlMenuItems.Name = "pnlMenuItems";
            pnlMenuItems.Size = new Size(364, 193);
            pnlMenuItems.TabIndex = 13;
            //
            // pnlMenuItemToggleFullscreen
            //
            pnlMenuItemToggleFullscreen.BackColor = SystemColors.Control;
            pnlMenuItemToggleFullscreen.Controls.Add(lblToggleFullscreen);
            pnlMenuItemToggleFullscreen.Controls.Add(lblShortcutToggleFullscreen);
            pnlMenuItemToggleFullscreen.Location = new Point(1, 1);
            pnlMenuItemToggleFullscreen.Margin = new Padding(1, 1, 1, 0);
            pnlMenuItemToggleFullscreen.Name = "pnlMenuItemToggleFullscreen";
            pnlMenuItemToggleFullscreen.Size = new Size(362, 27);
            pnlMenuItemToggleFullscreen.TabIndex = 13;
            //
            // lblToggleFullscreen
            //
            lblToggleFullscreen.BackColor = Color.Transparent;
            lblToggleFullscreen.FlatStyle = FlatStyle.Flat;
            lblToggleFullscreen.Location = new Point(0, 0);
            lblToggleFullscreen.Margin = new Padding(0);
            lblToggleFullscreen.Name = "lblToggleFullscreen";
            lblToggleFullscreen.Padding = new Padding(32, 0, 0, 0);
            lblToggleFullscreen.Size = new Size(209, 27);
            lblToggleFullscreen.TabIndex = 8;
            lblToggleFullscreen.Text = "<toggle full screen>";
            lblToggleFullscreen.TextAlign = ContentAlignment.MiddleLeft;
            lblToggleFullscreen.UseMnemonic = false;
            lblToggleFullscreen.Click += OnToggleFullscreenClick;
            lblToggleFullscreen.MouseEnter += OnMenuItemMouseEnter;
            lblToggleFullscreen.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblShortcutToggleFullscreen
            //
            lblShortcutToggleFullscreen.BackColor = Color.Transparent;
            lblShortcutToggleFullscreen.Location = new Point(212, 0);
            lblShortcutToggleFullscreen.Name = "lblShortcutToggleFullscreen";
            lblShortcutToggleFullscreen.Size = new Size(150, 27);
            lblShortcutToggleFullscreen.TabIndex = 12;
            lblShortcutToggleFullscreen.Text = "<key>";
            lblShortcutToggleFullscreen.TextAlign = ContentAlignment.MiddleLeft;
            lblShortcutToggleFullscreen.Click += OnToggleFullscreenClick;
            lblShortcutToggleFullscreen.MouseEnter += OnMenuItemMouseEnter;
            lblShortcutToggleFullscreen.MouseLeave += OnMenuItemMouseLeave;
            //
            // pnlMenuItemSwitchMonitor
            //
            pnlMenuItemSwitchMonitor.BackColor = SystemColors.Control;
            pnlMenuItemSwitchMonitor.Controls.Add(lblNextMonitor);
            pnlMenuItemSwitchMonitor.Controls.Add(lblShortcutNextMonitor);
            pnlMenuItemSwitchMonitor.Location = new Point(1, 28);
            pnlMenuItemSwitchMonitor.Margin = new Padding(1, 0, 1, 0);
            pnlMenuItemSwitchMonitor.Name = "pnlMenuItemSwitchMonitor";
            pnlMenuItemSwitchMonitor.Size = new Size(362, 27);
            pnlMenuItemSwitchMonitor.TabIndex = 14;
            //
            // lblNextMonitor
            //
            lblNextMonitor.BackColor = Color.Transparent;
            lblNextMonitor.FlatStyle = FlatStyle.Flat;
            lblNextMonitor.Location = new Point(0, 0);
            lblNextMonitor.Margin = new Padding(0);
            lblNextMonitor.Name = "lblNextMonitor";
            lblNextMonitor.Padding = new Padding(32, 0, 0, 0);
            lblNextMonitor.Size = new Size(209, 27);
            lblNextMonitor.TabIndex = 9;
            lblNextMonitor.Text = "<next monitor>";
            lblNextMonitor.TextAlign = ContentAlignment.MiddleLeft;
            lblNextMonitor.UseMnemonic = false;
            lblNextMonitor.Click += OnNextMonitorClick;
            lblNextMonitor.MouseEnter += OnMenuItemMouseEnter;
            lblNextMonitor.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblShortcutNextMonitor
            //
            lblShortcutNextMonitor.BackColor = Color.Transparent;
            lblShortcutNextMonitor.ImageAlign = ContentAlignment.MiddleRight;
            lblShortcutNextMonitor.Location = new Point(212, 1);
            lblShortcutNextMonitor.Name = "lblShortcutNextMonitor";
            lblShortcutNextMonitor.Size = new Size(150, 27);
            lblShortcutNextMonitor.TabIndex = 13;
            lblShortcutNextMonitor.Text = "<key>";
            lblShortcutNextMonitor.TextAlign = ContentAlignment.MiddleLeft;
            lblShortcutNextMonitor.Click += OnNextMonitorClick;
            lblShortcutNextMonitor.MouseEnter += OnMenuItemMouseEnter;
            lblShortcutNextMonitor.MouseLeave += OnMenuItemMouseLeave;
            //
            // pnlMenuItemAllMonitors
            //
            pnlMenuItemAllMonitors.BackColor = SystemColors.Control;
            pnlMenuItemAllMonitors.Controls.Add(lblAllMonitors);
            pnlMenuItemAllMonitors.Controls.Add(lblShortcutAllMonitors);
            pnlMenuItemAllMonitors.Location = new Point(1, 55);
            pnlMenuItemAllMonitors.Margin = new Padding(1, 0, 1, 0);
            pnlMenuItemAllMonitors.Name = "pnlMenuItemAllMonitors";
            pnlMenuItemAllMonitors.Size = new Size(362, 27);
            pnlMenuItemAllMonitors.TabIndex = 15;
            //
            // lblAllMonitors
            //
            lblAllMonitors.BackColor = Color.Transparent;
            lblAllMonitors.FlatStyle = FlatStyle.Flat;
            lblAllMonitors.Location = new Point(0, 0);
            lblAllMonitors.Margin = new Padding(0);
            lblAllMonitors.Name = "lblAllMonitors";
            lblAllMonitors.Padding = new Padding(32, 0, 0, 0);
            lblAllMonitors.Size = new Size(209, 27);
            lblAllMonitors.TabIndex = 9;
            lblAllMonitors.Text = "<all monitors>";
            lblAllMonitors.TextAlign = ContentAlignment.MiddleLeft;
            lblAllMonitors.UseMnemonic = false;
            lblAllMonitors.Click += OnAllMonitorsClick;
            lblAllMonitors.MouseEnter += OnMenuItemMouseEnter;
            lblAllMonitors.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblShortcutAllMonitors
            //
            lblShortcutAllMonitors.BackColor = Color.Transparent;
            lblShortcutAllMonitors.Location = new Point(212, 1);
            lblShortcutAllMonitors.Name = "lblShortcutAllMonitors";
            lblShortcutAllMonitors.Size = new Size(150, 27);
            lblShortcutAllMonitors.TabIndex = 13;
            lblShortcutAllMonitors.TextAlign = ContentAlignment.MiddleLeft;
            lblShortcutAllMonitors.Click += OnAllMonitorsClick;
            lblShortcutAllMonitors.MouseEnter += OnMenuItemMouseEnter;
            lblShortcutAllMonitors.MouseLeave += OnMenuItemMouseLeave;
            //
            // pnlMenuItemDualMonitor
            //
            pnlMenuItemDualMonitor.BackColor = SystemColors.Control;
            pnlMenuItemDualMonitor.Controls.Add(lblDualMonitor);
            pnlMenuItemDualMonitor.Controls.Add(lblShortcutDualMonitor);
            pnlMenuItemDualMonitor.Location = new Point(1, 82);
            pnlMenuItemDualMonitor.Margin = new Padding(1, 0, 1, 0);
            pnlMenuItemDualMonitor.Name = "pnlMenuItemDualMonitor";
            pnlMenuItemDualMonitor.Size = new Size(362, 27);
            pnlMenuItemDualMonitor.TabIndex = 16;
            //
            // lblDualMonitor
            //
            lblDualMonitor.BackColor = Color.Transparent;
            lblDualMonitor.FlatStyle = FlatStyle.Flat;
            lblDualMonitor.Location = new Point(0, 0);
            lblDualMonitor.Margin = new Padding(0);
            lblDualMonitor.Name = "lblDualMonitor";
            lblDualMonitor.Padding = new Padding(32, 0, 0, 0);
            lblDualMonitor.Size = new Size(209, 27);
            lblDualMonitor.TabIndex = 10;
            lblDualMonitor.Text = "<dual mon>";
            lblDualMonitor.TextAlign = ContentAlignment.MiddleLeft;
            lblDualMonitor.UseMnemonic = false;
            lblDualMonitor.Click += OnDualMonitorClick;
            lblDualMonitor.MouseEnter += OnMenuItemMouseEnter;
            lblDualMonitor.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblShortcutDualMonitor
            //
            lblShortcutDualMonitor.BackColor = Color.Transparent;
            lblShortcutDualMonitor.Location = new Point(212, 0);
            lblShortcutDualMonitor.Name = "lblShortcutDualMonitor";
            lblShortcutDualMonitor.Size = new Size(150, 27);
            lblShortcutDualMonitor.TabIndex = 14;
            lblShortcutDualMonitor.TextAlign = ContentAlignment.MiddleLeft;
            lblShortcutDualMonitor.Click += OnDualMonitorClick;
            lblShortcutDualMonitor.MouseEnter += OnMenuItemMouseEnter;
            lblShortcutDualMonitor.MouseLeave += OnMenuItemMouseLeave;
            //
            // pnlMenuItemQualityMode
            //
            pnlMenuItemQualityMode.BackColor = SystemColors.Control;
            pnlMenuItemQualityMode.Controls.Add(lblShortcutQualityMode);
            pnlMenuItemQualityMode.Controls.Add(lblQualityMode);
            pnlMenuItemQualityMode.Location = new Point(1, 109);
            pnlMenuItemQualityMode.Margin = new Padding(1, 0, 1, 0);
            pnlMenuItemQualityMode.Name = "pnlMenuItemQualityMode";
            pnlMenuItemQualityMode.Size = new Size(362, 27);
            pnlMenuItemQualityMode.TabIndex = 16;
            //
            // lblShortcutQualityMode
            //
            lblShortcutQualityMode.BackColor = Color.Transparent;
            lblShortcutQualityMode.Image = Resources.MenuPointerRight;
            lblShortcutQualityMode.ImageAlign = ContentAlignment.MiddleRight;
            lblShortcutQualityMode.Location = new Point(212, 0);
            lblShortcutQualityMode.Name = "lblShortcutQualityMode";
            lblShortcutQualityMode.Size = new Size(150, 27);
            lblShortcutQualityMode.TabIndex = 15;
            lblShortcutQualityMode.TextAlign = ContentAlignment.MiddleLeft;
            lblShortcutQualityMode.MouseEnter += OnMenuItemMouseEnter;
            lblShortcutQualityMode.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblQualityMode
            //
            lblQualityMode.BackColor = Color.Transparent;
            lblQualityMode.FlatStyle = FlatStyle.Flat;
            lblQualityMode.Location = new Point(0, 0);
            lblQualityMode.Margin = new Padding(0);
            lblQualityMode.Name = "lblQualityMode";
            lblQualityMode.Padding = new Padding(32, 0, 0, 0);
            lblQualityMode.Size = new Size(209, 27);
            lblQualityMode.TabIndex = 11;
            lblQualityMode.Text = "<quality>";
            lblQualityMode.TextAlign = ContentAlignment.MiddleLeft;
            lblQualityMode.UseMnemonic = false;
            lblQualityMode.MouseEnter += OnMenuItemMouseEnter;
            lblQualityMode.MouseLeave += OnMenuItemMouseLeave;
            //
            // pnlMenuItemRefresh
            //
            pnlMenuItemRefresh.BackColor = SystemColors.Control;
            pnlMenuItemRefresh.Controls.Add(lblRefresh);
            pnlMenuItemRefresh.Controls.Add(lblShortcutRefresh);
            pnlMenuItemRefresh.Location = new Point(1, 136);
            pnlMenuItemRefresh.Margin = new Padding(1, 0, 1, 0);
            pnlMenuItemRefresh.Name = "pnlMenuItemRefresh";
            pnlMenuItemRefresh.Size = new Size(362, 27);
            pnlMenuItemRefresh.TabIndex = 15;
            //
            // lblRefresh
            //
            lblRefresh.BackColor = Color.Transparent;
            lblRefresh.FlatStyle = FlatStyle.Flat;
            lblRefresh.Location = new Point(0, 0);
            lblRefresh.Margin = new Padding(0);
            lblRefresh.Name = "lblRefresh";
            lblRefresh.Padding = new Padding(32, 0, 0, 0);
            lblRefresh.Size = new Size(209, 27);
            lblRefresh.TabIndex = 10;
            lblRefresh.Text = "<refresh>";
            lblRefresh.TextAlign = ContentAlignment.MiddleLeft;
            lblRefresh.UseMnemonic = false;
            lblRefresh.Click += OnRefreshClick;
            lblRefresh.MouseEnter += OnMenuItemMouseEnter;
            lblRefresh.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblShortcutRefresh
            //
            lblShortcutRefresh.BackColor = Color.Transparent;
            lblShortcutRefresh.Location = new Point(212, 0);
            lblShortcutRefresh.Name = "lblShortcutRefresh";
            lblShortcutRefresh.Size = new Size(150, 27);
            lblShortcutRefresh.TabIndex = 14;
            lblShortcutRefresh.TextAlign = ContentAlignment.MiddleLeft;
            lblShortcutRefresh.Click += OnRefreshClick;
            lblShortcutRefresh.MouseEnter += OnMenuItemMouseEnter;
            lblShortcutRefresh.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblSeparator
            //
            lblSeparator.BackColor = Color.Black;
            lblSeparator.FlatStyle = FlatStyle.Flat;
            lblSeparator.Location = new Point(1, 163);
            lblSeparator.Margin = new Padding(1, 0, 1, 0);
            lblSeparator.Name = "lblSeparator";
            lblSeparator.Padding = new Padding(20, 0, 0, 0);
            lblSeparator.Size = new Size(362, 2);
            lblSeparator.TabIndex = 10;
            lblSeparator.TextAlign = ContentAlignment.MiddleLeft;
            //
            // pnlMenuItemClose
            //
            pnlMenuItemClose.BackColor = SystemColors.Control;
            pnlMenuItemClose.Controls.Add(lblShortcutClose);
            pnlMenuItemClose.Controls.Add(lblClose);
            pnlMenuItemClose.Location = new Point(1, 165);
            pnlMenuItemClose.Margin = new Padding(1, 0, 1, 1);
            pnlMenuItemClose.Name = "pnlMenuItemClose";
            pnlMenuItemClose.Size = new Size(362, 27);
            pnlMenuItemClose.TabIndex = 15;
            //
            // lblShortcutClose
            //
            lblShortcutClose.BackColor = Color.Transparent;
            lblShortcutClose.Location = new Point(212, 0);
            lblShortcutClose.Name = "lblShortcutClose";
            lblShortcutClose.Size = new Size(150, 27);
            lblShortcutClose.TabIndex = 15;
            lblShortcutClose.Text = "<key>";
            lblShortcutClose.TextAlign = ContentAlignment.MiddleLeft;
            lblShortcutClose.Click += OnCloseClick;
            lblShortcutClose.MouseEnter += OnMenuItemMouseEnter;
            lblShortcutClose.MouseLeave += OnMenuItemMouseLeave;
            //
            // lblClose
            //
            lblClose.BackColor = Color.Transparent;
            lblClose.FlatStyle = FlatStyle.Flat;
            lblClose.Location = new Point(0, -1);
            lblClose.Margin = new Padding(0);
            lblClose.Name = "lblClose";
            lblClose.Padding = new Padding(32, 0, 0, 0);
            lblClose.Size = new Size(209, 27);
            lblClose.TabIndex = 11;
            lblClose.Text = "<close>";
            lblClose.TextAlign = ContentAlignment.MiddleLeft;
            lblClose.UseMnemonic = false;
            lblClose.Click += OnCloseClick;
            lblClose.MouseEnter += OnMenuItemMouseEnter;
            lblClose.MouseLeave += OnMenuItemMouseLeave;
            //
            // pnlMenuIcon
            //
            pnlMenuIcon.BackColor = Color.Black;
            pnlMenuIcon.Controls.Add(btnClientMenu);
            pnlMenuIcon.Location = new Point(0, 0);
            pnlMenuIcon.Name = "pnlMenuIcon";
            pnlMenuIcon.Size = new Size(34, 22);
            pnlMenuIcon.TabIndex = 3;
            //
            // btnClientMenu
            //
            btnClientMenu.BackColor = Color.Transparent;
            btnClientMenu.Location = new Point(1, 1);
            btnClientMenu.Name = "btnClientMenu";
            btnClientMenu.Size = new Size(32, 20);
            btnClientMenu.TabIndex = 1;
            btnClientMenu.TabStop = false;
            btnClientMenu.Click += btnClientMenu_Click;
            btnClientMenu.MouseMove += btnClientMenu_MouseMove;
            //
            // timerRollIn
            //
            timerRollIn.Interval = 10;
            timerRollIn.Tick += timerRollIn_Tick;
            //
            // timerRollOut
            //
            timerRollOut.Interval = 30;
            timerRollOut.Tick += timerRollOut_Tick;
            //
            // timerMenuIconShown
            //
            timerMenuIconShown.Interval = 3000;
            timerMenuIconShown.Tick += timerMenuIconShown_Tick;
            //
            // MenuInvokerDialog
            //
            AutoScaleMode = AutoScaleMode.None;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = Color.Magenta;
            ClientSize = new Size(646, 400);
            Controls.Add(pnlMenu);
            FormBorderStyle = FormBorderStyle.None;
            Name = "MenuInvokerDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.Manual;
            Text = "MenuInvokerDialog";
            TransparencyKey = Color.Magenta;
            pnlMenu.ResumeLayout(false);
            pnlMenu.PerformLayout();
            pnlMonitorSelection.ResumeLayout(false);
            pnlMenuItemsQualities.ResumeLayout(false);
            pnlMenuItemFullColor.ResumeLayout(false);
            pnlMenuItem256Colors.ResumeLayout(false);
            pnlMenuItem64Colors.ResumeLayout(false);
            pnlMenuItem128Grey.ResumeLayout(false);
            pnlMenuItemGreyLightness.ResumeLayout(false);
            pnlMenuItemGreyAverage.ResumeLayout(false);
            pnlMenuItemGreyLuminosity.ResumeLayout(false);
            pnlMenuItem224Grey.ResumeLayout(false);
            pnlMenuItem8Grey.ResumeLayout(false);
            pnlMenuItems.ResumeLayout(false);
            pnlMenuItemToggleFullscreen.ResumeLayout(false);
            pnlMenuItemSwitchMonitor.ResumeLayout(false);
            pnlMenuItemAllMonitors.ResumeLayout(false);
            pnlMenuItemDualMonitor.ResumeLayout(false);
            pnlMenuItemQualityMode.ResumeLayout(false);
            pnlMenuItemRefresh.ResumeLayout(false);
            pnlMenuItemClose.ResumeLayout(false);
            pnlMenuIcon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)btnClientMenu).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
