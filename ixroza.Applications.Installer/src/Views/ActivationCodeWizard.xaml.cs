/*
 * Code-behind for a WPF user control; its constructor only loads the XAML markup and holds no
 * logic or state.
 */
using System.Windows.Controls;

namespace ixroza.Applications.Installer.Views
{
    /// <summary>
    ///     Interaktionslogik für ActivationCodeWizard.xaml
    /// </summary>
    public partial class ActivationCodeWizard : UserControl
    {
        public ActivationCodeWizard()
        {
            InitializeComponent();
        }

    }
}
