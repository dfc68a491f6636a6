/*
 * Client for a remote product distribution REST API. It registers and activates an installation
 * identified by a product number and a host id, reads registration, license, package and version
 * data, downloads payload and license files with resumable transfer, and uploads error and
 * utilization logs in chunks. Two endpoints are in play. The static LookupService environment is
 * queried directly for activation data, documents and free-to-full upgrade requests. The
 * per-instance DistributionService is resolved lazily from the lookup service on the first call to
 * the parameterless CreateFunctionClient and is then reused, and Activate may replace it when an
 * activation code points at a different REST root. Each request builds and disposes its own
 * HttpClient carrying the target environment's function key, and most calls map 200 to a result,
 * 401 to UnauthorizedAccessException and any other status to RemoteServerException.
 */
namespace ixroza.Applications.EntryLevel.Installer.Contracts.DistributionService
{
    using ixroza.Applications.Installer.Distribution.Contract;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using RemoteServerException = ixroza.Applications.EntryLevel.Installer.Distribution.Contract.RemoteServerException;
    using ActivationCodeAlreadyUsedException = ixroza.Applications.EntryLevel.Installer.Distribution.Contract.ActivationCodeAlreadyUsedException;

    /// <summary>
    /// The class holds three pieces of state. SystemMaterialNumber and HostId are fixed at
    /// construction and appear in nearly every request path. DistributionService starts null and is
    /// filled either by the first call needing it or by Activate.
    /// </summary>
    public class PublicClient : IPublicClient
    {
        /// <summary>
        /// Uses the machine's BIOS UUID from HostIdProvider as the host id, so every registration
        /// path and lookup keys on that value.
        /// </summary>
        public PublicClient(string systemMaterialNumber) : this(systemMaterialNumber, HostIdProvider.BiosUuid)
        {
        }

        /// <summary>
        /// No network call happens here; DistributionService stays null until the first request
        /// that needs it looks it up, or until Activate sets it from an activation code.
        /// </summary>
        public PublicClient(string systemMaterialNumber, string hostId)
        {
            SystemMaterialNumber = systemMaterialNumber;
            HostId = hostId;
            DistributionService = null;
        }

