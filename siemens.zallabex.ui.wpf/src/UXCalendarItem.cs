using siemens.zallabex.ui.wpf;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace siemens.zallabex.ui.wpf
{
    ///<summary>
    /// Represents a control that displays a calendar. This class cannot be inherited.
    ///</summary>
    [ExcludeFromCodeCoverage]
    [TemplatePart(Name = PART_MonthViewName, Type = typeof(Grid))]
    [TemplatePart(Name = PART_YearViewName, Type = typeof(Grid))]
    [TemplatePart(Name = PART_PrevButtonName, Type = typeof(Button))]
    [TemplatePart(Name = PART_NextButtonName, Type = typeof(Button))]
    [TemplatePart(Name = PART_HeaderButtonName, Type = typeof(Button))]
    public class UXCalendarItem : Control
    {
        private const string PART_MonthViewName = "PART_MonthView";
        private Grid PART_MonthView;
        private const string PART_YearViewName = "PART_YearView";
        private Grid PART_YearView;
        private const string PART_PrevButtonName = "PART_PreviousButton";
        private Button PART_PrevButton;
        private const string PART_NextButtonName = "PART_NextButton";
        private Button PART_NextButton;
        private const string PART_HeaderButtonName = "PART_HeaderButton";
        private Button PART_HeaderButton;
        private readonly System.Globalization.Calendar _calendar;
        const Int32 MONTH_COLUMN = 7;
        const Int32 MONTH_ROW = 7;
        const Int32 YEAR_COLUMN = 3;
        const Int32 YEAR_ROW = 4;
        /// <summary>
        /// Indexes into PART_MonthView.Children: cells 0 to 6 hold the day titles, and 7 up to but
        /// not including 49 hold the 6x7 day buttons. They depend on the order
        /// PopulateCalendarButton adds children.
        /// </summary>
        const Int32 FIRST_DAY_INDEX = 7;
        const Int32 LAST_DAY_INDEX = 49;

        public static readonly DependencyProperty NavigationVisibilityProperty =
            DependencyProperty.Register("NavigationVisibility", typeof(Visibility), typeof(UXCalendarItem),
            new PropertyMetadata(Visibility.Visible));

        static UXCalendarItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UXCalendarItem), new FrameworkPropertyMetadata(typeof(UXCalendarItem)));
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        [ExcludeFromCodeCoverage]
        public UXCalendarItem()
        {
                 }

        /// <summary>
        ///     Constructor
        /// </summary>
        [ExcludeFromCodeCoverage]
        public UXCalendarItem(UXCalendar owner)
            : this()
        {
            Owner = owner;
            // Day arithmetic always uses the Gregorian calendar, whatever the culture. Only the
            // parameterless constructor leaves _calendar null, so the month-mode methods that use
            // it need this constructor.
            _calendar = new System.Globalization.GregorianCalendar();
        }

        /// <summary>
        /// Without an owner, all three display dates fall back to today.
        /// </summary>
        internal DateTime DisplayDate => Owner == null ? DateTime.Today : Owner.GetDisplayDate(this);

        internal DateTime DisplayYear => Owner == null ? DateTime.Today : Owner.GetDisplayYear(this);

        internal DateTime DisplayDecade => Owner == null ? DateTime.Today : Owner.GetDisplayDecade(this);

        internal int Index { get; set; }

        CalendarMode DisplayMode
        {
            get
            {
                if (Owner == null)
                {
                    return CalendarMode.Month;
                }
                else return Owner.DisplayMode;
            }
        }

        public Visibility NavigationVisibility
        {
            get { return (Visibility)GetValue(NavigationVisibilityProperty); }
            set { SetValue(NavigationVisibilityProperty, value); }
        }

        /// <summary>
        /// Get the reference to the parent Uxcalendar that contains this UXCalendarItem as a child.
        /// It acts as a pointer to the popup if used or the standalone uxcalendar.
        /// CLass : UXCalendar 
        /// </summary>
        internal UXCalendar Owner
        {
            get;
            set;
        }

        /// <summary>
        /// When implemented in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (PART_MonthView != null)
                PART_MonthView = null;
            if (PART_YearView != null)
                PART_MonthView = null;
            // Handlers from the previous template are removed before the new template parts are
            // wired up, so one click does not raise the handler twice.
            if (PART_HeaderButton != null)
                PART_HeaderButton.Click -= PART_HeaderButton_Click;
            if (PART_NextButton != null)
                PART_NextButton.Click -= PART_NextButton_Click;
            if (PART_PrevButton != null)
                PART_PrevButton.Click -= PART_PrevButton_Click;

            base.OnApplyTemplate();

            PART_MonthView = (GetTemplateChild(PART_MonthViewName) as Grid);
            PART_YearView = (GetTemplateChild(PART_YearViewName) as Grid);
            PART_HeaderButton = (GetTemplateChild(PART_HeaderButtonName) as Button);
            if (PART_HeaderButton != null)
                PART_HeaderButton.Click += PART_HeaderButton_Click;
            PART_PrevButton = (GetTemplateChild(PART_PrevButtonName) as Button);
            if (PART_PrevButton != null)
                PART_PrevButton.Click += PART_PrevButton_Click;
            PART_NextButton = (GetTemplateChild(PART_NextButtonName) as Button);
            if (PART_NextButton != null)
                PART_NextButton.Click += PART_NextButton_Click;

            // The cells must be built before the Update* calls, which read PART_MonthView.Children
            // by index.
            PopulateCalendarButton();

            if (Owner != null)
            {
                switch (Owner.DisplayMode)
                {
                    case CalendarMode.Month:
                        UpdateMonthMode();
                        break;
                    case CalendarMode.Year:
                        UpdateYearMode();
                        break;
                    case CalendarMode.Decade:
                        UpdateDecadeMode();
                        break;
                }
            }
            else
            {
                // Without an owner no day cells are built and _calendar is not set, so only the
                // month header is shown.
                SetMonthModeHeaderButton();
            }
        }

        /// <summary>
        /// To calculate how many days to display from the previous month 
        /// </summary>
        /// <param name="firstOfMonth"> Display date of UXCalenderItem </param>
        /// <returns>Extra number of days in the first row in MonthView</returns>
        int GetNumberOfDisplayedDaysFromPreviousMonth(DateTime firstOfMonth)
        {
            int daysFromPreviousMonth;
            DayOfWeek firstDayOfWeek = _calendar.GetDayOfWeek(firstOfMonth);
            if (Owner != null)
                daysFromPreviousMonth = ((int)firstDayOfWeek - (int)Owner.FirstDayOfWeek + MONTH_COLUMN) % MONTH_COLUMN;
            else
                daysFromPreviousMonth = ((int)firstDayOfWeek - (int)CalendarHelper.GetDateFormat(CalendarHelper.GetCulture(this)).FirstDayOfWeek + MONTH_COLUMN) % MONTH_COLUMN;
            // A zero offset becomes a full week, so the first row of day buttons always holds days
            // of the previous month. With 42 cells this leaves 0 to 35 days for the rest of the
            // grid.
            if (daysFromPreviousMonth == 0)
                return MONTH_COLUMN;
            return daysFromPreviousMonth;
        }

        ///<summary>
        ///Manage the states of day calendar button
        ///</summary>
        ///<param name="childButton"> CalendarDayButton to update</param>
        ///<param name="dateToAdd">  Date to set to the CalendarDayButton</param>
        void SetMonthModeDayButtonState(UXCalendarDayButton childButton, DateTime? dateToAdd)
        {
            if (Owner != null)
            {
                if (dateToAdd.HasValue)
                {
                    childButton.Visibility = Visibility.Visible;
                    // Days outside DisplayDateStart and DisplayDateEnd are hidden and disabled,
                    // but they keep their grid cell so the layout does not shift.
                    if (CalendarHelper.CompareDays(dateToAdd.Value, Owner.DisplayDateStartInternal) < 0 || CalendarHelper.CompareDays(dateToAdd.Value, Owner.DisplayDateEndInternal) > 0)
                    {
                        childButton.IsEnabled = false;
                        childButton.Visibility = Visibility.Hidden;
                    }

                    else
                    {
                        childButton.IsEnabled = true;
                        // A day from the next or previous month stays enabled but is marked
                        // inactive because it falls outside the displayed month.
                        childButton.SetCurrentValue(UXCalendarDayButton.IsInactiveProperty, CalendarHelper.CompareYearMonth(dateToAdd.Value, Owner.GetDisplayDate(this)) != 0);
                        childButton.SetCurrentValue(UXCalendarDayButton.IsTodayProperty, CalendarHelper.CompareDays(dateToAdd.Value, DateTime.Today) == 0);

                        bool isSelected = false;
                        foreach (DateTime dt in Owner.SelectedDates)
                            isSelected |= (CalendarHelper.CompareDays(dateToAdd.Value, dt) == 0);

                        childButton.SetValue(UXCalendarDayButton.IsSelectedProperty, isSelected);

                        bool highlightRange = false;
                        if (Owner.HoverDates != null && Owner.HoverDates.Count() > 0)
                        {
                            // The hover list may run forward or backward, so the comparison uses
                            // whichever end is earlier as the lower bound.
                            if (Owner.HoverDates[0] < Owner.HoverDates[Owner.HoverDates.Count() - 1])
                            {
                                highlightRange = (dateToAdd.Value >= Owner.HoverDates?[0] && dateToAdd.Value <= Owner.HoverDates?[Owner.HoverDates.Count() - 1]);
                            }
                            else
                            {
                                highlightRange = (dateToAdd.Value <= Owner.HoverDates?[0] && dateToAdd.Value >= Owner.HoverDates?[Owner.HoverDates.Count() - 1]);
                            }
                        }
                        childButton.SetValue(UXCalendarDayButton.IsRangeHoverProperty, highlightRange);
                    }
                }
                else
                {
                    childButton.Visibility = Visibility.Hidden;
                    childButton.IsEnabled = false;
                    childButton.SetCurrentValue(UXCalendarDayButton.IsInactiveProperty, true);
                    childButton.SetCurrentValue(UXCalendarDayButton.IsTodayProperty, false);
                    childButton.SetCurrentValue(UXCalendarDayButton.IsSelectedProperty, false);
                }
            }
        }

        ///<summary>
        /// To set content of a UXCalendarDayButton to the back-end bound data of the UXCalendar 
        ///</summary>
        ///<param name="button">UXCalendarDayButton </param>
        ///<param name="date"> Date to the UXCalendarDayButton</param>
        void SetMonthModeContent(UXCalendarDayButton button, DateTime? date)   
        {
              if (date.HasValue && Owner._internalItemsSource != null)
            {
                // Finds the first item whose DateMemberPath property, read by reflection, falls on
                // the same day. The property must exist and hold a DateTime, or the cast fails.
                // This reads Owner without a null check, so it needs an owner.
                var result = Owner._internalItemsSource.FirstOrDefault(d => ((DateTime)d.GetType().GetProperty(Owner.DateMemberPath).GetValue(d, null)).Date == date.Value.Date);
                DataTemplate template = Owner.ItemTemplate;
                DataTemplateSelector selector = Owner.ItemTemplateSelector;
                // When no item matches, the content is left as it is, and any content or template
                // set earlier by this method stays on the button.
                if ( result!=null)
                {
                    button.SetCurrentValue(UXCalendarDayButton.ContentProperty, result);
                    button.SetCurrentValue(UXCalendarDayButton.ContentTemplateProperty, template);
                    button.SetCurrentValue(UXCalendarDayButton.ContentTemplateSelectorProperty, selector);
                }
            }
        }

        /// <summary>
        ///  To get the decade number of the displayed Decade mode
        /// </summary>
        /// <param name="selectedYear"> Displayed date of the UXCalendarItem</param>
        /// <returns>Decade number</returns>
        int GetDecadeForDecadeMode(DateTime selectedYear)
        {
            var currentDecade = CalendarHelper.DecadeOfDate(selectedYear);
            // _isMonthPressed is read as meaning the decade page changed from inside the year
            // grid. If the selected year sits in the first cell, the decade shown is the next one
            // (+10); if it sits in the last cell, it is the one before (-10).
            if (Owner._isMonthPressed && PART_YearView != null)
            {
                UIElementCollection children = PART_YearView.Children;
                int count = children.Count;
                if (count > 0)
                {
                    UXCalendarButton child = children[0] as UXCalendarButton;
                    if (child != null && child.DataContext is DateTime)
                    {
                        if (((DateTime)child.DataContext).Year == selectedYear.Year)
                        {
                            // The first cell shows the year just before the decade, so a match
                            // here means the year belongs to the following decade.
                            return currentDecade + 10;
                        }
                    }
                }
                if (count > 1)
                {
                    UXCalendarButton child = children[count - 1] as UXCalendarButton;
                    if (child != null && child.DataContext is DateTime)
                    {
                        if (((DateTime)child.DataContext).Year == selectedYear.Year)
                        {
                            return currentDecade - 10;
                        }
                    }

                }
            }
            return currentDecade;
        }

        /// <summary>
        /// To setup the highlight hover range when UXCalendarDayButton is hoverer
        /// </summary>
        void AddMonthModeHighlight()
        {
            if (Owner != null && PART_MonthView != null)
            {
                if (Owner.HoverStart.HasValue && Owner.HoverEnd.HasValue)
                {
                    // Start and end are put in order so the range works whichever way the pointer
                    // moved. When both are the same day (diff 0), nothing is highlighted.
                    DateTime start = Owner.HoverEnd.Value;
                    DateTime end = Owner.HoverEnd.Value;
                    int diff = CalendarHelper.CompareDays(Owner.HoverEnd.Value, Owner.HoverStart.Value);
                    if (diff < 0)
                    {
                        end = Owner.HoverStart.Value;
                    }
                    else
                    {
                        start = Owner.HoverStart.Value;
                    }

                    // Cells 7 to 48 are the 42 day buttons in rows 1 to 6. Cells 0 to 6 are
                    // day-title ContentControls and must be skipped, or the cast to a day button
                    // returns null.
                    for (int i = FIRST_DAY_INDEX; i < LAST_DAY_INDEX; i++)
                    {
                        var child = PART_MonthView.Children[i] as UXCalendarDayButton;
                        if (child.DataContext is DateTime)
                        {
                            var dataContext = (DateTime)child.DataContext;
                            child.SetValue(UXCalendarDayButton.IsHighlightedProperty, (diff != 0) && CalendarHelper.InRange(dataContext, start, end));
                        }
                        else
                        {
                            child.SetValue(UXCalendarDayButton.IsHighlightedProperty, false);
                        }
                    }
                }
                else
                {
                    for (int i = FIRST_DAY_INDEX; i < LAST_DAY_INDEX; i++)
                    {
                        (PART_MonthView.Children[i] as UXCalendarDayButton).SetValue(UXCalendarDayButton.IsHighlightedProperty, false);
                    }
                }
            }
        }

        /// <summary>
        /// To return bindbed back-end data of the UxCalendar to UXCalendarDayButton
        /// </summary>
        /// <param name="property"> Property of the UxCalendar </param>
        Binding GetBindingOwner(string property)
        {
            Binding binding = new Binding(property);
            binding.Source = Owner;
            return binding;
        }

        /// <summary>
        ///  Adds a UXCalendarDayButton to each UXCalendar if no calendar is popup.
        /// and UXCalendarButton to each UXCalendar if no calendar is popup.
        /// </summary>
        internal void PopulateCalendarButton()
        {
            if (Owner != null)
            {
                if (PART_MonthView != null)
                {
                    // Children are rebuilt in a fixed order: 7 title controls first, then 6 rows
                    // of 7 day buttons. The index constants and the cell lookups depend on this
                    // order.
                    PART_MonthView.Children.Clear();
                    for (int i = 0; i < MONTH_COLUMN; i++)
                    {
                        var child = new ContentControl() { ContentTemplate = Owner.DayTitleTemplate };
                        child.SetValue(Grid.ColumnProperty, i);
                        child.SetValue(Grid.RowProperty, 0);
                        PART_MonthView.Children.Add(child);
                    }
                    for (int i = 1; i < MONTH_ROW; i++)
                    {
                        for (int j = 0; j < MONTH_COLUMN; j++)
                        {
                            var child = new UXCalendarDayButton(Owner, this);
                            child.SetValue(Grid.RowProperty, i);
                            child.SetValue(Grid.ColumnProperty, j);
                            // The style is bound to the owner, not copied, so later changes to
                            // CalendarDayButtonStyle reach buttons that already exist.
                            child.SetBinding(UXCalendarDayButton.StyleProperty, GetBindingOwner("CalendarDayButtonStyle"));
                            PART_MonthView.Children.Add(child);
                        }
                    }
                }
                if (PART_YearView != null)
                {
                    PART_YearView.Children.Clear();
                    // 4x3 grid: 12 buttons for the months of a year, or for a decade plus the year
                    // on each side.
                    for (int i = 0; i < YEAR_ROW; i++)
                    {
                        for (int j = 0; j < YEAR_COLUMN; j++)
                        {
                            var child = new UXCalendarButton(Owner, this);
                            child.SetValue(Grid.RowProperty, i);
                            child.SetValue(Grid.ColumnProperty, j);
                            child.SetBinding(UXCalendarButton.StyleProperty, GetBindingOwner("CalendarButtonStyle"));
                            PART_YearView.Children.Add(child);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To set the day names in the UXCalendarItem
        /// </summary>
        internal void SetMonthModeDayTitle()
        {
            if (PART_MonthView != null)
            {
                string[] shortestDayNames = CalendarHelper.GetDateFormat(CalendarHelper.GetCulture(this)).ShortestDayNames;
                for (int i = 0; i < MONTH_COLUMN; i++)
                {
                    if (PART_MonthView.Children[i] is ContentControl child && shortestDayNames != null && shortestDayNames.Length != 0)
                    {
                        //For Day names Ex: Mon, Tue and etc.
                        DayTitleInformation dayInformation;
                        if (Owner != null)
                            dayInformation = new DayTitleInformation()
                            {
                                Name = shortestDayNames[(i + (int)Owner.FirstDayOfWeek) % shortestDayNames.Length],
                                DayOfWeek = (DayOfWeek)((i + (int)Owner.FirstDayOfWeek) % shortestDayNames.Length)
                            };
                        else
                            dayInformation = new DayTitleInformation()
                            {
                                Name = shortestDayNames[(i + (int)CalendarHelper.GetDateFormat(CalendarHelper.GetCulture(this)).FirstDayOfWeek) % shortestDayNames.Length],
                                DayOfWeek = (DayOfWeek)((i + (int)CalendarHelper.GetDateFormat(CalendarHelper.GetCulture(this)).FirstDayOfWeek) % shortestDayNames.Length),
                            };

                        //To setting the current day of week indicator
                        if (dayInformation.DayOfWeek.Equals(DateTime.Now.DayOfWeek) && DisplayDate.Month.Equals(DateTime.Now.Month))
                            dayInformation.IsCurrentDayOfWeek = true;

                        child.Content = dayInformation;
                    }
                }
            }
        }

        //<summary>
        // To set the day of Calendar day button.
        //</summary>
        internal void SetMonthModeCalendarDayButton()
        {
            if (PART_MonthView != null)
            {
                DateTime firstDayOfMonth = CalendarHelper.DiscardDayTime(DisplayDate);
                // At least one leading day is always shown, because a month starting on the first
                // day of the week gets a full row of 7 from the month before.
                int numberOfDisplayedDaysFromPreviousMonth = GetNumberOfDisplayedDaysFromPreviousMonth(firstDayOfMonth);
                // Near DateTime.MinValue or MaxValue, cells outside the month would make AddDays
                // go out of range. Those cells are left empty and never compute a date.
                bool checkFirstDay = CalendarHelper.CompareYearMonth(firstDayOfMonth, DateTime.MinValue) <= 0;
                bool checkLastDay = CalendarHelper.CompareYearMonth(firstDayOfMonth, DateTime.MaxValue) >= 0;
                int numberOfDaysInMonth = _calendar.GetDaysInMonth(firstDayOfMonth.Year, firstDayOfMonth.Month);
                CultureInfo culture = CalendarHelper.GetCulture(this);


                for (int i = FIRST_DAY_INDEX; i < LAST_DAY_INDEX; i++)
                {
                    // Index into the day grid relative to the first of the month: cell 7 minus the
                    // leading count gives day offset 0. Example: with 3 leading days, cell 7 gives
                    // -3 (three days before the 1st) and cell 10 gives 0 (the 1st).
                    int dayIdx = i - numberOfDisplayedDaysFromPreviousMonth - FIRST_DAY_INDEX;
                    var child = PART_MonthView.Children[i] as UXCalendarDayButton;
                    if (child != null)
                    {
                        // Dates outside the current month are built only when the displayed month
                        // is not the first or last month DateTime supports.
                        if ((!checkFirstDay || dayIdx >= 0) && (!checkLastDay || dayIdx < numberOfDaysInMonth))
                        {
                            DateTime dayToAdd = _calendar.AddDays(firstDayOfMonth, dayIdx);
                            SetMonthModeDayButtonState(child, dayToAdd);
                            child.DataContext = dayToAdd;
                            child.SetValue(UXCalendarDayButton.ContentProperty,
                                CalendarHelper.ToDayString(dayToAdd, culture));
                            SetMonthModeContent(child, dayToAdd);
                        }
                        else
                        {
                            DateTime? dayToAdd = null;
                            SetMonthModeDayButtonState(child, dayToAdd);
                            child.DataContext = null;
                            child.SetValue(UXCalendarDayButton.ContentProperty, CalendarHelper.ToDayString(null, culture));
                            SetMonthModeContent(child, dayToAdd);
                        }
                        if (Owner != null)
                        {
                            // In multi-calendar layouts, inactive days are hidden so the same date
                            // does not appear in two side-by-side months. This overrides the
                            // visibility set above, including for days outside the allowed range.
                            child.Visibility = (Owner.IsMultipleCalendar && child.IsInactive) ? Visibility.Hidden : Visibility.Visible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To Set the Month Year Header of month mode view
        /// </summary>
        internal void SetMonthModeHeaderButton()
        {
            if (PART_HeaderButton != null)
            {
                PART_HeaderButton.Content = CalendarHelper.ToYearMonthPatternString(DisplayDate, CalendarHelper.GetCulture(this));
                if (Owner != null)
                {
                    PART_HeaderButton.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// To enable/disable the month mode next button depending on displaydate end is set or not
        /// </summary>
        internal void SetMonthModeNextButton()
        {
            if (Owner != null && PART_NextButton != null)
            {
                DateTime displayDate = CalendarHelper.DiscardDayTime(DisplayDate);
                // If we're on the last month of the supported Calendar.
                if (CalendarHelper.CompareYearMonth(displayDate, DateTime.MaxValue) == 0)
                {
                    PART_NextButton.IsEnabled = false;
                    return;
                }
                // Find the month of the next page.
                DateTime nextMonth = _calendar.AddMonths(displayDate, 1);
                // Next stays enabled only while DisplayDateEnd is on or after the 1st of the next
                // month.
                PART_NextButton.IsEnabled = CalendarHelper.CompareDays(Owner.DisplayDateEndInternal, nextMonth) > -1;
            }
        }

        /// <summary>
        /// To enable/disable the month mode previous year button depending on displaydate start is set or not
        /// </summary>
        internal void SetMonthModePrevButton()
        {
            if (Owner != null && PART_PrevButton != null)
            {
                DateTime displayDate = CalendarHelper.DiscardDayTime(DisplayDate);
                // Previous is enabled only while DisplayDateStart is earlier than the 1st of the
                // displayed month.
                PART_PrevButton.IsEnabled = CalendarHelper.CompareDays(Owner.DisplayDateStartInternal, displayDate) < 0;
            }
        }

        ///<summary>
        /// To call all the setter method of month mode view
        ///</summary>
        internal void UpdateMonthMode()
        {
            SetMonthModeNextButton();
            SetMonthModePrevButton();
            SetMonthModeHeaderButton();
            SetMonthModeDayTitle();
            SetMonthModeCalendarDayButton();
            AddMonthModeHighlight();
        }

        /// <summary>
        /// To set the display of Calendar Button in year mode view
        /// </summary>
        internal void SetYearModeCalendarButton()
        {
            if (PART_YearView != null)
            {
                int currentMonthIndex = 0;
                foreach (UXCalendarButton child in PART_YearView.Children)
                {
                    // Month number comes from the child's position, so this needs exactly 12
                    // UXCalendarButton children in order. A 13th child would make an invalid
                    // month.
                    DateTime day = new DateTime(DisplayYear.Year, currentMonthIndex + 1, 1);
                    child.DataContext = day;
                    child.SetCurrentValue(UXCalendarButton.ContentProperty, CalendarHelper.ToAbbreviatedMonthString(day, CalendarHelper.GetCulture(this)));
                    child.SetCurrentValue(UXCalendarButton.IsCurrentMonthProperty, CalendarHelper.CompareYearMonth(day, System.DateTime.Now) == 0);
                    child.Visibility = Visibility.Visible;

                    // In date-range mode, the selected marker follows the end of the range, not
                    // the single selected date.
                    if (Owner.SelectionMode == CalendarSelectionMode.DateRange)
                    {
                        child.SetCurrentValue(UXCalendarButton.IsSelectedProperty, Owner.SelectedToDate.HasValue ? CalendarHelper.DiscardDayTime(Owner.SelectedToDate.Value) == day : false);
                    }
                    else
                    {
                        child.SetCurrentValue(UXCalendarButton.IsSelectedProperty, Owner.SelectedDate.HasValue ? CalendarHelper.DiscardDayTime(Owner.SelectedDate.Value) == day : false);
                    }

                    if (Owner != null)
                    {
                        if (Owner.CalendarMode == CalendarMode.Month)
                            child.HasSelectedDays = CalendarHelper.CompareYearMonth(day, Owner.DisplayDateInternal) == 0;

                        // Months outside the allowed range are disabled and made transparent
                        // rather than collapsed, so the 3x4 grid keeps its shape.
                        if (CalendarHelper.CompareYearMonth(day, Owner.DisplayDateStartInternal) < 0 || CalendarHelper.CompareYearMonth(day, Owner.DisplayDateEndInternal) > 0)
                        {
                            child.IsEnabled = false;
                            child.Opacity = 0;
                        }
                        else
                        {
                            child.IsEnabled = true;
                            child.Opacity = 1;
                        }
                    }
                    child.SetCurrentValue(UXCalendarButton.IsInactiveProperty, false);
                    currentMonthIndex++;
                }
            }
        }

        /// <summary>
        /// To set the year mode header title to display year
        /// </summary>
        internal void SetYearModeHeaderButton()
        {
            if (PART_HeaderButton != null)
            {
                PART_HeaderButton.IsEnabled = true;
                PART_HeaderButton.Content = CalendarHelper.ToYearString(DisplayYear, CalendarHelper.GetCulture(this));
            }
        }

        /// <summary>
        /// To <see cref="UXCalendarItem"/> previous button in year mode view is enabled/disabled depending on displaydatestart is set or not
        /// </summary>
        internal void SetYearModePrevButton()
        {
            if (Owner != null && PART_PrevButton != null)
            {
                // Year paging is blocked only when the displayed year equals the start or end year
                // exactly, not when it is past them.
                PART_PrevButton.IsEnabled = Owner.DisplayDateStartInternal.Year != DisplayYear.Year;
            }
        }

        /// <summary>
        /// To <see cref="UXCalendarItem" /> next button in year mode view is enabled/disabled depending on displaydateend is set or not
        /// </summary>
        internal void SetYearModeNextButton()
        {
            if (Owner != null && PART_NextButton != null)
            {
                PART_NextButton.IsEnabled = Owner.DisplayDateEndInternal.Year != DisplayYear.Year;
            }
        }

        /// <summary>
        /// To call all the setter methods of year mode view
        /// </summary>
        internal void UpdateYearMode()
        {
            SetYearModeHeaderButton();
            SetYearModePrevButton();
            SetYearModeNextButton();
            SetYearModeCalendarButton();
        }

        /// <summary>
        ///  To set the display of Calendar Button in decade mode view
        /// </summary>
        internal void SetDecadeModeCalendarButton(int decade, int decadeEnd)
        {
            if (PART_YearView != null)
            {

                int currentYear = -1;
                foreach (UXCalendarButton child in PART_YearView.Children)
                {
                    // The counter starts at -1, so the 12 cells show the year before the decade,
                    // its ten years, and the year after. Example: decade 2020 gives 2019 through
                    // 2030, and the two outer years are marked inactive.
                    int year = decade + currentYear;
                    // Years outside DateTime's range (1 to 9999) cannot be built, so those cells
                    // are cleared and hidden instead.
                    if (year <= DateTime.MaxValue.Year && year >= DateTime.MinValue.Year)
                    {
                        DateTime day = new DateTime(year, 1, 1);
                        child.DataContext = day;
                        child.SetCurrentValue(UXCalendarButton.ContentProperty, CalendarHelper.ToYearString(day, CalendarHelper.GetCulture(this)));
                        child.SetCurrentValue(UXCalendarButton.IsCurrentMonthProperty, CalendarHelper.CompareYear(day, System.DateTime.Now) == 0);

                        if (Owner.SelectionMode == CalendarSelectionMode.DateRange)
                        {
                            child.SetCurrentValue(UXCalendarButton.IsSelectedProperty, Owner.SelectedToDate.HasValue ? CalendarHelper.DiscardMonth(Owner.SelectedToDate.Value) == day : false);
                        }
                        else
                        {
                            child.SetCurrentValue(UXCalendarButton.IsSelectedProperty, Owner.SelectedDate.HasValue ? CalendarHelper.DiscardMonth(Owner.SelectedDate.Value) == day : false);
                        }

                        child.Visibility = Visibility.Visible;
                        if (Owner != null)
                        {
                            if (Owner.CalendarMode == CalendarMode.Month)
                                child.HasSelectedDays = (Owner.DisplayDate.Year == year);

                            if (year < Owner.DisplayDateStartInternal.Year || year > Owner.DisplayDateEndInternal.Year)
                            {
                                child.IsEnabled = false;
                                child.Opacity = 0;
                            }
                            else
                            {
                                child.IsEnabled = true;
                                child.Opacity = 1;
                            }
                        }
                        child.SetCurrentValue(UXCalendarButton.IsInactiveProperty, (year < decade || year > decadeEnd));
                    }
                    else
                    {
                        child.DataContext = null;
                        child.IsEnabled = false;
                        child.Opacity = 0;
                    }
                    currentYear++;
                }
            }
        }

        ///<summary>
        /// To set the decade mode header title to display year in range of the ended decade
        ///</summary>
        internal void SetDecadeModeHeaderButton(int decade)
        {
            if (PART_HeaderButton != null)
            {
                PART_HeaderButton.Content = CalendarHelper.ToDecadeRangeString(decade, this);
                PART_HeaderButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// To <see cref="UXCalendarItem"/> previous button in decade mode view is enabled/disabled depending on displaydate start is set or not
        /// </summary>
        internal void SetDecadeModePrevButton(int decade)
        {
            if (Owner != null && PART_PrevButton != null)
            {
                // Compares the decade's first year with the start year: paging back is allowed
                // only while the start lies before this decade.
                PART_PrevButton.IsEnabled = decade > Owner.DisplayDateStartInternal.Year;
            }
        }

        /// <summary>
        /// To <see cref="UXCalendarItem"/> next button in decade mode view is enabled/disabled depending on displaydate end is set or not
        /// </summary>
        internal void SetDecadeModeNextButton(int decade)
        {
            if (Owner != null && PART_NextButton != null)
            {
                PART_NextButton.IsEnabled = decade < Owner.DisplayDateEndInternal.Year;
            }
        }

        ///<summary>
        /// To call all the setter methods of decade mode view
        ///</summary>
        internal void UpdateDecadeMode()
        {
            DateTime year = new DateTime(DisplayDecade.Year, 1, 1);
            int decade = GetDecadeForDecadeMode(year);
            // The next button gets the decade's last year, so it stays enabled while
            // DisplayDateEnd is later than that year. The previous button gets the first year.
            int decadeEnd = decade + 9;
            SetDecadeModeHeaderButton(decade);
            SetDecadeModePrevButton(decade);
            SetDecadeModeNextButton(decadeEnd);
            SetDecadeModeCalendarButton(decade, decadeEnd);
        }

        ///<summary>
        ///  Gets rid of focus on all the Displayed buttons in all the view
        ///</summary>
        ///<param name="date"> Focused date Usually ,it is Displaydate of the Calendar Item Instance.(focus on the next page calendar item as in both the standalone and popup uxcalendar i have used two calendar item instances to alternate between dates)</param>
        internal void FocusDate(DateTime date)
        {
            FrameworkElement focusVisualElement = null;

            switch (DisplayMode)
            {
                case CalendarMode.Month:
                    focusVisualElement = this.GetCalendarDayButton(date) as FrameworkElement;
                    break;
                case CalendarMode.Year:
                case CalendarMode.Decade:
                    focusVisualElement = this.GetCalendarButton(date, DisplayMode) as FrameworkElement;
                    break;
            }

            // MoveFocus with First moves focus into the element's first focusable descendant and
            // does not focus the element itself.
            if (focusVisualElement != null && !focusVisualElement.IsFocused)
            {
                focusVisualElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
        }


        /// <summary>
        /// To return all the content controls that contain a calendarday button as its content
        /// </summary>
        internal IEnumerable<UXCalendarDayButton> GetCalendarDayButtons()
        {
            if (PART_MonthView != null)
            {
                UIElementCollection children = PART_MonthView.Children;
                for (int idx = FIRST_DAY_INDEX; idx < LAST_DAY_INDEX; idx++)
                {
                    UXCalendarDayButton child = children[idx] as UXCalendarDayButton;
                    if (child != null)
                    {
                        yield return child;
                    }
                }
            }
        }

        ///<summary>
        /// To return a particular UXCalendarDayButton 
        ///</summary>
        ///<param name="date"> Date to find the ContentControl which contains a UXCalendarDayButton whichever has DataContext as the date passed as the argument</param>
        internal UXCalendarDayButton GetCalendarDayButton(DateTime date)
        {
            foreach (UXCalendarDayButton child in GetCalendarDayButtons())
            {
                if (child != null && child.DataContext is DateTime && CalendarHelper.CompareDays(date, (DateTime)child.DataContext) == 0)
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// To return all UXCalendarButton
        /// </summary>
        private IEnumerable<UXCalendarButton> GetCalendarButtons()
        {
            // PART_YearView must be present. There is no null check here, unlike
            // GetCalendarDayButtons.
            foreach(UIElement element in PART_YearView.Children)
            {
               if (element is UXCalendarButton child)
                {
                    yield return child;
                }
            }
        }

        ///<summary> 
        /// To return a particular UXCalendarButton
        ///</summary>
        ///<param name="date"> Date to find particular UXCalendarButton in YearView or DecadeView </param>
        ///<param name="mode"> Calendar mode helps to distinguish whether property check is based on YearMonth or Year </param>
        internal UXCalendarButton GetCalendarButton(DateTime date, CalendarMode mode)
        {
            foreach (UXCalendarButton child in GetCalendarButtons())
            {
                if (child != null && child.DataContext is DateTime)
                {
                    if (mode == CalendarMode.Year)
                    {
                        if (CalendarHelper.CompareYearMonth(date, (DateTime)child.DataContext) == 0)
                        {
                            return child;
                        }
                    }
                    else
                    {
                        // In decade mode, only the year is compared, so any date in that year
                        // finds the year button.
                        DateTime d = (DateTime)child.DataContext;
                        if (date.Year == d.Year)
                        {
                            return child;
                        }

                    }
                }
            }
            return null;
        }

        /// <summary>
        /// To a switch between the year mode or decade mode depending on the current view is month view or year view and to set the focus on the Displaydate
        /// </summary>
        void PART_HeaderButton_Click(object sender, RoutedEventArgs e)
        {
            if (Owner != null)
            {
                // The owner is told about the click before the mode changes.
                Owner.OnHeaderClick(this);
                // From month view the header goes to year view; from any other mode it goes to
                // decade view. In decade view the header button is disabled, so it is not clicked
                // from there.
                if (Owner.DisplayMode == CalendarMode.Month)
                    Owner.SetCurrentValue(UXCalendar.DisplayModeProperty, CalendarMode.Year);
                else
                    Owner.SetCurrentValue(UXCalendar.DisplayModeProperty, CalendarMode.Decade);

                FocusDate(DisplayDate);
                Owner.currentClickCalendar = null;
            }
        }

        ///<summary>
        /// To switch the UXCalendar one back.
        ///</summary>
        void PART_PrevButton_Click(object sender, RoutedEventArgs e)
        {
            if (Owner != null)
            {
                Owner.OnPrevClick(this);
            }
        }

        /// <summary>
        /// To switch the UXCalendar to next.
        /// </summary>
        void PART_NextButton_Click(object sender, RoutedEventArgs e)
        {
            if (Owner != null)
            {
                Owner.OnNextClick(this);
            }
        }
    }
}
