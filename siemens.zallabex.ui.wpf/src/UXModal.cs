using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Base window of the library's dialogs (ErrorMessageWindow): opens in the middle of the
    /// screen and stays out of the taskbar.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UXModal : Window
    {
        public UXModal()
        {
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }
}
