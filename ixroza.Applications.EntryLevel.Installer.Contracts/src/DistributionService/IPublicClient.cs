/*
 * Declares the asynchronous contract for the distribution service: registration, activation and
 * status updates, version and document lookups, licensing, payload and license downloads, and
 * full-version requests. The deployment environment, system material number and host id are
 * exposed read-only, with no setters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ixroza.Applications.Installer.Distribution.Contract;

namespace ixroza.Applications.EntryLevel.Installer.Contracts.DistributionService
{
    public interface IPublicClient
    {
        DeploymentEnvironment DistributionService { get; }

        string SystemMaterialNumber { get; }

        string HostId { get; }

        Task<RegistrationInfo> GetRegistrationInfo();

        Task<InstallerVersionInfo> GetIntendedVersion();

        /// <summary>
        /// Takes a version string and a language, unlike GetIntendedVersion, which takes no
        /// arguments.
        /// </summary>
        Task<InstallerVersionInfo> GetInstallerVersionDetails(string versionString, string currentSystemLanguage);

        Task<string> GetProductDocument(string document, string currentSystemLanguage);

        Task<string> GetOSSInformationDocument(string version);

        Task<LicenseInfo> GetLicenseInformation();

        Task CreateCustomLicense();

        Task<bool> IsServiceAvailble();

        /// <summary>
        /// Activate and the three Update calls each take a RegistrationInfo and return a
        /// RegistrationInfo rather than nothing.
        /// </summary>
        Task<RegistrationInfo> Activate(RegistrationInfo user);

        Task<RegistrationInfo> UpdateInstallationStatus(RegistrationInfo user);

        Task<RegistrationInfo> UpdateUserData(RegistrationInfo user);

        Task<RegistrationInfo> UpdateMedicalDeviceStatus(RegistrationInfo user);

        /// <summary>
        /// Marked obsolete without the error flag, so callers only get a compiler warning.
        /// </summary>
        [Obsolete("This API is only for ixroza.via View&GO installer, to correct old installations using a different Host ID")]
        Task MigrateHostId();

        Task SupportOldHostId();

        /// <summary>
        /// The second overload adds a local file path and a progress handler to the description.
        /// </summary>
        [Obsolete("This API is only for legacy user cases of ixroza.via View&GO")]
        Task SendFeedback(string description);

        [Obsolete("This API is only for legacy user cases of ixroza.via View&GO")]
        Task SendFeedback(string description, string localPath, TransferProgressChangedHandler transferProgress);

        [Obsolete("This API is only for legacy user cases of ixroza.via View&GO")]
        Task UploadUtilizationFile(string localPath, TransferProgressChangedHandler transferProgress);

        /// <summary>
        /// Takes the same version and relative path arguments as DownloadInstallationPayloadAsync,
        /// so both calls address one payload.
        /// </summary>
        Task<string> GetInstallationPayloadMD5Async(Version version, string payloadRelativeFilePath);

        /// <summary>
        /// Takes a progress handler and an exception handler, while DownloadLicenseFileAsync takes
        /// only a progress handler.
        /// </summary>
        Task DownloadInstallationPayloadAsync(
            string localFilePath,
            Version version,
            string payloadRelativeFilePath,
            TransferProgressChangedHandler progressHandler,
            ExceptionHandler exceptionHandler);

        Task DownloadLicenseFileAsync(
            string localFilePath,
            TransferProgressChangedHandler progressHandler);

        Task<FullVersionRequestStatusInfo> RequestFullVersionFromFreeVersion();

        Task<FullVersionRequestStatusInfo> GetFullVersionFromFreeVersionStatus();

        Task<bool> UpdateMigrationToFullVersionStatus();

        Task<Version> GetRemoteVersion();

        /// <summary>
        /// One overload takes an activation code and the other takes none.
        /// </summary>
        Task<ProductDistributionEndpoint> GetProductDistributionEndpoint(string activationCode);

        Task<ProductDistributionEndpoint> GetProductDistributionEndpoint();

        Task<IList<PayloadInfo>> GetPackagePayloads(Version packageVersion);
    }
}
