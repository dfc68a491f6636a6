/*
 * Routed event args for a date change, holding the date that was replaced and the date that
 * replaced it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace siemens.zallabex.ui.wpf
{
    [ExcludeFromCodeCoverage]
    public class DateChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Internal, so only this assembly creates these; either date may be null.
        /// </summary>
        internal DateChangedEventArgs(DateTime? removedDate, DateTime? addedDate)
        {
            RemovedDate = removedDate;
            AddedDate = addedDate;
        }

        public DateTime? AddedDate
        {
            get;
            private set;
        }

        public DateTime? RemovedDate
        {
            get;
            private set;
        }
    }
}
