/*
 * Drives the installer preconditions plug-in through the precondition service. The constructor
 * finds the plug-in type by IPreconditionPlugin, creates it, and sets an inline dispatcher and a
 * recording message box before Init. Each test then executes one stage and checks the returned
 * flag, the message titles shown, or what a fake recorded. Fakes replace the installer info, the
 * local cache file, the running-product check and the distribution service address. Some tests
 * touch the machine itself: they write a key in the 64-bit HKLM view, or take a free loopback port
 * for an HttpListener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ixroza.Applications.EntryLevel.Installer.Contracts;
using ixroza.Applications.EntryLevel.Installer.Contracts.DistributionService;
using ixroza.Applications.EntryLevel.Installer.Preconditions;
using ixroza.Applications.EntryLevel.Installer.Preconditions.Helper;
using ixroza.Applications.Installer.Extensibility;
using ixroza.Applications.Installer.MessageBoxHandling;
using ixroza.Applications.Installer.MessageBoxHandling.ViewModels;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using Xunit;

namespace Apps.Tests.Preconditions
{
    // The plug-in is joined as the installer joins it: found by IPreconditionPlugin, created by
    // Activator and given a service from PreconditionServiceFactory. Mono has no WPF, so the
    // dispatcher runs inline and the message box records what it is asked and answers in turn.
    public class InstallerPreconditionsTests
    {
        /// <summary>
        /// Invoke runs the callback on the calling thread, so any UI work finishes inside the stage
        /// call.
        /// </summary>
        private sealed class InlineDispatcher : IDispatcher
        {
            public System.Windows.Threading.Dispatcher CurrentDispatcher { get; set; }
            public void Invoke(Action callback) => callback();
        }

        /// <summary>
        /// Describes a first install of version 2.1 with nothing installed. The version and
        /// ProductVersion are the values the apply test expects to be stored.
        /// </summary>
        private sealed class Installer : IInstallerInfo
        {
            public Version InstallerVersion => new Version(2, 1);
            public Version InstalledVersion => null;
            public string ProductVersion => "2.1 (build 7)";
            public LaunchAction LaunchAction => LaunchAction.Install;
            public LaunchAction CurrentAction => LaunchAction.Install;
            public bool IsInstallerOfflineModeActivated => false;
            public bool IsInstallerTestModeActivated => false;
        }

        /// <summary>
        /// Records every title it is shown. Each ShowChoice takes the next queued answer, so a test
        /// must queue one answer per expected choice, or Dequeue throws InvalidOperationException.
        /// The custom and hyperlink calls throw, so reaching them fails the test.
        /// </summary>
        private sealed class User : IMessageBoxProvider
        {
            internal readonly Queue<bool> Answers = new Queue<bool>();
            internal readonly List<string> Titles = new List<string>();
            public void ShowMessage(string title, string content, string severity) => Titles.Add(title);
            public void ShowMessage(string title, string content, string buttonCaption, string severity) => Titles.Add(title);
            public bool ShowChoice(string title, string content, string first, string second, string severity) { Titles.Add(title); return Answers.Dequeue(); }
            public bool ShowCustomMessage(string title, string content, string first, string userDefined, MessageBoxButtonCommand command, string severity) => throw new NotSupportedException();
            public bool ShowMessageWithHyperlink(ICustomMessageInfo messageInfo) => throw new NotSupportedException();
        }

        /// <summary>
        /// The read returns an update as available, a skip count of 3 and a validation status of
        /// true. These are all non-default values, so the apply test can see them reset. The write
        /// captures what was stored.
        /// </summary>
        private sealed class Cache : IBinaryFileOperation
        {
            internal LocalCacheInfo Stored;
            public string GetBinaryFileName() => "ProductInfo.bin";
            public SerializationResult GetDataFromBinaryFile() =>
                new SerializationResult { ExitCode = ExitMessage.SUCCESS, LocalCacheResult = new LocalCacheInfo { IsUpdateAvailable = true, SkipCount = 3, MedicalDeviceValidationStatus = true } };
            public SerializationResult StoreDataToBinaryFile(LocalCacheInfo info) { Stored = info; return new SerializationResult { ExitCode = ExitMessage.SUCCESS }; }
        }

        /// <summary>
        /// Processes are always reported running. Closing sleeps 200 ms before setting Closed, and
        /// Closed is volatile so a write from another thread is seen.
        /// </summary>
        private sealed class RunningProducts : IIxrozaProductInformation
        {
            internal volatile bool Closed;
            public bool IsIxrozaViaClientInstalled() => false;
            public bool AreIxrozaProcessesRunning() => true;
            public void CloseRunningIxrozaProcesses() { System.Threading.Thread.Sleep(200); Closed = true; }
        }

        private readonly User user = new User();
        private readonly IPreconditionService service = PreconditionServiceFactory.GetPreconditionServiceInstance();
        private readonly InstallerPreconditons plugin;

        public InstallerPreconditionsTests()
        {
            // The log goes to %tmp%, which Linux does not set.
            Environment.SetEnvironmentVariable("tmp", Path.GetTempPath());
            Type pluginType = typeof(InstallerPreconditons).Assembly.GetTypes().First(type => type.GetInterfaces().Contains(typeof(IPreconditionPlugin)));
            plugin = (InstallerPreconditons)Activator.CreateInstance(pluginType);
            plugin.UIDispatcher = new InlineDispatcher();
            plugin.MessageBoxProvider = user;
            // UIDispatcher and MessageBoxProvider are assigned before Init, which gets the
            // service, null and the fake installer.
            plugin.Init(service, null, new Installer());
        }

        [Fact]
        public void WelcomeAbortsOnAnOperatingSystemThatIsNotSupported()
        {
            // This machine is not 64-bit Windows 11 or later.
            Assert.Equal(PreConditionBasedInstallationFlag.ABORT, service.ExecutePreConditionDelegate(ExecutablePreconditions.WELCOMEPRECONDITION));
            // Exactly one message is expected, titled Installation Aborted.
            Assert.Equal(new[] { "Installation Aborted" }, user.Titles);
        }

        [Fact]
        public void WelcomeAbortsWhenTheClientIsInstalledUnderItsOwnUninstallKey()
        {
            // A test-only uninstall entry. Its DisplayName, set below, is what marks the client as
            // installed.
            const string product = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{ixroza-via-client-test}";
            // Writing to HKLM needs administrator rights. The finally block deletes the key tree
            // even when an assertion fails.
            using (RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                using (RegistryKey key = machine.CreateSubKey(product))
                {
                    key.SetValue("DisplayName", "ixroza.via - ixroza.via Client");
                }

                try
                {
                    Assert.Equal(PreConditionBasedInstallationFlag.ABORT, service.ExecutePreConditionDelegate(ExecutablePreconditions.WELCOMEPRECONDITION));
                    // The title starts with a space and is compared exactly.
                    Assert.Equal(new[] { " Installation failed." }, user.Titles);
                }
                finally
                {
                    machine.DeleteSubKeyTree(product);
                }
            }
        }

        [Fact]
        public void ModifyGoesOnOnlyAfterTheRunningProcessesWereClosed()
        {
            var products = new RunningProducts();
            plugin.IxrozaProductInformation = products;
            // A single answer of true agrees to the one expected choice. CONTINUE together with
            // Closed being true shows that the stage waited for the close to finish.
            user.Answers.Enqueue(true);

            Assert.Equal(PreConditionBasedInstallationFlag.CONTINUE, service.ExecutePreConditionDelegate(ExecutablePreconditions.MODIFYPRECONDITION));
            Assert.True(products.Closed);
        }

        [Fact]
        public void InstallWaitsForTheDistributionServiceUntilTheUserCancels()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string url = "http://" + listener.LocalEndpoint + "/api/";
            // Stopping the probe leaves the port unused, so connections to the URL are refused.
            listener.Stop();
            plugin.SystemInfo = new SystemInfo(plugin.Log, plugin.UIDispatcher)
            {
                DistributionService = new DeploymentEnvironment { RestApiRootUrl = url },
                MessageBoxProvider = user
            };

            // Nothing listens: Retry asks again, Cancel sends the user back to the page.
            user.Answers.Enqueue(true);
            // The first answer, true, retries; the second, false, cancels. That gives two choices,
            // both titled Installation.
            user.Answers.Enqueue(false);
            Assert.Equal(PreConditionBasedInstallationFlag.CANCEL, service.ExecutePreConditionDelegate(ExecutablePreconditions.INSTALLPRECONDITION));
            Assert.Equal(new[] { "Installation", "Installation" }, user.Titles);

            // Any answer of the service, even an error status, counts as a connection.
            using (var server = new HttpListener())
            {
                server.Prefixes.Add(url);
                server.Start();
                // The server answers a single request with status 404.
                Task serve = Task.Run(() => { HttpListenerContext context = server.GetContext(); context.Response.StatusCode = 404; context.Response.Close(); });
                Assert.Equal(PreConditionBasedInstallationFlag.CONTINUE, service.ExecutePreConditionDelegate(ExecutablePreconditions.INSTALLPRECONDITION));
                // Waiting ensures the request was really served, and it surfaces any exception
                // from the serve task.
                serve.Wait();
            }
        }

        [Fact]
        public void ApplyAfterAFirstInstallStoresTheInstalledVersionAndClearsPendingUpdates()
        {
            var cache = new Cache();
            plugin.BinaryFileOperation = cache;

            Assert.Equal(PreConditionBasedInstallationFlag.CONTINUE, service.ExecutePreConditionDelegate(ExecutablePreconditions.APPLYPRECONDITION));

            // The version and ProductVersion come from the Installer fake. The update flag, the
            // validation status and the skip count, all set in the cache read, are cleared.
            Assert.Equal(new Version(2, 1), cache.Stored.InstalledVersion);
            Assert.Equal("2.1 (build 7)", cache.Stored.ProductVersion);
            Assert.False(cache.Stored.IsUpdateAvailable || cache.Stored.MedicalDeviceValidationStatus);
            Assert.Equal(0, cache.Stored.SkipCount);
        }
    }
}
