/*
 * Keeps precondition delegates in eight lists, one per ExecutablePreconditions value, and answers
 * a query by running the first delegate registered for the requested kind. Each Register method
 * appends to its own kind's list unless an equal delegate is already there, so a list holds
 * distinct entries in registration order. ExecutePreConditionDelegate only reads these lists. It
 * returns CONTINUE when the requested list is empty or when the value matches no case.
 */
namespace ixroza.Applications.Installer.Extensibility
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Internal and sealed, so code outside the assembly gets an instance only as
    /// IPreconditionService from PreconditionServiceFactory.
    /// </summary>
    internal sealed class PreconditionService : IPreconditionService
    {
        /// <summary>
        /// Each list starts with capacity 0 and grows on the first Add. The fields are readonly, so
        /// the list objects last for the life of the instance while the Register methods change
        /// their contents.
        /// </summary>
        private readonly List<PreconditionDelegate> myWelcomePreconditionDelegate = new List<PreconditionDelegate>(0);
        private readonly List<PreconditionDelegate> myWelcomePreconditionSkipOsVersionCheckDelegate = new List<PreconditionDelegate>(0);
        private readonly List<PreconditionDelegate> myInstallPreconditionDelegate = new List<PreconditionDelegate>(0);
        private readonly List<PreconditionDelegate> myUninstallPreconditionDelegate = new List<PreconditionDelegate>(0);
        private readonly List<PreconditionDelegate> myUpdatePreconditionDelegate = new List<PreconditionDelegate>(0);
        private readonly List<PreconditionDelegate> myModifyPreconditionDelegate = new List<PreconditionDelegate>(0);
        private readonly List<PreconditionDelegate> myApplyPreconditionDelegate = new List<PreconditionDelegate>(0);
        private readonly List<PreconditionDelegate> myApplyBeginPreconditionDelegate = new List<PreconditionDelegate>(0);

        /// <summary>
        /// Switches on the kind and takes that kind's list. If the list has entries, it invokes the
        /// delegate at index 0 and returns its flag; if the list is empty, it returns CONTINUE.
        /// Delegates at index 1 or later are not invoked, so the earliest registration alone
        /// decides the result. For example, if A and then B are registered for INSTALLPRECONDITION,
        /// a call with INSTALLPRECONDITION runs only A, and if A returns CANCEL, CANCEL is
        /// returned. An exception thrown by the invoked delegate propagates to the caller.
        /// </summary>
        public PreConditionBasedInstallationFlag ExecutePreConditionDelegate(
            ExecutablePreconditions executablePreconditions)
        {
            switch (executablePreconditions)
            {
                case ExecutablePreconditions.WELCOMEPRECONDITION:
                    if (this.myWelcomePreconditionDelegate.Count > 0)
                    {
                        // The delegate runs synchronously on the calling thread, and its flag is
                        // returned unchanged.
                        return this.myWelcomePreconditionDelegate[0]();
                    }
                    else
                    {
                        return PreConditionBasedInstallationFlag.CONTINUE;
                    }

                case ExecutablePreconditions.WelcomePreconditionSkipOsVersionCheck:
                    if (this.myWelcomePreconditionSkipOsVersionCheckDelegate.Count > 0)
                    {
                        return this.myWelcomePreconditionSkipOsVersionCheckDelegate[0]();
                    }
                    else
                    {
                        return PreConditionBasedInstallationFlag.CONTINUE;
                    }

                case ExecutablePreconditions.INSTALLPRECONDITION:
                    if (this.myInstallPreconditionDelegate.Count > 0)
                    {
                        return this.myInstallPreconditionDelegate[0]();
                    }
                    else
                    {
                        return PreConditionBasedInstallationFlag.CONTINUE;
                    }

                case ExecutablePreconditions.UNINSTALLPRECONDITION:
                    if (this.myUninstallPreconditionDelegate.Count > 0)
                    {
                        return this.myUninstallPreconditionDelegate[0]();
                    }
                    else
                    {
                        return PreConditionBasedInstallationFlag.CONTINUE;
                    }

                // MODIFY is tested before UPDATE here, unlike the enum order; the switch matches
                // by value, so this order has no effect.
                case ExecutablePreconditions.MODIFYPRECONDITION:
                    if (this.myModifyPreconditionDelegate.Count > 0)
                    {
                        return this.myModifyPreconditionDelegate[0]();
                    }
                    else
                    {
                        return PreConditionBasedInstallationFlag.CONTINUE;
                    }

                case ExecutablePreconditions.UPDATEPRECONDITION:
                    if (this.myUpdatePreconditionDelegate.Count > 0)
                    {
                        return this.myUpdatePreconditionDelegate[0]();
                    }
                    else
                    {
                        return PreConditionBasedInstallationFlag.CONTINUE;
                    }

                case ExecutablePreconditions.APPLYPRECONDITION:
                    if (this.myApplyPreconditionDelegate.Count > 0)
                    {
                        return this.myApplyPreconditionDelegate[0]();
                    }
                    else
                    {
                        return PreConditionBasedInstallationFlag.CONTINUE;
                    }

                case ExecutablePreconditions.APPLYBEGINPRECONDITION:
                    if (this.myApplyBeginPreconditionDelegate.Count > 0)
                    {
                        return this.myApplyBeginPreconditionDelegate[0]();
                    }
                    else
                    {
                        return PreConditionBasedInstallationFlag.CONTINUE;
                    }

                // Reached only by values outside the eight declared members, such as
                // (ExecutablePreconditions)99 produced by a cast. These also yield CONTINUE.
                default:
                    return PreConditionBasedInstallationFlag.CONTINUE;
            }
        }

        /// <summary>
        /// Adds the delegate only if List.Contains finds no equal one. Delegate equality compares
        /// the target and the method, so registering the same method on the same object twice
        /// leaves a single entry. A different delegate is appended after the first and is not the
        /// one ExecutePreConditionDelegate runs.
        /// </summary>
        public void RegisterApplyBeginPrecondtionDelegate(PreconditionDelegate applyBeginPreconditionDelegate)
        {
            if (!this.myApplyBeginPreconditionDelegate.Contains(applyBeginPreconditionDelegate))
            {
                this.myApplyBeginPreconditionDelegate.Add(applyBeginPreconditionDelegate);
            }
        }

        /// <summary>
        /// Uses the same add-if-absent rule as the other Register methods, applied to the
        /// APPLYPRECONDITION list.
        /// </summary>
        public void RegisterApplyPrecondtionDelegate(PreconditionDelegate applyPreconditionDelegate)
        {
            if (!this.myApplyPreconditionDelegate.Contains(applyPreconditionDelegate))
            {
                this.myApplyPreconditionDelegate.Add(applyPreconditionDelegate);
            }
        }

        public void RegisterInstallPrecondtionDelegate(PreconditionDelegate installPreconditionDelegate)
        {
            if (!this.myInstallPreconditionDelegate.Contains(installPreconditionDelegate))
            {
                this.myInstallPreconditionDelegate.Add(installPreconditionDelegate);
            }
        }

        public void RegisterModifyPrecondtionDelegate(PreconditionDelegate modifyPreconditionDelegate)
        {
            if (!this.myModifyPreconditionDelegate.Contains(modifyPreconditionDelegate))
            {
                this.myModifyPreconditionDelegate.Add(modifyPreconditionDelegate);
            }
        }

        public void RegisterUninstallPrecondtionDelegate(PreconditionDelegate uninstallPreconditionDelegate)
        {
            if (!this.myUninstallPreconditionDelegate.Contains(uninstallPreconditionDelegate))
            {
                this.myUninstallPreconditionDelegate.Add(uninstallPreconditionDelegate);
            }
        }

        public void RegisterUpdatePrecondtionDelegate(PreconditionDelegate updatePreconditionDelegate)
        {
            if (!this.myUpdatePreconditionDelegate.Contains(updatePreconditionDelegate))
            {
                this.myUpdatePreconditionDelegate.Add(updatePreconditionDelegate);
            }
        }

        /// <summary>
        /// Fills the list read for WELCOMEPRECONDITION. The skip-OS-version-check kind uses a
        /// separate list, so registering here does not affect it.
        /// </summary>
        public void RegisterWelcomePrecondtionDelegate(PreconditionDelegate welcomePreconditionDelegate)
        {
            if (!this.myWelcomePreconditionDelegate.Contains(welcomePreconditionDelegate))
            {
                this.myWelcomePreconditionDelegate.Add(welcomePreconditionDelegate);
            }
        }

        /// <summary>
        /// Feeds the WelcomePreconditionSkipOsVersionCheck case; duplicates are skipped as in the
        /// other Register methods.
        /// </summary>
        public void RegisterWelcomePreconditionSkipOsVersionCheckDelegate(
            PreconditionDelegate WelcomePreconditionSkipOsVersionCheckDelegate)
        {
            if (!this.myWelcomePreconditionSkipOsVersionCheckDelegate.Contains(
                    WelcomePreconditionSkipOsVersionCheckDelegate))
            {
                this.myWelcomePreconditionSkipOsVersionCheckDelegate.Add(WelcomePreconditionSkipOsVersionCheckDelegate);
            }
        }
    }
}
