/*
 * Code-behind for a WPF user control with no logic beyond loading its XAML markup in the
 * constructor.
 */
using System.Windows.Controls;

namespace ixroza.Applications.Installer.Views
{
    /// <summary>
    ///     Interaktionslogik für InstallSettingsWizard.xaml
    /// </summary>
    public partial class InstallSettingsWizard : UserControl
    {
        public InstallSettingsWizard()
        {
            InitializeComponent();
        }
    }
}
