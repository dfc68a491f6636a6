/*
 * Lists the four sides on which an arrow can be placed.
 */
namespace siemens.zallabex.ui.wpf
{
    public enum ArrowPosition
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
