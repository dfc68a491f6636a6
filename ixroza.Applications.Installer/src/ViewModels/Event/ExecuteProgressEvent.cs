/*
 * Drives the progress page text and bar during the apply phase. The execute-package-begin handler
 * decides whether the engine is rolling back, stores that in the shared IsLaunchActionIsRollBack
 * flag, and bumps per-action counters. The execute-progress handler turns those counters into "N
 * of M" messages. For timer-based installs, once mapped progress reaches TimerStartPoint, a
 * one-minute timer advances ProgressCount by one per tick until the maximum. ProgressEvent reads
 * the same rollback flag and leaves the bar above TimerStartPoint to this timer.
 */
namespace ixroza.Applications.Installer.ViewModels.Event
{
    using System;
    using System.Timers;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using ixroza.Applications.Installer.Properties;

    internal sealed class ExecuteProgressEvent : BaseEvent
    {
        private int myProgressPercentage;
        /// <summary>
        /// None of these counters is reset here, so they accumulate over the whole life of this
        /// instance.
        /// </summary>
        internal int NumberOfPackageExecuted;
        internal int NumberOfPackageUninstallExecuted;
        /// <summary>
        /// Incremented for every package that executes forward, whatever the action, and used as
        /// the total in the rollback message.
        /// </summary>
        internal int TotalNumberOfRollbackedPackage;
        /// <summary>
        /// Incremented for each package begun with ShouldExecute false.
        /// </summary>
        internal int NumberOfRollBackedPackage;
        private ITimerWrapper myTimerWrapper;

        /// <summary>
        /// Created lazily on first use, so a substitute can be assigned through the setter before
        /// then.
        /// </summary>
        internal ITimerWrapper TimerWrapper
        {
            get
            {
                if (this.myTimerWrapper == null)
                {
                    this.myTimerWrapper = new TimerWrapper();
                }

                return this.myTimerWrapper;
            }

            set
            {
                this.myTimerWrapper = value;
            }
        }

        internal LaunchAction Action { get; set; }

        internal bool TimerStarted { get; set; }

        public ExecuteProgressEvent(IApplicationContext context)
        : base(context)
        {
            // The timer-driven count starts from the same point at which timer mode takes over the
            // bar.
            this.myProgressPercentage = Context.TimerStartPoint;
            // This is the action the bundle was launched with, as opposed to PlannedAction; a
            // Modify launch planned as Install is shown as modifying.
            this.Action = context.Bootstrapper.Command.Action;
        }
         internal void BootstrapperExecutePackageBeginEvent(object sender, ExecutePackageBeginEventArgs executePackageBeginEventArgs)
         {
            // A package begun without execution is treated as rollback; the flag stays set until a
            // package that does execute begins.
            if (!executePackageBeginEventArgs.ShouldExecute)
             {
                 Context.IsLaunchActionIsRollBack = true;
                 this.NumberOfRollBackedPackage++;
                return;
            }

            Context.IsLaunchActionIsRollBack = false;
            this.TotalNumberOfRollbackedPackage++;

            // Only Install and Uninstall plans have a per-action counter; other actions count only
            // toward the rollback total.
            if (Context.PlannedAction == LaunchAction.Install)
            {
                this.NumberOfPackageExecuted++;
                return;
            }

            if (Context.PlannedAction == LaunchAction.Uninstall)
            {
                this.NumberOfPackageUninstallExecuted++;
            }
        }
        internal void BootstrapperExecuteProgressEvent(object sender, ExecuteProgressEventArgs executeProgressEventArgs)
        {
            // For planned actions other than Install or Uninstall, with no rollback under way,
            // showing the disclaimer is this handler's only effect.
            Context.IsProgressDisclaimerVisible = true;
            if (Context.IsLaunchActionIsRollBack)
            {
                Context.ProgressWaitMessage = string.Empty;
                Context.ProgressStatus = Resources.ProgressPage_Status_Rollback;
                // Example: after three packages executed forward, the first rollback package shows
                // 1 of 3 followed by that package's own percentage.
                Context.ProgressInfoMessage = string.Format("{0} {1} {2} {3} ({4}%)", Resources.Progress_Info_RollBackPackage, NumberOfRollBackedPackage, Resources.OF, TotalNumberOfRollbackedPackage, executeProgressEventArgs.ProgressPercentage);
                return;
            }

            if (Context.PlannedAction == LaunchAction.Install)
            {
                if (Action == LaunchAction.Modify)
                {
                    Context.ProgressStatus = Resources.ProgressPage_Status_Modifying;
                }
                else
                {
                    Context.ProgressStatus = Resources.ProgressPage_Status_Installing;
                }

                Context.ProgressInfoMessage = string.Format(
                    "{0} {1} {2} {3} ({4}%)",
                    Resources.Progress_Info_InstallingPackage,
                    this.NumberOfPackageExecuted,
                    Resources.OF,
                    Context.NumberOfPlannedPackage,
                    executeProgressEventArgs.ProgressPercentage);

                if (Context.IsProgressIndicationBasedOnTimer)
                {
                    // Overall progress is mapped onto the upper half of the bar with integer
                    // division: 0 maps to 50, 60 to 80, and 100 to 100. If TimerStartPoint were
                    // 80, overall 60 would start the timer. TimerStarted is set inside the
                    // synchronous Invoke, so later events cannot start the timer twice.
                    if (executeProgressEventArgs.OverallPercentage / 2 + 50 >= Context.TimerStartPoint && !this.TimerStarted)
                    {
                        Context.UIDispatcher.Invoke(new System.Action(() =>
                        {
                            this.TimerStarted = true;
                            Context.ProgressCount = Context.TimerStartPoint;
                            Context.ProgressWaitMessage = Resources.ProgressPage_Status_InstallationWaitMessage;
                            // Every minute the timer calls OnOneMinuteElapsed, which moves the bar
                            // one step.
                            this.TimerWrapper.StartTimer(Constant.OneMinuteInMilliseconds, this.OnOneMinuteElapsed);
                        }));
                    }

                    // Reaching the maximum pins the bar there and stops the timer, even if the
                    // timer had not got that far itself.
                    if (executeProgressEventArgs.OverallPercentage == Constant.MaxProgressBarPercentage)
                    {
                        Context.ProgressCount = Constant.MaxProgressBarPercentage;
                        this.TimerWrapper.StopTimer();
                    }
                }

                return;
            }

            if (Context.PlannedAction == LaunchAction.Uninstall)
            {
                Context.ProgressStatus = Resources.ProgressPage_Status_Uninstalling;
                Context.ProgressInfoMessage = string.Format(
                    "{0} {1} {2} {3} ({4}%)",
                    Resources.Progress_Info_UninstallingPackage,
                    this.NumberOfPackageUninstallExecuted,
                    Resources.OF,
                    Context.NumberOfPlannedPackage,
                    executeProgressEventArgs.ProgressPercentage);
                return;
            }
        }

        /// <summary>
        /// The field is pre-incremented, so the first tick shows TimerStartPoint + 1. The timer
        /// stops once the count equals MaxProgressBarPercentage.
        /// </summary>
        private void OnOneMinuteElapsed(object sender, ElapsedEventArgs e)
        {
            Context.ProgressCount = ++this.myProgressPercentage;
            if (Context.ProgressCount == Constant.MaxProgressBarPercentage)
            {
                this.TimerWrapper.StopTimer();
            }
        }
    }
}
