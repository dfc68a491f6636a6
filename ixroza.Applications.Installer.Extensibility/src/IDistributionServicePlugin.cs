/*
 * Declares what a distribution plugin provides. Init takes a product number, and three properties
 * expose a security warning flag, its text and a REST API root URL. The remaining members are
 * asynchronous calls for version lookup, activation and status updates on RegistrationInfo,
 * host-id handling, log upload, payload download, and document or endpoint retrieval.
 */
namespace ixroza.Applications.Installer.Extensibility
{
    using System;
    using System.Threading.Tasks;
    using ixroza.Applications.Installer.Distribution.Contract;

    public interface IDistributionServicePlugin
    {
        void Init(string productNumber);

        bool IsSecurityWarningRequired { get; }

        string SecurityWarningMessage { get; }

        string RestApiRootUrl { get; }

        Task<InstallerVersionInfo> GetIntendedVersion();

        /// <summary>
        /// Activate and the three Update methods each take a RegistrationInfo and return one as the
        /// task result.
        /// </summary>
        Task<RegistrationInfo> Activate(RegistrationInfo userInfo);

        Task<RegistrationInfo> UpdateEulaStatus(RegistrationInfo userInfo);

        Task<RegistrationInfo> UpdateInstallationStatus(RegistrationInfo userInfo);

        Task<RegistrationInfo> UpdateMedicalDeviceStatus(RegistrationInfo userInfo);

        [Obsolete("This API is only for legacy user cases of ixroza.via View&GO")]
        Task MigrateHostId();

        Task SupportOldHostId();

        Task UploadFileAsync(string logfile, string description);

        Task DownloadInstallationPayloadAsync(string localFile, System.Version version, string relativePayloadFilePath, TransferProgressChangedHandler transferProgressHandler, ExceptionHandler exceptionHandler);

        Task<RegistrationInfo> GetRegistrationInfo();

        Task<InstallerVersionInfo> GetInstallerVersionDetails(string version, string currentSelectedLanguage);

        Task<string> GetProductDocument(string document, string currentSystemLanguage);
        Task<IProductDistributionEndpoint> GetProductDistributionEndpoint(string activationCode);
    }
}
