/*
 * Answers the bootstrapper's cache callbacks: it tracks download progress and fetches payloads
 * that have no local or HTTP source through the distribution service plugin.
 * BootstrapperCacheBeginEvent resets the start time and the temp-file list.
 * BootstrapperResolveSourceEvent then either lets the engine copy or download the payload, or
 * downloads it into a temp file itself, retrying while the user picks retry in a network error
 * dialog. Progress from the engine and from the plugin both feed DownloadedBytes and
 * TotalDownloadedbytes, which SetProgressInfo turns into a percentage, a size text and a
 * remaining-time estimate. List changes and dialogs run on the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ixroza.Applications.Installer.Extensibility;
using ixroza.Applications.Installer.MessageBoxHandling;
using ixroza.Applications.Installer.MessageBoxHandling.ViewModels;
using ixroza.Applications.Installer.Utils;
using Resources = ixroza.Applications.Installer.Properties.Resources;

namespace ixroza.Applications.Installer.ViewModels.Event
{
    using Distribution.Contract;

    internal sealed class CacheEvent : BaseEvent
    {
        #region Attributes

        /// <summary>
        /// Temp files created for plugin downloads in the current cache pass; cleared at each cache
        /// begin and only changed through the UI dispatcher.
        /// </summary>
        internal List<string> myTempFiles;
        private string myPackageName;
        /// <summary>
        /// Once set by BootstrapperResolveSourceEvent, engine progress callbacks are ignored and
        /// UpdateProgress drives the progress display instead.
        /// </summary>
        internal bool myIsPackageDownloadFromCloud;

        #endregion Attributes

        #region Constructor

        public CacheEvent(IApplicationContext context, IWixInformation wixInformation) : base(context)
        {
            myTempFiles = new List<string>();
            // The resume type is read once here; BootstrapperResolveSourceEvent uses it to choose
            // which bundle folder to strip from a local source path.
            this.ResumeType = context.Bootstrapper.Command.Resume;
            this.WixInformation = wixInformation;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the time when the download is started.
        /// </summary>
        /// <value>
        /// The download started.
        /// </value>
        internal DateTime DownloadStarted { get; set; }

        /// <summary>
        /// Gets or sets the Downloaded Bytes of the current package
        /// </summary>
        /// <value>
        /// The downloaded bytes.
        /// </value>
        internal long DownloadedBytes
        {
            // Holds the last cumulative byte count reported for the payload being acquired, so
            // each new report can be turned into a delta.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Downloaded Bytes.
        /// </summary>
        /// <value>
        /// The total downloaded bytes.
        /// </value>
        internal long TotalDownloadedbytes
        {
            // Running sum of deltas across all payloads; this class only adds to it, and
            // SetProgressInfo compares it with the total package size.
            get;
            set;
        }

        internal ResumeType ResumeType { get; set; }

        internal IWixInformation WixInformation { get; set; }

        private ICustomMessageInfo myMessageInfo { get; set; }

        internal ICustomMessageInfo MessageInfo
        {
            get
            {
                // Built on first read and then cached, so every no-internet dialog reuses the same
                // texts and button captions unless the setter replaces them.
                return myMessageInfo ?? (myMessageInfo = new CustomMessageInfo
                {
                    Title = Resources.MessageBox_Title_NoInternetConnection,
                    MessageFirstLine = Resources.MessageBox_Content_NoInternetConnectionFirstLine,
                    MessageSecondLine = Resources.MessageBox_Content_NoInternetConnectionSecondLine,
                    MessageThirdLine = Resources.MessageBox_Content_NoInternetConnectionThirdLine,
                    FirstButtonCaption = Resources.ButtonCaption_Retry,
                    SecondButtonCaption = Resources.ButtonCaption_Cancel,
                    Severity = "error",
                    UserForumUrlName = Resources.MessageBox_Content_NoInternetConnectionUserForumURLName,
                    RestApiRootUrl = "https://sw-distribution.example",
                    DownloadRootUrl = "https://sw-packages.example/installercontainer/PrivacyPolicy.pdf",
                    UserForumUrl = "https://forum.example/",
                });
            }
            set => myMessageInfo = value;
        }

        /// <summary>
        /// Gets or sets the file wrapper.
        /// </summary>
        /// <value>
        /// The file wrapper.
        /// </value>
        internal IFile FileWrapper
        {
            // Created lazily; BootstrapperResolveSourceEvent uses it only to check whether a local
            // source file exists, and the setter lets another IFile be supplied.
            get => myFile ?? (myFile = new FileWrapper());
            set => myFile = value;
        }

        private IFile myFile;

        /// <summary>
        /// Gets or sets the message box provider.
        /// </summary>
        /// <value>
        /// The message box provider.
        /// </value>
        internal IMessageBoxProvider MessageBoxProvider
        {
            // Created lazily on first use; both network error dialogs go through this provider.
            get => myMessageBoxProvider ?? (myMessageBoxProvider = new MessageBoxProvider());
            set => myMessageBoxProvider = value;
        }

        private IMessageBoxProvider myMessageBoxProvider;

        #endregion Properties

        /// <summary>
        /// Occurs when a package is about to be downloaded, and it is a good
        /// time to show our cache UI.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The event arguments containing package or container id to be downloaded and the cancel state.
        /// </param>
        internal void BootstrapperCacheBeginEvent(object sender, CacheBeginEventArgs e)
        {
            Context.Bootstrapper.Log(LogLevel.Verbose, "handling cache begin event");

            // SetProgressInfo divides the running byte total by the time elapsed since this moment
            // to estimate the transfer rate.
            DownloadStarted = DateTime.Now;

            // The list is cleared on the UI dispatcher, the same thread that adds to it in
            // BootstrapperResolveSourceEvent.
            Context.UIDispatcher.Invoke(new Action(() =>
            {
                this.myTempFiles.Clear();
            }));

            Context.Bootstrapper.Log(LogLevel.Verbose, "Cache begin event handled");
        }

        /// <summary>
        /// Occurs when the cache is complete.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="cacheCompleteEventArgs">The <see cref="CacheCompleteEventArgs"/> instance containing the event data.</param>
        internal void BootstrapperCacheCompleteEvent(object sender, CacheCompleteEventArgs cacheCompleteEventArgs)
        {
            Context.Bootstrapper.Log(LogLevel.Verbose, "handling cache complete event");

            // A negative status is a failed HRESULT; in that case the progress message is left as
            // it was.
            if (cacheCompleteEventArgs.Status >= 0)
            {
                if (Context.PlannedAction == LaunchAction.UpdateReplace)
                {
                    Context.ProgressInfoMessage = Resources.ProgressPage_Details_StartNewInstallerMessage;

                    Context.Bootstrapper.Log(LogLevel.Verbose, "Launch is action update replace. Application is going to be hidden as downloaded installer is going to start.");

                    // With an update-replace launch the cached bundle is started next, so this
                    // installer's window is hidden.
                    Context.IsInstallerUIVisible = false;
                }
                else
                {
                    Context.ProgressInfoMessage = Resources.ProgressPage_Details_DownloadCompleted;
                }
            }
            Context.Bootstrapper.Log(LogLevel.Verbose, "cache begin event handled");
        }

        /// <summary>
        /// Occurs when the progress of caching a package changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="cacheAcquireProgressEventArgs">The <see cref="CacheAcquireProgressEventArgs"/> instance containing the Downloaded bytes.</param>
        internal void BootstrapperCacheProgressEvent(object sender, CacheAcquireProgressEventArgs cacheAcquireProgressEventArgs)
        {
            // Engine progress only counts while the plugin is not downloading; otherwise the same
            // bytes would be added twice.
            if (!myIsPackageDownloadFromCloud)
            {
                // A report of zero means a new payload has started, so the previous payload's
                // cumulative count must not be subtracted.
                if (cacheAcquireProgressEventArgs.Progress == 0)
                {
                    DownloadedBytes = 0;
                }

                // The engine reports cumulative bytes per payload; reports of 1000 then 2500 add a
                // delta of 1500 to the total.
                long downloadedBytes = cacheAcquireProgressEventArgs.Progress - DownloadedBytes;
                DownloadedBytes = cacheAcquireProgressEventArgs.Progress;

                TotalDownloadedbytes += downloadedBytes;
                Context.IsProgressDisclaimerVisible = true;

                SetProgressInfo();
            }
        }

        /// <summary>
        /// Sets the progress information.
        /// </summary>
        private void SetProgressInfo()
        {
            // Elapsed time since the latest cache begin, used as the divisor of the rate.
            TimeSpan timeSpan = DateTime.Now - DownloadStarted;

            if (TotalDownloadedbytes > 0)
            {
                // Remaining seconds are the bytes still to fetch divided by bytes per second so
                // far; with 10,000,000 total, 2,000,000 done in 10 s, the rate is 200,000 B/s and
                // 40 s remain.
                TimeSpan timeSpanRemaining = TimeSpan.FromSeconds((Convert.ToInt64(Context.PackagesTotalDownloadSize) - TotalDownloadedbytes) / (TotalDownloadedbytes / timeSpan.TotalSeconds));
                // Integer percentage halved: 2,000,000 of 10,000,000 gives 20, then 10, so a
                // complete download reaches 50.
                Context.ProgressCount = (int)((TotalDownloadedbytes * 100) / Convert.ToInt64(Context.PackagesTotalDownloadSize)) / 2;
                Context.ProgressInfoMessage = $"{ApplicationViewModel.GetStorageSizeAsString(Convert.ToUInt64(TotalDownloadedbytes))} {Resources.OF} " +
                                              $"{ApplicationViewModel.GetStorageSizeAsString(Context.PackagesTotalDownloadSize)} {Resources.Downloaded} \n{GetFormatedTime(timeSpanRemaining)}";
            }
        }

        /// <summary>
        /// Gets the formated time.
        /// </summary>
        /// <param name="timeSpan">The time span.</param>
        /// <returns></returns>
        private object GetFormatedTime(TimeSpan timeSpan)
        {
            // Picks the widest non-zero unit: 1 h 5 min 3 s prints all three parts, 0 h 2 min 7 s
            // prints minutes and seconds, 40 s prints seconds only.
            if (timeSpan.Hours != 0)
            {
                return $"{timeSpan.Hours} {Resources.TimeSpanFormatHours} {timeSpan.Minutes} {Resources.TimeSpanFormatMinutes} {timeSpan.Seconds} {Resources.TimeSpanFormatSeconds} {Resources.Remaining}";
            }

            if (timeSpan.Minutes != 0)
            {
                return $"{timeSpan.Minutes} {Resources.TimeSpanFormatMinutes} {timeSpan.Seconds} {Resources.TimeSpanFormatSeconds} {Resources.Remaining} ";
            }

            return $"{timeSpan.Seconds} {Resources.TimeSpanFormatSeconds} {Resources.Remaining} ";
        }

        /// <summary>
        /// Occurs when the bootstrapper needs to know the source for a payload or container.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="resolveSourceEventArgs">The <see cref="ResolveSourceEventArgs"/> instance containing the event data.</param>
        internal void BootstrapperResolveSourceEvent(object sender, ResolveSourceEventArgs resolveSourceEventArgs)
        {
                Context.Bootstrapper.Log(LogLevel.Verbose, "ResolveSource " + resolveSourceEventArgs.PackageOrContainerId + ": " + resolveSourceEventArgs.DownloadSource);

                // A local file that already exists wins; Continue lets the engine copy it from
                // there.
                if (!string.IsNullOrWhiteSpace(resolveSourceEventArgs.LocalSource) && FileWrapper.Exists(resolveSourceEventArgs.LocalSource))
                {
                    resolveSourceEventArgs.Result = Result.Continue;
                    Context.Bootstrapper.Log(LogLevel.Verbose, "Copying packages from local source");
                }
                else if (resolveSourceEventArgs.DownloadSource != null &&
                  resolveSourceEventArgs.DownloadSource.ToUpper().StartsWith("HTTP", StringComparison.OrdinalIgnoreCase))
                {
                        // Sources whose text begins with http in any case, https included, are
                        // handed to the engine's own downloader.
                        resolveSourceEventArgs.Result = Result.Download;
                        Context.Bootstrapper.Log(LogLevel.Verbose, $"Downloading packages from download source : {resolveSourceEventArgs.DownloadSource}");
                }
                else // Download missing payloads from BE.
                {
                    // A non-empty, non-HTTP download source is passed to the plugin unchanged as
                    // the relative payload path.
                    string downloadedPackage = resolveSourceEventArgs.DownloadSource;

                    if (string.IsNullOrWhiteSpace(downloadedPackage))
                    {
                        //// The 'resolveSourceEventArgs.LocalSource' contains the destination folder path for the downloaded package from the BE.
                        // To get the relative path, we need to remove the wix source folder portion from it.
                        Context.Bootstrapper.Log(LogLevel.Verbose, "Local source :" + resolveSourceEventArgs.LocalSource);
                        string sourceFolderPath;
                        // After a reboot or an interrupted run the relative path is taken against
                        // the original source folder.
                        if (ResumeType == ResumeType.Reboot || ResumeType == ResumeType.Interrupted)
                        {
                            string originalSourceFolder = WixInformation.GetVariableValue("WixBundleOriginalSourceFolder");
                            Context.Bootstrapper.Log(LogLevel.Verbose, "WixBundleOriginalSourceFolder  :" + WixInformation.GetVariableValue("WixBundleOriginalSourceFolder"));
                            downloadedPackage = resolveSourceEventArgs.LocalSource.Substring(originalSourceFolder.Length);
                        }
                        else
                        {
                            sourceFolderPath = WixInformation.GetVariableValue("WixBundleSourceProcessFolder");
                            // If the local source does not contain the process folder, the
                            // original source folder is used instead; the substring below assumes
                            // the local source begins with the chosen folder.
                            if (!resolveSourceEventArgs.LocalSource.Contains(sourceFolderPath))
                            {
                                sourceFolderPath = WixInformation.GetVariableValue("WixBundleOriginalSourceFolder");
                            }
                            Context.Bootstrapper.Log(LogLevel.Verbose, "WixBundleSourceProcessFolder :" + sourceFolderPath);
                            // For a local source C:\Src\packages\a.msi and folder C:\Src this
                            // leaves \packages\a.msi, which the next step turns into
                            // /packages/a.msi.
                            downloadedPackage = resolveSourceEventArgs.LocalSource.Substring(sourceFolderPath.Length);
                        }
                        downloadedPackage = downloadedPackage.Replace("\\", "/");
                    }

                    // This creates an empty temp file that the payload is written into.
                    string tempFileName = Path.GetTempFileName();

                    // The temp file is recorded on the UI dispatcher, matching the clear in
                    // BootstrapperCacheBeginEvent.
                    Context.UIDispatcher.Invoke(new Action(() =>
                    {
                        this.myTempFiles.Add(tempFileName);
                    }));

                    Context.Bootstrapper.Log(LogLevel.Verbose, $"Downloading Payload {resolveSourceEventArgs.PayloadId} for {resolveSourceEventArgs.PackageOrContainerId} for version {Context.CurrentInstallerVersion} from {downloadedPackage} to temp file {tempFileName}");

                    // UpdateProgress subtracts DownloadedBytes from each cumulative report, so it
                    // must start at zero for this new file.
                    DownloadedBytes = 0;

                    myIsPackageDownloadFromCloud = true;

                    DownloadStatus downloadStatus;
                    // Each retry calls the plugin again with the same temp file and relative path;
                    // the loop ends on success, failure or cancel.
                    do
                    {
                        downloadStatus = StartPackageDownload(tempFileName, downloadedPackage);
                    } while (downloadStatus == DownloadStatus.RETRY);

                    if (downloadStatus == DownloadStatus.SUCCESS)
                    {
                        // The downloaded temp file becomes the payload's local source, and Retry
                        // makes the engine resolve it again, this time through the local-source
                        // branch.
                        Context.Bootstrapper.SetLocalSource(resolveSourceEventArgs.PackageOrContainerId, resolveSourceEventArgs.PayloadId, tempFileName);
                        resolveSourceEventArgs.Result = Result.Retry;
                    }
                    else
                    {
                        // Both failure and user cancel end as Error for this payload.
                        resolveSourceEventArgs.Result = Result.Error;
                    }
                }

                Context.Bootstrapper.Log(LogLevel.Verbose, $"  returning Result: {resolveSourceEventArgs.Result}");
        }

        private DownloadStatus StartPackageDownload(string tempFileName, string relativeLocalSource)
        {
            try
            {
                    // Blocking on the task makes plugin exceptions arrive wrapped in an
                    // AggregateException, which is why only that type is caught.
                    Context.DistributionServicePlugin.DownloadInstallationPayloadAsync(
                        tempFileName,
                        Context.CurrentInstallerVersion,
                        relativeLocalSource,
                        UpdateProgress,
                        HandleDownloadExceptions).Wait();                
            }
            catch (AggregateException e)
            {
                // HttpRequestException, or a WebException or IOException caused by a
                // SocketException, counts as no connection; any other WebException or IOException
                // counts as a slow connection.
                if (e.InnerException is HttpRequestException || (e.InnerException is WebException && e.InnerException?.InnerException is SocketException) ||
                    (e.InnerException is IOException && e.InnerException?.InnerException is SocketException))
                {
                    // Connection error. No internet.
                    if (ShowNoInternetMessage())
                    {
                        // RETRY makes the loop in BootstrapperResolveSourceEvent start the
                        // download again.
                        return DownloadStatus.RETRY;
                    }
                }
                else if (e.InnerException is WebException || e.InnerException is IOException)
                {
                    // Connection timeout. Slow internet.
                    if (ShowSlowInternetMessage())
                    {
                        return DownloadStatus.RETRY;
                    }
                }
                else
                {
                    // Errors that are not network related are logged and shown in the progress
                    // text, with no retry offered.
                    Context.Bootstrapper.Log(LogLevel.Error, $"  Error during download: {e}");
                    //// All other Exception
                    Context.UIDispatcher.Invoke(new Action(() =>
                    {
                        Context.ProgressInfoMessage = Resources.ProgressPage_Details_DownloadError;
                    }));

                    return DownloadStatus.FAIL;
                }

                // Reached when the user declines the retry in either dialog.
                return DownloadStatus.CANCEL;
            }

            return DownloadStatus.SUCCESS;
        }

        /// <summary>
        /// Plugin callback; bytesTransferred is cumulative for the current file, so the delta since
        /// the last report is added to the running total.
        /// </summary>
        private void UpdateProgress(long bytesToTransfer, long bytesTransferred, int resumeCount, TimeSpan timeSpan)
        {
            long downloadedBytes = bytesTransferred - DownloadedBytes;
            DownloadedBytes = bytesTransferred;

            TotalDownloadedbytes += downloadedBytes;

            SetProgressInfo();
        }

        /// <summary>
        /// Handles the download exceptions.
        /// </summary>
        /// <param name="exception">The exception raised during downloading package/payload.</param>
        /// <returns>
        /// Returns RETRY when user opts for retry. Returns CANCEL in all other cases.
        /// </returns>
        internal DownloadExceptionHandlingFlag HandleDownloadExceptions(Exception exception)
        {
            // Passed to the plugin as its error callback; unlike StartPackageDownload, an
            // IOException here always gets the slow-connection dialog, whatever its inner
            // exception.
            if (exception is HttpRequestException || (exception is WebException && exception.InnerException is SocketException))
            {
                // Connection error. No internet.
                if (ShowNoInternetMessage())
                {
                    return DownloadExceptionHandlingFlag.RETRY;
                }
            }
            else if (exception is WebException || exception is IOException)
            {
                // Connection timeout. Slow internet.
                if (ShowSlowInternetMessage())
                {
                    return DownloadExceptionHandlingFlag.RETRY;
                }
            }
            else
            {
                // For other exceptions like opening of local stream and writing to it.
                return DownloadExceptionHandlingFlag.CANCEL;
            }

            // Reached only when a dialog was shown and the user did not choose retry.
            return DownloadExceptionHandlingFlag.CANCEL;
        }

        /// <summary>
        ///  Displays slow internet message to users via messageBox.
        /// </summary>
        /// <returns>user response</returns>
        private bool ShowSlowInternetMessage()
        {
            bool userResponse = false;
            // The dialog runs synchronously on the UI dispatcher; its boolean is returned as is,
            // and callers treat true as a request to retry.
            Context.UIDispatcher.Invoke(new Action(() =>
            {
                const string type = "error";

                userResponse = MessageBoxProvider.ShowChoice(Resources.MessageBox_Title_SlowNetworkConnection, Resources.MessageBox_Content_SlowNetworkConnection,
                 Resources.ButtonCaption_Retry, Resources.ButtonCaption_Cancel, type);
            }));
            return userResponse;
        }

        /// <summary>
        /// Displays no internet message to users via messageBox.
        /// </summary>
        /// <returns>user response</returns>
        private bool ShowNoInternetMessage()
        {
            bool userResponse = false;
            Context.UIDispatcher.Invoke(new Action(() =>
            {
                // Shows the cached MessageInfo texts; callers treat true as a request to retry.
                userResponse = MessageBoxProvider.ShowMessageWithHyperlink(MessageInfo);
            }));
            return userResponse;
        }
    }
}
