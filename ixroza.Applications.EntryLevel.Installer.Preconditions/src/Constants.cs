/*
 * String outcome codes for a check: cancel, retry or success.
 */
namespace ixroza.Applications.EntryLevel.Installer.Preconditions
{
    internal static class Constants
    {
        internal const string CANCEL = "cancel";

        internal const string RETRY = "retry";

        internal const string SUCCESS = "success";
    }
}
