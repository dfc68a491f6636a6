using Prism.Commands;
using ixroza.Applications.Installer.MessageBoxHandling;


namespace ixroza.Applications.Installer.MessageBoxHandling.ViewModels.Command
{
    /// <summary>
    ///     a class which provides the command used by the message box
    ///     view model's UserDefinedFunctionCommand property. When user wants to define custom functions,
    ///     this class can support it. User can add
    ///     custom command by customizing the MessageBoxButtonCommand delegate.
    /// </summary>
    internal sealed class CustomButtonCommand
    {
        /// <summary>
        ///     the constructor
        /// </summary>
        public CustomButtonCommand()
        {
            // One DelegateCommand for the lifetime of this object; the view keeps binding to it
            // while MessageBoxButtonCommand changes.
            UICommand = new DelegateCommand(Execute, CanExecute);
        }

        internal DelegateCommand UICommand { get; set; }

        internal MessageBoxButtonCommand MessageBoxButtonCommand { get; set; }

        /// <summary>
        ///     the function indicates the conditions whether the ICommand can be invoked
        ///     @return true if the conditions meet,else false
        /// </summary>
        internal bool CanExecute()
        {
            // Always enabled, so the button stays clickable even when no delegate is set.
            return true;
        }

        /// <summary>
        ///     the command function to invoke the delegate
        /// </summary>
        internal void Execute()
        {
            // With no delegate assigned, a click does nothing.
            if (MessageBoxButtonCommand != null)
            {
                MessageBoxButtonCommand();
            }
        }
    }
}
