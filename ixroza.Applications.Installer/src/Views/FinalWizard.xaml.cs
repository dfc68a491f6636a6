/*
 * Code-behind for a WPF user control whose constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace ixroza.Applications.Installer.Views
{
    /// <summary>
    ///     Interaktionslogik für FinalWizard.xaml
    /// </summary>
    public partial class FinalWizard : UserControl
    {
        public FinalWizard()
        {
            InitializeComponent();
        }
    }
}
