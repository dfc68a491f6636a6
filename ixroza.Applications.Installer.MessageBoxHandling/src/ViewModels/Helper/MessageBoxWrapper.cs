/*
 * Opens the message box window as a modal dialog bound to the given view model and passes back its
 * dialog result.
 */
using ixroza.Applications.Installer.MessageBoxHandling.Views;

namespace ixroza.Applications.Installer.MessageBoxHandling.ViewModels.Helper
{
    /// <summary>
    ///     wrapper interface
    /// </summary>
    internal sealed class MessageBoxWrapper : IMessageBoxWrapper
    {
        public bool? ShowDialog(MessageBoxViewModel messageBoxViewModel)
        {
            MessageBoxWindow messageBoxWindow = new MessageBoxWindow();
            messageBoxWindow.DataContext = messageBoxViewModel;
            // Blocks until the window closes; the first button yields true and the second yields
            // false.
            return messageBoxWindow.ShowDialog();
        }
    }
}
