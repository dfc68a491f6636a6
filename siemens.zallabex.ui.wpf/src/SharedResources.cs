/*
 * Shared enums for theme, clock format, AM/PM, calendar selection and icon size, plus the ITheme
 * contract.
 */
using System;
using System.ComponentModel;

namespace siemens.zallabex.ui.wpf
{
    public enum Theme
    {
        Light,
        Dark
    }

    public enum TimeClockFormat
    {
        /// <summary>
        /// Each value equals its hour count. Description holds display text.
        /// </summary>
        [Description("12 Hour")]
        Hour12 = 12,
        [Description("24 Hour")]
        Hour24 = 24
    }

    public enum AMPM
    {
        AM,
        PM
    }

    public enum CalendarSelectionMode
    {
        SingleDate,
        SingleRange,
        MultipleRange,
        None,
        DateRange
    }

    public enum IconSize
    {
        xs,
        s,
        m,
        l
    }

    /// <summary>
    /// The shown implementations need Initialize called once before ThemeSchemas is read.
    /// </summary>
    public interface ITheme
    {
        void Initialize();

        string ThemeName { get; }
        Uri ThemeResourceUri { get; }
        System.Collections.Generic.IDictionary<string, Uri> ThemeSchemas { get; }
    }
}
