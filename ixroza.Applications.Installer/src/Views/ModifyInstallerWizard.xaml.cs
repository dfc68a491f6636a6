/*
 * Loads its XAML markup, and its click handler calls RaiseAllCommandsCanExecuteChanged on the
 * DataContext when that is an ApplicationViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using ixroza.Applications.Installer.ViewModels;

namespace ixroza.Applications.Installer.Views
{
    /// <summary>
    /// Interaction logic for ModifyInstallerWizard.xaml
    /// </summary>
    public partial class ModifyInstallerWizard : UserControl
    {
        public ModifyInstallerWizard()
        {
            InitializeComponent();
        }
     
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // A null DataContext or one that is not an ApplicationViewModel gives null here, so
            // the call below is skipped.
            var applicationViewModel = DataContext as ApplicationViewModel;
            applicationViewModel?.RaiseAllCommandsCanExecuteChanged();
        }
    }
}
