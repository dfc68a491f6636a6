namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    ///     Local Cache Info contract
    /// </summary>
    [Serializable()]
    public class LocalCacheInfo : ILocalCacheInfo
    {
        /// <summary>
        ///     myMedicalDeviceValidationStatus
        /// </summary>
        [OptionalField]
        private bool myMedicalDeviceValidationStatus;

        /// <summary>
        ///     myValidatorName
        /// </summary>
        [OptionalField]
        private string myValidatorName;

        /// <summary>
        ///     myAdditionalInfo
        /// </summary>
        [OptionalField]
        private string myAdditionalInfo;

        /// <summary>
        ///     myLastSyncTimeStamp
        /// </summary>
        [OptionalField]
        private string myLastSyncTimeStamp;

        /// <summary>
        ///     myIsSyncDoneWithCloud
        /// </summary>
        [OptionalField]
        private bool myIsSyncDoneWithCloud;

        /// <summary>
        ///     myGraphicsCardVersions
        /// </summary>
        [OptionalField]
        private Dictionary<string, string> myGraphicsCardVersions;

        /// <summary>
        ///     myIsUpdateAvailable
        /// </summary>
        [OptionalField]
        private bool myIsUpdateAvailable;

        /// <summary>
        ///     myIsMandatoryUpdate
        /// </summary>
        [OptionalField]
        private bool myIsMandatoryUpdate;

        /// <summary>
        ///     mySkipCount
        /// </summary>
        [OptionalField]
        private int mySkipCount;

        /// <summary>
        ///     myUpdateDownloadUrl
        /// </summary>
        [OptionalField]
        private string myUpdateDownloadUrl;

        /// <summary>
        ///     myCurrentInstalledVersion
        /// </summary>
        [OptionalField]
        private Version myCurrentInstalledVersion;

        /// <summary>
        ///     myMedicalDeviceValidationDate
        /// </summary>
        [OptionalField]
        private DateTime myMedicalDeviceValidationDate;

        /// <summary>
        ///     myAvailableIntendedVersion
        /// </summary>
        [OptionalField]
        private Version myAvailableIntendedVersion;

        /// <summary>
        ///     myIsWhatsNewDialogDisplayed
        /// </summary>
        [OptionalField]
        private bool myIsWhatsNewDialogDisplayed;

        /// <summary>
        ///     myProductVersion
        /// </summary>
        [OptionalField]
        private string myProductVersion;

        /// <summary>
        ///     myAvailableProductVersion
        /// </summary>
        [OptionalField]
        private string myAvailableProductVersion;

        /// <summary>
        ///     myCustomerCountry
        /// </summary>
        [OptionalField]
        private string myCustomerCountry;

        /// <summary>
        ///     myUserManualUrl
        /// </summary>
        [OptionalField]
        private string myUserManualUrl;

        /// <summary>
        ///     myTermOfUseUrl
        /// </summary>
        [OptionalField]
        private string myTermOfUseUrl;

        /// <summary>
        ///     myPrivacyPolicyUrl
        /// </summary>
        [OptionalField]
        private string myPrivacyPolicyUrl;

        /// <summary>
        ///     myApplicationStartupTime
        /// </summary>
        [OptionalField]
        private string myApplicationStartupTime;

        /// <summary>
        ///     Gets or sets a value indicating whether MedicalDeviceValidationStatus
        /// </summary>
        public bool MedicalDeviceValidationStatus
        {
            get
            {
                // The JSON round trip goes through these public properties, so every field here is
                // written to and read back from the cache file.
                return this.myMedicalDeviceValidationStatus;
            }

            set
            {
                this.myMedicalDeviceValidationStatus = value;
            }
        }

        /// <summary>
        ///     Gets or sets ValidatorName
        /// </summary>
        public string ValidatorName
        {
            get
            {
                return this.myValidatorName;
            }

            set
            {
                this.myValidatorName = value;
            }
        }

        /// <summary>
        ///     Gets or sets AdditionalInfo
        /// </summary>
        public string AdditionalInfo
        {
            get
            {
                return this.myAdditionalInfo;
            }

            set
            {
                this.myAdditionalInfo = value;
            }
        }

        /// <summary>
        ///     Gets or sets last sync timestamp
        /// </summary>
        public string LastSyncTimeStamp
        {
            get
            {
                // Written with DateTime.Now in the invariant culture when the cache file is
                // created. CloudSyncValidation treats a value under 30 days old as a recent sync.
                return this.myLastSyncTimeStamp;
            }

            set
            {
                this.myLastSyncTimeStamp = value;
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether sync is done with cloud
        /// </summary>
        public bool IsSyncDoneWithCloud
        {
            get
            {
                return this.myIsSyncDoneWithCloud;
            }

            set
            {
                this.myIsSyncDoneWithCloud = value;
            }
        }

        /// <summary>
        ///     Gets or sets the GraphicsCardVersions
        /// </summary>
        public Dictionary<string, string> GraphicsCardVersions
        {
            get
            {
                // The keys are graphics card names and the values are driver versions, as filled
                // from WMI. This can be null in a file written before the field existed, and
                // GPUValidation treats null as a failed check.
                return this.myGraphicsCardVersions;
            }

            set
            {
                this.myGraphicsCardVersions = value;
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether IsUpdateAvailable
        /// </summary>
        public bool IsUpdateAvailable
        {
            get
            {
                return this.myIsUpdateAvailable;
            }

            set
            {
                this.myIsUpdateAvailable = value;
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether is Mandatory Update.
        /// </summary>
        public bool IsMandatoryUpdate
        {
            get
            {
                return this.myIsMandatoryUpdate;
            }

            set
            {
                this.myIsMandatoryUpdate = value;
            }
        }

        /// <summary>
        ///     Gets or sets SkipCount
        /// </summary>
        public int SkipCount
        {
            get
            {
                // Nothing shown here reads or changes this count; it is only carried through the
                // cache file.
                return this.mySkipCount;
            }

            set
            {
                this.mySkipCount = value;
            }
        }

        /// <summary>
        ///     Gets or sets the update download url.
        /// </summary>
        public string UpdateDownloadUrl
        {
            get
            {
                return this.myUpdateDownloadUrl;
            }

            set
            {
                this.myUpdateDownloadUrl = value;
            }
        }

        /// <summary>
        ///     Gets or sets Installed build version
        /// </summary>
        public Version InstalledVersion
        {
            get
            {
                // A cloud sync sets this only when the registration reply holds an installed
                // version string, so it can stay null.
                return this.myCurrentInstalledVersion;
            }

            set
            {
                this.myCurrentInstalledVersion = value;
            }
        }

        /// <summary>
        ///     Gets or sets MedicalDeviceValidationDate
        /// </summary>
        public DateTime MedicalDeviceValidationDate
        {
            get
            {
                // A freshly created cache holds the fixed placeholder 22 Feb 1980 until a cloud
                // sync replaces it.
                return this.myMedicalDeviceValidationDate;
            }

            set
            {
                this.myMedicalDeviceValidationDate = value;
            }
        }

        /// <summary>
        ///     Gets or sets AvailableIntendedVersion
        /// </summary>
        public Version AvailableIntendedVersion
        {
            get
            {
                return this.myAvailableIntendedVersion;
            }

            set
            {
                this.myAvailableIntendedVersion = value;
            }
        }

        /// <summary>
        ///     Gets or sets IsWhatsNewDialogDisplayed
        /// </summary>
        public bool IsWhatsNewDialogDisplayed
        {
            get
            {
                return this.myIsWhatsNewDialogDisplayed;
            }

            set
            {
                this.myIsWhatsNewDialogDisplayed = value;
            }
        }

        /// <summary>
        ///     Gets or sets ProductVersion
        /// </summary>
        public string ProductVersion
        {
            get
            {
                return this.myProductVersion;
            }

            set
            {
                this.myProductVersion = value;
            }
        }

        /// <summary>
        ///     Gets or sets AvailableProductVersion
        /// </summary>
        public string AvailableProductVersion
        {
            get
            {
                return this.myAvailableProductVersion;
            }

            set
            {
                this.myAvailableProductVersion = value;
            }
        }

        /// <summary>
        ///     Gets or sets Customer Country
        /// </summary>
        public string CustomerCountry
        {
            get
            {
                return this.myCustomerCountry;
            }

            set
            {
                this.myCustomerCountry = value;
            }
        }

        /// <summary>
        ///     Gets or sets User Manual Url
        /// </summary>
        public string UserManualUrl
        {
            get
            {
                return this.myUserManualUrl;
            }

            set
            {
                this.myUserManualUrl = value;
            }
        }

        /// <summary>
        ///     Gets or sets Term Of Use Url
        /// </summary>
        public string TermOfUseUrl
        {
            get
            {
                return this.myTermOfUseUrl;
            }

            set
            {
                this.myTermOfUseUrl = value;
            }
        }

        /// <summary>
        ///     Gets or sets Privacy Policy Url
        /// </summary>
        public string PrivacyPolicyUrl
        {
            get
            {
                return this.myPrivacyPolicyUrl;
            }

            set
            {
                this.myPrivacyPolicyUrl = value;
            }
        }

        /// <summary>
        ///     Gets or sets ApplicationStartupTime
        /// </summary>
        public string ApplicationStartupTime
        {
            get
            {
                // Kept as a string so it can be parsed with the invariant culture.
                // ApplicationRestartStatus compares it against a 30-day limit. The shown code
                // never writes it, so a new cache leaves it null.
                return this.myApplicationStartupTime;
            }

            set
            {
                this.myApplicationStartupTime = value;
            }
        }
    }
}
