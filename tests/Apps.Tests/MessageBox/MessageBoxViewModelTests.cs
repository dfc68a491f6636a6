/*
 * Tests the message box view model with its window replaced by ClosedWindow. The fake counts
 * ShowDialog calls and returns a preset result, which the view model hands back as the user's
 * choice. The tests check which icon is visible for a severity, given either as a lowercase or
 * uppercase string or as a MessageSeverity constant. They also check button visibility, the OK
 * caption, and which delegate the user-defined command runs.
 */
using System.Windows.Input;
using ixroza.Applications.Installer.MessageBoxHandling.ViewModels;
using ixroza.Applications.Installer.MessageBoxHandling.ViewModels.Helper;
using Xunit;

namespace Apps.Tests.MessageBox
{
    // The window itself is WPF and does not run under Mono; these tests stop at the view model the
    // window is bound to, with the window replaced through IMessageBoxWrapper.
    public class MessageBoxViewModelTests
    {
        /// <summary>
        /// Result is what ShowDialog returns, and Shown counts how many dialogs were requested.
        /// </summary>
        private sealed class ClosedWindow : IMessageBoxWrapper
        {
            internal bool? Result;
            internal int Shown;

            public bool? ShowDialog(MessageBoxViewModel messageBoxViewModel)
            {
                Shown++;
                return Result;
            }
        }

        [Fact]
        public void ChoiceShowsTheSeverityIconAndGivesBackTheButtonHit()
        {
            var window = new ClosedWindow { Result = true };
            var viewModel = new MessageBoxViewModel { MessageBoxWrapper = window };

            Assert.True(viewModel.ShowChoice("Update", "Close the viewer", "Update", "Cancel", "WARN"));
            Assert.True(viewModel.IsWarningIconVisible && viewModel.IsSecondButtonVisible);
            Assert.False(viewModel.IsErrorIconVisible || viewModel.IsInfoIconVisible || viewModel.IsSuccessIconVisible);

            window.Result = null;
            // A null dialog result, meaning no button was hit, gives false. The icon also switches
            // from warning to error.
            Assert.False(viewModel.ShowChoice("Update", "Close the viewer", "Update", "Cancel", MessageSeverity.ERROR));
            Assert.True(viewModel.IsErrorIconVisible);
            Assert.False(viewModel.IsWarningIconVisible);
            // Each ShowChoice call opens exactly one dialog, so there are two in total.
            Assert.Equal(2, window.Shown);
        }

        [Fact]
        public void SingleButtonMessageIsCaptionedOk()
        {
            var viewModel = new MessageBoxViewModel { MessageBoxWrapper = new ClosedWindow() };

            viewModel.ShowMessage("Registration failed", "The code is not valid", "error");

            Assert.Equal("OK", viewModel.FirstButtonCaption);
            Assert.False(viewModel.IsSecondButtonVisible || viewModel.IsUserDefinedButtonVisible);
        }

        [Fact]
        public void UserDefinedButtonRunsTheDelegateOfTheLatestCall()
        {
            var viewModel = new MessageBoxViewModel { MessageBoxWrapper = new ClosedWindow() };
            string ran = null;

            viewModel.ShowCustomMessage("Log", "Installation failed", "Close", "Show log", () => ran = "first", "info");
            // The command is read before the second call. Executing it afterwards still runs the
            // second delegate, which shows the command uses the latest delegate.
            ICommand button = viewModel.UserDefinedFunctionCommand;
            viewModel.ShowCustomMessage("Log", "Installation failed", "Close", "Show log", () => ran = "second", "info");
            button.Execute(null);

            Assert.Equal("second", ran);
            Assert.True(viewModel.IsUserDefinedButtonVisible && viewModel.IsInfoIconVisible);
        }
    }
}
