using ixroza.Applications.Installer.MessageBoxHandling.ViewModels;

namespace ixroza.Applications.Installer.MessageBoxHandling
{
    /// <summary>
    ///     a message box provider for calling from Tasks
    /// </summary>
    public class MessageBoxProvider : IMessageBoxProvider
    {
        /// <summary>
        /// One view model is shared by every call on this provider, so each Show method overwrites
        /// the state left by the previous one.
        /// </summary>
        private MessageBoxViewModel myMessageBoxViewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        public MessageBoxProvider()
        {
            // Created once here; callers reusing one provider reuse this instance and its cached
            // commands.
            myMessageBoxViewModel = new MessageBoxViewModel();
        }

        /// <summary>
        ///     show choice message box
        /// </summary>
        /// <param name="title">the title of message box</param>
        /// <param name="content">the content of message box</param>
        /// <param name="firstButtonCaption">the caption of first button</param>
        /// <param name="secondButtonCaption">the caption of second button</param>
        /// <returns>true/false</returns>
        public bool ShowChoice(string title, string content, string firstButtonCaption, string secondButtonCaption, string severity)
        {
            // Blocks until the dialog closes; true only when the first button was clicked, false
            // for the second button, the close button or Escape.
            return myMessageBoxViewModel.ShowChoice(title, content, firstButtonCaption, secondButtonCaption, severity);
        }


        /// <summary>
        ///     show custom message box which includes user defined button
        /// </summary>
        /// <param name="title">the title of message box</param>
        /// <param name="content">the content of message box</param>
        /// <param name="firstButtonCaption">the caption of first button</param>
        /// <param name="userDefinedButtonCaption">the caption of user defined button</param>
        /// <param name="messageBoxButtonCommand">the delegate command which user defines</param>
        /// <returns></returns>
        public bool ShowCustomMessage(string title, string content, string firstButtonCaption,
            string userDefinedButtonCaption, MessageBoxButtonCommand messageBoxButtonCommand, string severity)
        {
            // The returned value is true only for the first button; the user-defined button runs
            // its delegate without closing the dialog.
            return myMessageBoxViewModel.ShowCustomMessage(title, content, firstButtonCaption, userDefinedButtonCaption,
                messageBoxButtonCommand, severity);
        }

        /// <summary>
        ///     show message box with only one button
        /// </summary>
        /// <param name="title">the title of message box</param>
        /// <param name="content">the content of message box</param>
        public void ShowMessage(string title, string content, string severity)
        {
            // The single button is always captioned with the localized OK resource string.
            myMessageBoxViewModel.ShowMessage(title, content, severity);
        }

        /// <summary>
        ///     show message box with only one button
        /// </summary>
        /// <param name="title">the title of message box</param>
        /// <param name="content">the content of message box</param>
        /// <param name="buttonCaption">the caption of only button</param>
        public void ShowMessage(string title, string content, string buttonCaption, string severity)
        {
            myMessageBoxViewModel.ShowMessage(title, content, buttonCaption, severity);
        }

        /// <summary>
        ///     show message box with the hyperlinks defined in the message info
        /// </summary>
        /// <param name="messageInfo">the data displayed on the message box</param>
        /// <returns></returns>
        public bool ShowMessageWithHyperlink(ICustomMessageInfo messageInfo)
        {
            // Returns true only for the first button; the hyperlinks open in the browser without
            // closing the dialog.
            return myMessageBoxViewModel.ShowMessageWithHyperlink(messageInfo);
        }
    }
}
