/*
 * Eight Register methods each add delegates for one precondition kind. ExecutePreConditionDelegate
 * runs the registered check for a given kind and returns its flag.
 */
namespace ixroza.Applications.Installer.Extensibility
{
    public interface IPreconditionService
    {
        void RegisterWelcomePrecondtionDelegate(PreconditionDelegate welcomePreconditionDelegate);

        void RegisterWelcomePreconditionSkipOsVersionCheckDelegate(PreconditionDelegate WelcomePreconditionSkipOsVersionCheck);

        void RegisterInstallPrecondtionDelegate(PreconditionDelegate installPreconditionDelegate);

        void RegisterUninstallPrecondtionDelegate(PreconditionDelegate uninstallPreconditionDelegate);

        void RegisterUpdatePrecondtionDelegate(PreconditionDelegate updatePreconditionDelegate);

        void RegisterModifyPrecondtionDelegate(PreconditionDelegate modifyPreconditionDelegate);

        void RegisterApplyPrecondtionDelegate(PreconditionDelegate applyPreconditionDelegate);

        void RegisterApplyBeginPrecondtionDelegate(PreconditionDelegate applyBeginPreconditionDelegate);

        /// <summary>
        /// Takes the kind to run and returns the resulting flag; the implementation in
        /// PreconditionService returns CONTINUE when nothing is registered for that kind.
        /// </summary>
        PreConditionBasedInstallationFlag ExecutePreConditionDelegate(ExecutablePreconditions executablePreconditions);
    }
}
