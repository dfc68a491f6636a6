namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Size of the Tab
    /// </summary>
    public enum TabItemSize
    {
        /// <summary>
        /// Small is 0, so it is the default tab size.
        /// </summary>
        Small,
        Large
    }
}
