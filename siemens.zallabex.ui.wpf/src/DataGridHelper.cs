using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Holds attached properties and static routed-event handlers for DataGrid templates; every
    /// member is static, so the class itself carries no state.
    /// </summary>
    public class DataGridHelper : DependencyObject
    {
        #region Constructor

        /// <summary>
        /// Protected so the class cannot be created directly from outside; all use goes through the
        /// static members.
        /// </summary>
        protected DataGridHelper()
        {
        }

        #endregion

        #region Handlers

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void Checked_Executed(object sender, RoutedEventArgs e)
        {
            // A sender that is not a CheckBox is ignored, so only CheckBox events reach the
            // command.
            if (sender is CheckBox chkBox) {
                // The command lives on the enclosing DataGrid, not on the CheckBox, so the visual
                // tree is walked upward to find it.
                var dataGrid = VisualTreeFacade.TryFindParent<DataGrid>(chkBox);
                // CanExecute is always asked with null while Execute gets the CheckBox, so a
                // command whose CanExecute depends on its parameter sees a different value in each
                // call.
                if (GetCheckedCommand(dataGrid) != null && GetCheckedCommand(dataGrid).CanExecute(null)) {
                    // The CheckBox itself is passed as the parameter, which lets the command read
                    // its IsChecked state and DataContext.
                    GetCheckedCommand(dataGrid).Execute(chkBox);
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void UnChecked_Executed(object sender, RoutedEventArgs e)
        {
            // Same pattern as the Checked handler, routed to the UnCheckedCommand found on the
            // parent grid.
            if (sender is CheckBox chkBox) {
                var dataGrid = VisualTreeFacade.TryFindParent<DataGrid>(chkBox);
                // The getter is read up to three times; each read goes back to the grid's current
                // property value.
                if (GetUnCheckedCommand(dataGrid) != null && GetUnCheckedCommand(dataGrid).CanExecute(null)) {
                    GetUnCheckedCommand(dataGrid).Execute(chkBox);
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void Indeterminate_Executed(object sender, RoutedEventArgs e)
        {
            // Handles the third CheckBox state and is only raised when the CheckBox has
            // three-state enabled.
            if (sender is CheckBox chkBox) {
                var dataGrid = VisualTreeFacade.TryFindParent<DataGrid>(chkBox);
                if (GetIndeterminateCommand(dataGrid) != null && GetIndeterminateCommand(dataGrid).CanExecute(null)) {
                    GetIndeterminateCommand(dataGrid).Execute(chkBox);
                }
            }
        }

        // Header Commands

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void HeaderChecked_Executed(object sender, RoutedEventArgs e)
        {
            // Header CheckBoxes use their own set of commands, so a header click never triggers
            // the row commands.
            if (sender is CheckBox headerCheckBox) {
                var dataGrid = VisualTreeFacade.TryFindParent<DataGrid>(headerCheckBox);
                // When no HeaderCheckedCommand is set on the grid, the event does nothing.
                if (GetHeaderCheckedCommand(dataGrid) != null && GetHeaderCheckedCommand(dataGrid).CanExecute(null)) {
                    GetHeaderCheckedCommand(dataGrid).Execute(headerCheckBox);
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void HeaderUnChecked_Executed(object sender, RoutedEventArgs e)
        {
            // Mirrors the header Checked handler for the unchecked state.
            if (sender is CheckBox headerCheckBox) {
                var dataGrid = VisualTreeFacade.TryFindParent<DataGrid>(headerCheckBox);
                if (GetHeaderUnCheckedCommand(dataGrid) != null && GetHeaderUnCheckedCommand(dataGrid).CanExecute(null)) {
                    GetHeaderUnCheckedCommand(dataGrid).Execute(headerCheckBox);
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void HeaderIndeterminate_Executed(object sender, RoutedEventArgs e)
        {
            // Mirrors the header Checked handler for the indeterminate state.
            if (sender is CheckBox headerCheckBox) {
                var dataGrid = VisualTreeFacade.TryFindParent<DataGrid>(headerCheckBox);
                if (GetHeaderIndeterminateCommand(dataGrid) != null && GetHeaderIndeterminateCommand(dataGrid).CanExecute(null)) {
                    GetHeaderIndeterminateCommand(dataGrid).Execute(headerCheckBox);
                }
            }
        }

        // SubRow Commands

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void SubRowChecked_Executed(object sender, RoutedEventArgs e)
        {
            // Sub-row CheckBoxes resolve to the nearest DataGrid above them, which for a nested
            // grid is the inner grid, not the outer one.
            if (sender is CheckBox chkValue) {
                var dataGrid = VisualTreeFacade.TryFindParent<DataGrid>(chkValue);
                // The SubRow commands must be set on the grid that directly contains the sub-row
                // CheckBox.
                if (GetSubRowCheckedCommand(dataGrid) != null && GetSubRowCheckedCommand(dataGrid).CanExecute(null)) {
                    GetSubRowCheckedCommand(dataGrid).Execute(chkValue);
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void SubRowUnChecked_Executed(object sender, RoutedEventArgs e)
        {
            // Mirrors the sub-row Checked handler for the unchecked state.
            if (sender is CheckBox chkValue) {
                var dataGrid = VisualTreeFacade.TryFindParent<DataGrid>(chkValue);
                if (GetSubRowUnCheckedCommand(dataGrid) != null && GetSubRowUnCheckedCommand(dataGrid).CanExecute(null)) {
                    GetSubRowUnCheckedCommand(dataGrid).Execute(chkValue);
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void SubRowIndeterminate_Executed(object sender, RoutedEventArgs e)
        {
            // Mirrors the sub-row Checked handler for the indeterminate state.
            if (sender is CheckBox chkValue) {
                var dataGrid = VisualTreeFacade.TryFindParent<DataGrid>(chkValue);
                if (GetSubRowIndeterminateCommand(dataGrid) != null && GetSubRowIndeterminateCommand(dataGrid).CanExecute(null)) {
                    GetSubRowIndeterminateCommand(dataGrid).Execute(chkValue);
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void RowLoaded_Executed(object sender, RoutedEventArgs e)
        {
            // Expects the sender to be a DataGridCellsPresenter whose TemplatedParent is a
            // DataGridRow; any other sender makes the cast throw.
            if (sender != null) {
                var row = (DataGridRow)((DataGridCellsPresenter)sender).TemplatedParent;
                // Only rows that are currently showing details are checked for an empty nested
                // grid.
                if (row.DetailsVisibility == Visibility.Visible) {
                    // The details presenter is looked up by its template part name, so the row
                    // template must keep that name.
                    var presenter = VisualTreeFacade.FindChild<DataGridDetailsPresenter>(row, "PART_DetailsPresenter");

                    // Forces the details template to build now, so the nested DataGrid exists
                    // before it is searched for.
                    presenter?.ApplyTemplate();
                    var dataGridVal = VisualTreeFacade.FindChildOfType<DataGrid>(presenter);
                    // This is true only when a nested grid is found and it has no items; a missing
                    // grid gives null, which compares as false, and the row is left as it is.
                    if (dataGridVal?.Items.Count <= 0) {
                        // The cell presenter is looked up by its template part name, so renaming
                        // that part in the template turns off the margin change.
                        var rowPresenter = VisualTreeFacade.FindChild<DataGridCellsPresenter>(row, "PART_CellPresenter");
                        // Hides the empty details area, so a row with no sub-items shows no blank
                        // space.
                        row.DetailsVisibility = Visibility.Collapsed;
                        if (rowPresenter != null) {
                            // Indents the row cells by 44 units to the left; this keeps them lined
                            // up with rows that still show their details.
                            rowPresenter.Margin = new Thickness(44, 0, 0, 0);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Runs each time a sub-row's cells presenter loads; re-templating or virtualization can
        /// raise Loaded again, so handlers are removed before they are attached.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage] private static void SubRowLoaded_Executed(object sender, RoutedEventArgs e)
        {
            if (sender != null) {
                // The sender must be a DataGridCellsPresenter, or the cast throws before the null
                // check below is reached.
                var row = (DataGridRow)((DataGridCellsPresenter)sender).TemplatedParent;
                if (row != null) {
                    // Hover colouring is done in code per row instead of through style triggers.
                    row.MouseEnter -= Row_MouseEnter;
                    row.MouseEnter += Row_MouseEnter;
                    row.MouseLeave -= Row_MouseLeave;
                    row.MouseLeave += Row_MouseLeave;

                    // GetIndex gives the row's position in its own grid's Items; it is compared
                    // with the last index below.
                    int currentIndex = row.GetIndex();
                    // The presenter's Tag must hold the owning DataGrid; without it no row is seen
                    // as last and every separator stays visible.
                    if (((DataGridCellsPresenter)sender).Tag is DataGrid dataGridValue && dataGridValue.Items.Count - 1 == currentIndex) {
                        // The separator is found by its name inside the row template, so the
                        // template must define a Rectangle named this way.
                        if (row.Template.FindName("rowSeparator", row) is Rectangle rowSeparator) {
                            // Hides the separator under the last row only, so no line is drawn
                            // below the final sub-row.
                            rowSeparator.Height = 0;
                        }
                    }

                    // Preview tunnelling runs before child controls can handle the mouse down, so
                    // clicking anywhere in the row still moves focus.
                    row.PreviewMouseLeftButtonDown -= SelectRowDetails_Executed;
                    row.PreviewMouseLeftButtonDown += SelectRowDetails_Executed;
                }
            }
        }

        /// <summary>
        /// Gives a clicked sub-row keyboard focus and then moves focus to the next element in tab
        /// order.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void SelectRowDetails_Executed(object sender, RoutedEventArgs e)
        {
            var dataGridRow = sender as DataGridRow;
            if (dataGridRow == null)
            { }
            else
            {
                // Rows may not be focusable by default; this is set before Focus so the call can
                // succeed.
                dataGridRow.Focusable = true;
                dataGridRow.Focus();
                // After the row takes focus, focus moves one step forward, usually onto the row's
                // first focusable child.
                TraversalRequest keyboardFocusable = new TraversalRequest(FocusNavigationDirection.Next);
                // Reads whatever holds keyboard focus right now, which is the row only if the
                // Focus call above succeeded.
                UIElement uiElement = Keyboard.FocusedElement as UIElement;
                if (uiElement != null)
                {
                    uiElement.MoveFocus(keyboardFocusable);
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void Row_MouseLeave(object sender, MouseEventArgs e)
        {
            // Resets the hover background to Transparent, which drops any background the row had
            // before the mouse entered.
            var dataGridRow = sender as DataGridRow;
            dataGridRow.Background = Brushes.Transparent;
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void Row_MouseEnter(object sender, MouseEventArgs e)
        {
            var dataGridRow = sender as DataGridRow;
            // The hover brush is taken from the application resources under this key; a missing
            // key yields null, which clears the background.
            dataGridRow.Background = (System.Windows.Media.Brush)Application.Current.Resources["UI1Opacity7"];
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static void RowExpander_Checked(object sender, RoutedEventArgs e)
        {
            var toggleButton = sender as ToggleButton;
            // The cast runs before the null check, so a sender that is not a ToggleButton throws
            // here.
            var dataGridRow = (DataGridRow)((ToggleButton)sender).TemplatedParent;
            if (toggleButton != null && dataGridRow != null) {
                // Row selection follows the expander: checked selects the row, while unchecked or
                // indeterminate (null) clears the selection.
                dataGridRow.IsSelected = toggleButton.IsChecked.HasValue ? toggleButton.IsChecked.Value : false;
            }
        }

        #endregion

        #region Properties

        #region Handlers

        #region IsThreest

        /// <summary>
        /// Default false; only read by templates, no callback is attached.
        /// </summary>
        public static readonly DependencyProperty IsThreeStateProperty = DependencyProperty.RegisterAttached("IsThreeState", typeof(bool), typeof(DataGridHelper), new PropertyMetadata(false));

        public static bool GetIsThreeState(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsThreeStateProperty);
        }

        public static void SetIsThreeState(DependencyObject obj, bool value)
        {
            obj.SetValue(IsThreeStateProperty, value);
        }
        #endregion

        #region IsShowSelectAllProperty
        /// <summary>
        /// Default true, so the select-all header is shown unless it is turned off.
        /// </summary>
        public static readonly DependencyProperty IsShowSelectAllProperty = DependencyProperty.RegisterAttached("IsShowSelectAll", typeof(bool), typeof(DataGridHelper), new PropertyMetadata(true));

        public static bool GetIsShowSelectAll(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsShowSelectAllProperty);
        }

        public static void SetIsShowSelectAll(DependencyObject obj, bool value)
        {
            obj.SetValue(IsShowSelectAllProperty, value);
        }
        #endregion

        #region Subrow Checked

        /// <summary>
        /// Checked
        /// </summary>
        public static readonly RoutedEventHandler Checked = new RoutedEventHandler(Checked_Executed);

        /// <summary>
        /// UnChecked
        /// </summary>
        public static readonly RoutedEventHandler UnChecked = new RoutedEventHandler(UnChecked_Executed);

        /// <summary>
        /// Indeterminate
        /// </summary>
        public static readonly RoutedEventHandler Indeterminate = new RoutedEventHandler(Indeterminate_Executed);

        /// <summary>
        /// HeaderChecked
        /// </summary>
        public static readonly RoutedEventHandler HeaderChecked = new RoutedEventHandler(HeaderChecked_Executed);

        /// <summary>
        /// HeaderUnChecked
        /// </summary>
        public static readonly RoutedEventHandler HeaderUnChecked = new RoutedEventHandler(HeaderUnChecked_Executed);

        /// <summary>
        /// HeaderIndeterminate
        /// </summary>
        public static readonly RoutedEventHandler HeaderIndeterminate = new RoutedEventHandler(HeaderIndeterminate_Executed);

        /// <summary>
        /// SubRowChecked
        /// </summary>
        public static readonly RoutedEventHandler SubRowChecked = new RoutedEventHandler(SubRowChecked_Executed);

        /// <summary>
        /// SubRowUnChecked
        /// </summary>
        public static readonly RoutedEventHandler SubRowUnChecked = new RoutedEventHandler(SubRowUnChecked_Executed);

        /// <summary>
        /// SubRowIndeterminate
        /// </summary>
        public static readonly RoutedEventHandler SubRowIndeterminate = new RoutedEventHandler(SubRowIndeterminate_Executed);

        /// <summary>
        /// SubRowLoaded
        /// </summary>
        public static readonly RoutedEventHandler SubRowLoaded = new RoutedEventHandler(SubRowLoaded_Executed);

        /// <summary>
        /// RowLoaded
        /// </summary>
        public static readonly RoutedEventHandler RowLoaded = new RoutedEventHandler(RowLoaded_Executed);

        /// <summary>
        /// RowExpanderChecked
        /// </summary>
        public static readonly RoutedEventHandler RowExpanderChecked = new RoutedEventHandler(RowExpander_Checked);

        /// <summary>
        /// DependencyProperty for SubRowChecked.
        /// </summary>
        public static readonly DependencyProperty SubRowCheckedCommandProperty = DependencyProperty.RegisterAttached("SubRowCheckedCommand", typeof(ICommand), typeof(DataGridHelper), new PropertyMetadata(null));

        /// <summary>
        /// Gets the cached SubRowChecked value
        /// </summary>
        /// <param name="obj">The Dependency Object on which this properties is attached.</param>
        /// <returns>The cached Value</returns>
        public static ICommand GetSubRowCheckedCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(SubRowCheckedCommandProperty);
        }

        /// <summary>
        /// Sets the cached SubRowChecked value.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="value">SubRowChecked value which has to be cached.</param>
        public static void SetSubRowCheckedCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SubRowCheckedCommandProperty, value);
        }
        /// <summary>
        /// DependencyProperty for SubRowUnChecked.
        /// </summary>
        public static readonly DependencyProperty SubRowUnCheckedCommandProperty = DependencyProperty.RegisterAttached("SubRowUnCheckedCommand", typeof(ICommand), typeof(DataGridHelper), new PropertyMetadata(null));

        /// <summary>
        /// Gets the cached SubRowUnChecked value
        /// </summary>
        /// <param name="obj">The Dependency Object on which this properties is attached.</param>
        /// <returns>The cached Value</returns>
        public static ICommand GetSubRowUnCheckedCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(SubRowUnCheckedCommandProperty);
        }

        /// <summary>
        /// Sets the cached SubRowUnChecked value.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="value">SubRowUnChecked value which has to be cached.</param>
        public static void SetSubRowUnCheckedCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SubRowUnCheckedCommandProperty, value);
        }

        /// <summary>
        /// DependencyProperty for SubRowIndeterminate.
        /// </summary>
        public static readonly DependencyProperty SubRowIndeterminateCommandProperty = DependencyProperty.RegisterAttached("SubRowIndeterminateCommand", typeof(ICommand), typeof(DataGridHelper), new PropertyMetadata(null));

        /// <summary>
        /// Gets the cached SubRowIndeterminate value
        /// </summary>
        /// <param name="obj">The Dependency Object on which this properties is attached.</param>
        /// <returns>The cached Value</returns>
        public static ICommand GetSubRowIndeterminateCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(SubRowIndeterminateCommandProperty);
        }

        /// <summary>
        /// Sets the cached SubRowIndeterminate value.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="value">SubRowIndeterminate value which has to be cached.</param>
        public static void SetSubRowIndeterminateCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SubRowIndeterminateCommandProperty, value);
        }

        #region WhenChanged

        /// <summary>
        /// DependencyProperty for Checked.
        /// </summary>
        public static readonly DependencyProperty CheckedCommandProperty = DependencyProperty.RegisterAttached("CheckedCommand", typeof(ICommand), typeof(DataGridHelper), new PropertyMetadata(null));

        /// <summary>
        /// Gets the cached Checked value
        /// </summary>
        /// <param name="obj">The Dependency Object on which this properties is attached.</param>
        /// <returns>The cached Value</returns>
        public static ICommand GetCheckedCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CheckedCommandProperty);
        }

        /// <summary>
        /// Sets the cached Checked value.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="value">Checked value which has to be cached.</param>
        public static void SetCheckedCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CheckedCommandProperty, value);
        }

        /// <summary>
        /// DependencyProperty for UnChecked.
        /// </summary>
        public static readonly DependencyProperty UnCheckedCommandProperty = DependencyProperty.RegisterAttached("UnCheckedCommand", typeof(ICommand), typeof(DataGridHelper), new PropertyMetadata(null));

        /// <summary>
        /// Gets the cached UnChecked value
        /// </summary>
        /// <param name="obj">The Dependency Object on which this properties is attached.</param>
        /// <returns>The cached Value</returns>
        public static ICommand GetUnCheckedCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(UnCheckedCommandProperty);
        }

        /// <summary>
        /// Sets the cached UnChecked value.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="value">UnChecked value which has to be cached.</param>
        public static void SetUnCheckedCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(UnCheckedCommandProperty, value);
        }

        /// <summary>
        /// DependencyProperty for Indeterminate.
        /// </summary>
        public static readonly DependencyProperty IndeterminateCommandProperty = DependencyProperty.RegisterAttached("IndeterminateCommand", typeof(ICommand), typeof(DataGridHelper), new PropertyMetadata(null));

        /// <summary>
        /// Gets the cached Indeterminate value
        /// </summary>
        /// <param name="obj">The Dependency Object on which this properties is attached.</param>
        /// <returns>The cached Value</returns>
        public static ICommand GetIndeterminateCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(IndeterminateCommandProperty);
        }

        /// <summary>
        /// Sets the cached Indeterminate value.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="value">Indeterminate value which has to be cached.</param>
        public static void SetIndeterminateCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(IndeterminateCommandProperty, value);
        }

        #endregion

        #region Header Edit commands

        /// <summary>
        /// DependencyProperty for HeaderChecked.
        /// </summary>
        public static readonly DependencyProperty HeaderCheckedCommandProperty = DependencyProperty.RegisterAttached("HeaderCheckedCommand", typeof(ICommand), typeof(DataGridHelper), new PropertyMetadata(null));

        /// <summary>
        /// Gets the cached HeaderChecked value
        /// </summary>
        /// <param name="obj">The Dependency Object on which this properties is attached.</param>
        /// <returns>The cached Value</returns>
        public static ICommand GetHeaderCheckedCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(HeaderCheckedCommandProperty);
        }

        /// <summary>
        /// Sets the cached HeaderChecked value.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="value">HeaderChecked value which has to be cached.</param>
        public static void SetHeaderCheckedCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(HeaderCheckedCommandProperty, value);
        }

        /// <summary>
        /// DependencyProperty for HeaderUnChecked.
        /// </summary>
        public static readonly DependencyProperty HeaderUnCheckedCommandProperty = DependencyProperty.RegisterAttached("HeaderUnCheckedCommand", typeof(ICommand), typeof(DataGridHelper), new PropertyMetadata(null));

        /// <summary>
        /// Gets the cached HeaderUnChecked value
        /// </summary>
        /// <param name="obj">The Dependency Object on which this properties is attached.</param>
        /// <returns>The cached Value</returns>
        public static ICommand GetHeaderUnCheckedCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(HeaderUnCheckedCommandProperty);
        }

        /// <summary>
        /// Sets the cached HeaderUnChecked value.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="value">HeaderUnChecked value which has to be cached.</param>
        public static void SetHeaderUnCheckedCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(HeaderUnCheckedCommandProperty, value);
        }

        /// <summary>
        /// DependencyProperty for HeaderIndeterminate.
        /// </summary>
        public static readonly DependencyProperty HeaderIndeterminateCommandProperty = DependencyProperty.RegisterAttached("HeaderIndeterminateCommand", typeof(ICommand), typeof(DataGridHelper), new PropertyMetadata(null));

        /// <summary>
        /// Gets the cached HeaderIndeterminate value
        /// </summary>
        /// <param name="obj">The Dependency Object on which this properties is attached.</param>
        /// <returns>The cached Value</returns>
        public static ICommand GetHeaderIndeterminateCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(HeaderIndeterminateCommandProperty);
        }

        /// <summary>
        /// Sets the cached HeaderIndeterminate value.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="value">HeaderIndeterminate value which has to be cached.</param>
        public static void SetHeaderIndeterminateCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(HeaderIndeterminateCommandProperty, value);
        }

        #endregion

        #region Header Edit command

        /// <summary>
        /// DependencyProperty for RowHeaderChecked.
        /// </summary>
        public static readonly DependencyProperty RowHeaderCheckedProperty = DependencyProperty.RegisterAttached("RowHeaderChecked", typeof(ICommand), typeof(DataGridHelper), new PropertyMetadata(null));

        /// <summary>
        /// Gets the cached RowHeaderChecked value
        /// </summary>
        /// <param name="obj">The Dependency Object on which this properties is attached.</param>
        /// <returns>The cached Value</returns>
        public static ICommand GetRowHeaderChecked(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(RowHeaderCheckedProperty);
        }

        /// <summary>
        /// Sets the cached RowHeaderChecked value.
        /// </summary>
        /// <param name="obj">Dependency object.</param>
        /// <param name="value">RowHeaderChecked value which has to be cached.</param>
        public static void SetRowHeaderChecked(DependencyObject obj, ICommand value)
        {
            obj.SetValue(RowHeaderCheckedProperty, value);
        }

        #endregion Header Edit command
        #endregion

        #region FullRowSelect

        /// <summary>
        /// Turning this on makes a mouse down anywhere inside a row select that row.
        /// </summary>
        public static readonly DependencyProperty FullRowSelectProperty =
                                                    DependencyProperty.RegisterAttached("FullRowSelect",
                                                    typeof(bool), typeof(DataGridHelper),
                                                    new UIPropertyMetadata(false, OnFullRowSelectChanged));

        /// <summary>
        /// Typed to DataGrid, so XAML can only attach this property to DataGrid elements.
        /// </summary>
        public static bool GetFullRowSelect(DataGrid grid)
        {
            return (bool)grid.GetValue(FullRowSelectProperty);
        }

        public static void SetFullRowSelect(DataGrid grid, bool value)
        {
            grid.SetValue(FullRowSelectProperty, value);
        }

        [ExcludeFromCodeCoverage]
        private static void OnFullRowSelectChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            // Ignored when set on anything other than a DataGrid.
            if (!(depObj is DataGrid dataGrid)) return;

            // A non-bool or false value removes the handler; removing one that was never added
            // does nothing.
            if (!(e.NewValue is bool isEnabled) || !isEnabled) {
                dataGrid.MouseDown -= OnMouseDown;
            }
            else {
                // Setting true twice can add the handler twice, because only a real value change
                // raises this callback.
                dataGrid.MouseDown += OnMouseDown;
            }
        }

        [ExcludeFromCodeCoverage]
        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Walk up the tree from the element that was clicked,
            // looking for a DataGridRow.
            var dep = (DependencyObject)e.OriginalSource;
            // Climbs the visual tree until it reaches a DataGridRow or runs out of parents; clicks
            // outside any row end at null.
            while (dep != null && !(dep is DataGridRow)) {
                dep = VisualTreeHelper.GetParent(dep);
            }
            // If we found one, select it.
            if (!(dep is DataGridRow row)) return;
            // Sets IsSelected directly; on a multi-select grid this adds the row to the selection
            // and leaves other rows selected.
            row.IsSelected = true;
        }
        #endregion
        #endregion
        #endregion
    }
}
