namespace ixroza.Applications.Installer.MessageBoxHandling.ViewModels
{
    /// <summary>
    /// Severity values recognized by SetSeverity; matching ignores case, so "WARN" and "warn" both
    /// show the warning icon.
    /// </summary>
    public static class MessageSeverity
    {
        /// <summary>
        /// severity for information
        /// </summary>
        public const string INFO = "info";
        /// <summary>
        /// severiry for warning
        /// </summary>
        public const string WARN = "warn";
        /// <summary>
        /// severity for error
        /// </summary>
        public const string ERROR = "error";
        /// <summary>
        /// severity for success
        /// </summary>
        public const string SUCCESS = "success";
    }
}
