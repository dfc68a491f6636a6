/*
 * Starts the viewer process by reading command-line switches before any UI is created. Tracing and
 * debugging switches change state and fall through to the main window. Action switches run one
 * task through CommandlineActions or the proxy settings and exit without showing a window. Any
 * exception from argument parsing, those actions or the form's message loop is shown in one error
 * box and sets exit code 1.
 */
using System;
using System.Windows.Forms;

using ixroza.RemoteAccess.ExpertI;



namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                // Reset to success up front; only the post-install action and the catch block
                // below change it.
                Environment.ExitCode = 0;

                string[] cmdArgs = Environment.GetCommandLineArgs();
                // Index 0 holds the executable path, so switches start at 1. Matching is
                // case-insensitive via ToLower, and unrecognised arguments are skipped without
                // comment.
                for (int i = 1; i < cmdArgs.Length; i++)
                {
                    if (cmdArgs[i].ToLower() == "/debug")
                    {
                        System.Diagnostics.Debugger.Launch();
                    }
                    else if (cmdArgs[i].ToLower() == "/trace")
                    {
                        // Tracing and debugging switches only change state and let the loop
                        // continue, so a later action switch or the main form still runs.
                        RVTraceDomain.TraceConfig = "file ixroza.RemoteAccess.ExpertI";
                    }
                    else if (cmdArgs[i].ToLower() == "/trace=stdout")
                    {
                        RVTraceDomain.TraceConfig = "stdout ixroza.RemoteAccess.ExpertI";
                    }
                    else if (cmdArgs[i].ToLower() == "/shutdown" && i < cmdArgs.Length - 1)
                    {
                        // A value-taking switch matches only when another argument follows, so a
                        // trailing "/shutdown" matches no branch and is ignored. NumberStyles.None
                        // accepts plain digits only, so "-5" or " 5" throws and ends in the catch
                        // block.
                        CommandlineActions.ShutdownViewer(Int32.Parse(cmdArgs[++i], System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture));
                        // Action switches return at once, so the main form never opens and later
                        // arguments are never read.
                        return;
                    }
                    else if (cmdArgs[i].ToLower() == "/close" && i < cmdArgs.Length - 1)
                    {
                        CommandlineActions.CloseViewer(cmdArgs[++i]);
                        return;
                    }
                    else if (cmdArgs[i].ToLower() == "/changedefaultport" && i < cmdArgs.Length - 1)
                    {
                        ExpertIProxyFactory.RemoteAccessSettings.SetVncServerPort(DeploymentContext.Integrated, Int32.Parse(cmdArgs[++i], System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture));
                        return;
                    }
                    else if (cmdArgs[i].ToLower() == "/postinstall" && i < cmdArgs.Length - 1)
                    {
                        // With two more arguments the second is passed as the VNC password; with
                        // only one, null is passed instead. The PostInstall result becomes the
                        // process exit code.
                        if (i < cmdArgs.Length - 2)
                        {   // VncPassword was supplied.
                            Environment.ExitCode = CommandlineActions.PostInstall(cmdArgs[i + 1], cmdArgs[i + 2]);
                            i = i + 2;
                        }
                        else
                        {   // No VncPassword was supplied.
                            Environment.ExitCode = CommandlineActions.PostInstall(cmdArgs[++i], null);
                        }
                        return;
                    }
                }

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new RemoteViewerMainForm());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), Resources.REMOTEVIEWER_ERRMSG_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Environment.ExitCode = 1;
            }
        }
    }
}
