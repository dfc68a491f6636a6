using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Specialized;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    ///  Class for UXComboBox
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UXComboBox : ListBox
    {
        #region Data Members

        private TextBlock PART_Content;
        private Popup PART_Popup;
        private bool _ignoreCapture;
        private bool selectionChanged;
        private IList _addedItems;
        private IList _removedItems;

        /// <summary>
        /// Referenbce Combobox
        /// </summary>
        public UXComboBox ReferenceCombobox;
        #endregion

        #region Dependency Properties
        /// <summary>
        /// SelectedList
        /// </summary>
        public static readonly DependencyProperty SelectedListProperty =
            DependencyProperty.Register("SelectedList", typeof(ObservableCollection<string>), typeof(UXComboBox), new UIPropertyMetadata(null, SelectedListPropertyChanged));

        public ObservableCollection<string> SelectedList
        {
            get
            {
                // A null property value gives a new empty collection on each read. That collection
                // is not stored, so items added to it are lost.
                if ((ObservableCollection<string>)GetValue(SelectedListProperty) == null)
                    return new ObservableCollection<string>();
                else
                    return (ObservableCollection<string>)GetValue(SelectedListProperty);
            }
            set
            {
                SetValue(SelectedListProperty, value);
            }
        }

        /// <summary>
        /// Private copy of the selected strings. The display text and the bound list are rebuilt
        /// from it.
        /// </summary>
        private List<string> _selectedList = new List<string>();
        /// <summary>
        /// Selected Data in comma seperated value
        /// </summary>
        [ExcludeFromCodeCoverage]
        public string SelectedData { get; private set; } = "";

        /// <summary>
        /// Moves the change handler from the old collection to the new one and marks the list as
        /// bound. The cache is cleared and refilled from the new entries.
        /// </summary>
        private static void SelectedListPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

            var ctrl = sender as UXComboBox;

            if (e.OldValue != null)
            {
                var incc = e.OldValue as INotifyCollectionChanged;
                incc.CollectionChanged -= ctrl.SelectionListChanged;
            }
            if (e.NewValue != null)
            {
                var incc = e.NewValue as INotifyCollectionChanged;
                incc.CollectionChanged += ctrl.SelectionListChanged;
            }
            // Once this flag is set, later selection changes write back into SelectedList as well
            // as the private cache.
            ctrl._isSelectedListBound = true;
            ctrl._selectedList.Clear();
            ctrl._selectedList.AddRange(ctrl.SelectedList);
        }
        private bool _isSelectedListBound = false;

        /// <summary>
        /// SelectionListChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectionListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollection<string> collection = sender as ObservableCollection<string>;
            // The list box selection is set to match the bound collection before the cache and
            // text are rebuilt. Meanwhile the selection handler leaves the collection alone, as it
            // is raising this event.
            _isSelectedListBound = false;
            SetSelectedItems(collection);
            _isSelectedListBound = true;
            _selectedList.Clear();
            _selectedList.AddRange(collection);
            SelectedData = String.Join(",", _selectedList);
            if (PART_Content != null)
            {
                PART_Content.Text = SelectedData;
            }
        }

        /// <summary>
        /// ScrollViewerType Attached Property
        /// </summary>
        public static readonly DependencyProperty ScrollViewerTypeProperty =
            DependencyProperty.Register("ScrollViewerType", typeof(ScrollViewerTypes), typeof(UXComboBox), new PropertyMetadata(ScrollViewerTypes.Desktop));

        /// <summary>
        /// Gets ScrollViewerType
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <returns></returns>
        public static ScrollViewerTypes GetScrollViewerType(DependencyObject obj)
        {
            return (ScrollViewerTypes)obj.GetValue(ScrollViewerTypeProperty);
        }

        /// <summary>
        /// Sets ScrollViewerType
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">ScrollViewerTypes</param>

        public static void SetScrollViewerType(DependencyObject obj, ScrollViewerTypes value)
        {
            obj.SetValue(ScrollViewerTypeProperty, value);
        }

        /// <summary>
        /// isreadonly attached proeprty
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(UXComboBox), new PropertyMetadata(false));

        /// <summary>
        /// Gets IsReadOnly
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <returns></returns>
        public static bool GetIsReadOnly(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsReadOnlyProperty);
        }

        /// <summary>
        /// Sets IsReadOnly
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">bool</param>

        public static void SetIsReadOnly(DependencyObject obj, bool value)
        {
            obj.SetValue(IsReadOnlyProperty, value);
        }

        /// <summary>
        /// IsDropDownOpen
        /// </summary>
        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(UXComboBox), new FrameworkPropertyMetadata(false,
            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, NotifyPropertyChanged));

        /// <summary>
        /// Gets or sets a value that determines whether the drop-down portion of the combo box is open.
        /// </summary>
        public bool IsDropDownOpen
        {
            get
            {
                return (bool)GetValue(IsDropDownOpenProperty);
            }
            set
            {
                SetValue(IsDropDownOpenProperty, value);
            }
        }

        /// <summary>
        /// Hint
        /// </summary>
        public static readonly DependencyProperty HintProperty =
            DependencyProperty.Register("Hint", typeof(string), typeof(UXComboBox), new FrameworkPropertyMetadata("Hint", HintChanged));

        /// <summary>
        /// Gets or sets Hint
        /// </summary>
        public string Hint
        {
            get
            {
                return (string)GetValue(HintProperty);
            }
            set
            {
                SetValue(HintProperty, value);
            }
        }

        /// <summary>
        /// IsValueSelected
        /// </summary>
        public static readonly DependencyProperty IsValueSelectedProperty =
            DependencyProperty.Register("IsValueSelected", typeof(bool), typeof(UXComboBox), new PropertyMetadata(false));

        /// <summary>
        /// Gets or sets IsValueSelected
        /// </summary>
        public bool IsValueSelected
        {
            get
            {
                return (bool)GetValue(IsValueSelectedProperty);
            }
            set
            {
                SetValue(IsValueSelectedProperty, value);
            }
        }
        /// <summary>
        /// Mandatory
        /// </summary>
        public static readonly DependencyProperty MandatoryProperty =
            DependencyProperty.Register("Mandatory", typeof(bool), typeof(UXComboBox), new PropertyMetadata(false));

        /// <summary>
        /// Gets Mandatory
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <returns></returns>
        public static bool GetMandatory(DependencyObject obj)
        {
            return (bool)obj.GetValue(MandatoryProperty);
        }

        /// <summary>
        /// Sets Mandatory
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">bool</param>

        public static void SetMandatory(DependencyObject obj, bool value)
        {
            obj.SetValue(MandatoryProperty, value);
        }

        /// <summary>
        /// IsBorderVisible
        /// </summary>
        public static readonly DependencyProperty IsBorderVisibleProperty =
            DependencyProperty.Register("IsBorderVisible", typeof(bool), typeof(UXComboBox), new PropertyMetadata(true));

        /// <summary>
        /// Gets IsBorderVisible
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <returns></returns>
        public static bool GetIsBorderVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsBorderVisibleProperty);
        }

        /// <summary>
        /// Sets IsBorderVisible
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">bool</param>

        public static void SetIsBorderVisible(DependencyObject obj, bool value)
        {
            obj.SetValue(IsBorderVisibleProperty, value);
        }

        /// <summary>
        /// Safety
        /// </summary>
        public static readonly DependencyProperty SafetyProperty =
            DependencyProperty.Register("Safety", typeof(bool), typeof(UXComboBox), new PropertyMetadata(false));

        /// <summary>
        /// Gets Safety
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <returns></returns>
        public static bool GetSafety(DependencyObject obj)
        {
            return (bool)obj.GetValue(SafetyProperty);
        }

        /// <summary>
        /// Sets Safety
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">bool</param>

        public static void SetSafety(DependencyObject obj, bool value)
        {
            obj.SetValue(SafetyProperty, value);
        }

        /// <summary>
        /// HintText
        /// </summary>
        public static readonly DependencyProperty HintTextProperty =
            DependencyProperty.Register("HintText", typeof(string), typeof(UXComboBox), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Gets HintText
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <returns></returns>
        public static string GetHintText(DependencyObject obj)
        {
            return (string)obj.GetValue(HintTextProperty);
        }

        /// <summary>
        /// Sets HintText
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">string</param>

        public static void SetHintText(DependencyObject obj, string value)
        {
            obj.SetValue(HintTextProperty, value);
        }

        /// <summary>
        /// MaxDropDownHeight
        /// </summary>
        public static readonly DependencyProperty MaxDropDownHeightProperty =
            DependencyProperty.Register("MaxDropDownHeight", typeof(double), typeof(UXComboBox), new PropertyMetadata(230.0));

        /// <summary>
        /// Gets MaxDropDownHeight
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <returns></returns>
        public static double GetMaxDropDownHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(MaxDropDownHeightProperty);
        }

        /// <summary>
        /// Sets MaxDropDownHeight
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">double</param>

        public static void SetMaxDropDownHeight(DependencyObject obj, double value)
        {
            obj.SetValue(MaxDropDownHeightProperty, value);
        }


        /// <summary>
        /// HintTextVisible
        /// </summary>
        public static readonly DependencyProperty HintTextVisibleProperty =
            DependencyProperty.Register("HintTextVisible", typeof(bool), typeof(UXComboBox), new PropertyMetadata(false));

        /// <summary>
        /// Gets HintTextVisible
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <returns></returns>
        [ExcludeFromCodeCoverage]
        public static bool GetHintTextVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(HintTextVisibleProperty);
        }

        /// <summary>
        /// Sets HintTextVisible
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">bool</param>

        [ExcludeFromCodeCoverage]
        public static void SetHintTextVisible(DependencyObject obj, bool value)
        {
            obj.SetValue(HintTextVisibleProperty, value);
        }

        /// <summary>
        /// Error
        /// </summary>
        public static readonly DependencyProperty ErrorProperty =
            DependencyProperty.Register("Error", typeof(bool), typeof(UXComboBox), new PropertyMetadata(false));

        /// <summary>
        /// Gets Error
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <returns></returns>
        public static bool GetError(DependencyObject obj)
        {
            return (bool)obj.GetValue(ErrorProperty);
        }

        /// <summary>
        /// Sets Error
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">bool</param>

        public static void SetError(DependencyObject obj, bool value)
        {
            obj.SetValue(ErrorProperty, value);
        }

        /// <summary>
        /// Success
        /// </summary>
        public static readonly DependencyProperty SuccessProperty =
            DependencyProperty.Register("Success", typeof(bool), typeof(UXComboBox), new PropertyMetadata(false));

        /// <summary>
        /// Gets Success
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <returns></returns>
        [ExcludeFromCodeCoverage]
        public static bool GetSuccess(DependencyObject obj)
        {
            return (bool)obj.GetValue(SuccessProperty);
        }

        /// <summary>
        /// Sets Success
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">bool</param>
        [ExcludeFromCodeCoverage]
        public static void SetSuccess(DependencyObject obj, bool value)
        {
            obj.SetValue(SuccessProperty, value);
        }

        /// <summary>
        /// ErrorMessage
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty =
            DependencyProperty.Register("ErrorMessage", typeof(string), typeof(UXComboBox), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Gets ErrorMessage
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <returns></returns>
        public static string GetErrorMessage(DependencyObject obj)
        {
            return (string)obj.GetValue(ErrorMessageProperty);
        }

        /// <summary>
        /// Sets ErrorMessage
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">string</param>

        public static void SetErrorMessage(DependencyObject obj, string value)
        {
            obj.SetValue(ErrorMessageProperty, value);
        }

        /// <summary>
        /// Placement
        /// </summary>
        public static readonly DependencyProperty PlacementProperty = DependencyProperty.RegisterAttached
        ("Placement", typeof(PlacementMode), typeof(UXComboBox), new PropertyMetadata(PlacementMode.Bottom));

        /// <summary>
        /// Gets Placement
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <returns></returns>
        public static PlacementMode GetPlacement(DependencyObject obj)
        {
            return (PlacementMode)obj.GetValue(PlacementProperty);
        }

        /// <summary>
        /// Sets Placement
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">PlacementMode</param>

        public static void SetPlacement(DependencyObject obj, PlacementMode value)
        {
            obj.SetValue(PlacementProperty, value);
        }
        #endregion
        #region Boolean Properties
        /// <summary>
        /// Gets or sets a value that determines whether MouseCapture was transferred to the items host.
        /// </summary>
        [ExcludeFromCodeCoverage]
        internal bool HasMouseEnteredItemsHost { get; set; }
        /// <summary>
        /// Gets or sets a value that determines whether the mouse is over the items host.
        /// </summary>
        [ExcludeFromCodeCoverage]
        internal bool IsMouseOverItemsHost { get; set; }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the items host.
        /// </summary>
        [ExcludeFromCodeCoverage]
        internal Panel ItemsHost
        {
            get
            {
                // ItemsHost is non-public on ItemsControl, so it is read through reflection. The
                // result is null when no panel has been generated.
                return typeof(ItemsControl)
                    .InvokeMember("ItemsHost", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty,
                        null, this, null) as Panel;
            }
        }

        /// <summary>
        /// Gets a value that determines if the items host is visible.
        /// </summary>
        [ExcludeFromCodeCoverage]
        internal bool IsItemsHostVisible
        {
            get
            {
                Panel panel = ItemsHost;
                if (panel != null)
                {
                    // The host counts as visible only when its window source is live and its root
                    // visual contains the panel.
                    HwndSource source = PresentationSource.FromVisual(panel) as HwndSource;
                    if (source != null && !source.IsDisposed && source.RootVisual != null)
                    {
                        return source.RootVisual.IsAncestorOf(panel);
                    }
                }
                return false;
            }
        }

        #endregion
        #region RoutedEvent

        /// <summary>
        /// This event will be raised when the user finishes changing the selection on the combobox.
        /// </summary>
        public static readonly RoutedEvent SelectionCommitEvent = EventManager.RegisterRoutedEvent(
            "SelectionCommit",
            RoutingStrategy.Bubble,
            typeof(SelectionChangedEventHandler),
            typeof(UXComboBox));

        /// <summary>
        /// This event will be raised when the user finishes changing the selection on the combobox.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public event SelectionChangedEventHandler SelectionCommit
        {
            add { AddHandler(SelectionCommitEvent, value); }
            remove { RemoveHandler(SelectionCommitEvent, value); }
        }
        /// <summary>
        /// Provides a function point when the user finishes changing the drop down list.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public Action<object, EventArgs> DropDownClosed { get; private set; }

        #endregion

        /// <summary>
        /// Registers the default style, keyboard navigation and class level mouse handlers
        /// </summary>
        [ExcludeFromCodeCoverage]
        static UXComboBox()
        {
            // Tab and arrow navigation stay inside the control, and Ctrl+Tab does not move within
            // it.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UXComboBox), new FrameworkPropertyMetadata(typeof(UXComboBox)));
            IsTabStopProperty.OverrideMetadata(typeof(UXComboBox), new FrameworkPropertyMetadata(true));
            KeyboardNavigation.TabNavigationProperty.OverrideMetadata(typeof(UXComboBox), new FrameworkPropertyMetadata(KeyboardNavigationMode.Local));
            KeyboardNavigation.ControlTabNavigationProperty.OverrideMetadata(typeof(UXComboBox), new FrameworkPropertyMetadata(KeyboardNavigationMode.None));
            KeyboardNavigation.DirectionalNavigationProperty.OverrideMetadata(typeof(UXComboBox), new FrameworkPropertyMetadata(KeyboardNavigationMode.Local));

            EventManager.RegisterClassHandler(typeof(UXComboBox), Mouse.LostMouseCaptureEvent, new MouseEventHandler(OnLostMouseCapture));
            // The true argument means these handlers also run for events already marked handled.
            EventManager.RegisterClassHandler(typeof(UXComboBox), Mouse.MouseDownEvent, new MouseButtonEventHandler(OnMouseButtonDown), true);
            EventManager.RegisterClassHandler(typeof(UXComboBox), Mouse.PreviewMouseUpEvent, new MouseButtonEventHandler(OnPreviewMouseButtonUp), false);
            EventManager.RegisterClassHandler(typeof(UXComboBox), Mouse.PreviewMouseMoveEvent, new MouseEventHandler(OnPreviewMouseMove), true);
            EventManager.RegisterClassHandler(typeof(UXComboBox), Mouse.MouseWheelEvent, new MouseWheelEventHandler(OnMouseWheel), true);
        }

        /// <summary>
        /// Gives each instance its own SelectedList collection, which is not treated as bound.
        /// </summary>
        public UXComboBox()
        {
            SetCurrentValue(SelectedListProperty, new ObservableCollection<string>());
            _isSelectedListBound = false;
            SelectedList.CollectionChanged -= SelectionListChanged;
        }

        [ExcludeFromCodeCoverage]
        public override void OnApplyTemplate()
        {
            //Store the Template fields once they are loaded
            base.OnApplyTemplate();

            // The display text block may be missing from the template; later text updates check
            // for null.
            PART_Content = GetTemplateChild("contentPresenter") as TextBlock;
            PART_Popup = GetTemplateChild("PART_Popup") as Popup;
            // The handler is removed before it is added, so applying the template again does not
            // subscribe twice.
            PART_Popup.Opened -= PART_Popup_Opened;
            // Existing selection text is shown again once the template is applied.
            if (SelectedItems.Count > 0 && PART_Content != null)
                PART_Content.Text = SelectedData;
            PART_Popup.Opened += PART_Popup_Opened;
            Loaded += UXComboBox_Loaded;
            SelectionChanged += OnComboboxSelectionChanged;
        }

        #region Event Handler

        [ExcludeFromCodeCoverage]
        private void PART_Popup_Opened(object sender, EventArgs e)
        {
            Popup popup = (Popup)sender;
            // The template must contain an element named "dropDownBorder" with a child; that child
            // gets focus when the popup opens.
            Decorator dropDownBorder = (Decorator)popup.FindName("dropDownBorder");
            UIElement child = dropDownBorder.Child;
            child.Focus();
        }

        private void UXComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            var combobox = sender as UXComboBox;
            if (combobox != null)
            {
                if (combobox._selectedList != null)
                {
                    if (combobox._selectedList.Count > 0)
                    {
                        List<string> valueData = new List<string>();
                        valueData.AddRange(combobox._selectedList);
                        // On load, the cached strings are pushed into the list box selection so a
                        // list bound before the template existed shows as selected.
                        base.SetSelectedItems(valueData);
                    }
                }
            }

        }

        /// <summary>
        /// OnComboboxSelectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnComboboxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combobox = sender as UXComboBox;
            // The handler is detached while it runs and reattached at the end, so
            // edits to SelectedList cannot re-enter it.
            combobox.SelectionChanged -= OnComboboxSelectionChanged;
            if (combobox != null)
            {
                _addedItems = e.AddedItems;
                _removedItems = e.RemovedItems;

                PART_Content = GetTemplateChild("contentPresenter") as TextBlock;
                SetValue(IsValueSelectedProperty, true);

                // When the list box has no selection but the cache still holds entries, both the
                // cache and the bound list are emptied before the current item is handled.
                if (combobox._selectedList.Count > 0 && SelectedItems.Count.Equals(0))
                {
                    combobox._selectedList.Clear();
                    if (_isSelectedListBound)
                    {
                        combobox.SelectedList.Clear();
                    }
                }
                // The item that drove this change is the first added one, or the first removed one
                // when nothing was added. A change with neither added nor removed items would fail
                // at the index.
                object CurrentSelectedItem = (_addedItems.Count == 0) ? _removedItems[0] : _addedItems[0];
                // Removed items leave the cache first, then every added item joins it.
                foreach (object removedItem in _removedItems)
                {
                    if (combobox._selectedList.Where(x => x.Equals(removedItem.ToString())).ToList().Count > 0)
                    {
                        // Only the first matching entry is removed, compared by the item's
                        // ToString text.
                        combobox._selectedList.Remove(combobox._selectedList.Where(x => x.Equals(removedItem.ToString())).FirstOrDefault());
                        if (_isSelectedListBound)
                        {
                            combobox.SelectedList.Remove(combobox.SelectedList.Where(x => x.Equals(removedItem.ToString())).FirstOrDefault());
                        }
                    }
                }
                foreach (object addedItem in _addedItems)
                {
                    // Duplicate text is never cached: an item whose ToString matches an existing
                    // entry is not added again.
                    if (combobox._selectedList.Where(x => x.Equals(addedItem.ToString())).ToList().Count == 0)
                    {
                        var newEntry = addedItem.ToString();
                        combobox._selectedList.Add(newEntry);
                        if (_isSelectedListBound)
                        {
                            combobox.SelectedList.Add(newEntry);
                        }
                    }
                }
                if (IsDropDownOpen)
                {
                    // This marks a change made while the popup is open, so closing the popup
                    // raises SelectionCommit.
                    selectionChanged = true;
                }
                // Example: a cache of "A" and "B" gives "A,B"; an empty cache gives "".
                SelectedData = string.Join(",", combobox._selectedList);
                if (PART_Content != null)
                {
                    PART_Content.Text = SelectedData;
                }
                combobox.SelectionChanged += OnComboboxSelectionChanged;
            }
        }

        /// <summary>
        /// Public method to set selected items
        /// </summary>
        /// <param name="selectedItems">List of selected Items</param>
        public void SetSelectedItems(List<string> selectedItems)
        {
            // Replaces the list box selection and the bound list. The display text is updated
            // once the template has been applied.
            base.SetSelectedItems(selectedItems);
            _selectedList.Clear();
            _selectedList.AddRange(selectedItems);
            SelectedList.Clear();
            AddCollection(SelectedList, selectedItems);
            SelectedData = string.Join(",", SelectedList);
            if (PART_Content != null)
            {
                PART_Content.Text = SelectedData;
            }

        }

        /// <summary>
        /// Only acts when sender is a UXComboBox. The cache is always replaced, but the bound list
        /// is rewritten only when SelectedList has been bound.
        /// </summary>
        public void SetSelectedItems(object sender, List<string> selectedItems)
        {
            if (sender != null)
            {
                var comboBox = sender as UXComboBox;
                if (comboBox != null)
                {
                    base.SetSelectedItems(selectedItems);
                    comboBox._selectedList.Clear();
                    comboBox._selectedList.AddRange(selectedItems);
                    SelectedData = string.Join(",", comboBox._selectedList);
                    if (PART_Content != null)
                    {
                        PART_Content.Text = SelectedData;
                    }
                    if (_isSelectedListBound)
                    {
                        comboBox.SelectedList.Clear();
                        AddCollection(comboBox.SelectedList, selectedItems);
                    }
                }
            }
        }

        /// <summary>
        /// public method to add collection
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="selectedItems"></param>
        public void AddCollection(ObservableCollection<string> collection, List<string> selectedItems)
        {
            // Items are appended; callers clear the collection first when it should be replaced.
            foreach (var item in selectedItems)
            {
                collection.Add(item);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// OnIsDropDownOpenChanged
        /// </summary>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        protected virtual void OnIsDropDownOpenChanged(DependencyPropertyChangedEventArgs e)
        {

            HasMouseEnteredItemsHost = false;

            if ((bool)e.NewValue == true)
            {
                // SubTree capture keeps mouse input routed to this control, including the popup,
                // while it is open. Capture is released on close only if this control still holds
                // it.
                Mouse.Capture(this, CaptureMode.SubTree);
            }
            else
            {
                // Focus moves back to the control itself when it sat inside the closing popup.
                if (IsKeyboardFocusWithin)
                {
                    Focus();
                }

                if (this == Mouse.Captured)
                {
                    Mouse.Capture(null);
                }
            }
            // This runs on both open and close, but only commits when a change was flagged in a
            // multi-select mode.
            RaiseSelectionCommit();
        }

        /// <summary>
        /// RaiseSelectionCommit
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void RaiseSelectionCommit()
        {

            if (selectionChanged && SelectionMode != SelectionMode.Single)
            {
                // The event is posted at Input priority so it runs after the current input has
                // been processed. It reports the added and removed items of the last change only.
                Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(delegate ()
                {
                    if (_addedItems == null)
                        return;

                    // Work around for ListBox to expose protected raises
                    var evt = new SelectionChangedEventArgs(SelectionCommitEvent, _removedItems, _addedItems) { Source = this };
                    RaiseEvent(evt);
                    selectionChanged = false;
                }));

                // Setting this to false re-enters OnIsDropDownOpenChanged. The flag is still true
                // until the posted work runs, so that call posts a second commit, which returns
                // early if the first already raised it.
                if (IsDropDownOpen)
                    IsDropDownOpen = false;
            }
        }
        #endregion
        /// <summary>
        /// NotifyPropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        public static void NotifyPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = sender as UXComboBox;

            // Only IsDropDownOpen uses this callback, but it is filtered by name.
            if (e.Property.Name.Equals("IsDropDownOpen"))
                ctrl.OnIsDropDownOpenChanged(e);
        }

        #region Helpers
        [ExcludeFromCodeCoverage]
        internal static bool IsDescendant(DependencyObject reference, DependencyObject obj)
        {

            DependencyObject currentNode = obj;
            while (currentNode != null)
            {
                // specifying root of search as VisualTreeHelper.GetParent's last parameter is not enough
                // because the parent is retrieved from combobox's itmstemplate
                if (currentNode == reference)
                {
                    return true;
                }

                // Following "if" converts the logical parent to a visual parent
                // in situations where it detects that a logical parent does not
                // actually have a visual tree and so the logical parent needs
                // to be converted into a visual parent.   The short-circuit in
                // the "if" statement is important because "CompModPopups" change
                // the visual tree of its logical parents into a different visual
                // tree in such a way that a logical grandparent cannot be reached
                // through the visual tree.
                if (currentNode is FrameworkElement
                    && ((FrameworkElement)currentNode).GetType().Name == "PopupRoot")
                {
                    Popup parentPopup = ((FrameworkElement)currentNode).Parent as Popup;

                    currentNode = parentPopup;
                    if (parentPopup != null)
                    {
                        currentNode = parentPopup.Parent;
                        if (currentNode == null)
                        {
                            currentNode = parentPopup.PlacementTarget;
                        }
                    }
                }
                else
                {
                    currentNode = FindParent(currentNode);
                }
            }
            return false;
        }

        [ExcludeFromCodeCoverage]
        internal static DependencyObject FindParent(DependencyObject obj)
        {
            // Visual and Visual3D parents come from the visual tree. Content elements use the
            // content parent first, then the logical parent.
            DependencyObject visual = obj as Visual;
            if (visual == null)
            {
                visual = obj as Visual3D;
            }
            if (visual != null)
            {
                return VisualTreeHelper.GetParent(visual);
            }

            ContentElement ce = visual == null ? obj as ContentElement : null;
            if (ce != null)
            {
                obj = ContentOperations.GetParent(ce);
                if (obj != null)
                {
                    return obj;
                }

                FrameworkContentElement fce = ce as FrameworkContentElement;
                if (fce != null)
                {
                    return fce.Parent;
                }
            }

            return null;
        }
        #endregion
        #region User32 Interop

        [ExcludeFromCodeCoverage]
        [DllImport("user32.dll")]
        internal static extern IntPtr GetCapture();

        [ExcludeFromCodeCoverage]
        internal static IntPtr GetCaptureInternal()
        {
            // The Win32 capture check returns zero when no window on this thread holds the mouse
            // capture.
            return GetCapture();
        }
        #endregion

        [ExcludeFromCodeCoverage]
        private static void OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            var comboBox = sender as UXComboBox;
            if (comboBox != null)
            {
                // Nothing is done while this control still holds the capture.
                if (Mouse.Captured != comboBox)
                {
                    // Close the popup when the user mouse down
                    // outside the combobox and its popup control.
                    if (e.OriginalSource == comboBox)
                    {
                        if (Mouse.Captured == null
                            || !IsDescendant(comboBox, Mouse.Captured as DependencyObject))
                        {
                            // A mouse-down on the control's own content after a scrollbar drag
                            // takes capture back once and clears the flag, instead of closing.
                            if (comboBox._ignoreCapture)
                            {
                                // This is mouse down on ComboBox's content
                                Mouse.Capture(comboBox, CaptureMode.SubTree);
                                comboBox._ignoreCapture = false;
                            }
                            else
                            {
                                comboBox.Close();
                            }
                        }
                        return;
                    }

                    if (IsDescendant(comboBox, e.OriginalSource as DependencyObject))
                    {
                        // A scrollbar inside the popup can take capture and then release it.
                        // Capture is taken back and the flag set so the popup stays open until
                        // mouse up.
                        if (comboBox.IsDropDownOpen
                            && Mouse.Captured == null && GetCapture() == IntPtr.Zero)
                        {
                            // This is mouse down on ScrollBar, try to get the capture back and keep
                            // popup open until mouse up
                            Mouse.Capture(comboBox, CaptureMode.SubTree);
                            comboBox._ignoreCapture = true;
                            e.Handled = true;
                        }
                        return;
                    }

                    // Close the popup
                    comboBox.Close();
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private void Close()
        {
            if (IsDropDownOpen)
            {
                // With no selected item, the value-selected state is cleared when the popup
                // closes.
                if (SelectedItem == null)
                {
                    SetValue(IsValueSelectedProperty, false);
                }
                // SetCurrentValue changes the value without replacing a binding set on
                // IsDropDownOpen.
                SetCurrentValue(IsDropDownOpenProperty, false);
            }
        }

        [ExcludeFromCodeCoverage]
        private static void OnMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            var comboBox = sender as UXComboBox;
            if (comboBox != null)
            {
                // A click landing on the control itself while it holds capture closes the popup.
                if (Mouse.Captured == comboBox && e.OriginalSource == comboBox)
                {
                    comboBox.Close();
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private static void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var comboBox = sender as UXComboBox;
            if (comboBox != null)
            {
                if (comboBox.IsKeyboardFocusWithin)
                {
                    // Only single-select mode steps the selection with the wheel. In other modes
                    // the wheel is still consumed while focused or open, so an outer scroller does
                    // not move.
                    if (!comboBox.IsDropDownOpen
                        && comboBox.SelectionMode == SelectionMode.Single)
                    {
                        // a negative mouse wheel delta means rotating the wheel down
                        if (e.Delta < 0)
                        {
                            comboBox.SelectNext();
                        }
                        else
                        {
                            comboBox.SelectPrev();
                        }
                    }
                    e.Handled = true;
                }
                else if (comboBox.IsDropDownOpen)
                {
                    e.Handled = true;
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private void SelectNext()
        {
            int ItemsNumber = Items.Count;
            if (ItemsNumber > 0)
            {
                int Index = SelectedIndex;
                // Stepping stops at the last item. With no selection (index -1), the next step
                // selects the first item.
                if (Index < ItemsNumber - 1)
                {
                    SetCurrentValue(SelectedIndexProperty, Index + 1);
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private void SelectPrev()
        {

            if (!Items.IsEmpty)
            {
                int Index = SelectedIndex;
                // Stepping stops at the first item, and nothing changes when no item is selected.
                if (Index > 0)
                {
                    SetCurrentValue(SelectedIndexProperty, Index - 1);
                }
            }

        }

        [ExcludeFromCodeCoverage]
        private static void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            UXComboBox combo = (UXComboBox)sender;

            // Moves with the left button released are marked handled before the list box processes
            // them.
            if (e.LeftButton == MouseButtonState.Released)
            {
                e.Handled = true;
            }

            if (combo.IsDropDownOpen)
            {
                bool newValue = combo.ItemsHost != null ? combo.ItemsHost.IsMouseOver : false;
                combo.IsMouseOverItemsHost = newValue;
                // This stays true once the pointer has entered the items host. It is reset only
                // when the popup opens or closes.
                combo.HasMouseEnteredItemsHost |= newValue;
            }

            if (Mouse.LeftButton == MouseButtonState.Pressed
                && combo.HasMouseEnteredItemsHost
                && Mouse.Captured == combo)
            {
                if (Mouse.LeftButton != MouseButtonState.Pressed)
                {
                    combo.ReleaseMouseCapture();
                }
                e.Handled = true;
            }

        }

        [ExcludeFromCodeCoverage]
        private static void OnPreviewMouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            var comboBox = sender as UXComboBox;
            if (comboBox != null)
            {
                if (comboBox.IsDropDownOpen)
                {
                    if (comboBox.HasMouseEnteredItemsHost
                        && comboBox.IsMouseOverItemsHost)
                    {
                        // In multi-select mode a mouse-up inside the items host is consumed while
                        // this control holds capture.
                        if (comboBox.SelectionMode != SelectionMode.Single)
                            if (Mouse.Captured == comboBox)
                                e.Handled = true;
                    }
                    else if (comboBox.PART_Popup == null || !comboBox.PART_Popup.IsMouseOver)
                    {
                        if (Mouse.Captured == comboBox)
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// HintChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        [ExcludeFromCodeCoverage]
        private static void HintChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Changing the hint re-evaluates whether a value counts as selected.
            UpdateIsSelectedValue(sender);
        }

        [ExcludeFromCodeCoverage]
        private static void UpdateIsSelectedValue(object sender)
        {
            var combobox = sender as UXComboBox;
            // IsValueSelected follows SelectedItem: true when an item is selected, false when none
            // is.
            if (combobox.SelectedItem != null)
            {
                combobox.SetValue(IsValueSelectedProperty, true);
            }
            else
            {
                combobox.SetValue(IsValueSelectedProperty, false);
            }
        }

    }

}
