/*
 * Logs the type, code, package and message of each error Burn reports, then shows the same details
 * as the progress info message on the UI thread.
 */
namespace ixroza.Applications.Installer.ViewModels.Event
{
    using System;
    using System.IO;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using ixroza.Applications.Installer.MessageBoxHandling;

    internal sealed class ErrorEvent : BaseEvent
    {
        public ErrorEvent(IApplicationContext context)
            : base(context)
        {
        }

        internal void BootstrapperErrorEvent(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs errorEventArgs)
        {
            Context.Bootstrapper.Log(
                LogLevel.Verbose,
                string.Format(
                    "Error type {0}; Error Code {1}: Package Id:{2}",
                    errorEventArgs.ErrorType,
                    errorEventArgs.ErrorCode,
                    errorEventArgs.PackageId));
            Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("Error Message: {0}", errorEventArgs.ErrorMessage));
            Context.UIDispatcher.Invoke(new Action(() =>
            {
                // Environment.NewLine is passed as the fourth argument so each field appears on
                // its own line. This replaces whatever progress text was shown before.
                Context.ProgressInfoMessage = string.Format("Error Type: {0}{3}Error Code: {1}{3}Error Message: {2}", errorEventArgs.ErrorType, errorEventArgs.ErrorCode, errorEventArgs.ErrorMessage, Environment.NewLine);
            }));
        }
    }
}
