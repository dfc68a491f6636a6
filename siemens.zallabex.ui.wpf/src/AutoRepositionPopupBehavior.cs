/*
 * Keeps an open Popup aligned with its placement target whenever that target's layout changes, and
 * hides the popup's content when the target is scrolled out of view. OnAttached hooks the popup's
 * Opened and Closed events. Opening subscribes to the target's LayoutUpdated and closing removes
 * that subscription, so the layout handler only runs while a popup session is in progress. On each
 * layout pass the handler nudges the vertical offset to force a position update. It then looks for
 * the nearest ScrollViewer above the target and collapses or shows the popup child depending on
 * whether the target overlaps the viewer's rendered area.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Xaml.Behaviors;

namespace siemens.zallabex.ui.wpf
{
    public class AutoRepositionPopupBehavior : Behavior<Popup>
    {
        [ExcludeFromCodeCoverage]
        private void AssociateObjectOpened(object sender, EventArgs e)
        {
            // With no placement target there is nothing to follow, so the popup opens without
            // layout tracking.
            if (this.AssociatedObject.PlacementTarget != null)
                this.AssociatedObject.PlacementTarget.LayoutUpdated += OnPopupTargetLayoutUpdated;
        }

        [ExcludeFromCodeCoverage]
        private void AssociateObjectClosed(object sender, EventArgs e)
        {
            // This must remove exactly the handler added on open; otherwise every reopen would add
            // another subscription and the handler would run several times per layout pass.
            if (this.AssociatedObject.PlacementTarget != null)
                this.AssociatedObject.PlacementTarget.LayoutUpdated -= OnPopupTargetLayoutUpdated;
        }

        [ExcludeFromCodeCoverage]
        private void OnPopupTargetLayoutUpdated(object sender, EventArgs e)
        {
            /*
             This function is to reposition  the popup when the layout was changed.
             1. Adjust the vertical position of popup.
             2. Hide the popup child content when the popup target is not inside the ScrollViewer's region

             */

            if (this.AssociatedObject.IsOpen)
            {
                // Assigning a different VerticalOffset makes the Popup recompute its screen
                // position against the moved target; the next line restores the original value, so
                // the net offset is unchanged.
                this.AssociatedObject.VerticalOffset = this.AssociatedObject.VerticalOffset + 0.00001;
                this.AssociatedObject.VerticalOffset = this.AssociatedObject.VerticalOffset - 0.00001;

                // The search starts at the target itself and climbs the tree; with no ScrollViewer
                // ancestor, the child's visibility is left as it is.
                if (GetVisualParentByType(this.AssociatedObject.PlacementTarget, typeof(ScrollViewer)) is ScrollViewer scrollviewer)
                {
                    bool visible = IsFullyOrPartiallyVisible(this.AssociatedObject.PlacementTarget as FrameworkElement, scrollviewer);
                    // Collapsed rather than Hidden, so the popup's content takes no space while
                    // the target is out of view.
                    this.AssociatedObject.Child.SetValue(FrameworkElement.VisibilityProperty, visible ? Visibility.Visible : Visibility.Collapsed);
                }
            }
        }


        [ExcludeFromCodeCoverage]
        private bool IsFullyOrPartiallyVisible(FrameworkElement child, FrameworkElement scrollViewer)
        {
            //Get relative position of popup.PlacementTarget to ScrollViewer
            var childPosition = child.TransformToAncestor(scrollViewer);
            // Maps the target's own bounds into ScrollViewer coordinates. For example, a 100-high
            // target scrolled to y = -120 yields a rect from -120 to -20, entirely above the
            // viewport.
            Rect rect = childPosition.TransformBounds(new Rect(new Point(0, 0), child.RenderSize));

            //Get the ScrollViewer's size
            Rect forntArea = new Rect(new Point(0, 0), scrollViewer.RenderSize);
            // Any overlap counts, so a target that is only partly scrolled out keeps the popup
            // content visible; the -120..-20 example does not intersect and is collapsed.
            return forntArea.IntersectsWith(rect);
        }

        [ExcludeFromCodeCoverage]
        private static DependencyObject GetVisualParentByType(DependencyObject startObject, Type type)
        {
            var parent = startObject;
            while (parent != null)
            {
                // IsInstanceOfType also matches subclasses of the requested type.
                if (type.IsInstanceOfType(parent))
                    break;
                parent = VisualTreeFacade.GetParentObject(parent);
            }
            // Returns null when the top of the tree is reached without a match.
            return parent;
        }

        [ExcludeFromCodeCoverage]
        protected override void OnAttached()
        {
            base.OnAttached();
            // Opening and closing drive subscription to the target's layout events; the behavior
            // itself holds no other state.
            this.AssociatedObject.Opened += AssociateObjectOpened;
            this.AssociatedObject.Closed += AssociateObjectClosed;
        }
    }
}
