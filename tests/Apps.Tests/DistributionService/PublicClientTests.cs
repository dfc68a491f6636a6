using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DistributionServiceStandIn;
using ixroza.Applications.EntryLevel.Installer.Contracts.DistributionService;
using ixroza.Applications.EntryLevel.Installer.Distribution.Contract;
using ixroza.Applications.Installer.Distribution.Contract;
using Xunit;

namespace Apps.Tests.DistributionService
{
    /// <summary>
    /// Starts the distribution service stand-in on a free loopback port and points
    /// DeploymentEnvironment at it through the registry, as an administrator would.
    /// </summary>
    public sealed class StandInFixture : IDisposable
    {
        /// <summary>
        /// The product number is used three times: it names the packages folder, it is the
        /// catalog's SystemMaterialNumber, and every client in the tests is built for it.
        /// </summary>
        public const string Product = "11368000";

        public StandInFixture()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
            // Layout is packages/product/version/payload. The version folder, the catalog's
            // IntendedVersion and the package's VersionString are all the same string, 2.0.0.0.
            var payloadFolder = Directory.CreateDirectory(Path.Combine(DataFolder, "packages", Product, "2.0.0.0", "payload"));
            // A fixed seed of 1 gives the same 300000 bytes on every run. The intended-version
            // test compares MemorySize with this length, and the download test compares the whole
            // contents.
            Payload = new byte[300000];
            new Random(1).NextBytes(Payload);
            File.WriteAllBytes(Path.Combine(payloadFolder.FullName, "app.msi"), Payload);
            // The catalog has two products. The tested one lists four codes, one for each
            // activating test (A, C, D, E). The other product owns CODE-X, which lets a test check
            // that a code belonging to another product is refused.
            File.WriteAllText(Path.Combine(DataFolder, "catalog.json"), "{'Products': [" +
                "{'SystemMaterialNumber': '" + Product + "', 'ProductName': 'View&GO', 'IntendedVersion': '2.0.0.0', " +
                "'ActivationCodes': ['CODE-A', 'CODE-C', 'CODE-D', 'CODE-E'], 'Packages': [{'VersionString': '2.0.0.0'}]}," +
                "{'SystemMaterialNumber': '99999999', 'ProductName': 'Other', 'IntendedVersion': '1.0.0.0', 'ActivationCodes': ['CODE-X'], 'Packages': []}]}");

            // Port 0 makes the system choose a free port. The port is read and the probe is
            // stopped, so the server below can bind to it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new DistributionServer(port, DataFolder, "stand-in-key");
            Server.Start();
            new DeploymentEnvironment { EnvironmentName = "STANDIN", Description = "Stand-in", RestApiRootUrl = Server.RootUrl, AzureFunctionAccessKey = "stand-in-key" }.SaveToRegistry();
        }

        public DistributionServer Server { get; }

        public string DataFolder { get; }

        public byte[] Payload { get; }

        public void Dispose()
        {
            // Teardown order: clear the registry entry, stop the server, then delete the folder
            // recursively. The recursive delete removes the payload, the catalog and any uploaded
            // logs.
            DeploymentEnvironment.ClearRegistry();
            Server.Stop();
            Directory.Delete(DataFolder, true);
        }
    }

    /// <summary>
    /// 011 DistributionService builds PublicClient(productNumber), whose host id comes from WMI,
    /// which Mono lacks; so the client is built as 011 would, with an explicit host id.
    /// </summary>
    public class PublicClientTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture myFixture;

        public PublicClientTests(StandInFixture fixture)
        {
            myFixture = fixture;
        }

        /// <summary>
        /// Builds a client for the product with an explicit host id and activates it with the given
        /// code. Any exception from Activate propagates, and the refusal checks rely on that.
        /// </summary>
        private static async Task<PublicClient> Activated(string hostId, string code)
        {
            var client = new PublicClient(StandInFixture.Product, hostId);
            await client.Activate(new RegistrationInfo { ActivationCode = code, GivenName = "Ann", Email = "ann@example.org" });
            return client;
        }

        [Fact]
        public async Task Activate_RegistersTheHostAndRefusesAUsedCodeOrACodeOfAnotherProduct()
        {
            var registration = await (await Activated("host-a", "CODE-A")).GetRegistrationInfo();

            Assert.Equal("CODE-A", registration.ActivationCode);
            Assert.Equal("host-a", registration.HostId);
            // CODE-A was already used by host-a above, so host-b gets
            // ActivationCodeAlreadyUsedException. CODE-X belongs to product 99999999, so it gives
            // UnauthorizedAccessException instead.
            await Assert.ThrowsAsync<ActivationCodeAlreadyUsedException>(() => Activated("host-b", "CODE-A"));
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Activated("host-b", "CODE-X"));
        }

        [Fact]
        public async Task GetIntendedVersion_ReadsThePackageIntendedForTheRegisteredHost()
        {
            await Activated("host-c", "CODE-C");

            // A new client finds its repository through the lookup service's registration.
            var intended = await new PublicClient(StandInFixture.Product, "host-c").GetIntendedVersion();

            Assert.Equal(new Version(2, 0, 0, 0), intended.Version);
            // MemorySize must equal the fixture payload's length, 300000 bytes.
            Assert.Equal(myFixture.Payload.Length, intended.MemorySize);
        }

        [Fact]
        public async Task SendFeedback_UploadsTheLogInChunks()
        {
            var client = await Activated("host-d", "CODE-D");
            var log = Path.GetTempFileName();
            // 5 * 1024 * 1024 = 5242880 random bytes with seed 2. The byte-for-byte comparison
            // below fails if any part is lost or put in the wrong order.
            var bytes = new byte[5 * 1024 * 1024];
            new Random(2).NextBytes(bytes);
            File.WriteAllBytes(log, bytes);

            await client.SendFeedback("Installation failed", log, null);

            var uploaded = Directory.GetFiles(Path.Combine(myFixture.DataFolder, "errorLogs", StandInFixture.Product, "host-d"), Path.GetFileName(log), SearchOption.AllDirectories).Single();
            Assert.Equal(bytes, File.ReadAllBytes(uploaded));
            File.Delete(log);
        }

        [Fact]
        public async Task DownloadInstallationPayload_ResumesAPartialFile()
        {
            var client = await Activated("host-e", "CODE-E");
            var local = Path.GetTempFileName();
            // Only the first 1000 payload bytes exist locally, like a download that stopped. The
            // final equality holds only if those bytes are kept and the rest follows at the right
            // offset.
            File.WriteAllBytes(local, myFixture.Payload.Take(1000).ToArray());

            // The payload path is relative to the version folder and uses a backslash separator.
            await client.DownloadInstallationPayloadAsync(local, new Version(2, 0, 0, 0), "payload\\app.msi", null, null);

            Assert.Equal(myFixture.Payload, File.ReadAllBytes(local));
            File.Delete(local);
        }
    }
}
