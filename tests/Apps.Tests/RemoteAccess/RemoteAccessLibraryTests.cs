/*
 * Tests the remote access library: access code formats, a key exchange with an encryption round
 * trip, the connection settings store, a SOCKS4 handshake against a loopback listener, license
 * refusal with no plugins, and trace output to a file. Each test gets a fresh temp folder from the
 * constructor. Dispose deletes that folder and clears the trace config and the environment
 * variables these tests set, so later tests in the same collection start without them.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ixroza.RemoteAccess.ExpertI;
using ixroza.RemoteAccess.ExpertI.Internal.Connect;
using ixroza.RemoteAccess.ExpertI.Internal.Security;
using Xunit;

namespace Apps.Tests.RemoteAccess
{
    /// <summary>The library's jobs that run under Mono; one collection, as they set process-wide environment variables.</summary>
    [Collection("RemoteAccessEnvironment")]
    public class RemoteAccessLibraryTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own GUID-named folder.
        /// </summary>
        private readonly string myDir = Path.Combine(Path.GetTempPath(), "ra-tests-" + Guid.NewGuid().ToString("N"));

        public RemoteAccessLibraryTests()
        {
            Directory.CreateDirectory(myDir);
        }

        public void Dispose()
        {
            RVTraceDomain.TraceConfig = null;
            Environment.SetEnvironmentVariable("IXROZA_REMOTEACCESS_CONNECTIONSETTINGS", null);
            Environment.SetEnvironmentVariable("IXROZA_REMOTEACCESS_CONNECTIONSETTING_DEFAULTACCOUNTS", null);
            Environment.SetEnvironmentVariable("MED_CONFIG", null);
            // Deleting recursively removes the settings, accounts, plugin and trace files the
            // tests write.
            Directory.Delete(myDir, true);
        }

        [Fact]
        public void AccessCodesHaveFourDigitsWithoutLeadingZeroOrSixAlphanumerics()
        {
            // Two hundred rounds sample the random generators often enough that a wrong first
            // digit or character would almost surely appear.
            for (int i = 0; i < 200; i++)
            {
                // The first digit is 1-9, so codes range from 1000 to 9999.
                Assert.Matches("^[1-9][0-9]{3}$", ExpertISecurity.Calculate4DigitAccessCode());
                Assert.Matches("^[A-Za-z0-9]{6}$", ExpertISecurity.Calculate6AlphaNumericCharsAccessCode());
            }
        }

        [Fact]
        public void KeyExchangeGivesOneKeyThatEncryptsAndDecrypts()
        {
            var alice = new EncryptionKeyExchangeSupportAlice();
            // Bob starts from Alice's generated value and prime. Alice's shared key goes to Bob,
            // and Bob's result goes back to Alice, after which both must hold the same key.
            var bob = new EncryptionKeyExchangeSupportBob(alice.GetGeneratedValue(), alice.GetGeneratedPrimeValue());
            alice.ApplyPublicKey(bob.ApplySharedKey(alice.GetSharedKey()));
            Assert.Equal(alice.GetKey(), bob.GetKey());
            // A peer value of 1 or p - 1 would force a known key on either side.
            Assert.Throws<ArgumentException>(() => alice.ApplyPublicKey(1));
            Assert.Throws<ArgumentException>(() => bob.ApplySharedKey(alice.GetGeneratedPrimeValue() - 1));

            // The 28 characters plus four NULs make 32 bytes, and the decrypted buffer is compared
            // with the whole array, padding included.
            byte[] data = Encoding.ASCII.GetBytes("access code 1234 for user xy\0\0\0\0");
            byte[] encrypted = ExpertISecurity.Encrypt(data, alice.GetKey(), data.Length);
            Assert.NotEqual(data, encrypted);
            // Decrypting with Bob's key shows the two derived keys are interchangeable.
            Assert.Equal(data, ExpertISecurity.Decrypt(encrypted, encrypted.Length, bob.GetKey()));
        }

        [Fact]
        public void ConnectionSettingsAreSavedAndReadBackAndAFileWithoutVersionTokenGivesNone()
        {
            string file = Path.Combine(myDir, "conn.dat");
            // Both variables point the store at files inside the temp folder.
            Environment.SetEnvironmentVariable("IXROZA_REMOTEACCESS_CONNECTIONSETTINGS", file);
            Environment.SetEnvironmentVariable("IXROZA_REMOTEACCESS_CONNECTIONSETTING_DEFAULTACCOUNTS", Path.Combine(myDir, "accounts.dat"));
            // The first name holds a colon, a bar and a space to check that separators survive the
            // round trip. Custom keeps VNC quality 7, while Low maps to the library's constant.
            var settings = new[]
            {
                new ConnectionSetting { Name = "ward: 3|b", Server = "host-a:5901", Quality = ConnectionSetting.QualityValues.Custom, VncQualityNumber = 7 },
                new ConnectionSetting { Name = "lab", Server = "host-b", Quality = ConnectionSetting.QualityValues.Low },
            };

            // Mono has no file ACLs: the store writes the file, then granting access throws.
            Record.Exception(() => ConnectionSetting.SaveConnectionSettings(settings));

            var read = ConnectionSetting.ReadConnectionSettings().ToList();
            Assert.Equal(settings.Select(s => s.ToString()), read.Select(s => s.ToString()));
            Assert.Equal("ward: 3|b", read[0].Name);
            Assert.Equal(7, read[0].GetVncQuality());
            Assert.Equal(ConnectionSetting.QUALITY_LOW_VNC_VALUE, read[1].GetVncQuality());

            // This line has the same fields but no version token, so the reader returns no
            // settings instead of parsing it.
            File.WriteAllText(file, "lab:host-b:Low:0");
            Assert.Empty(ConnectionSetting.ReadConnectionSettings());
        }

        [Fact]
        public void ClassicConnectionThroughASocks4Proxy_TakesTheProxysEightByteReply()
        {
            // Port 0 lets the OS pick a free port, read back from LocalEndpoint below.
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            byte[] request = new byte[9];
            Task answer = Task.Run(() =>
            {
                using (Socket client = proxy.AcceptSocket())
                {
                    client.Receive(request);
                    // Code 90 in the second byte means the request is granted.
                    client.Send(new byte[] { 0, 90, 0x17, 0x0d, 192, 0, 2, 1 });
                }
            });

            // The bracketed part names the s4 proxy, the text after it the target host, and the
            // port comes from the constructor.
            var connInfo = new ConnectionInfo(DeploymentContext.Standalone) { Server = "classic://s4:[127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port + "]//192.0.2.1" };
            using (var communication = new ClassicControlCommunication(5901))
            {
                communication.Connect(connInfo);
            }

            // The 10-second bound makes a stuck handshake fail the test instead of hanging it.
            Assert.True(answer.Wait(10000));
            proxy.Stop();
            Assert.Equal(new byte[] { 4, 1, 0x17, 0x0d, 192, 0, 2, 1, 0 }, request);
        }

        [Fact]
        public void LicenseIsRefusedWhenNoPluginGrantsOne()
        {
            string pluginDir = Directory.CreateDirectory(Path.Combine(myDir, "plugins")).FullName;
            Environment.SetEnvironmentVariable("MED_CONFIG", myDir);
            // Unsetting the variable keeps the result from depending on the runner's environment.
            Environment.SetEnvironmentVariable("IKM.AT.IsInstalledMachine", null);
            // The constant is expanded only after MED_CONFIG points at the temp folder.
            string pathFile = Environment.ExpandEnvironmentVariables(RemoteAccessConstants.LicenseExtensionPathFilePath);
            Directory.CreateDirectory(Path.Combine(myDir, "Services", "RemoteAccess")); // the path's folders, where MONO_IOMAP maps its backslashes
            // The file holds a base64 UTF-8 glob for plugin DLLs, and the folder it names is
            // empty.
            File.WriteAllText(pathFile, Convert.ToBase64String(Encoding.UTF8.GetBytes(Path.Combine(pluginDir, "*.dll"))));
            try
            {
                using (var licenseHandling = new LicenseHandling())
                {
                    Assert.Equal(LicenseResult.NoLicense, licenseHandling.CheckGeneralLicense());
                    Assert.Equal(LicenseResult.NoLicense, licenseHandling.CheckUnattendedLoginLicense());
                }
            }
            finally
            {
                File.Delete(pathFile);
            }
        }

        [Fact]
        public void TraceIsWrittenToTheFileTraceConfigNames()
        {
            string prefix = Path.Combine(myDir, "trace");
            // The text after "file " is a path prefix, and the log lands in prefix + ".log".
            RVTraceDomain.TraceConfig = "file " + prefix;
            ExpertISecurity.Calculate4DigitAccessCode();
            RVTraceDomain.TraceConfig = null;

            string trace = File.ReadAllText(prefix + ".log");
            // The trace must name the traced method and record a duration.
            Assert.Contains("ExpertISecurity.Calculate4DigitAccessCode", trace);
            Assert.Contains("duration", trace);
        }
    }
}
