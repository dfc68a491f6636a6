using System.Windows;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Carries the page before and after a change of UXPagination.CurrentPage.
    /// </summary>
    public class PaginationChangedEventArgs : RoutedEventArgs
    {
        public PaginationChangedEventArgs(int oldPage, int newPage)
        {
            OldPage = oldPage;
            NewPage = newPage;
        }

        public int OldPage { get; }

        public int NewPage { get; }
    }
}
