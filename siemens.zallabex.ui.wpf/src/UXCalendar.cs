using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// A calendar showing one page (two with IsMultipleCalendar) of days, months or years. The
    /// pages are UXCalendarItems put into the template's PART_CalendarItems panel; page i shows
    /// the month, year or decade i steps after DisplayDate. CalendarMode is the level a click
    /// selects at (Month: a day, Year: a month, Decade: a year); clicks on a coarser level open it.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [TemplatePart(Name = PART_CalendarItemsName, Type = typeof(Panel))]
    public class UXCalendar : Control
    {
        private const string PART_CalendarItemsName = "PART_CalendarItems";
        private Panel PART_CalendarItems;
        private readonly List<UXCalendarItem> _items = new List<UXCalendarItem>();
        /// <summary>
        /// The days picked by dragging in SingleRange and MultipleRange mode.
        /// </summary>
        private readonly List<DateTime> _rangeDates = new List<DateTime>();

        /// <summary>
        /// The data of ItemsSource; a day showing an item whose DateMemberPath date falls on it.
        /// </summary>
        internal List<object> _internalItemsSource;

        /// <summary>
        /// Set when a year cell of the decade page was picked, so the page stays on its decade
        /// even when the picked year is the outer cell of the next or previous decade.
        /// </summary>
        internal bool _isMonthPressed;

        /// <summary>
        /// The page whose cell or header was clicked last.
        /// </summary>
        internal UXCalendarItem currentClickCalendar;

        static UXCalendar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UXCalendar), new FrameworkPropertyMetadata(typeof(UXCalendar)));
        }

        #region Dependency properties

        public static readonly DependencyProperty DisplayModeProperty = Register("DisplayMode", typeof(CalendarMode), CalendarMode.Month, true);
        public static readonly DependencyProperty CalendarModeProperty = Register("CalendarMode", typeof(CalendarMode), CalendarMode.Month);
        public static readonly DependencyProperty DisplayDateProperty = Register("DisplayDate", typeof(DateTime), DateTime.Today, true);
        public static readonly DependencyProperty DisplayDateStartProperty = Register("DisplayDateStart", typeof(DateTime?), null);
        public static readonly DependencyProperty DisplayDateEndProperty = Register("DisplayDateEnd", typeof(DateTime?), null);
        public static readonly DependencyProperty FirstDayOfWeekProperty = Register("FirstDayOfWeek", typeof(DayOfWeek), CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek);
        public static readonly DependencyProperty SelectionModeProperty = Register("SelectionMode", typeof(CalendarSelectionMode), CalendarSelectionMode.SingleDate);
        public static readonly DependencyProperty SelectedDateProperty = Register("SelectedDate", typeof(DateTime?), null, true);
        public static readonly DependencyProperty SelectedToDateProperty = Register("SelectedToDate", typeof(DateTime?), null, true);
        public static readonly DependencyProperty ItemsSourceProperty = Register("ItemsSource", typeof(IEnumerable), null);
        public static readonly DependencyProperty DateMemberPathProperty = Register("DateMemberPath", typeof(string), null);
        public static readonly DependencyProperty ItemTemplateProperty = Register("ItemTemplate", typeof(DataTemplate), null);
        public static readonly DependencyProperty ItemTemplateSelectorProperty = Register("ItemTemplateSelector", typeof(DataTemplateSelector), null);
        public static readonly DependencyProperty DayTitleTemplateProperty = Register("DayTitleTemplate", typeof(DataTemplate), null);
        public static readonly DependencyProperty IsMultipleCalendarProperty = Register("IsMultipleCalendar", typeof(bool), false);
        public static readonly DependencyProperty CalendarDayButtonStyleProperty =
            DependencyProperty.Register("CalendarDayButtonStyle", typeof(Style), typeof(UXCalendar), new PropertyMetadata(null));
        public static readonly DependencyProperty CalendarButtonStyleProperty =
            DependencyProperty.Register("CalendarButtonStyle", typeof(Style), typeof(UXCalendar), new PropertyMetadata(null));

        /// <summary>
        /// Each of these properties redraws the pages when it changes; the ones the user changes
        /// by clicking bind two-way by default.
        /// </summary>
        private static DependencyProperty Register(string name, Type type, object defaultValue, bool bindsTwoWay = false)
        {
            return DependencyProperty.Register(name, type, typeof(UXCalendar), new FrameworkPropertyMetadata(defaultValue,
                bindsTwoWay ? FrameworkPropertyMetadataOptions.BindsTwoWayByDefault : FrameworkPropertyMetadataOptions.None,
                (d, e) => ((UXCalendar)d).OnCalendarPropertyChanged(e)));
        }

        public CalendarMode DisplayMode
        {
            get { return (CalendarMode)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        public CalendarMode CalendarMode
        {
            get { return (CalendarMode)GetValue(CalendarModeProperty); }
            set { SetValue(CalendarModeProperty, value); }
        }

        public DateTime DisplayDate
        {
            get { return (DateTime)GetValue(DisplayDateProperty); }
            set { SetValue(DisplayDateProperty, value); }
        }

        public DateTime? DisplayDateStart
        {
            get { return (DateTime?)GetValue(DisplayDateStartProperty); }
            set { SetValue(DisplayDateStartProperty, value); }
        }

        public DateTime? DisplayDateEnd
        {
            get { return (DateTime?)GetValue(DisplayDateEndProperty); }
            set { SetValue(DisplayDateEndProperty, value); }
        }

        public DayOfWeek FirstDayOfWeek
        {
            get { return (DayOfWeek)GetValue(FirstDayOfWeekProperty); }
            set { SetValue(FirstDayOfWeekProperty, value); }
        }

        public CalendarSelectionMode SelectionMode
        {
            get { return (CalendarSelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        /// <summary>
        /// The picked date; in DateRange mode the start of the range.
        /// </summary>
        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        /// <summary>
        /// The end of the range in DateRange mode.
        /// </summary>
        public DateTime? SelectedToDate
        {
            get { return (DateTime?)GetValue(SelectedToDateProperty); }
            set { SetValue(SelectedToDateProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// The name of the DateTime property of the ItemsSource items.
        /// </summary>
        public string DateMemberPath
        {
            get { return (string)GetValue(DateMemberPathProperty); }
            set { SetValue(DateMemberPathProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public DataTemplateSelector ItemTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(ItemTemplateSelectorProperty); }
            set { SetValue(ItemTemplateSelectorProperty, value); }
        }

        public DataTemplate DayTitleTemplate
        {
            get { return (DataTemplate)GetValue(DayTitleTemplateProperty); }
            set { SetValue(DayTitleTemplateProperty, value); }
        }

        public bool IsMultipleCalendar
        {
            get { return (bool)GetValue(IsMultipleCalendarProperty); }
            set { SetValue(IsMultipleCalendarProperty, value); }
        }

        public Style CalendarDayButtonStyle
        {
            get { return (Style)GetValue(CalendarDayButtonStyleProperty); }
            set { SetValue(CalendarDayButtonStyleProperty, value); }
        }

        public Style CalendarButtonStyle
        {
            get { return (Style)GetValue(CalendarButtonStyleProperty); }
            set { SetValue(CalendarButtonStyleProperty, value); }
        }

        #endregion Dependency properties

        #region State read by the pages

        internal DateTime DisplayDateInternal => CalendarHelper.DiscardDayTime(DisplayDate);

        internal DateTime DisplayDateStartInternal => DisplayDateStart ?? DateTime.MinValue;

        internal DateTime DisplayDateEndInternal => DisplayDateEnd ?? DateTime.MaxValue;

        /// <summary>
        /// The days marked selected: the picked date, the end of a date range, and the dragged days.
        /// </summary>
        internal IEnumerable<DateTime> SelectedDates
        {
            get
            {
                if (SelectedDate.HasValue) yield return SelectedDate.Value;
                if (SelectionMode == CalendarSelectionMode.DateRange && SelectedToDate.HasValue) yield return SelectedToDate.Value;
                foreach (DateTime date in _rangeDates) yield return date;
            }
        }

        /// <summary>
        /// In DateRange mode the days from the range start to the hovered day, or to the range end
        /// once it is picked; they may run backwards.
        /// </summary>
        internal List<DateTime> HoverDates { get; private set; }

        /// <summary>
        /// The ends of a range being dragged in SingleRange or MultipleRange mode.
        /// </summary>
        internal DateTime? HoverStart { get; private set; }

        internal DateTime? HoverEnd { get; private set; }

        internal DateTime GetDisplayDate(UXCalendarItem item) => Shift(DisplayDateInternal, item.Index, 1);

        internal DateTime GetDisplayYear(UXCalendarItem item) => Shift(CalendarHelper.DiscardMonth(DisplayDate), item.Index, 12);

        internal DateTime GetDisplayDecade(UXCalendarItem item) => Shift(CalendarHelper.DiscardMonth(DisplayDate), item.Index, 120);

        #endregion State read by the pages

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PART_CalendarItems = GetTemplateChild(PART_CalendarItemsName) as Panel;
            CreateItems();
        }

        #region Callbacks of the pages and their buttons

        internal void OnHeaderClick(UXCalendarItem item)
        {
            // The clicked page becomes the first one of the coarser view.
            currentClickCalendar = item;
            _isMonthPressed = false;
            SetCurrentValue(DisplayDateProperty, DisplayMode == CalendarMode.Month ? item.DisplayDate : item.DisplayYear);
        }

        internal void OnPrevClick(UXCalendarItem item)
        {
            Page(-1);
        }

        internal void OnNextClick(UXCalendarItem item)
        {
            Page(1);
        }

        internal void OnMonthClick(UXCalendarButton button)
        {
            if (!(button.DataContext is DateTime date)) return;
            currentClickCalendar = button.OwnerCalendar;
            // A year or month that opens a finer view opens on the page it was clicked on.
            if (DisplayMode == CalendarMode.Decade && CalendarMode != CalendarMode.Decade)
            {
                SetCurrentValue(DisplayDateProperty, Shift(date, -(currentClickCalendar?.Index ?? 0), 12));
                SetCurrentValue(DisplayModeProperty, CalendarMode.Year);
            }
            else if (DisplayMode == CalendarMode.Year && CalendarMode == CalendarMode.Month)
            {
                SetCurrentValue(DisplayDateProperty, Shift(date, -(currentClickCalendar?.Index ?? 0), 1));
                SetCurrentValue(DisplayModeProperty, CalendarMode.Month);
            }
            else
            {
                _isMonthPressed = DisplayMode == CalendarMode.Decade;
                Select(date);
            }
        }

        internal void OnMonthDoubleClick(UXCalendarButton button, MouseButtonEventArgs e)
        {
            CompleteSingleDayRange();
        }

        internal void OnMonthMouseLeftButtonUp(UXCalendarButton button, MouseButtonEventArgs e)
        {
            // After the click opened another view, the focus goes to the displayed date there.
            currentClickCalendar?.FocusDate(currentClickCalendar.DisplayDate);
        }

        internal void OnDayClick(UXCalendarDayButton button)
        {
            if (!(button.DataContext is DateTime date)) return;
            currentClickCalendar = button.OwnerCalendar;
            if (SelectionMode == CalendarSelectionMode.SingleDate || SelectionMode == CalendarSelectionMode.DateRange)
                Select(date);
        }

        internal void OnDayDoubleClick(UXCalendarDayButton button, MouseButtonEventArgs e)
        {
            CompleteSingleDayRange();
        }

        internal void OnDayMouseLeftButtonDown(UXCalendarDayButton button, MouseButtonEventArgs e)
        {
            if (!IsDragSelection || !(button.DataContext is DateTime date)) return;
            HoverStart = date;
            HoverEnd = date;
            UpdateItems();
        }

        internal void OnDayMouseEnter(UXCalendarDayButton button, MouseEventArgs e)
        {
            if (!(button.DataContext is DateTime date)) return;
            if (IsDragSelection && HoverStart.HasValue && e.LeftButton == MouseButtonState.Pressed)
            {
                HoverEnd = date;
                UpdateItems();
            }
            else if (SelectionMode == CalendarSelectionMode.DateRange && SelectedDate.HasValue && !SelectedToDate.HasValue)
            {
                HoverDates = DaysBetween(SelectedDate.Value, date);
                UpdateItems();
            }
        }

        internal void OnDayMouseLeftButtonUp(UXCalendarDayButton button, MouseButtonEventArgs e)
        {
            if (!IsDragSelection || !HoverStart.HasValue || !HoverEnd.HasValue) return;
            // SingleRange keeps only the new range; MultipleRange adds it to the picked days.
            if (SelectionMode == CalendarSelectionMode.SingleRange)
                _rangeDates.Clear();
            _rangeDates.AddRange(DaysBetween(HoverStart.Value, HoverEnd.Value).Except(_rangeDates));
            HoverStart = null;
            HoverEnd = null;
            SetCurrentValue(SelectedDateProperty, _rangeDates.Min());
            UpdateItems();
        }

        internal void OnDayMouseLeave(UXCalendarDayButton button, MouseEventArgs e)
        {
            // Leaving the days drops the hover of an unfinished date range; the next day entered
            // sets it again.
            if (SelectionMode == CalendarSelectionMode.DateRange && !SelectedToDate.HasValue && HoverDates != null)
            {
                HoverDates = null;
                UpdateItems();
            }
        }

        #endregion Callbacks of the pages and their buttons

        private bool IsDragSelection => SelectionMode == CalendarSelectionMode.SingleRange || SelectionMode == CalendarSelectionMode.MultipleRange;

        /// <summary>
        /// SingleDate picks the date. DateRange picks the start, then the end (the earlier of the
        /// two becomes the start); a click after a finished range starts a new one.
        /// </summary>
        private void Select(DateTime date)
        {
            if (SelectionMode == CalendarSelectionMode.None) return;
            if (SelectionMode != CalendarSelectionMode.DateRange || !SelectedDate.HasValue || SelectedToDate.HasValue)
            {
                HoverDates = null;
                SetCurrentValue(SelectedToDateProperty, null);
                SetCurrentValue(SelectedDateProperty, date);
                return;
            }
            DateTime start = SelectedDate.Value;
            if (date < start)
            {
                SetCurrentValue(SelectedDateProperty, date);
                date = start;
            }
            HoverDates = DaysBetween(SelectedDate.Value, date);
            SetCurrentValue(SelectedToDateProperty, date);
        }

        /// <summary>
        /// A double click in DateRange mode makes an unfinished range the one day that was clicked.
        /// </summary>
        private void CompleteSingleDayRange()
        {
            if (SelectionMode == CalendarSelectionMode.DateRange && SelectedDate.HasValue && !SelectedToDate.HasValue)
                Select(SelectedDate.Value);
        }

        private void Page(int step)
        {
            _isMonthPressed = false;
            switch (DisplayMode)
            {
                case CalendarMode.Month:
                    SetCurrentValue(DisplayDateProperty, Shift(DisplayDateInternal, step, 1));
                    break;
                case CalendarMode.Year:
                    SetCurrentValue(DisplayDateProperty, Shift(DisplayDate, step, 12));
                    break;
                default:
                    SetCurrentValue(DisplayDateProperty, Shift(DisplayDate, step, 120));
                    break;
            }
        }

        private void OnCalendarPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == ItemsSourceProperty)
                _internalItemsSource = (e.NewValue as IEnumerable)?.Cast<object>().ToList();
            if (e.Property == SelectionModeProperty)
            {
                _rangeDates.Clear();
                HoverDates = null;
            }
            if (e.Property == IsMultipleCalendarProperty)
                CreateItems();
            else
                UpdateItems();
        }

        private void CreateItems()
        {
            if (PART_CalendarItems == null) return;
            PART_CalendarItems.Children.Clear();
            _items.Clear();
            for (int i = 0; i < (IsMultipleCalendar ? 2 : 1); i++)
            {
                // The pages build their cells and draw themselves when their template is applied.
                var item = new UXCalendarItem(this) { Index = i };
                _items.Add(item);
                PART_CalendarItems.Children.Add(item);
            }
        }

        private void UpdateItems()
        {
            foreach (UXCalendarItem item in _items)
            {
                switch (DisplayMode)
                {
                    case CalendarMode.Month:
                        item.UpdateMonthMode();
                        break;
                    case CalendarMode.Year:
                        item.UpdateYearMode();
                        break;
                    case CalendarMode.Decade:
                        item.UpdateDecadeMode();
                        break;
                }
            }
        }

        /// <summary>
        /// The date moved by step times the given number of months; the date itself when that
        /// leaves the range of DateTime.
        /// </summary>
        private static DateTime Shift(DateTime date, int step, int months)
        {
            try
            {
                return date.AddMonths(step * months);
            }
            catch (ArgumentOutOfRangeException)
            {
                return date;
            }
        }

        private static List<DateTime> DaysBetween(DateTime from, DateTime to)
        {
            int sign = CalendarHelper.CompareDays(to, from) < 0 ? -1 : 1;
            var days = new List<DateTime> { from.Date };
            while (days[days.Count - 1] != to.Date)
                days.Add(days[days.Count - 1].AddDays(sign));
            return days;
        }
    }
}
