namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Enum type for scroll variants
    /// </summary>
    public enum ScrollViewerTypes
    {
        /// <summary>
        /// Mobile is 0, so it is the default variant.
        /// </summary>
        Mobile,
        Desktop,
        DesktopWithArrow
    }
}
