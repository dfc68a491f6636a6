using System.Linq;
using ixroza.Applications.Installer.MessageBoxHandling.ViewModels;

namespace ixroza.Applications.Installer.MessageBoxHandling
{
    /// <summary>
    /// the delegate for custom button hits when user define function
    /// </summary>
    public delegate void MessageBoxButtonCommand();
    /// <summary>
    /// define the interface for calling from other applications
    /// </summary>
    public interface IMessageBoxProvider
    {
        /// <summary>
        /// show message box with only one button
        /// </summary>
        /// <param name="title">the title of message box</param>
        /// <param name="content">the content of message box</param>
        void ShowMessage(string title, string content, string severity);

        /// <summary>
        /// show only message with only one button
        /// </summary>
        /// <param name="title">the title of message box</param>
        /// <param name="content">the content of message box</param>
        /// <param name="buttonCaption">the caption of button</param>
        void ShowMessage(string title, string content, string buttonCaption, string severity);

        /// <summary>
        ///  show choice message box
        /// </summary>
        /// <param name="title">the title of message box</param>
        /// <param name="content">the content of message box</param>
        /// <param name="firstButtonCaption">the caption of first button</param>
        /// <param name="secondButtonCaption">the caption of second button</param>
        /// <param name="severity">icon to determine which icon will be displayed</param>
        /// <returns></returns>
        bool ShowChoice(string title, string content, string firstButtonCaption, string secondButtonCaption, string severity);

        /// <summary>
        ///  show custom message box which includes user defined button
        /// </summary>
        /// <param name="title">the title of message box</param>
        /// <param name="content">the content of message box</param>
        /// <param name="firstButtonCaption">the caption of first button</param>
        /// <param name="userDefinedButtonCaption">the caption of user defined button</param>
        bool ShowCustomMessage(string title, string content, string firstButtonCaption,
            string userDefinedButtonCaption, MessageBoxButtonCommand messageBoxButtonCommandHandler, string severity);

        /// <summary>
        ///  show message box with the hyperlinks defined in the message info
        /// </summary>
        /// <param name="messageInfo">the data displayed on the message box</param>
        bool ShowMessageWithHyperlink(ICustomMessageInfo messageInfo);



    }
}
