using System.Windows.Controls;

namespace ixroza.Applications.Installer.Views
{
    /// <summary>
    ///     Interaction logic for WelcomeWizard.xaml
    /// </summary>
    public partial class WelcomeWizard : UserControl
    {
        /// <summary>
        /// Builds the welcome texts with the continue and cancel buttons; has no other logic.
        /// </summary>
        public WelcomeWizard()
        {
            InitializeComponent();
        }
    }
}
