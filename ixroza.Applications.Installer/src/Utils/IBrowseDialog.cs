using System.Windows.Forms;

namespace ixroza.Applications.Installer.Utils
{
    /// <summary>
    /// Folder picker; SelectedPath is the folder shown first and, after OK, the one chosen.
    /// </summary>
    interface IBrowseDialog
    {
        string SelectedPath { get; set; }

        DialogResult ShowDialog();
    }
}
