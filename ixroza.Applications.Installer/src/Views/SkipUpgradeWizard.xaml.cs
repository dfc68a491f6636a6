using System.Windows.Controls;

namespace ixroza.Applications.Installer.Views
{
    /// <summary>
    ///     Interaction logic for SkipUpgradeWizard.xaml
    /// </summary>
    public partial class SkipUpgradeWizard : UserControl
    {
        /// <summary>
        /// Builds the reinstallation texts with the continue and cancel buttons; has no other logic.
        /// </summary>
        public SkipUpgradeWizard()
        {
            InitializeComponent();
        }
    }
}
