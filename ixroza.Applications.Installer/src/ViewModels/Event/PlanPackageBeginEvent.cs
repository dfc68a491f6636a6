/*
 * Adjusts each package's requested state while Burn plans it, and accumulates the planned count,
 * total download size and PlannedPackages list that PlanBeginEvent reset. For installs it applies
 * the user's selection, the AllOptions override and skip-upgrade entries gathered during
 * detection. Across reboots it also applies optional package choices saved in the current user's
 * 64-bit registry view. Registry access goes through an IRegistry, which the internal constructor
 * lets callers replace. Related bundles are counted as planned items as well.
 */
namespace ixroza.Applications.Installer.ViewModels.Event
{
    using System;
    using System.Linq;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using Microsoft.Win32;

    internal sealed class PlanPackageBeginEvent : BaseEvent
    {
        internal ResumeType CommandResumeType { get; set; }

        internal IRegistry RegistryWrapper { get; set; }

        /// <summary>
        /// The resume type is captured once here and decides whether optional choices are written
        /// to the registry or read back from it.
        /// </summary>
        internal PlanPackageBeginEvent(IApplicationContext context, IRegistry registry)
            : base(context)
        {
            this.CommandResumeType = context.Bootstrapper.Command.Resume;
            this.RegistryWrapper = registry;
        }

        public PlanPackageBeginEvent(IApplicationContext context)
            : this(context, new RegistryWrapper(context))
        {
        }

        internal void BootstrapperPlanPackageBeginEvent(object sender, PlanPackageBeginEventArgs planPackageBeginEventArgs)
        {
            // CT and CTH_Plugin is main package and depends on many optional packages. When user selects any optional package then have to plan that optional package along with CT/CTH_Plugin.
            // But in plan begin only CT_Algo_Common is available, for this case planned that package along with CT/CTH_Plugin.
            // In detect package complete CT/CTH package and CT_Algo package current state and desired state is already initialized for full install or update install.
            // This check is required to avoid memory reference error as we take all the available package instead of providing manual from code. (when we do install action only)
            var packageInformation = Context.PackageStates.FirstOrDefault(ps => ps.PackageId == planPackageBeginEventArgs.PackageId);

            // Packages without an entry keep the engine's default requested state and are not
            // counted.
            if (packageInformation == null)
            {
                return;
            }

            if (Context.PlannedAction == LaunchAction.Install)
            {
                // User deselected the package which is already selected via skipped export file or chained packages. (plugin window drag)
                if (!packageInformation.DesiredState && !Context.AllOptions)
                {
                    // This forces Absent even when the engine had planned the package Present.
                    planPackageBeginEventArgs.State = RequestState.Absent;
                }
                else if (!packageInformation.DesiredState && Context.AllOptions)
                {
                    // AllOptions overrides any deselection, including a false DesiredState set for
                    // CT_Algo_Common during detection. Selecting either plugin package also sets
                    // the WiX variable.
                    packageInformation.DesiredState = true;
                    if (packageInformation.PackageId.Equals("ixroza.via.ViewNGo.CTPlugins", StringComparison.Ordinal) || packageInformation.PackageId.Equals("ixroza.via.ViewNGo.CTH_Plugins", StringComparison.Ordinal))
                    {
                        Context.WixInformation.SetVariableValue("SelectedCTorCTHasOptionalPackage", "TRUE");
                    }
                }

                // Each entry marked true whose id matches forces Present and DesiredState true,
                // overriding any Absent requested above.
                if (Context.IsSkipUpgradeEnabled && Context.ChainOptionalPackageCurrentState != null)
                {
                    foreach (var package in Context.ChainOptionalPackageCurrentState)
                    {
                        if (package.Key == packageInformation.PackageId && package.Value)
                        {
                            // The Package (which is part of chained export file) is already installed, and installer runs with skipupgrade.
                            planPackageBeginEventArgs.State = RequestState.Present;
                            packageInformation.DesiredState = true;
                            Context.Bootstrapper.Log(LogLevel.Verbose, string.Format(string.Format("Package Plan with skip upgrade: Package:{0} requested state : {1}: pkg desired state: {2}", packageInformation.PackageId, planPackageBeginEventArgs.State, packageInformation.DesiredState), Array.Empty<object>()));
                        }
                    }
                }

                // On a normal launch, each optional package's DesiredState, after the overrides
                // above, is saved under the current user's key by package id.
                if (packageInformation.IsOptional && CommandResumeType != ResumeType.Reboot && CommandResumeType != ResumeType.Interrupted)
                {
                    this.RegistryWrapper.SetBoolValueToRegistry(RegistryHive.CurrentUser, RegistryView.Registry64, "Software\\Siemens Healthcare GmbH\\ixroza.ViewNGo\\optional packages", packageInformation.PackageId, packageInformation.DesiredState);
                }

                if (packageInformation.IsOptional)
                {
                    // After a reboot or interrupted resume, the saved choice is read back instead.
                    // Only a stored true changes the plan, so false or a missing value keeps
                    // whatever was decided above.
                    if (CommandResumeType == ResumeType.Reboot || CommandResumeType == ResumeType.Interrupted)
                    {
                        if (this.ReadFromRegistry(packageInformation.PackageId))
                        {
                            planPackageBeginEventArgs.State = RequestState.Present;
                            packageInformation.DesiredState = true;
                        }
                    }
                }

                // Fresh installs count toward both the download size and the package count.
                // Example: fresh packages of 10 and 20 plus an upgrade of 5 give a total size of
                // 35 and a count of 3.
                if (!packageInformation.CurrentState && packageInformation.DesiredState && !packageInformation.MajorUpgradeDetected && !packageInformation.MinorUpdateDetected)
                {
                    Context.PackagesTotalDownloadSize += packageInformation.DownloadSize;
                    Context.NumberOfPlannedPackage += 1;
                    Context.PlannedPackages.Add(packageInformation);
                    Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("Package download fresh installation details: Package Name: {0} and Package download Size: {1}", packageInformation.PackageName, packageInformation.DownloadSize));
                    Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("total download size is {0}", Context.PackagesTotalDownloadSize));
                    Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("total number of planned package during install is {0}", Context.NumberOfPlannedPackage));
                }