        public async Task<RegistrationInfo> GetRegistrationInfo()
        {
            // Awaiting CreateFunctionClient may first query the lookup service for this host's
            // registration, so a host unknown to the lookup service fails there before the GET
            // below is sent.
            using (var client = await CreateFunctionClient())
            {
                // Paths are appended directly to RestApiRootUrl, so the root must end with a
                // separator. For example, root ".../api/" with product P and host H yields
                // ".../api/products/P/registrations/H".
                var myUriBuilder = new UriBuilder(DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/registrations/{HostId}");
                var response = await client.GetAsync(myUriBuilder.Uri);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        // The body is deserialized with Newtonsoft defaults, so a literal JSON
                        // null yields a null result rather than an exception.
                        return JsonConvert.DeserializeObject<RegistrationInfo>(await response.Content.ReadAsStringAsync());
                    case HttpStatusCode.Unauthorized:
                        // 401 is mapped to UnauthorizedAccessException carrying the reason phrase,
                        // apart from the catch-all below; the same three-way status mapping
                        // repeats in most methods of this class.
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Same flow as GetRegistrationInfo, but on the intendedPackage sub-resource of this host's
        /// registration, deserialized as InstallerVersionInfo.
        /// </summary>
        public async Task<InstallerVersionInfo> GetIntendedVersion()
        {
            using (var client = await CreateFunctionClient())
            {
                var myUriBuilder =
                new UriBuilder(DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/registrations/{HostId}/intendedPackage");
                var response = await client.GetAsync(myUriBuilder.Uri);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return JsonConvert.DeserializeObject<InstallerVersionInfo>(await response.Content.ReadAsStringAsync());
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        public async Task<InstallerVersionInfo> GetInstallerVersionDetails(string versionString, string currentSystemLanguage)
        {
            using (var client = await CreateFunctionClient())
            {
                var myUriBuilder = new UriBuilder(DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/packages/{versionString}");
                // Setting Query on the UriBuilder adds the host id and language as query
                // parameters, e.g. "?HostId=H&lang=en", after the package path.
                myUriBuilder.Query = $"HostId={HostId}&lang={currentSystemLanguage}";
                var response = await client.GetAsync(myUriBuilder.Uri);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return JsonConvert.DeserializeObject<InstallerVersionInfo>(await response.Content.ReadAsStringAsync());
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Goes to the lookup service, not the per-host DistributionService, so no registration
        /// lookup happens first and the lookup function key is used. Every non-200 status, 401
        /// included, becomes RemoteServerException here.
        /// </summary>
        public async Task<string> GetProductDocument(string document, string currentSystemLanguage)
        {
            using (var client = CreateFunctionClient(LookupService.AzureFunctionAccessKey))
            {
                var myUriBuilder = new UriBuilder(LookupService.RestApiRootUrl + $"products/{SystemMaterialNumber}/documents/{document}");
                myUriBuilder.Query = $"lang={currentSystemLanguage}";
                // The 30-second timeout replaces HttpClient's default timeout for this one request
                // only, since the client is discarded afterwards.
                client.Timeout = TimeSpan.FromSeconds(30);
                var response = await client.GetAsync(myUriBuilder.Uri);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // The result is the URI held by the response's RequestMessage, not the
                    // response body, so the caller gets the address the content was fetched from;
                    // the null-conditional yields null if that URI is absent.
                    return response.RequestMessage.RequestUri?.ToString();
                }
                else
                {
                    throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Same pattern as GetProductDocument: lookup service, 30-second timeout, request URI
        /// returned instead of the body, and every non-200 status mapped to RemoteServerException.
        /// </summary>
        public async Task<string> GetOSSInformationDocument(string version)
        {
            using (var client = CreateFunctionClient(LookupService.AzureFunctionAccessKey))
            {
                var myUriBuilder = new UriBuilder(LookupService.RestApiRootUrl + $"products/{SystemMaterialNumber}/packages/{version}/ossInformationDownloadUrl");
                client.Timeout = TimeSpan.FromSeconds(30);
                var response = await client.GetAsync(myUriBuilder.Uri);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return response.RequestMessage.RequestUri?.ToString();
                }
                else
                {
                    throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Reads the license sub-resource of this host's registration; DownloadLicenseFileAsync
        /// depends on the LicenseUrl it returns.
        /// </summary>
        public async Task<LicenseInfo> GetLicenseInformation()
        {
            using (var client = await CreateFunctionClient())
            {
                var myUriBuilder = new UriBuilder(DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/registrations/{HostId}/license");
                var response = await client.GetAsync(myUriBuilder.Uri);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return JsonConvert.DeserializeObject<LicenseInfo>(await response.Content.ReadAsStringAsync());
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Posts an empty string body. Only 200 counts as success, so a 201 or 204 from the server
        /// would also end in RemoteServerException.
        /// </summary>
        public async Task CreateCustomLicense()
        {
            using (var client = await CreateFunctionClient())
            {
                var myUriBuilder = new UriBuilder(DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/registrations/{HostId}/CreateCustomLicense");
                var response = await client.PostAsync(myUriBuilder.Uri, new StringContent(""));
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return;
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Probes reachability through GetRemoteVersion. It returns false only when an
        /// HttpRequestException escapes, such as a DNS or connection failure. Other exception
        /// types, including a FormatException from parsing the version or errors from the preceding
        /// lookup step, reach the caller.
        /// </summary>
        public async Task<bool> IsServiceAvailble()
        {
            try
            {
                await GetRemoteVersion();
            }
            catch (HttpRequestException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Activate a newly-installed client
        /// 
        /// QUESTIONABLE implementation:
        /// for the compatibility with PublicClient class for VA15A user cases:
        /// we call the second line (with HostId) versus HostIdProvider.HostId alone
        /// as we are currently having a per-machine HostId in a VM world plus ixroza.via client side logging service
        /// is missing (containing the perMachine-HostId to recognize then ixroza.via)
        /// i.e. .ExecutableName + "-" + HostIdProvider.HostId on the server side
        /// this is only ok for a per-machine license without overwriting etc. (leads to error log if a new per-machine license for an already used host ID)
        /// </summary>
        public async Task<RegistrationInfo> Activate(RegistrationInfo user)
        {
            // The cast requires the argument to be a RegistrationInfoVA15A at runtime; any other
            // RegistrationInfo throws InvalidCastException before anything is sent. The lookup
            // resolves which product and REST root the activation code belongs to.
            var descriptor = await GetProductDistributionEndpoint(((RegistrationInfoVA15A)user).ActivationCode);

            // A code issued for another product is rejected before anything is posted, and the
            // message names that product and its number.
            if (descriptor.SystemMaterialNumber != SystemMaterialNumber)
            {
                throw new UnauthorizedAccessException($"The activation Code is intended for another product: {descriptor.ProductName} (System Material Number: {descriptor.SystemMaterialNumber})");
            }
            // DistributionService is rebuilt from the descriptor when it is unset or its root
            // differs, so the registration POST and all later calls on this instance go to the
            // environment the code belongs to. When the roots match, the existing environment and
            // its function key are kept.
            if (DistributionService == null || DistributionService.RestApiRootUrl != descriptor.RestApiRoot)
            {
                DistributionService = CreateDistributionService(descriptor);
            }

            ((RegistrationInfoVA15A)user).HostId = this.HostId;

            // By this point the caller's object already carries this client's HostId, so that
            // change remains even if the POST below fails.
            using (var client = await CreateFunctionClient())
            {
                #pragma warning disable CS0618 // type or member is obsolete - for a warning for for VA15A PA.exe, that uses another HostId. We need to be backwards compatible
                // Targets the product's registrations collection without a host segment; the host
                // id travels inside the JSON body instead. PostAsync accepts the plain string as a
                // URI.
                var myUriBuilder = DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/registrations";
                #pragma warning restore CS0618 // type or member is obsolete
                // The whole registration object, including the overwritten HostId, is serialized
                // as UTF-8 JSON.
                var content = new StringContent(JsonConvert.SerializeObject(user), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(myUriBuilder, content);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return JsonConvert.DeserializeObject<RegistrationInfo>(await response.Content.ReadAsStringAsync());
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    // 409 Conflict is mapped to ActivationCodeAlreadyUsedException only in this
                    // method; every other POST in the class sends 409 to the catch-all.
                    case HttpStatusCode.Conflict:
                        throw new ActivationCodeAlreadyUsedException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Update the Installation status of a client
        /// 
        /// QUESTIONABLE implementation:
        /// for the compatibility with PublicClient class for VA15A user cases:
        /// we call the second line (with HostId) versus HostIdProvider.HostId alone
        /// as we are currently having a per-machine HostId in a VM world plus ixroza.via client side logging service
        /// is missing (containing the perMachine-HostId to recognize then ixroza.via)
        /// i.e. .ExecutableName + "-" + HostIdProvider.HostId on the server side
        /// this is only ok for a per-machine license without overwriting etc. (leads to error log if a new per-machine license for an already used host ID)
        /// </summary>
        public async Task<RegistrationInfo> UpdateInstallationStatus(RegistrationInfo user)
        {
            ((RegistrationInfoVA15A)user).HostId = this.HostId;

            // As in Activate, the host id was first copied onto the argument. Unlike Activate,
            // this never re-resolves the environment from an activation code: it uses the current
            // DistributionService or, when that is null, looks up the host's registration.
            using (var client = await CreateFunctionClient())
            {
                #pragma warning disable CS0618 // type or member is obsolete - for a warning for for VA15A PA.exe, that uses another HostId. We need to be backwards compatible
                // The host id appears both in the path and in the serialized body.
                var myUriBuilder = DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/registrations/{HostId}/UpdateInstallationStatus";
                #pragma warning restore CS0618 // type or member is obsolete
                var content = new StringContent(JsonConvert.SerializeObject(user), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(myUriBuilder, content);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return JsonConvert.DeserializeObject<RegistrationInfo>(await response.Content.ReadAsStringAsync());
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Update ixroza.via installation information. This includes region and milestone
        /// 
        /// QUESTIONABLE implementation:
        /// for the compatibility with PublicClient class for VA15A user cases:
        /// we call the second line (with HostId) versus HostIdProvider.HostId alone
        /// as we are currently having a per-machine HostId in a VM world plus ixroza.via client side logging service
        /// is missing (containing the perMachine-HostId to recognize then ixroza.via)
        /// i.e. .ExecutableName + "-" + HostIdProvider.HostId on the server side
        /// this is only ok for a per-machine license without overwriting etc. (leads to error log if a new per-machine license for an already used host ID)
        /// </summary>
        public async Task<RegistrationInfo> UpdateUserData(RegistrationInfo user)
        {
            ((RegistrationInfoVA15A)user).HostId = this.HostId;

            // Same flow as UpdateInstallationStatus, against the UpdateUserData action; the
            // server's updated RegistrationInfo is returned.
            using (var client = await CreateFunctionClient())
            {
                #pragma warning disable CS0618 // type or member is obsolete - for a warning for for VA15A PA.exe, that uses another HostId. We need to be backwards compatible
                var myUriBuilder = DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/registrations/{HostId}/UpdateUserData";
                #pragma warning restore CS0618 // type or member is obsolete
                var content = new StringContent(JsonConvert.SerializeObject(user), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(myUriBuilder, content);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return JsonConvert.DeserializeObject<RegistrationInfo>(await response.Content.ReadAsStringAsync());
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Update the Medical Device Status of a client: PA does check in advance by upper layer
        /// We have no current user case for that but on Azure to keep in mind
        /// 
        /// QUESTIONABLE implementation:
        /// for the compatibility with PublicClient class for VA15A user cases:
        /// we call the second line (with HostId) versus HostIdProvider.HostId alone
        /// as we are currently having a per-machine HostId in a VM world plus ixroza.via client side logging service
        /// is missing (containing the perMachine-HostId to recognize then ixroza.via)
        /// i.e. .ExecutableName + "-" + HostIdProvider.HostId on the server side
        /// this is only ok for a per-machine license without overwriting etc. (leads to error log if a new per-machine license for an already used host ID)
        /// </summary>
        public async Task<RegistrationInfo> UpdateMedicalDeviceStatus(RegistrationInfo user)
        {
            ((RegistrationInfoVA15A)user).HostId = this.HostId;

            // Same post-and-deserialize flow, against the UpdateMedicalDeviceStatus action.
            using (var client = await CreateFunctionClient())
            {
                #pragma warning disable CS0618 // type or member is obsolete - for a warning for for VA15A PA.exe, that uses another HostId. We need to be backwards compatible
                var myUriBuilder = DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/registrations/{HostId}/UpdateMedicalDeviceStatus";
                #pragma warning restore CS0618 // type or member is obsolete
                var content = new StringContent(JsonConvert.SerializeObject(user), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(myUriBuilder, content);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return JsonConvert.DeserializeObject<RegistrationInfo>(await response.Content.ReadAsStringAsync());
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Migrate a VA15A entry user existing to a ixroza.via Entry Level user.
        /// Also update a VA15A entry user existing to a ixroza.via Entry Level user using a new Host ID value.
        /// </summary>
        [Obsolete("This API is only for ixroza.via View&GO installer, to correct old installations using a different Host ID")]
        public async Task MigrateHostId()
        {
            // Only the single product number compared here takes part; for any other product the
            // method returns without a request.
            if (SystemMaterialNumber != "11368000")
            {
                // Not for non-entry solutions
                return;
            }

            // A second client keyed on the old host id resolves its own DistributionService
            // through the lookup service. The migration request therefore goes to the environment
            // registered for the old id, not to this instance's environment.
            PublicClient migrationClient = new PublicClient(SystemMaterialNumber, HostIdProvider.OldHostId);

            // Calling the private CreateFunctionClient of another instance is allowed because C#
            // access is per class; this is the call that triggers the lookup for the old host id.
            using (var client = await migrationClient.CreateFunctionClient())
            {
                // Unlike the other URLs, this path starts with a slash and has no product or host
                // segment; the old id travels in the query string.
                var myUriBuilder = migrationClient.DistributionService.RestApiRootUrl + "/MigrateHostId?OldHostId=" + HostIdProvider.OldHostId;

                // The new host id is the request body as plain text, since StringContent without
                // further arguments sends UTF-8 text/plain.
                var content = new StringContent(HostId);
                var response = await client.PostAsync(myUriBuilder, content);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return;
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Supporting VA15A entry user HostId by creating a new registration based on old Host ID.
        /// </summary>
        public async Task SupportOldHostId()
        {
            // Same product gate as MigrateHostId: any other product returns without a request.
            if (SystemMaterialNumber != "11368000")
            {
                // Not for non-entry solutions
                return;
            }

            // Talks to the lookup service directly with its key, so no DistributionService
            // resolution is needed.
            using (var client = CreateFunctionClient(LookupService.AzureFunctionAccessKey))
            {
                var content = new StringContent(HostIdProvider.OldHostId);
                // The path uses HostIdProvider.BiosUuid rather than this.HostId, so a client built
                // with a different host id still names the BIOS UUID here. The old id is sent as
                // the plain-text body.
                var response = await client.PostAsync(LookupService.RestApiRootUrl + $"products/{SystemMaterialNumber}/registrations/{HostIdProvider.BiosUuid}/SupportOldHostId", content);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return;
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Sends an error collection to the server
        /// </summary>
        [Obsolete("This API is only for legacy user cases of ixroza.via View&GO")]
        public async Task SendFeedback(string description)
        {
            // Forwards with no file and no progress handler, so only the descriptor is posted and
            // no progress is reported.
            await SendFeedback(description, null, null);
        }

        /// <summary>
        /// Sends an error collection to the server
        /// </summary>
        /// <param name="localPath">Path to the error collection</param>
        [Obsolete("This API is only for legacy user cases of ixroza.via View&GO")]
        public async Task SendFeedback(string description, string localPath, TransferProgressChangedHandler transferProgress)
        {
            string fileName = null;
            // Only the file name, without directory, is sent to the server; a blank path leaves
            // FileName null, which marks a description-only report.
            if (!string.IsNullOrWhiteSpace(localPath))
            {
                fileName = System.IO.Path.GetFileName(localPath);
            }
            // LoggingDateTime is local time from DateTime.Now, not UTC.
            var logFileDescriptor = new LogFileDescriptor()
            {
                HostId = HostId,
                FileName = fileName,
                Description = description,
                LoggingDateTime = DateTime.Now
            };

            // The descriptor POST comes first. The server's reply replaces the local descriptor
            // and supplies the FileId that names the upload target below.
            using (var client = await CreateFunctionClient())
            {
                var myUriBuilder = DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/registrations/{HostId}/errorLogs";
                var content = new StringContent(JsonConvert.SerializeObject(logFileDescriptor), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(myUriBuilder, content);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        logFileDescriptor = JsonConvert.DeserializeObject<LogFileDescriptor>(await response.Content.ReadAsStringAsync());
                        break;
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }

            if (!string.IsNullOrWhiteSpace(localPath))
            {
                // The upload URL ends with the returned FileId, e.g. ".../errorLogs/F".
                // UploadFileInChunks then appends the IsLastChunk query to it for each chunk.
                await UploadFileInChunks(localPath, DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/registrations/{HostId}/errorLogs/{logFileDescriptor.FileId}", transferProgress);
            }
            else // we had no PC logs but only some error reasons in the description
            {
                // With no file, progress is reported once as complete, using the description
                // length as both total and current. For example, a 42-character description gives
                // (42, 42, 0, zero time left).
                transferProgress?.Invoke(description.Length, description.Length, 0, TimeSpan.FromSeconds(0));
            }
        }

        /// <summary>
        /// Uploads the utilization file to the server
        /// </summary>
        [Obsolete("This API is only for legacy user cases of ixroza.via View&GO")]
        public async Task UploadUtilizationFile(string localPath, TransferProgressChangedHandler transferProgress)
        {
            // Validation runs before any network call. A null, empty or whitespace path throws
            // ArgumentNullException, and a path to a missing file throws FileNotFoundException
            // with the path as its message.
            if (string.IsNullOrWhiteSpace(localPath))
            {
                throw new ArgumentNullException(nameof(localPath));
            }
            if (!File.Exists(localPath))
            {
                throw new FileNotFoundException(localPath);
            }
            var fileName = System.IO.Path.GetFileName(localPath);
            var utilizationDataDescriptor = new UtilizationFileDescriptor()
            {
                HostId = HostId,
                FileName = fileName,
            };

            // Same two-step pattern as SendFeedback: posting the descriptor returns one whose
            // BlobId names the upload target.
            using (var client = await CreateFunctionClient())
            {
                var myUriBuilder = DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/registrations/{HostId}/utilizationLogs";
                var content = new StringContent(JsonConvert.SerializeObject(utilizationDataDescriptor), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(myUriBuilder, content);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        utilizationDataDescriptor = JsonConvert.DeserializeObject<UtilizationFileDescriptor>(await response.Content.ReadAsStringAsync());
                        break;
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }

            // The chunks go to the utilizationLogs resource named by the server-assigned BlobId,
            // not by the local file name.
            await UploadFileInChunks(localPath, DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/registrations/{HostId}/utilizationLogs/{utilizationDataDescriptor.BlobId}", transferProgress);
        }

        #region PackagePayload

        /// <summary>
        /// Retrieves the hash value for the specified installation payload
        /// </summary>
        public async Task<string> GetInstallationPayloadMD5Async(Version version, string payloadRelativeFilePath)
        {
            // Backslashes become forward slashes so Windows-style relative paths form URL
            // segments; for example, bin\app.dll becomes bin/app.dll after md5Hashes/.
            payloadRelativeFilePath = payloadRelativeFilePath.Replace("\\", "/");
            using (var client = await CreateFunctionClient())
            {
                var uriBuilder = new UriBuilder(DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/packages/{version}/md5Hashes/{payloadRelativeFilePath}");
                uriBuilder.Query = $"HostId={HostId}";
                var response = await client.GetAsync(uriBuilder.Uri);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);

                    // 404 maps to FileNotFoundException, so a missing payload can be told apart
                    // from other server errors.
                    case HttpStatusCode.NotFound:
                        throw new FileNotFoundException(response.ReasonPhrase);

                    case HttpStatusCode.OK:
                        // A null body is also reported as FileNotFoundException. Otherwise the
                        // body is read as the hash and returned as is, without trimming or format
                        // checks, and the content is disposed afterwards.
                        if (response.Content == null)
                        {
                            throw new FileNotFoundException("REST API returned no content");
                        }
                        using (response.Content)
                        {
                            return await response.Content.ReadAsStringAsync();
                        }

                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Downloads the specified payload to a local file
        /// </summary>
        public async Task DownloadInstallationPayloadAsync(string localFilePath, Version version, string payloadRelativeFilePath, TransferProgressChangedHandler progressHandler, ExceptionHandler exceptionHandler)
        {
            // Every non-200 branch below throws, so this is always assigned by the time
            // DownloadFileAsync is reached.
            string payloadDownloadUrl = null;

            payloadRelativeFilePath = payloadRelativeFilePath.Replace("\\", "/");
            using (var client = await CreateFunctionClient())
            {
                // This endpoint returns a direct download URL as body text, not the payload
                // itself. The bytes are then fetched from that URL by DownloadFileAsync through
                // HttpWebRequest, without the function key header or the HttpClient proxy setup.
                var uriBuilder = new UriBuilder(DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/packages/{version}/downloadUrls/{payloadRelativeFilePath}");
                uriBuilder.Query = $"HostId={HostId}";
                var response = await client.GetAsync(uriBuilder.Uri);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);

                    case HttpStatusCode.NotFound:
                        throw new FileNotFoundException(response.ReasonPhrase);

                    case HttpStatusCode.OK:
                        if (response.Content == null)
                        {
                            throw new FileNotFoundException("REST API returned no content");
                        }
                        using (response.Content)
                        {
                            payloadDownloadUrl = await response.Content.ReadAsStringAsync();
                        }
                        break;

                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }

            // The exception handler is passed through and decides on retries when a read from the
            // download stream fails.
            await DownloadFileAsync(payloadDownloadUrl, localFilePath, progressHandler, exceptionHandler);
        }

        /// <summary>
        /// Downloads the specified product license file to a local file
        /// </summary>
        public async Task DownloadLicenseFileAsync(string localFilePath, TransferProgressChangedHandler progressHandler)
        {
            // The license URL comes from GetLicenseInformation. Passing null as exception handler
            // means only IOExceptions wrapping a SocketException are retried.
            var licenseDownloadUrl = (await GetLicenseInformation()).LicenseUrl;

            await DownloadFileAsync(licenseDownloadUrl, localFilePath, progressHandler, null);
        }

        /// <summary>
        /// Downloads a file from a direct download url to a local resource
        /// </summary>
        private async Task DownloadFileAsync(string downloadUrl, string localFilePath, TransferProgressChangedHandler progressHandler, ExceptionHandler exceptionHandler)
        {
            // Two 10 MiB buffers allow double buffering: while one buffer's bytes are written to
            // disk, the next read fills the other.
            var currentBuffer = new byte[10 * 1024 * 1024];
            var nextBuffer = new byte[10 * 1024 * 1024];

            // downloadStarted is the basis for the time-left estimate. It is not reset between
            // retries, so the speed is averaged over all attempts.
            var downloadStarted = DateTime.Now;
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            // retryCount accumulates across attempts and is passed to progressHandler. retry is
            // cleared at the start of each pass, so the loop ends unless a read failure below sets
            // it again.
            var retryCount = 0;
            bool retry = false;
            do // retry only if a timeout occurs and the user wants it
            {
                retry = false;
                // WebRequest.Create yields an HttpWebRequest for http and https URLs; any other
                // scheme produces a different type and ends in FileNotFoundException here.
                var webRequest = WebRequest.Create(downloadUrl) as HttpWebRequest;
                if (webRequest == null)
                {
                    throw new FileNotFoundException("Could not create a webRequest to " + downloadUrl);
                }

                // HttpWebRequest.Timeout bounds GetResponse; reads from the response stream are
                // governed by ReadWriteTimeout, which is left at its default.
                webRequest.Timeout = 300000; // 5min

                long totalBytes = 0;
                long currentBytes = 0;

                // Resumes from a partial file. A non-empty file from an earlier attempt or session
                // adds a Range header from its length, so only the remaining bytes are requested,
                // and both counters start at that length.
                if(File.Exists(localFilePath))
                { 
                    var fileInfo = new FileInfo(localFilePath);
                    if(fileInfo.Length > 0)// otherwise empty partial files problems provoke
                    {
                        webRequest.AddRange(fileInfo.Length); // Skip the bytes already written in previous session
                        // For example, 4 MiB already on disk with a server that sends the
                        // remaining 6 MiB gives totalBytes 4 + 6 = 10 MiB, with currentBytes
                        // starting at 4 MiB.
                        totalBytes = currentBytes = fileInfo.Length;
                    }
                }

                // Append mode keeps the bytes already on disk and creates the file if absent;
                // FileShare.ReadWrite lets other handles open it meanwhile.
                using (var fileStream = new FileStream(localFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    // GetResponse is synchronous and blocks until headers arrive or the timeout
                    // expires. It sits outside the try blocks below, so its exceptions leave the
                    // method without a retry.
                    var webResponse = webRequest.GetResponse();
                    totalBytes += webResponse.ContentLength;

                    using (var stream = webResponse.GetResponseStream())
                    {
                        if (stream == null)
                        {
                            throw new FileNotFoundException("Empty stream at " + downloadUrl);
                        }

                        // The first read fills currentBuffer before the loop; each iteration then
                        // writes what the previous read delivered.
                        var bytesRead = await stream.ReadAsync(currentBuffer, 0, 10 * 1024 * 1024);
                        while (bytesRead > 0)
                        {
                            currentBytes += bytesRead;
                            // The write is started but not yet awaited, so it overlaps the next
                            // read into the other buffer. It is awaited below before the buffers
                            // swap, so a buffer is never refilled while its write is pending.
                            var saveTask = fileStream.WriteAsync(currentBuffer, 0, bytesRead);
                            try
                            {
                                bytesRead = await stream.ReadAsync(nextBuffer, 0, 10 * 1024 * 1024);

                            }
                            catch (IOException e)
                            {
                                // By default we will retry if the connection was closed
                                if ((exceptionHandler == null && e.InnerException is SocketException)
                                    || (exceptionHandler != null && exceptionHandler(e) == DownloadExceptionHandlingFlag.RETRY))
                                {
                                    // Setting bytesRead to 0 ends the inner loop once the pending
                                    // write finishes. The outer loop then disposes the file,
                                    // issues a new request and resumes from the file's new length.
                                    bytesRead = 0;
                                    retryCount++;
                                    retry = true;
                                }
                                else
                                {
                                    // Abort the transfer no matter what
                                    throw;
                                }
                            }
                            catch (Exception e)
                            {
                                // Exceptions other than IOException have no default retry; only a
                                // handler returning RETRY continues the download.
                                if (exceptionHandler != null && exceptionHandler(e) == DownloadExceptionHandlingFlag.RETRY)
                                {
                                    bytesRead = 0;
                                    retryCount++;
                                    retry = true;
                                }
                                else
                                {
                                    // Abort the transfer no matter what
                                    throw;
                                }
                            }
                            // The pending write completes even on the retry path, so every byte
                            // received reaches the file before the next attempt measures its
                            // length.
                            await saveTask;

                            // swap the buffers
                            var swapBuffer = currentBuffer;
                            currentBuffer = nextBuffer;
                            nextBuffer = swapBuffer;

                            // Calculate the time left
                            var timeSpent = DateTime.Now - downloadStarted;
                            // Time left is remaining bytes divided by the average speed since
                            // downloadStarted. For example, total 10 MiB and current 4 MiB after 2
                            // s give 2 MiB/s and 3 s left. Resumed bytes count in currentBytes, so
                            // a resumed download shows a higher speed.
                            var timeLeft = TimeSpan.FromSeconds((totalBytes - currentBytes) / (currentBytes / timeSpent.TotalSeconds));

                            // Progress is reported once per chunk after its write completes, with
                            // the cumulative retry count.
                            progressHandler?.Invoke(totalBytes, currentBytes, retryCount, timeLeft);
                        }
                    }
                }
            } while (retry);
        }


        /// <summary>
        /// Uploads the given files in chunks to Azure blob storage, so that large files are not a problem
        /// </summary>
        private async Task UploadFileInChunks(string localPath, string url, TransferProgressChangedHandler transferProgress)
        {
            // One HttpClient, carrying the DistributionService function key, is reused for every
            // chunk POST of this file.
            using (var client = await CreateFunctionClient())
            {
                // Each POST carries at most this many bytes; the buffer is reused for every chunk.
                var chunkSize = 4 * 1024 * 1024;  // 4MB = 4*1024*1024;
                byte[] buffer = new byte[chunkSize];

                using (var fileReader = new FileStream(localPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // The initial estimate assumes one second per MiB and uses integer division: a
                    // 10 MiB file (10485760 bytes) gives 10 s, and a file under 1 MiB gives 0 s.
                    transferProgress?.Invoke(fileReader.Length, 0, 0, TimeSpan.FromSeconds(fileReader.Length / 1048576));

                    long totalBytesRead = 0;
                    DateTime startTime = DateTime.Now;
                    // For an empty file the loop body never runs, so no POST is made; only the
                    // initial and final progress calls occur.
                    while (totalBytesRead < fileReader.Length)
                    {
                        int bytesRead = await fileReader.ReadAsync(buffer, 0, chunkSize);
                        totalBytesRead += bytesRead;
                        // isLastChunk turns true on the chunk that reaches the file length. For
                        // example, a 10 MiB file is sent as 4, 4 and 2 MiB with IsLastChunk False,
                        // False, True, since bool formats as True or False in the query.
                        bool isLastChunk = totalBytesRead >= fileReader.Length;

                        // ByteArrayContent sends only bytesRead bytes of the shared buffer, so a
                        // short final chunk carries no leftover data from the previous one.
                        using (var streamContent = new ByteArrayContent(buffer, 0, bytesRead))
                        {
                            // Any non-success status aborts the upload with RemoteServerException;
                            // chunks are not retried.
                            var response = await client.PostAsync($"{url}?IsLastChunk={isLastChunk}", streamContent);
                            if (!response.IsSuccessStatusCode)
                            {
                                throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                            }
                        }
                        // Calculate the time remaining
                        if (!isLastChunk)
                        {
                            var timeElapsed = (DateTime.Now - startTime).TotalSeconds;
                            // Remaining time is the projected total minus elapsed time. For a 10
                            // MiB file with 4 MiB sent after 2 s, that is 10 * 2 / 4 - 2 = 3 s;
                            // negative values are clamped to zero.
                            var timeRemaining = (fileReader.Length * timeElapsed / totalBytesRead) - timeElapsed;
                            if (timeRemaining < 0)
                            {
                                timeRemaining = 0;
                            }
                            transferProgress?.Invoke(fileReader.Length, totalBytesRead, 0, TimeSpan.FromSeconds(timeRemaining));
                        }
                    }
                    // The completion report after the loop also fires for an empty file, with zero
                    // time left.
                    transferProgress?.Invoke(fileReader.Length, fileReader.Length, 0, TimeSpan.FromSeconds(0));
                }
            }
        }
        #endregion

        #region Migrate Free version to Full version
        /// <summary>
        /// Notifies server of a request to upgrade from a Free version
        /// </summary>
        public async Task<FullVersionRequestStatusInfo> RequestFullVersionFromFreeVersion()
        {
            // Uses the lookup service and its key rather than DistributionService, so it needs no
            // prior registration lookup. It posts an empty body with HostId as the last path
            // segment.
            using (var client = CreateFunctionClient(Installer.Contracts.DistributionService.PublicClient.LookupService.AzureFunctionAccessKey))
            {
                var response = await client.PostAsync(Installer.Contracts.DistributionService.PublicClient.LookupService.RestApiRootUrl + $"products/{SystemMaterialNumber}/RequestFullVersionFromFreeVersion/" + HostId, new StringContent(string.Empty));
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return JsonConvert.DeserializeObject<FullVersionRequestStatusInfo>(await response.Content.ReadAsStringAsync());
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Resolves the status of a Free version upgrade request
        /// </summary>
        public async Task<FullVersionRequestStatusInfo> GetFullVersionFromFreeVersionStatus()
        {
            // Same shape as RequestFullVersionFromFreeVersion: a POST with an empty body against
            // the status action, returning the server's FullVersionRequestStatusInfo.
            using (var client = CreateFunctionClient(Installer.Contracts.DistributionService.PublicClient.LookupService.AzureFunctionAccessKey))
            {
                var response = await client.PostAsync(Installer.Contracts.DistributionService.PublicClient.LookupService.RestApiRootUrl + $"products/{SystemMaterialNumber}/GetFullVersionFromFreeVersionStatus/" + HostId, new StringContent(string.Empty));
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return JsonConvert.DeserializeObject<FullVersionRequestStatusInfo>(await response.Content.ReadAsStringAsync());
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Notifies a server of an upgrade of Free version to Full version
        /// </summary>
        /// <returns>true in case of successful reporting</returns>
        public async Task<bool> UpdateMigrationToFullVersionStatus()
        {
            // Returns true on 200 and throws for every other status, so false is never returned.
            using (var client = CreateFunctionClient(Installer.Contracts.DistributionService.PublicClient.LookupService.AzureFunctionAccessKey))
            {
                var response = await client.PostAsync(Installer.Contracts.DistributionService.PublicClient.LookupService.RestApiRootUrl + $"products/{SystemMaterialNumber}/UpdateMigrationToFullVersionStatus/" + HostId, new StringContent(string.Empty));
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return true;
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);
                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }
        #endregion

        #region private
        public static Version LocalVersion { get; } = new Version(3, 3, 0, 0);

        /// <summary>
        /// Gets the version running on the host
        /// </summary>
        /// <returns>running version</returns>
        public async Task<Version> GetRemoteVersion()
        {
            // Uses DistributionService, so the first call on a fresh instance also queries the
            // lookup service. IsServiceAvailble depends on this.
            using (var client = await CreateFunctionClient())
            {
                var myUriBuilder = DistributionService.RestApiRootUrl + $"versions/publicContract";
                var response = await client.GetAsync(myUriBuilder);
                if (!response.IsSuccessStatusCode)
                {
                    throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }

                return Version.Parse(await response.Content.ReadAsStringAsync());
            }
        }

        /// <summary>
        /// Gets the task distribution endpoint for a given activation code
        /// </summary>
        public async Task<ProductDistributionEndpoint> GetProductDistributionEndpoint(string activationCode)
        {
            // The activation code is placed into the path as given and queried against the lookup
            // service with its own key.
            using (var client = CreateFunctionClient(LookupService.AzureFunctionAccessKey))
            {
                var response = await client.GetAsync(LookupService.RestApiRootUrl + $"activationData/{activationCode}");
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        var result = JsonConvert.DeserializeObject<ProductDistributionEndpoint>(await response.Content.ReadAsStringAsync());
                        // A null RestApiRoot is treated as "served by the lookup environment": its
                        // URL, name, key and description are copied in, so Activate and
                        // CreateDistributionService always receive a complete endpoint.
                        if (result.RestApiRoot == null)
                        {
                            result.RestApiRoot = LookupService.RestApiRootUrl;
                            result.RepositoryName = LookupService.EnvironmentName;
                            result.FunctionKey = LookupService.AzureFunctionAccessKey;
                            result.RepositoryDescription = LookupService.Description;
                        }
                        return result;

                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);

                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Gets the task distribution endpoint for the host
        /// </summary>
        public async Task<ProductDistributionEndpoint> GetProductDistributionEndpoint()
        {
            // Resolves this host's environment from clientRegistrations for the product and host.
            // The parameterless CreateFunctionClient calls it whenever DistributionService is
            // still null.
            using (var client = CreateFunctionClient(LookupService.AzureFunctionAccessKey))
            {
                var response = await client.GetAsync(LookupService.RestApiRootUrl + $"clientRegistrations/{SystemMaterialNumber}/{HostId}");
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        var result = JsonConvert.DeserializeObject<ProductDistributionEndpoint>(await response.Content.ReadAsStringAsync());
                        // Same fallback as the activation-code overload: without its own root, the
                        // host is served by the lookup environment and its key.
                        if (result.RestApiRoot == null)
                        {
                            result.RestApiRoot = LookupService.RestApiRootUrl;
                            result.RepositoryName = LookupService.EnvironmentName;
                            result.FunctionKey = LookupService.AzureFunctionAccessKey;
                            result.RepositoryDescription = LookupService.Description;
                        }
                        return result;

                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedAccessException(response.ReasonPhrase);

                    default:
                        throw new RemoteServerException(response.StatusCode, response.ReasonPhrase);
                }
            }
        }

        /// <summary>
        /// Unlike its siblings, this relies on EnsureSuccessStatusCode, so 401 and every other
        /// failure status surface as HttpRequestException instead of the mapped exception types.
        /// </summary>
        public async Task<IList<PayloadInfo>> GetPackagePayloads(Version packageVersion)
        {
            using (var client = await CreateFunctionClient())
            {
                var uriBuilder = new UriBuilder(DistributionService.RestApiRootUrl + $"products/{SystemMaterialNumber}/packages/{packageVersion}/payloads");
                uriBuilder.Query = $"HostId={HostId}";
                var response = await client.GetAsync(uriBuilder.Uri);
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<List<PayloadInfo>>(await response.Content.ReadAsStringAsync());
            }
        }

        /// <summary>
        /// Null until the first lazy lookup or Activate; the private setter means only those two
        /// paths change it.
        /// </summary>
        public DeploymentEnvironment DistributionService { get; private set; }
        /// <summary>
        /// Computed anew on each access from DeploymentEnvironment.GetDistributionService() and not
        /// cached in this class.
        /// </summary>
        public static DeploymentEnvironment LookupService => DeploymentEnvironment.GetDistributionService();

        public string SystemMaterialNumber { get; }

        public string HostId { get; }

        /// <summary>
        /// Copies the endpoint's repository name, description, function key and REST root into a
        /// DeploymentEnvironment; the key becomes the x-functions-key header on later requests.
        /// </summary>
        private static DeploymentEnvironment CreateDistributionService(ProductDistributionEndpoint endpoint)
        {
            return new DeploymentEnvironment
            {
                EnvironmentName = endpoint.RepositoryName,
                Description = endpoint.RepositoryDescription,
                AzureFunctionAccessKey = endpoint.FunctionKey,
                RestApiRootUrl = endpoint.RestApiRoot
            };
        }

        /// <summary>
        /// Each call builds a new handler and HttpClient, which the caller disposes through using.
        /// Requests go through the default system proxy with the process's default credentials.
        /// </summary>
        private static HttpClient CreateFunctionClient(string functionKey)
        {
            var handler = new HttpClientHandler();
            handler.Proxy = WebRequest.DefaultWebProxy;
            handler.Proxy.Credentials = CredentialCache.DefaultCredentials;

            var result = new HttpClient(handler);
            // NoCache asks caches along the way not to answer from stored responses, so status and
            // registration data come from the server.
            result.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue() { NoCache = true };

            // A blank key adds no header, so the request is sent without function-key
            // authentication.
            if (!string.IsNullOrWhiteSpace(functionKey))
            {
                result.DefaultRequestHeaders.Add("x-functions-key", functionKey);
            }
            return result;
        }

        /// <summary>
        /// Lazy resolution: the first call on an instance without DistributionService looks up the
        /// host's registration, and later calls reuse the result. A failure in that lookup
        /// propagates to whichever public method triggered it.
        /// </summary>
        private async Task<HttpClient> CreateFunctionClient()
        {
            if (DistributionService == null)
            {
                DistributionService = CreateDistributionService(await GetProductDistributionEndpoint());
            }
            return CreateFunctionClient(DistributionService.AzureFunctionAccessKey);
        }
        #endregion
    }
}
