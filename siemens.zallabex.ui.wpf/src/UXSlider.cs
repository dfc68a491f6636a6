/*
 * A WPF slider that mirrors its value into named parts of its control template: a text box called
 * TextBoxValue, and a popup called InfoPopup that holds a text block. The user can also type a
 * value into that text box. OnApplyTemplate looks up the parts, attaches the mouse and text box
 * handlers and writes the first text. OnValueChanged then keeps that text in step with Value,
 * rounded by CalculateSliderValue. Drag, mouse and press overrides and handlers open or close the
 * popup according to IsShowControls, ShowTextBox and whether the text box is visible. Typed text
 * is checked on losing focus or on Enter, limited to Minimum..Maximum, and written back to Value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace siemens.zallabex.ui.wpf
{
    public class UXSlider : Slider
    {
        #region Fields

        /// <summary>
        /// Template text box, set in OnApplyTemplate and read and rewritten by TextBox_LostFocus;
        /// it stays null until a template has been applied.
        /// </summary>
        TextBox textBox;

        #region Dependency Fields

        /// <summary>
        /// When true, drag start, mouse entry on the main grid, track or track grid, and mouse
        /// moves may open the popup; most of those checks also require ShowTextBox to be false.
        /// </summary>
        public static readonly DependencyProperty IsShowControlsProperty =
            DependencyProperty.Register("IsShowControls", typeof(bool),
             typeof(UXSlider), new PropertyMetadata(false));

        /// <summary>
        /// Backing store shared by both SliderContent and SliderLabel.
        /// </summary>
        public static readonly DependencyProperty SliderContentProperty =
            DependencyProperty.Register("SliderContent", typeof(string),
            typeof(UXSlider), new PropertyMetadata(null));


        /// <summary>
        /// When true, this suppresses the popup in drag start (first check), in the thumb,
        /// track-grid and track enter handlers and in OnMouseMove, but not in MainGrid_MouseEnter.
        /// </summary>
        public static readonly DependencyProperty ShowTextBoxProperty =
             DependencyProperty.Register("ShowTextBox", typeof(bool),
            typeof(UXSlider), new PropertyMetadata(false));

        /// <summary>
        /// The default DoubleCollection is created once in the metadata, so every instance that
        /// never sets SliderTicks shares that one default object.
        /// </summary>
        public static readonly DependencyProperty SliderTicksProperty =
            DependencyProperty.Register("SliderTicks", typeof(DoubleCollection), typeof(UXSlider),
            new FrameworkPropertyMetadata(new DoubleCollection()));

        #endregion

        #endregion

        #region Constructor

        public UXSlider()
        {
            // Assigning here gives ShowTextBox a local value, which outranks style setters, so a
            // style cannot change it; only direct assignment or binding on the instance can.
            this.ShowTextBox = false;
        }

        #endregion

        #region Properties

        public string SliderContent
        {
            get { return (string)GetValue(SliderContentProperty); }
            set { SetValue(SliderContentProperty, value); }
        }

        /// <summary>
        /// Second name for SliderContent: it reads and writes the same dependency property, so
        /// setting either changes both.
        /// </summary>
        public string SliderLabel
        {
            get { return (string)GetValue(SliderContentProperty); }
            set { SetValue(SliderContentProperty, value); }
        }


        public bool ShowTextBox
        {
            get { return (bool)GetValue(ShowTextBoxProperty); }
            set { SetValue(ShowTextBoxProperty, value); }
        }

        public bool IsShowControls
        {
            get { return (bool)GetValue(IsShowControlsProperty); }
            set { SetValue(IsShowControlsProperty, value); }
        }

        public DoubleCollection SliderTicks
        {
            get { return (DoubleCollection)GetValue(SliderTicksProperty); }
            set { SetValue(SliderTicksProperty, value); }
        }

        #endregion

        #region Events
        #region On Value Changed
        [ExcludeFromCodeCoverage]

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            // The base call raises ValueChanged before the template text is refreshed.
            base.OnValueChanged(oldValue, newValue);

            if (this.Template != null)
            {
                var txtBox = (this.Template.FindName("TextBoxValue", this) as TextBox);
                var txtBlock = (this.Template.FindName("PopUpTextBlock", this) as TextBlock);
                // Rounds to the decimals of TickFrequency; e.g. TickFrequency 0.25 and Value
                // 3.14159 give 3.14.
                var sliderValue = CalculateSliderValue();
                if (txtBox != null)
                {
                    if (this.Orientation == Orientation.Vertical)
                    {
                        // Vertical sliders show "value/Maximum", e.g. "3.14/10" for Maximum 10;
                        // the popup text block is not updated in this orientation.
                        txtBox.Text = sliderValue.ToString() + "/" + this.Maximum;
                    }
                    else
                    {
                        txtBox.Text = sliderValue.ToString();
                        // The popup text block is updated only for horizontal sliders, and only
                        // when the text box part also exists.
                        if (txtBlock != null)
                        {
                            txtBlock.Text = sliderValue.ToString();
                        }
                    }
                }
            }
        }
        #endregion

        #region Thumb Drag Started
        [ExcludeFromCodeCoverage]

        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {
            // Takes keyboard focus before the base drag handling runs.
            Focus();
            base.OnThumbDragStarted(e);
            if (this.Template != null)
            {
                var slider = this;
                if (slider != null)
                {
                    var popup = (this.Template.FindName("InfoPopup", this) as Popup);
                    var textBox = (this.Template.FindName("TextBoxValue", this) as TextBox);
                    // Two independent checks: the second opens the popup whenever the text box
                    // exists but is not visible, regardless of IsShowControls or ShowTextBox.
                    if (this.IsShowControls && popup != null && !this.ShowTextBox)
                    {
                        popup.IsOpen = true;
                    }
                    if (popup != null && textBox != null && !textBox.IsVisible)
                    {
                        popup.IsOpen = true;
                    }
                }
            }
        }
        #endregion

        #region Thumb Drag Completed

        [ExcludeFromCodeCoverage]
        protected override void OnThumbDragCompleted(DragCompletedEventArgs e)
        {
            // Closes the popup when a drag ends; nothing else is done here.
            if (this.Template != null)
            {
                var popup = (this.Template.FindName("InfoPopup", this) as Popup);
                if (popup != null)
                {
                    popup.IsOpen = false;
                }
            }
        }
        #endregion

        #region Thumb Drag Delta

        [ExcludeFromCodeCoverage]
        protected override void OnThumbDragDelta(DragDeltaEventArgs e)
        {
            if (this.Template != null)
            {
                var popup = (this.Template.FindName("InfoPopup", this) as Popup);
                if (popup != null)
                {
                    // Changing HorizontalOffset makes the popup recompute its placement so it
                    // follows the moving thumb; the two steps cancel, leaving the net offset
                    // unchanged.
                    popup.HorizontalOffset += 0.1;
                    popup.HorizontalOffset += -0.1;
                }

                base.OnThumbDragDelta(e);
            }
        }
        #endregion

        #region Preview Mouse Left Button Down

        [ExcludeFromCodeCoverage]
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            if (this.Template != null)
            {
                var popup = (this.Template.FindName("InfoPopup", this) as Popup);
                var thumb = (this.Template.FindName("Thumb", this) as Thumb);
                var mainGrid = (this.Template.FindName("MainGrid", this) as Grid);
                var valueBox = (this.Template.FindName("TextBoxValue", this) as TextBox);

                // A press outside both the main grid and the value box is marked handled. The
                // bubbling MouseLeftButtonDown that follows then skips handlers that do not opt in
                // to handled events.
                if (mainGrid != null && !mainGrid.IsMouseOver &&
                     valueBox != null && !valueBox.IsMouseOver)
                {
                    e.Handled = true;
                }
                // Any press closes the popup when the thumb part exists; a drag that starts
                // afterwards can open it again in OnThumbDragStarted.
                if (popup != null && thumb != null)
                {
                    popup.IsOpen = false;
                }
            }
        }
        #endregion

        #region Preview Touch Down

        [ExcludeFromCodeCoverage]
        protected override void OnPreviewTouchDown(TouchEventArgs e)
        {
            base.OnPreviewTouchDown(e);
            // Every touch press is marked handled after the base call, so later TouchDown handlers
            // that do not opt in to handled events never see it.
            e.Handled = true;
        }
        #endregion

        #region Main Grid Mouse Events
        [ExcludeFromCodeCoverage]
        void MainGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.Template != null)
            {
                var popup = (this.Template.FindName("InfoPopup", this) as Popup);
                var txtbox = (this.Template.FindName("TextBoxValue", this) as TextBox);
                if (this.IsShowControls && popup != null)
                {
                    popup.IsOpen = true;
                }
                if (popup != null && txtbox != null && !txtbox.IsVisible)
                {
                    popup.IsOpen = true;
                }
            }
        }

        [ExcludeFromCodeCoverage]
        void MainGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.Template != null)
            {
                var popup = (this.Template.FindName("InfoPopup", this) as Popup);
                if (this.IsShowControls && popup != null)
                {
                    popup.IsOpen = false;
                }
                if (popup != null)
                {
                    popup.IsOpen = false;
                }
            }
        }
        #endregion
        #region Text Box Got Focus
        [ExcludeFromCodeCoverage]
        void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var t = sender as TextBox;
            // Uses the application resource "Secondary" as the caret colour each time the text box
            // gains focus.
            t.CaretBrush = (Brush)Application.Current.Resources["Secondary"]; 
        }
        #endregion

        #region Thumb Mouse Enter

        [ExcludeFromCodeCoverage]
        void Thumb_MouseEnter(object sender, MouseEventArgs e)
        { 
            if (this.Template != null)
            {
                var popup = (this.Template.FindName("InfoPopup", this) as Popup);
                // Hovering the thumb opens the popup only on vertical sliders without the text
                // box.
                if (popup != null && this.Orientation == Orientation.Vertical && !this.ShowTextBox)
                {
                    popup.IsOpen = true;
                }
            }
        }
        #endregion

        #region Slider Events

        [ExcludeFromCodeCoverage]
        void Slider_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.Template != null)
            {
                var popup = (this.Template.FindName("InfoPopup", this) as Popup);
                var txtbox = (this.Template.FindName("TextBoxValue", this) as TextBox);
                if (this.IsShowControls && popup != null && !this.ShowTextBox)
                {
                    popup.IsOpen = true;
                }
                if (popup != null && txtbox != null && !txtbox.IsVisible && !this.ShowTextBox)
                {
                    popup.IsOpen = true;
                }
            }
        }

        [ExcludeFromCodeCoverage]
        void Slider_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.Template != null)
            {
                var popup = (this.Template.FindName("InfoPopup", this) as Popup);
                if (this.IsShowControls && popup != null)
                {
                    popup.IsOpen = false;
                }
                if (popup != null)
                {
                    popup.IsOpen = false;
                }
            }
        }
        #endregion

        #region Track Events
        [ExcludeFromCodeCoverage]
        void Track_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.Template != null)
            {
                var popup = (this.Template.FindName("InfoPopup", this) as Popup);
                var txtbox = (this.Template.FindName("TextBoxValue", this) as TextBox);
                if (this.IsShowControls && popup != null && !this.ShowTextBox)
                {
                    popup.IsOpen = true;
                }
                if (popup != null && txtbox != null && !txtbox.IsVisible && !this.ShowTextBox)
                {
                    popup.IsOpen = true;
                }
            }
        }

        [ExcludeFromCodeCoverage]
        void Track_MouseLeave(object sender, MouseEventArgs e)
        {
            var popup = (this.Template.FindName("InfoPopup", this) as Popup);
            if (this.IsShowControls && popup != null)
            {
                popup.IsOpen = false;
            }
            if (this.Template != null && popup != null)
            {
                popup.IsOpen = false;
            }
        }
        #endregion

        #region Text Box Events

        [ExcludeFromCodeCoverage]
        void Txt_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (e != null)
            {
                if (!(Char.IsControl(e.Text[0]) || Char.IsDigit(e.Text[0]) || e.Text[0] == '.' || e.Text[0] == '-'))
                {
                    e.Handled = true;
                }
                if (e.Text[0] == '.' && (sender as TextBox).Text.IndexOf('.') > -1)
                {
                    e.Handled = true;
                }
                if (e.Text[0] == '-' && (sender as TextBox).SelectionStart != 0)
                {
                    e.Handled = true;
                }
            }

        }

        [ExcludeFromCodeCoverage]

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var popup = (this.Template.FindName("InfoPopup", this) as Popup);
            if (this.IsShowControls && popup != null && !this.ShowTextBox)
            {
                popup.IsOpen = true;
            }
            if (popup != null && !this.ShowTextBox)
            {
                popup.IsOpen = true;
            }
        }
        [ExcludeFromCodeCoverage]
        double CalculateSliderValue()
        {
            int count = 0;
            while (!Object.Equals(Math.Round(this.TickFrequency, count), this.TickFrequency) && count >= 0 && count < 15)
            {
                count++;
            }
            return Math.Round(this.Value, count);
        }
        [ExcludeFromCodeCoverage]

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (this.Template != null)
            {
                // Reassigned on each template application so the field always refers to the
                // current template's text box.
                textBox = (this.Template.FindName("TextBoxValue", this) as TextBox);
                var track = (this.Template.FindName("PART_Track", this) as Track);
                var trackGrid = (this.Template.FindName("TrackGrid", this) as Grid);
                var mainGrid = (this.Template.FindName("MainGrid", this) as Grid);
                var thumb = (this.Template.FindName("Thumb", this) as Thumb);
                var popup = (this.Template.FindName("InfoPopup", this) as Popup);
                var txtBlock = (this.Template.FindName("PopUpTextBlock", this) as TextBlock);

                // Mouse handlers on the thumb, main grid, track and track grid drive the popup;
                // each part is optional and skipped when the template lacks it.
                if (thumb != null)
                {
                    thumb.MouseEnter += new MouseEventHandler(Thumb_MouseEnter);
                }
                if (mainGrid != null)
                {
                    mainGrid.MouseLeave += new MouseEventHandler(MainGrid_MouseLeave);
                    mainGrid.MouseEnter += new MouseEventHandler(MainGrid_MouseEnter);
                }
                if (textBox != null)
                {
                    // Removing before adding keeps each text box handler attached once if
                    // OnApplyTemplate runs again with the same text box. Delegates are removed by
                    // matching target and method.
                    textBox.PreviewTextInput -= new TextCompositionEventHandler(this.Txt_PreviewTextInput);
                    textBox.GotFocus -= new RoutedEventHandler(this.TextBox_GotFocus);
                    textBox.LostFocus -= new RoutedEventHandler(this.TextBox_LostFocus);
                    textBox.PreviewKeyDown -= new KeyEventHandler(this.TextBox_PreviewKeyDown);
                    textBox.PreviewTextInput += new TextCompositionEventHandler(this.Txt_PreviewTextInput);
                    textBox.GotFocus += new RoutedEventHandler(this.TextBox_GotFocus);
                    textBox.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
                    textBox.PreviewKeyDown += new KeyEventHandler(this.TextBox_PreviewKeyDown);
                    if (this.Orientation == Orientation.Vertical)
                    {
                        // This first vertical text uses the raw Value, while OnValueChanged later
                        // writes the rounded value.
                        textBox.Text = this.Value.ToString() + "/" + this.Maximum.ToString();
                    }

                    else
                    {
                        var val = CalculateSliderValue();
                        textBox.Text = val.ToString();
                        if (txtBlock != null)
                        {
                            txtBlock.Text = textBox.Text;
                        }
                    }

                    // When the text box is already shown, the popup would duplicate it, so it is
                    // closed.
                    if (textBox.IsVisible && popup != null)
                    {
                        popup.IsOpen = false;
                    }
                }
                if (track != null)
                {
                    track.MouseLeave += new MouseEventHandler(Track_MouseLeave);
                    track.MouseEnter += new MouseEventHandler(Track_MouseEnter);
                }
                if (trackGrid != null)
                {
                    trackGrid.MouseLeave += new MouseEventHandler(Slider_MouseLeave);
                    trackGrid.MouseEnter += new MouseEventHandler(Slider_MouseEnter);
                }
            }
        }

        [ExcludeFromCodeCoverage]
        void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the typed value by running the lost-focus logic directly; that handler
            // never reads its arguments, so nulls are passed.
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                TextBox_LostFocus(null, null);
            }
        }
        
        [ExcludeFromCodeCoverage]
        void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            double num;
             
            var text = this.textBox?.Text;
            // Vertical sliders show "value/Maximum", so only the part before the slash is read.
            if (this.Orientation == Orientation.Vertical && text != null && text.IndexOf('/') > -1)
            {
                text = text.Substring(0, text.IndexOf('/'));
            }
            // Parses with the current culture. With Minimum 0 and Maximum 10, typing "12" sets
            // Value to 10 and rewrites the text to "10", and "-3" gives 0. Text that does not
            // parse, such as "abc" or an empty box, sets Value to 0 and the text to "0".
            if (Double.TryParse( text, out num))
            {
                if (num < this.Minimum)
                {
                    this.Value = this.Minimum;
                    this.textBox.Text = this.Minimum.ToString();
                }
                else if (num > this.Maximum)
                {
                    this.Value = this.Maximum;
                    this.textBox.Text = this.Maximum.ToString();
                }
                else
                {
                    // An in-range number is assigned as typed. If Value changes, OnValueChanged
                    // rewrites the text with the rounded value; e.g. TickFrequency 1 and typed 3.7
                    // show "4".
                    this.Value = num;
                }

            }
            else
            {
                this.Value = 0;
                this.textBox.Text = "0";
            }
        }
        #endregion
        #endregion
    }
}
