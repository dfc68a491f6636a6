/*
 * A TextBlock that can take keyboard focus and has editor command handlers registered through
 * TextEditorWrapper, with one wrapper created for each instance. While loaded, it marks as handled
 * any unhandled dispatcher exception whose stack trace passes through
 * TextBlock.GetTextPositionFromDistance.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// UXSelectTextBlock
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UXSelectTextBlock : TextBlock
    {
        /// <summary>
        /// Holding this reference keeps the wrapper created for this instance reachable for the
        /// control's lifetime.
        /// </summary>
        private readonly TextEditorWrapper _editor;

        static UXSelectTextBlock()
        {
            FocusableProperty.OverrideMetadata(typeof(UXSelectTextBlock), new FrameworkPropertyMetadata(true));
            TextEditorWrapper.RegisterCommandHandlers(typeof(UXSelectTextBlock), true, true, true);
            // A null focus visual style means no focus rectangle is drawn when the block gets
            // focus.
            FocusVisualStyleProperty.OverrideMetadata(typeof(UXSelectTextBlock), new FrameworkPropertyMetadata(null));
        }

        public UXSelectTextBlock()
        {
            _editor = TextEditorWrapper.CreateFor(this);

            Loaded += (sender, args) =>
            {
                // Removing the handler before adding it keeps a single subscription when Loaded
                // fires more than once.
                Dispatcher.UnhandledException -= Dispatcher_UnhandledException;
                Dispatcher.UnhandledException += Dispatcher_UnhandledException;
            };
            Unloaded += (sender, args) =>
            {
                Dispatcher.UnhandledException -= Dispatcher_UnhandledException;
            };
        }

        /// <summary>
        /// The dispatcher event covers the whole UI thread, so a matching exception from any
        /// TextBlock on that thread is marked handled while this control is loaded.
        /// </summary>
        private void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            if (!string.IsNullOrEmpty(e?.Exception?.StackTrace) &&
                e.Exception.StackTrace.Contains("System.Windows.Controls.TextBlock.GetTextPositionFromDistance"))
            {
                e.Handled = true;
            }
        }
    }
}
