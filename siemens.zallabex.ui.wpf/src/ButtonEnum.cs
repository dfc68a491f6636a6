/*
 * Defines three pill button sizes plus None, and three split-button styles.
 */
namespace siemens.zallabex.ui.wpf
{
    public enum ButtonSize
    {
        None,
        // small
        Pill_S,
        // medium
        Pill_M,
        // large
        Pill_L,
    }

    public enum SplitButtonType
    {
        Primary,
        Secondary,
        Tertiary
    }
}
