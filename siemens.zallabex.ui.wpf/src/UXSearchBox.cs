/*
 * Builds a ComboBox-based search field that creates its own suggestion items from ItemArray
 * instead of using ItemsSource. OnApplyTemplate finds the named template parts and wires the clear
 * button, the search button and the editable text box. Typing in the box, or pressing a mouse
 * button on it, calls GetSearchSuggestion. That method flattens ItemArray into rows of strings
 * through GetSearchArray, keeps rows where any string starts with the typed text, and adds one
 * TextBlock per row with the matched prefix drawn in a separate brush. Choosing a suggestion
 * copies its first field back into the text box, and the buttons run the bound commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace siemens.zallabex.ui.wpf
{
    public class UXSearchBox : ComboBox
    {
        /// <summary>
        /// A Click handler any Button can attach. It walks up from the button to the enclosing
        /// UXSearchBox and runs its ClearCommand with the search box as the parameter.
        /// </summary>
        public static readonly RoutedEventHandler ClearClick = new RoutedEventHandler(ClearCommandBinding_Executed);

        public static readonly DependencyProperty ClearCommandProperty =
      DependencyProperty.Register("ClearCommand", typeof(ICommand), typeof(UXSearchBox), new PropertyMetadata());

        /// <summary>
        /// Set to false or true by SearchTextBox_TextChanged and ClearButton_Click, depending on
        /// whether the editable box holds text.
        /// </summary>
        public static readonly DependencyProperty IsValueEnteredProperty =
                      DependencyProperty.Register("IsValueEntered", typeof(bool), typeof(UXSearchBox), new PropertyMetadata(false));

        public static readonly DependencyProperty SearchTextProperty =
            DependencyProperty.Register("SearchText", typeof(string), typeof(UXSearchBox), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Source data for suggestions. When it is not null it must be an IEnumerable, because
        /// GetSearchArray casts it. A null value makes GetSearchSuggestion return without changing
        /// the current items.
        /// </summary>
        public static readonly DependencyProperty ItemArrayProperty =
            DependencyProperty.Register("ItemArray", typeof(object), typeof(UXSearchBox), new PropertyMetadata());

        /// <summary>
        /// When true, a search that matches no row shows a UXEmptyState item built from
        /// Description, Icon and FunctionContent.
        /// </summary>
        public static readonly DependencyProperty IsEmptyProperty =
                    DependencyProperty.Register("IsEmpty", typeof(bool), typeof(UXSearchBox), new PropertyMetadata(false));

        public static readonly DependencyProperty DescriptionProperty =
                    DependencyProperty.Register("Description", typeof(string), typeof(UXSearchBox), new PropertyMetadata());

        public static readonly DependencyProperty FunctionContentProperty =
                    DependencyProperty.Register("FunctionContent", typeof(object), typeof(UXSearchBox), new PropertyMetadata());

        public static readonly DependencyProperty IconProperty =
                    DependencyProperty.Register("Icon", typeof(object), typeof(UXSearchBox), new PropertyMetadata());

        public static readonly DependencyProperty WatermarkProperty =
                    DependencyProperty.Register("Watermark", typeof(string), typeof(UXSearchBox), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SearchCommandProperty =
                                            DependencyProperty.Register("SearchCommand", typeof(ICommand), typeof(UXSearchBox), new PropertyMetadata());

        public static readonly DependencyProperty SearchCommandParameterProperty =
            DependencyProperty.Register("SearchCommandParameter", typeof(object), typeof(UXSearchBox), new PropertyMetadata());

        /// <summary>
        /// Bubbling event raised after each text change that is not suppressed. It carries the undo
        /// action and changes from the inner TextBox event.
        /// </summary>
        public static readonly RoutedEvent SearchTextChangedEvent = EventManager.RegisterRoutedEvent(
                                                    "SearchTextChanged", RoutingStrategy.Bubble, typeof(TextChangedEventHandler),
                                                    typeof(UXSearchBox));

        /// <summary>
        /// Taken from the template. Its presence gates the IsValueEntered updates and the reset
        /// steps in ClearButton_Click.
        /// </summary>
        private TextBlock _watermarkLabel;
        private ListBox _itemList;

        /// <summary>
        /// Starts at 1. GetSearchArray replaces it with the string count of each object row while
        /// it still equals 1. For example, a first row ["Pump","7","A"] sets it to 3, and later
        /// rows leave it at 3.
        /// </summary>
        public int fieldsCount { get; set; } = 1;
        [ExcludeFromCodeCoverage]
        public UXSearchBox()
        {
            // Set as a local value, so it takes precedence over style setters. A value set on the
            // instance still replaces it.
            Watermark = "Search";
        }

        public ICommand ClearCommand
        {
            get { return (ICommand)GetValue(ClearCommandProperty); }
            set { SetValue(ClearCommandProperty, value); }
        }

        [ExcludeFromCodeCoverage]
        private static void ClearCommandBinding_Executed(object sender, RoutedEventArgs e)
        {
            // Assumes the handler is attached to a Button; any other sender throws
            // InvalidCastException.
            var clearButton = (Button)sender;
            UXSearchBox uxSearchBox = VisualTreeFacade.TryFindParent<UXSearchBox>(clearButton);
            if (uxSearchBox != null && uxSearchBox.ClearCommand != null && uxSearchBox.ClearCommand.CanExecute(e))
            {
                uxSearchBox.ClearCommand.Execute(uxSearchBox);
            }
        }

        public bool IsValueEntered
        {
            get { return (bool)GetValue(IsValueEnteredProperty); }
            set { SetValue(IsValueEnteredProperty, value); }
        }

        public string SearchText
        {
            get
            {
                return (string)GetValue(SearchTextProperty);
            }
            set
            {
                SetValue(SearchTextProperty, value);
            }
        }

        public object ItemArray
        {
            get { return GetValue(ItemArrayProperty); }
            set { SetValue(ItemArrayProperty, value); }
        }
        public bool IsEmpty
        {
            get { return (bool)GetValue(IsEmptyProperty); }
            set { SetValue(IsEmptyProperty, value); }
        }
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }
        public object FunctionContent
        {
            get { return GetValue(FunctionContentProperty); }
            set { SetValue(FunctionContentProperty, value); }
        }
        public object Icon
        {
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        public string Watermark
        {
            get
            {
                return (string)GetValue(WatermarkProperty);
            }
            set
            {
                SetValue(WatermarkProperty, value);
            }
        }

        [Category("UXSearchBox")]
        [Description("Gets or sets the SearchCommand.")]
        public ICommand SearchCommand
        {
            get { return (ICommand)GetValue(SearchCommandProperty); }
            set { SetValue(SearchCommandProperty, value); }
        }

        [Category("UXSearchBox")]
        [Description("Gets or sets the SearchCommandParameter.")]
        public object SearchCommandParameter
        {
            get { return GetValue(SearchCommandParameterProperty); }
            set { SetValue(SearchCommandParameterProperty, value); }
        }

        [ExcludeFromCodeCoverage]
        public event TextChangedEventHandler SearchTextChanged
        {
            add { AddHandler(SearchTextChangedEvent, value); }
            remove { RemoveHandler(SearchTextChangedEvent, value); }
        }

        [ExcludeFromCodeCoverage]
        public override void OnApplyTemplate()
        {
            // Each part is looked up by name. A part that is missing from the template is simply
            // not wired.
            base.OnApplyTemplate();
            var clearButton = Template.FindName("ClearButton", this) as Button;
            _watermarkLabel = Template.FindName("WatermarkLabel", this) as TextBlock;
            _itemList = Template.FindName("PART_ItemList", this) as ListBox;
            var SearchTextBox = Template.FindName("PART_EditableTextBox", this) as TextBox;
            var SearchButton = Template.FindName("SearchButton", this) as Button;
            if (clearButton != null)
            {
                clearButton.Click += this.ClearButton_Click;
            }
            if (SearchButton != null)
            {
                SearchButton.Click += this.SearchButton_Click;
            }
            if (SearchTextBox != null)
            {
                SearchTextBox.PreviewMouseDown += this.SearchTextBox_MouseDown;
                // TextChanged is hooked when the inner box loads rather than here.
                SearchTextBox.Loaded += this.SearchTextBox_Loaded;
            }
        }

        [ExcludeFromCodeCoverage]
        private void SearchTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            var comboBox = this;
            var sTextBox = sender as TextBox;
            // Removing the handler before adding it keeps exactly one subscription if Loaded fires
            // more than once.
            sTextBox.TextChanged -= SearchTextBox_TextChanged;
            sTextBox.TextChanged += SearchTextBox_TextChanged;
            if (comboBox != null)
            {
                comboBox.IsDropDownOpen = false;
            }

            TextBox textBox = (TextBox)Template.FindName("PART_EditableTextBox", this);

            if (textBox != null)
            {
                // Puts the caret after the last character with nothing selected.
                textBox.Select(textBox.Text.Length, 0);
            }
        }

        [ExcludeFromCodeCoverage]
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Key == Key.Down)
            {
                // After the base handling, Down moves keyboard focus to the next focusable
                // element.
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        [ExcludeFromCodeCoverage]
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // While an arrow key is held, the selection change is marked handled and the base
            // handling is skipped. As a result, moving through suggestions with the keyboard does
            // not copy each one into the text box.
            if (Keyboard.IsKeyDown(Key.Left) || Keyboard.IsKeyDown(Key.Right) || Keyboard.IsKeyDown(Key.Down) || Keyboard.IsKeyDown(Key.Up))
            {
                e.Handled = true;
            }
            else
            {
                base.OnSelectionChanged(e);
                TextBox textBox = (TextBox)Template.FindName("PART_EditableTextBox", this);
                UXSearchBox comboBox = this;
                String inlineText = string.Empty;
                // UXEmptyState entries are skipped. Any other item is assumed to be a TextBlock
                // made only of Runs, as GetSearchSuggestion builds them.
                if (textBox != null && comboBox.SelectedItem != null && comboBox.SelectedItem.GetType() != typeof(UXEmptyState))
                {
                    InlineCollection inline = ((TextBlock)comboBox.SelectedItem).Inlines;
                    foreach (Inline it in inline)
                    {
                        inlineText += ((Run)it).Text;
                    }
                    // Fields were joined by Environment.NewLine runs, so splitting on '\r' leaves
                    // the first field. For example, runs "Pu","mp","\r\n","","42" give
                    // "Pump\r\n42", which yields "Pump".
                    var value = inlineText.Split('\r');
                    // Setting Text raises TextChanged, which rebuilds the suggestions and may
                    // reopen the dropdown. Closing the dropdown on the next line, after this,
                    // keeps it shut.
                    textBox.Text = value[0];
                    this.IsDropDownOpen = false;
                    textBox.Focus();
                    textBox.SelectionStart = textBox.Text.Length;
                    textBox.SelectionLength = 0;
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            var comboBox = this;
            var inputTextBox = this.Template.FindName("PART_EditableTextBox", this) as TextBox;
            this.Text = string.Empty;
            Keyboard.ClearFocus();
            if (_watermarkLabel != null)
            {
                // Reset only when the watermark label exists, the same condition the text-change
                // handler uses.
                this.SetValue(IsValueEnteredProperty, false);
                inputTextBox.Text = string.Empty;
                comboBox.ItemsSource = null;
                comboBox.IsDropDownOpen = false;
                inputTextBox.Focus();
            }
        }

        [ExcludeFromCodeCoverage]
        private void SearchTextBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var comboBox = this;
            var searchTextBox = sender as TextBox;
            // The dropdown is closed first; GetSearchSuggestion reopens it when there is something
            // to show.
            comboBox.IsDropDownOpen = false;
            GetSearchSuggestion(comboBox, searchTextBox);
        }

        [ExcludeFromCodeCoverage]
        private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // With only Up held, the change is ignored: IsValueEntered is not updated, suggestions
            // are not rebuilt and SearchTextChanged is not raised.
            if (Keyboard.IsKeyDown(Key.Up) && Keyboard.IsKeyUp(Key.Down) && Keyboard.IsKeyUp(Key.Return) && Keyboard.IsKeyUp(Key.Left) && Keyboard.IsKeyUp(Key.Right))
            {
                e.Handled = true;
            }
            else
            {
                var comboBox = this;
                var searchTextBox = sender as TextBox;
                var clearButton = this.Template.FindName("ClearButton", this) as Button;
                // Both updates need the clear button and the watermark label to be present in the
                // template. An empty box sets IsValueEntered to false, and any text sets it to
                // true.
                if (clearButton != null && _watermarkLabel != null && searchTextBox?.Text == string.Empty)
                {
                    this.SetValue(IsValueEnteredProperty, false);
                }
                if (clearButton != null && _watermarkLabel != null && searchTextBox?.Text != string.Empty)
                {
                    _watermarkLabel.Focus();
                    this.SetValue(IsValueEnteredProperty, true);
                }
                GetSearchSuggestion(comboBox, searchTextBox);

                // Re-raises the change as this control's routed event so handlers on the search
                // box or its ancestors receive it.
                OnSearchTextChanged(new TextChangedEventArgs(UXSearchBox.SearchTextChangedEvent, e.UndoAction, e.Changes));
            }
        }
        /// <summary>
        /// Subclasses can override this to change or wrap how SearchTextChanged is raised.
        /// </summary>
        protected virtual void OnSearchTextChanged(TextChangedEventArgs e)
        {
            RaiseEvent(e);
        }

        [ExcludeFromCodeCoverage]
        private List<List<String>> GetSearchArray()
        {
            // A null ItemArray would throw here; GetSearchSuggestion checks for null before
            // calling this method.
            List<Object> items = ((System.Collections.IEnumerable)ItemArray).Cast<Object>().ToList();
            List<List<string>> array = new List<List<string>>();
            for (int item = 0; item < items.Count; item++)
            {
                Type t = items[item].GetType();
                PropertyInfo[] pi = t.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                object[] propertyValues = new object[pi.Length];
                List<string> searchList = new List<string>();
                // An object whose type is outside the System namespace becomes one row. That row
                // holds the ToString of each public instance property, in the order GetProperties
                // returns them, with null values left out. For example, {Name="Pump", Id=7,
                // Note=null} gives ["Pump","7"].
                if (t.Namespace != "System")
                {
                    for (int i = 0; i < pi.Length; i++)
                    {
                        propertyValues[i] = pi[i].GetValue(items[item], null);
                        if (propertyValues[i] != null)
                        {
                            searchList.Add(propertyValues[i].ToString());
                        }
                    }
                    array.Add(searchList);
                    fieldsCount = fieldsCount == 1 ? array[array.Count - 1].Count : fieldsCount;
                }
            }
            // This case is decided by the last item alone. When it applies, every item is also
            // added as a one-string row of its ToString, so ["Pump","Valve"] gives
            // [["Pump"],["Valve"]].
            if (items.Count > 0 && items[items.Count - 1].GetType().Namespace == "System")
            {
                foreach (var it in items)
                {
                    List<string> listValue = new List<string>();
                    listValue.Add(it.ToString());
                    array.Add(listValue);
                }
            }
            return array;
        }

        [ExcludeFromCodeCoverage]
        private void GetSearchSuggestion(UXSearchBox comboBox, TextBox searchTextBox)
        {
            if (ItemArray == null) return;
            comboBox.Items.Clear();
            List<List<string>> searchResult = new List<List<string>>();
            List<Object> items = ((System.Collections.IEnumerable)ItemArray).Cast<Object>().ToList();
            List<List<string>> array = GetSearchArray();

            if (comboBox != null)
            {
                foreach (List<string> insideArray in array)
                {
                    bool res = false;
                    for (int i = 0; i < insideArray.Count; i++)
                    {
                        // A row matches when any of its strings starts with the typed text,
                        // compared case-insensitively through ToLower. An empty box matches
                        // nothing. For example, typing "va" matches ["Pump","Valve"] through its
                        // second field.
                        if (searchTextBox.Text != string.Empty && insideArray[i].ToString().ToLower().StartsWith(searchTextBox.Text.ToLower()))
                        {
                            res = true;
                        }
                    }
                    if (res)
                    {
                        searchResult.Add(insideArray);
                    }
                }
                foreach (List<string> item in searchResult)
                {
                    TextBlock textBlock = new TextBlock();
                    for (int i = 0; i < item.Count; i++)
                    {
                        if (item[i] != null)
                        {
                            int start = 0;
                            // When a field starts with the typed text, its first start characters
                            // get the "Disabled" brush and the rest get "Primary". For example,
                            // typing "va" splits "Valve" into "Va" and "lve". A field that does
                            // not match gets an empty first run and its whole text in the second
                            // run.
                            if (item[i].ToString().ToLower().StartsWith(searchTextBox.Text.ToLower(), StringComparison.Ordinal))
                            {
                                start = start + searchTextBox.Text.Length;
                            }

                            textBlock.TextWrapping = TextWrapping.Wrap;
                            // These keys must be present in Application.Current.Resources; a
                            // missing font-size key makes the unboxing cast throw.
                            textBlock.Foreground = (Brush)Application.Current.Resources["Primary"];
                            textBlock.FontFamily = (FontFamily)Application.Current.Resources["SiemensSanRegular"];
                            textBlock.FontSize = (double)Application.Current.Resources["Title1Body1FontSize"];
                            textBlock.Inlines.Add(new Run(item[i].Substring(0, start))
                            { Foreground = (Brush)Application.Current.Resources["Disabled"] });
                            textBlock.Inlines.Add(new Run(item[i].Substring(start, item[i].Length - start))
                            { Foreground = (Brush)Application.Current.Resources["Primary"] });
                            textBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                            // A newline goes between fields but not after the last one, which lets
                            // OnSelectionChanged split out the first field.
                            if (i != item.Count - 1)
                            {
                                textBlock.Inlines.Add(Environment.NewLine);
                            }
                        }
                    }
                    // FindResource throws if the style key cannot be resolved from this control.
                    comboBox.ItemContainerStyle = this.FindResource("shuiSearchItemStyle") as Style;
                    comboBox.Items.Add(textBlock);
                }
            }

            // The empty-state item appears only when text is entered, IsEmpty is true and no row
            // matched.
            if (searchTextBox.Text != string.Empty && IsEmpty && (searchResult.Count == 0))
            {
                comboBox.ItemContainerStyle = this.FindResource("shuiSearch_EmptyStyle") as Style;
                UXEmptyState emptyStateContent = new UXEmptyState();
                emptyStateContent.Description = Description;
                emptyStateContent.Icon = Icon;
                emptyStateContent.FunctionContent = FunctionContent;
                emptyStateContent.Margin = new Thickness(0, 16, 0, 16);
                comboBox.Items.Add(emptyStateContent);
            }
            // The dropdown opens whenever there is at least one suggestion or an empty-state item;
            // otherwise ItemsSource is reset and the dropdown closes.
            if (comboBox.Items.Count > 0)
            {
                comboBox.IsDropDownOpen = true;
            }
            else
            {
                comboBox.ItemsSource = null;
                comboBox.IsDropDownOpen = false;
            }
            // Returns focus to the text box so typing can continue while the dropdown is open.
            searchTextBox.Focus();
        }

        [ExcludeFromCodeCoverage]
        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            // Runs SearchCommand with SearchCommandParameter only when a command is bound and
            // CanExecute allows it.
            if (SearchCommand != null && SearchCommand.CanExecute(SearchCommandParameter))
            {
                SearchCommand.Execute(SearchCommandParameter);
            }
        }
    }
}
