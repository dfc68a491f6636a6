/*
 * Implements a distribution-service plugin that forwards each download, registration, feedback and
 * version request to a public client, awaiting the call and returning its result unchanged. Init
 * stores the product number the client is built with. The client is created only once, on the
 * first read of PublicClient, using whatever ProductNumber holds at that moment, so Init should
 * run before any call that uses the client. The warning and URL properties skip the client and
 * query DeploymentEnvironment on every access.
 */
using ixroza.Applications.EntryLevel.Installer.Contracts.DistributionService;
using System;
using System.Threading.Tasks;
using ixroza.Applications.Installer.Extensibility;
using DistributionContract = ixroza.Applications.Installer.Distribution.Contract;

namespace ixroza.Applications.Installer.Extension.Distrub.Service
{
    public class DistributionService : IDistributionServicePlugin
    {
        /// <summary>
        /// Backing field that stays null until PublicClient is first read or a client is assigned
        /// through the setter.
        /// </summary>
        private IPublicClient myPublicClient;

        internal string ProductNumber { get; set; }

        internal IPublicClient PublicClient
        {
            // The null-coalescing assignment builds the client on first read and reuses it
            // afterwards. If ProductNumber is still null then, the client is built with null, and
            // a later Init does not rebuild it.
            get { return myPublicClient ?? (myPublicClient = new PublicClient(ProductNumber)); }
            // Assigning a client replaces the lazily built one. Assigning null makes the next read
            // build a new client from the current ProductNumber.
            set { myPublicClient = value; }
        }

        public void Init(string productNumber)
        {
            ProductNumber = productNumber;
        }

        public bool IsSecurityWarningRequired
        {
            // A warning is required whenever DeploymentEnvironment reports the registry as not
            // clean.
            get { return !DeploymentEnvironment.IsRegistryClean(); }
        }

        public string SecurityWarningMessage
        {
            get
            {
                // The environment name is uppercased with the invariant culture so the text does
                // not depend on the current culture. For example, a name of "test" gives "SECURITY
                // WARNING: using TEST environment."
                return "SECURITY WARNING: using " + DeploymentEnvironment.GetDistributionService().EnvironmentName.ToUpperInvariant() + " environment."; // #StyleCopDisableThisLine
            }
        }

        public string RestApiRootUrl
        {
            get { return DeploymentEnvironment.GetDistributionService().RestApiRootUrl; }
        }

        public async Task<DistributionContract.InstallerVersionInfo> GetIntendedVersion()
        {
            return await PublicClient.GetIntendedVersion();
        }

        public async Task<DistributionContract.RegistrationInfo> Activate(DistributionContract.RegistrationInfo userInfo)
        {
            return await PublicClient.Activate(userInfo);
        }

        public async Task<DistributionContract.RegistrationInfo> UpdateEulaStatus(DistributionContract.RegistrationInfo userInfo)
        {
            // The EULA status goes through the client's general UpdateUserData call rather than a
            // EULA-specific one.
            return await PublicClient.UpdateUserData(userInfo);
        }

        public async Task<DistributionContract.RegistrationInfo> UpdateInstallationStatus(DistributionContract.RegistrationInfo userInfo)
        {
            return await PublicClient.UpdateInstallationStatus(userInfo);
        }

        public async Task<DistributionContract.RegistrationInfo> UpdateMedicalDeviceStatus(DistributionContract.RegistrationInfo userInfo)
        {
            return await PublicClient.UpdateMedicalDeviceStatus(userInfo);
        }

        [Obsolete("This API is only for legacy user cases of ixroza.via View&GO")]
        public async Task MigrateHostId()
        {
            await PublicClient.MigrateHostId();
        }

        public async Task UploadFileAsync(string logfile, string description)
        {
            // The argument order changes here: description goes first, logfile second, and the
            // third argument is always null.
            await PublicClient.SendFeedback(description, logfile, null);
        }

        public async Task DownloadInstallationPayloadAsync(
            string localFile,
            Version version,
            string relativePayloadFilePath,
            DistributionContract.TransferProgressChangedHandler transferProgressHandler,
            DistributionContract.ExceptionHandler exceptionHandler)
        {
            // The progress and exception handlers are passed through unchanged. This method only
            // awaits the task that the client returns.
            await PublicClient.DownloadInstallationPayloadAsync(localFile, version, relativePayloadFilePath, transferProgressHandler, exceptionHandler);
        }

        public async Task<DistributionContract.RegistrationInfo> GetRegistrationInfo()
        {
            return await PublicClient.GetRegistrationInfo();
        }

        public async Task<DistributionContract.InstallerVersionInfo> GetInstallerVersionDetails(string version, string currentSelectedLanguage)
        {
            return await PublicClient.GetInstallerVersionDetails(version, currentSelectedLanguage);
        }

        public async Task<string> GetProductDocument(string document, string currentSystemLanguage)
        {
            return await PublicClient.GetProductDocument(document, currentSystemLanguage);
        }

        public async Task SupportOldHostId()
        {
            await PublicClient.SupportOldHostId();
        }

        public async Task<IProductDistributionEndpoint> GetProductDistributionEndpoint(string activationCode)
        {
            return await PublicClient.GetProductDistributionEndpoint(activationCode);
        }
    }
}
