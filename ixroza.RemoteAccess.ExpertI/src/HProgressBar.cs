/*
 * Draws an indeterminate progress animation on a panel. While the panel is enabled, a 5 ms
 * WinForms timer advances CurrentValue from 0 to 100, wraps back to 0, and invalidates the control
 * on each tick. OnPaint draws a back-to-fore colour gradient band up to CurrentValue percent of
 * the width and fills the rest with the back colour. When the panel is disabled, disposed or has
 * zero size, standard painting is used instead. The control starts disabled, so nothing animates
 * until Enabled is set true.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ixroza.RemoteAccess.ExpertI
{
    internal class HProgressBar : Panel
    {
        private SolidBrush myBackcolorBrush;

        internal int CurrentValue
        {
            get;
            set;
        }

        private bool IsDrawingConditionFulfilled
        {
            // When this is false, both paint overrides fall back to the base Panel behaviour.
            get { return !IsDisposed && Enabled  && Width > 0 && Height > 0 && myBackcolorBrush != null; }
        }

        /// <summary>
        /// It starts stopped, and OnEnabledChanged is what runs it.
        /// </summary>
        private Timer myTimer = new Timer { Interval = 5, Enabled = false };


        internal HProgressBar()
            : base()
        {
            Enabled = false;
            // Caches a brush of the current back colour, which OnBackColorChanged replaces
            // whenever the colour changes.
            myBackcolorBrush = new SolidBrush(BackColor);
            ForeColor = Color.White;
            myTimer.Tick += OnTimerTick;
            Disposed += (sender, e) =>
                {
                    myTimer.Stop();
                    if (myBackcolorBrush != null)
                    {
                        myBackcolorBrush.Dispose();
                    }
                };
        }

        protected override void Dispose(bool disposing)
        {
            if (myBackcolorBrush != null)
            {
                myBackcolorBrush.Dispose();
            }
            if (myTimer != null)
            {
                myTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // The counter runs through 0, 1 … 100 and then back to 0, so one cycle takes 101
            // ticks.
            CurrentValue = CurrentValue >= 100 ? 0 : CurrentValue + 1;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (IsDrawingConditionFulfilled)
            {
                // With Width 200 and CurrentValue 30, dimension is 60 and the cap (200*100)/70 is
                // 285, so the band is (0, 0, 60, Height). With Width 50 and CurrentValue 1, 50/100
                // is 0 and the whole panel is filled with the back colour.
                if (CurrentValue > 0 && (Width * CurrentValue) / 100 > 0)
                {
                    var dimension = (Width * CurrentValue) / 100;
                    var rightSide = new Rectangle(Math.Max(0, dimension - (Width * 100) / 70), 0, Math.Min(dimension, (Width * 100) / 70), Height);

                    // The gradient runs left to right from BackColor to ForeColor, so the leading
                    // edge is white by default.
                    using (var customBrush = new LinearGradientBrush(rightSide, this.BackColor, this.ForeColor, LinearGradientMode.Horizontal))
                    {
                        e.Graphics.FillRectangle(customBrush, rightSide);
                    }
                    // At 100 the band spans the full width, so there is no remainder to fill.
                    if (CurrentValue < 100)
                    {
                        e.Graphics.FillRectangle(myBackcolorBrush, new Rectangle(rightSide.Right + 1, 0, Width - rightSide.Right - 1, Height));
                    }
                }
                else
                {
                    e.Graphics.FillRectangle(myBackcolorBrush, new Rectangle(0, 0, Width, Height));
                }
            }
            else
            {
                base.OnPaint(e);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Skipped when OnPaint draws everything itself, so the area is not painted twice.
            if (!IsDrawingConditionFulfilled)
            {
                base.OnPaintBackground(e);
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Keeps the timer running exactly while the control is enabled.
            myTimer.Enabled = Enabled;
            if (Enabled)
            {
                myTimer.Start();
            }
            else
            {
                myTimer.Stop();
            }
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            if (myBackcolorBrush != null)
            {
                myBackcolorBrush.Dispose();
            }
            myBackcolorBrush = new SolidBrush(BackColor);
        }
    }
}
