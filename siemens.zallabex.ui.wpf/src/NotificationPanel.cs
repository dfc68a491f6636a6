/*
 * Stacks notifications like a StackPanel, but arranges its children in reverse when ReverseOrder
 * is true. Measuring is inherited. ArrangeOverride places each child directly after the previous
 * one along the stacking axis and stretches it to at least the panel's extent across that axis.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace siemens.zallabex.ui.wpf
{
    public class NotificationPanel : StackPanel
    {
        /// <summary>
        /// Defaults to false. It only changes the arrangement order; InternalChildren keeps its
        /// order.
        /// </summary>
        public static readonly DependencyProperty ReverseOrderProperty = DependencyProperty.Register(
            nameof(ReverseOrder),
            typeof(bool),
            typeof(NotificationPanel),
            new PropertyMetadata(false));

        public bool ReverseOrder
        {
            get => (bool) this.GetValue(ReverseOrderProperty);
            set => this.SetValue(ReverseOrderProperty,value);
        }

        [ExcludeFromCodeCoverage]
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var offsetPoint = default(double);
            var perpendicularOffsetPoint = default(double);
            // Reversing places the last child first, at the top or left edge.
            var uiElements = ReverseOrder
                                ? InternalChildren.Cast<UIElement>().Reverse()
                                : InternalChildren.Cast<UIElement>();

            foreach (var child in uiElements)
            {
                Size sizeElement;
                // Horizontal mode advances x (offsetPoint) and keeps y at 0. Vertical mode
                // advances y (perpendicularOffsetPoint) and keeps x at 0.
                if (this.Orientation == Orientation.Horizontal)
                {
                    sizeElement = new Size(child.DesiredSize.Width, System.Math.Max(arrangeSize.Height, child.DesiredSize.Height));
                    child.Arrange(new Rect(new Point(offsetPoint, perpendicularOffsetPoint), sizeElement));
                    offsetPoint += sizeElement.Width;
                }
                else
                {
                    // Example: width 300, children desiring 200x40 and 350x60 are placed at y=0 as
                    // 300x40 and at y=40 as 350x60.
                    sizeElement = new Size(System.Math.Max(arrangeSize.Width, child.DesiredSize.Width), child.DesiredSize.Height);
                    child.Arrange(new Rect(new Point(offsetPoint, perpendicularOffsetPoint), sizeElement));
                    perpendicularOffsetPoint += sizeElement.Height;
                }
            }

            // In that example the result is 300x100: the summed stacking extent and the given
            // cross extent.
            return this.Orientation == Orientation.Horizontal
                        ? new Size(offsetPoint, arrangeSize.Height)
                        : new Size(arrangeSize.Width, perpendicularOffsetPoint);
        }
    }
}
