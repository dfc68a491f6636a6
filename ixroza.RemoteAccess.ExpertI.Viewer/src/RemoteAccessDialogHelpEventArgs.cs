using System;

namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    /// <summary>
    /// Carries the help topic ID of the dialog whose help button was clicked.
    /// </summary>
    internal class RemoteAccessDialogHelpEventArgs : EventArgs
    {
        internal RemoteAccessDialogHelpEventArgs(Guid helpID)
        {
            HelpID = helpID;
        }

        internal Guid HelpID { get; private set; }
    }
}
