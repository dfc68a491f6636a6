/*
 * Forwards Burn's overall progress to ProgressCount on the UI thread and passes a user cancel back
 * to the engine. During an install that is not rolling back, values below 50 are ignored except on
 * a reboot resume. In timer mode, values from TimerStartPoint up to just below the maximum are
 * also ignored.
 */
namespace ixroza.Applications.Installer.ViewModels.Event
{
    using System;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    internal sealed class ProgressEvent : BaseEvent
    {
        internal ResumeType CommandResumeType { get; set; }

        public ProgressEvent(IApplicationContext context)
            : base(context)
        {
            this.CommandResumeType = context.Bootstrapper.Command.Resume;
        }

        internal void BootstrapperProgressEvent(object sender, ProgressEventArgs progressEventArgs)
        {
            Context.UIDispatcher.Invoke(new Action(() =>
            {
                if (Context.PlannedAction == LaunchAction.Install && !Context.IsLaunchActionIsRollBack)
                {
                    if (Context.IsProgressIndicationBasedOnTimer)
                    {
                        // Because && binds tighter than ||, a value updates the bar if it lies in
                        // [50, TimerStartPoint) or equals the maximum. Example with
                        // TimerStartPoint 80: 65 updates, 85 is ignored, 100 updates.
                        if (progressEventArgs.OverallPercentage >= 50 && progressEventArgs.OverallPercentage < Context.TimerStartPoint || progressEventArgs.OverallPercentage == Constant.MaxProgressBarPercentage)
                        {
                            Context.ProgressCount = progressEventArgs.OverallPercentage;
                        }
                    }
                    else if (progressEventArgs.OverallPercentage >= 50)
                    {
                        Context.ProgressCount = progressEventArgs.OverallPercentage;
                    }
                    else if (this.CommandResumeType == ResumeType.Reboot)
                    {
                        Context.ProgressCount = progressEventArgs.OverallPercentage;
                    }
                }
                else
                {
                    // Rollback and every action other than Install show the raw overall
                    // percentage.
                    Context.ProgressCount = progressEventArgs.OverallPercentage;
                }

                // Setting Result to Cancel on this callback asks the engine to stop; during
                // rollback it is left unset.
                if (Context.ExitResult == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Cancel && !Context.IsLaunchActionIsRollBack)
                {
                    progressEventArgs.Result = Result.Cancel;
                }
            }));
        }
    }
}
