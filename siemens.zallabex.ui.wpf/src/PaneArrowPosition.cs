namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Represents the allowed positions for an adorner
    /// </summary>
    public enum PaneArrowPosition //ArrowPosition already exists -> duplicity alert   
    {
        /// <summary>
        /// The Top of the target
        /// </summary>
        Top,
        /// <summary>
        /// The Bottom of the target 
        /// </summary>
        Bottom,
        /// <summary>
        /// The center of the target
        /// </summary>
        Center
    }

}
