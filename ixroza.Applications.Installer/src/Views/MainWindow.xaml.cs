using System.Windows;

namespace ixroza.Applications.Installer.Views
{
    /// <summary>
    /// The installer's window; it shows the wizard page the view model holds in CurrentWizard.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
