namespace ixroza.Applications.Installer.MessageBoxHandling.ViewModels.Helper
{
    /// <summary>
    /// Lets the view model open its window through this interface, so a different implementation
    /// can be set through MessageBoxWrapper.
    /// </summary>
    internal interface IMessageBoxWrapper
    {
        /// <summary>
        ///     related window operation for wrapping
        /// </summary>
        /// <param name="messageBoxViewModel">message box view model</param>
        /// <returns></returns>
        bool? ShowDialog(MessageBoxViewModel messageBoxViewModel);

    }

}
