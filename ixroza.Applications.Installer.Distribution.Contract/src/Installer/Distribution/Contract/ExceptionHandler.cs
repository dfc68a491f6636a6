/*
 * Callback that receives a download exception and answers RETRY or CANCEL.
 */
using System;

namespace ixroza.Applications.Installer.Distribution.Contract
{
    public delegate DownloadExceptionHandlingFlag ExceptionHandler(Exception exception);
}
