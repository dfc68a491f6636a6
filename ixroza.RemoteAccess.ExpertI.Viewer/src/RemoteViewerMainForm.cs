using ixroza.RemoteAccess.ExpertI;
using ixroza.RemoteAccess.ExpertI.Internal.Connect;
using ixroza.RemoteAccess.ExpertI.Internal.Security;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    /// <summary>
    /// Main form for the expert client viewer program.
    /// </summary>
    public partial class RemoteViewerMainForm : Form, IRemoteViewerMainForm
    {
        #region  private nested classes

        /// <summary>
        /// Helper class (proxy) for the spawned VncViewer process.
        /// </summary>
        internal sealed class ViewerProxy : IDisposable
        {
            /// <summary>
            /// Property to get the Vnc viewer process.
            /// </summary>
            /// <value>The Vnc viewer process.</value>
            internal Process Viewer { get; private set; }

            /// <summary>
            /// Property to get the server.
            /// </summary>
            /// <value>The server.</value>
            internal String Server { get; private set; }

            /// <summary>
            /// Property to get the connection info.
            /// </summary>
            /// <value>The connection info.</value>
            internal ConnectionInfo ConnInfo { get; private set; }

            /// <summary>
            /// Gets or sets the window state.
            /// </summary>
            /// <value>The window state.</value>
            internal ViewerWindowState WindowState { get; set; }

            /// <summary>
            /// Gets or sets the window handle.
            /// </summary>
            /// <value>The window handle.</value>
            internal IntPtr WindowHandle { get; set; }

            /// <summary>
            /// Gets or sets the timeout in milliseconds to wait for the viewer process during controlled shutdown.
            /// </summary>
            /// <value>Timeout in millisec.</value>
            internal Int32 ControlledShutdownTimeoutMs { get; set; }

            /// <summary>
            /// Gets or sets the timeout in milliseconds to wait for the viewer process until it is killed.
            /// </summary>
            /// <value>Timeout in millisec.</value>
            internal Int32 ForcedShutdownTimeoutMs { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="ViewerProxy" /> class.
            /// </summary>
            /// <param name="server">The server.</param>
            /// <param name="connInfo">The connection info.</param>
            /// <param name="viewer">The Vnc viewer process.</param>
            internal ViewerProxy(String server, ConnectionInfo connInfo, Process viewer)
            {
                // Only stores the three values. WindowHandle stays zero until
                // OnViewerRegistrationMessage assigns it, and the two shutdown timeouts come from
                // the object initializer in StartVncViewerProcess, so a proxy built elsewhere
                // would stop with zero timeouts.
                using (new RVTrace(myTraceDomain, "ViewerProxy"))
                {
                    Server = server;
                    this.Viewer = viewer;
                    ConnInfo = connInfo;
                }
            }

            #region IDispose members

            /// <summary>
            /// Disposes only the Process object and releases its handle; it does not stop the
            /// viewer, which is why CloseAllViewers calls StopViewer first. Viewer is set to null,
            /// so a second Dispose does nothing.
            /// </summary>
            public void Dispose()
            {
                using (new RVTrace(myTraceDomain, "Dispose"))
                {
                    if (this.Viewer != null)
                    {
                        this.Viewer.Dispose();
                        this.Viewer = null;
                    }
                }
            }

            #endregion

            #region operator

            /// <summary>
            /// Lets a proxy be passed wherever a window handle is expected. Converting before the
            /// viewer has registered its window, while WindowHandle is still zero, throws
            /// ExpertIException instead of handing out a zero handle.
            /// </summary>
            public static implicit operator IntPtr(ViewerProxy viewer)
            {
                using (new RVTrace(myTraceDomain, "operator_IntPtr"))
                {
                    if (viewer.WindowHandle == IntPtr.Zero)
                    {
                        throw new ExpertIException("Cannot use Vnc viewer window handle before viewer is registered");
                    }
                    else
                    {
                        return viewer.WindowHandle;
                    }
                }
            }

            #endregion

            #region Internal methods

            /// <summary>
            /// Stops the viewer process.
            /// </summary>
            /// <param name="forced">if set to <c>true</c> kill the viewer process; otherwise stop it by sending WM_CLOSE.</param>
            internal void StopViewer(bool forced)
            {
                using (RVTrace trc = new RVTrace(myTraceDomain, "StopViewer"))
                {
                    // Event raising is switched off before any stop attempt, so a deliberate stop
                    // does not raise Exited; StartVncViewerProcess wires Exited to
                    // OnVncViewerCrashed, which would otherwise report the stop as a failure or
                    // start a classic-mode restart.
                    this.Viewer.EnableRaisingEvents = false;
                    trc.Info("forced={0}, ControlledShutdownTimeoutMs={1}", forced, ControlledShutdownTimeoutMs);
                    trc.Info("Viewer PID={0}, HasExited={1}", this.Viewer.Id, this.Viewer.HasExited);

                    if (!this.Viewer.HasExited)
                    {
                        // A graceful close needs the registered window handle to post WM_CLOSE to.
                        // Before registration, when WindowHandle is still zero, and whenever
                        // forced is true, the process is killed instead.
                        if (!forced && WindowHandle != IntPtr.Zero)
                        {
                            Boolean succeeded = WindowsApi.PostMessage(
                                WindowHandle, // window handle
                                WindowsApi.WM_CLOSE, // ALT+F4
                                IntPtr.Zero,
                                IntPtr.Zero);
                            trc.Info("Message to VncViewer, PostMessage({0}, WM_CLOSE) = {1}", WindowHandle, succeeded);

                            // If the viewer has not exited within ControlledShutdownTimeoutMs, the
                            // method calls itself with forced set to true. HasExited is still
                            // false then, so the call reaches the Kill branch; for example, with a
                            // 3000 ms timeout a hung viewer is killed about three seconds after
                            // WM_CLOSE was posted.
                            if (!this.Viewer.WaitForExit(ControlledShutdownTimeoutMs))
                            {
                                StopViewer(true);
                            }
                        }
                        else
                        {
                            this.Viewer.Kill();
                            // The wait after Kill is bounded by ForcedShutdownTimeoutMs and its
                            // result is not checked, so StopViewer returns even if the process has
                            // not finished terminating by then.
                            this.Viewer.WaitForExit(ForcedShutdownTimeoutMs);
                        }
                    }
                }
            }

            /// <summary>
            /// Posts the sys command message.
            /// </summary>
            /// <param name="sysCommandID">The sys command identifier.</param>
            /// <param name="lParam">The integer x parameter.</param>
            internal Boolean PostSysCommandMessage(Int32 sysCommandID, IntPtr lParam)
            {
                using (RVTrace trc = new RVTrace(myTraceDomain, "PostSysCommandMessage"))
                {
                    // All viewer commands take this path: WM_SYSCOMMAND with the command number in
                    // wParam and its argument in lParam. PostMessage only queues the message and
                    // returns, so the result says whether queuing succeeded, not whether the
                    // viewer acted on the command. The call relies on WindowHandle having been set
                    // at registration.
                    Boolean succeeded = WindowsApi.PostMessage(
                        WindowHandle, // window handle
                        WindowsApi.WM_SYSCOMMAND, // system command message
                        new IntPtr(sysCommandID),
                        lParam);
                    trc.Info("message to VncViewer, PostMessage({0}, WM_SYSCOMMAND, {1}, {2}) = {3}", WindowHandle, sysCommandID, lParam, succeeded);
                    return succeeded;
                }
            }

            #endregion

            #region private section

            /// <summary>
            /// Trace domain of the nested proxy, kept separate from the form's domain so proxy
            /// calls appear under their own type in the trace.
            /// </summary>
            private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(RemoteViewerMainForm.ViewerProxy));

            #endregion
        }
        #endregion

        #region fields and properties

        /// <summary>
        /// Command-Id for the system command to switch monitors including index enocding.
        /// </summary>
        internal const Int32 VNCSERVER_CODE_MONITORSWITCH_WITH_INDEX = 0x270F;

        /// <summary>
        /// Trace domain shared by every form method; each method wraps its body in an RVTrace scope
        /// created from it.
        /// </summary>
        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(RemoteViewerMainForm));

        /// <summary>
        /// Proxy for the single viewer process that belongs to this form. It is null before the
        /// first start and again after CloseAllViewers, which is why the command methods check it
        /// before posting anything.
        /// </summary>
        private ViewerProxy myViewer;
        private MenuInvokerDialog myMenuInvoker;
        /// <summary>
        /// Local monitor used to place the form and its dialogs. It starts as the primary screen,
        /// is replaced by DetermineMonitor in the constructor, and is updated by
        /// GetMonitorFromActualPosition whenever the form or a dialog reports where it was.
        /// </summary>
        private Screen myMonitor = Screen.PrimaryScreen;
        private IdleCountdown myIdleCountdownDlg;
        /// <summary>
        /// Handle of the host window given by /windowhost; zero means standalone mode. When it is
        /// non-zero the form leaves positioning, visibility and state saving to the host and
        /// reports to it through SendMessageToWindowHost.
        /// </summary>
        private IntPtr myWindowParent = IntPtr.Zero;
        private ProgressBarDialog myWaitingForConnectionDlg;
        /// <summary>
        /// UI synchronization context captured in the constructor;
        /// HandleParentProcessWindowHostExited posts through it because Process.Exited is raised
        /// off the UI thread.
        /// </summary>
        private SynchronizationContext myUIThreadSyncContext;
        private DisclaimerDialog myDisclaimerDlg;
        private Boolean myFullScreen;
        private Boolean myLayoutFixed;
        private Boolean myPermanentMenuIcon;
        /// <summary>
        /// Starts true so that Move and LocationChanged events raised during setup do not overwrite
        /// the monitor chosen from the command line or the saved state. The Shown handler clears
        /// it, and SetFullScreen and ShowHelp set it while they resize the form.
        /// </summary>
        private Boolean mySkipMonitorDetectionOnMainFormMove = true;
        private Boolean mySkipDuplicateConnectionCheck;
        /// <summary>
        /// Set by TriggerFormClose and HandleFormClosing. The delayed-connect continuation and the
        /// viewer restart task check it before touching the form, so no viewer is started once
        /// closing has begun.
        /// </summary>
        private Boolean myClosingInProgress;
        private Boolean myScaleToFitWindow;

        /// <summary>
        /// The startup-synch and shutdown events are keyed by this process id and created in the
        /// constructor; the connection-ident, set-foreground and close events are keyed by the
        /// resolved server name and created in StartRemoteViewer.
        /// </summary>
        private RemoteViewerEventCommunication myRemoteViewerStartupSynchCommunication;
        private RemoteViewerEventCommunication myRemoteViewerShutdownCommunication;
        private RemoteViewerEventCommunication myRemoteViewerConnectionIdentCommunication;
        private RemoteViewerEventCommunication myRemoteViewerSetForegroundCommunication;
        private RemoteViewerEventCommunication myRemoteViewerCloseCommunication;
        /// <summary>
        /// Remote monitor layout delivered by NewMonitorConfiguration. It is null until then, and
        /// while it is null the monitor commands fall back to the plain switch command without an
        /// index.
        /// </summary>
        private RemoteMonitorConfiguration myMonitorConfiguration;
        /// <summary>
        /// Index of the remote monitor currently shown. NewMonitorConfiguration sets it to the
        /// monitor located at (0,0), and OnCurrentMonitorInfoChanged and the switch methods keep it
        /// up to date.
        /// </summary>
        private Int32 myCurrentRemoteMonitor;
        private Timer myKeepFocusedTimer;

        /// <summary>
        /// Executable configuration opened on first use by GetAppConfigValue and cached. It is
        /// static, so every call in the process reads the same snapshot.
        /// </summary>
        private static System.Configuration.Configuration myAppConfig;
        private Int32 myClientMenuIconX;
        private Int32 myDisclaimerDialogX;
        private Int32 myClientMenuIconRollInAreaX;
        private Int32 myClientMenuIconRollInAreaY;
        private FontAndColorHandler myFontAndColorHandler = new FontAndColorHandler();
        private Boolean myFullScreenBeforeDualMonitorLayout;
        private Boolean myHelpCallsAboutBox;
        /// <summary>
        /// Settings from the defaults file, loaded lazily on the first GetDefaultsConfigValue call
        /// and reused afterwards.
        /// </summary>
        private NameValueCollection myDefaultsAppSettings;
        private Boolean myApplyClassicIxrozaPreamble;
        private Boolean myIsClassicIxrozaConnection;
        /// <summary>
        /// Stays DateTime.MinValue until StartRemoteViewer records the start time of the first
        /// viewer of a connection.
        /// </summary>
        private DateTime myFirstVncViewerStart = DateTime.MinValue;
        private Boolean myIsPortSpecified;
        /// <summary>
        /// Image call-up parameters handed to the preamble handler; the /nopb, /uid, /pid, /anr and
        /// /snr switches fill or overwrite entries during command-line parsing.
        /// </summary>
        private NameValueCollection myClassicImageCallupParameter = new NameValueCollection { { "NOPB", "0" } }; // make window visible by default
        /// <summary>
        /// One-shot timer created when the viewer registers; its tick restores opacity of form and
        /// menu after 200 ms and then disposes the timer.
        /// </summary>
        private Timer myShowMainWindowTimer;
        /// <summary>
        /// Label that covers the client area while the viewer is hidden behind it. It is non-null
        /// only while the cover is active, and the focus timer, the menu icon mouse forwarding and
        /// UpdateMenuInvokerMenuItems test it.
        /// </summary>
        private Label myUACCoverPanel;
        /// <summary>
        /// Process that owns the host window, watched in hosted mode so that the viewer closes when
        /// the host process exits.
        /// </summary>
        private Process myParentProcess;
        private Boolean myKeepingFocusTimerEnabledFloatingWindow;
        private Boolean myKeepingFocusTimerEnabledFullScreen;
        /// <summary>
        /// Wait handle of the viewer restart task; HandleFormClosing sets it so the task stops
        /// waiting and sees that closing has begun.
        /// </summary>
        private ManualResetEvent myViewerStartRetryWaitEvent = new ManualResetEvent(false);
        /// <summary>
        /// Channel through which the viewer process sends captured desktop images;
        /// StartVncViewerProcess makes sure it exists before the process starts.
        /// </summary>
        private VncToRemoteViewerCommunication myVncToViewerCommunication = new VncToRemoteViewerCommunication();
        private Task myViewerStartRetryTask;
        /// <summary>
        /// Minimum form size read from configuration. CreateQualityDisclaimerDialog widens the
        /// minimum while the disclaimer is shown, and both disclaimer-removal paths restore this
        /// value.
        /// </summary>
        private Size myMainFormmMinimumSize;
        private Boolean myQualityDisclaimerEnabled;
        private Boolean myScalingDisclaimerEnabled;
        private Int32 myScalingDisclaimerMinPercent;
        /// <summary>
        /// Fixed scaling target from /scaletosize WxH or from a 1231 system command; Size.Empty
        /// means no fixed size, so the panel follows the frame buffer or, with myScaleToFitWindow,
        /// the window.
        /// </summary>
        private Size myScaleSize = Size.Empty;
        /// <summary>
        /// Frame-buffer size last reported by the viewer; CheckForQualityDisclaimerDialog compares
        /// the panel against it to decide whether scaling is significant.
        /// </summary>
        private Size myFrameBufferSize = Size.Empty;
        /// <summary>
        /// Scaled size last reported by the viewer. RelocateUserMenu uses it to centre the
        /// disclaimer over the image when the image is narrower than the client area.
        /// </summary>
        private Size myVncScaledSize = Size.Empty;
        #endregion


        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteViewerMainForm" /> class.
        /// </summary>
        public RemoteViewerMainForm()
        {
            using (new RVTrace(myTraceDomain, "RemoteViewerMainForm"))
            {
                InitializeComponent();

                // The form stays hidden until a viewer registers its window; the designer also
                // starts it minimized, and the Shown handler hides it again.
                Visible = false;

                // install exception handlers
                Application.ThreadException += HandleApplicationException;
                // Both handlers trace the exception, show a general error dialog and close the
                // form, so an unexpected exception ends the session.
                AppDomain.CurrentDomain.UnhandledException += HandleUnhandledAppDomainException;

                // do some initialization
                myClientMenuIconX = (Int32)GetAppConfigValue<Int32>("ClientMenuIconX");
                myDisclaimerDialogX = (Int32)GetAppConfigValue<Int32>("DisclaimerDialogX");

                // Size of the top-left rectangle in which mouse movement over the client area
                // rolls in the menu icon; OnPanelClientAreaMouseMove and OnVncViewerMouseMove both
                // test against it.
                myClientMenuIconRollInAreaX = (Int32)GetAppConfigValue<Int32>("ClientMenuIconRollInAreaX");
                myClientMenuIconRollInAreaY = (Int32)GetAppConfigValue<Int32>("ClientMenuIconRollInAreaY");
                myQualityDisclaimerEnabled = (Boolean)GetAppConfigValue<Boolean>("QualityDisclaimerEnabled");
                myScalingDisclaimerEnabled = (Boolean)GetAppConfigValue<Boolean>("ScalingDisclaimerEnabled");
                // Threshold in percent for the scaling disclaimer: a scaled panel at or below this
                // share of the frame buffer in either dimension does not trigger it, as traced in
                // CheckForQualityDisclaimerDialog.
                myScalingDisclaimerMinPercent = (Int32)GetAppConfigValue<Int32>("ScalingDisclaimerMinPercent");

                // Subscribed here and removed again in Dispose; OnDesktopCaptured marshals every
                // capture onto the UI thread before passing it to the menu.
                myVncToViewerCommunication.DesktopCaptured += new EventHandler<VncToRemoteViewerCommunication.DesktopCapturedEventArgs>(OnDesktopCaptured);

                // deactivate center window -> client area is as large as the complete window
                pnlClientArea.AutoScroll = true;
                pnlClientArea.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                // The configured minimum is kept in its own field because the disclaimer logic
                // changes MinimumSize temporarily and has to put this value back afterwards.
                myMainFormmMinimumSize = new Size((Int32)GetAppConfigValue<Int32>("MainFormMinimumWidth"), (Int32)GetAppConfigValue<Int32>("MainFormMinimumHeight"));
                this.MinimumSize = myMainFormmMinimumSize;

                // set main form icon
                Icon = Resources.RemoteAccessViewer;

                // define stretching properties
                ((RemoteViewerVncPanel)pnlViewer).MainForm = this;

                // get title from resources
                myUIThreadSyncContext = SynchronizationContext.Current; // used for menu commands
                // No viewer exists yet, so the title is just the caption; UpdateTitle runs again
                // once the viewer registers and adds the server name.
                UpdateTitle();

                // The process id makes the names of the startup and shutdown events unique, so
                // each viewer instance has its own pair of events.
                Int32 thisProcessId = Process.GetCurrentProcess().Id;

                // open communication objects having process id in the name
                myRemoteViewerStartupSynchCommunication = new RemoteViewerEventCommunication("RemoteViewerStartupSynchEventName", thisProcessId, multipleInvocations: false);

                myRemoteViewerShutdownCommunication = new RemoteViewerEventCommunication("RemoteViewerShutdownEventName", thisProcessId, multipleInvocations: false);
                // When another process signals this instance's shutdown event, the wait callback
                // closes the form through TriggerFormClose, which marks closing before Close runs.
                myRemoteViewerShutdownCommunication.LaunchWait(this,
                    () =>
                    {
                        TriggerFormClose();
                    });

                // setup connection info (get data from registry, apply defaults needed for standard start without parameters)
                ConnectionInfo connInfo = new ConnectionInfo(DeploymentContext.Integrated) { VncQuality = 2 };
                String configValue;
                // A DefaultContext entry in the defaults file overrides the Integrated context;
                // Enum.Parse ignores case. This call also loads the defaults file, so it is
                // already cached when the /defaults switch is skipped in the loop below, and
                // /context given on the command line later overrides it.
                if (GetDefaultsConfigValue("DefaultContext", out configValue))
                {
                    connInfo.Context = (DeploymentContext)Enum.Parse(typeof(DeploymentContext), configValue, true);
                }
                // Runs after the defaults file is available, because InitializeFonts prefers its
                // entries over the app config values.
                InitializeFonts();

                Int32 port = -1; // default port according to ConnectionInfo is 5900 and only if explicitly set in configuration it is used
                String[] cmdArgs = Environment.GetCommandLineArgs();
                String defaultAccountName = null;

                // These flags are computed over the whole command line before the loop, because
                // several case guards depend on them no matter where the switch appears; for
                // example, /classic is accepted only when /host appears somewhere, before or after
                // it.
                Boolean hostParameterSpecified = cmdArgs.Any(c => c.ToLower() == "/host");
                myIsClassicIxrozaConnection = cmdArgs.Any(c => c.ToLower() == "/classic");
                // directLoginRequested can also be switched on by /host during the loop. So /nopb,
                // /uid, /pid, /anr and /snr placed before /host are accepted only when
                // /directlogin is also present; otherwise they reach the default case.
                Boolean directLoginRequested = cmdArgs.Any(c => c.ToLower() == "/directlogin");
                // evaluate command line args (start with 1 because first entry is exe full name)
                for (Int32 i = 1; i < cmdArgs.Length; i++)
                {
                    // A case whose when-guard fails falls through to default. So a value switch
                    // given as the last argument, such as a trailing /host, or a switch whose
                    // prerequisite is missing, shows the help text and ends construction with exit
                    // code 3.
                    switch (cmdArgs[i].ToLower())
                    {
                        // Tracing switches are accepted without any action at this point so that
                        // they do not reach the help case.
                        case "/debug":
                        case "/trace":
                        case "/trace=stdout":
                            break;

                        // The monitor value is stored as text; DetermineMonitor resolves it later,
                        // with 1 meaning the first entry of Screen.AllScreens.
                        case "/monitor" when i < cmdArgs.Length - 1:
                            connInfo.MonitorSetting = cmdArgs[++i].ToLower();
                            break;

                        case "/fullscreen":
                            myFullScreen = true;
                            break;

                        case "/layoutfixed":
                            MaximizeBox = false; // disable maximize button (turns WS_MAXIMIZEBOX off)
                            myLayoutFixed = true; // storing information that layout is fixed
                            break;

                        case "/classic" when hostParameterSpecified:
                            // With /classic the configured classic port replaces the default
                            // unless /port appears anywhere on the command line; ConnectToServer
                            // applies the same rule again for connections it recognizes as
                            // classic.
                            if (!cmdArgs.Any(c => c.ToLower() == "/port"))
                            {
                                // use fix port only if user has not specified /port parameter
                                connInfo.Port = (Int32)GetAppConfigValue<Int32>("ClassicIxrozaExpertIVncPort");
                            }
                            break;

                        // Direct login needs both /host and /classic; it makes ConnectToServer run
                        // the preamble handshake before the viewer starts.
                        case "/directlogin" when hostParameterSpecified && myIsClassicIxrozaConnection:
                            myApplyClassicIxrozaPreamble = true;
                            break;

                        case "/host" when i < cmdArgs.Length - 1:
                            // The server name is lower-cased. If ConnectionInfo then reports it as
                            // a direct-login target, the image call-up switches that follow are
                            // accepted even without /directlogin.
                            connInfo.Server = cmdArgs[++i].ToLower();
                            if (connInfo.IsClassicIxrozaDirectLogin)
                            {
                                directLoginRequested = true;
                            }
                            break;

                        case "/quality" when hostParameterSpecified && i < cmdArgs.Length - 1:
                            // The quality number later selects the checked quality item in
                            // CreateMenuInvoker (2, 11 or 12), and any value other than 2 makes
                            // CheckForQualityDisclaimerDialog show the disclaimer.
                            connInfo.VncQuality = Int32.Parse(cmdArgs[++i]);
                            break;

                        case "/connectionname" when hostParameterSpecified && i < cmdArgs.Length - 1:
                            connInfo.Name = cmdArgs[++i].Trim();

                            // get default account name from connection setting
                            ConnectionSetting setting = ConnectionSetting.ReadConnectionSettings().FirstOrDefault(c => c.Name == connInfo.Name);
                            if (setting != null)
                            {
                                defaultAccountName = setting.DefaultAccountName;
                            }
                            break;

                        // The TryParse in the guard fills port, so a non-numeric value makes the
                        // guard fail and shows the help text. myIsPortSpecified keeps
                        // ConnectToServer from replacing this port with the classic one.
                        case "/port" when hostParameterSpecified && i < cmdArgs.Length - 1 && Int32.TryParse(cmdArgs[i + 1].Trim(), out port):
                            connInfo.Port = port;
                            myIsPortSpecified = true;
                            // Skips the value that the guard has already consumed.
                            i++;
                            break;

                        case "/context" when i < cmdArgs.Length - 1:
                            connInfo.Context = (DeploymentContext)Enum.Parse(typeof(DeploymentContext), cmdArgs[++i], true);
                            break;

                        case "/windowhost" when i < cmdArgs.Length - 1:
                            // The host window handle arrives as a decimal number, for example
                            // /windowhost 263524. Hosting also fixes the layout and switches the
                            // form into host mode throughout.
                            myWindowParent = (IntPtr)Int64.Parse(cmdArgs[++i]);
                            myLayoutFixed = true;
                            break;

                        case "/culture" when i < cmdArgs.Length - 1:
                            // Changes the UI culture of this thread, so resource lookups made
                            // after this point use the given culture.
                            Thread.CurrentThread.CurrentUICulture = new CultureInfo(cmdArgs[++i]);
                            break;

                        case "/permanentmenu":
                            myPermanentMenuIcon = true;
                            break;

                        case "/skipduplicateconnectioncheck":
                            mySkipDuplicateConnectionCheck = true;
                            break;

                        // The value is only skipped here; GetDefaultsConfigValue scans the command
                        // line for /defaults itself and, because of the DefaultContext lookup
                        // above, has already read that file.
                        case "/defaults" when i < cmdArgs.Length - 1:
                            i++;
                            break;

                        case "/scaletosize":
                            myScaleToFitWindow = true;
                            if (i < cmdArgs.Length - 1)
                            {
                                // check parameter if set else scale follows main window
                                String[] parts = cmdArgs[i + 1].Trim().Split('x');
                                // A following WxH fixes the scale size and turns window following
                                // off; for example, /scaletosize 1280x720 gives a fixed 1280x720.
                                // NumberStyles.None rejects signs and spaces, and anything that is
                                // not two numbers around an x is left for the loop to parse as the
                                // next switch, so the viewer then follows the window size.
                                if (parts.Length == 2 && Int32.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out Int32 width) && Int32.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out Int32 height))
                                {
                                    i++;
                                    myScaleSize = new Size(width, height);
                                    myScaleToFitWindow = false;
                                }
                            }
                            break;

                        case "/shui":
                            SHUI.SetMode(SHUI.SHUIModes.All);
                            break;

                        // NOPB defaults to 0 from the field initializer; /nopb changes it to 1,
                        // and only when direct login is requested.
                        case "/nopb" when directLoginRequested:
                            myClassicImageCallupParameter["NOPB"] = "1";
                            break;
                        case "/uid" when i < cmdArgs.Length - 1 && directLoginRequested:
                            myClassicImageCallupParameter["UID"] = cmdArgs[++i];
                            break;
                        case "/pid" when i < cmdArgs.Length - 1 && directLoginRequested:
                            myClassicImageCallupParameter["PatientID"] = cmdArgs[++i];
                            break;
                        case "/anr" when i < cmdArgs.Length - 1 && directLoginRequested:
                            myClassicImageCallupParameter["AccessionNr"] = cmdArgs[++i];
                            break;
                        case "/snr" when i < cmdArgs.Length - 1 && directLoginRequested:
                            myClassicImageCallupParameter["SeriesNr"] = cmdArgs[++i];
                            break;

                        default:
                            ShowHelp();
                            Environment.ExitCode = 3;
                            // Any unrecognized switch, or one whose guard failed, ends
                            // construction here. The Shown, HandleCreated and FormClosing handlers
                            // below are not wired in that case, so the form only shows the help
                            // text and never connects.
                            return; // important: returns from constructor
                    }
                }

                // read parameters from application configuration
                myKeepingFocusTimerEnabledFloatingWindow = (Boolean)GetAppConfigValue<Boolean>("KeepingFocusTimerEnabledFloatingWindow");
                myKeepingFocusTimerEnabledFullScreen = (Boolean)GetAppConfigValue<Boolean>("KeepingFocusTimerEnabledFullScreen");
                String userEnvVar = (string)GetAppConfigValue<String>("RemoteViewerUserEnvironmentVariableName");
                String pwdEnvVar = (string)GetAppConfigValue<String>("RemoteViewerPwdEnvironmentVariableName");
                String serverPortEnvVar = (string)GetAppConfigValue<String>("RemoteViewerServerPortEnvironmentVariableName");
                String syDSMPLUGINTRACE = (string)GetAppConfigValue<String>("SYDSMPluginTraceFlags", true);

                // read user, pwd and server port from the environment variables if set and then reset immediately for security reasons (only needed for troubleshooting)
                // this has higher priority than any setting in registry
                connInfo.User = Environment.GetEnvironmentVariable(userEnvVar);
                // Each value is removed from this process's environment right after it is read. An
                // unset variable yields null, which leaves connInfo.User null for the fallback
                // further down.
                Environment.SetEnvironmentVariable(userEnvVar, null);

                // A null password makes the Shown handler go through the authentication dialog;
                // any password present, even an empty one, lets it connect directly when a server
                // is known.
                connInfo.Password = Environment.GetEnvironmentVariable(pwdEnvVar);
                Environment.SetEnvironmentVariable(pwdEnvVar, null);

                serverPortEnvVar = (string)GetAppConfigValue<String>("RemoteViewerServerPortEnvironmentVariableName");
                // The port is looked up only when neither /port nor /classic set one: a positive
                // integer in the port environment variable wins, otherwise the per-context VNC
                // port from RemoteAccessSettings. For example 5905 gives 5905, while 0 or text
                // falls back to the setting.
                if (connInfo.Port <= 0)
                {
                    String serverPortEnv = Environment.GetEnvironmentVariable(serverPortEnvVar);
                    Int32 serverPort = -1;
                    if (!String.IsNullOrWhiteSpace(serverPortEnv) && Int32.TryParse(serverPortEnv, out serverPort) && serverPort > 0)
                    {
                        connInfo.Port = serverPort;
                    }
                    else
                    {
                        connInfo.Port = ExpertIProxyFactory.RemoteAccessSettings.GetVncServerPort(connInfo.Context);
                    }
                }
                // reset env var anyway
                Environment.SetEnvironmentVariable(serverPortEnvVar, null);

                // set syDS.MPlugin.exe trace flags if defined in configuration
                if (!String.IsNullOrEmpty(syDSMPLUGINTRACE))
                {
                    // The trace flags are exported so that processes started later by this one
                    // inherit them in their environment.
                    Environment.SetEnvironmentVariable("SYDSMPLUGIN_TRACE", syDSMPLUGINTRACE);
                }

                // read user from the environment (applicable under citrix and when TPP or ADFS login is used)
                if (connInfo.User == null)
                {
                    // User precedence: the environment variable read above, then the named
                    // connection's default account, then the user determined by
                    // RemoteAccessSettings.
                    if (!String.IsNullOrWhiteSpace(defaultAccountName))
                    {
                        connInfo.User = defaultAccountName;
                    }
                    else
                    {
                        connInfo.User = RemoteAccessSettings.DetermineUser();
                    }
                }

                // Only the default deployment context shows the About box from a dialog's help
                // button; every other context shows the help dialog for the requested help ID.
                myHelpCallsAboutBox = (connInfo.Context == default(DeploymentContext));

                // get last state and start, default is primary screen
                Dictionary<String, String> lastState = LoadState(connInfo.Context);
                // An explicit /monitor wins over the saved state. An invalid /monitor value yields
                // null and aborts with the help text, while an invalid saved value falls back to
                // the primary screen.
                myMonitor = DetermineMonitor(connInfo, lastState);
                if (myMonitor == null)
                {
                    ShowHelp();
                    Environment.ExitCode = 3;
                    return; // important: returns from constructor
                }
                // A saved fullscreen entry overrides /fullscreen. SaveState only ever writes true,
                // so an absent key leaves the command-line choice in place.
                if (lastState.ContainsKey("fullscreen"))
                {
                    myFullScreen = Boolean.Parse(lastState["fullscreen"]);
                }

                // Registering the main window with a host needs this.Handle, so it waits for
                // handle creation.
                HandleCreated += HandleCreationOfMainWindowHandle;

                Shown += (sender, e) =>
                {
                    // ensure than no VNC message arrives until initialization is completed
                    this.Visible = false;
                    // Monitor tracking on Move and LocationChanged begins only here, after the
                    // initial placement is done.
                    mySkipMonitorDetectionOnMainFormMove = false;

                    // If a viewer for the same server is already running, this instance brings
                    // that one to the foreground and closes with exit code 2 instead of
                    // connecting.
                    if (!CheckWhetherRemoteViewerIsAlreadyConnected(connInfo))
                    {
                        if (!String.IsNullOrEmpty(connInfo.Server) && (connInfo.Password != null))
                        {
                            // server exists and user don't want to change anything => directly connect (user might be empty and determined later)
                            OnConnectionRequested(this, connInfo);
                        }
                        else
                        {
                            // bring up connect dialog
                            if (ShowConnectDialog(connInfo) == DialogResult.Cancel)
                            {
                                // user cancel -> exit application
                                TriggerFormClose();
                            }
                        }

                        // special handling due to possible race condition
                        // viewer window is resized when fullscreen is activated
                        // but if VNC connection handshaking was not completed
                        // then SetVisibleRect is not yet called and viewer window
                        // keeps its size
                        pnlClientArea_Resize(this, EventArgs.Empty);
                    }
                };

                // The closure captures connInfo, so HandleFormClosing saves the state for the
                // connection this form was built with.
                FormClosing += (sender, e) =>
                {
                    HandleFormClosing(connInfo);
                };
            }
        }

        private void HandleCreationOfMainWindowHandle(Object sender, EventArgs e)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "HandleCreationOfMainWindowHandle"))
            {
                // SendMessageToWindowHost returns -1 without sending when there is no host window,
                // so in standalone mode this handler only traces.
                Int32 result = SendMessageToWindowHost(myWindowParent, 0x2E04, this.Handle); // register main window
                trc.Info("Registration of main window handle to window host returned {0}", result);
            }
        }

        #endregion

        private void HandleFormClosing(ConnectionInfo connInfo)
        {
            using (new RVTrace(myTraceDomain, "HandleFormClosing"))
            {
                myClosingInProgress = true;
                // Setting the event wakes a waiting restart task, which then sees
                // myClosingInProgress and starts no viewer; the wait is capped at 10 seconds so
                // closing cannot block forever on the task.
                myViewerStartRetryWaitEvent.Set();
                if (myViewerStartRetryTask != null)
                {
                    myViewerStartRetryTask.Wait(10000);
                }
                // Order matters: the host process watch is dropped before the viewer stops, and
                // the state is saved while the form still has its final bounds and full-screen
                // flag.
                UnregisterParentProcess();
                SaveState(connInfo);
                // Graceful stop: WM_CLOSE first, and a kill only after the controlled shutdown
                // timeout has passed.
                CloseAllViewers(false); // controlled shutdown
                ResetConnectionIdentEvent();

                myRemoteViewerStartupSynchCommunication.Reset();
                myRemoteViewerShutdownCommunication.Reset();
            }
        }

        protected override void Dispose(Boolean disposing)
        {
            using (new RVTrace(myTraceDomain, "Dispose"))
            {
                // Releases what the form created outside the designer: the focus timer, the host
                // process watch, all five named events, the font handler, the retry event and
                // task, the capture channel and the cover panel. Most fields are nulled after
                // disposal so a repeated call skips them, and base.Dispose runs in finally even if
                // one of these steps throws.
                try
                {
                    if (myKeepFocusedTimer != null)
                    {
                        myKeepFocusedTimer.Dispose();
                        myKeepFocusedTimer = null;
                    }

                    UnregisterParentProcess();

                    if (myRemoteViewerConnectionIdentCommunication != null)
                    {
                        myRemoteViewerConnectionIdentCommunication.Dispose();
                        myRemoteViewerConnectionIdentCommunication = null;
                    }

                    if (myRemoteViewerStartupSynchCommunication != null)
                    {
                        myRemoteViewerStartupSynchCommunication.Dispose();
                        myRemoteViewerStartupSynchCommunication = null;
                    }

                    if (myRemoteViewerShutdownCommunication != null)
                    {
                        myRemoteViewerShutdownCommunication.Dispose();
                        myRemoteViewerShutdownCommunication = null;
                    }

                    if (myRemoteViewerSetForegroundCommunication != null)
                    {
                        myRemoteViewerSetForegroundCommunication.Dispose();
                        myRemoteViewerSetForegroundCommunication = null;
                    }

                    if (myRemoteViewerCloseCommunication != null)
                    {
                        myRemoteViewerCloseCommunication.Dispose();
                        myRemoteViewerCloseCommunication = null;
                    }

                    if (disposing && (components != null))
                    {
                        components.Dispose();
                    }

                    if (myFontAndColorHandler != null)
                    {
                        myFontAndColorHandler.Dispose();
                    }

                    if (myViewerStartRetryWaitEvent != null)
                    {
                        myViewerStartRetryWaitEvent.Dispose();
                        myViewerStartRetryWaitEvent = null;
                    }

                    if (myViewerStartRetryTask != null)
                    {
                        myViewerStartRetryTask.Dispose();
                        myViewerStartRetryTask = null;
                    }

                    if (myVncToViewerCommunication != null)
                    {
                        // Unsubscribing with a new delegate instance works because delegates
                        // compare equal by target and method; the handler is removed before the
                        // channel is disposed.
                        myVncToViewerCommunication.DesktopCaptured -= new EventHandler<VncToRemoteViewerCommunication.DesktopCapturedEventArgs>(OnDesktopCaptured);
                        myVncToViewerCommunication.Dispose();
                        myVncToViewerCommunication = null;
                    }

                    CloseUACCoverPanel();

                    myMonitor = null;
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        private void TriggerFormClose()
        {
            using (new RVTrace(myTraceDomain, "TriggerFormClose"))
            {
                // Marks closing before Close, so background continuations stop starting viewers;
                // Close raises FormClosing, whose handler does the actual teardown.
                myClosingInProgress = true;
                Close();
            }
        }

        private Boolean GetDefaultsConfigValue(String keyName, out String configValue)
        {
            using (new RVTrace(myTraceDomain, "GetDefaultsConfigValue"))
            {
                if (keyName == null)
                {
                    throw new ArgumentNullException("keyName");
                }

                // The file is read once, on the first call, and cached. Its name comes from the
                // app config unless /defaults names another file, in which case environment
                // references in that name are expanded by TranslateEnvironments.
                if (myDefaultsAppSettings == null)
                {
                    // read defaults on first access
                    String defaultsFileName = (string)GetAppConfigValue<String>("RemoteViewerDefaultsConfigFileName");

                    // check for defaults in the command line options having precedence
                    String[] cmdArgs = Environment.GetCommandLineArgs();
                    for (Int32 i = 1; i < cmdArgs.Length; i++)
                    {
                        if (cmdArgs[i].ToLower() == "/defaults" && i < cmdArgs.Length - 1)
                        {
                            defaultsFileName = RemoteAccessSettings.TranslateEnvironments(cmdArgs[++i].Trim());
                            break;
                        }
                    }

                    myDefaultsAppSettings = RemoteAccessSettings.ReadConfigValuesFromFile(defaultsFileName);

                    // The defaults file deletes itself after reading when it contains RemoveFile
                    // set to Boolean.TrueString. The comparison uses == on strings and is
                    // case-sensitive, so the value true in lower case does not delete the file.
                    if (myDefaultsAppSettings["RemoveFile"] == Boolean.TrueString)
                    {
                        System.IO.File.Delete(defaultsFileName);
                    }
                }

                // Blank entries count as missing: a key whose value is empty or whitespace returns
                // false and a null value.
                if (myDefaultsAppSettings != null && !String.IsNullOrWhiteSpace(myDefaultsAppSettings[keyName]))
                {
                    configValue = myDefaultsAppSettings[keyName];
                    return true;
                }
                else
                {
                    configValue = null;
                    return false;
                }
            }
        }

        private void InitializeFonts()
        {
            using (new RVTrace(myTraceDomain, "InitializeFonts"))
            {
                // For each font or colour key, the defaults file entry is used when it is
                // non-blank, otherwise the app config value, which throws if that key is missing
                // as well.
                Func<String, String> getConfigValue = (name) =>
                    {
                        String value = null;
                        if (GetDefaultsConfigValue(name, out value) == false || String.IsNullOrWhiteSpace(value))
                        {
                            value = GetAppConfigValue<String>(name) as String;
                        }
                        return value;
                    };

                myFontAndColorHandler.LoadFontsAndColors(getConfigValue);
            }
        }

        private Screen DetermineMonitor(ConnectionInfo connInfo, Dictionary<String, String> lastState)
        {
            using (new RVTrace(myTraceDomain, "DetermineMonitor"))
            {
                // An explicit setting is returned even when it matches no screen, as null, so the
                // constructor can report the error; only the saved value falls back to the primary
                // screen.
                if (!String.IsNullOrWhiteSpace(connInfo.MonitorSetting))
                {
                    return FindMonitorWithNumber(connInfo.MonitorSetting);
                }
                else if (lastState.ContainsKey("monitor"))
                {
                    Screen s = FindMonitorWithNumber(lastState["monitor"]);
                    if (s != null)
                    {
                        return s;
                    }
                }
                return Screen.PrimaryScreen;
            }
        }

        private Screen FindMonitorWithNumber(String monitor)
        {
            using (new RVTrace(myTraceDomain, "FindMonitorWithNumber"))
            {
                Int32 monitorNumber;
                // Monitor numbers are 1-based: with two screens, 1 and 2 map to AllScreens[0] and
                // AllScreens[1], while 0, 3 or a non-number give null. The order is the one
                // Screen.AllScreens reports.
                if (Int32.TryParse(monitor, out monitorNumber) && monitorNumber > 0 && monitorNumber <= Screen.AllScreens.Length)
                {
                    return Screen.AllScreens[monitorNumber - 1];
                }
            }
            return null;
        }

        internal void CenterFormOnScreen(Form form, ViewerWindowState viewerWindowState, Screen monitor)
        {
            using (new RVTrace(myTraceDomain, "CenterFormOnScreen"))
            {
                // A null monitor leaves the form where it is.
                if (monitor != null)
                {
                    CenterFormOnScreen(form, viewerWindowState, monitor.Bounds);
                }
            }
        }

        internal void CenterFormOnScreen(Form form, ViewerWindowState viewerWindowState, Rectangle bounds)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "CenterFormOnScreen"))
            {
                // Hosted forms are placed by the host, so nothing is moved and the menu text is
                // not updated either.
                if (myWindowParent != IntPtr.Zero)
                {
                    return;
                }

                trc.Info("form {0} viewerWindowState {1} bounds {2}", RVTrace.SafeRef(form.Name), viewerWindowState, bounds);
                // Three layouts: the main form in the all-monitors state loses its border and
                // covers the given bounds with the client panel docked; full screen covers the
                // bounds and places the client panel explicitly; anything else, including every
                // dialog in floating state, is centred on the bounds.
                if ((viewerWindowState == ViewerWindowState.AllMonitors) && (form == this))
                {
                    // special case for full desktop
                    form.StartPosition = FormStartPosition.Manual;
                    form.FormBorderStyle = FormBorderStyle.None;
                    WindowsApi.SetWindowPos(
                        this.Handle,
                        WindowsApi.HWND_TOP,
                        bounds.Left,
                        bounds.Top,
                        bounds.Width,
                        bounds.Height,
                        0x0040); // SWP_SHOWWINDOW

                    pnlClientArea.Dock = DockStyle.Fill;
                }
                else if (viewerWindowState == ViewerWindowState.FullScreen || (form == this) && myFullScreen)
                {
                    pnlClientArea.Dock = DockStyle.None;
                    WindowsApi.SetWindowPos(
                        this.Handle,
                        WindowsApi.HWND_TOP,
                        bounds.Left,
                        bounds.Top,
                        bounds.Width,
                        bounds.Height,
                        0x0040); // SWP_SHOWWINDOW

                    // The client panel is undocked, placed at the monitor origin relative to the
                    // form's client origin, clamped at zero, and sized to the monitor; for
                    // example, bounds at (1920,0) with the client origin also at (1920,0) give
                    // location (0,0).
                    Point windowLocation = this.PointToScreen(new Point(0, 0));
                    pnlClientArea.Location = new Point(Math.Max(bounds.Left - windowLocation.X, 0), Math.Max(bounds.Top - windowLocation.Y, 0));
                    pnlClientArea.Size = bounds.Size;
                }
                else
                {
                    form.StartPosition = FormStartPosition.Manual;
                    // Centring example: bounds 1920x1080 at (0,0) and an 800x600 form give
                    // location (560,240); on a monitor starting at x 1920 the x becomes 2480.
                    form.Location = new Point(bounds.Left + ((bounds.Width - form.Width) / 2), bounds.Top + ((bounds.Height - form.Height) / 2));
                    pnlClientArea.Dock = DockStyle.Fill;
                }

                // Only the main form's layout affects the full-screen menu text; dialogs centred
                // here leave it untouched.
                if (form == this)
                {
                    UpdateFullScreenMenuItemText();
                }
            }
        }

        private void UpdateFullScreenMenuItemText()
        {
            using (new RVTrace(myTraceDomain, "UpdateFullScreenMenuItemText"))
            {
                if (myMenuInvoker != null)
                {
                    // Without a viewer the menu items are updated as if the viewer were in
                    // floating mode.
                    myMenuInvoker.UpdateMenuItems(myFullScreen, myViewer != null ? myViewer.WindowState : ViewerWindowState.FloatingWindow);
                }
            }
        }

        private void SaveState(ConnectionInfo connInfo)
        {
            using (new RVTrace(myTraceDomain, "SaveState"))
            {
                // Hosted viewers do not persist placement. The state is a |-separated list of
                // key=value pairs, such as monitor=2|fullscreen=true, stored per deployment
                // context and read back by LoadState.
                if (myWindowParent == IntPtr.Zero)
                {
                    List<String> state = new List<String>();

                    // add monitor
                    if (WindowState != FormWindowState.Minimized)
                    {
                        // normal and maximized: use center position to reconstruct monitor
                        Int32 monNo = RemoteMonitorConfiguration.PositionToMonitorNumber((WindowState == FormWindowState.Normal) || (WindowState == FormWindowState.Maximized) ? this.RectangleToScreen(this.ClientRectangle) : myMonitor.Bounds);
                        // Outside minimized state the monitor number is derived from where the
                        // client area lies on screen; a result of -1 means no monitor matched, and
                        // then no monitor entry is written.
                        if (monNo != -1)
                        {
                            state.Add("monitor=" + monNo);
                        }
                    }
                    else if (!String.IsNullOrEmpty(connInfo.MonitorSetting))
                    {
                        // A minimized form has no usable position, so the /monitor value, if
                        // given, is saved instead.
                        state.Add("monitor=" + connInfo.MonitorSetting);
                    }

                    // add fullscreen flag
                    if ((connInfo.ViewerWindowState == ViewerWindowState.FloatingWindow) && myFullScreen)
                    {
                        // Full screen is remembered only for the floating layout; the all-monitors
                        // layout itself is not saved.
                        state.Add("fullscreen=true");
                    }

                    ExpertIProxyFactory.RemoteAccessSettings.SaveViewerState(connInfo.Context, String.Join("|", state));
                }
            }
        }

        private Dictionary<String, String> LoadState(DeploymentContext context)
        {
            using (new RVTrace(myTraceDomain, "LoadState"))
            {
                Dictionary<String, String> state = new Dictionary<String, String>();
                String stateCode = ExpertIProxyFactory.RemoteAccessSettings.ReadViewerState(context);
                if (!String.IsNullOrWhiteSpace(stateCode))
                {
                    // Splits a stored value such as monitor=2|fullscreen=true into the pairs
                    // monitor to 2 and fullscreen to true; a blank stored value yields an empty
                    // dictionary.
                    foreach (var item in stateCode.Split('|'))
                    {
                        string[] values = item.Split('=');
                        state.Add(values[0], values[1]);
                    }
                }
                return state;
            }
        }

        private void UpdateTitle()
        {
            using (new RVTrace(myTraceDomain, "UpdateTitle"))
            {
                this.Text = Resources.CLIENT_CAPTION;
                if (myViewer != null)
                {
                    // Once a viewer exists the title becomes the caption, a dash and the server
                    // name; the menu invoker and the disclaimer dialog copy the same title.
                    this.Text += " - " + myViewer.Server;
                }

                if (myMenuInvoker != null)
                {
                    myMenuInvoker.Text = this.Text;
                }

                if (myDisclaimerDlg != null)
                {
                    myDisclaimerDlg.Text = this.Text;
                }
            }
        }

        private void ShowHelp()
        {
            using (new RVTrace(myTraceDomain, "ShowHelp"))
            {
                // Used when the input is rejected: the hidden, minimized form becomes a visible
                // 1000x600 window, the viewer panel is hidden and the help text is shown in a
                // label and written to the console. Monitor tracking is suppressed while this
                // layout is applied.
                mySkipMonitorDetectionOnMainFormMove = true;
                this.Visible = true;
                WindowState = FormWindowState.Normal;
                StartPosition = FormStartPosition.CenterScreen;
                this.Size = new Size(1000, 600);

                // hide viewer
                pnlViewer.Visible = false;

                // insert help text or error message
                Label helpText = new Label
                    {
                        Top = 20,
                        Left = 20,
                        AutoSize = true,
                        ForeColor = Color.White,
                        Font = new Font("Courier New", 8.0F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0))),
                        Text = CommandlineActions.GetCommandLineHelpText(),
                    };
                pnlClientArea.Controls.Add(helpText);
                Console.WriteLine(helpText.Text);
            }
        }

        private DialogResult ShowConnectDialog(ConnectionInfo connInfo)
        {
            using (new RVTrace(myTraceDomain, "ShowConnectDialog"))
            {
                // The main form is hidden while the modal connect and authentication dialogs are
                // open.
                SetVisibleMode(false);
                DialogResult result = DialogResult.Abort;
                // The server dialog appears only when no server is known; with a server from /host
                // the user goes straight to authentication. Any result other than OK from the
                // server dialog is returned without authenticating.
                if (connInfo == null || String.IsNullOrEmpty(connInfo.Server))
                {
                    using (ConnectDialog fmConnect = new ConnectDialog(connInfo, myFontAndColorHandler))
                    {
                        fmConnect.WindowHost = myWindowParent;
                        CenterFormOnScreen(fmConnect, ViewerWindowState.FloatingWindow, myMonitor);
                        fmConnect.RemoteAccessHelpRequested += new EventHandler<RemoteAccessDialogHelpEventArgs>(OnUserHelpRequested);
                        result = fmConnect.ShowDialog(this);
                        // The monitor on which the user left the dialog becomes the monitor for
                        // the windows that follow.
                        GetMonitorFromActualPosition(fmConnect.LastClientRectangle);
                    }
                    if (result != DialogResult.OK)
                    {
                        return result;
                    }
                }

                result = DialogResult.Abort;
                using (AuthenticationDialog fmAuthenticate = new AuthenticationDialog(connInfo, myFontAndColorHandler, myIsClassicIxrozaConnection))
                {
                    fmAuthenticate.WindowHost = myWindowParent;
                    fmAuthenticate.ShowInTaskbar = true; // necessary otherwise system menu fails to execute properly
                    CenterFormOnScreen(fmAuthenticate, ViewerWindowState.FloatingWindow, myMonitor);
                    fmAuthenticate.RemoteAccessHelpRequested += new EventHandler<RemoteAccessDialogHelpEventArgs>(OnUserHelpRequested);
                    result = fmAuthenticate.ShowDialog(this);
                    GetMonitorFromActualPosition(fmAuthenticate.LastClientRectangle);
                }
                // Only OK from authentication starts the connection; the result goes back to the
                // Shown handler, which closes the application on Cancel.
                if (result == DialogResult.OK)
                {
                    OnConnectionRequested(this, connInfo);
                }
                return result;
            }
        }

        private void OnConnectionRequested(Object obj, ConnectionInfo connInfo)
        {
            using (new RVTrace(myTraceDomain, "OnConnectionRequested"))
            {
                // Thin wrapper with an event-handler signature, used by the Shown handler and
                // ShowConnectDialog.
                ConnectToServer(connInfo);
            }
        }

        private void SaveDefaultAccountList(String connectionName, String defaultAccount)
        {
            using (new RVTrace(myTraceDomain, "SaveDefaultAccountList"))
            {
                if (!String.IsNullOrWhiteSpace(connectionName))
                {
                    // The named mutex serializes this read-modify-write of the connection settings
                    // with other processes using the same mutex name; the account is saved only
                    // when a setting with exactly this connection name exists.
                    using (System.Threading.Mutex mutex = new System.Threading.Mutex(false, RemoteAccessConstants.ConnectionSettingsDefaultAccountsMutex))
                    {
                        mutex.WaitOne();
                        try
                        {
                            var items = ConnectionSetting.ReadConnectionSettings();
                            ConnectionSetting setting = items.FirstOrDefault(c => c.Name == connectionName);
                            if (setting != null)
                            {
                                setting.DefaultAccountName = defaultAccount;
                                ConnectionSetting.SaveConnectionSettingDefaultAccounts(items);
                            }
                        }
                        finally
                        {
                            // Released in finally, so a failing read or write does not leave the
                            // mutex held.
                            mutex.ReleaseMutex();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DebuggerNonUserCode and DebuggerStepThrough make the debugger step over this method
        /// instead of into it.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerStepThrough]
        private void ConnectToServer(ConnectionInfo connInfo)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "ConnectToServer"))
            {
                // Any viewer from an earlier connection is stopped gracefully first, so this form
                // runs at most one viewer process at a time.
                CloseAllViewers(false);
                trc.Info("connection info '{0}'", connInfo);

                // determine classic ixroza related elements
                if (connInfo.IsClassicIxrozaConnection)
                {
                    // Connections that ConnectionInfo reports as classic use the configured
                    // classic port unless the user gave /port.
                    myIsClassicIxrozaConnection = true;
                    if (!myIsPortSpecified)
                    {
                        connInfo.Port = (Int32)GetAppConfigValue<Int32>("ClassicIxrozaExpertIVncPort");
                    }
                }
                // Direct-login targets are classic as well and additionally turn on the preamble
                // handshake.
                if (connInfo.IsClassicIxrozaDirectLogin)
                {
                    myIsClassicIxrozaConnection = true;
                    myApplyClassicIxrozaPreamble = true;
                    if (!myIsPortSpecified)
                    {
                        connInfo.Port = (Int32)GetAppConfigValue<Int32>("ClassicIxrozaExpertIVncPort");
                    }
                }
                // A password written as secret#N carries a port: the text after the first # is
                // parsed as a non-negative integer and then removed from the password. For example
                // secret#12 gives port 5912 and secret#6000 gives 6000; a suffix that is not a
                // number leaves password and port unchanged.
                if (!String.IsNullOrEmpty(connInfo.Password) && connInfo.Password.Contains("#"))
                {
                    Int32 portValue = -1;
                    var pwdParts = connInfo.Password.Split(new String[] { "#" }, 2, StringSplitOptions.RemoveEmptyEntries);
                    if (pwdParts.Length == 2 && Int32.TryParse(pwdParts[1].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out portValue) && portValue >= 0)
                    {
                        connInfo.Password = pwdParts[0];
                        //  0-999 -> 5900-6899
                        // 1000- -> 1000-
                        connInfo.Port = portValue < 1000 ? portValue + 5900 : portValue;
                        trc.Info("port set from password text to {0}'", connInfo.Port);
                    }
                }

                // Three ways to start: with the preamble, the handshake runs on a pool thread and
                // starts the viewer afterwards; with the delayed-connect option the viewer starts
                // after a configured delay; otherwise it starts at once. The progress dialog shown
                // early in the first two cases is not created twice, because
                // ShowWaitingForConnectionEstablishedDialog creates it only once.
                if (myApplyClassicIxrozaPreamble)
                {
                    trc.Info("applying preamble for classic ixroza unattended login...");
                    ShowWaitingForConnectionEstablishedDialog(connInfo);

                    ThreadPool.QueueUserWorkItem(state => RunPreambleAndStartRemoteViewer(connInfo));
                }
                else if (connInfo.IsDelayedConnectOption)
                {
                    ShowWaitingForConnectionEstablishedDialog(connInfo);

                    ThreadPool.QueueUserWorkItem(state => WaitForClassicVncServerStartedAndStartRemoteViewer(connInfo));
                }
                else
                {
                    StartRemoteViewer(connInfo);
                }
            }
        }

        private void WaitForClassicVncServerStartedAndStartRemoteViewer(ConnectionInfo connInfo)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "WaitForClassicVncServerStartedAndStartRemoteViewer"))
            {
                // The event is never signalled, so WaitOne acts as a sleep of
                // DelayedConnectOptionDelayTimeMs on the pool thread.
                using (System.Threading.ManualResetEvent mre = new System.Threading.ManualResetEvent(false))
                {
                    Int32 delayTimeInMs = (Int32)GetAppConfigValue<Int32>("DelayedConnectOptionDelayTimeMs");
                    trc.Info("DelayedConnect option delay time {0} ms", delayTimeInMs);

                    mre.WaitOne(delayTimeInMs);

                    // Closing may have begun during the wait; otherwise the start is queued on the
                    // UI thread, because StartRemoteViewer creates windows and events bound to the
                    // form.
                    if (!myClosingInProgress && !IsDisposed)
                    {
                        BeginInvoke((EventHandler)((sender, ev) =>
                            {
                                StartRemoteViewer(connInfo);
                            }));
                    }
                }
            }
        }

        private ClassicExpertIPreambleHandler.PreambleResult ApplyClassicIxrozaUnattendedLoginPreamble(ConnectionInfo connInfo)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "ApplyClassicIxrozaUnattendedLoginPreamble"))
            {
                String maxServerVersion = (string)GetAppConfigValue<String>("ClassicIxrozaExpertIMaxServerVersion");
                Int32 timeout = (Int32)GetAppConfigValue<Int32>("ClassicIxrozaExpertIDefaultTimeout"); // client side timeout
                Int32 connectionRequestTimeout = (Int32)GetAppConfigValue<Int32>("ClassicIxrozaExpertIConnectRequestTimeout");

                Int32 controlPort = (Int32)GetAppConfigValue<Int32>("ClassicIxrozaExpertIControlPort");
                // An environment variable whose name comes from the config overrides the control
                // port; its value must be a decimal integer and is parsed with the invariant
                // culture.
                String portEnvVar = Environment.GetEnvironmentVariable((string)GetAppConfigValue<String>("ClassicIxrozaPreamblePortEnvironmentVariable"));
                if (!String.IsNullOrWhiteSpace(portEnvVar))
                {
                    controlPort = Int32.Parse(portEnvVar, CultureInfo.InvariantCulture);
                }

                trc.Info("Port={0} maxServerVersion={1} DefaultTimeout={2} ms ConnectionRequestTimeout={3} ms", controlPort, maxServerVersion, timeout, connectionRequestTimeout);

                // Exceptions while connecting become an ExceptionOccurred result instead of
                // propagating, and a result other than Accepted is returned unchanged, so the
                // caller decides how to react.
                try
                {
                    using (ClassicExpertIPreambleHandler preambleHandler = new ClassicExpertIPreambleHandler(maxServerVersion, controlPort))
                    {
                        ClassicExpertIPreambleHandler.PreambleResult connectionResult = preambleHandler.Connect(connInfo, viewOnly: false, defTimeoutMs: timeout, connectionTimeoutMs: connectionRequestTimeout, imageCallupParameter: myClassicImageCallupParameter);
                        if (connectionResult.Result != ClassicExpertIPreambleHandler.PreambleResultCode.Accepted)
                        {
                            trc.Error("connecting via preamble failed, {0}", connectionResult);
                            return connectionResult;
                        }
                    }
                }
                catch (Exception e)
                {
                    trc.Error("connecting to classic ixroza Expert-i control failed, {0}", e);
                    return new ClassicExpertIPreambleHandler.PreambleResult(ClassicExpertIPreambleHandler.PreambleResultCode.ExceptionOccurred);
                }

                return new ClassicExpertIPreambleHandler.PreambleResult(ClassicExpertIPreambleHandler.PreambleResultCode.Accepted);
            }
        }

        private void RunPreambleAndStartRemoteViewer(ConnectionInfo connInfo)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "RunPreambleAndStartRemoteViewer"))
            {
                // perform connect preamble
                trc.Info("starting connection preamble...");

                // perform preamble synchronous and blocking (important to ensure the server has required time to start vnc)
                ClassicExpertIPreambleHandler.PreambleResult preambleResult = ApplyClassicIxrozaUnattendedLoginPreamble(connInfo);

                trc.Info("start handling the preamble result {0}", preambleResult);

                // Runs on a pool thread and blocks until the preamble finishes; the result is then
                // handled on the UI thread, where HandlePreambleResult either starts the viewer or
                // shows the rejection and closes.
                BeginInvoke((EventHandler)((sender, ev) =>
                    {
                        HandlePreambleResult(connInfo, preambleResult);
                    }));
            }
        }

        private void StartRemoteViewer(ConnectionInfo connInfo)
        {
            using (new RVTrace(myTraceDomain, "StartRemoteViewer"))
            {
                // With the duplicate check active, this instance signals the connection-ident
                // event named after the resolved server; an instance started later for the same
                // server finds the event already existing in IsRemoteViewerAlreadyRunningForServer
                // and steps aside.
                if (!mySkipDuplicateConnectionCheck)
                {
                    myRemoteViewerConnectionIdentCommunication = new RemoteViewerEventCommunication("RemoteViewerConnectionIdentEventName", connInfo.ServerResolved, multipleInvocations: false);
                    myRemoteViewerConnectionIdentCommunication.Signal(); // signal that remote viewer running for selected server
                }

                // The set-foreground event may fire many times, once for each duplicate start that
                // calls SetRemoteViewerToForeground in another process.
                myRemoteViewerSetForegroundCommunication = new RemoteViewerEventCommunication("RemoteViewerSetForegroundEventName", connInfo.ServerResolved, multipleInvocations: true);
                myRemoteViewerSetForegroundCommunication.LaunchWait(
                    this,
                    () =>
                    {
                        WindowsApi.SetForegroundWindow(this.Handle); // for Vista or later this is not sufficient to make a window foreground
                    });

                // The close event lets another process end this viewer for the same server by
                // signalling it.
                myRemoteViewerCloseCommunication = new RemoteViewerEventCommunication("RemoteViewerCloseEventName", connInfo.ServerResolved, multipleInvocations: false);
                myRemoteViewerCloseCommunication.LaunchWait(
                    this,
                    () =>
                    {
                        TriggerFormClose();
                    });

                // The start time is recorded before Start.
                // CheckAndApplyVncViewerRestartForClassicIxrozaInvitation measures the retry
                // window from here.
                myFirstVncViewerStart = DateTime.Now;
                // The progress dialog stays open until the viewer registers its window or an error
                // path closes it.
                StartVncViewerProcess(connInfo);
                ShowWaitingForConnectionEstablishedDialog(connInfo);
            }
        }

        [DebuggerNonUserCode]
        [DebuggerStepThrough]
        private void StartVncViewerProcess(ConnectionInfo connInfo)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "StartVncViewerProcess"))
            {
                // Names of the environment variables through which the viewer receives user,
                // password, port, connect timeout and SOCKS address; the finally block clears all
                // five whether the start succeeded or threw.
                String userEnvVar = (string)GetAppConfigValue<String>("VncUserEnvironmentVariableName");
                String pwdEnvVar = (string)GetAppConfigValue<String>("VncPwdEnvironmentVariableName");
                String serverPortEnvVar = (string)GetAppConfigValue<String>("VncServerPortEnvironmentVariableName");
                String vncConnectTimeoutEnvVar = (string)GetAppConfigValue<String>("VncConnectTimeoutVariableName");
                String vncSocksEnvVar = (string)GetAppConfigValue<String>("VncSocksEnvironmentVariableName");
                String connTimeoutInMs = (string)GetAppConfigValue<String>("VncConnectTimeoutMs", acceptEmptyValue: true);
                String socksAddress = connInfo.SocksAddress;
                if (!String.IsNullOrEmpty(socksAddress))
                {
                    trc.Info("environment variable set {0}={1}", RVTrace.SafeRef(vncSocksEnvVar), socksAddress);
                    Environment.SetEnvironmentVariable(vncSocksEnvVar, socksAddress);
                }

                // The capture channel has to exist before the viewer process starts so the viewer
                // can use it.
                myVncToViewerCommunication.EnsureVncViewerCommuChannelCreated();
                try
                {
                    // puts the user, the password and the port into the environment inherited by the VNC viewer process
                    if (Environment.GetEnvironmentVariable(userEnvVar) == null)
                    {
                        // A variable that is already set is kept, so a value placed in the
                        // environment beforehand takes precedence over the one from connInfo.
                        Environment.SetEnvironmentVariable(userEnvVar, connInfo.User);
                    }

                    if (Environment.GetEnvironmentVariable(pwdEnvVar) == null)
                    {
                        // An empty password is replaced by the marker <pwd.empty>, because setting
                        // an environment variable to an empty string removes it and the viewer
                        // would then see no password at all.
                        Environment.SetEnvironmentVariable(pwdEnvVar, connInfo.Password == String.Empty ? "<pwd.empty>" : connInfo.Password);
                    }

                    // The port is exported only when the resolved server text contains no colon
                    // and the port is positive; a server written as host:5901 carries its port in
                    // the name.
                    if (Environment.GetEnvironmentVariable(serverPortEnvVar) == null && !connInfo.ServerResolved.Contains(":") && connInfo.Port > 0)
                    {
                        Environment.SetEnvironmentVariable(serverPortEnvVar, connInfo.Port.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }

                    if (!String.IsNullOrWhiteSpace(connTimeoutInMs) && Environment.GetEnvironmentVariable(vncConnectTimeoutEnvVar) == null)
                    {
                        trc.Info("environment variable set {0}={1}", RVTrace.SafeRef(vncConnectTimeoutEnvVar), RVTrace.SafeRef(connTimeoutInMs));
                        Environment.SetEnvironmentVariable(vncConnectTimeoutEnvVar, connTimeoutInMs);
                    }

                    // These checks run after the variables are set; the finally block still clears
                    // them when one of the checks throws.
                    if (String.IsNullOrEmpty(connInfo.Server))
                    {
                        throw new InvalidOperationException("No server specified for remote access viewer");
                    }

                    if (String.IsNullOrEmpty(connInfo.User))
                    {
                        throw new InvalidOperationException("No user specified for remote access viewer");
                    }

                    String executablePath = ExpertIProxyFactory.RemoteAccessSettings.GetVncViewerPath(connInfo.Context);
                    if (String.IsNullOrEmpty(executablePath))
                    {
                        throw new InvalidOperationException("Unable to determine executable for remote access viewer");
                    }

                    String configFilePath = ExpertIProxyFactory.RemoteAccessSettings.GetVncViewerIniFilePath(connInfo.Context);
                    if (String.IsNullOrEmpty(configFilePath))
                    {
                        throw new InvalidOperationException("Unable to determine parameter file for remote access viewer");
                    }

                    // Scale argument: the fixed size when one was given, else the current panel
                    // size when following the window, else none; for example, it is /scalesize
                    // 1280x720 with a leading space.
                    var scaleExpr = String.Empty;
                    if (!myScaleSize.IsEmpty)
                    {
                        scaleExpr = String.Format(CultureInfo.InvariantCulture, " /scalesize {0}x{1}", myScaleSize.Width, myScaleSize.Height);
                    }
                    else if (myScaleToFitWindow)
                    {
                        scaleExpr = String.Format(CultureInfo.InvariantCulture, " /scalesize {0}x{1}", pnlViewer.Width, pnlViewer.Height);
                    }

                    ProcessStartInfo processStartInfo = new ProcessStartInfo();
                    processStartInfo.FileName = String.Format(CultureInfo.InvariantCulture, "\"{0}\"", executablePath.Trim('"'));
                    // The arguments look like /config "ini" quality-option /windowhost
                    // panel-handle /scalesize 1280x720 /server "name". The viewer's window is
                    // hosted in pnlViewer through that handle, and quotes are stripped from the
                    // paths and the server so the quoting stays intact.
                    processStartInfo.Arguments = String.Format(CultureInfo.InvariantCulture, "/config \"{0}\" {1} /windowhost {2}{3} /server \"{4}\"",
                             configFilePath.Trim('"'),
                             ConnectionSetting.VncQualityToCommandlineOption(connInfo),
                             pnlViewer.Handle,
                             scaleExpr,
                             connInfo.ServerResolved.Replace("\"", String.Empty));
                    processStartInfo.UseShellExecute = true;
                    processStartInfo.CreateNoWindow = true; // hide viewer process console window
                    processStartInfo.WindowStyle = ProcessWindowStyle.Hidden; // no visible console window for VncViewer.exe

                    // start vncviewer
                    Process vncViewer = Process.Start(processStartInfo);
                    trc.Info("VncViewer {0} started with command line '{1} {2}'", vncViewer.Id, processStartInfo.FileName, processStartInfo.Arguments);
                    // Exited is raised on a pool thread when the process ends without StopViewer,
                    // which switches event raising off first; OnVncViewerCrashed treats such an
                    // exit as a failure.
                    vncViewer.EnableRaisingEvents = true;
                    vncViewer.Exited += OnVncViewerCrashed;

                    // ServerWithoutOptions becomes the title suffix, and the proxy's window state
                    // starts from the layout requested by the connection.
                    myViewer = new ViewerProxy(connInfo.ServerWithoutOptions, connInfo, vncViewer)
                    {
                        WindowState = connInfo.ViewerWindowState,
                        ControlledShutdownTimeoutMs = (Int32)GetAppConfigValue<Int32>("ControlledShutdownVncViewerTimeoutMs"),
                        ForcedShutdownTimeoutMs = (Int32)GetAppConfigValue<Int32>("ForcedShutdownVncViewerTimeoutMs")
                    };
                }
                finally
                {
                    // clear environment variables after start of the viewer in any case
                    Environment.SetEnvironmentVariable(userEnvVar, null);
                    Environment.SetEnvironmentVariable(pwdEnvVar, null);
                    Environment.SetEnvironmentVariable(serverPortEnvVar, null);
                    Environment.SetEnvironmentVariable(vncConnectTimeoutEnvVar, null);
                    Environment.SetEnvironmentVariable(vncSocksEnvVar, null);
                }
            }
        }

        private void OnVncViewerCrashed(Object sender, EventArgs ev)
        {
            using (new RVTrace(myTraceDomain, "OnVncViewerCrashed"))
            {
                // Exited arrives off the UI thread, so the handling is posted to it; -1 is the
                // error code this path reports for an ended viewer.
                BeginInvoke((EventHandler)((sender2, ev2) =>
                    {
                        OnViewerExceptionReporting(-1);
                    }));
            }
        }

        private void HandlePreambleResult(ConnectionInfo connInfo, ClassicExpertIPreambleHandler.PreambleResult preambleResult)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "HandlePreambleResult"))
            {
                // A rejected preamble maps the denial reason to a message resource ID, and
                // failures other than a denial, such as exceptions, use the general message. No
                // viewer is started, and the form closes after the message.
                if (preambleResult.Result != ClassicExpertIPreambleHandler.PreambleResultCode.Accepted)
                {
                    trc.Info("preamble for classic ixroza unattended login failed, no viewer start");
                    String rejectMessage = "REJECT_REASON_GENERAL";
                    if (preambleResult.Result == ClassicExpertIPreambleHandler.PreambleResultCode.RequestDenied)
                    {
                        switch (preambleResult.ReasonCode)
                        {
                            case ClassicExpertIPreambleHandler.RemoteDeniedReasons.PasswordInvalid:
                                rejectMessage = "REJECT_REASON_LOGINFAILED";
                                break;
                            case ClassicExpertIPreambleHandler.RemoteDeniedReasons.ConnectionActive:
                            case ClassicExpertIPreambleHandler.RemoteDeniedReasons.Busy:
                                rejectMessage = "REJECT_REASON_ONECONNECTION_IN_USE";
                                break;
                            case ClassicExpertIPreambleHandler.RemoteDeniedReasons.Disabled:
                                rejectMessage = "REJECT_REASON_NOCONNECTIONALLOWED";
                                break;
                            case ClassicExpertIPreambleHandler.RemoteDeniedReasons.NoReason:
                                rejectMessage = "REJECT_REASON_REFUSED";
                                break;
                            default:
                                rejectMessage = "REJECT_REASON_GENERAL";
                                break;
                        }
                    }
                    ShowUserErrorMessage(rejectMessage, Resources.Warning, "classic ixroza Expert-i unattended login preamble failed, {0}", preambleResult);
                    TriggerFormClose();
                }
                else
                {
                    StartRemoteViewer(connInfo);
                }
            }
        }

        internal void ToggleFullScreen()
        {
            using (new RVTrace(myTraceDomain, "ToggleFullScreen"))
            {
                // When the menu allows toggling, full screen flips; otherwise, in the all-monitors
                // layout, the toggle leaves that layout through OnSwitchDualMonitor. With neither,
                // nothing happens.
                if ((myMenuInvoker != null) && myMenuInvoker.IsToggleFullScreenMenuItemEnabled)
                {
                    SetFullScreen(!myFullScreen);
                }
                else if ((myViewer != null) && (myViewer.WindowState == ViewerWindowState.AllMonitors))
                {
                    OnSwitchDualMonitor();
                }
            }
        }

        internal void SetFullScreen(Boolean fullScreen)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "SetFullScreen"))
            {
                // An open menu is hidden only when the mode actually changes.
                if (myMenuInvoker != null && fullScreen != myFullScreen)
                {
                    myMenuInvoker.HideMenu();
                }
                myFullScreen = fullScreen;
                trc.Info("fullscreen {0}", myFullScreen);

                try
                {
                    // Monitor detection is suspended while the form is resized and moved, so
                    // intermediate positions do not change myMonitor; the finally block turns it
                    // back on even if a step throws.
                    mySkipMonitorDetectionOnMainFormMove = true;

                    // for host mode
                    if (myWindowParent != IntPtr.Zero)
                    {
                        // Hosted mode: the form is made visible, normal and borderless, and the
                        // host decides its size and place.
                        trc.Info("viewer hosted in parent window {0}", myWindowParent);

                        WindowState = FormWindowState.Normal;
                        FormBorderStyle = FormBorderStyle.None;
                        Visible = true;
                    }
                    else if (myFullScreen)
                    {
                        trc.Info("set fullscreen on monitor {0} bounds {1}", RVTrace.SafeRef(myMonitor.DeviceName), myMonitor.Bounds);
                        // Full screen: maximized, borderless and placed over the current monitor,
                        // with the focus timer set by its full-screen configuration value.
                        WindowState = FormWindowState.Maximized;
                        FormBorderStyle = FormBorderStyle.None;
                        CenterFormOnScreen(this, ViewerWindowState.FullScreen, myMonitor);
                        EnableDisableFocusTimer(myKeepingFocusTimerEnabledFullScreen);
                    }
                    else
                    {
                        WindowState = FormWindowState.Normal;
                        FormBorderStyle = FormBorderStyle.Sizable;

                        if ((myViewer != null) && (myViewer.WindowState == ViewerWindowState.AllMonitors))
                        {
                            // All-monitors layout: a sizable window state with the form spread
                            // over the whole virtual screen by CenterFormOnScreen.
                            trc.Info("set full desktop mode bounds {0}", SystemInformation.VirtualScreen);
                            CenterFormOnScreen(this, ViewerWindowState.AllMonitors, SystemInformation.VirtualScreen);
                            EnableDisableFocusTimer(myKeepingFocusTimerEnabledFullScreen);
                        }
                        else
                        {
                            trc.Info("set floating window on monitor {0} bounds {1}", RVTrace.SafeRef(myMonitor.DeviceName), myMonitor.Bounds);
                            // Floating window at three quarters of the monitor, for example
                            // 1440x810 on a 1920x1080 monitor, then centred on it.
                            Width = myMonitor.Bounds.Width * 3 / 4;
                            Height = myMonitor.Bounds.Height * 3 / 4;
                            CenterFormOnScreen(this, ViewerWindowState.FloatingWindow, myMonitor);
                            EnableDisableFocusTimer(myKeepingFocusTimerEnabledFloatingWindow);
                        }
                    }
                }
                finally
                {
                    mySkipMonitorDetectionOnMainFormMove = false;
                }

                UpdateFullScreenMenuItemText();

                // A viewer that follows the window gets the new client size after the layout
                // change.
                CheckAndHandleScaleToFitWindow();
            }
        }

        private void EnableDisableFocusTimer(Boolean enabled)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "EnableDisableFocusTimer"))
            {
                // Has no effect until OnFrameBufferDimensionsChanged has created the timer, which
                // it does only in standalone mode.
                if (myKeepFocusedTimer != null)
                {
                    trc.Info("focus timer enabling set, enabled = {0}", enabled);
                    myKeepFocusedTimer.Enabled = enabled;
                }
            }
        }

        internal void OnViewerRegistrationMessage(IntPtr vncViewerWindowHandle)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "OnViewerRegistrationMessage"))
            {
                // Called once the viewer reports its window handle, and myViewer must exist here.
                // The handle is stored first because the menu, scaling, focus and command methods
                // below check or use WindowHandle.
                myViewer.WindowHandle = vncViewerWindowHandle;
                CloseWaitingForConnectionEstablishedDialog();

                CreateMenuInvoker(); // creates also full screen button
                UpdateTitle();

                UpdateMenuInvokerMenuItems();

                if (myWindowParent == IntPtr.Zero)
                {
                    // In standalone mode the form becomes fully transparent while the layout is
                    // applied; the timer created in the finally block restores opacity 200 ms
                    // later, also when the layout throws.
                    Opacity = 0.0;
                }
                try
                {
                    SetVisibleMode(true);
                    if (myWindowParent == IntPtr.Zero)
                    {
                        SetFullScreen(myFullScreen);

                        // give focus to main window
                        WindowsApi.SetForegroundWindow(Process.GetCurrentProcess().MainWindowHandle);
                    }
                    else
                    {
                        // Hosted mode: after layout the form registers its window with the host
                        // and then starts watching the host's process.
                        SetFullScreen(myFullScreen);

                        Int32 result = SendMessageToWindowHost(myWindowParent, 0x2DF5, this.Handle); // register viewer window
                        trc.Info("Registration on parent window host returned {0}", result);

                        RegisterParentProcess();
                    }
                }
                finally
                {
                    // OnShowMainWindowTimerTick restores full opacity of form and menu on the
                    // first tick and then disposes this timer.
                    myShowMainWindowTimer = new Timer { Interval = 200, Enabled = true };
                    myShowMainWindowTimer.Tick += OnShowMainWindowTimerTick;
                    myShowMainWindowTimer.Start();
                }

                // The per-process startup event is signalled only after the viewer window has been
                // laid out.
                myRemoteViewerStartupSynchCommunication.Signal();

                // show disclaimer if necessary
                CheckForQualityDisclaimerDialog();

                // The user who has just connected is stored as the default account of the named
                // connection.
                SaveDefaultAccountList(myViewer.ConnInfo.Name, myViewer.ConnInfo.User);
            }
        }

        private void RegisterParentProcess()
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "RegisterParentProcess"))
            {
                // Any earlier registration is removed first, so at most one Exited handler is
                // attached.
                UnregisterParentProcess();
                UInt32 pid = 0;
                WindowsApi.GetWindowThreadProcessId(myWindowParent, ref pid);
                trc.Info("parent PID is {0} for window handle {1}", pid, myWindowParent);
                // A zero process id, meaning the window was not found, leaves the host unwatched.
                if (pid != 0)
                {
                    myParentProcess = Process.GetProcessById((Int32)pid);
                    if (myParentProcess != null)
                    {
                        myParentProcess.EnableRaisingEvents = true;
                        // Exited comes from another thread; HandleParentProcessWindowHostExited
                        // posts the close request to the UI context.
                        myParentProcess.Exited += HandleParentProcessWindowHostExited;
                        trc.Info("exit handler for parent process {0} registered", pid);
                    }
                }
            }
        }

        private void UnregisterParentProcess()
        {
            using (new RVTrace(myTraceDomain, "UnregisterParentProcess"))
            {
                if (myParentProcess != null)
                {
                    // With raising switched off and the handler removed, a later exit of the host
                    // no longer closes this form.
                    myParentProcess.EnableRaisingEvents = false;
                    myParentProcess.Exited -= HandleParentProcessWindowHostExited;
                    myParentProcess = null;
                }
            }
        }

        private void HandleParentProcessWindowHostExited(Object sender, EventArgs ev)
        {
            using (new RVTrace(myTraceDomain, "HandleParentProcessWindowHostExited"))
            {
                myUIThreadSyncContext.Post(HandleCloseRequested, null);
            }
        }

        private void OnShowMainWindowTimerTick(Object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "OnShowMainWindowTimerTick"))
            {
                // Runs once: shows form and menu at full opacity, then disposes the timer so the
                // tick does not repeat.
                Opacity = 1.0F;
                myMenuInvoker.Opacity = 1.0;
                myShowMainWindowTimer.Dispose();
                myShowMainWindowTimer = null;
            }
        }

        private void CreateMenuInvoker()
        {
            using (new RVTrace(myTraceDomain, "CreateMenuInvoker"))
            {
                // Created once per form and kept across viewer restarts; it starts transparent
                // until the show timer ticks.
                if (myMenuInvoker == null)
                {
                    myMenuInvoker = new MenuInvokerDialog(this, myViewer, myLayoutFixed, myFontAndColorHandler) { Opacity = 0.0 };
                    myMenuInvoker.ShowAllQualityOptions = myViewer.ConnInfo.ShowAllQualityOptions;

                    // Maps the quality number to the checked menu item: 2 is full colour, 12 is
                    // 256 colours and 11 is 64 colours; any other value leaves the items as the
                    // dialog set them up.
                    switch (myViewer.ConnInfo.VncQuality)
                    {
                        case 2: // PF_FULL_COLOR
                            myMenuInvoker.SetQualityMenuItemChecked(RemoteViewerVncPanel.VncPixelFormat.PFFullColor);
                            break;
                        case 12:
                            myMenuInvoker.SetQualityMenuItemChecked(RemoteViewerVncPanel.VncPixelFormat.PF256Colors);
                            break;
                        case 11:
                            myMenuInvoker.SetQualityMenuItemChecked(RemoteViewerVncPanel.VncPixelFormat.PF64Colors);
                            break;
                    }

                    RelocateUserMenu();
                    myMenuInvoker.Show(this);
                    // Events are wired after the menu is shown; most menu commands hide the menu
                    // before acting.
                    myMenuInvoker.CloseClicked += (sender, e) => CloseRequested();
                    myMenuInvoker.ToggleFullScreenClicked += (sender, e) => ToggleFullScreen();
                    myMenuInvoker.SwitchMonitorClicked += (sender, e) =>
                        {
                            myMenuInvoker.HideMenu();
                            OnViewerSwitchMonitor();
                        };
                    myMenuInvoker.MonitorSelected += (sender, e) =>
                        {
                            myMenuInvoker.HideMenu();
                            OnViewerSwitchToSelectedMonitor(e.SelectedMonitor);
                        };
                    myMenuInvoker.AllMonitorsClicked += (sender, e) =>
                        {
                            myMenuInvoker.HideMenu();
                            OnViewerAllMonitors();
                        };
                    myMenuInvoker.DualMonitorClicked += (sender, e) =>
                        {
                            myMenuInvoker.HideMenu();
                            OnSwitchDualMonitor();
                        };
                    myMenuInvoker.RefreshClicked += (sender, e) =>
                        {
                            myMenuInvoker.HideMenu();
                            OnViewerRefresh();
                        };
                    myMenuInvoker.DesktopCaptureRequired += (sender, e) =>
                        {
                            // Capture is requested only when the server reports support for
                            // feature 26; the scale factor travels as lParam of command 1228, and
                            // the image comes back through OnDesktopCaptured.
                            if (((RemoteViewerVncPanel)pnlViewer).VncServerSupportsFeature(26)) // desktop capture feature
                            {
                                myViewer.PostSysCommandMessage(1228, new IntPtr(e.ScaleFactor)); // desktop capture
                            }
                        };

                    myMenuInvoker.PixelFormatItemClicked += (sender, e) =>
                        {
                            myMenuInvoker.HideMenu();
                            // The chosen format is sent to the viewer and then checked against the
                            // quality disclaimer.
                            myViewer.PostSysCommandMessage(1225, new IntPtr((Int32)e.Format)); // pixel format
                            CheckForQualityDisclaimerDialog(e.Format);
                        };

                    myMenuInvoker.Opening += (sender, e) =>
                        {
                            // Each time the menu opens it gets the index of the remote monitor
                            // currently shown.
                            myMenuInvoker.CurrentMonitor = myCurrentRemoteMonitor;
                        };
                }
            }
        }

        internal void OnFrameBufferDimensionsChanged(Int32 width, Int32 height)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "OnFrameBufferDimensionsChanged"))
            {
                trc.Info("Message from VncViewer, new frame buffer dimensions {0}x{1}", width, height);
                myFrameBufferSize = new Size(width, height);
                // A fixed scale size takes precedence over the reported size; with /scaletosize
                // 1280x720, a 1920x1080 frame buffer still gives a 1280x720 panel.
                pnlViewer.Size = myScaleSize.IsEmpty ? myFrameBufferSize : myScaleSize;

                // Repositioning and refresh need the registered viewer window; before registration
                // only the size is stored.
                if (myViewer != null && myViewer.WindowHandle != IntPtr.Zero)
                {
                    ResetViewerPosition();
                    OnViewerRefresh();
                }

                // create focus timer on first frame buffer notification
                if (myKeepFocusedTimer == null && myWindowParent == IntPtr.Zero)
                {
                    // Created once and only in standalone mode; it starts disabled, and
                    // SetFullScreen enables it depending on layout and configuration.
                    myKeepFocusedTimer = new Timer();
                    myKeepFocusedTimer.Interval = (Int32)GetAppConfigValue<Int32>("KeepingFocusTimerIntervalMs");
                    EnableDisableFocusTimer(false);
                    myKeepFocusedTimer.Tick += OnFocusGettingTimerTick;
                }
            }
        }

        internal void OnNewScaledDimensionsChanged(Int32 width, Int32 height)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "OnNewScaledDimensionsChanged"))
            {
                trc.Info("Message from VncViewer, new scaled dimensions {0}x{1}", width, height);
                myVncScaledSize = new Size(width, height);
                // The panel takes the scaled size reported by the viewer; when following the
                // window, the viewer's own window is also resized to it at the panel origin.
                pnlViewer.Size = myVncScaledSize;
                CheckForQualityDisclaimerDialog();
                if (myScaleToFitWindow)
                {
                    WindowsApi.SetWindowPos(
                            myViewer.WindowHandle,
                            IntPtr.Zero,
                            0,
                            0,
                            width,
                            height,
                            0x0054); // SWP_NOZORDER | SWP_NOACTIVATE | SWP_SHOWWINDOW
                }
            }
        }

        internal void OnCurrentMonitorInfoChanged(Int32 currentMonitorNumber)
        {
            using (new RVTrace(myTraceDomain, "OnCurrentMonitorInfoChanged"))
            {
                // An index equal to NumberOfMonitors means the all-monitors view, the same index
                // OnViewerAllMonitors sends; 0 to NumberOfMonitors-1 is a single monitor and is
                // remembered, and anything else is ignored. With 2 monitors, 2 means all and 0 or
                // 1 a single one.
                if (currentMonitorNumber == myMonitorConfiguration.NumberOfMonitors)
                {
                    if (myMenuInvoker != null)
                    {
                        myMenuInvoker.IsAllMonitorsShown = true;
                    }
                }
                else if (currentMonitorNumber >= 0 && currentMonitorNumber < myMonitorConfiguration.NumberOfMonitors)
                {
                    myCurrentRemoteMonitor = currentMonitorNumber;
                    if (myMenuInvoker != null)
                    {
                        myMenuInvoker.IsAllMonitorsShown = false;
                    }
                }
            }
        }

        internal void OnWriteMessageInfoChanged(Int32 writeMessageInfoID)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "OnWriteMessageInfoChanged"))
            {
                // Only IDs 11 and 12 have an effect, showing and removing the cover panel; every
                // other ID is traced and ignored.
                switch (writeMessageInfoID)
                {
                    case 11: // UAC dialog shown
                        CreateUACCoverPanel();
                        break;
                    case 12: // UAC dialog hidden
                        CloseUACCoverPanel();
                        break;
                    default:
                        trc.Info("ignoring unknown write message info with ID {0}", writeMessageInfoID);
                        break;
                }
            }
        }

        internal void OnVncPixelFormatChanged(RemoteViewerVncPanel.VncPixelFormat pixelFormat)
        {
            using (new RVTrace(myTraceDomain, "OnVncPixelFormatChanged"))
            {
                if (myMenuInvoker != null)
                {
                    myMenuInvoker.SetActivePixelFormat(pixelFormat);
                }
            }
        }

        internal void OnVncViewerMouseDown(Int32 x, Int32 y)
        {
            using (new RVTrace(myTraceDomain, "OnVncViewerMouseDown"))
            {
            }
        }

        private void OnPanelClientAreaMouseMove(Object sender, MouseEventArgs e)
        {
            // Coordinates are relative to the client panel; movement inside the configured roll-in
            // rectangle at the top-left rolls in the menu icon.
            if ((e.Y >= 0) && (e.Y < myClientMenuIconRollInAreaY) && (e.X >= 0) && (e.X < myClientMenuIconRollInAreaX))
            {
                if (myMenuInvoker != null)
                {
                    myMenuInvoker.RollInMenuIcon();
                }
            }
        }

        internal void OnVncViewerMouseMove(Int32 x, Int32 y)
        {
            using (new RVTrace(myTraceDomain, "OnVncViewerMouseMove"))
            {
                // Viewer coordinates are shifted by the panel offset, which is non-zero in the
                // dual layout; for example, x 10 with pnlViewer.Left 240 gives 250.
                Int32 absx = x + pnlViewer.Left;
                Int32 absy = y + pnlViewer.Top;
                if (myMenuInvoker != null)
                {
                    // Being near the icon counts only outside full screen, while reaching the top
                    // row (absy 0) rolls the icon in in every mode.
                    var mouseNearMenuIcon = !myFullScreen && ((absy >= 0) && (absy < myClientMenuIconRollInAreaY) && (absx >= 0) && (absx < myClientMenuIconRollInAreaX));
                    var localBarMousePositionReached = (absy == 0);

                    if (mouseNearMenuIcon || localBarMousePositionReached)
                    {
                        myMenuInvoker.RollInMenuIcon();
                    }
                }
            }
        }

        internal void OnViewerSwitchMonitor()
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "OnViewerSwitchMonitor"))
            {
                if (myViewer != null && myMenuInvoker != null)
                {
                    if (myMenuInvoker.IsSwitchMonitorMenuItemEnabled)
                    {
                        // Classic connections, or a remote layout that is not yet known, send the
                        // plain switch command and leave the choice of the next monitor to the
                        // server.
                        if (myIsClassicIxrozaConnection || myMonitorConfiguration == null)
                        {
                            myViewer.PostSysCommandMessage(1169, IntPtr.Zero); // monitor switch
                        }
                        else
                        {
                            // switch client monitor configuration
                            if (!myMenuInvoker.IsAllMonitorsShown)
                            {
                                // Steps to the next index that is not excluded, wrapping to 0; for
                                // example, with 3 monitors, current 1 and monitor 2 excluded, 2 is
                                // skipped and 3 wraps to 0, which is selected. In the all-monitors
                                // view the current index is sent again unchanged.
                                Int32 savedMonitor = myCurrentRemoteMonitor;
                                for (Int32 i = 0; i < myMonitorConfiguration.NumberOfMonitors; i++)
                                {
                                    myCurrentRemoteMonitor++;
                                    if (myCurrentRemoteMonitor == savedMonitor)
                                    {
                                        // no next available monitor
                                        trc.Info("break switching monitor, no next available monitor found");
                                        return;
                                    }
                                    if (myCurrentRemoteMonitor >= myMonitorConfiguration.NumberOfMonitors)
                                    {
                                        myCurrentRemoteMonitor = 0;
                                    }
                                    if (!myMonitorConfiguration.IsMonitorExcluded(myCurrentRemoteMonitor))
                                    {
                                        break;
                                    }
                                }
                            }
                            // lParam carries the command code in the high 16 bits and the monitor
                            // index in the low 16 bits; monitor 1 gives (0x270F << 16) | 1, which
                            // is 0x270F0001.
                            myViewer.PostSysCommandMessage(1169, new IntPtr((VNCSERVER_CODE_MONITORSWITCH_WITH_INDEX << 16) | myCurrentRemoteMonitor));
                            ResetViewerPosition();
                        }
                    }
                }
            }
        }

        internal void OnViewerSwitchToSelectedMonitor(Int32 monitorIndex)
        {
            using (new RVTrace(myTraceDomain, "OnViewerSwitchToSelectedMonitor"))
            {
                if (myViewer != null && myMenuInvoker != null)
                {
                    if (myMenuInvoker.IsSwitchMonitorMenuItemEnabled)
                    {
                        // The index chosen in the menu is sent as it is, without an exclusion
                        // check.
                        myCurrentRemoteMonitor = monitorIndex;
                        myViewer.PostSysCommandMessage(1169, new IntPtr((VNCSERVER_CODE_MONITORSWITCH_WITH_INDEX << 16) | monitorIndex));
                        ResetViewerPosition();
                    }
                }
            }
        }

        internal void OnViewerAllMonitors()
        {
            using (new RVTrace(myTraceDomain, "OnViewerAllMonitors"))
            {
                if (myViewer != null && myMenuInvoker != null)
                {
                    if (myMenuInvoker.IsSwitchMonitorMenuItemEnabled)
                    {
                        if (myIsClassicIxrozaConnection || myMonitorConfiguration == null)
                        {
                            myViewer.PostSysCommandMessage(1169, IntPtr.Zero); // monitor switch
                        }
                        else
                        {
                            // All monitors are addressed with index NumberOfMonitors, one past the
                            // last single monitor; with 2 monitors the low word is 2.
                            myViewer.PostSysCommandMessage(1169, new IntPtr((VNCSERVER_CODE_MONITORSWITCH_WITH_INDEX << 16) | myMonitorConfiguration.NumberOfMonitors));
                            ResetViewerPosition();
                        }
                    }
                }
            }
        }

        internal void OnViewerRefresh()
        {
            using (new RVTrace(myTraceDomain, "OnViewerRefresh"))
            {
                // Ignored while no viewer exists.
                if (myViewer != null)
                {
                    myViewer.PostSysCommandMessage(111, IntPtr.Zero); // refresh
                }
            }
        }

        internal void OnSwitchDualMonitor()
        {
            using (new RVTrace(myTraceDomain, "OnSwitchDualMonitor"))
            {
                if (myViewer != null)
                {
                    // Leaving the all-monitors layout restores the full-screen setting saved on
                    // entry and switches back to the remembered monitor. Entering saves
                    // myFullScreen and asks for all monitors; the window state is changed before
                    // SetFullScreen(false), so that call takes its all-monitors branch and spreads
                    // the form over the virtual screen.
                    if (myViewer.WindowState == ViewerWindowState.AllMonitors)
                    {
                        // normal or FullScreen
                        myViewer.WindowState = ViewerWindowState.FloatingWindow;
                        SetFullScreen(myFullScreenBeforeDualMonitorLayout); // reset to last used state
                        myViewer.PostSysCommandMessage(1169, new IntPtr((VNCSERVER_CODE_MONITORSWITCH_WITH_INDEX << 16) | myCurrentRemoteMonitor));
                        ResetViewerPosition();
                    }
                    else
                    {
                        // activate AllMonitors
                        myViewer.WindowState = ViewerWindowState.AllMonitors;
                        myFullScreenBeforeDualMonitorLayout = myFullScreen;
                        SetFullScreen(false);
                        myViewer.PostSysCommandMessage(1169, new IntPtr((VNCSERVER_CODE_MONITORSWITCH_WITH_INDEX << 16) | myMonitorConfiguration.NumberOfMonitors));
                    }
                }
                UpdateFullScreenMenuItemText();
            }
        }

        internal void OnViewerAuthFailed(Int32 reasonCode)
        {
            using (new RVTrace(myTraceDomain, "OnViewerAuthFailed"))
            {
                // close progress or authentication dialog (if visible), close other viewers and show message box
                CloseWaitingForConnectionEstablishedDialog();
                SetVisibleMode(false); // nested methods in the private nested class always execute this method in the UI thread context of the main form

                // close remote viewers (may take long -> perform in another task to ensure synchronous handling of following method calls)
                Task viewerCloseTask = Task.Factory.StartNew(() => { CloseAllViewers(true); ResetConnectionIdentEvent(); });

                // Closing the viewer runs by force on a pool task in parallel with the modal
                // message; reason codes without a resource ID fall back to the general rejection
                // message.
                String rejectMessageID = RemoteAccessConstants.GetResourceIDFromRejectReasonCode(reasonCode);
                if (String.IsNullOrEmpty(rejectMessageID))
                {
                    rejectMessageID = "REJECT_REASON_GENERAL";
                }
                ShowUserErrorMessage(rejectMessageID, Resources.Warning, "OnViewerAuthFailed, reason code {0}", reasonCode);
                viewerCloseTask.Wait(5000); // not forever if unavailable for any reason
                TriggerFormClose();
            }
        }

        internal void ShowUserInfoMessage(String messageResourceID, String rootCauseMessageFormat, params Object[] rootCauseMessageArgs)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "ShowUserInfoMessage"))
            {
                trc.Info("show user message {0}, {1}", messageResourceID, rootCauseMessageFormat);
                SetVisibleMode(false); // nested methods in the private nested class always execute this method in the UI thread context of the main form

                // Modal dialog owned by this form; unlike ShowUserErrorMessage it writes no
                // event-log entry.
                using (MessageDialog dlg = new MessageDialog(myFontAndColorHandler, Resources.Information, messageResourceID, new Object[0], rootCauseMessageFormat, rootCauseMessageArgs))
                {
                    dlg.WindowHost = myWindowParent;
                    CenterFormOnScreen(dlg, ViewerWindowState.FloatingWindow, myMonitor);
                    dlg.ShowDialog(this);
                }
            }
        }

        internal void ShowUserErrorMessage(String messageResourceID, Image icon, String rootCauseMessageFormat, params Object[] rootCauseMessageArgs)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "ShowUserErrorMessage"))
            {
                trc.Info("show user message {0}, {1}", messageResourceID, rootCauseMessageFormat);
                SetVisibleMode(false); // nested methods in the private nested class always execute this method in the UI thread context of the main form

                // The event-log entry is written before the modal dialog blocks this method.
                LogToEventLog(messageResourceID, rootCauseMessageFormat, rootCauseMessageArgs, EventLogEntryType.Error);

                using (MessageDialog dlg = new MessageDialog(myFontAndColorHandler, icon, messageResourceID, new Object[0], rootCauseMessageFormat, rootCauseMessageArgs))
                {
                    dlg.WindowHost = myWindowParent;
                    CenterFormOnScreen(dlg, ViewerWindowState.FloatingWindow, myMonitor);
                    dlg.ShowDialog(this);
                }
            }
        }

        private void LogToEventLog(String messageResourceID, String rootCauseMessageFormat, Object[] rootCauseMessageArgs, EventLogEntryType severity)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "LogToEventLog"))
            {
                try
                {
                    // Entries are written only when the Application log and the event source both
                    // exist, otherwise the skip is traced; any exception is caught and traced and
                    // does not reach the caller.
                    if (!EventLog.Exists("Application"))
                    {
                        trc.Info("skipping event log entry for {0} because event log {1} does not exist", messageResourceID, "Application");
                    }
                    else if (!EventLog.SourceExists("ixroza.Expert-i"))
                    {
                        trc.Info("skipping event log entry for {0} because event log source {1} is not registered", messageResourceID, "ixroza.Expert-i");
                    }
                    else
                    {
                        using (EventLog eventLog = new EventLog("Application"))
                        {
                            eventLog.Source = "ixroza.Expert-i";

                            // Entry text: the resource ID on the first line, then the formatted
                            // root cause on the next, for example REJECT_REASON_GENERAL followed
                            // by OnViewerAuthFailed, reason code 5.
                            StringBuilder msg = new StringBuilder(messageResourceID);
                            msg.AppendLine();
                            if (!String.IsNullOrEmpty(rootCauseMessageFormat))
                            {
                                msg.AppendFormat(CultureInfo.InvariantCulture, rootCauseMessageFormat, rootCauseMessageArgs);
                                msg.AppendLine();
                            }
                            eventLog.WriteEntry(msg.ToString(), severity);
                            trc.Info("logged {0} message {1} to eventlog", severity, messageResourceID);
                        }
                    }
                }
                catch (Exception e)
                {
                    trc.Error("creating event log entry for {0} failed, {1}", messageResourceID, e);
                }
            }
        }

        internal void OnViewerExceptionReporting(Int32 errorCode)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "OnViewerExceptionReporting"))
            {
                // In the classic invitation case a start-up failure triggers a silent restart
                // instead of an error. Otherwise the viewer is killed in the background, a message
                // is shown except for classic connections, and the form closes after at most 5
                // more seconds of waiting.
                if (CheckAndApplyVncViewerRestartForClassicIxrozaInvitation())
                {
                    trc.Info("no exception reporting because VncViewer is restart is applied");

                    // classic ixroza invitation scenario: the Vnc server may not yet run at the first Vnc viewer start -> the Vnc viewer process is restarted to retry
                    // no message box and the main window is not closed in this scenario.
                }
                else
                {
                    CloseWaitingForConnectionEstablishedDialog();
                    SetVisibleMode(false); // nested methods in the private nested class always execute this method in the UI thread context of the main form

                    // close remote viewers (may take long -> perform in another task to ensure synchronous handling of following method calls)
                    Task viewerCloseTask = Task.Factory.StartNew(() => { CloseAllViewers(true); ResetConnectionIdentEvent(); });

                    if (!myIsClassicIxrozaConnection)
                    {
                        ShowUserErrorMessage("VNCVIEWER_EXCEPTION_REPORTED", Resources.Error, "OnViewerExceptionReporting, error code {0}", errorCode);
                    }

                    viewerCloseTask.Wait(5000); // not forever if unavailable for any reason
                    TriggerFormClose();
                }
            }
        }

        internal Boolean CheckAndApplyVncViewerRestartForClassicIxrozaInvitation()
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "CheckAndApplyVncViewerRestartForClassicIxrozaInvitation"))
            {
                // A restart happens only when all of these hold: classic connection, no
                // direct-login preamble, failure within ClassicIxrozaVncViewerStartRetryIntervalMs
                // of the recorded start, and no registered viewer window.
                if (!myIsClassicIxrozaConnection)
                {
                    trc.Info("no VncViewer restart because no classic ixroza communication");
                    return false;
                }
                if (myApplyClassicIxrozaPreamble)
                {
                    trc.Info("no VncViewer restart because direct login and no invitation scenario");
                    return false;
                }

                // With a retry interval of 30000 ms, a failure 12000 ms after start qualifies and
                // one after 45000 ms does not. Restarts go through StartVncViewerProcess, which
                // does not renew myFirstVncViewerStart, so retries end once the interval since the
                // first start has passed.
                Int32 spanMs = (Int32)DateTime.Now.Subtract(myFirstVncViewerStart).TotalMilliseconds;
                Int32 retryMs = (Int32)GetAppConfigValue<Int32>("ClassicIxrozaVncViewerStartRetryIntervalMs");

                if (spanMs > retryMs)
                {
                    trc.Info("no VncViewer restart because exception happens after startup phase ({0} > {1} ms)", spanMs, retryMs);
                    return false;
                }

                if (myViewer != null && myViewer.Viewer != null && myViewer.WindowHandle != IntPtr.Zero)
                {
                    // viewer is visible actually => no retry
                    trc.Info("no VncViewer restart because VncViewer has already successfully registrered");
                    return false;
                }

                trc.Info("Vnc viewer failed during startup to classic ixroza (invited), start new Vnc viewer process to retry");
                ConnectionInfo connInfo = myViewer.ConnInfo;
                // The failed viewer is stopped by force before the wait for the next attempt
                // begins.
                CloseAllViewers(true);
                myViewerStartRetryWaitEvent.Reset();
                // The delay runs on a pool task, and HandleFormClosing sets the event to end the
                // wait early. Closing is checked before posting and again on the UI thread,
                // because it can begin in between.
                myViewerStartRetryTask = Task.Factory.StartNew(() =>
                {
                    myViewerStartRetryWaitEvent.WaitOne((Int32)GetAppConfigValue<Int32>("ClassicIxrozaVncViewerStartRetryWaitTimeMs"));
                    if (!myClosingInProgress && !IsDisposed)
                    {
                        BeginInvoke((EventHandler)((sender, ev) =>
                            {
                                if (!myClosingInProgress)
                                {
                                    StartVncViewerProcess(connInfo);
                                }
                            }));
                    }
                });

                return true;
            }
        }

        private void OnWaitingForConnectionestablishedCanceled(Object sender, EventArgs ev)
        {
            using (new RVTrace(myTraceDomain, "OnWaitingForConnectionestablishedCanceled"))
            {
                // FormClosed fires whenever the progress dialog closes; only a Cancel result ends
                // the application, posted so that it runs after this handler returns.
                if (myWaitingForConnectionDlg != null && myWaitingForConnectionDlg.DialogResult == DialogResult.Cancel)
                {
                    // user has pressed cancel button
                    BeginInvoke((EventHandler)((sender2, e) =>
                    {
                        CloseRequested();
                    }));
                }
                CloseWaitingForConnectionEstablishedDialog();
            }
        }

        private void ShowWaitingForConnectionEstablishedDialog(ConnectionInfo connInfo)
        {
            using (new RVTrace(myTraceDomain, "ShowWaitingForConnectionEstablishedDialog"))
            {
                // At most one progress dialog exists; calls made while it is open do nothing.
                if (myWaitingForConnectionDlg == null)
                {
                    myWaitingForConnectionDlg = new ProgressBarDialog(connInfo, Resources.WAITINGFORCONNECTION_CAPTION, Resources.WAITINGFORCONNECTION_MSG, myFontAndColorHandler);
                    myWaitingForConnectionDlg.WindowHost = myWindowParent;
                    CenterFormOnScreen(myWaitingForConnectionDlg, ViewerWindowState.FloatingWindow, myMonitor);
                    myWaitingForConnectionDlg.RemoteAccessHelpRequested += new EventHandler<RemoteAccessDialogHelpEventArgs>(OnUserHelpRequested);
                    myWaitingForConnectionDlg.FormClosed += OnWaitingForConnectionestablishedCanceled;
                    myWaitingForConnectionDlg.Show(this);
                }
            }
        }

        private void CloseWaitingForConnectionEstablishedDialog()
        {
            using (new RVTrace(myTraceDomain, "CloseWaitingForConnectionEstablishedDialog"))
            {
                if (myWaitingForConnectionDlg != null)
                {
                    // The dialog's last position updates the monitor, the host is told that it
                    // closed, and the field is cleared so a new dialog can be shown later.
                    GetMonitorFromActualPosition(myWaitingForConnectionDlg.LastClientRectangle);
                    myWaitingForConnectionDlg.SendDialogClosedMessageToParent();
                    myWaitingForConnectionDlg.Dispose();
                    myWaitingForConnectionDlg = null;
                }
            }
        }

        // goal: viewer window must be resized to fit exactly with surrounding form
        // this is extremely difficult if multiple monitors are involved and/or user changes monitor number and/or user changes fullscreen mode
        // the method SizeChanged is not exactly synchronized with changes in the main window (no real race condition but temporary mismatch)
        private void ResetViewerPosition()
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "ResetViewerPosition"))
            {
                // Needs a registered viewer window; the scroll position is reset first so the
                // layout below starts from the top-left.
                if (myViewer != null && myViewer.WindowHandle != IntPtr.Zero)
                {
                    // reset scroll position (ensures that the remote screen is complete visible)
                    pnlClientArea.AutoScrollPosition = new Point(0, 0);

                    if (myViewer.WindowState == ViewerWindowState.AllMonitors && IsDualMonitorLayoutPossible())
                    {
                        trc.Info("apply dual monitor layout");

                        if (myMonitorConfiguration.DualScreensHorizontal())
                        {
                            Rectangle remoteMostLeftMonitor = myMonitorConfiguration.GetMostLeftMonitor();
                            Rectangle localMostLeftMonitor = myMonitorConfiguration.GetMostLeftLocalMonitor();

                            // Horizontal example: a local left monitor 1920 wide and a remote left
                            // monitor 1680 wide give diff 240, so the viewer moves 240 px right
                            // and the monitor boundaries line up. A remote left monitor 2560 wide
                            // gives diff -640, so the viewer stays at 0 and the panel scrolls by
                            // 640 instead.
                            Int32 diff = localMostLeftMonitor.Width - remoteMostLeftMonitor.Width; // if local screen is wider, move viewer window to the right
                            pnlViewer.Location = new Point(Math.Max(diff, 0), 0);
                            if (diff < 0)
                            {
                                // align right screen edge with window edge (adjust scroll position)
                                pnlClientArea.AutoScrollPosition = new Point(-diff, 0);
                            }

                            trc.Info("horizontal dual monitor layout, pnlViewer {0} {1} pnlClientArea {2} {3}", pnlViewer.Location, pnlViewer.Size, pnlClientArea.Location, pnlClientArea.Size);
                        }
                        else if (myMonitorConfiguration.DualScreensVertical())
                        {
                            Rectangle remoteUpperMostMonitor = myMonitorConfiguration.GetUpperMostMonitor();
                            Rectangle localUpperMostMonitor = myMonitorConfiguration.GetUpperMostLocalMonitor();

                            // Vertical counterpart using the heights of the upper monitors: a
                            // positive difference moves the viewer down, a negative one scrolls
                            // the panel.
                            Int32 diff = localUpperMostMonitor.Height - remoteUpperMostMonitor.Height; // if local screen is higher, move viewer window down
                            pnlViewer.Location = new Point(0, Math.Max(diff, 0));
                            if (diff < 0)
                            {
                                // align lower screen edge with window edge (adjust scroll position)
                                pnlClientArea.AutoScrollPosition = new Point(0, -diff);
                            }

                            trc.Info("vertical dual monitor layout, pnlViewer {0} {1} pnlClientArea {2} {3}", pnlViewer.Location, pnlViewer.Size, pnlClientArea.Location, pnlClientArea.Size);
                        }
                        else
                        {
                            // fallback normal layout
                            pnlViewer.Location = new Point(0, 0);
                            trc.Info("undefined dual monitor layout, pnlViewer {0} {1}", pnlViewer.Location, pnlViewer.Size);
                        }
                    }
                    else
                    {
                        // Every other case puts the viewer at the panel origin.
                        pnlViewer.Location = new Point(0, 0);
                        trc.Info("normal monitor layout, pnlViewer {0} {1}", pnlViewer.Location, pnlViewer.Size);
                    }
                }
            }
        }

        private Boolean IsDualMonitorLayoutPossible()
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "IsDualMonitorLayoutPossible"))
            {
                // The configuration strings are built only while tracing is on.
                if (RVTraceDomain.TraceOn)
                {
                    trc.Info("local monitor configuration {0}", RemoteMonitorConfiguration.ConfigToString(from scr in Screen.AllScreens select scr.Bounds));
                    trc.Info("remote monitor configuration {0}", myMonitorConfiguration.ConfigToString());
                }

                // The dual layout needs standalone mode, a known remote layout and a horizontal or
                // vertical monitor pair.
                return myWindowParent == IntPtr.Zero && myMonitorConfiguration != null && (myMonitorConfiguration.DualScreensHorizontal() || myMonitorConfiguration.DualScreensVertical());
            }
        }

        private void CloseAllViewers(Boolean forced)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "CloseAllViewers"))
            {
                // close remote viewer
                if (myViewer != null)
                {
                    trc.Info("close viewer with handle {0}", myViewer.WindowHandle);
                    // Stops the process gracefully or by force, releases the Process handle and
                    // clears myViewer, so later commands see no viewer.
                    myViewer.StopViewer(forced);
                    myViewer.Dispose();
                    myViewer = null;
                }
                else
                {
                    trc.Info("no viewer registered to be closed");
                }
            }
        }

        private void ResetConnectionIdentEvent()
        {
            using (new RVTrace(myTraceDomain, "ResetConnectionIdentEvent"))
            {
                // Nothing is reset when the duplicate check is skipped, because this instance then
                // never signalled the event.
                if (myRemoteViewerConnectionIdentCommunication != null && !mySkipDuplicateConnectionCheck)
                {
                    myRemoteViewerConnectionIdentCommunication.Reset();
                }
            }
        }

        private void pnlClientArea_Resize(Object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "pnlClientArea_Resize"))
            {
                // The designer wires Resize before the window handle exists, so layout waits for
                // the handle.
                if (this.IsHandleCreated)
                {
                    ResetViewerPosition();
                }
            }
        }

        private void pnlViewer_Resize(Object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "pnlViewer_Resize"))
            {
                // Size changes of the viewer panel check the scaling disclaimer again.
                if (this.IsHandleCreated)
                {
                    CheckForQualityDisclaimerDialog();
                }
            }
        }

        private void MainForm_Move(Object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "MainForm_Move"))
            {
                // Move and LocationChanged both update the current monitor unless suppressed, and
                // both keep the menu icon attached to the window.
                if (!mySkipMonitorDetectionOnMainFormMove)
                {
                    GetMonitorFromActualPosition(this.Bounds);
                }

                RelocateUserMenu();
            }
        }

        private void MainForm_LocationChanged(Object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "MainForm_LocationChanged"))
            {
                if (!mySkipMonitorDetectionOnMainFormMove)
                {
                    GetMonitorFromActualPosition(this.Bounds);
                }

                RelocateUserMenu();
            }
        }

        private void GetMonitorFromActualPosition(Rectangle bounds)
        {
            // Screen.FromRectangle returns the screen with the largest overlap or, without
            // overlap, the nearest one, so myMonitor is not left null.
            using (RVTrace trc = new RVTrace(myTraceDomain, "GetMonitorFromActualPosition"))
            {
                // get actual screen (fallback primary)
                myMonitor = Screen.FromRectangle(bounds);
                trc.Info("monitor set to screen {0} Bounds {1} -> {2}", myMonitor.DeviceName, bounds, myMonitor.Bounds);
            }
        }

        private void MainForm_SizeChanged(Object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "MainForm_SizeChanged"))
            {
                RelocateUserMenu();
                // Window following reacts to every size change of the form.
                CheckAndHandleScaleToFitWindow();
            }
        }

        private void CheckAndHandleScaleToFitWindow()
        {
            using (new RVTrace(myTraceDomain, "CheckAndHandleScaleToFitWindow"))
            {
                // Tells a registered viewer the new client size when following the window. The
                // size is packed as width in the low 16 bits and height in the high 16 bits, so
                // 1024x768 becomes 0x03000400; WndProc decodes the same layout for command 1231.
                if (myScaleToFitWindow && myViewer != null && myViewer.WindowHandle != IntPtr.Zero)
                {
                    WindowsApi.PostMessage(
                            myViewer.WindowHandle,
                            WindowsApi.WM_SYSCOMMAND,
                            new IntPtr(1231), // scale size
                            new IntPtr(((pnlClientArea.Width & 0xFFFF) << 0) | ((pnlClientArea.Height & 0xFFFF) << 16)));
                }
            }
        }

        private void MainForm_StyleChanged(Object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "MainForm_StyleChanged"))
            {
                RelocateUserMenu();
            }
        }

        private void RelocateUserMenu()
        {
            using (new RVTrace(myTraceDomain, "RelocateUserMenu"))
            {
                if (myMenuInvoker != null)
                {
                    myMenuInvoker.HideMenu();
                }

                // Maximized: the icon sits at the top of the screen holding the client area,
                // offset by ClientMenuIconX. Otherwise it sits at the client origin plus
                // ClientMenuIconX in screen coordinates. In both cases it stays visible when
                // /permanentmenu was given or the cover panel is active.
                if (this.WindowState == FormWindowState.Maximized)
                {
                    // determine the actual screen the main window is/has been located
                    Screen actualScreen = Screen.FromRectangle(this.RectangleToScreen(this.ClientRectangle));

                    if (myMenuInvoker != null)
                    {
                        myMenuInvoker.HideMenu();
                        myMenuInvoker.SetIsAlwaysVisible(myPermanentMenuIcon || myMenuInvoker.IsUACCoverPanelActive);
                        myMenuInvoker.Location = new Point(actualScreen.Bounds.Location.X + myClientMenuIconX, actualScreen.Bounds.Location.Y);
                    }
                }
                else
                {
                    if (myMenuInvoker != null)
                    {
                        myMenuInvoker.HideMenu();
                        myMenuInvoker.SetIsAlwaysVisible(myPermanentMenuIcon || myMenuInvoker.IsUACCoverPanelActive);
                        myMenuInvoker.Location = this.PointToScreen(new Point(this.ClientRectangle.Location.X + myClientMenuIconX, this.ClientRectangle.Location.Y));
                    }
                }

                if (myDisclaimerDlg != null)
                {
                    // The disclaimer is centred over the client width, or over the scaled image
                    // when that is narrower, but kept right of the menu icon with a 10 px gap; a
                    // 1200 px client and a 300 px dialog give x 450 unless the icon position plus
                    // icon width plus 10 is larger.
                    var width = myVncScaledSize.IsEmpty ? this.ClientRectangle.Width : Math.Min(this.ClientRectangle.Width, myVncScaledSize.Width);
                    var x = this.ClientRectangle.Location.X + (width / 2) - myDisclaimerDlg.Width / 2;
                    x = Math.Max(x, myClientMenuIconX + Resources.ExpertClientMenu.Width + 10); // add space for menu icon and 10px space
                    myDisclaimerDlg.Location = this.PointToScreen(new Point(x, this.ClientRectangle.Location.Y));
                }
            }
        }

        private void CreateUACCoverPanel()
        {
            using (new RVTrace(myTraceDomain, "CreateUACCoverPanel"))
            {
                // A second show notification while the cover exists does nothing. The label fills
                // the client area, the viewer panel is hidden, and the menu is told so that its
                // icon stays visible.
                if (myUACCoverPanel == null)
                {
                    myUACCoverPanel = new Label
                    {
                        Name = "LabelUACCover",
                        AutoSize = false,
                        Dock = DockStyle.Fill,
                        Text = Resources.UACCOVERPANEL_MSG
                    };
                    myFontAndColorHandler.SetUACCoverPanelStyle(myUACCoverPanel);
                    pnlClientArea.Controls.Add(myUACCoverPanel);
                    pnlViewer.Visible = false;
                    myUACCoverPanel.Visible = true;
                    myMenuInvoker.IsUACCoverPanelActive = true;
                    UpdateMenuInvokerMenuItems();
                }
            }
        }

        private void CloseUACCoverPanel()
        {
            using (new RVTrace(myTraceDomain, "CloseUACCoverPanel"))
            {
                // Reverses CreateUACCoverPanel: disposing the label also removes it from the
                // client panel, and the viewer panel is shown again.
                if (myUACCoverPanel != null)
                {
                    myUACCoverPanel.Dispose();
                    myUACCoverPanel = null;
                    pnlViewer.Visible = true;
                    myMenuInvoker.IsUACCoverPanelActive = false;
                    UpdateMenuInvokerMenuItems();
                }
            }
        }

        internal void OnIdleInputTimeoutDetected(Int32 idleTimeoutSec)
        {
            using (new RVTrace(myTraceDomain, "OnIdleInputTimeoutDetected"))
            {
                // Modal countdown dialog built from the reported idle time and a close delay from
                // configuration.
                myIdleCountdownDlg = new IdleCountdown(idleTimeoutSec, this, (Int32)GetAppConfigValue<Int32>("IdleDetectedCloseDelayTimeSec"), myFontAndColorHandler);
                myIdleCountdownDlg.ShowDialog(this);
            }
        }

        internal void OnCloseRequestFromServer()
        {
            using (new RVTrace(myTraceDomain, "OnCloseRequestFromServer"))
            {
                // Graceful stop first; then the menu is disposed and the form hidden before the
                // info message, and the form closes once the user acknowledges it.
                CloseAllViewers(false);
                ResetConnectionIdentEvent();
                if (myMenuInvoker != null)
                {
                    myMenuInvoker.Dispose();
                }

                SetVisibleMode(false);
                ShowUserInfoMessage("CLOSEDFROMSERVER_MSG", "Close request from server");
                TriggerFormClose();
            }
        }

        private void SetVisibleMode(Boolean visibility)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "SetVisibleMode"))
            {
                trc.Info("set visibility to {0}", visibility);
                // In Host Mode visibility is handled by the parent window.
                if (myWindowParent == IntPtr.Zero)
                {
                    this.Visible = visibility;
                    // Hiding also hides the menu windows and closes the disclaimer, which are
                    // separate top-level forms.
                    if (!this.Visible)
                    {
                        if (myMenuInvoker != null)
                        {
                            myMenuInvoker.HideAll();
                        }
                        CloseQualityDisclaimerDialog();
                    }
                }
            }
        }

        private void OnUserHelpRequested(Object sender, RemoteAccessDialogHelpEventArgs ev)
        {
            using (new RVTrace(myTraceDomain, "OnUserHelpRequested"))
            {
                Form dlg;
                // The About box data comes from the defaults file; missing keys pass null to the
                // dialog, and the readme path has environment references expanded.
                if (myHelpCallsAboutBox)
                {
                    String installedVersion;
                    GetDefaultsConfigValue("AboutInstalledVersion", out installedVersion);
                    String readmePath;
                    GetDefaultsConfigValue("AboutReadmeOSSFilename", out readmePath);
                    readmePath = RemoteAccessSettings.TranslateEnvironments(readmePath);
                    String healthCareLink;
                    GetDefaultsConfigValue("AboutHealthcareLink", out healthCareLink);
                    dlg = new AboutDialog(installedVersion, readmePath, healthCareLink, myFontAndColorHandler);
                }
                else
                {
                    dlg = new HelpDialog(ev.HelpID, myFontAndColorHandler);
                }

                using (dlg)
                {
                    CenterFormOnScreen(dlg, ViewerWindowState.FloatingWindow, myMonitor);
                    dlg.ShowDialog(this);
                }
            }
        }

        internal void ResetIdleInputTimeDetection(Boolean enabled)
        {
            using (new RVTrace(myTraceDomain, "ResetIdleInputTimeDetection"))
            {
                if (myViewer != null)
                {
                    // Sends 1 to enable and 0 to disable, as lParam of command 1175.
                    myViewer.PostSysCommandMessage(1175, new IntPtr((enabled ? 1 : 0))); // idle timeout reset
                }
            }
        }

        /// <summary>
        /// Callback for handling messages comming from outside.
        /// This implementation handles CTRL+ALT key combinations and system commands sent by the Vnc viewer.
        /// </summary>
        /// <param name="m">message context.</param>
        protected override void WndProc(ref Message m)
        {
            // Vnc key press event captured
            if (m.Msg == WindowsApi.WM_KEYDOWN)
            {
                using (RVTrace trc = new RVTrace(myTraceDomain, "WndProc(WM_KEYDOWN)"))
                {
                    // Ctrl+Alt shortcuts handled here are not passed on: F5 switches monitor, Q
                    // closes, and F11 toggles full screen when the menu exists. Other keys reach
                    // base.WndProc.
                    Keys modifierKeys = Control.ModifierKeys;
                    trc.Info("Got key 0x{0:x} with modifier keys 0x{1:x}", m.WParam, modifierKeys);

                    // check Ctrl+Alt key combinations
                    if ((modifierKeys & (Keys.Control | Keys.Alt)) == (Keys.Control | Keys.Alt))
                    {
                        if (m.WParam == (IntPtr)WindowsApi.VK_F5)
                        {
                            // CTRL+ALT+F5 -> switch monitor
                            OnViewerSwitchMonitor();
                            return;
                        }
                        else if (m.WParam == (IntPtr)WindowsApi.VK_Q)
                        {
                            // CTRL+ALT+Q
                            CloseRequested();
                            return;
                        }
                        else if (m.WParam == (IntPtr)WindowsApi.VK_F11 && myMenuInvoker != null)
                        {
                            // CTRL+ALT+F11 -> toggle fullscreen
                            ToggleFullScreen();
                            return;
                        }
                    }
                }
            }
            // Vnc system command translated by syDS MPlugin.exe (user interaction at Vnc server side).
            else if (m.Msg == WindowsApi.WM_SYSCOMMAND)
            {
                // Known system commands are dispatched and swallowed; 0x216 only relocates the
                // menu and still reaches base.WndProc, as do unknown commands.
                using (new RVTrace(myTraceDomain, "WndProc(WM_SYSCOMMAND)"))
                {
                    if (m.WParam == (IntPtr)1169) // monitor switch
                    {
                        OnViewerSwitchMonitor();
                        return;
                    }
                    else if (m.WParam == (IntPtr)111) // refresh
                    {
                        OnViewerRefresh();
                        return;
                    }
                    else if (m.WParam == (IntPtr)1224) // idle timeout notification
                    {
                        // Command 1224 is forwarded unchanged to the viewer panel's window.
                        WindowsApi.PostMessage(pnlViewer.Handle, WindowsApi.WM_SYSCOMMAND, m.WParam, m.LParam);
                        return;
                    }
                    else if (m.WParam == (IntPtr)1231) // scale size
                    {
                        // Forwarded to the viewer and remembered as the fixed scale size; lParam
                        // 0x03000400 decodes to 1024x768.
                        myViewer.PostSysCommandMessage(1231, m.LParam);
                        myScaleSize = new Size(unchecked((Int32)(Int64)m.LParam >> 0) & 0xFFFF, unchecked((Int32)(Int64)m.LParam >> 16) & 0xFFFF);
                        return;
                    }
                    else if (m.WParam == (IntPtr)0x216) // WM_MOVING
                    {
                        RelocateUserMenu();
                    }
                    else if (m.WParam == (IntPtr)1225) // pixel format
                    {
                        myViewer.PostSysCommandMessage(1225, m.LParam);
                        return;
                    }
                    else if (m.WParam == (IntPtr)1228) // desktop capture
                    {
                        myViewer.PostSysCommandMessage(1228, m.LParam);
                        return;
                    }
                    else if (m.WParam == (IntPtr)0xF100) // SC_KEYMENU
                    {
                        // The keyboard-menu command shows and focuses the client menu icon instead
                        // of the normal system menu.
                        if (myMenuInvoker != null)
                        {
                            myMenuInvoker.ShowClientMenuIcon();
                            myMenuInvoker.Focus();
                        }
                        return;
                    }
                }
            }

            base.WndProc(ref m);
        }

        internal void HandleApplicationException(Object sender, ThreadExceptionEventArgs e)
        {
            // Both global handlers trace the exception, show the general error dialog and close
            // the form.
            using (RVTrace trc = new RVTrace(myTraceDomain, "HandleApplicationException"))
            {
                trc.Error("Unhandled application exception, {0}", e.Exception);
                ShowUserErrorMessage("REMOTEVIEWER_GENERAL_ERRMSG", Resources.Error, "{0}", e.Exception);
                TriggerFormClose();
            }
        }

        internal void HandleUnhandledAppDomainException(Object sender, UnhandledExceptionEventArgs e)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "HandleUnhandledAppDomainException"))
            {
                trc.Error("Unhandled application exception, {0}", e.ExceptionObject);
                ShowUserErrorMessage("REMOTEVIEWER_GENERAL_ERRMSG", Resources.Error, "{0}", e.ExceptionObject);
                TriggerFormClose();
            }
        }

        private void MainForm_Resize(Object sender, EventArgs e)
        {
            using (new RVTrace(myTraceDomain, "MainForm_Resize"))
            {
                // Maximizing through the caption button is turned into full screen; the toggle is
                // posted so it runs after the current resize completes.
                if ((WindowState == FormWindowState.Maximized) && !myFullScreen)
                {
                    BeginInvoke((EventHandler)((sender2, ev2) =>
                        {
                            // set fullscreen (switch off by clicking button)
                            ToggleFullScreen();
                        }));
                }

                UpdateFullScreenMenuItemText();
                RelocateUserMenu();
            }
        }

        internal void HandleCloseRequested(object state)
        {
            // Has the SendOrPostCallback signature so it can be posted through the UI context.
            using (new RVTrace(myTraceDomain, "HandleCloseRequested"))
            {
                CloseRequested();
            }
        }

        internal void CloseRequested()
        {
            using (new RVTrace(myTraceDomain, "CloseRequested"))
            {
                // Common close path for the menu, the Ctrl+Alt+Q shortcut, progress-dialog cancel
                // and host exit.
                if (myMenuInvoker != null)
                {
                    myMenuInvoker.HideMenu();
                }
                TriggerFormClose();
            }
        }

        internal void NewMonitorConfiguration(RemoteMonitorConfiguration monitorConfiguration)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "NewMonitorConfiguration"))
            {
                myMonitorConfiguration = monitorConfiguration;
                // Scale factor and minimum monitor count are read from configuration each time a
                // new layout arrives.
                myMonitorConfiguration.CalculateMonitorSelectionScaleFactor(GetAppConfigValue<String>("MonitorSelectionScaleFactor", true) as String);
                myMonitorConfiguration.MonitorSelectionMinMonitors = (Int32)GetAppConfigValue<Int32>("MonitorSelectionMinMonitors");

                trc.Info("monitor configuration '{0}'", myMonitorConfiguration.ConfigToString());

                // Starts at the monitor located at (0,0); IndexOf gives -1 when no monitor is
                // there.
                myCurrentRemoteMonitor = Array.IndexOf(myMonitorConfiguration.MonitorLocations, new Point(0, 0));

                UpdateMenuInvokerMenuItems();
                // The host receives the number of monitors that are not excluded, then one message
                // per monitor with height in the high and width in the low 16 bits; 1920x1080
                // becomes 0x04380780.
                if (myWindowParent != IntPtr.Zero)
                {
                    Int32 monitors = myMonitorConfiguration.GetNumberOfMonitorsExceptExcluded();
                    SendMessageToWindowHost(myWindowParent, 0x2E05, new IntPtr(monitors)); // number of monitors
                    for (Int32 i = 0; i < monitors; i++)
                    {
                        if (!myMonitorConfiguration.IsMonitorExcluded(i))
                        {
                            Size s = myMonitorConfiguration.MonitorDimensions[i];
                            SendMessageToWindowHost(myWindowParent, 0x2E06, new IntPtr(s.Height << 16 | s.Width)); // monitor dimensions
                        }
                    }
                }
            }
        }

        internal void UpdateMenuInvokerMenuItems()
        {
            using (new RVTrace(myTraceDomain, "UpdateMenuInvokerMenuItems"))
            {
                if (myMenuInvoker != null)
                {
                    // Pushes layout, cover state and icon visibility to the menu; monitor counts
                    // follow only when a layout is known, and mode items only when a viewer
                    // exists.
                    myMenuInvoker.MonitorConfiguration = myMonitorConfiguration;
                    myMenuInvoker.IsUACCoverPanelActive = myUACCoverPanel != null;
                    myMenuInvoker.SetIsAlwaysVisible(myPermanentMenuIcon || myMenuInvoker.IsUACCoverPanelActive);
                    if (myMonitorConfiguration != null)
                    {
                        myMenuInvoker.AvailableNumberOfMonitors = myMonitorConfiguration.GetNumberOfMonitorsExceptExcluded();
                        myMenuInvoker.AreMonitorsExcluded = myMonitorConfiguration.ExcludedMonitorsMask != 0;
                        myMenuInvoker.IsDualMonitorPossible = IsDualMonitorLayoutPossible();
                    }
                    if (myViewer != null)
                    {
                        myMenuInvoker.UpdateMenuItems(myFullScreen, myViewer.WindowState);
                    }
                }
            }
        }

        private void OnFocusGettingTimerTick(Object sender, EventArgs e)
        {
            // Acts only with a registered viewer, a form that is not minimized and no active cover
            // panel.
            if (myViewer != null && myViewer.WindowHandle != IntPtr.Zero && myKeepFocusedTimer != null && this.WindowState != FormWindowState.Minimized && !this.IsDisposed && myUACCoverPanel == null)
            {
                // The test area is the client panel shrunk by two scroll-bar widths and two
                // heights; with 17 px bars, 1000x700 becomes 966x666.
                Rectangle rect = new Rectangle(pnlClientArea.ClientRectangle.Location, new Size(pnlClientArea.ClientRectangle.Width - (2 * SystemInformation.VerticalScrollBarWidth), pnlClientArea.ClientRectangle.Height - (2 * SystemInformation.HorizontalScrollBarHeight)));
                if (pnlClientArea.RectangleToScreen(rect).Contains(Cursor.Position))
                {
                    if (myMenuInvoker != null)
                    {
                        // The viewer window gets the foreground while the cursor is inside that
                        // area and not over the menu invoker.
                        if (!myMenuInvoker.RectangleToScreen(myMenuInvoker.ClientRectangle).Contains(Cursor.Position))
                        {
                            WindowsApi.SetForegroundWindow(myViewer.WindowHandle);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets an application AppConfig value.
        /// </summary>
        /// <typeparam name="T">Expected return type.</typeparam>
        /// <param name="keyName">Key name of the AppConfig Value.</param>
        /// <returns>Actual value.</returns>
        internal static Object GetAppConfigValue<T>(String keyName)
        {
            // This overload rejects blank values.
            return GetAppConfigValue<T>(keyName, acceptEmptyValue: false);
        }

        /// <summary>
        /// Gets an application AppConfig value.
        /// </summary>
        /// <typeparam name="T">Expected return type.</typeparam>
        /// <param name="keyName">Key name of the AppConfig Value.</param>
        /// <param name="acceptEmptyValue">indicates if emty value for given key is acceptable.</param>
        /// <returns>Actual value.</returns>
        internal static Object GetAppConfigValue<T>(String keyName, Boolean acceptEmptyValue)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "GetAppConfigValue"))
            {
                // The configuration is opened on first use and then cached for all later calls.
                if (myAppConfig == null)
                {
                    myAppConfig = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                }

                if (keyName == null)
                {
                    throw new ArgumentNullException("keyName");
                }
                else if (keyName == String.Empty)
                {
                    throw new ArgumentException("Parameter must not be an empty string", "keyName");
                }

                String value;
                // A missing key throws ExpertIException. A blank value throws ArgumentException
                // unless acceptEmptyValue is set, in which case only null fails and a blank value
                // is returned as it is.
                if (myAppConfig.AppSettings.Settings[keyName] == null)
                {
                    String errorMessage = String.Format(CultureInfo.InvariantCulture, "application settings do not contain a configuration value for '{0}'", keyName);
                    trc.Error(errorMessage);
                    throw new ExpertIException(errorMessage);
                }

                value = myAppConfig.AppSettings.Settings[keyName].Value;
                if ((!acceptEmptyValue && String.IsNullOrWhiteSpace(value)) || (acceptEmptyValue && value == null))
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "AppConfig value '{0}' not found", keyName));
                }

                // Only Int32, Boolean and String are supported, and the boxed result is why every
                // call site casts. Int32 parses with the invariant culture, and Boolean.Parse
                // ignores case.
                if (typeof(T) == typeof(Int32))
                {
                    return Int32.Parse(value, CultureInfo.InvariantCulture);
                }
                else if (typeof(T) == typeof(Boolean))
                {
                    return Boolean.Parse(value);
                }
                else if (typeof(T) == typeof(String))
                {
                    return value;
                }
                else
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Return value type '{0}' not supported", typeof(T).FullName));
                }
            }
        }

