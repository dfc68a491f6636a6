/*
 * Declares the two Windows shell notification-area calls, sending an icon message and reading an
 * icon's rectangle, using the native structures nested in NotifyIcon.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Windows.Interop;

namespace siemens.zallabex.ui.wpf
{
    internal interface IShellApi
    {
        bool Shell_NotifyIcon(NotifyIcon.NativeMethods.NotifyIconMsg message, NotifyIcon.NativeMethods.NOTIFYICONDATA pnid);
        int Shell_NotifyIconGetRect(NotifyIcon.NativeMethods.NOTIFYICONIDENTIFIER identifier, out NotifyIcon.NativeMethods.RECT iconLocation);
    }
}
