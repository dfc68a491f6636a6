/*
 * A mutable date range whose End is never reported earlier than Start. Reading End coerces it up
 * to Start, while the stored end field keeps the raw assigned value. Each setter first raises the
 * internal Changing event with the bounds the range is about to have, then stores the value, then
 * raises PropertyChanged. ContainsAny tests whether two ranges overlap, with both ends inclusive.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// CalendarDateRange方法
    /// </summary>
    [ExcludeFromCodeCoverage]
    public sealed class CalendarDateRange : INotifyPropertyChanged
    {
        /// <summary>
        /// Raw value, which may lie before _Start; read it through End or CoerceEnd.
        /// </summary>
        private DateTime _End;
        private DateTime _Start;

        /// <summary>
        /// CalendarDateRange
        /// </summary>
        public CalendarDateRange() : this(DateTime.MinValue, DateTime.MaxValue)
        {
        }

        /// <summary>
        /// CalendarDateRange
        /// </summary>
        [System.Runtime.TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
        public CalendarDateRange(DateTime day) : this(day, day)
        {
        }

        /// <summary>
        /// CalendarDateRange
        /// </summary>
        [System.Runtime.TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
        public CalendarDateRange(DateTime start, DateTime end)
        {
            _Start = start;
            _End = end;
        }

        internal event EventHandler<CalendarDateRangeChangingEventArgs> Changing;

        /// <summary>
        /// PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// End
        /// </summary>
        public DateTime End
        {
            get
            {
                return CoerceEnd(_Start, _End);
            }
            set
            {

                // The coerced value is compared so that setting an end before Start is a no-op
                // when End already equals Start. Example: Start is 10 Jan and End is 10 Jan;
                // assigning 5 Jan coerces to 10 Jan and no event fires.
                DateTime end = CoerceEnd(_Start, value);
                if (end != End)
                {
                    // Raised before the field changes, so handlers see the old range through the
                    // properties and the new one in the event args; an exception thrown by a
                    // handler leaves the range unchanged.
                    OnChanging(new CalendarDateRangeChangingEventArgs(_Start, end));
                    // The raw value is stored, not the coerced one. If End was assigned 5 Jan
                    // while Start was 10 Jan, moving Start back to 1 Jan later makes End read 5
                    // Jan.
                    _End = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("End"));
                }
            }
        }

        /// <summary>
        /// Start
        /// </summary>
        public DateTime Start
        {
            [System.Runtime.TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
            get
            {
                return _Start;
            }
            set
            {
                if (_Start != value)
                {
                    // The effective End is captured before Start moves so that any shift caused by
                    // coercion can be detected.
                    DateTime end1 = End;
                    DateTime end2 = CoerceEnd(value, _End);
                    OnChanging(new CalendarDateRangeChangingEventArgs(value, end2));
                    _Start = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Start"));
                    // Example: with _End at 5 Jan, moving Start from 1 Jan to 10 Jan gives end1 =
                    // 5 Jan and end2 = 10 Jan, so End is reported as changed as well.
                    if (end2 != end1)
                    {
                        OnPropertyChanged(new PropertyChangedEventArgs("End"));
                    }

                }
            }
        }

        private static DateTime CoerceEnd(DateTime start, DateTime end)
        {
            // Equal dates return end; only a start strictly later than end wins.
            if (DateTime.Compare(start, end) > 0)
            {
                return start;
            }
            return end;
        }

        private void OnChanging(CalendarDateRangeChangingEventArgs e)
        {
            // Copying the delegate to a local means an unsubscribe between the check and the call
            // cannot leave it null.
            EventHandler<CalendarDateRangeChangingEventArgs> changing = Changing;
            if (changing != null)
            {
                changing(this, e);
            }
        }

        private void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler changed = PropertyChanged;
            if (changed != null)
            {
                changed(this, e);
            }
        }

        internal bool ContainsAny(CalendarDateRange range)
        {
            // Both ends are inclusive, so ranges that touch at a single instant count as
            // overlapping. For example, [1 Jan, 5 Jan] and [5 Jan, 9 Jan] return true.
            return (range.End >= Start && End >= range.Start);
        }


    }
}
