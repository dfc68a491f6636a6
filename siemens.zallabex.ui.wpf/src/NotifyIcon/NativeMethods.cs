using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace siemens.zallabex.ui.wpf.NotifyIcon
{
    /// <summary>
    /// Win32 types of the shell32 tray icon calls (Shell_NotifyIcon, Shell_NotifyIconGetRect) that
    /// IShellApi mirrors, laid out as shellapi.h declares them.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal static class NativeMethods
    {
        /// <summary>
        /// The dwMessage argument of Shell_NotifyIcon.
        /// </summary>
        internal enum NotifyIconMsg : uint
        {
            Add = 0,
            Modify = 1,
            Delete = 2,
            SetFocus = 3,
            SetVersion = 4
        }

        /// <summary>
        /// NOTIFYICONDATAW; a class, so it is passed by reference as the API expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal class NOTIFYICONDATA
        {
            public int cbSize = Marshal.SizeOf(typeof(NOTIFYICONDATA));
            public IntPtr hWnd;
            public uint uID;
            public uint uFlags;
            public uint uCallbackMessage;
            public IntPtr hIcon;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szTip;
            public uint dwState;
            public uint dwStateMask;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string szInfo;
            public uint uTimeoutOrVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szInfoTitle;
            public uint dwInfoFlags;
            public Guid guidItem;
            public IntPtr hBalloonIcon;
        }

        /// <summary>
        /// NOTIFYICONIDENTIFIER: names the icon whose screen rectangle is asked for.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct NOTIFYICONIDENTIFIER
        {
            public uint cbSize;
            public IntPtr hWnd;
            public uint uID;
            public Guid guidItem;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }
    }
}
