namespace ixroza.Applications.EntryLevel.Installer.Preconditions
{
    using ixroza.Applications.EntryLevel.Installer.Preconditions.Helper;
    using ixroza.Applications.EntryLevel.Installer.Preconditions.Properties;

    /// <summary>
    /// Implements the interface to check the hardware information
    /// </summary>
    internal sealed class SystemHardwareInformation : ISystemHardwareInformation
    {
        /// <summary>
        /// Stores the system info object
        /// </summary>
        private ISystemInfo mySystemInfo;

        /// <summary>
        /// Gets or sets the log object
        /// </summary>
        internal ILog Log { get; set; }

        /// <summary>
        /// Gets or sets the system info object
        /// </summary>
        internal ISystemInfo SystemInfo
        {
            get
            {
                return this.mySystemInfo ?? (this.mySystemInfo = new SystemInfo(this.Log));
            }

            set
            {
                this.mySystemInfo = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemHardwareInformation"/> class.
        /// </summary>
        /// <param name="log">the log object</param>
        public SystemHardwareInformation(ILog log)
        {
            this.Log = log;
        }

        /// <summary>
        /// Checks whether the hardware requirements are met
        /// </summary>
        /// <returns>the message listing the missing hardware, or an empty string when the requirements are met</returns>
        public string IsRequiredHardwareAvailable()
        {
            this.Log.Info("performing hardware check for the installation");
            bool hardwareFailureFlag = false;

            // The message starts from the header resource, and each failed check appends a
            // tab-indented line, e.g. header, then "\n\t" plus the processor text, then "\n\t"
            // plus the RAM text.
            string hardwareCheckMessage = Resources.MessageBox_Content_HardwareCheckMessage;

            if (!this.SystemInfo.IsRequiredProcessorAvailable())
            {
                this.Log.Info("required processor to install application has not met");
                // The null-or-empty branch only applies when the header resource itself is empty;
                // the line is then written without a leading newline.
                hardwareCheckMessage = string.IsNullOrEmpty(hardwareCheckMessage) ? string.Format("\t{0}", Resources.MessageBox_TextBlock_RequiredProcessorNotFound) : string.Format("{0}\n\t{1}", hardwareCheckMessage, Resources.MessageBox_TextBlock_RequiredProcessorNotFound);
                hardwareFailureFlag = true;
            }

            if (!this.SystemInfo.IsRequiredRAMAvailable())
            {
                this.Log.Info("required RAM to install application has not met");
                hardwareCheckMessage = string.IsNullOrEmpty(hardwareCheckMessage) ? string.Format("\t{0}", Resources.MessageBox_TextBlock_RequiredRAMNotFound) : string.Format("{0}\n\t{1}", hardwareCheckMessage, Resources.MessageBox_TextBlock_RequiredRAMNotFound);
                hardwareFailureFlag = true;
            }

            if (!this.SystemInfo.IsGpuDriverExits())
            {
                this.Log.Info("required graphic driver to install application has not met");
                hardwareCheckMessage = string.IsNullOrEmpty(hardwareCheckMessage) ? string.Format("\t{0}", Resources.MessageBox_TextBlock_RequiredGPUNotFound) : string.Format("{0}\n\t{1}", hardwareCheckMessage, Resources.MessageBox_TextBlock_RequiredGPUNotFound);
                hardwareFailureFlag = true;
            }

            if (hardwareFailureFlag)
            {
                this.Log.Info("Displaying message box with missing hardware");
                // The closing prompt goes on its own line after the list of missing items.
                hardwareCheckMessage = string.IsNullOrEmpty(hardwareCheckMessage) ? string.Format("{0}", Resources.MessageBox_TextBlock_ProceedInstallationMessage) : string.Format("{0}\n{1}", hardwareCheckMessage, Resources.MessageBox_TextBlock_ProceedInstallationMessage);
            }

            if (hardwareFailureFlag)
            {
                return hardwareCheckMessage;
            }

            // An empty string is the signal that all requirements are met; callers test for empty
            // rather than for a flag.
            return string.Empty;
        }
    }
}
