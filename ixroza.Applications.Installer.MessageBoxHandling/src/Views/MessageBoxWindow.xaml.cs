using System.Windows;

namespace ixroza.Applications.Installer.MessageBoxHandling.Views
{
    /// <summary>
    ///     Interaction logic for MessageBoxWindow.xaml
    /// </summary>
    public partial class MessageBoxWindow : Window
    {
        /// <summary>
        ///     the constructor function of MessageBoxWindow class
        /// </summary>
        public MessageBoxWindow()
        {
            // Must run before any property is set so the named XAML elements exist.
            InitializeComponent();
            // auto adjust the foot vertical position according to content length
            SizeToContent = SizeToContent.Height;
        }

        /// <summary>
        ///     the event handler when user clicks the second button or the close button of message box
        /// </summary>
        /// <param name="sender">the event sender</param>
        /// <param name="e">the event arguments</param>
        internal void SecondButtonEventHandler(object sender, RoutedEventArgs e)
        {
            // Choice Reject
            DialogResult = false;
            // close the dialog window
            Close();
        }

        /// <summary>
        ///     the event handler when user clicks the first button of message box
        /// </summary>
        /// <param name="sender">the event sender</param>
        /// <param name="e">the event arguments</param>
        internal void FirstEventHandler(object sender, RoutedEventArgs e)
        {
            // Choice Accept
            DialogResult = true;
            // close the dialog window
            Close();
        }
    }
}
