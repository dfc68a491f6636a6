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
        FixedFullScreen
    }
}
