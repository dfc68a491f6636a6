/*
 * Copies the installer log elsewhere, reports success, and uploads it asynchronously.
 */
using System.Threading.Tasks;

namespace ixroza.Applications.Installer.ViewModels
{
    interface IBurnEngineLog
    {
        bool CopyLogFileToSafeLocation();
        Task UploadLogToServer();
    }
}
