/*
 * A UserControl used as a property bag for one notification. Notification.Show copies these values
 * into a new instance, resolving IconResourceName into Icon when it is set.
 */
using System;
using System.Windows.Controls;

namespace siemens.zallabex.ui.wpf
{
    public class NotificationContent : UserControl
    {
        public string Title { get; set; }

        /// <summary>
        /// The 320 default also applies to plain-string notifications.
        /// </summary>
        public int ContentWidth { get; set; } = 320;

        public string Message { get; set; }

        public object MessageContent { get; set; }

        public NotificationType Type { get; set; }

        public Duration Duration { get; set; }

        public bool IsSticky { get; set; }

        public object FooterContent { get; set; }

        public object Icon { get; set; }

        public string IconResourceName { get; set; }
    }
}
