// Stand-in for Prism.Commands.DelegateCommand of the Prism library (Prism.Core is not served by the
// package registry); only the members the message box (012) and the installer (009) call.
using System;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// An ICommand whose Execute and CanExecute call the delegates it is built with.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action myExecuteMethod;
        private readonly Func<bool> myCanExecuteMethod;
        private readonly SynchronizationContext mySynchronizationContext;

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            myExecuteMethod = executeMethod;
            myCanExecuteMethod = canExecuteMethod;
            // Listeners (the bound controls) live on the thread that built the command.
            mySynchronizationContext = SynchronizationContext.Current;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute()
        {
            myExecuteMethod();
        }

        /// <summary>
        /// Tells the listeners to ask CanExecute again, on the thread that built the command.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler == null)
            {
                return;
            }
            if (mySynchronizationContext != null && mySynchronizationContext != SynchronizationContext.Current)
            {
                mySynchronizationContext.Post(state => handler(this, EventArgs.Empty), null);
            }
            else
            {
                handler(this, EventArgs.Empty);
            }
        }

        void ICommand.Execute(object parameter)
        {
            Execute();
        }

        bool ICommand.CanExecute(object parameter)
        {
            return myCanExecuteMethod();
        }
    }
}
