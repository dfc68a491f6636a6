using System.Diagnostics;
using Prism.Commands;
using ixroza.Applications.Installer.MessageBoxHandling;
using ixroza.Applications.Installer.MessageBoxHandling.Properties;

namespace ixroza.Applications.Installer.MessageBoxHandling.ViewModels.Command
{
    /// <summary>
    /// a class which provides the command of a hyperlink
    /// in message box window
    /// </summary>
    internal sealed class HyperlinkCommand
    {
        /// <summary>
        /// Holds whatever URL was passed in, whether service, download or forum link.
        /// </summary>
        internal string privacyPolicyUrl;


        /// <summary>
        ///     the constructor
        /// </summary>
        public HyperlinkCommand(string url)
        {
            privacyPolicyUrl = url;
            urlCommand = new DelegateCommand(Execute, CanExecute);
        }

        internal DelegateCommand urlCommand { get; set; }

        /// <summary>
        ///     the function indicates the conditions whether the ICommand can be invoked
        ///     @return true if the conditions meet,else false
        /// </summary>
        internal bool CanExecute()
        {
            return true;
        }

        /// <summary>
        ///     the command function to open the url
        /// </summary>
        internal void Execute()
        {
            // A null URL makes the link do nothing; an empty or malformed one makes Process.Start
            // throw.
            if (privacyPolicyUrl != null)
            {
                // Hands the string to the shell, which opens a URL in the default browser.
                Process.Start(privacyPolicyUrl);
            }
        }
    }
}
