/*
 * Shows FolderBrowserDialog with SelectedPath as the starting folder and copies the dialog's path
 * back whatever the result, disposing the dialog after each call.
 */
using System.Windows.Forms;

namespace ixroza.Applications.Installer.Utils
{
    /// <summary>
    /// Shows the Windows Forms folder browser.
    /// </summary>
    internal sealed class BrowseDialogWrapper : IBrowseDialog
    {
        public string SelectedPath { get; set; }

        public DialogResult ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = SelectedPath })
            {
                var result = dialog.ShowDialog();
                SelectedPath = dialog.SelectedPath;
                return result;
            }
        }
    }
}
