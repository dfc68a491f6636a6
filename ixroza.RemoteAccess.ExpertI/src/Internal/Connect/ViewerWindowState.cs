namespace ixroza.RemoteAccess.ExpertI.Internal.Connect
{
    /// <summary>
    /// Viewer window modes; not a data contract, so values are not exchanged by WCF serialization.
    /// </summary>
    public enum ViewerWindowState
    {
        /// <summary>
        /// Normal window mode
        /// </summary>
        Normal,

        /// <summary>
        /// Fullscreen window mode
        /// </summary>
        FullScreen,

        /// <summary>
        /// Desktop window mode
        /// </summary>
        Desktop,

        /// <summary>
        /// Fixed fullscreen window mode
        /// </summary>
        FixedFullScreen,

        /// <summary>
        /// Names used by the viewer: a floating (full view) window is the normal window mode,
        /// the all monitors (overview) layout is the desktop window mode.
        /// </summary>
        FloatingWindow = Normal,
        Full = Normal,
        AllMonitors = Desktop,
        Overview = Desktop
    }
}
