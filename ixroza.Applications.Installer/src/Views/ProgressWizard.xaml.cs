/*
 * Code-behind for a WPF user control whose constructor only loads the XAML markup and runs nothing
 * else.
 */
using System.Windows.Controls;

namespace ixroza.Applications.Installer.Views
{
    /// <summary>
    ///     Interaktionslogik für ProgressWizard.xaml
    /// </summary>
    public partial class ProgressWizard : UserControl
    {
        public ProgressWizard()
        {
            InitializeComponent();
        }
    }
}
