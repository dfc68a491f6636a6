using System.Windows.Controls;

namespace ixroza.Applications.Installer.Views
{
    /// <summary>
    ///     Interaction logic for UninstallWizard.xaml
    /// </summary>
    public partial class UninstallWizard : UserControl
    {
        /// <summary>
        /// Builds the uninstall description with the uninstall and cancel buttons; has no other logic.
        /// </summary>
        public UninstallWizard()
        {
            InitializeComponent();
        }
    }
}
