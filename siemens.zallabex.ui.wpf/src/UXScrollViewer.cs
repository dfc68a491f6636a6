/*
 * A ScrollViewer that manages its own scroll bars for touch and track clicks. OnApplyTemplate
 * turns touch mode on when the template contains an element named TouchGrid and then hides both
 * bars. Touch down and move show the bars that have content to scroll, and touch leave hides them
 * again. OnRender hooks MouseDown on each bar's TrackGrid so that a click on the track jumps
 * straight to the matching offset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
namespace siemens.zallabex.ui.wpf
{
    public class UXScrollViewer : ScrollViewer
    {
        #region Const
        #endregion

        #region Variables

        public static readonly DependencyProperty DesktopDefaultProperty
           = DependencyProperty.Register("DesktopDefault", typeof(bool), typeof(UXScrollViewer), new PropertyMetadata(false));

        /// <summary>
        /// Set by OnApplyTemplate; while it is false, the touch overrides return early and leave
        /// bar visibility unchanged.
        /// </summary>
        public static readonly DependencyProperty IstouchProperty
          = DependencyProperty.Register("Istouch", typeof(bool), typeof(UXScrollViewer), new PropertyMetadata(false));

        public bool Istouch { get { return (bool)GetValue(IstouchProperty); } set { SetValue(IstouchProperty, value); } }
        public bool DesktopDefault { get { return (bool)GetValue(DesktopDefaultProperty); } set { SetValue(DesktopDefaultProperty, value); } }

        /// <summary>
        /// Set to this control in OnApplyTemplate, and OnRender and the click handlers read through
        /// it.
        /// </summary>
        private ScrollViewer scrollViewer;
        private Track trackVertical;
        private Track trackHorizontal;
        #endregion
        #region events

        [ExcludeFromCodeCoverage]
        protected override void OnManipulationBoundaryFeedback(ManipulationBoundaryFeedbackEventArgs e)
        {
            base.OnManipulationBoundaryFeedback(e);
            // Marking the event handled suppresses WPF's default boundary feedback, which would
            // shift the window at the scroll limits.
            e.Handled = true;
        }

        [ExcludeFromCodeCoverage]
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Relies on the template naming its bars PART_VerticalScrollBar and
            // PART_HorizontalScrollBar, and on each bar's template naming PART_Track and
            // TrackGrid.
            ScrollBar vscrollbar = scrollViewer.Template.FindName("PART_VerticalScrollBar", scrollViewer) as ScrollBar;
            ScrollBar hscrollbar = scrollViewer.Template.FindName("PART_HorizontalScrollBar", scrollViewer) as ScrollBar;
            trackVertical = vscrollbar.Template.FindName("PART_Track", vscrollbar) as Track;
            trackHorizontal = hscrollbar.Template.FindName("PART_Track", hscrollbar) as Track;
            var gridVertical = vscrollbar.Template.FindName("TrackGrid", vscrollbar) as Grid;
            var gridHorizontal = hscrollbar.Template.FindName("TrackGrid", hscrollbar) as Grid;
            // TrackGrid is optional; a bar template without it gets no click handler.
            if (gridVertical != null)
            {
                gridVertical.MouseDown += TrackGridVertical_MouseDown;

            }
            if (gridHorizontal != null)
            {
                gridHorizontal.MouseDown += TrackGridHorizontal_MouseDown;
            }
        }

        [ExcludeFromCodeCoverage]
        protected override void OnTouchDown(TouchEventArgs e)
        {
            base.OnTouchDown(e);
            if (!Istouch) return;
            // An axis with nothing to scroll keeps its bar hidden.
            if (ScrollableWidth > 0) HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            if (ScrollableHeight > 0) VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }
        [ExcludeFromCodeCoverage]
        protected override void OnTouchMove(TouchEventArgs e)
        {
            base.OnTouchMove(e);
            if (!Istouch) return;
            if (ScrollableWidth > 0) HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            if (ScrollableHeight > 0) VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }
        [ExcludeFromCodeCoverage]
        protected override void OnTouchLeave(TouchEventArgs e)
        {
            base.OnTouchLeave(e);
            if (!Istouch) return;
            // Both bars hide on leave, whatever their scroll extent.
            HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }
        [ExcludeFromCodeCoverage]
        private void TrackGridHorizontal_MouseDown(object sender, MouseButtonEventArgs e)
        {
            double trackLength = trackHorizontal.ActualWidth;
            // Maps track pixels to content offset in proportion. For example, ScrollableWidth 600
            // over a 200-wide track gives a multiplier of 3, so a click at X=50 scrolls to 150.
            double clicktoOffsetmultiplier = scrollViewer.ScrollableWidth / trackLength;
            Point mouseposition = e.GetPosition(trackHorizontal);
            scrollViewer.ScrollToHorizontalOffset(mouseposition.X * clicktoOffsetmultiplier);
            e.Handled = true;
        }
        [ExcludeFromCodeCoverage]
        private void TrackGridVertical_MouseDown(object sender, MouseButtonEventArgs e)
        {
            double trackLength = trackVertical.ActualHeight;
            double clicktoOffsetmultiplier = scrollViewer.ScrollableHeight / trackLength;
            // Uses the same proportional mapping: a 100-high track with ScrollableHeight 400 maps
            // Y=25 to offset 100.
            Point mouseposition = Mouse.GetPosition(trackVertical);
            scrollViewer.ScrollToVerticalOffset(mouseposition.Y * clicktoOffsetmultiplier);
            e.Handled = true;
        }
        #endregion Events

        [ExcludeFromCodeCoverage]
        public override void OnApplyTemplate()
        {
            // Resetting the flag before the template is read means a newly applied template
            // without TouchGrid turns touch mode off.
            Istouch = false;
            base.OnApplyTemplate();
            this.scrollViewer = this;
            if (scrollViewer == null) return;
            Istouch = scrollViewer.Template.FindName("TouchGrid", scrollViewer) == null ? false : true;
            if (Istouch)
            {
                // Touch templates start with both bars hidden, and the touch handlers reveal them.
                HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
        }
    }
}
