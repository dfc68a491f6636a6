using System;

namespace ixroza.Applications.Installer.MessageBoxHandling.ViewModels
{
    /// <summary>
    /// the info belongs to custom message user content, user uses it to init
    /// the data displayed on the message box window
    /// </summary>
    public interface ICustomMessageInfo
    {
        /// <summary>
        /// title for message box
        /// </summary>
        String Title { get; set; }

        /// <summary>
        /// text for first button
        /// </summary>
        String FirstButtonCaption { get; set; }

        /// <summary>
        /// text for second button
        /// </summary>
        String SecondButtonCaption { get; set; }

        /// <summary>
        /// the first line of message box content
        /// </summary>
        string MessageFirstLine { get; set; }

        /// <summary>
        /// the second line of message box content
        /// </summary>
        string MessageSecondLine { get; set; }

        /// <summary>
        /// the third line of message box content
        /// </summary>
        string MessageThirdLine { get; set; }

        /// <summary>
        /// user forum lable
        /// </summary>
        string UserForumUrlName { get; set; }

        /// <summary>
        /// the uri to rest api url
        /// </summary>
        string RestApiRootUrl { get; set; }

        /// <summary>
        /// the uri to download root url
        /// </summary>
        string DownloadRootUrl { get; set; }

        /// <summary>
        /// the uri to user forum
        /// </summary>
        string UserForumUrl { get; set; }

        /// <summary>
        /// Compared without case against the MessageSeverity constants to choose the icon; it must
        /// not be null.
        /// </summary>
        string Severity { get; set; }
    }
}
