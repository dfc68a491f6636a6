/*
 * Once planning completes, runs the apply-begin precondition on a worker thread, then either
 * starts the apply phase or exits the installer.
 */
namespace ixroza.Applications.Installer.ViewModels.Event
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using ixroza.Applications.Installer.Extensibility;

    internal sealed class PlanCompleteEvent : BaseEvent
    {
        public PlanCompleteEvent(IApplicationContext context)
            : base(context)
        {
        }

        internal void BootstrapperPlanCompleteEvent(object sender, PlanCompleteEventArgs planCompleteEventArgs)
        {
            // The lambda is async, so Invoke returns as soon as the precondition task is awaited.
            // The rest continues later, and this handler does not wait for Apply.
            Context.UIDispatcher.Invoke(new Action(async () =>
            {
                if (await ExecuteApplyBeginPrecondition() == PreConditionBasedInstallationFlag.CONTINUE)
                {
                    // A negative status is a failed HRESULT. If the precondition says CONTINUE but
                    // the plan failed, neither Apply nor ExitExecute is called here.
                    if (planCompleteEventArgs.Status >= 0)
                    {
                        // The flag is set before commands re-query CanExecute, so any command that
                        // reads it sees the new value.
                        Context.IsApplyPhaseStarted = true;
                        Context.RaiseAllCommandsCanExecuteChanged();

                        // IntPtr.Zero passes no parent window handle to the engine.
                        Context.Bootstrapper.Apply(IntPtr.Zero);
                    }
                }
                else
                {
                    Context.ExitExecute();
                }
            }));
        }

        private async Task<PreConditionBasedInstallationFlag> ExecuteApplyBeginPrecondition() =>
            await Task.Run(() => Context.PreconditionService.ExecutePreConditionDelegate(ExecutablePreconditions.APPLYBEGINPRECONDITION));
    }
}
