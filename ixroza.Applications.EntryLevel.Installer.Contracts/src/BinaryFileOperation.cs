/*
 * Locates, creates, reads and updates the JSON cache file that the validators in this namespace
 * share. GetBinaryFileName resolves the storage folder from the registry or a fallback, removing
 * any old-named cache file on the way. GetDataFromBinaryFile creates the file with defaults when
 * it is missing, then tries once to fill it from the distribution service before reading it back.
 * StoreDataToBinaryFile writes a new cache object only after a successful read. The public client,
 * GPU information and registry access are created lazily and can be swapped through internal
 * setters.
 */
namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Threading.Tasks;
    using ixroza.Applications.EntryLevel.Installer.Contracts.DistributionService;
    using ixroza.Applications.Installer.Distribution.Contract;

    /// <summary>
    ///     Binary file operation for serialization and de-serialization.
    /// </summary>
    public class BinaryFileOperation : IBinaryFileOperation
    {
        /// <summary>
        ///    Data Storage Registry
        /// </summary>
        private const string myDataStorageRegistry = @"SOFTWARE\Siemens Healthcare GmbH\ixroza.ViewNGo";

        /// <summary>
        ///     Storage FolderRegistry Name
        /// </summary>
        private const string myStorageFolderRegistryName = @"StorageFolder";

        /// <summary>
        /// myBinaryFileName
        /// </summary>
        private const string myBinaryFileName = @"ProductInfo.bin";

        /// <summary>
        ///     myOldBinaryFileName
        /// </summary>
        private const string myOldBinaryFileName = @"MedicalDeviceCache.bin";

        /// <summary>
        /// myBinaryCacheFileLocation
        /// </summary>
        private const string myBinaryCacheFileLocation = @"ProductUpdateInfo";

        /// <summary>
        ///     Gets system material number
        /// </summary>
        private static readonly string SystemMaterialNumber = "11368000";

        /// <summary>
        /// myPublicClient
        /// </summary>
        private IPublicClient myPublicClient;

        /// <summary>
        /// myGPUInformation
        /// </summary>
        private IGPUInformation myGPUInformation;

        /// <summary>
        /// myRegistry
        /// </summary>
        private IRegistry myRegistry;

        /// <summary>
        /// Gets or sets Public client
        /// </summary>
        internal IPublicClient PublicClient
        {
            get
            {
                // Created on first use with the fixed system material number, so every later call
                // on this instance shares one client.
                return this.myPublicClient ??
                    (this.myPublicClient = new PublicClient(BinaryFileOperation.SystemMaterialNumber));
            }

            set
            {
                this.myPublicClient = value;
            }
        }

        /// <summary>
        /// Gets or sets Gpu info
        /// </summary>
        internal IGPUInformation GPUInformation
        {
            get
            {
                return this.myGPUInformation ??
                    (this.myGPUInformation = new GPUInformation());
            }

            set
            {
                this.myGPUInformation = value;
            }
        }

        /// <summary>
        /// Gets or sets Registry
        /// </summary>
        internal IRegistry RegistryWrapper
        {
            get
            {
                return this.myRegistry ?? (this.myRegistry = new RegistryWrapper());
            }

            set
            {
                this.myRegistry = value;
            }
        }

        /// <summary>
        ///     Get Binary File Name.
        /// </summary>
        /// <returns>Path of the Binary file</returns>
        public string GetBinaryFileName()
        {
            // Runs on every path lookup, so each read or write also removes the old-named cache
            // file from the storage root if it is present.
            var dataStoragePath = this.GetDataStoragePath();
            var filePath = Path.Combine(dataStoragePath, myOldBinaryFileName);
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            // Example: a storage folder D:\Data gives D:\Data\ProductUpdateInfo\ProductInfo.bin;
            // the subfolder is not created here but in CreateBinaryFile.
            return Path.Combine(dataStoragePath, myBinaryCacheFileLocation, myBinaryFileName);
        }

        /// <summary>
        ///    Get Data storage path
        /// </summary>
        /// <returns>Path of the Data Storage</returns>
        private string GetDataStoragePath()
        {
            var folderPath = string.Empty;
            // The 64-bit registry view is tried first and the 32-bit view second; a value that is
            // missing, unreadable or not a string counts as empty.
            folderPath = this.RegistryWrapper.GetValueFromRegistry(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64, myDataStorageRegistry, myStorageFolderRegistryName) as string;
            if (string.IsNullOrEmpty(folderPath))
            {
                folderPath = this.RegistryWrapper.GetValueFromRegistry(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32, myDataStorageRegistry, myStorageFolderRegistryName) as string;
            }

            if (string.IsNullOrEmpty(folderPath))
            {
                // Fallback is the parent of the common documents folder, e.g.
                // C:\Users\Public\Documents becomes C:\Users\Public.
                var path = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments));
                folderPath = path.Parent.FullName;
            }

            return folderPath;
        }

        /// <summary>
        ///     Get Data From Binary File
        /// </summary>
        /// <returns>Serialization Result</returns>
        public SerializationResult GetDataFromBinaryFile()
        {
            BinarySerialization binarySerialization = new BinarySerialization();
            string binaryFileName = this.GetBinaryFileName();

            // if file name not exist
            if (!File.Exists(binaryFileName))
            {
                // The file must exist before the sync starts, because the sync ends in
                // StoreDataToBinaryFile, which reads the file first; with the file present that
                // inner read deserializes instead of creating the file again.
                SerializationResult result = this.CreateBinaryFile(binarySerialization, binaryFileName);
                // Blocks for at most 30 seconds. If the sync finishes in time, its values are on
                // disk before the read below; if not, the read returns the defaults just written
                // while the sync keeps running. An exception not caught inside the sync surfaces
                // here wrapped in an AggregateException if it occurs within the wait.
                SyncBinaryFileWithCloud(result.LocalCacheResult).Wait(30000);
            }

            // Deserialize throws an IOException if the file is still missing; other IO errors come
            // back as a FAILURE result.
            return binarySerialization.Deserialize(binaryFileName);
        }

        /// <summary>
        /// Syncronize CloudCached Info
        /// </summary>
        /// <param name="localCacheInfo">LocalCacheInfo</param>
        private async Task SyncBinaryFileWithCloud(LocalCacheInfo localCacheInfo)
        {
            try
            {
                // Only these three exception types are swallowed, which leaves the cache at its
                // defaults; any other exception faults the returned task.
                RegistrationInfo registrationInfoReceived = await this.PublicClient.GetRegistrationInfo();
                // Nothing is written unless both the registration info and the cache object are
                // present.
                if (registrationInfoReceived != null && localCacheInfo != null)
                {
                    localCacheInfo.MedicalDeviceValidationDate = registrationInfoReceived.MedicalDeviceValidationDate;
                    localCacheInfo.MedicalDeviceValidationStatus = registrationInfoReceived.MedicalDeviceValidationStatus;
                    localCacheInfo.ValidatorName = registrationInfoReceived.ValidatorName;
                    localCacheInfo.AdditionalInfo = registrationInfoReceived.AdditionalInfo;
                    // Set to true whenever registration info was received, whether or not version
                    // details follow.
                    localCacheInfo.IsWhatsNewDialogDisplayed = true;
                    if (registrationInfoReceived.InstalledVersion != null)
                    {
                        localCacheInfo.InstalledVersion = new Version(registrationInfoReceived.InstalledVersion);
                        CultureInfo cultureName = CultureInfo.CurrentUICulture;
                        InstallerVersionInfo resultInstallerVersionDetails = await this.PublicClient.GetInstallerVersionDetails(registrationInfoReceived.InstalledVersion, cultureName.Name);
                        if (resultInstallerVersionDetails != null)
                        {
                            localCacheInfo.TermOfUseUrl = resultInstallerVersionDetails.TermsOfUseUrl;
                            localCacheInfo.PrivacyPolicyUrl = resultInstallerVersionDetails.PrivacyPolicyUrl;
                            localCacheInfo.UserManualUrl = resultInstallerVersionDetails.UserManualUrl;
                            localCacheInfo.ProductVersion = resultInstallerVersionDetails.Descriptions;
                        }
                    }

                    // Writes the merged object; the write only happens when the read inside
                    // StoreDataToBinaryFile succeeds.
                    this.StoreDataToBinaryFile(localCacheInfo);
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (System.Net.Http.HttpRequestException)
            {
            }
            catch (ixroza.Applications.EntryLevel.Installer.Distribution.Contract.RemoteServerException)
            {
            }
        }

        /// <summary>
        ///     CreateBinaryFile.
        /// </summary>
        /// <param name="binarySerialization">BinarySerialization object</param>
        /// <param name="binaryFileName">binaryFileName</param>
        /// <returns> Serialization Result</returns>
        private SerializationResult CreateBinaryFile(BinarySerialization binarySerialization, string binaryFileName)
        {
            // Captures the current graphics card names and driver versions so GPUValidation can
            // later detect changed hardware or drivers.
            Dictionary<string, string> graphicsCardValues = this.GPUInformation.GetGraphicsCardsInfo();
            // A new cache starts unvalidated, with an empty validator name, the sync flag false
            // and LastSyncTimeStamp set to now in invariant format, which CloudSyncValidation
            // parses with the same culture.
            LocalCacheInfo localCacheInfo = new LocalCacheInfo()
            {
                MedicalDeviceValidationStatus = false,
                ValidatorName = string.Empty,
                GraphicsCardVersions = graphicsCardValues,
                AdditionalInfo = string.Empty,
                LastSyncTimeStamp = DateTime.Now.ToString(CultureInfo.InvariantCulture),
                IsSyncDoneWithCloud = false,
                MedicalDeviceValidationDate = new DateTime(1980, 02, 22)
            };

            var directoryName = Path.GetDirectoryName(binaryFileName);
            // Creates the ProductUpdateInfo subfolder on first run, since File.Open in Serialize
            // does not create missing directories.
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            return binarySerialization.Serialize(localCacheInfo, binaryFileName);
        }

        /// <summary>
        ///     Write Data To Binary File
        /// </summary>
        /// <param name="cacheInfoToUpdate">cacheInfoToUpdate</param>
        /// <returns>Serialization Result</returns>
        public SerializationResult StoreDataToBinaryFile(LocalCacheInfo cacheInfoToUpdate)
        {
            // Serialize
            BinarySerialization binarySerialization = new BinarySerialization();
            string filename = this.GetBinaryFileName();
            // The read guards the write: if the existing file cannot be read, the new data is not
            // written and the FAILURE result is returned. If the file is missing, this read
            // creates it first.
            SerializationResult result = this.GetDataFromBinaryFile();
            if (result.ExitCode == ExitMessage.SUCCESS)
            {
                // save to file
                result = binarySerialization.Serialize(cacheInfoToUpdate, filename);
                // On success the result carries the object just written as LocalCacheResult.
                return result;
            }

            return result;
        }
    }
}
