/*
 * Bindable header data for one weekday column, holding a display name, the day it stands for, and
 * whether that day is today's weekday. Each setter stores its value and then raises
 * PropertyChanged with the property's name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace siemens.zallabex.ui.wpf
{
    [ExcludeFromCodeCoverage]
    class DayTitleInformation : INotifyPropertyChanged
    {
        private string _Name;
        /// <summary>
        /// Defaults to Sunday, the enum's zero value, until assigned.
        /// </summary>
        private DayOfWeek _DayOfWeek;
        private bool _IsCurrentDayOfWeek;

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return _Name; }
            // The notification is raised on every assignment, even when the value is unchanged, so
            // bound targets refresh each time.
            set { _Name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// DayOfWeek
        /// </summary>
        public DayOfWeek DayOfWeek
        {
            get { return _DayOfWeek; }
            set { _DayOfWeek = value; OnPropertyChanged("DayOfWeek"); }
        }

        /// <summary>
        /// IsCurrentDayOfWeek
        /// </summary>
        public bool IsCurrentDayOfWeek
        {
            get { return _IsCurrentDayOfWeek; }
            set { _IsCurrentDayOfWeek = value; OnPropertyChanged("IsCurrentDayOfWeek"); }
        }

        /// <summary>
        /// PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnPropertyChanged
        /// </summary>
        public virtual void OnPropertyChanged(string name)
        {
            // With no subscribers, a property change raises nothing.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }



    }
}
