using System;
using System.Collections.Generic;

namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    /// <summary>
    /// Interface to maintain the information of the application settings local to the system.
    /// </summary>
    public interface ILocalCacheInfo
    {
        // Field to store medical device validation status (true/false)
        bool MedicalDeviceValidationStatus { get; set; }

        // Field to store medical device validation name (ex: Defender, Bluetel etc)
        string ValidatorName { get; set; }

        // Field to store additional information  (ex warning message by MDV)
        string AdditionalInfo { get; set; }

        /// <summary>
        /// Kept as text, so callers must parse it themselves before comparing times.
        /// </summary>
        string LastSyncTimeStamp { get; set; }

        bool IsSyncDoneWithCloud { get; set; }

        /// <summary>
        /// Snapshot compared against the current cards to detect hardware changes.
        /// </summary>
        Dictionary<string, string> GraphicsCardVersions { get; set; }

        bool IsUpdateAvailable { get; set; }

        bool IsMandatoryUpdate { get; set; }

        string UpdateDownloadUrl { get; set; }

        /// <summary>
        /// Counts how often an offered update was skipped.
        /// </summary>
        int SkipCount { get; set; }

        Version InstalledVersion { get; set; }

        /// <summary>
        /// Version offered by the distribution service, kept apart from InstalledVersion so the two
        /// can be compared.
        /// </summary>
        Version AvailableIntendedVersion { get; set; }

        DateTime MedicalDeviceValidationDate { get; set; }

        bool IsWhatsNewDialogDisplayed { get; set; }

        string ProductVersion { get; set; }

        string AvailableProductVersion { get; set; }

        string CustomerCountry { get; set; }

        string UserManualUrl { get; set; }

        string TermOfUseUrl { get; set; }

        string PrivacyPolicyUrl { get; set; }

        /// <summary>
        /// Kept as text like LastSyncTimeStamp, so any parsing is left to the reader.
        /// </summary>
        string ApplicationStartupTime { get; set; }
    }
}
