/*
 * Handles Burn's detect-package-complete callback by recording whether each known package is
 * installed. For the CT_Algo_Common package, it also decides the desired state from what was
 * detected for the CTPlugins and CTH_Plugins packages. The handler logs on the calling thread,
 * then makes every state change inside a synchronous UIDispatcher.Invoke, so shared PackageStates
 * entries and WiX variables are updated on the UI thread. The upgrade flags it reads are set by
 * DetectRelatedMsiPackageEvent. The desired states and the SelectedCTorCTHasOptionalPackage
 * variable it writes are consumed later by PlanPackageBeginEvent.
 */
namespace ixroza.Applications.Installer.ViewModels.Event
{
    using System;
    using System.Linq;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    internal sealed class DetectPackageCompleteEvent : BaseEvent
    {
        /// <summary>
        /// Set once a CTPlugins or CTH_Plugins detection reports Present, and never cleared on this
        /// instance. It therefore only affects CT_Algo_Common if one of those packages finished
        /// detection before it.
        /// </summary>
        private bool myIsCTorCTHPackagePresent;

        public DetectPackageCompleteEvent(IApplicationContext context)
            : base(context)
        {
        }

        internal void BootstrapperDetectPackageCompleteEvent(object sender, DetectPackageCompleteEventArgs detectPackageCompleteEventArgs)
        {
            Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("DetectPackageComplete. {0}: {1}", detectPackageCompleteEventArgs.PackageId, detectPackageCompleteEventArgs.State));
            Context.UIDispatcher.Invoke(new Action(() =>
            {
                // Packages with no entry in PackageStates are ignored entirely, with no flags or
                // variables changed.
                var packageInformation = Context.PackageStates.FirstOrDefault(p => p.PackageId == detectPackageCompleteEventArgs.PackageId);

                if (packageInformation != null)
                {
                    // Only PackageState.Present counts as installed; every other state, such as
                    // Absent or Cache, sets CurrentState to false.
                    packageInformation.CurrentState = detectPackageCompleteEventArgs.State == PackageState.Present;

                    // Installed optional packages are remembered by id in
                    // ChainOptionalPackageCurrentState unless skip-upgrade mode is on.
                    // PlanPackageBeginEvent iterates that collection to force matching packages to
                    // Present.
                    if (packageInformation.IsOptional && packageInformation.CurrentState && !Context.IsSkipUpgradeEnabled)
                    {
                        Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("current state of optional package :\"{0}\" is \"{1}\"", packageInformation.PackageId, packageInformation.CurrentState));
                        Context.ChainOptionalPackageCurrentState.Add(packageInformation.PackageId, packageInformation.CurrentState);
                    }

                    //// CT Algo depends on CT or CTH-Plugins, sometimes user wants to select CT or CTH_Plugin, for that have to update the current state with desired state of CT or CTH_Plugin. Later in plan begin auto selection of CT or CTH will be happened.
                    //sometimes user no mean to change the main package (i.e. CT or CTH_Plugin) but wants to update the CT_Algo_Common package, for that have to update the variable "CTorCTHAsOptionalPackage" to avoid fail install. Later in plan begin auto selection of CT or CTH will be happened.

                    if ((packageInformation.PackageId.Equals("ixroza.via.ViewNGo.CTPlugins", StringComparison.Ordinal) && detectPackageCompleteEventArgs.State == PackageState.Present)
                    || (packageInformation.PackageId.Equals("ixroza.via.ViewNGo.CTH_Plugins", StringComparison.Ordinal) && detectPackageCompleteEventArgs.State == PackageState.Present))
                    {
                        this.myIsCTorCTHPackagePresent = true;
                        Context.Bootstrapper.Log(LogLevel.Verbose, "CT or CTH package is already present");
                    }

                    // The desired state of CT_Algo_Common is derived here from the two plugin
                    // packages and from its own upgrade flags.
                    if (packageInformation.PackageId.Equals("ixroza.via.ViewNGo.CT_Algo_Common", StringComparison.Ordinal))
                    {
                        if (detectPackageCompleteEventArgs.State == PackageState.Absent)
                        {
                            var ctPackage = Context.PackageStates.FirstOrDefault(ps => ps.PackageId.Equals("ixroza.via.ViewNGo.CTPlugins", StringComparison.Ordinal));
                            var cthpackage = Context.PackageStates.FirstOrDefault(ps => ps.PackageId.Equals("ixroza.via.ViewNGo.CTH_Plugins", StringComparison.Ordinal));

                            Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("CT Minor Upgrade: {0} Major Upgrade {1}", ctPackage.MinorUpdateDetected, ctPackage.MajorUpgradeDetected));
                            Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("CTH Minor Upgrade: {0} Major Upgrade {1}", cthpackage.MinorUpdateDetected, cthpackage.MajorUpgradeDetected));
                            Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("CT Algo Common Minor Upgrade: {0} Major Upgrade {1}", packageInformation.MinorUpdateDetected, packageInformation.MajorUpgradeDetected));
                            Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("Desired State of CT Algo package is: {0}", packageInformation.DesiredState));

                            // Example: CTPlugins was detected Present before this call, so the
                            // field is true and the absent CT_Algo_Common is marked desired with
                            // the variable set to TRUE. With no plugin present and no upgrade
                            // flag, it is marked not desired. PlanPackageBeginEvent then requests
                            // Absent for it unless AllOptions is set.
                            if (cthpackage.MajorUpgradeDetected || cthpackage.MinorUpdateDetected || ctPackage.MajorUpgradeDetected || ctPackage.MinorUpdateDetected || this.myIsCTorCTHPackagePresent)
                            {
                                Context.WixInformation.SetVariableValue("SelectedCTorCTHasOptionalPackage", "TRUE");
                                packageInformation.DesiredState = true;
                                Context.Bootstrapper.Log(LogLevel.Verbose, "Setting SelectedCTorCTHasOptionalPackage value as True and Desired State as true");
                            }
                            else
                            {
                                packageInformation.DesiredState = false;
                                Context.Bootstrapper.Log(LogLevel.Verbose, "Setting Desired State of CT Algo package as false");
                            }
                        }

                        // This case is when only CT_Algo is selected and already installed.
                        else if (detectPackageCompleteEventArgs.State == PackageState.Present)
                        {
                            // An installed CT_Algo_Common only gets the variable set; its
                            // DesiredState is left as it was.
                            Context.WixInformation.SetVariableValue("SelectedCTorCTHasOptionalPackage", "TRUE");
                            Context.Bootstrapper.Log(LogLevel.Verbose, "Setting SelectedCTorCTHasOptionalPackage value as True, CT Algo Package is already installed");
                        }

                        // This runs after either branch, so an upgrade detected for CT_Algo_Common
                        // itself overrides the false DesiredState chosen above when no plugin
                        // package was found.
                        if (packageInformation.MinorUpdateDetected || packageInformation.MajorUpgradeDetected)
                        {
                            Context.WixInformation.SetVariableValue("SelectedCTorCTHasOptionalPackage", "TRUE");
                            packageInformation.DesiredState = true;
                            Context.Bootstrapper.Log(LogLevel.Verbose, "Setting SelectedCTorCTHasOptionalPackage value as True");
                        }
                    }
                }
            }));
        }
    }
}
