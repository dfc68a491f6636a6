/*
 * Modal window code-behind that loads its markup and closes itself from a click handler.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace siemens.zallabex.ui.wpf
{
    [ExcludeFromCodeCoverage]
    public partial class ErrorMessageWindow : UXModal
    {
        public ErrorMessageWindow()
        {
            // Builds the markup-defined content; without it the window shows nothing.
            this.InitializeComponent();
        }

        void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
