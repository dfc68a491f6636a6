/*
 * Choices an ExceptionHandler returns after a download fails, telling the caller to either retry
 * or cancel.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ixroza.Applications.Installer.Distribution.Contract
{
    [SuppressMessage ("Microsoft.Design", "CA1028:EnumStorageShouldBeInt32")]
    [Serializable]
    public enum DownloadExceptionHandlingFlag
    {
        RETRY,
        CANCEL
    }
}
