/*
 * Shows a page selector as a list box of UXPaginationItem entries, which are page numbers with
 * "..." gaps, and rebuilds the list whenever Pages or CurrentPage changes. GetPaginationSequence
 * decides which numbers appear, and LoadPageItems turns them into items. The property callbacks
 * then select the item matching CurrentPage. Choosing an item, by click or through the Next and
 * Prev commands that shift SelectedIndex, writes its number back to CurrentPage. That rebuilds the
 * list and raises PageNumberChanged and PageNumberChangedCommand, and the unchanged-value check
 * stops this loop after one round.
 */
namespace siemens.zallabex.ui.wpf
{
    using siemens.zallabex.ui.fonts;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Controls.Primitives;

    public class UXPagination : ListBox
    {
        #region Properties
        public int Pages
        {
            get { return (int)GetValue(PagesProperty); }
            set { SetValue(PagesProperty, value); }
        }
        /// <summary>
        /// Defaults to 1, which yields no items. Any change rebuilds the items and reselects the
        /// current page, but raises no page-changed notification.
        /// </summary>
        public static readonly DependencyProperty PagesProperty = DependencyProperty.Register("Pages", typeof(int), typeof(UXPagination), new FrameworkPropertyMetadata(1, new PropertyChangedCallback(NotifyPropertyChanged)));

        public int? CurrentPage
        {
            get { return (int?)GetValue(CurrentPageProperty); }
            set { SetValue(CurrentPageProperty, value); }
        }
        /// <summary>
        /// Nullable with a default of 1. A change rebuilds the items and raises PageNumberChanged
        /// plus PageNumberChangedCommand.
        /// </summary>
        public static readonly DependencyProperty CurrentPageProperty = DependencyProperty.Register("CurrentPage", typeof(int?), typeof(UXPagination), new PropertyMetadata(1, new PropertyChangedCallback(NotifyPropertyChanged)));

        public static readonly DependencyProperty PageNumberChangedCommandProperty = DependencyProperty.Register("PageNumberChangedCommand", typeof(ICommand), typeof(UXPagination), new PropertyMetadata(null));
        #endregion Properties

        #region Events
        // Create a custom routed event
        public static readonly RoutedEvent PageNumberChangedEvent = EventManager.RegisterRoutedEvent("PageNumberChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UXPagination));

        // Provide CLR accessors for the event
        public event RoutedEventHandler PageNumberChanged
        {
            add { AddHandler(PageNumberChangedEvent, value); }
            remove { RemoveHandler(PageNumberChangedEvent, value); }
        }

        public ICommand PageNumberChangedCommand
        {
            get { return (ICommand)GetValue(PageNumberChangedCommandProperty); }
            set { SetValue(PageNumberChangedCommandProperty, value); }
        }
        #endregion Events

        public static readonly RoutedCommand NextCommand = new RoutedCommand("NextCommand", typeof(UXPagination));
        public static readonly RoutedCommand PrevCommand = new RoutedCommand("PrevCommand", typeof(UXPagination));

        [ExcludeFromCodeCoverage]
        static UXPagination()
        {
            // Makes the theme style keyed by this type the default template.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(UXPagination), new FrameworkPropertyMetadata(typeof(UXPagination)));

            // Class-level bindings let any instance handle Next and Prev without per-instance
            // CommandBindings.
            CommandManager.RegisterClassCommandBinding(typeof(UXPagination), new CommandBinding(NextCommand, ExecuteNextCommand, CanExecuteNextCommand));
            CommandManager.RegisterClassCommandBinding(typeof(UXPagination), new CommandBinding(PrevCommand, ExecutePrevCommand, CanExecutePrevCommand));
        }

        #region Events

        [ExcludeFromCodeCoverage]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (this.CurrentPage.HasValue && this.CurrentPage.Value == 1)
            {
                // On page 1 the first item is page 1, so selecting index 0 marks it without a
                // lookup.
                SelectedIndex = Items.Count > 0 ? 0 : -1;
            }
        }

