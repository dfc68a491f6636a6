/*
 * Names the four outcomes a download attempt can report: retry, success, failure or cancellation.
 */
namespace ixroza.Applications.Installer.ViewModels.Event
{
    enum DownloadStatus
    {
        RETRY,
        SUCCESS,
        FAIL,
        CANCEL
    }
}
