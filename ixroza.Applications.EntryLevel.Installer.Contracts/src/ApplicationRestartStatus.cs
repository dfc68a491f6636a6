/*
 * Decides whether a restart is required by reading the local cache file through an
 * IBinaryFileOperation and checking how long ago the stored application startup time lies. The
 * operation object is created lazily on first use and can be replaced through the internal setter,
 * for example with a test double.
 */
namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    using System;
    using System.Globalization;

    /// <summary>
    ///     Application Restart Status
    /// </summary>
    public class ApplicationRestartStatus : IApplicationRestartStatus
    {
        private IBinaryFileOperation myBinaryFileOperation;

        /// <summary>
        ///     Gets IsApplicationRestartRequired.
        ///     This will check if Application is idle from last 30 days
        /// </summary>
        public bool IsApplicationRestartRequired
        {
            get
            {
                // Evaluated afresh on every get, so each read goes to the cache file, which may
                // create the file and contact the distribution service (see
                // GetDataFromBinaryFile).
                return this.ApplicationRestartRequired();
            }
        }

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
        ///     Application RestartRequired
        /// </summary>
        /// <returns>Status</returns>
        private bool ApplicationRestartRequired()
        {
            SerializationResult result = this.BinaryFileOperation.GetDataFromBinaryFile();

            // A failed read yields false rather than an error.
            if (result.ExitCode == ExitMessage.SUCCESS)
            {
                DateTime lastSyncDate = DateTime.Parse(result.LocalCacheResult.ApplicationStartupTime, CultureInfo.InvariantCulture);
                TimeSpan span = DateTime.Now - lastSyncDate;
                // Strictly greater: a startup time 31 days ago gives true, exactly 30 days gives
                // false. The stored string is parsed with the invariant culture.
                if (span.TotalDays > 30)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
