/*
 * Owner-drawn vertical scroll bar: a triangle arrow at each end and a slider box between them, all
 * painted in one brush that changes on hover and click. SetValues must be called with the element
 * count and the visible count to compute the slider height, the pixel step per position and the
 * maximum position. Before that call the arrow outlines are empty and the maximum is zero, so
 * Value stays 0. Value clamps into 0..maximum, repaints and raises ValueChanged. Arrow clicks move
 * by 1 and clicks in the track beside the slider by 6; dragging and the wheel move by 1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ixroza.RemoteAccess.ExpertI.Internal.Connect
{
    /// <summary>
    /// A simple anchor-able scroll bar.
    /// </summary>
    internal class VScrollBar : Control
    {
        /// <summary>
        /// Vertical layout in pixels: a 2-pixel gap above the top arrow and 6-pixel-high arrows
        /// give the 8-pixel top zone; with a 1-pixel gap below, the bottom arrow takes the last 7
        /// pixels.
        /// </summary>
        internal const int TriangleTopBorder = 2;
        internal const int TriangleHeight = 6;
        internal const int TriangleHeightWithTopBorder = TriangleTopBorder + TriangleHeight;
        internal const int TriangleBottomBorder = 1;
        internal const int TriangleHeightWithBottomBorder = TriangleHeight + TriangleBottomBorder;
        /// <summary>
        /// Gap in pixels between each arrow zone and the slider track.
        /// </summary>
        internal const int TriangleSliderBorder = 3;
        /// <summary>
        /// Arrow clicks move Value by SmallIncrement and track clicks by BigIncrement; OnPaint also
        /// uses SmallIncrement as the slider's 1-pixel horizontal inset.
        /// </summary>
        internal const int SmallIncrement = 1;
        internal const int BigIncrement = 6;

        /// <summary>
        /// Empty until SetValues computes the arrow outlines from the current Width and Height.
        /// </summary>
        private Point[] myUpperTriangle = new Point[0];
        private Point[] myLowerTriangle = new Point[0];

        /// <summary>
        /// Shared by both arrows and the slider; after construction it refers to one of the three
        /// colour brushes and is switched by the mouse handlers.
        /// </summary>
        private SolidBrush myCurrentBrush;
        /// <summary>
        /// Slider height in pixels and pixel step per Value unit; SetValues recomputes both.
        /// </summary>
        private int mySliderHeight = 10;
        private int mySliderIncrement = 1;
        private bool myIsMouseDown;

        /// <summary>
        /// The current top element in view.
        /// </summary>
        private int mySliderPos;

        /// <summary>
        /// Highest allowed Value, numOfElements minus visibleElements; it is negative when every
        /// element fits, and Value then clamps to 0.
        /// </summary>
        private int myMaxSliderPos;
        /// <summary>
        /// Y position of the mouse press or of the last drag step, used to measure the next 5-pixel
        /// drag step.
        /// </summary>
        private Point myLastMouseDownPosition;

        private SolidBrush myDefaultBrush;
        private SolidBrush myMouseOverBrush;
        private SolidBrush myMouseClickedBrush;

        /// <summary>
        /// Each colour getter returns Lime while its brush is null; each setter disposes the old
        /// brush before creating the new one.
        /// </summary>
        internal Color DefaultColor
        {
            get { return myDefaultBrush == null ? Color.Lime : myDefaultBrush.Color; }
            set
            {
                // Setting the default colour makes it current at once, even while the mouse is
                // over or pressing the control.
                if (myDefaultBrush != null)
                {
                    myDefaultBrush.Dispose();
                }
                myDefaultBrush = new SolidBrush(value);
                myCurrentBrush = myDefaultBrush;
            }
        }

        internal Color MouseOverColor
        {
            get { return myMouseOverBrush == null ? Color.Lime : myMouseOverBrush.Color; }
            set
            {
                if (myMouseOverBrush != null)
                {
                    myMouseOverBrush.Dispose();
                }
                // The comparison still works on the disposed brush's reference, so a brush that
                // was in use is replaced by its new brush instead of staying current after
                // disposal.
                bool wasCurrent = myCurrentBrush == myMouseOverBrush;
                myMouseOverBrush = new SolidBrush(value);
                if (wasCurrent)
                {
                    myCurrentBrush = myMouseOverBrush;
                }
            }
        }

        internal Color MouseClickColor
        {
            get { return myMouseClickedBrush == null ? Color.Lime : myMouseClickedBrush.Color; }
            set
            {
                if (myMouseClickedBrush != null)
                {
                    myMouseClickedBrush.Dispose();
                }
                bool wasCurrent = myCurrentBrush == myMouseClickedBrush;
                myMouseClickedBrush = new SolidBrush(value);
                if (wasCurrent)
                {
                    myCurrentBrush = myMouseClickedBrush;
                }
            }
        }

        /// <summary>
        /// CTor.
        /// </summary>
        internal VScrollBar()
        {
            // ResizeRedraw repaints on resize, but the arrow points and slider metrics are
            // computed only in SetValues, so the owner must call SetValues again after a size
            // change.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            DoubleBuffered = true;
            // Fixed 13-pixel width; Width/2 = 6 gives the x of the arrow tips.
            Width = 13;
            // DefaultColor is set first so the current brush is non-null before any paint.
            DefaultColor = Color.FromKnownColor(KnownColor.Control);
            MouseOverColor = Color.FromKnownColor(KnownColor.ControlDark);
            MouseClickColor = Color.FromKnownColor(KnownColor.ControlDarkDark);
        }

        /// <summary>
        /// Calculate scroll bar measurements based on number of elements and size and
        /// re-draw.
        /// </summary>
        /// <param name="numOfElements">a <see cref="Int32"/> value.</param>
        /// <param name="visibleElements">a <see cref="Int32"/> value.</param>
        internal void SetValues(Int32 numOfElements, Int32 visibleElements)
        {
            /*
             * Num-triangle-top-border, Triangle-height, Num-triangle-inner-border, SliderHeight, Num-triangle-inner-border, Triangle-height, Num-triangle-bottom-border = Control-height
             */
            myUpperTriangle = new[]
                {
                    new Point(0, TriangleHeightWithTopBorder),
                    new Point(Width/2, 1),
                    new Point(Width - 1, TriangleHeightWithTopBorder)
                };

            myLowerTriangle = new[]
                {
                    new Point(1, Height - TriangleHeightWithBottomBorder),
                    new Point(Width - 1, Height - TriangleHeightWithBottomBorder),
                    new Point(Width/2, Height - TriangleBottomBorder)
                };


            // Track height left for the slider; for example, a Height of 100 gives 100 - 8 - 7 -
            // 2*3 = 79 pixels.
            Int32 remainingSliderHeight = Height - TriangleHeightWithTopBorder -
                                          TriangleHeightWithBottomBorder - 2 * TriangleSliderBorder;
            myMaxSliderPos = numOfElements - visibleElements;
            // Slider height is proportional to the visible share and capped at the track: 20
            // elements with 5 visible give 5*79/20 = 19 pixels. Math.Max(1, …) avoids dividing by
            // zero for an empty list.
            mySliderHeight = Math.Min(visibleElements*remainingSliderHeight/Math.Max(1, numOfElements),
                                     remainingSliderHeight);
            // Integer pixels per position: (79 - 19) / 15 = 4 in the example, so the slider top
            // moves 4 pixels per Value step. SliderTop pins the last position to the bottom of the
            // track, which absorbs any truncated remainder.
            mySliderIncrement = (remainingSliderHeight - mySliderHeight)/Math.Max(1, (numOfElements - visibleElements));

            // Pulls Value back when the new counts leave it past the end, e.g. Value 14 with 15
            // elements and 5 visible: 14 + 1 + 5 = 20 > 15, so Value becomes 10.
            if (Value + 1 + visibleElements > numOfElements)
            {
                Value = numOfElements - visibleElements;
            }

            Invalidate();
        }

        internal event EventHandler ValueChanged;

        internal Int32 Value
        {
            get { return mySliderPos; }
            set
            {
                if (value != mySliderPos)
                {
                    // Clamps into 0..myMaxSliderPos, e.g. a request of 20 with a maximum of 15
                    // gives 15; a negative maximum gives 0.
                    mySliderPos = Math.Max(0, Math.Min(value, myMaxSliderPos));
                    Text = mySliderPos.ToString();
                    Invalidate();
                    if (ValueChanged != null)
                    {
                        ValueChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// draws this control.
        /// </summary>
        /// <param name="e">a <see cref="PaintEventArgs"/> value.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(new SolidBrush(BackColor), e.ClipRectangle);

            e.Graphics.FillPolygon(myCurrentBrush, myUpperTriangle);
            e.Graphics.FillPolygon(myCurrentBrush, myLowerTriangle);

            // The slider box is inset by one pixel on each side horizontally.
            var sliderBox = new Rectangle(SmallIncrement, SliderTop(), Width - 2*SmallIncrement, mySliderHeight);
            e.Graphics.FillRectangle(myCurrentBrush, sliderBox);
        }

        /// <summary>
        /// The last position sits flush against the bottom arrow zone so that integer step rounding
        /// never leaves a gap. With Height 100 and a 19-pixel slider that top is 100 - 7 - 3 - 19 =
        /// 71; any other position uses 8 + 3 + Value*step.
        /// </summary>
        private int SliderTop()
        {
            return mySliderPos == myMaxSliderPos
                       ? Height - TriangleHeightWithBottomBorder - TriangleSliderBorder - mySliderHeight
                       : TriangleHeightWithTopBorder + TriangleSliderBorder + (mySliderPos*mySliderIncrement);
        }

        /// <summary>
        /// remembers that mouse has been clicked on this control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button starts a drag and shows the clicked colour, but the hit test
            // below runs for any button.
            if (e.Button == MouseButtons.Left)
            {
                myIsMouseDown = true;
                myLastMouseDownPosition = e.Location;
                myCurrentBrush = myMouseClickedBrush;
            }
            base.OnMouseDown(e);

            // Hit test from top to bottom: the upper arrow zone up to y 8, the track above the
            // slider, the lower arrow zone from Height - 10, then the track below the slider. A
            // click on the slider itself only repaints.
            if (e.Location.Y <= TriangleHeightWithTopBorder)
            {
                // clicked on upper triangle
                Value -= SmallIncrement;
            }
            else if (e.Location.Y < SliderTop())
            {
                // clicked upon upper part of slider
                Value -= BigIncrement;
            }
            else if (e.Location.Y >= Height - TriangleHeightWithBottomBorder - TriangleSliderBorder)
            {
                // clicked on lower triangle
                Value += SmallIncrement;
            }
            else if (e.Location.Y > SliderTop() + mySliderHeight)
            {
                // clicked upon lower part of slider
                Value += BigIncrement;
            }
            else
            {
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Releasing the left button ends the drag and switches to the hover colour.
            if (e.Button == MouseButtons.Left)
            {
                myIsMouseDown = false;
                myCurrentBrush = myMouseOverBrush;
            }
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            myCurrentBrush = myMouseOverBrush;
            base.OnMouseEnter(e);
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            myCurrentBrush = myDefaultBrush;
            base.OnMouseLeave(e);
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (myIsMouseDown)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // A drag counts only while the pointer is inside the slider box computed from
                    // the step formula rather than SliderTop. Each move of more than 5 pixels from
                    // the last step point shifts Value by one in that direction.
                    if (e.Location.Y >=
                        (TriangleHeightWithTopBorder + TriangleSliderBorder + (mySliderPos*mySliderIncrement)))
                    {
                        if (e.Location.Y <=
                            (TriangleHeightWithTopBorder + TriangleSliderBorder + (mySliderPos*mySliderIncrement) +
                             mySliderHeight))
                        {
                            if (Math.Abs(e.Location.Y - myLastMouseDownPosition.Y) > 5)
                            {
                                Value += (e.Location.Y > myLastMouseDownPosition.Y) ? 1 : -1;
                                myLastMouseDownPosition = e.Location;
                            }
                        }
                    }
                }
            }
        }


        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // Each wheel event moves one position whatever its size: a negative delta scrolls down
            // and a positive one up; deltas of 5 or less are ignored.
            if (Math.Abs(e.Delta) > 5)
            {
                Value += (e.Delta < 0) ? 1 : -1;
            }
        }
    }
}