        [ExcludeFromCodeCoverage]
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedIndex < 0)
            {
                if (Items.Count > 0)
                {
                    // When selection is cleared while items exist, the first item is reselected.
                    // During Items.Clear the count is 0, so nothing is selected until the rebuild
                    // reselects the current page.
                    SetCurrentValue(ListBox.SelectedIndexProperty, 0);
                }
                return;
            }

            UXPaginationItem xPageItem = SelectedItem as UXPaginationItem;
            // Setting CurrentPage rebuilds Items around the new page and reselects it through
            // OnCurrentPageChanged.
            // Ellipsis items carry no page number and leave CurrentPage as it was.
            if (!int.TryParse(xPageItem.Content.ToString(), out int selectedPage)) return;
            // Setting an unchanged page does not run the change callback, so reselection during a
            // rebuild does not rebuild again.
            this.CurrentPage = selectedPage;
            // Prompts Next/Prev CanExecute to be re-evaluated against the new SelectedIndex.
            CommandManager.InvalidateRequerySuggested();
        }
        #endregion Events

        #region private methods
        /// <summary>
        /// Returns at most seven entries: ints for pages and "..." strings for gaps. Up to 7 pages
        /// lists them all. With 10 pages, current 3 gives 1,2,3,4,5,...,10; current 6 gives
        /// 1,...,5,6,7,...,10; current 8 gives 1,...,6,7,8,9,10. A null currentPage fails every
        /// comparison and takes the last branch.
        /// </summary>
        public static List<Object> GetPaginationSequence(int? currentPage, int lastPage)
        {
            List<Object> objects = new List<Object>();
            if (lastPage > 1 && lastPage <= 7)
            {
                for (int i = 1; i <= lastPage; i++) objects.Add(i);
                return objects;
            }
            if (lastPage > 7 && currentPage < 5)
            {
                for (int i = 1; i <= 5; i++) objects.Add(i);
                objects.Add("...");
                objects.Add(lastPage);
                return objects;
            }
            // The middle window needs room for one neighbour on each side plus a gap before
            // lastPage, hence lastPage - 4 as the upper bound.
            if (lastPage > 7 && currentPage >= 5 && currentPage <= lastPage - 4)
            {
                objects.Add(1);
                objects.Add("...");
                for (int i = currentPage.Value - 1; i <= currentPage + 1; i++) objects.Add(i);
                objects.Add("...");
                objects.Add(lastPage);
                return objects;
            }
            objects.Add(1);
            objects.Add("...");
            for (int i = lastPage - 4; i <= lastPage; i++) objects.Add(i);
            return objects;
        }
        #endregion private methods

        #region Commands
        [ExcludeFromCodeCoverage]
        private static void CanExecuteNextCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            UXPagination xPagination = sender as UXPagination;
            if (xPagination != null)
            {
                // Next is enabled only while a later item exists. If the sender is not a
                // pagination control, CanExecute stays false but the event is still marked
                // handled.
                e.CanExecute = xPagination.SelectedIndex < (xPagination.Items.Count - 1);
            }
            e.Handled = true;
        }
        [ExcludeFromCodeCoverage]
        private static void ExecuteNextCommand(object sender, ExecutedRoutedEventArgs e)
        {
            UXPagination xPagination = sender as UXPagination;
            // Moves selection by one item; OnSelectionChanged then turns the selected item into
            // CurrentPage.
            if (xPagination != null) xPagination.SetCurrentValue(ListBox.SelectedIndexProperty, xPagination.SelectedIndex + 1);
            e.Handled = true;
        }

        [ExcludeFromCodeCoverage]
        private static void CanExecutePrevCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            UXPagination xPagination = sender as UXPagination;
            if (xPagination != null)
            {
                // Prev is enabled only while an earlier item exists.
                e.CanExecute = xPagination.SelectedIndex > 0;
            }
            e.Handled = true;
        }
        [ExcludeFromCodeCoverage]
        private static void ExecutePrevCommand(object sender, ExecutedRoutedEventArgs e)
        {
            UXPagination xPagination = sender as UXPagination;
            if (xPagination != null) xPagination.SetCurrentValue(ListBox.SelectedIndexProperty, xPagination.SelectedIndex - 1);
            e.Handled = true;
        }
        #endregion Commands

        #region PrivateMethods
        [ExcludeFromCodeCoverage]
        private void OnNotifyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (e.Property.Name)
            {
                case "Pages":
                    // The rebuild uses the existing CurrentPage, then selects the item whose
                    // number equals it, if that page is shown.
                    LoadPageItems(this.Pages);
                    foreach (var item in Items)
                    {
                        UXPaginationItem xPageItem = item as UXPaginationItem;
                        if (int.TryParse(xPageItem.Content.ToString(), out int pageNumber) && pageNumber == this.CurrentPage)
                        {
                            xPageItem.IsSelected = true;
                        }
                    }
                    break;
                case "CurrentPage":
                    OnCurrentPageChanged(e);
                    break;
                default:
                    break;
            }
        }
        [ExcludeFromCodeCoverage]
        private void OnCurrentPageChanged(DependencyPropertyChangedEventArgs e)
        {
            int? oldValue = (int?)e.OldValue;
            int? newValue = (int?)e.NewValue;
            // Guards against re-raising the event and rebuilding when the value did not actually
            // change.
            if (newValue != oldValue)
            {
                // Items must be rebuilt before selecting, because the window of visible numbers
                // depends on the new page.
                LoadPageItems(this.Pages);
                foreach (var item in Items)
                {
                    UXPaginationItem xPageItem = item as UXPaginationItem;
                    if (int.TryParse(xPageItem.Content.ToString(), out int pageNumber) && pageNumber == newValue)
                    {
                        xPageItem.IsSelected = true;
                    }
                }

                // Null old or new values are reported as page 1.
                PaginationChangedEventArgs newEventArgs = new PaginationChangedEventArgs(oldValue.HasValue ? oldValue.Value : 1, this.CurrentPage == null ? 1 : this.CurrentPage.Value)
                {
                    RoutedEvent = UXPagination.PageNumberChangedEvent,
                    Source = this
                };
                // Raise the event, which will bubble up through the element tree.
                this.RaiseEvent(newEventArgs);
                // Execute Command
                if (this.PageNumberChangedCommand != null && this.PageNumberChangedCommand.CanExecute(newValue))
                {
                    // The command receives the raw new value, which may be null.
                    PageNumberChangedCommand.Execute(newValue);
                }
            }
        }
        [ExcludeFromCodeCoverage]
        private void LoadPageItems(int pages)
        {
            UXPagination uiPagination = this as UXPagination;
            uiPagination.Items.Clear();
            // With one page or fewer the list stays empty.
            if (pages > 1)
            {
                List<Object> objects = UXPagination.GetPaginationSequence(this.CurrentPage, pages);
             
                foreach (var o in objects)
                {
                    UXPaginationItem xPageItem = new UXPaginationItem();
                    // Ellipsis items are not hit-testable, so a click cannot select a gap.
                    if (o.Equals("..."))
                    {
                        xPageItem.IsHitTestVisible = false;
                    }
                    xPageItem.SetValue(UXPaginationItem.ContentProperty, o);
                    uiPagination.Items.Add(xPageItem);
                }
            }
        }
        [ExcludeFromCodeCoverage]
        private static void NotifyPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            UXPagination uiPagination = sender as UXPagination;
            // Shared static callback for both properties; it forwards to the instance so the
            // switch can dispatch by property name.
            uiPagination.OnNotifyPropertyChanged(e);
        }
        #endregion PrivateMethods
    }
}
