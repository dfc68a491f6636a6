/*
 * Reports whether the cache file records a sync within the last 30 days, reading the file through
 * a lazily created, replaceable IBinaryFileOperation.
 */
namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    using System;
    using System.Globalization;

    /// <summary>
    ///     Cloud Sync Validation
    /// </summary>
    public class CloudSyncValidation : ICloudSyncValidation
    {
        private IBinaryFileOperation myBinaryFileOperation;

        /// <summary>
        ///     Gets or sets Binary File Operation
        /// </summary>
        internal IBinaryFileOperation BinaryFileOperation
        {
            get
            {
                return this.myBinaryFileOperation ??
                          (this.myBinaryFileOperation = new BinaryFileOperation());
            }

            set
            {
                this.myBinaryFileOperation = value;
            }
        }

        /// <summary>
        ///     Validate CloudSync
        /// </summary>
        /// <returns>Status</returns>
        public bool CloudSyncValidate()
        {
            SerializationResult result = this.BinaryFileOperation.GetDataFromBinaryFile();

            // A failed read counts as not synced.
            if (result.ExitCode == ExitMessage.SUCCESS)
            {
                DateTime lastSyncDate = DateTime.Parse(result.LocalCacheResult.LastSyncTimeStamp, CultureInfo.InvariantCulture);
                TimeSpan span = DateTime.Now - lastSyncDate;
                // Strictly less: a timestamp 29.9 days old gives true, 30 days or more gives
                // false. CreateBinaryFile writes this stamp with the invariant culture, matching
                // the parse above.
                if (span.TotalDays < 30)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
