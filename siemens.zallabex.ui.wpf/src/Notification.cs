/*
 * Shows notifications in named areas. Areas register themselves through AddArea into a static
 * list. The public Show overloads convert a Duration to a TimeSpan and funnel into the
 * six-argument Show. That method moves onto the UI dispatcher, builds a new NotificationContent
 * from either a NotificationContent or a string, and settles the expiry time. It then passes the
 * notification to every registered area whose Name matches. Depending on isReturnOnCloseSender, it
 * forwards either the plain close callback or the callback that receives a sender. The value -1 ms
 * is used both for Duration.Persistent and for sticky notifications.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace siemens.zallabex.ui.wpf
{
    public static class Notification
    {
        public delegate void OnCloseEvent();
        public delegate void OnCloseEventWithSenderEvent(object sender, RoutedEventArgs args);
        public delegate void TryAgainEvent();

        /// <summary>
        /// Matching is by Name, so several registered areas with the same name each show the
        /// notification. Nothing in this class removes entries.
        /// </summary>
        private static readonly List<UXNotificationArea> Areas = new List<UXNotificationArea>();

        [ExcludeFromCodeCoverage]
        public static async Task Show(object content, string area, TimeSpan? expirationTime, OnCloseEvent onClose, OnCloseEventWithSenderEvent onCloseEventWithSender, bool isReturnOnCloseSender)
        {
            // When no Application exists, this falls back to the dispatcher of the calling thread.
            var dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
            if (!dispatcher.CheckAccess())
            {
                // The lambda is async void, so the awaited DispatcherOperation completes when the
                // lambda reaches its first await. The returned Task can therefore finish before
                // any area has shown the notification.
                await dispatcher.BeginInvoke(new Action(async () =>
                {
                    // On re-entry only the callback that matches the flag is passed, and the other
                    // is null.
                    if (isReturnOnCloseSender)
                        await Show(content, area, expirationTime, null, onCloseEventWithSender, true);
                    else
                        await Show(content, area, expirationTime, onClose, null, false);
                }));
                return;
            }

            NotificationContent notification;
            if (content is NotificationContent)
            {
                // Copies the caller's fields into a fresh instance. When IconResourceName is set,
                // the icon is looked up in application resources, and a resource that is not a
                // Viewbox gives a null Icon through the as cast.
                notification = new NotificationContent
                {
                    Title = ((NotificationContent)content).Title,
                    Message = ((NotificationContent)content).Message,
                    MessageContent = ((NotificationContent)content).MessageContent,
                    Type = ((NotificationContent)content).Type,
                    ContentWidth = ((NotificationContent)content).ContentWidth,
                    Duration = ((NotificationContent)content).Duration,
                    IsSticky = ((NotificationContent)content).IsSticky,
                    FooterContent = ((NotificationContent)content).FooterContent,
                    Icon = ((NotificationContent)content).IconResourceName == null ? ((NotificationContent)content).Icon : Application.Current.FindResource(((NotificationContent)content).IconResourceName) as Viewbox,
                };
            }
            else if (content is string)
            {
                // A string becomes a message with type None. Every other field keeps its default,
                // including ContentWidth 320. Content of any other type returns without showing
                // anything.
                notification = new NotificationContent
                {
                    Message = content.ToString(),
                    Type = NotificationType.None,
                };
            }
            else
                return;

            // A null expiry means 5 seconds, the same length as Duration.Long.
            if (!expirationTime.HasValue)
                expirationTime = TimeSpan.FromSeconds(5);

            // IsSticky overrides any expiry, including one the caller passed explicitly.
            if (notification.IsSticky)
                expirationTime = TimeSpan.FromMilliseconds(-1);

            // Names are compared with ==, which is an exact, case-sensitive match. If no area
            // matches, nothing is shown and no error is raised.
            var areas = Areas.Where(a => a.Name == area);
            foreach (var a in areas)
            {
                // Areas are shown one after another, each awaited before the next starts.
                if (isReturnOnCloseSender)
                    await a.Show(notification, expirationTime.Value, onCloseEventWithSender);
                else
                    await a.Show(notification, expirationTime.Value, onClose);
            }
        }

        [ExcludeFromCodeCoverage]
        public static async Task Show(object content, string area)
        {
            // Passing -1 ms instead of null means this overload gives a persistent notification
            // rather than the 5-second default.
            await Show(content, area, TimeSpan.FromMilliseconds(-1), null, null, false);
        }

        [ExcludeFromCodeCoverage]
        public static async Task Show(object content, string area, Duration? expirationTime)
        {
            var expirationTimeSpan = GetTimeSpan(expirationTime);
            await Show(content, area, expirationTimeSpan, null, null, false);
        }

        [ExcludeFromCodeCoverage]
        public static async Task Show(object content, string area, Duration? expirationTime, OnCloseEvent onClose)
        {
            var expirationTimeSpan = GetTimeSpan(expirationTime);
            await Show(content, area, expirationTimeSpan, onClose, null, false);
        }

        [ExcludeFromCodeCoverage]
        public static async Task Show(object content, string area, Duration? expirationTime, OnCloseEventWithSenderEvent onCloseWithSender)
        {
            var expirationTimeSpan = GetTimeSpan(expirationTime);
            await Show(content, area, expirationTimeSpan, null, onCloseWithSender, true);
        }

        [ExcludeFromCodeCoverage]
        private static TimeSpan GetTimeSpan(Duration? expirationTime)
        {
            // A null argument falls through to default and gives -1 ms, the same as Persistent.
            switch (expirationTime)
            {
                // Long matches the 5-second default that the main Show applies to a null TimeSpan.
                case Duration.Long:
                    return TimeSpan.FromSeconds(5);
                case Duration.Short:
                    return TimeSpan.FromSeconds(2);
                case Duration.Persistent:
                default:
                    return TimeSpan.FromMilliseconds(-1);
            }
        }

        [ExcludeFromCodeCoverage]
        internal static void AddArea(UXNotificationArea area)
        {
            // There is no duplicate check, so registering the same area twice makes it show each
            // notification twice.
            Areas.Add(area);
        }
    }
}
