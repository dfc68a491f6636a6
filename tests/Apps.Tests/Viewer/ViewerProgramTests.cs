/*
 * Runs the viewer as a child mono process and checks its exit codes, its trace output and the X
 * windows it opens. Each test instance gets a new temp folder: the connection-store variable
 * points at a file in it, and the child's Mono registry points at a subfolder. Dispose clears the
 * variable and deletes the folder. StartViewer copies every redirected stdout line into a shared
 * buffer under a lock, and OutputWhenConnecting polls that buffer and then kills the viewer.
 * WindowNames walks the X window tree through libX11 to collect window titles.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using ixroza.RemoteAccess.ExpertI;
using ixroza.RemoteAccess.ExpertI.Internal.Security;
using ixroza.RemoteAccess.ExpertI.Viewer;
using Xunit;

namespace Apps.Tests.Viewer
{
    /// <summary>
    /// The viewer's jobs that run under Mono. Program.Main reads its switches from the process
    /// command line, so the viewer runs as a child process on the test's display; its connection
    /// store and its registry are a temporary folder.
    /// </summary>
    [Collection("RemoteAccessEnvironment")]
    public class ViewerProgramTests : IDisposable
    {
        /// <summary>
        /// Unique per instance (the "N" format is 32 hex digits with no dashes), and xunit builds a
        /// new instance for each test, so tests never share a store.
        /// </summary>
        private readonly string myDir = Path.Combine(Path.GetTempPath(), "viewer-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Written on the process's output-callback thread and read on the test thread, so both
        /// sides lock on it.
        /// </summary>
        private readonly StringBuilder myOutput = new StringBuilder();

        public ViewerProgramTests()
        {
            Directory.CreateDirectory(myDir);
            // In-process calls such as ConnectionSetting and PostInstall read this variable, and
            // children inherit it because ProcessStartInfo starts from the current environment.
            Environment.SetEnvironmentVariable("IXROZA_REMOTEACCESS_CONNECTIONSETTINGS", Path.Combine(myDir, "connections.dat"));
        }

        public void Dispose()
        {
            // Cleared before the folder goes, so no later code sees a path into a deleted folder.
            Environment.SetEnvironmentVariable("IXROZA_REMOTEACCESS_CONNECTIONSETTINGS", null);
            Directory.Delete(myDir, true);
        }

        /// <summary>
        /// Given to each child as MONO_REGISTRY_PATH, so registry reads and writes made by
        /// successive viewers in one test share this folder and are deleted with it.
        /// </summary>
        private string Registry => Path.Combine(myDir, "registry");

        private Process StartViewer(IDictionary<string, string> environment, params string[] args)
        {
            // CodeBase, not Location: the test runner may run a shadow copy without the library beside it.
            string exe = new Uri(typeof(CommandlineActions).Assembly.CodeBase).LocalPath;
            // Every argument is wrapped in double quotes; for example ("/host", "ward7") becomes:
            // mono "<exe>" "/host" "ward7".
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                // Shell execution must be off to redirect output and to set the child's
                // environment variables.
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // Set before the caller's variables, so a caller passing the same key would replace
            // it.
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Registry;
            // A null dictionary adds nothing beyond the registry path.
            foreach (var variable in environment ?? new Dictionary<string, string>())
            {
                info.EnvironmentVariables[variable.Key] = variable.Value;
            }

            var viewer = Process.Start(info);
            // e.Data is null when the stream closes; AppendLine(null) then adds only a line break.
            viewer.OutputDataReceived += (sender, e) => { lock (myOutput) myOutput.AppendLine(e.Data); };
            viewer.BeginOutputReadLine();
            return viewer;
        }

        /// <summary>
        /// Polls every 200 ms at most 300 times, about 60 seconds, and returns without failing on
        /// timeout; the caller's asserts then fail on what was seen.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++)
            {
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Returns all output gathered by the time the trace names StartVncViewerProcess, or after
        /// the timeout. The finally block kills the viewer even if the wait throws, so no viewer
        /// outlives the test.
        /// </summary>
        private string OutputWhenConnecting(Process viewer)
        {
            Func<string> output = () => { lock (myOutput) return myOutput.ToString(); };
            try
            {
                WaitFor(() => output().Contains("StartVncViewerProcess"));
                return output();
            }
            finally
            {
                // Kill can throw for a process that has already exited.
                if (!viewer.HasExited)
                {
                    viewer.Kill();
                }
            }
        }

        [Fact]
        public void ChangeDefaultPort_IsThePortOfTheNextConnectionStartedWithTheLibrarysCredentials()
        {
            // The first run only stores the port; it must exit with code 0 within 60 seconds.
            using (var viewer = StartViewer(null, "/changedefaultport", "5905"))
            {
                Assert.True(viewer.WaitForExit(60000));
                Assert.Equal(0, viewer.ExitCode);
            }

            // The variables the library sets when it starts the viewer with /host: no authentication dialog.
            var environment = new Dictionary<string, string> { { "IXROZA_REMOTEACCESS_REMOTEUSER", "tester" }, { "IXROZA_REMOTEACCESS_REMOTEPWD", "AB12CD" } };
            // This second viewer uses the same registry folder and connection store as the first,
            // so it can see the 5905 stored above.
            using (var viewer = StartViewer(environment, "/host", "ward7", "/trace=stdout"))
            {
                string output = OutputWhenConnecting(viewer);

                // The whole quoted trace line must match exactly, including the quality and
                // context fields and the stored port.
                Assert.Contains("Server='ward7' User='tester' VncQuality=2 Context=Integrated Port=5905'", output);
                // Credentials come from the environment, so no authentication dialog may appear.
                Assert.DoesNotContain("AuthenticationDialog", output);
            }
        }

        [Fact]
        public void PostInstallFile_ImportsTheIniConnectionsAndAnUnknownOptionGivesExitCode3()
        {
            // Three sections: a host with a port, a host with lowercase "low", and one with no
            // Hostname.
            string ini = Path.Combine(myDir, "Expert_iConnections.ini");
            File.WriteAllText(ini, "[CT Scanner 1]\nHostname=ct1.example.org:5901\nQualityLevel=Medium\nDirectLogin=false\n\n" +
                "[MR Room]\nHostname=mr.example.org\nQualityLevel=low\n\n[No host]\nQualityLevel=Low\n");

            // Mono has no file ACLs: the store writes the file, then granting access throws.
            var error = Record.Exception(() => CommandlineActions.PostInstall("File", ini));
            // Passes with no exception or only PlatformNotSupportedException; any other exception
            // fails with its text as the message.
            Assert.True(error == null || error is PlatformNotSupportedException, error?.ToString());

            Assert.Equal(new[] { "CT Scanner 1|classic://ct1.example.org:5901|Medium", "MR Room|mr.example.org|Low" },
                ConnectionSetting.ReadConnectionSettings().Select(s => s.Name + "|" + s.Server + "|" + s.Quality));
            // A blank file path gives exit code 3 when called in-process.
            Assert.Equal(3, CommandlineActions.PostInstall("File", " "));
            // Through the command line, the unknown mode "Unknown" must also give exit code 3.
            using (var viewer = StartViewer(null, "/postinstall", "Unknown", ini))
            {
                Assert.True(viewer.WaitForExit(60000));
                Assert.Equal(3, viewer.ExitCode);
            }
        }

        [Fact]
        public void MainWindowWithoutArguments_OpensTheConnectDialogListingTheSavedConnections()
        {
            // Exceptions from saving are recorded and dropped, so an error raised after the file
            // is written does not stop the test.
            Record.Exception(() => ConnectionSetting.SaveConnectionSettings(new[]
            {
                new ConnectionSetting { Name = "Ward 7 console", Server = "ward7", Quality = ConnectionSetting.QualityValues.Low },
                new ConnectionSetting { Name = "Night desk", Server = "night", Quality = ConnectionSetting.QualityValues.High },
            }));

            // No arguments: the viewer opens its main window instead of connecting.
            using (var viewer = StartViewer(null))
            {
                try
                {
                    List<string> windows = new List<string>();
                    // The lambda stores each snapshot in windows, so the asserts below check the
                    // list from the last poll, including after a timeout.
                    WaitFor(() => (windows = WindowNames()).Contains("Night desk"));

                    Assert.Contains("Connect to", windows);
                    Assert.Contains("Ward 7 console", windows);
                    Assert.Contains("Night desk", windows);
                }
                finally
                {
                    // Same cleanup as in OutputWhenConnecting: kill only a process still running.
                    if (!viewer.HasExited)
                    {
                        viewer.Kill();
                    }
                }
            }
        }

        [Fact]
        public void AccessCodeEndingInHashN_ConnectsToPort5900PlusN()
        {
            // The password is the one the authentication dialog would return; the viewer takes it
            // from the variable App.config names and then connects without asking.
            var environment = new Dictionary<string, string> { { "IXROZA_REMOTEACCESS_REMOTEUSER", "tester" }, { "IXROZA_REMOTEACCESS_REMOTEPWD", "AB12CD#7" } };
            // The "#7" at the end of the password should give port 5900 + 7 = 5907.
            using (var viewer = StartViewer(environment, "/host", "ward7", "/trace=stdout"))
            {
                Assert.Contains("ConnectToServer port set from password text to 5907", OutputWhenConnecting(viewer));
            }
        }

        /// <summary>
        /// Matches Xlib's error-handler signature; a handler that returns 0 lets the walk go on
        /// after an X error.
        /// </summary>
        private delegate int XErrorHandler(IntPtr display, IntPtr errorEvent);

        /// <summary>
        /// Held in a static field so the delegate stays alive while Xlib keeps a native pointer to
        /// it; a collected delegate would fault when called.
        /// </summary>
        private static readonly XErrorHandler IgnoreXErrors = (display, errorEvent) => 0;

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);

        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);

        [DllImport("libX11.so.6")]
        private static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);

        [DllImport("libX11.so.6")]
        private static extern int XFree(IntPtr data);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XSetErrorHandler(XErrorHandler handler);

        /// <summary>
        /// The same native function with an IntPtr parameter, so the earlier handler pointer can be
        /// put back without wrapping it in a delegate.
        /// </summary>
        [DllImport("libX11.so.6", EntryPoint = "XSetErrorHandler")]
        private static extern IntPtr XRestoreErrorHandler(IntPtr handler);

        /// <summary>Names of all windows on the display; Mono names a label's window by its text.</summary>
        private static List<string> WindowNames()
        {
            var names = new List<string>();
            // A zero name opens the display named by the DISPLAY variable.
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            // A window closing during the walk must not end the test process.
            IntPtr previous = XSetErrorHandler(IgnoreXErrors);
            try
            {
                CollectNames(display, XDefaultRootWindow(display), names);
            }
            finally
            {
                // The previous handler is restored before the display closes, so the ignoring
                // handler never outlives the walk.
                XRestoreErrorHandler(previous);
                XCloseDisplay(display);
            }

            return names;
        }

        private static void CollectNames(IntPtr display, IntPtr window, List<string> names)
        {
            // A nonzero result with a non-null pointer means the window has a name; it is copied
            // into managed memory before XFree releases it.
            if (XFetchName(display, window, out IntPtr name) != 0 && name != IntPtr.Zero)
            {
                names.Add(Marshal.PtrToStringAnsi(name));
                XFree(name);
            }

            // children is a native array of count window IDs, read with a stride of IntPtr.Size.
            // The walk is depth-first, each parent before its children, and the array is freed
            // after the loop.
            if (XQueryTree(display, window, out _, out _, out IntPtr children, out int count) != 0 && children != IntPtr.Zero)
            {
                for (int i = 0; i < count; i++)
                {
                    CollectNames(display, Marshal.ReadIntPtr(children, i * IntPtr.Size), names);
                }

                XFree(children);
            }
        }
    }
}
