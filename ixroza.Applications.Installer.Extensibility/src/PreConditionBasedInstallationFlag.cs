/*
 * Result of a precondition check; ABORT is 0, so a default-initialized value is ABORT.
 */
namespace ixroza.Applications.Installer.Extensibility
{
    using System;

    [Serializable]
    public enum PreConditionBasedInstallationFlag
    {
        ABORT,
        CONTINUE,
        CANCEL
    }
}
