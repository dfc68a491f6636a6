/*
 * Names the eight points at which registered precondition delegates can be run; the values number
 * 0 through 7 in declared order.
 */
namespace ixroza.Applications.Installer.Extensibility
{
    using System;

    [Serializable]
    public enum ExecutablePreconditions
    {
        WELCOMEPRECONDITION,
        WelcomePreconditionSkipOsVersionCheck,
        INSTALLPRECONDITION,
        UNINSTALLPRECONDITION,
        UPDATEPRECONDITION,
        MODIFYPRECONDITION,
        APPLYPRECONDITION,
        APPLYBEGINPRECONDITION
    }
}
