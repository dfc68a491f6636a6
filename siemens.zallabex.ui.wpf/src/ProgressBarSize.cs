namespace siemens.zallabex.ui.wpf
{
    public enum ProgressBarSize
    {
        /// <summary>
        /// XS is 0 and the default. Sizes rise to XL = 4.
        /// </summary>
        XS,  // X-Small progress bar
        S,   // Small progress bar
        M,   // Medium progress bar
        L,   // Large progress bar
        XL,  // Extra large progress bar
    }
}