#region IRemoteViewerMainForm members

        public Int32 GetClientMenuIconShowTime()
        {
            // Read from configuration on every call.
            return (Int32)GetAppConfigValue<Int32>("ClientMenuIconShowTimeMs");
        }

        public void OnClientMenuIconMouseMove(Int32 x, Int32 y)
        {
            if ((myViewer != null) && (myViewer.WindowHandle != IntPtr.Zero) && myUACCoverPanel == null)
            {
                // Menu icon coordinates become viewer coordinates by adding the icon's X offset
                // and subtracting the panel offset, then travel packed as (y << 16) | x; x 5, icon
                // X 100, panel at 0 and y 3 give 0x00030069.
                x = x + myClientMenuIconX - pnlViewer.Left;
                y = y - pnlViewer.Top;

                myViewer.PostSysCommandMessage(1221, new IntPtr((y << 16) | x)); // mouse moved
            }
        }
#endregion

        // Helper: check whether Remote Viewer is already running for selected server, to ensure that only one client per server is running - no matter which transport port shall be used.
        // If yes, the running instance is set to foreground.
        private Boolean CheckWhetherRemoteViewerIsAlreadyConnected(ConnectionInfo connInfo)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "CheckWhetherRemoteViewerIsAlreadyConnected"))
            {
                if (mySkipDuplicateConnectionCheck)
                {
                    return false;
                }

                if (IsRemoteViewerAlreadyRunningForServer(connInfo))
                {
                    SetRemoteViewerToForeground(connInfo);
                    trc.Info("Shutting down because remote viewer to same server is already running");
                    // Exit code 2 marks this early exit because of a running duplicate.
                    Environment.ExitCode = 2;
                    TriggerFormClose();
                    return true;
                }

                return false;
            }
        }

        private Boolean IsRemoteViewerAlreadyRunningForServer(ConnectionInfo connInfo)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "IsRemoteViewerAlreadyRunningForServer"))
            {
                if (String.IsNullOrEmpty(connInfo.Server))
                {
                    trc.Info("no server specified");
                    return false;
                }

                // Opening the server-keyed event shows whether it already existed: if it was not
                // created new, another instance created it first. The using block releases this
                // probe's handle.
                using (RemoteViewerEventCommunication evComm = new RemoteViewerEventCommunication("RemoteViewerConnectionIdentEventName", connInfo.ServerResolved, multipleInvocations: false))
                {
                    // check whether remote viewer for same server has already been started
                    if (evComm.IsValid())
                    {
                        return !evComm.IsCreatedNew();
                    }
                }
            }

            return false;
        }

        private void SetRemoteViewerToForeground(ConnectionInfo connInfo)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "SetRemoteViewerToForeground"))
            {
                trc.Info("Setting existing remote viewer instance for server '{0}' to foreground", connInfo.ServerResolved);
                // Allows any process to take the foreground, so the running instance can bring
                // itself forward when its set-foreground event is signalled.
                if (WindowsApi.AllowSetForegroundWindow(WindowsApi.ASFW_ANY))
                {
                    using (RemoteViewerEventCommunication evComm = new RemoteViewerEventCommunication("RemoteViewerSetForegroundEventName", connInfo.ServerResolved, multipleInvocations: false))
                    {
                        if (evComm.IsValid())
                        {
                            evComm.Signal();
                        }
                    }
                }
                else
                {
                    trc.Error("allowing all processes to set foreground failed");
                }
            }
        }

        internal static Int32 SendMessageToWindowHost(IntPtr windowHost, Int32 messagecode, IntPtr lparam)
        {
            using (RVTrace trc = new RVTrace(myTraceDomain, "SendMessageToWindowHost"))
            {
                // Host messages are WM_SYSCOMMAND with the code in wParam and are sent
                // synchronously; the host's return value is passed back, or -1 when there is no
                // host.
                if (windowHost != IntPtr.Zero)
                {
                    Int32 result = WindowsApi.SendMessage(windowHost, WindowsApi.WM_SYSCOMMAND, new IntPtr(messagecode), lparam);
                    trc.Info("sending message {0} to parent window host returned {1}", messagecode, result);
                    return result;
                }
                return -1;
            }
        }

        #region user disclaimer handling

        private void CheckForQualityDisclaimerDialog()
        {
            // PFOther stands for no format change, so only scaling and the configured quality are
            // considered.
            CheckForQualityDisclaimerDialog(RemoteViewerVncPanel.VncPixelFormat.PFOther);
        }

        private void CheckForQualityDisclaimerDialog(RemoteViewerVncPanel.VncPixelFormat pixelFormat)
        {
            using (new RVTrace(myTraceDomain, "CheckForQualityDisclaimerDialog"))
            {
                var showScalingDisclaimer = false;
                if (myScalingDisclaimerEnabled)
                {
                    // Applies only while scaling is in use and compares the panel with the frame
                    // buffer: a 1920x1080 frame buffer at 50 percent with a 1280x720 panel differs
                    // and exceeds 960x540, so the disclaimer shows; an 800x450 panel does not
                    // exceed 960 and gets no scaling disclaimer.
                    if (myScaleToFitWindow || myScaleSize != Size.Empty)
                    {
                        showScalingDisclaimer = (pnlViewer.Width != myFrameBufferSize.Width || pnlViewer.Height != myFrameBufferSize.Height) &&
                            (pnlViewer.Width > (myFrameBufferSize.Width * myScalingDisclaimerMinPercent / 100) && pnlViewer.Height > (myFrameBufferSize.Height * myScalingDisclaimerMinPercent / 100));
                    }
                }

                // Apart from scaling, an explicitly chosen format other than full colour, or a
                // connection quality other than 2, shows the disclaimer; otherwise an open one is
                // closed.
                if (showScalingDisclaimer || (pixelFormat != RemoteViewerVncPanel.VncPixelFormat.PFFullColor && pixelFormat != RemoteViewerVncPanel.VncPixelFormat.PFOther) || myViewer.ConnInfo.VncQuality != 2)
                {
                    CreateQualityDisclaimerDialog();
                }
                else
                {
                    CloseQualityDisclaimerDialog();
                }
            }
        }

        private void CreateQualityDisclaimerDialog()
        {
            using (new RVTrace(myTraceDomain, "CreateQualityDisclaimerDialog"))
            {
                // At most one disclaimer exists, and only when enabled in configuration; while it
                // is open the minimum width grows to icon X plus icon width plus 50 plus the
                // dialog width.
                if (myQualityDisclaimerEnabled && myDisclaimerDlg == null)
                {
                    myDisclaimerDlg = new DisclaimerDialog(myFontAndColorHandler) { Text = this.Text };
                    myDisclaimerDlg.FormClosed += OnDisclaimerDialogClosed;
                    RelocateUserMenu();
                    myDisclaimerDlg.Show(this);

                    int minWidth = myClientMenuIconX + Resources.ExpertClientMenu.Width + 50 + myDisclaimerDlg.Width;
                    this.MinimumSize = new Size(Math.Max(myMainFormmMinimumSize.Width, minWidth), myMainFormmMinimumSize.Height);
                }
            }
        }

        private void OnDisclaimerDialogClosed(Object sender, FormClosedEventArgs e)
        {
            using (new RVTrace(myTraceDomain, "OnDisclaimerDialogClosed"))
            {
                // The user closed the disclaimer: the field is cleared, the dialog disposed and
                // the configured minimum size restored.
                myDisclaimerDlg = null;
                ((DisclaimerDialog)sender).Dispose();
                this.MinimumSize = myMainFormmMinimumSize;
            }
        }

        private void CloseQualityDisclaimerDialog()
        {
            using (new RVTrace(myTraceDomain, "CloseQualityDisclaimerDialog"))
            {
                if (myDisclaimerDlg != null)
                {
                    // The handler is removed before Dispose so that disposing does not run
                    // OnDisclaimerDialogClosed as well.
                    myDisclaimerDlg.FormClosed -= OnDisclaimerDialogClosed;
                    myDisclaimerDlg.Dispose();
                    myDisclaimerDlg = null;
                    this.MinimumSize = myMainFormmMinimumSize;
                }
            }
        }

        private void OnDesktopCaptured(Object sender, VncToRemoteViewerCommunication.DesktopCapturedEventArgs e)
        {
            using (new RVTrace(myTraceDomain, "OnDesktopCaptured"))
            {
                // The capture event comes from the communication channel; the image is handed to
                // the menu on the UI thread and dropped when no menu exists.
                this.BeginInvoke((EventHandler)((sender2, ev2) =>
                {
                    if (myMenuInvoker != null)
                    {
                        myMenuInvoker.DesktopCatureDataAvailable(e.DesktopImage, e.ScaleFactor);
                    }
                }));
            }
        }

        #endregion user disclaimer handling
    }
}
