using Prism.Commands;
using Prism.Mvvm;

namespace ixroza.Applications.Installer.MessageBoxHandling.ViewModels
{
    /// <summary>
    /// The members the window binds to; MessageBoxViewModel implements it.
    /// </summary>
    internal interface IMessageBoxProperty
    {
        /// <summary>
        /// the title of message box to be displayed
        /// </summary>
        string Title { get; set; }
        /// <summary>
        /// the content of message box to be displayed 
        /// </summary>
        string MessageContent { get; set; }

        /// <summary>
        /// the caption of first button
        /// </summary>
        string FirstButtonCaption { get; set; }

        /// <summary>
        /// the caption of second button
        /// </summary>
        string SecondButtonCaption { get; set; }

        /// <summary>
        /// the caption of user defined button
        /// </summary>
        string UserDefinedButtonCaption { get; set; }

        /// <summary>
        /// indicate whether the user define button should be displayed
        /// </summary>
        bool IsUserDefinedButtonVisible { get; set; }

        /// <summary>
        /// indicate whether the second button should be displayed
        /// </summary>
        bool IsSecondButtonVisible { get; set; }
          
        /// <summary>
        /// used for warning icon
        /// </summary>
        bool IsWarningIconVisible { get; set; }

        /// <summary>
        /// used for error icon
        /// </summary>
        bool IsErrorIconVisible { get; set; }

        /// <summary>
        /// used for info icon
        /// </summary>
        bool IsInfoIconVisible { get; set; }

        /// <summary>
        /// used for success icon
        /// </summary>
        bool IsSuccessIconVisible { get; set; }

        /// <summary>
        /// indicate whether the custom message content with hyperlinks is displayed
        /// </summary>
        bool IsEnableCustomMessageContent { get; set; }

        /// <summary>
        /// indicate whether the plain message content is displayed
        /// </summary>
        bool IsEnableMessageContent { get; set; }

        /// <summary>
        /// the message info
        /// </summary>
        ICustomMessageInfo MessageInfo { get; set; }

        /// <summary>
        /// Bound to the user-defined button; it stays the same instance across calls so the binding
        /// never needs refreshing.
        /// </summary>
        DelegateCommand UserDefinedFunctionCommand { get; }

    }
}
