using System;
using Prism.Commands;
using Prism.Mvvm;
using ixroza.Applications.Installer.MessageBoxHandling.Properties;
using ixroza.Applications.Installer.MessageBoxHandling.ViewModels.Command;
using ixroza.Applications.Installer.MessageBoxHandling.ViewModels.Helper;

namespace ixroza.Applications.Installer.MessageBoxHandling.ViewModels
{
    /// <summary>
    ///     the view model class which represents the tasks interface for displaying message
    ///     box and collecting the button hit when user close the box window
    /// </summary>    
    internal sealed class MessageBoxViewModel : BindableBase, IMessageBoxProperty
    {
        /// <summary>
        /// Null until first read; the getter then supplies an empty CustomMessageInfo so bindings
        /// under MessageInfo never hit null.
        /// </summary>
        private ICustomMessageInfo myMessageInfo;
        private DelegateCommand myDisplayRestApiRootUrlCommand;
        private DelegateCommand myDisplayDownloadRootUrlCommand;
        private DelegateCommand myDisplayUserForumCommand;
        private DelegateCommand myUserDefinedFunctionCommand;
        /// <summary>
        /// Created lazily by the CustomButtonCommand getter; its delegate is replaced on every
        /// ShowCustomMessage call.
        /// </summary>
        private CustomButtonCommand myCustomButtonCommand;
        private IMessageBoxWrapper myMessageBoxWrapper;

        /// <summary>
        ///     the title of message box to be displayed
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        ///     the content of message box to be displayed
        /// </summary>
        public string MessageContent { get; set; }

        /// <summary>
        ///     the caption of first button
        /// </summary>
        public string FirstButtonCaption { get; set; }

        /// <summary>
        ///     the caption of second button
        /// </summary>
        public string SecondButtonCaption { get; set; }

        /// <summary>
        ///     the caption of user defined button
        /// </summary>
        public string UserDefinedButtonCaption { get; set; }

        /// <summary>
        ///     indicate whether the user define button should be displayed
        /// </summary>
        public bool IsUserDefinedButtonVisible { get; set; }

        /// <summary>
        ///     indicate whether the second button should be displayed
        /// </summary>
        public bool IsSecondButtonVisible { get; set; }

        /// <summary>
        /// indicate whether the warning icon is visible
        /// </summary>
        public bool IsWarningIconVisible { get; set; }

        /// <summary>
        /// indicate whether the error icon is visible
        /// </summary>
        public bool IsErrorIconVisible { get; set; }

        /// <summary>
        /// indicate whether the info icon is visible
        /// </summary>
        public bool IsInfoIconVisible { get; set; }

        /// <summary>
        /// indicate whether the success icon is visible
        /// </summary>
        public bool IsSuccessIconVisible { get; set; }

        /// <summary>
        /// indicate whether the custom message content with hyperlinks is displayed
        /// </summary>
        public bool IsEnableCustomMessageContent { get; set; }

        /// <summary>
        /// indicate whether the plain message content is displayed
        /// </summary>
        public bool IsEnableMessageContent { get; set; }

        /// <summary>
        /// the message info
        /// </summary>
        public ICustomMessageInfo MessageInfo
        {
            get
            {
                // Returning an empty info instead of null lets the hyperlink block bind even when
                // no info was ever set.
                if (myMessageInfo == null)
                {
                    myMessageInfo = new CustomMessageInfo();
                }

                return myMessageInfo;
            }
            set
            {
                myMessageInfo = value;
                // The three hyperlink commands captured the old URLs when built, so they are
                // dropped here and rebuilt on next read with the new info.
                myDisplayRestApiRootUrlCommand = null;
                myDisplayDownloadRootUrlCommand = null;
                myDisplayUserForumCommand = null;
            }
        }

        /// <summary>
        ///     constructor of MessageBoxViewModel class.
        /// </summary>
        public MessageBoxViewModel()
        {
            IsSecondButtonVisible = false;
            IsUserDefinedButtonVisible = false;
            IsEnableCustomMessageContent = false;
            // Plain content is the default; only ShowMessageWithHyperlink switches to the
            // hyperlink block.
            IsEnableMessageContent = true;
            FirstButtonCaption = MessageBoxResource.ButtonCaption_OK;
            IsErrorIconVisible = false;
            IsWarningIconVisible = false;
            IsInfoIconVisible = false;
            IsSuccessIconVisible = false;
        }