                // Upgrades are counted whatever DesiredState holds.
                if (packageInformation.MajorUpgradeDetected || packageInformation.MinorUpdateDetected)
                {
                    Context.PackagesTotalDownloadSize += packageInformation.DownloadSize;
                    Context.NumberOfPlannedPackage += 1;
                    Context.PlannedPackages.Add(packageInformation);
                    Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("Package download durinn update/upgrade details: Package Name: {0} and Package download Size: {1}", packageInformation.PackageName, packageInformation.DownloadSize));
                    Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("total download size is {0}", Context.PackagesTotalDownloadSize));
                    Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("total number of planned package during install is {0}", Context.NumberOfPlannedPackage));
                }

                // Removals during an install are counted but add nothing to the download size.
                if (packageInformation.CurrentState && !packageInformation.DesiredState)
                {
                    Context.NumberOfPlannedPackage += 1;
                    Context.PlannedPackages.Add(packageInformation);
                }
            }

            // During uninstall, only installed packages that are not permanent are counted.
            if (Context.PlannedAction == LaunchAction.Uninstall && packageInformation.CurrentState && !packageInformation.IsPackagePermanent)
            {
                Context.NumberOfPlannedPackage += 1;
                Context.PlannedPackages.Add(packageInformation);
                Context.Bootstrapper.Log(LogLevel.Verbose, string.Format("total number of planned package during uninstall is {0}", Context.NumberOfPlannedPackage));
            }
        }

        /// <summary>
        /// Convert.ToBoolean gives false for a null result, so a package with no stored value reads
        /// as not selected.
        /// </summary>
        private bool ReadFromRegistry(string packageId) => Convert.ToBoolean(this.RegistryWrapper.GetValueFromRegistry(RegistryHive.CurrentUser, RegistryView.Registry64, "Software\\Siemens Healthcare GmbH\\ixroza.ViewNGo\\optional packages", packageId));

        /// <summary>
        /// Each related bundle adds one to the planned count but nothing to PlannedPackages, so the
        /// count can exceed the list's length.
        /// </summary>
        internal void BootstrapperPlanRelatedBundle(object sender, PlanRelatedBundleEventArgs planRelatedBundleEventArgs)
        {
            Context.NumberOfPlannedPackage += 1;
        }
    }
}
