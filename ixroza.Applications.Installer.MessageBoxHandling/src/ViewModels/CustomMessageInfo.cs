namespace ixroza.Applications.Installer.MessageBoxHandling.ViewModels
{
    /// <summary>
    ///     the info belongs to custom message user content, user uses it to init
    ///     the data displayed on the message box window
    /// </summary>
    public sealed class CustomMessageInfo : ICustomMessageInfo
    {
        /// <summary>
        ///     title for message box
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        ///     text for first button
        /// </summary>
        public string FirstButtonCaption { get; set; }

        /// <summary>
        ///     text for second button
        /// </summary>
        public string SecondButtonCaption { get; set; }

        /// <summary>
        ///     the first line of message box content
        /// </summary>
        public string MessageFirstLine { get; set; }

        /// <summary>
        ///     the second line of message box content
        /// </summary>
        public string MessageSecondLine { get; set; }

        /// <summary>
        ///     the third line of message box content
        /// </summary>
        public string MessageThirdLine { get; set; }

        /// <summary>
        /// the label of the user forum link
        /// </summary>
        public string UserForumUrlName { get; set; }

        /// <summary>
        ///     the uri to rest api url
        /// </summary>
        public string RestApiRootUrl { get; set; }

        /// <summary>
        ///     the uri to download root url
        /// </summary>
        public string DownloadRootUrl { get; set; }

        /// <summary>
        ///     the uri to user forum
        /// </summary>
        public string UserForumUrl { get; set; }

        /// <summary>
        ///     the severity which determines the displayed icon
        /// </summary>
        public string Severity { get; set; }
    }
}
