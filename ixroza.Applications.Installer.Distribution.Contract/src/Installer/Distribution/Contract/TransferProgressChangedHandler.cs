/*
 * Progress callback for a transfer that reports total and transferred bytes, resume count and
 * estimated time left.
 */
using System;

namespace ixroza.Applications.Installer.Distribution.Contract
{
    public delegate void TransferProgressChangedHandler(long bytesToTransfer, long bytesTransferred,
        int resumeCount, TimeSpan remainingTime);
}
