/*
 * Checks that the graphics cards and driver versions on the machine still match those stored in
 * the cache file. The live list comes from IGPUInformation and the cached one from
 * IBinaryFileOperation; both are created lazily and can be replaced through internal setters.
 */
namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    /// <summary>
    ///     Gpu Validation
    /// </summary>
    public sealed class GPUValidation : IGPUValidation
    {
        /// <summary>
        ///     myBinaryFileOperation
        /// </summary>
        private IBinaryFileOperation myBinaryFileOperation;

        /// <summary>
        ///     myGPUInformation
        /// </summary>
        private IGPUInformation myGPUInformation;

        /// <summary>
        ///     Gets or sets BinaryFileOperation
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
        ///     Gets or sets GPUInformation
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
        ///     Validate Gpu
        /// </summary>
        /// <returns>Status</returns>
        public bool ValidateGPU()
        {
            // Queried before the cache read; if the cache file is missing, that read creates it
            // from a fresh query, so on a first run the two lists normally match.
            var gpInfo = this.GPUInformation.GetGraphicsCardsInfo();
            SerializationResult result = this.BinaryFileOperation.GetDataFromBinaryFile();
            LocalCacheInfo localCacheDetails = result.LocalCacheResult;
            // A failed read, an empty file or a cache without graphics data all count as a
            // mismatch.
            if (localCacheDetails == null || localCacheDetails.GraphicsCardVersions == null)
            {
                return false;
            }

            var info = localCacheDetails.GraphicsCardVersions;
            // Compare returns 0 only when both maps hold the same names with the same driver
            // versions.
            if (this.GPUInformation.Compare(gpInfo, info) == 0)
            {
                return true;
            }

            return false;
        }
    }
}
