namespace siemens.zallabex.ui.wpf
{
    public enum Duration
    {
        Short,
        Long,
        Persistent
    }

    public enum NotificationPlacement
    {
        /// <summary>
        /// Options: TopLeft, TopRight,	BottomRight, BottomLeft
        /// </summary>
        TopLeft,
        /// <summary>
        /// BottomLeft is 2 and BottomRight is 3, unlike the order in the summary.
        /// </summary>
        TopRight,
        BottomLeft,
        BottomRight
    }

    public enum NotificationType
    {
        /// <summary>
        /// None is 0, so it is the default value.
        /// </summary>
        None,
        /// <summary>
        /// Options: Success, Alert, Error, None
        /// </summary>
        Success,
        Alert,
        Error
    }
}
