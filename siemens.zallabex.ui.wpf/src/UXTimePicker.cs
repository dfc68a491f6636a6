/*
 * Implements a ComboBox-based time picker whose hour, minute, second and AM/PM parts are held as
 * string dependency properties and edited through template text boxes, spin buttons and the
 * Up/Down arrow keys. Every spin or key step goes through the Change*Value methods: an all-empty
 * time is seeded with the current clock time, otherwise the strings are normalised by
 * SetDefaultValues, wrapped in a Time, shifted, and written back by UpdateTime. Changes to Hour,
 * Minute and Second rebuild SelectedTime through UpdateSelectedTime, and a new SelectedTime writes
 * its parts back into those strings, so the two representations feed each other. Losing focus or
 * closing the drop-down clears a partly entered time through ClearTimeValues.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace siemens.zallabex.ui.wpf
{
    public class UXTimePicker : ComboBox
    {
        #region Constructor
        /// <summary>
        /// Overrides the default style key so WPF looks up a style keyed by UXTimePicker in the
        /// theme rather than the ComboBox style.
        /// </summary>
        static UXTimePicker()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(UXTimePicker), new FrameworkPropertyMetadata(typeof(UXTimePicker)));
        }
        #endregion

        #region Template Part Name
        /// <summary>
        /// Each PART_* constant is the x:Name the template must use for that part; the matching
        /// field is filled in OnApplyTemplate and stays null when the template has no element of
        /// that name and type.
        /// </summary>
        private const string PART_ButtonName = "PART_Button";
        private Button PART_Button;

        private const string PART_PopupName = "PART_Popup";
        private Popup PART_Popup;

        private const string PART_TextBoxName = "PART_TextBox";
        private TextBox PART_TextBox;

        private const string PART_HrsUpButtonName = "PART_HoursUpButton";
        private Button PART_HrsUpButton;

        private const string PART_MinsUpButtonName = "PART_MinsUpButton";
        private Button PART_MinsUpButton;

        private const string PART_SecsUpButtonName = "PART_SecsUpButton";
        private Button PART_SecsUpButton;

        private const string PART_HrsDownButtonName = "PART_HoursDownButton";
        private Button PART_HrsDownButton;

        private const string PART_MinsDownButtonName = "PART_MinsDownButton";
        private Button PART_MinsDownButton;

        private const string PART_SecsDownButtonName = "PART_SecsDownButton";
        private Button PART_SecsDownButton;

        private const string PART_MeridianUpButtonName = "PART_MeridianUpButton";
        private Button PART_MeridianUpButton;

        private const string PART_MeridianDownButtonName = "PART_MeridianDownButton";
        private Button PART_MeridianDownButton;

        private const string PART_HoursName = "PART_Hours";
        private TextBox PART_Hours;

        private const string PART_MinsName = "PART_Mins";
        private TextBox PART_Mins;

        private const string PART_SecsName = "PART_Secs";
        private TextBox PART_Secs;

        private const string PART_MeridianName = "PART_Meridian";
        private TextBox PART_Meridian;

        #endregion

        #region Dependency Properties
        /// <summary>
        /// Hour text as displayed: two digits in 1–12 for the 12-hour clock or 0–23 for the 24-hour
        /// clock. Each change rebuilds SelectedTime when Hour, Minute and Second all parse as
        /// integers.
        /// </summary>
        public static readonly DependencyProperty HourProperty = DependencyProperty.Register("Hour", typeof(string), typeof(UXTimePicker), new PropertyMetadata(string.Empty, NotifyPropertyChanged));
        public string Hour
        {
            get { return (string)GetValue(HourProperty); }
            set { SetValue(HourProperty, value); }
        }

        public static readonly DependencyProperty MinuteProperty = DependencyProperty.Register("Minute", typeof(string), typeof(UXTimePicker), new PropertyMetadata(string.Empty, NotifyPropertyChanged));
        public string Minute
        {
            get { return (string)GetValue(MinuteProperty); }
            set { SetValue(MinuteProperty, value); }
        }

        public static readonly DependencyProperty SecondProperty = DependencyProperty.Register("Second", typeof(string), typeof(UXTimePicker), new PropertyMetadata(string.Empty, NotifyPropertyChanged));
        public string Second
        {
            get { return (string)GetValue(SecondProperty); }
            set { SetValue(SecondProperty, value); }
        }

        /// <summary>
        /// Step used by the spin buttons and arrow keys; the down actions pass it negated, so the
        /// default of 1 moves one hour, minute or second per press.
        /// </summary>
        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register("Interval", typeof(int), typeof(UXTimePicker), new PropertyMetadata(1));
        public int Interval
        {
            get { return (int)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        /// <summary>
        /// Meridian text, "AM" or "PM" when set by this control. It has no change callback, so
        /// changing it alone does not rebuild SelectedTime; ChangeMeridian calls UpdateSelectedTime
        /// itself for that reason.
        /// </summary>
        public static readonly DependencyProperty SelectedTimeFormatProperty = DependencyProperty.Register("SelectedTimeFormat", typeof(string), typeof(UXTimePicker), new PropertyMetadata(string.Empty));
        public string SelectedTimeFormat
        {
            get { return (string)GetValue(SelectedTimeFormatProperty); }
            set { SetValue(SelectedTimeFormatProperty, value); }
        }

        /// <summary>
        /// Any change, whether to true or false, resets Second to "00" in OnNotifyPropertyChanged.
        /// When true, ClearTimeValues ignores the seconds field.
        /// </summary>
        public static readonly DependencyProperty IsMiniTimeFormatProperty = DependencyProperty.Register("IsMiniTimeFormat", typeof(bool), typeof(UXTimePicker), new PropertyMetadata(false, NotifyPropertyChanged));
        public bool IsMiniTimeFormat
        {
            get { return (bool)GetValue(IsMiniTimeFormatProperty); }
            set { SetValue(IsMiniTimeFormatProperty, value); }
        }

        public static readonly DependencyProperty IsSafetyProperty = DependencyProperty.Register("IsSafety", typeof(bool), typeof(UXTimePicker), new PropertyMetadata(false));
        public bool IsSafety
        {
            get { return (bool)GetValue(IsSafetyProperty); }
            set { SetValue(IsSafetyProperty, value); }
        }

        public static readonly DependencyProperty IsErrorProperty = DependencyProperty.Register("IsError", typeof(bool), typeof(UXTimePicker), new PropertyMetadata(false));
        public bool IsError
        {
            get { return (bool)GetValue(IsErrorProperty); }
            set { SetValue(IsErrorProperty, value); }
        }

        /// <summary>
        /// Composite time value. Setting a non-null Time copies its meridian, hour, minutes and
        /// seconds into the string properties; a null leaves them as they are.
        /// </summary>
        public static readonly DependencyProperty SelectedTimeProperty = DependencyProperty.Register("SelectedTime", typeof(Time), typeof(UXTimePicker), new PropertyMetadata(null, NotifyPropertyChanged));
        public Time SelectedTime
        {
            get { return (Time)GetValue(SelectedTimeProperty); }
            set { SetValue(SelectedTimeProperty, value); }
        }

        /// <summary>
        /// Selects the 12-hour handling in SetCurrentTime, UpdateTime and SetDefaultValues (hours
        /// shown 1–12 with AM/PM) against plain 0–23 hours.
        /// </summary>
        public static readonly DependencyProperty ClockFormatProperty = DependencyProperty.Register("ClockFormat", typeof(TimeClockFormat), typeof(UXTimePicker), new PropertyMetadata(TimeClockFormat.Hour12));
        public TimeClockFormat ClockFormat
        {
            get { return (TimeClockFormat)GetValue(ClockFormatProperty); }
            set { SetValue(ClockFormatProperty, value); }
        }

        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(UXTimePicker), new PropertyMetadata(string.Empty));
        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public static readonly DependencyProperty IsMandatoryProperty = DependencyProperty.Register("IsMandatory", typeof(bool), typeof(UXTimePicker), new PropertyMetadata(false));
        public bool IsMandatory
        {
            get { return (bool)GetValue(IsMandatoryProperty); }
            set { SetValue(IsMandatoryProperty, value); }
        }

        public static readonly DependencyProperty IsSuccessProperty = DependencyProperty.Register("IsSuccess", typeof(bool), typeof(UXTimePicker), new PropertyMetadata(false));
        public bool IsSuccess
        {
            get { return (bool)GetValue(IsSuccessProperty); }
            set { SetValue(IsSuccessProperty, value); }
        }

        public static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(string), typeof(UXTimePicker), new PropertyMetadata(string.Empty));
        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }
        #endregion

        #region UI Events
        /// <summary>
        /// Handlers are removed from the previously found parts first, because the fields still
        /// reference the old template's elements when a template is reapplied; without this,
        /// repeated applications would stack duplicate Click and key handlers.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override void OnApplyTemplate()
        {
            if (PART_Button != null)
            {
                PART_Button.Click -= PART_Button_Click;
            }

            if (PART_HrsUpButton != null)
            {
                PART_HrsUpButton.Click -= PART_HrsUpButton_Click;
            }

            if (PART_HrsDownButton != null)
            {
                PART_HrsDownButton.Click -= PART_HrsDownButton_Click;
            }

            if (PART_MinsUpButton != null)
            {
                PART_MinsUpButton.Click -= PART_MinsUpButton_Click;
            }

            if (PART_MinsDownButton != null)
            {
                PART_MinsDownButton.Click -= PART_MinsDownButton_Click;
            }

            if (PART_SecsUpButton != null)
            {
                PART_SecsUpButton.Click -= PART_SecsUpButton_Click;
            }

            if (PART_SecsDownButton != null)
            {
                PART_SecsDownButton.Click -= PART_SecsDownButton_Click;
            }

            if (PART_MeridianUpButton != null)
            {
                PART_MeridianUpButton.Click -= PART_MeridianButton_Click;
            }

            if (PART_MeridianDownButton != null)
            {
                PART_MeridianDownButton.Click -= PART_MeridianButton_Click;
            }

            if (PART_Hours != null)
            {
                PART_Hours.GotKeyboardFocus -= PART_TimeText_GotKeyboardFocus;
                PART_Hours.PreviewKeyDown -= PART_TimeText_KeyDown;
            }

            if (PART_Mins != null)
            {
                PART_Mins.GotKeyboardFocus -= PART_TimeText_GotKeyboardFocus;
                PART_Mins.PreviewKeyDown -= PART_TimeText_KeyDown;
            }

            if (PART_Secs != null)
            {
                PART_Secs.GotKeyboardFocus -= PART_TimeText_GotKeyboardFocus;
                PART_Secs.PreviewKeyDown -= PART_TimeText_KeyDown;
            }

            if (PART_Meridian != null)
            {
                PART_Meridian.GotKeyboardFocus -= PART_TimeText_GotKeyboardFocus;
                PART_Meridian.PreviewKeyDown -= PART_TimeText_KeyDown;
            }

            // Removing before adding the LostFocus handler keeps exactly one subscription however
            // often the template is applied.
            this.LostFocus -= UXTimePicker_LostFocus;

            base.OnApplyTemplate();

            this.LostFocus += UXTimePicker_LostFocus;
            // The drop-down button both toggles the popup and, on Tab, sends focus into the hours
            // box (see PART_Button_LostKeyboardFocus).
            PART_Button = GetTemplateChild(PART_ButtonName) as Button;
            if (PART_Button != null)
            {
                PART_Button.Click += new RoutedEventHandler(PART_Button_Click);
                PART_Button.LostKeyboardFocus += PART_Button_LostKeyboardFocus;
            }
            PART_Popup = GetTemplateChild(PART_PopupName) as Popup;
            PART_TextBox = GetTemplateChild(PART_TextBoxName) as TextBox;
            PART_Hours = GetTemplateChild(PART_HoursName) as TextBox;
            PART_Mins = GetTemplateChild(PART_MinsName) as TextBox;
            PART_Secs = GetTemplateChild(PART_SecsName) as TextBox;
            PART_Meridian = GetTemplateChild(PART_MeridianName) as TextBox;

            PART_HrsUpButton = GetTemplateChild(PART_HrsUpButtonName) as Button;
            if (PART_HrsUpButton != null)
            {
                PART_HrsUpButton.Click += new RoutedEventHandler(PART_HrsUpButton_Click);
            }

            PART_HrsDownButton = GetTemplateChild(PART_HrsDownButtonName) as Button;
            if (PART_HrsDownButton != null)
            {
                PART_HrsDownButton.Click += new RoutedEventHandler(PART_HrsDownButton_Click);
            }

            PART_MinsUpButton = GetTemplateChild(PART_MinsUpButtonName) as Button;
            if (PART_MinsUpButton != null)
            {
                PART_MinsUpButton.Click += new RoutedEventHandler(PART_MinsUpButton_Click);
            }

            PART_MinsDownButton = GetTemplateChild(PART_MinsDownButtonName) as Button;
            if (PART_MinsDownButton != null)
            {
                PART_MinsDownButton.Click += new RoutedEventHandler(PART_MinsDownButton_Click);
            }

            PART_SecsUpButton = GetTemplateChild(PART_SecsUpButtonName) as Button;
            if (PART_SecsUpButton != null)
            {
                PART_SecsUpButton.Click += new RoutedEventHandler(PART_SecsUpButton_Click);
            }

            PART_SecsDownButton = GetTemplateChild(PART_SecsDownButtonName) as Button;
            if (PART_SecsDownButton != null)
            {
                PART_SecsDownButton.Click += new RoutedEventHandler(PART_SecsDownButton_Click);
            }

            PART_MeridianUpButton = GetTemplateChild(PART_MeridianUpButtonName) as Button;
            if (PART_MeridianUpButton != null)
            {
                PART_MeridianUpButton.Click += new RoutedEventHandler(PART_MeridianButton_Click);
            }

            PART_MeridianDownButton = GetTemplateChild(PART_MeridianDownButtonName) as Button;
            if (PART_MeridianDownButton != null)
            {
                PART_MeridianDownButton.Click += new RoutedEventHandler(PART_MeridianButton_Click);
            }

            //Added for capturing the textbox focus and key events to change the time selection
            if (PART_Hours != null)
            {
                PART_Hours.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(PART_TimeText_GotKeyboardFocus);
                PART_Hours.PreviewKeyDown += new KeyEventHandler(PART_TimeText_KeyDown);
            }
            if (PART_Mins != null)
            {
                PART_Mins.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(PART_TimeText_GotKeyboardFocus);
                PART_Mins.PreviewKeyDown += new KeyEventHandler(PART_TimeText_KeyDown);
            }
            if (PART_Secs != null)
            {
                PART_Secs.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(PART_TimeText_GotKeyboardFocus);
                PART_Secs.PreviewKeyDown += new KeyEventHandler(PART_TimeText_KeyDown);
            }
            if (PART_Meridian != null)
            {
                PART_Meridian.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(PART_TimeText_GotKeyboardFocus);
                PART_Meridian.PreviewKeyDown += new KeyEventHandler(PART_TimeText_KeyDown);
            }
            // A partly filled time is discarded at template load: if any of the four parts is
            // empty, all four are set to empty. Empty strings do not parse, so UpdateSelectedTime
            // leaves SelectedTime unchanged during this reset.
            if (string.IsNullOrEmpty(Hour) || string.IsNullOrEmpty(Minute) || string.IsNullOrEmpty(Second) || string.IsNullOrEmpty(SelectedTimeFormat))
            {
                Hour = string.Empty;
                Minute = string.Empty;
                Second = string.Empty;
                SelectedTimeFormat = string.Empty;
            }
        }

        /// <summary>
        /// When Tab moves keyboard focus off the drop-down button while the popup is open, focus is
        /// redirected to the hours box, so tabbing enters the popup's fields instead of leaving the
        /// control.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void PART_Button_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (IsDropDownOpen)
            {
                if (e.KeyboardDevice.IsKeyDown(Key.Tab))
                {
                    PART_Hours.Focus();
                }
            }
        }

        /// <summary>
        /// Routes Up and Down keys on a time box to the matching change method, chosen by the name
        /// of the box that raised the event. Down passes -Interval, Up passes +Interval; the
        /// meridian box toggles AM/PM on either key.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void PART_TimeText_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox obj = e.OriginalSource as TextBox;

            if (e.Key == Key.Down && obj != null)
            {
                switch (obj.Name)
                {
                    case PART_HoursName:
                        ChangeHoursValue(-Interval);
                        break;
                    case PART_MinsName:
                        ChangeMinutesValue(-Interval);
                        break;
                    case PART_SecsName:
                        ChangeSecondsValue(-Interval);
                        break;
                    // The meridian has only two states, so both arrow directions perform the same
                    // toggle.
                    case PART_MeridianName:
                        ChangeMeridian();
                        break;
                }
            }

            if (e.Key == Key.Up && obj != null)
            {
                switch (obj.Name)
                {
                    case PART_HoursName:
                        ChangeHoursValue(Interval);
                        break;
                    case PART_MinsName:
                        ChangeMinutesValue(Interval);
                        break;
                    case PART_SecsName:
                        ChangeSecondsValue(Interval);
                        break;
                    case PART_MeridianName:
                        ChangeMeridian();
                        break;
                }
            }
        }

        /// <summary>
        /// Selects the whole field only when focus did not arrive with the left mouse button held,
        /// so tabbing or programmatic focus lets the user overtype the value, while a click keeps
        /// normal caret placement.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void PART_TimeText_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox obj = e.OriginalSource as TextBox;
            if (obj != null && Mouse.LeftButton != MouseButtonState.Pressed)
            {
                obj.SelectAll();
            }
        }

        /// <summary>
        /// Opening the drop-down puts focus in the hours box so the arrow keys work immediately.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected override void OnDropDownOpened(EventArgs e)
        {
            base.OnDropDownOpened(e);
            PART_Hours.Focus();
        }

        /// <summary>
        /// Closing the drop-down gives ClearTimeValues a chance to drop an incomplete time.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            ClearTimeValues();
        }

        /// <summary>
        /// Called when [is drop down open].
        /// </summary>
        /// <param name="e">The e.</param>
        [ExcludeFromCodeCoverage]
        protected virtual void OnIsDropDownOpen(DependencyPropertyChangedEventArgs e)
        {
            // Keeps the popup's IsOpen in step with the new value, touching it only when they
            // differ, and focuses the text box when opening.
            bool isOpen = (bool)e.NewValue;
            if (PART_Popup != null && PART_Popup.IsOpen != isOpen)
            {
                PART_Popup.IsOpen = isOpen;
                if (isOpen)
                {
                    PART_TextBox.Focus();
                }
            }
        }

        /// <summary>
        /// Any focus loss reaches ClearTimeValues, which acts only once keyboard focus has left the
        /// whole control.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void UXTimePicker_LostFocus(object sender, RoutedEventArgs e)
        {
            ClearTimeValues();
        }

        /// <summary>
        /// Clears an incomplete time once keyboard focus is outside the control. The first branch
        /// clears all four parts when any is empty. The second branch can only run in mini format,
        /// since outside mini format any empty hour, minute or meridian already satisfies the first
        /// branch. In mini format it ignores seconds and clears hour, minute and meridian (leaving
        /// Second) when hour or minute is empty, or the meridian is empty on a 12-hour clock.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void ClearTimeValues()
        {
            if (!IsMiniTimeFormat && !IsKeyboardFocusWithin &&
                (string.IsNullOrEmpty(Hour) || string.IsNullOrEmpty(Minute) || string.IsNullOrEmpty(Second) || string.IsNullOrEmpty(SelectedTimeFormat)))
            {
                Hour = string.Empty;
                Minute = string.Empty;
                Second = string.Empty;
                SelectedTimeFormat = string.Empty;
            }
            else if (IsKeyboardFocusWithin == false &&
                (string.IsNullOrEmpty(Hour) || string.IsNullOrEmpty(Minute) ||
                (ClockFormat == TimeClockFormat.Hour12 && string.IsNullOrEmpty(SelectedTimeFormat))))
            {
                Hour = string.Empty;
                Minute = string.Empty;
                SelectedTimeFormat = string.Empty;
            }
        }

        /// <summary>
        /// Seeds the fields from the current clock time. In 12-hour mode the hour is reduced modulo
        /// 12 with 0 shown as 12: 00:30 gives "12" AM, 13:05 gives "01" PM. The meridian is written
        /// before Hour because Hour's change callback rebuilds SelectedTime from whatever meridian
        /// is stored at that moment.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void SetCurrentTime()
        {
            Minute = DateTime.Now.ToString("mm");
            Second = DateTime.Now.ToString("ss");
            // Invariant culture keeps the designator as AM/PM regardless of the user's locale; in
            // 12-hour mode it is overwritten below from the AMPM enum.
            SelectedTimeFormat = DateTime.Now.ToString("tt", CultureInfo.InvariantCulture);
            if (ClockFormat == TimeClockFormat.Hour12)
            {
                int hour = DateTime.Now.Hour % 12;
                if (hour == 0) hour = 12;
                Hour = hour.ToString("D2");
                
                if (DateTime.Now.Hour > 11)
                {
                    SelectedTimeFormat = AMPM.PM.ToString();
                }
                else
                {
                    SelectedTimeFormat = AMPM.AM.ToString();
                }
            }
            else
            {
                Hour = DateTime.Now.ToString("HH");
            }           
        }

        /// <summary>
        /// Writes a shifted Time back into the string fields, with the same 12-hour conversion as
        /// SetCurrentTime: Hour 0 gives "12" AM, 15 gives "03" PM. In 24-hour mode the meridian is
        /// not touched. Hour is set last so that the final rebuild of SelectedTime sees the updated
        /// minutes, seconds and meridian.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void UpdateTime(Time time)
        {
            Minute = time.Minutes.ToString("D2");
            Second = time.Seconds.ToString("D2");
            if (ClockFormat == TimeClockFormat.Hour12)
            {
                int hour = time.Hour % 12;
                if (hour == 0) hour = 12;
                if (time.Hour > 11)
                {
                    SelectedTimeFormat = AMPM.PM.ToString();
                }
                else
                {
                    SelectedTimeFormat = AMPM.AM.ToString();
                }
                Hour = hour.ToString("D2");
            }
            else
            {
                Hour = time.Hour.ToString("D2");
            }
        }

        /// <summary>
        /// Returns true only when hour, minute, second and meridian are all empty; the change
        /// methods then seed the current time instead of stepping.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private bool IsTimeValueEntered()
        {
            return (string.IsNullOrEmpty(Hour) && string.IsNullOrEmpty(Minute) && string.IsNullOrEmpty(Second) && string.IsNullOrEmpty(SelectedTimeFormat));
        }

        /// <summary>
        /// Normalises the string fields so Convert.ToInt32 in the change methods cannot fail, and
        /// turns a 12-hour reading into a 0–23 hour. An unparseable meridian becomes "AM". With a
        /// 12-hour clock, "12" PM stays 12 (reset to 0, then +12), "07" PM becomes 19, and "12" AM
        /// becomes 0. A non-numeric hour, minute or second becomes "0".
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void SetDefaultValues()
        {
            AMPM amPMTimeFormat;
            bool isValid = false;
            bool isAmPMTimeFormatValid = Enum.TryParse(SelectedTimeFormat, out amPMTimeFormat);
            if (!isAmPMTimeFormatValid)
            {
                SelectedTimeFormat = AMPM.AM.ToString();
            }

            int hour;
            isValid = int.TryParse(Hour, out hour);

            // The PM branch reassigns Hour but leaves the local hour at its old value; the AM test
            // below is still excluded because the meridian is PM.
            if (isValid && SelectedTimeFormat.Equals(AMPM.PM.ToString()) && ClockFormat == TimeClockFormat.Hour12)
            {
                if (hour == 12)
                {
                    Hour = "0";
                }
                Hour = (Convert.ToInt32(Hour) + 12).ToString();
            }
           
            if (isValid && SelectedTimeFormat.Equals(AMPM.AM.ToString()) && ClockFormat == TimeClockFormat.Hour12 && hour == 12)
            {
                Hour = "0";
            }
            
            if (!isValid)
                Hour = "0";

            int min;
            isValid = int.TryParse(Minute, out min);
            if (!isValid)
                Minute = "0";

            int sec;
            isValid = int.TryParse(Second, out sec);
            if (!isValid)
                Second = "0";
        }
        #region Notify Property Events
        /// <summary>
        /// Shared change callback for the properties registered with it; it forwards to the
        /// instance method, which dispatches on the property name.
        /// </summary>
        private static void NotifyPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            UXTimePicker source = sender as UXTimePicker;
            source.OnNotifyPropertyChanged(e);
        }

        /// <summary>
        /// Toggles the pop up.
        /// </summary> 
        [ExcludeFromCodeCoverage]
        private void TogglePopUp()
        {
            if (IsDropDownOpen)
            {
                this.SetCurrentValue(ComboBox.IsDropDownOpenProperty, false);
            }
            else
            {
                this.SetCurrentValue(ComboBox.IsDropDownOpenProperty, true);
            }
        }
        /// <summary>
        /// Hour, Minute and Second all rebuild SelectedTime, and SelectedTime writes back into
        /// them, so the two stay in step. Writes that do not change a value raise no further
        /// callback.
        /// </summary>
        private void OnNotifyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (e.Property.Name)
            {
                case "IsDropDownOpen":
                    OnIsDropDownOpen(e);
                    break;
                case "SelectedTime":
                    OnSelectedTimeChanged(e);
                    break;
                case "Hour":
                    UpdateSelectedTime();
                    break;
                case "Minute":
                    UpdateSelectedTime();
                    break;
                case "Second":
                    UpdateSelectedTime();
                    break;
                case "IsMiniTimeFormat":
                    // Produces "00", which also triggers a SelectedTime rebuild through Second's
                    // callback.
                    Second = 0.ToString("D2");
                    break;
            }
        }

        /// <summary>
        /// Writes the meridian first so that the later Hour, Minute and Second callbacks rebuild
        /// SelectedTime with the new meridian.
        /// </summary>
        private void OnSelectedTimeChanged(DependencyPropertyChangedEventArgs e)
        {
            Time selectedTime = e.NewValue as Time;
            if (selectedTime != null)
            {
                SelectedTimeFormat = selectedTime.Meridian.ToString();
                Hour = selectedTime.Hour.ToString("D2");
                Minute = selectedTime.Minutes.ToString("D2");
                Second = selectedTime.Seconds.ToString("D2");
            }
        }
        #endregion

        private void UpdateSelectedTime()
        {
            // When the meridian does not parse, TryParse leaves the default value of AMPM, which
            // is used for the new Time.
            AMPM amPMTimeFormat;
            Enum.TryParse(SelectedTimeFormat, out amPMTimeFormat);
            // SelectedTime is rebuilt only when all three numeric fields hold numbers. Clearing a
            // field leaves the previous SelectedTime in place.
            int hour, minute, second;
            if (int.TryParse(Hour, out hour) && int.TryParse(Minute, out minute) && int.TryParse(Second, out second))
            {
                SelectedTime = new Time(hour, minute, second, amPMTimeFormat);
            }
        }

        /// <summary>
        /// Steps the hours by value (±Interval). An all-empty time is filled with the current time
        /// instead of stepping. Otherwise the fields are normalised to a 24-hour value, wrapped in
        /// a Time with the meridian, shifted by AddHours, and displayed through UpdateTime.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void ChangeHoursValue(int value)
        {
            if (IsTimeValueEntered())
            {
                SetCurrentTime();
            }
            else
            {
                SetDefaultValues();
                AMPM selectedFormat;
                Enum.TryParse(SelectedTimeFormat, out selectedFormat);
                Time time = new Time(Convert.ToInt32(Hour), Convert.ToInt32(Minute), Convert.ToInt32(Second), selectedFormat);
                time = time.AddHours(value);
                UpdateTime(time);
            }
        }

        /// <summary>
        /// Same flow as ChangeHoursValue, shifting by minutes through AddMinutes.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void ChangeMinutesValue(int value)
        {
            if (IsTimeValueEntered())
            {
                SetCurrentTime();
            }
            else
            {
                SetDefaultValues();
                AMPM selectedFormat;
                Enum.TryParse(SelectedTimeFormat, out selectedFormat);
                Time time = new Time(Convert.ToInt32(Hour), Convert.ToInt32(Minute), Convert.ToInt32(Second), selectedFormat);
                time = time.AddMinutes(value);
                UpdateTime(time);
            }
        }

        /// <summary>
        /// Same flow as ChangeHoursValue, shifting by seconds through AddSeconds.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void ChangeSecondsValue(int value)
        {
            if (IsTimeValueEntered())
            {
                SetCurrentTime();
            }
            else
            {
                SetDefaultValues();
                AMPM selectedFormat;
                Enum.TryParse(SelectedTimeFormat, out selectedFormat);

                Time time = new Time(Convert.ToInt32(Hour), Convert.ToInt32(Minute), Convert.ToInt32(Second), selectedFormat);
                time = time.AddSeconds(value);
                UpdateTime(time);
            }
        }

        /// <summary>
        /// Toggles the meridian from the meridian box's current text: exactly "AM" becomes PM, and
        /// any other text, including empty, becomes AM. UpdateSelectedTime is called explicitly
        /// because SelectedTimeFormat has no change callback of its own. An all-empty time is
        /// seeded with the current time instead.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void ChangeMeridian()
        {
            if (PART_Meridian != null)
            {
                if (IsTimeValueEntered())
                {
                    SetCurrentTime();
                }
                else
                {
                    SelectedTimeFormat = PART_Meridian.Text.Equals("AM") ? AMPM.PM.ToString() : AMPM.AM.ToString();
                    UpdateSelectedTime();
                }
            }
        }

        /// <summary>
        /// Once keyboard focus is outside the control, clears all four parts if any one of them is
        /// empty, so a half-entered time is not kept.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void PART_TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!IsKeyboardFocusWithin)
            {
                if (string.IsNullOrEmpty(Hour) || string.IsNullOrEmpty(Minute) || string.IsNullOrEmpty(Second) || string.IsNullOrEmpty(SelectedTimeFormat))
                {
                    Hour = string.Empty;
                    Minute = string.Empty;
                    Second = string.Empty;
                    SelectedTimeFormat = string.Empty;
                }
            }
        }

        /// <summary>
        /// Both meridian buttons share this handler, since toggling has no direction.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void PART_MeridianButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeMeridian();
        }

        /// <summary>
        /// Down buttons pass -Interval and up buttons +Interval, matching the arrow-key handling.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void PART_SecsDownButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeSecondsValue(-Interval);
        }

        [ExcludeFromCodeCoverage]
        private void PART_SecsUpButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeSecondsValue(Interval);
        }

        [ExcludeFromCodeCoverage]
        private void PART_MinsDownButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeMinutesValue(-Interval);
        }

        [ExcludeFromCodeCoverage]
        private void PART_MinsUpButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeMinutesValue(Interval);
        }

        [ExcludeFromCodeCoverage]
        private void PART_HrsDownButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeHoursValue(-Interval);
        }

        [ExcludeFromCodeCoverage]
        private void PART_HrsUpButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeHoursValue(Interval);
        }

        /// <summary>
        /// Opens the drop-down when closed and closes it when open.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void PART_Button_Click(object sender, RoutedEventArgs e)
        {
            TogglePopUp();
        }
        #endregion
    }
}
