using System.Windows.Controls;

namespace ixroza.Applications.Installer.Views
{
    /// <summary>
    ///     Interaction logic for RegistrationWizard.xaml
    /// </summary>
    public partial class RegistrationWizard : UserControl
    {
        /// <summary>
        /// Builds the registration fields with the register and cancel buttons; has no other logic.
        /// </summary>
        public RegistrationWizard()
        {
            InitializeComponent();
        }
    }
}
