namespace ixroza.Applications.EntryLevel.Installer.Contracts
{
    /// <summary>
    ///     Serialization Result Structure
    /// </summary>
    public struct SerializationResult
    {
        /// <summary>
        /// Gets or sets local Cache result
        /// </summary>
        public LocalCacheInfo LocalCacheResult { get; set; }

        /// <summary>
        /// Gets or sets exit code
        /// </summary>
        public ExitMessage ExitCode { get; set; }

        /// <summary>
        /// Gets or sets error message from Serialization Result
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