        /// <summary>
        /// the command for displaying rest api root url
        /// </summary>
        public DelegateCommand DisplayRestApiRootUrlCommand
        {
            get
            {
                // The URL is read once, when the command is built; a later change to
                // MessageInfo.RestApiRootUrl without reassigning MessageInfo keeps the old URL.
                if (myDisplayRestApiRootUrlCommand == null)
                    return this.myDisplayRestApiRootUrlCommand =
                        new HyperlinkCommand(MessageInfo.RestApiRootUrl).urlCommand;
                return myDisplayRestApiRootUrlCommand;
            }
        }

        /// <summary>
        /// the command for displaying download root url
        /// </summary>
        public DelegateCommand DisplayDownloadRootUrlCommand
        {
            get
            {
                // Built on first read and cached; reset only when MessageInfo is reassigned.
                if (myDisplayDownloadRootUrlCommand == null)
                    return this.myDisplayDownloadRootUrlCommand =
                        new HyperlinkCommand(MessageInfo.DownloadRootUrl).urlCommand;
                return myDisplayDownloadRootUrlCommand;
            }
        }

        /// <summary>
        /// the command for displaying user forum url
        /// </summary>
        public DelegateCommand DisplayUserForumCommand
        {
            get
            {
                // Opens UserForumUrl; the link text shown comes from UserForumUrlName instead.
                if (myDisplayUserForumCommand == null)
                    return this.myDisplayUserForumCommand = new HyperlinkCommand(MessageInfo.UserForumUrl).urlCommand;
                return myDisplayUserForumCommand;
            }
        }

        /// <summary>
        ///     the command of the user defined button
        /// </summary>
        public DelegateCommand UserDefinedFunctionCommand
        {
            get
            {
                // Cached once and never reset; later calls swap only the delegate inside
                // CustomButtonCommand, so the same command keeps working.
                if (myUserDefinedFunctionCommand == null)
                    return myUserDefinedFunctionCommand = CustomButtonCommand.UICommand;
                return myUserDefinedFunctionCommand;
            }
        }

        /// <summary>
        ///     the command method accepted by CustomButtonCommand class
        /// </summary>
        public CustomButtonCommand CustomButtonCommand
        {
            get
            {
                if (myCustomButtonCommand == null)
                {
                    return myCustomButtonCommand = new CustomButtonCommand();
                }
                return myCustomButtonCommand;
            }
        }

        /// <summary>
        ///     wrapper for window operation
        /// </summary>
        internal IMessageBoxWrapper MessageBoxWrapper
        {
            get
            {
                // Created on first use unless a different wrapper was assigned through the setter
                // beforehand.
                if (myMessageBoxWrapper == null)
                {
                    myMessageBoxWrapper = new MessageBoxWrapper();
                }
                return myMessageBoxWrapper;
            }
            set
            {
                myMessageBoxWrapper = value;
            }
        }

        /// <summary>
        ///     show the choice message box
        /// </summary>
        /// <param name="title">the title of message box</param>
        /// <param name="content">the content of message box</param>
        /// <param name="firstButtonCaption">the caption of first button</param>
        /// <param name="secondButtonCaption">the caption of second button</param>
        /// <returns>true or false</returns>
        internal bool ShowChoice(string title, string content, string firstButtonCaption, string secondButtonCaption, string severity)
        {
            Title = title;
            MessageContent = content;
            FirstButtonCaption = firstButtonCaption;
            SecondButtonCaption = secondButtonCaption;
            IsSecondButtonVisible = true;
            SetSeverity(severity);
            IsUserDefinedButtonVisible = false;
            IsEnableCustomMessageContent = false;
            IsEnableMessageContent = true;

            // ShowDialog yields a nullable bool; comparing with true maps null and false both to
            // false.
            return MessageBoxWrapper.ShowDialog(this) == true;
        }

