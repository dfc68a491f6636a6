using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// UXTickBar This class is inherited from TickBar class and custom drawing is mainly using for drawing tick bar.
    /// </summary>
    public class UXTickBar : TickBar
    {
        private readonly PointCollection Points = new PointCollection();
        private readonly Dictionary<Point, double> TickPoints = new Dictionary<Point, double>(); 
        private Point selectedPoint;
        public static readonly DependencyProperty TicksProperty = DependencyProperty.Register("Ticks", typeof(DoubleCollection), typeof(UXTickBar),
           new PropertyMetadata(new DoubleCollection()));
        public static readonly DependencyProperty MouseOverFillProperty = DependencyProperty.Register("MouseOverFill", typeof(Brush), typeof(UXTickBar),
        new FrameworkPropertyMetadata((Brush)null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty TickSizeProperty = DependencyProperty.Register("TickSize", typeof(double), typeof(UXTickBar),
           new PropertyMetadata(1d));

        public static readonly DependencyProperty MouseOverTickSizeProperty = DependencyProperty.Register("MouseOverTickSize", typeof(double), typeof(UXTickBar),
           new PropertyMetadata(1d));
        public event EventHandler<double> TickMarkClick;

        public DoubleCollection Ticks
        {
            get => (DoubleCollection)GetValue(TicksProperty);
            set => SetValue(TicksProperty, value);
        }
        /// <summary>
        /// Mouse Over Fill.Get or set Brush.
        /// </summary>
        public Brush MouseOverFill
        {
            get => (Brush)GetValue(MouseOverFillProperty);
            set => SetValue(MouseOverFillProperty, value);
        }

        /// <summary>
        /// Tick Size .Get or set double.
        /// </summary>
        public double TickSize
        {
            get => (double)GetValue(TickSizeProperty);
            set => SetValue(TickSizeProperty, value);
        }

        /// <summary>
        /// Mouse Over Tick Size .Get or set double.
        /// </summary>
        public double MouseOverTickSize
        {
            get => (double)GetValue(MouseOverTickSizeProperty);
            set => SetValue(MouseOverTickSizeProperty, value);
        }

        /// <summary>
        /// Overriding onrender method and create drawings for tick bar,Each time the tick bar drawing triggered
        /// automatically onrender method is called.In this onrender method for loop is used to draw tick bar.
        /// </summary>
        /// <param name="dc"></param>

        [ExcludeFromCodeCoverage]
        protected override void OnRender(DrawingContext dc)
        {
            try
            {
                Size sizeTickBar = new Size(this.ActualWidth, this.ActualHeight);
                // Ticks are placed vertically, from Minimum at the top to Maximum at the bottom.
                // For example, with Minimum 0, Maximum 10 and Height 200, tick 5 is drawn at y =
                // 100.
                var diff = Maximum - Minimum;
                double pixelsPerDips = 1.0;
                var pos = 0.0;
                var ticks = this.Ticks;

                // Avoid divide by zero error
                if (!diff.Equals(0.0))
                {
                    pixelsPerDips = sizeTickBar.Height / diff;
                }
                else
                {
                    // When Maximum equals Minimum, only the tick at Minimum is in range, and its
                    // position works out to 0.
                    pixelsPerDips = sizeTickBar.Height;
                }

                Points.Clear();
                TickPoints.Clear();

                if (ticks != null && ticks.Count > 0)
                {
                    for (int i = 0; i < ticks.Count; i++)
                    {
                        // Ticks outside Minimum..Maximum are neither drawn nor hit-tested.
                        if (DoubleHelper.LessThan(ticks[i], Minimum) || DoubleHelper.GreaterThan(ticks[i], Maximum))
                        {
                            continue;
                        }

                        double tickValue = ticks[i] - Minimum;
                        pos = tickValue * pixelsPerDips;
                        dc.DrawEllipse(this.Fill, null, new Point(sizeTickBar.Width / 2d, pos), this.TickSize / 2, this.TickSize / 2);

                        // (0,0) means that no tick is under the pointer. A tick that is really at
                        // (0,0) is never highlighted.
                        if (!selectedPoint.X.Equals(0) || !selectedPoint.Y.Equals(0))
                        {
                            dc.DrawEllipse(this.MouseOverFill, null, selectedPoint, this.MouseOverTickSize / 2, this.MouseOverTickSize / 2);
                        }

                        Points.Add(new Point(sizeTickBar.Width / 2d, pos));
                        // Tick positions are the keys. Two ticks at the same position make Add
                        // throw, and the catch below then ends the rendering of the remaining
                        // ticks.
                        TickPoints.Add(new Point(sizeTickBar.Width / 2d, pos), ticks[i]);
                    }
                }
            }
            catch (Exception)
            {
                //exception are handle silently not to affect UI 
            }
        }
        /// <summary>
        /// Mouse Enter event triggered when mouse enter Tick bar.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            Point currentPoint = e.GetPosition(this);
            foreach (Point point in Points)
            {
                // Hit-testing uses only the vertical distance, within half of TickSize from a
                // tick's centre.
                if (currentPoint.Y > (point.Y - TickSize / 2) && currentPoint.Y < (point.Y + TickSize / 2))
                {
                    selectedPoint = point;
                    InvalidateVisual();

                    // The value is reported as soon as the pointer enters over a tick, not only on
                    // a click.
                    if (TickPoints.TryGetValue(selectedPoint, out double data))
                    {
                        OnTickMarkClick(data);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Mouse leave event is triggered when mouse leave from Tick bar.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            selectedPoint = new Point(0, 0);
            InvalidateVisual();
            // 0 is reported on leave, so a listener cannot tell this apart from a real tick whose
            // value is 0.
            OnTickMarkClick(0);
        }


        [ExcludeFromCodeCoverage]
        protected virtual void OnTickMarkClick(double value)
        {
            TickMarkClick?.Invoke(this, value);
        }

    }
}
