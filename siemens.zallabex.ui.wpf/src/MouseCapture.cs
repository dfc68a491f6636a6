/*
 * A plain data holder for a point and its vertical and horizontal offsets, with no behavior.
 */
using System.Windows;

namespace siemens.zallabex.ui.wpf
{
    public class MouseCapture
    {
        public double VerticalOffset { get; set; }
        public double HorizontalOffset { get; set; }
        public Point Point { get; set; }
    }
}