        /// <summary>
        ///     show custom message box which includes user defined button
        /// </summary>
        /// <param name="title">the title of message box</param>
        /// <param name="content">the content of message box</param>
        /// <param name="firstButtonCaption">the caption of first button</param>
        /// <param name="userDefinedButtonCaption">the caption of user defined button</param>
        /// <param name="messageBoxButtonCommand">the delegate command which user defines</param>
        /// <returns>true or false</returns>
        internal bool ShowCustomMessage(string title, string content, string firstButtonCaption,
            string userDefinedButtonCaption, MessageBoxButtonCommand messageBoxButtonCommand, string severity)
        {
            Title = title;
            MessageContent = content;
            FirstButtonCaption = firstButtonCaption;
            UserDefinedButtonCaption = userDefinedButtonCaption;
            IsSecondButtonVisible = false;
            IsUserDefinedButtonVisible = true;
            IsEnableCustomMessageContent = false;
            IsEnableMessageContent = true;

            // Must be set before the dialog opens, since the button can be clicked as soon as it
            // shows.
            CustomButtonCommand.MessageBoxButtonCommand = messageBoxButtonCommand;
            SetSeverity(severity);
            return MessageBoxWrapper.ShowDialog(this) == true;
        }

        /// <summary>
        ///     show message box with only one button
        /// </summary>
        /// <param name="title">the title of message box</param>
        /// <param name="content">the content of message box</param>
        internal void ShowMessage(string title, string content, string severity)
        {
            Title = title;
            MessageContent = content;
            SetSeverity(severity);
            FirstButtonCaption = MessageBoxResource.ButtonCaption_OK;
            IsSecondButtonVisible = false;
            IsUserDefinedButtonVisible = false;
            IsEnableCustomMessageContent = false;
            IsEnableMessageContent = true;
            // The dialog result is ignored here because the box has only one outcome.
            MessageBoxWrapper.ShowDialog(this);
        }

        internal void ShowMessage(string title, string content, string buttonCaption, string severity)
        {
            Title = title;
            MessageContent = content;
            FirstButtonCaption = buttonCaption;
            SetSeverity(severity);
            IsUserDefinedButtonVisible = false;
            IsEnableCustomMessageContent = false;
            IsEnableMessageContent = true;
            IsSecondButtonVisible = false;
            MessageBoxWrapper.ShowDialog(this);
        }

        /// <summary>
        ///     show message box with the hyperlinks defined in the message info
        /// </summary>
        /// <param name="messageInfo">the data displayed on the message box</param>
        /// <returns></returns>
        internal bool ShowMessageWithHyperlink(ICustomMessageInfo messageInfo)
        {
            // Assigning through the property also clears the cached hyperlink commands so they
            // pick up the new URLs.
            MessageInfo = messageInfo;
            // Read through the property so a null argument becomes an empty info, though
            // SetSeverity then receives a null severity.
            Title = MessageInfo.Title;
            FirstButtonCaption = MessageInfo.FirstButtonCaption;
            SecondButtonCaption = MessageInfo.SecondButtonCaption;
            IsSecondButtonVisible = true;
            SetSeverity(MessageInfo.Severity);
            IsUserDefinedButtonVisible = false;
            IsEnableCustomMessageContent = true;
            IsEnableMessageContent = false;
            return MessageBoxWrapper.ShowDialog(this) == true;
        }

        /// <summary>
        /// determines the visibility for icon to display on message box
        /// </summary>
        /// <param name="severity">type of icon</param>
        private void SetSeverity(string severity)
        {
            // Throws NullReferenceException on a null severity. A value matching none of the four
            // constants leaves the icon flags from the previous call unchanged.
            if (severity.Equals(MessageSeverity.WARN, StringComparison.OrdinalIgnoreCase))
            {
                IsInfoIconVisible = false;
                IsErrorIconVisible = false;
                IsWarningIconVisible = true;
                IsSuccessIconVisible = false;
            }

            if (severity.Equals(MessageSeverity.ERROR, StringComparison.OrdinalIgnoreCase))
            {
                IsInfoIconVisible = false;
                IsWarningIconVisible = false;
                IsErrorIconVisible = true;
                IsSuccessIconVisible = false;
            }

            if (severity.Equals(MessageSeverity.INFO, StringComparison.OrdinalIgnoreCase))
            {
                IsInfoIconVisible = true;
                IsErrorIconVisible = false;
                IsWarningIconVisible = false;
                IsSuccessIconVisible = false;
            }

            if (severity.Equals(MessageSeverity.SUCCESS, StringComparison.OrdinalIgnoreCase))
            {
                IsSuccessIconVisible = true;
                IsInfoIconVisible = false;
                IsErrorIconVisible = false;
                IsWarningIconVisible = false;
            }
        }
    }
}
