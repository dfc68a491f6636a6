using System.Windows.Controls;

namespace ixroza.Applications.Installer.Views
{
    /// <summary>
    ///     Interaction logic for UpdateWizard.xaml
    /// </summary>
    public partial class UpdateWizard : UserControl
    {
        /// <summary>
        /// Builds the installed and update version texts with the update and cancel buttons; has no other logic.
        /// </summary>
        public UpdateWizard()
        {
            InitializeComponent();
        }
    }
}
