/*
 * Code-behind for a WPF user control that does nothing beyond loading its XAML markup in the
 * constructor.
 */
using System.Windows.Controls;
using System.Windows;

namespace ixroza.Applications.Installer.Views
{
    /// <summary>
    ///     Interaktionslogik für DownloadWizard.xaml
    /// </summary>
    public partial class DownloadWizard : UserControl
    {
        public DownloadWizard()
        {
            InitializeComponent();
        }
    }
}
