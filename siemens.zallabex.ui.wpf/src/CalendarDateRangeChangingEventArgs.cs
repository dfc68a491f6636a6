/*
 * An immutable pair of dates carried by CalendarDateRange.Changing, describing the bounds the
 * range will have once the pending change is stored. The End it receives from the range has
 * already been coerced to be no earlier than Start.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace siemens.zallabex.ui.wpf
{
    [ExcludeFromCodeCoverage]
    internal class CalendarDateRangeChangingEventArgs : EventArgs
    {
        /// <summary>
        /// Set only in the constructor; no ordering check is made here, so the values are stored
        /// exactly as the caller passed them.
        /// </summary>
        private readonly DateTime _Start;
        private readonly DateTime _End;
        public DateTime Start
        {
            [System.Runtime.TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
            get
            {
                return _Start;
            }
        }
        public DateTime End
        {
            [System.Runtime.TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
            get
            {
                return _End;
            }
        }
        [System.Runtime.TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
        public CalendarDateRangeChangingEventArgs(DateTime start, DateTime end)
        {
            _Start = start;
            _End = end;
        }
    }
}
