/*
 * Receives notifications from the VNC viewer as WM_SYSCOMMAND messages. WParam carries a command
 * ID, and LParam carries a value, two packed 16-bit numbers or a window handle. Most notifications
 * are forwarded to MainForm through BeginInvoke. Mouse moves and left-button presses are forwarded
 * synchronously, and a few only update panel state. A monitor configuration arrives as a run of
 * messages that starts with a monitor count, fills fields one at a time and ends with
 * ID_MONITORCONFIG_END, so those messages must come in that order. The reported server feature
 * version is kept for VncServerSupportsFeature.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    /// <summary>
    /// Panel whose window procedure decodes viewer notifications. MainForm must be assigned before
    /// any notification arrives, since every forwarding branch dereferences it.
    /// </summary>
    internal class RemoteViewerVncPanel : Panel
    {
        // Messages for VNC viewer registration
        internal const int ID_SWITCH_MONITOR = 1169;
        internal const int ID_NEWFRAMEBUFFERDIMENSIONS = 1170;
        internal const int ID_GETFRAMEBUFFERDIMENSIONS = 1171;
        internal const int ID_GETVIEWONLYMODE = 1172;
        internal const int ID_VNCVIEWERREGISTRATION = 1173;
        internal const int ID_IDLEINPUTTIMEEXCEEDED = 1174;
        internal const int ID_RESETIDLEINPUTTIMER = 1175;
        internal const int ID_CLOSEREQUESTFROMSERVER = 1176;
        internal const int ID_AUTHFAILEDREASONCODE = 1177;
        internal const int ID_VNCVIEWERMOUSEMOVE = 1178;
        internal const int ID_TOGGLE_FULLSCREEN = 1179;
        internal const int ID_CLOSE_REQUESTED = 1180;
        internal const int ID_VNCVIEWERLBUTTONDOWN = 1181;
        internal const int ID_VNCVIEWERLBUTTONUP = 1182;
        internal const int ID_VNCVIEWERMOUSELEAVE = 1183;
        internal const int ID_MONCFG_NUMMONITORS = 1184;
        internal const int ID_MONCFG_DESKTOPLOCATIONX = 1185;
        internal const int ID_MONCFG_DESKTOPLOCATIONY = 1186;
        internal const int ID_MONCFG_DESKTOPWIDTH = 1187;
        internal const int ID_MONCFG_DESKTOPHEIGHT = 1188;
        /// <summary>
        /// IDs 1189 to 1219 form one block with three consecutive IDs per monitor: location X,
        /// location Y and packed dimension. WndProc decodes this block arithmetically rather than
        /// by name, so these values must stay contiguous.
        /// </summary>
        internal const int ID_MONCFG_MONITORLOCATIONX_1 = 1189;
        internal const int ID_MONCFG_MONITORLOCATIONY_1 = 1190;
        internal const int ID_MONCFG_MONITORDIMENSION_1 = 1191;
        internal const int ID_MONCFG_MONITORDIMENSION_10 = 1219;
        internal const int ID_MONITORCONFIG_END = 1220;
        internal const int ID_POINTERMOVE = 1221;
        internal const int ID_EXCEPTIONREPORTING = 1222;
        internal const int ID_CURRENTMONITORINFO = 1223;
        internal const int ID_WRITEMESSAGEINFO = 1224;
        internal const int ID_CHANGECOLORDEPTH = 1225;
        internal const int ID_CURRENTPIXELFORMAT = 1226;
        internal const int ID_MONCFG_EXCLUDEDMONITORS = 1227;
        internal const int ID_REQUESTDESKTOPCAPTURE = 1228;
        internal const int ID_DESKTOPCAPTUREDATA = 1229;
        internal const int ID_SERVERFEATUREVERSION = 1230;
        internal const int ID_NEWAUTOSCALESIZE = 1231;
        internal const int ID_NEWSCALEDDIMENSIONS = 1232;

        internal const int ID_WRITEMESSAGEINFO_UACPROTECTEDWINDOWACTIVE = 11;
        internal const int ID_WRITEMESSAGEINFO_UACPROTECTEDWINDOWINACTIVE = 12;

        internal const int ID_REMOTEVIEWERCONNECTED = 11765;
        internal const int ID_AUTHENTICATIONDIALOGSHOWN = 11766;
        internal const int ID_AUTHENTICATIONDIALOGCLOSED = 11767;
        internal const int ID_PROGRESSBARDIALOGSHOWN = 11768;
        internal const int ID_PROGRESSBARDIALOGCLOSED = 11769;
        internal const int ID_MESSAGEWINDOWSHOWN = 11770;
        internal const int ID_MESSAGEWINDOWCLOSED = 11771;
        internal const int ID_CONNECTSETTINGSDIALOGSHOWN = 11772;
        internal const int ID_CONNECTSETTINGSDIALOGCLOSED = 11773;
        internal const int ID_CONNECTSETTINGSDETAILSDIALOGSHOWN = 11774;
        internal const int ID_CONNECTSETTINGSDETAILSDIALOGCLOSED = 11775;
        internal const int ID_IDLECOUNTDOWNDIALOGSHOWN = 11776;
        internal const int ID_IDLECOUNTDOWNDIALOGCLOSED = 11777;
        internal const int ID_CHANGESERVERPORTDIALOGSHOWN = 11778;
        internal const int ID_CHANGESERVERPORTDIALOGCLOSED = 11779;
        internal const int ID_MAINWINDOWHANDLE = 11780;
        internal const int ID_NUMBEROFMONITORS = 11781;
        internal const int ID_MONITORDIMENSION = 11782;

        internal const int ID_TEXTCHAT = 50112;

        // Messages send from MenuProcessor to the VNC Viewer
        internal const int ID_VIEWONLYTOGGLE = 113;
        internal const int ID_REQUEST_REFRESH = 0x6f;

        internal const int ID_CONN_CTLESC = 155;
        internal const int ID_CONN_CTLALTDEL = 108;

        internal const int ID_VK_LWINDOWN = 0x25D;
        internal const int ID_VK_LWINUP = 0x260;

        /// <summary>
        /// Used as a threshold in VncServerSupportsFeature: a server that reports feature version
        /// 26 or higher counts as supporting it.
        /// </summary>
        internal const int SERVERFEATURE_DESKTOPCAPTURE = 26;

        internal RemoteViewerMainForm MainForm { get; set; }

        private static readonly RVTraceDomain myTraceDomain = new RVTraceDomain(typeof(RemoteViewerVncPanel));
        /// <summary>
        /// Created by ID_MONCFG_NUMMONITORS and filled in by the ID_MONCFG_* messages that follow.
        /// ID_MONITORCONFIG_END hands it to MainForm and sets it back to null, so it is null
        /// between sequences.
        /// </summary>
        private RemoteMonitorConfiguration myMonitorConfiguration;
        /// <summary>
        /// Set by a server close request or an authentication failure so that later
        /// ID_EXCEPTIONREPORTING messages are dropped; nothing in this handler sets it back to
        /// false.
        /// </summary>
        private bool myIgnoreSubsequentVncViewerErrorMessages = false;
        /// <summary>
        /// Zero until ID_SERVERFEATUREVERSION arrives, so until then VncServerSupportsFeature
        /// returns false for every positive feature number.
        /// </summary>
        private int myVncServerFeatureVersion;

        /// <summary>
        /// Members are matched by number against the value the viewer reports with
        /// ID_CURRENTPIXELFORMAT; the numbers 3 to 6 have no named member.
        /// </summary>
        internal enum VncPixelFormat
        {
            PFFullColor = 0,
            PF256Colors = 1,
            PF64Colors = 2,
            PF256GreyColorsLightness = 7,
            PF256GreyColorsAverage = 8,
            PF256GreyColorsLuminosity = 9,
            PF128HalfGreyHalfColor = 10,
            PF224GreyCustomColor = 11,
            PF8GreyCustomColor = 12,
            PFOther = 999
        }

        public RemoteViewerVncPanel()
        {
        }

        protected override void WndProc(ref Message m)
        {

            // 0x0112 is WM_SYSCOMMAND. Handled IDs return without calling base.WndProc, so default
            // handling runs only for IDs not listed here and for all other messages.
            if (m.Msg == 0x0112)
            {
                using (RVTrace tm = new RVTrace(myTraceDomain, "WndProc(WM_SYSCOMMAND)"))
                {
                    tm.Info("WM_SYSCOMMAND message received, WParam={0} LParam={1}", m.WParam, m.LParam);

                    // dataLParam and dataWParam keep the low 32 bits of the pointer-sized
                    // parameters, which are the first four bytes on little-endian Windows, so the
                    // same code works in 32- and 64-bit processes.
                    byte[] bLParam = BitConverter.GetBytes((long)m.LParam);
                    byte[] bWParam = BitConverter.GetBytes((long)m.WParam);
                    int dataLParam = System.BitConverter.ToInt32(bLParam, 0);
                    int dataWParam = System.BitConverter.ToInt32(bWParam, 0);

                    if (m.WParam == (IntPtr)ID_CLOSEREQUESTFROMSERVER)
                    {
                        myIgnoreSubsequentVncViewerErrorMessages = true;
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_CLOSEREQUESTFROMSERVER LParam={0}", dataLParam);
                        // BeginInvoke queues the call on the panel's UI thread and returns at
                        // once, so MainForm reacts after this message has been handled rather than
                        // inside the window procedure.
                        BeginInvoke(new EventHandler(delegate
                            {
                                MainForm.OnCloseRequestFromServer();
                            }
                        ));
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_IDLEINPUTTIMEEXCEEDED)
                    {
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_IDLEINPUTTIMEEXCEEDED LParam={0}", dataLParam);
                        // The value is copied into a local because the queued delegate cannot
                        // capture the by-ref Message parameter.
                        Int32 idleTimeoutSec = dataLParam;
                        BeginInvoke(new EventHandler(delegate
                            {
                                MainForm.OnIdleInputTimeoutDetected(idleTimeoutSec);
                            }
                        ));
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_AUTHFAILEDREASONCODE)
                    {
                        // Setting the flag here means exception reports that follow an
                        // authentication failure are dropped; only the reason code reaches
                        // MainForm.
                        myIgnoreSubsequentVncViewerErrorMessages = true;
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_AUTHFAILEDREASONCODE LParam={0}", dataLParam);
                        Int32 reasonCode = dataLParam;
                        BeginInvoke(new EventHandler(delegate
                            {
                                MainForm.OnViewerAuthFailed(reasonCode);
                            }
                        ));
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_EXCEPTIONREPORTING)
                    {
                        // Dropped without notice once a close request or authentication failure
                        // has been seen, yet still treated as handled and kept from base.WndProc.
                        if (!myIgnoreSubsequentVncViewerErrorMessages)
                        {
                            tm.Info("WM_SYSCOMMAND message received, WParam=ID_EXCEPTIONREPORTING LParam={0}", dataLParam);
                            Int32 errorCode = dataLParam;
                            BeginInvoke(new EventHandler(delegate
                                {
                                    MainForm.OnViewerExceptionReporting(errorCode);
                                }
                            ));
                        }
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_VNCVIEWERREGISTRATION)
                    {
                        // LParam is passed through whole as a window handle, not cut to 32 bits
                        // like dataLParam.
                        IntPtr vncViewerWindowHandle = m.LParam;
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_VNCVIEWERREGISTRATION LParam={0}", vncViewerWindowHandle);
                        BeginInvoke(new EventHandler(delegate
                        {
                            MainForm.OnViewerRegistrationMessage(vncViewerWindowHandle);
                        }
                    ));
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_NEWFRAMEBUFFERDIMENSIONS)
                    {
                        // Casting through long and then uint keeps the low 32 bits. The low word
                        // becomes the first argument and the high word the second, so 0x03000400
                        // gives 1024 and 768.
                        uint lParamAsUInt = (uint)(long)m.LParam;
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_NEWFRAMEBUFFERDIMENSIONS LParam=0x{0:x}", lParamAsUInt);
                        
                        BeginInvoke(new EventHandler(delegate
                        {
                            MainForm.OnFrameBufferDimensionsChanged((int)(lParamAsUInt & 0xffff), (int)(lParamAsUInt >> 16 & 0xffff));
                        }
                    ));
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_NEWSCALEDDIMENSIONS)
                    {
                        // Same packing as ID_NEWFRAMEBUFFERDIMENSIONS: the low word is the first
                        // argument and the high word the second.
                        uint lParamAsUInt = (uint)(long)m.LParam;
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_NEWSCALEDDIMENSIONS LParam=0x{0:x}", lParamAsUInt);
                        BeginInvoke(new EventHandler(delegate
                        {
                            MainForm.OnNewScaledDimensionsChanged((int)(lParamAsUInt & 0xffff), (int)(lParamAsUInt >> 16 & 0xffff));
                        }
                        ));
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_CURRENTMONITORINFO)
                    {
                        int currentMonitorNumber = (int)m.LParam;
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_CURRENTMONITORINFO LParam={0}", currentMonitorNumber);

                        BeginInvoke(new EventHandler(delegate
                        {
                            MainForm.OnCurrentMonitorInfoChanged(currentMonitorNumber);
                        }
                    ));
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_WRITEMESSAGEINFO)
                    {
                        int writeMessageInfo = (int)m.LParam;
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_WRITEMESSAGEINFO LParam={0}", writeMessageInfo);

                        BeginInvoke(new EventHandler(delegate
                        {
                            MainForm.OnWriteMessageInfoChanged(writeMessageInfo);
                        }
                    ));
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_CURRENTPIXELFORMAT)
                    {
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_CURRENTPIXELFORMAT LParam={0}", (int)m.LParam);
                        // Enum.TryParse on a numeric string succeeds for any int, so a number with
                        // no named member, such as 5, reaches MainForm as that raw value rather
                        // than PFOther.
                        VncPixelFormat pixelFormat = VncPixelFormat.PFOther;
                        Enum.TryParse(((int)m.LParam).ToString(System.Globalization.CultureInfo.InvariantCulture), out pixelFormat);
                        BeginInvoke(new EventHandler(delegate
                        {
                            MainForm.OnVncPixelFormatChanged(pixelFormat);
                        }
                    ));
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_VNCVIEWERMOUSEMOVE)
                    {
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_VNCVIEWERMOUSEMOVE LParam=0x{0:x}", dataLParam);
                        // Coordinates come as two unsigned 16-bit words, x low and y high, so
                        // 0x00C80064 gives x 100 and y 200. Mouse moves and button presses call
                        // MainForm directly on this thread instead of through BeginInvoke.
                        int x = dataLParam & 0xffff;
                        int y = dataLParam >> 16 & 0xffff;
                        MainForm.OnVncViewerMouseMove(x, y);
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_VNCVIEWERLBUTTONDOWN)
                    {
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_VNCVIEWERLBUTTONDOWN LParam=0x{0:x}", dataLParam);
                        int x = dataLParam & 0xffff;
                        int y = dataLParam >> 16 & 0xffff;
                        MainForm.OnVncViewerMouseDown(x, y);
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_VNCVIEWERLBUTTONUP)
                    {
                        // Button-up and mouse-leave notifications are only traced and consumed.
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_VNCVIEWERLBUTTONUP LParam=0x{0:x}", dataLParam);
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_VNCVIEWERMOUSELEAVE)
                    {
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_VNCVIEWERMOUSELEAVE LParam=0x{0:x}", dataLParam);
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_SWITCH_MONITOR)
                    {
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_SWITCH_MONITOR LParam={0}", dataLParam);
                        BeginInvoke(new EventHandler(delegate
                            {
                                MainForm.OnViewerSwitchMonitor();
                            }
                        ));
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_REQUEST_REFRESH)
                    {
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_REQUEST_REFRESH LParam={0}", dataLParam);
                        BeginInvoke(new EventHandler(delegate
                        {
                            MainForm.OnViewerRefresh();
                        }
                        ));
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_TOGGLE_FULLSCREEN)
                    {
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_TOGGLE_FULLSCREEN LParam={0}", dataLParam);
                        BeginInvoke(new EventHandler(delegate
                        {
                            MainForm.ToggleFullScreen();
                        }
                        ));
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_CLOSE_REQUESTED)
                    {
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_CLOSE_REQUESTED LParam={0}", dataLParam);
                        BeginInvoke(new EventHandler(delegate
                        {
                            MainForm.CloseRequested();
                        }
                        ));
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_SERVERFEATUREVERSION)
                    {
                        // Stored for VncServerSupportsFeature; nothing is forwarded.
                        myVncServerFeatureVersion = dataLParam;
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_SERVERFEATUREVERSION LParam={0}", myVncServerFeatureVersion);
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_MONCFG_NUMMONITORS)
                    {
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_MONCFG_NUMMONITORS LParam={0}", dataLParam);
                        // Starts a new configuration and discards any incomplete one. The field
                        // messages that follow dereference myMonitorConfiguration, so this message
                        // has to come first in each sequence.
                        myMonitorConfiguration = new RemoteMonitorConfiguration(dataLParam);
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_MONCFG_DESKTOPLOCATIONX)
                    {
                        // Point and Size are value types, so each coordinate message rebuilds the
                        // whole value and keeps the other half from the earlier message.
                        myMonitorConfiguration.DesktopLocation = new System.Drawing.Point(
                            dataLParam,
                            myMonitorConfiguration.DesktopLocation.Y);
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_MONCFG_DESKTOPLOCATIONY)
                    {
                        myMonitorConfiguration.DesktopLocation = new System.Drawing.Point(
                            myMonitorConfiguration.DesktopLocation.X,
                            dataLParam);
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_MONCFG_DESKTOPWIDTH)
                    {
                        myMonitorConfiguration.DesktopDimension = new System.Drawing.Size(
                            dataLParam,
                            myMonitorConfiguration.DesktopDimension.Height);
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_MONCFG_DESKTOPHEIGHT)
                    {
                        myMonitorConfiguration.DesktopDimension = new System.Drawing.Size(
                            myMonitorConfiguration.DesktopDimension.Width,
                            dataLParam);
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_MONCFG_EXCLUDEDMONITORS)
                    {
                        myMonitorConfiguration.ExcludedMonitorsMask = dataLParam;
                        return;
                    }
                    else if (dataWParam >= ID_MONCFG_MONITORLOCATIONX_1
                        && dataWParam <= ID_MONCFG_MONITORDIMENSION_10)
                    {
                        // With three IDs per monitor, offset / 3 picks the monitor slot and offset
                        // % 3 picks the field. ID 1194 gives offset 5, slot 1 and remainder 2, so
                        // it sets the second monitor's size.
                        int arrayOffset = (dataWParam - ID_MONCFG_MONITORLOCATIONX_1);
                        int arrayIndex = arrayOffset / 3;
                        if (arrayOffset % 3 == 0)
                        {
                            // Array elements can be changed in place, so one coordinate is set
                            // without rebuilding the Point, unlike the desktop fields above.
                            myMonitorConfiguration.MonitorLocations[arrayIndex].X = dataLParam;
                        }
                        else if (arrayOffset % 3 == 1)
                        {
                            myMonitorConfiguration.MonitorLocations[arrayIndex].Y = dataLParam;
                        }
                        else
                        {
                            // Here the width is the high word and the height the low word, the
                            // reverse of the frame-buffer messages, so 0x04000300 gives width 1024
                            // and height 768.
                            myMonitorConfiguration.MonitorDimensions[arrayIndex].Width = (dataLParam >> 16) & 0xffff;
                            myMonitorConfiguration.MonitorDimensions[arrayIndex].Height = dataLParam & 0xffff;
                        }
                        return;
                    }
                    else if (m.WParam == (IntPtr)ID_MONITORCONFIG_END)
                    {
                        tm.Info("WM_SYSCOMMAND message received, WParam=ID_MONITORCONFIG_END LParam={0}", dataLParam);
                        // The finished configuration is passed on synchronously and then dropped;
                        // the next sequence must start again with ID_MONCFG_NUMMONITORS.
                        MainForm.NewMonitorConfiguration(myMonitorConfiguration);
                        myMonitorConfiguration = null;
                        return;
                    }
                }
            }

            // Any other message, and WM_SYSCOMMAND with an unlisted ID, gets the default Panel
            // handling.
            base.WndProc(ref m);
        }

        internal bool VncServerSupportsFeature(int feature)
        {
            using (RVTrace tm = new RVTrace(myTraceDomain, "VncServerSupportsFeature"))
            {
                // Feature numbers are thresholds on one version number: version 30 supports
                // feature 26, and version 20 does not.
                return myVncServerFeatureVersion >= feature;
            }
        }
    }
}
