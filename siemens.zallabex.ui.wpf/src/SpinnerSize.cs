/*
 * Lists the two spinner sizes, small and medium.
 */
using System.Windows;

namespace siemens.zallabex.ui.wpf
{
    public enum SpinnerSize
    {
        // small
        s,
        // medium
        m
    }
}
