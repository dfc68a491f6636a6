/*
 * Loads the control's XAML markup and flips EulaCheckBox's state whenever the handler below
 * receives a preview mouse press.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace ixroza.Applications.Installer.Views
{
    /// <summary>
    ///     Interaktionslogik für EulaRegistrationWizard.xaml
    /// </summary>
    public partial class EulaRegistrationWizard : UserControl
    {
        public EulaRegistrationWizard()
        {
            InitializeComponent();
        }
        private void EulaCheckBoxContent_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // IsChecked is a nullable bool, so negating null leaves it null, and e is not marked
            // handled.
            EulaCheckBox.IsChecked = !EulaCheckBox.IsChecked;
        }
    }
}
