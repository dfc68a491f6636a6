/*
 * Holds fixed message strings, one for an invalid View&GO Id and one for a thrown exception.
 */
namespace ixroza.Applications.EntryLevel.Installer.Contracts.DistributionService
{
    public static class ExitCodeMessage
    {
        public const string ViewNGoIdNotValid = "View&GO Id is not valid";

        public const string exceptionMessage = "Exception thrown";
    }
}
