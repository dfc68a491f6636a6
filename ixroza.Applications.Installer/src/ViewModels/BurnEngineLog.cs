namespace ixroza.Applications.Installer.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Threading.Tasks;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using ixroza.Applications.Installer.Extensibility;
    using ixroza.Applications.Installer.Utils;

    /// <summary>
    /// Provides logging class.
    /// </summary>
    internal sealed class BurnEngineLog : IBurnEngineLog
    {
        /// <summary>
        /// Represents the log file directory.
        /// </summary>
        private string myLogFileDirectory;

        /// <summary>
        /// Represents the directory wrapper.
        /// </summary>
        private IDirectory myDirectoryWrapper;

        /// <summary>
        /// Represents the file wrapper.
        /// </summary>
        private IFile myFileWrapper;

        /// <summary>
        /// Represents the path wrapper.
        /// </summary>
        private IPath myPath;

        /// <summary>
        /// Gets or sets the application context.
        /// </summary>
        internal IApplicationContext Context { get; set; }

        /// <summary>
        /// Gets or sets the WiX information.
        /// </summary>
        internal IWixInformation WixInformation { get; set; }

        /// <summary>
        /// Gets or sets the directory wrapper.
        /// </summary>
        internal IDirectory DirectoryWrapper
        {
            // The wrapper is created on first use unless one was assigned, so a substitute can be
            // set beforehand.
            get { return this.myDirectoryWrapper ?? (this.myDirectoryWrapper = new DirectoryWrapper()); }
            set { this.myDirectoryWrapper = value; }
        }

        /// <summary>
        /// Gets or sets the file wrapper.
        /// </summary>
        internal IFile FileWrapper
        {
            get { return this.myFileWrapper ?? (this.myFileWrapper = new FileWrapper()); }
            set { this.myFileWrapper = value; }
        }

        /// <summary>
        /// Gets or sets the path wrapper.
        /// </summary>
        internal IPath PathWrapper
        {
            get { return this.myPath ?? (this.myPath = new PathWrapper()); }
            set { this.myPath = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BurnEngineLog" /> class.
        /// </summary>
        /// <param name="context">The context of the application.</param>
        public BurnEngineLog(IApplicationContext context)
        {
            this.Context = context;
            // context must not be null, because it is dereferenced here.
            this.WixInformation = context.WixInformation;
        }

        /// <summary>
        /// Copies the log file to safe location.
        /// </summary>
        public bool CopyLogFileToSafeLocation()
        {
            // The path is kept so UploadLogToServer zips this same folder, for example
            // C:\Store\Log\Install_<yyyyMMdd>_<hhmmss>.
            this.myLogFileDirectory = this.GetLogFileDirectory();
            if (!this.DirectoryWrapper.Exists(this.myLogFileDirectory))
            {
                // Only these three exceptions return false; any other exception from creating the
                // folder, or from copying, reaches the caller.
                try
                {
                    this.DirectoryWrapper.CreateDirectory(this.myLogFileDirectory);
                }
                catch (UnauthorizedAccessException e)
                {
                    this.Context.Bootstrapper.Log(LogLevel.Verbose, $"exception throw while creating log folder : {e}");
                    return false;
                }
                catch (DirectoryNotFoundException dnfe)
                {
                    this.Context.Bootstrapper.Log(LogLevel.Verbose, $"exception throw while creating log folder : {dnfe}");
                    return false;
                }
                catch (AggregateException ae)
                {
                    this.Context.Bootstrapper.Log(LogLevel.Verbose, $"exception throw while creating log folder : {ae}");
                    return false;
                }
            }

            this.CopyInstallationLogs(this.myLogFileDirectory);
            return true;
        }

        /// <summary>
        /// Copy log files to destination folder used for saving log files on installation server
        /// </summary>
        /// <param name="folderPathToCopy">Defines the destination folder</param>
        private void CopyInstallationLogs(string folderPathToCopy)
        {
            // This modifies the shared context list. The check keeps repeated calls from adding
            // the entry twice.
            if (!this.Context.LogFilesPath.Contains("WixBundleLog"))
            {
                this.Context.LogFilesPath.Add("WixBundleLog");
            }

            foreach (var logFile in this.Context.LogFilesPath)
            {
                // Each entry is a Burn variable name, resolved here to a file path.
                var sourceFile = this.WixInformation.GetVariableValue(logFile);

                // Entries with an empty value, or whose file does not exist, are skipped silently.
                if (!string.IsNullOrEmpty(sourceFile) && this.FileWrapper.Exists(sourceFile))
                {
                    FileInfo fileToCopy = new FileInfo(sourceFile);
                    // Because overwrite is false, CopyTo throws if a file with this name is
                    // already in the destination.
                    fileToCopy.CopyTo(Path.Combine(folderPathToCopy, fileToCopy.Name), false);
                }
            }
        }

        /// <summary>
        /// Gets the log file directory.
        /// </summary>
        private string GetLogFileDirectory()
        {
            return this.PathWrapper.Combine(@"C:\Store\Log", this.Context.PlannedAction + "_" + DateTime.Now.ToString("yyyyMMdd_hhmmss", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Upload the log file to the server
        /// </summary>
        public async Task UploadLogToServer()
        {
            // In offline mode nothing is copied, zipped or uploaded.
            if (this.Context.IsOfflineModeActivated)
            {
                this.Context.Bootstrapper.Log(LogLevel.Verbose, "Offline mode activated : return from upload log to server call");
                return;
            }

            var fileNameLibraryTemp = string.Empty;
            var actionName = this.Context.PlannedAction.ToString();
            var result = this.Context.ActionSuccess ? "SUCCESS" : "FAILED";

            // Text that will be add at the log file number
            var textToDisplayDuringUpload = "Installer log: " + actionName + " " + result;

            try
            {
                // This also covers the case where CopyLogFileToSafeLocation failed or never ran.
                // The logs are then copied to a fresh folder under tmp, which becomes the folder
                // to zip.
                if (!this.DirectoryWrapper.Exists(this.myLogFileDirectory))
                {
                    var tempFolderPath = this.PathWrapper.Combine(Environment.GetEnvironmentVariable("tmp"), this.Context.PlannedAction + "_" + DateTime.Now.ToString("yyyyMMdd_hhmmss", CultureInfo.InvariantCulture));

                    this.DirectoryWrapper.CreateDirectory(tempFolderPath);
                    this.CopyInstallationLogs(tempFolderPath);
                    this.myLogFileDirectory = tempFolderPath;
                }

                // The archive is created in the TEMP folder of the current user.
                fileNameLibraryTemp = this.PathWrapper.Combine(Environment.GetEnvironmentVariable("tmp"), this.Context.PlannedAction + "_" + DateTime.Now.ToString("yyyyMMdd_hhmmss", CultureInfo.InvariantCulture) + ".zip");

                this.DirectoryWrapper.CreateFromDirectory(this.myLogFileDirectory, fileNameLibraryTemp);
                await this.Context.DistributionServicePlugin.UploadFileAsync(fileNameLibraryTemp, textToDisplayDuringUpload);
            }
            catch (Exception ex)
            {
                // Every failure, including a failed copy, zip or upload, is only logged, so the
                // caller never sees it.
                this.Context.Bootstrapper.Log(LogLevel.Error, $"Log file upload failed: {ex}");
            }
        }
    }
}
