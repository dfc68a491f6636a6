using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// The place where Notification.Show puts notifications: Notification finds the area by its
    /// Name. Each notification stays for the given time (a negative time, such as -1 ms, keeps it
    /// until closed) or until its ApplicationCommands.Close command runs, and then the callback is
    /// called.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UXNotificationArea : ItemsControl
    {
        public UXNotificationArea()
        {
            Notification.AddArea(this);
        }

        /// <summary>
        /// The task ends once the notification is shown, not when it closes.
        /// </summary>
        public Task Show(NotificationContent content, TimeSpan expirationTime, Notification.OnCloseEvent onClose)
        {
            return ShowUntilClosed(content, expirationTime, (sender, args) => onClose?.Invoke());
        }

        /// <summary>
        /// As the other overload; the callback gets the close command's sender and arguments, or
        /// the notification and empty arguments when the time ran out.
        /// </summary>
        public Task Show(NotificationContent content, TimeSpan expirationTime, Notification.OnCloseEventWithSenderEvent onClose)
        {
            return ShowUntilClosed(content, expirationTime, (sender, args) => onClose?.Invoke(sender, args));
        }

        private Task ShowUntilClosed(NotificationContent content, TimeSpan expirationTime, Action<object, RoutedEventArgs> closed)
        {
            DispatcherTimer timer = null;
            bool isClosed = false;
            void Close(object sender, RoutedEventArgs args)
            {
                // The timer and the close command may both fire; only the first one closes.
                if (isClosed) return;
                isClosed = true;
                timer?.Stop();
                Items.Remove(content);
                closed(sender, args);
            }

            content.CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, (sender, args) => Close(sender, args)));
            Items.Add(content);
            if (expirationTime >= TimeSpan.Zero)
            {
                timer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher) { Interval = expirationTime };
                timer.Tick += (sender, args) => Close(content, new RoutedEventArgs());
                timer.Start();
            }
            return Task.CompletedTask;
        }
    }
}
