using System.Windows.Controls;

namespace ixroza.Applications.Installer.Views
{
    /// <summary>
    ///     Interaction logic for RestartWizard.xaml
    /// </summary>
    public partial class RestartWizard : UserControl
    {
        /// <summary>
        /// Builds the reboot status and details texts with the restart button; has no other logic.
        /// </summary>
        public RestartWizard()
        {
            InitializeComponent();
        }
    }
}
