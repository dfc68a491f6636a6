namespace siemens.zallabex.ui.wpf
{
    public enum DividerSpacing
    {
        // small
        s,
        // medium
        m,
        // large
        l,
        // extra large
        xl
    }    
}
