/*
 * Lists date picker display formats, and picker kinds with fixed numeric values.
 */
namespace siemens.zallabex.ui.wpf
{
    public enum DatePickerFormat
    {
        ShortDate,
        Year,
        YearMonth,
        MMDDYYYY,
        DDMMYYYY,
        YYYYMMDD
    }

    public enum DatePickerType
    {
        Date = 0,
        Year = 1,
        YearMonth = 2
    }
}
