using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// A grip in the bottom right corner of an element; dragging it changes the element's width
    /// and height, between its minimum size and the maximum given to ResizeAdorner.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class CResizeAdorner : Adorner
    {
        private const double GripSize = 10;
        private readonly VisualCollection _visuals;
        private readonly Thumb _grip;
        private double _maxWidth = double.MaxValue;
        private double _maxHeight = double.MaxValue;

        public CResizeAdorner(UIElement adornedElement) : base(adornedElement)
        {
            _grip = new Thumb { Width = GripSize, Height = GripSize, Cursor = Cursors.SizeNWSE };
            _grip.DragDelta += OnGripDragDelta;
            _visuals = new VisualCollection(this) { _grip };
        }

        /// <summary>
        /// Sets the largest size dragging may give and puts the grip on the element's adorner
        /// layer. An element with no adorner layer above it gets no grip.
        /// </summary>
        public void ResizeAdorner(double maxWidth, double maxHeight)
        {
            _maxWidth = maxWidth;
            _maxHeight = maxHeight;
            AdornerLayer.GetAdornerLayer(AdornedElement)?.Add(this);
        }

        private void OnGripDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (AdornedElement is FrameworkElement element)
            {
                element.Width = Math.Min(_maxWidth, Math.Max(Math.Max(element.MinWidth, GripSize), element.ActualWidth + e.HorizontalChange));
                element.Height = Math.Min(_maxHeight, Math.Max(Math.Max(element.MinHeight, GripSize), element.ActualHeight + e.VerticalChange));
            }
        }

        protected override int VisualChildrenCount => _visuals.Count;

        protected override Visual GetVisualChild(int index) => _visuals[index];

        protected override Size ArrangeOverride(Size finalSize)
        {
            _grip.Arrange(new Rect(finalSize.Width - GripSize, finalSize.Height - GripSize, GripSize, GripSize));
            return finalSize;
        }
    }
}
