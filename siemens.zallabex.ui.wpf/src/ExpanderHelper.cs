using System.Windows;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Expander designer properties
    /// </summary>
    public class ExpanderHelper : DependencyObject
    {
        /// <summary>
        /// Identifies the IsFlat dependency property.
        /// </summary>
        public static readonly DependencyProperty IsFlatProperty = DependencyProperty.RegisterAttached("IsFlat", typeof(bool), typeof(ExpanderHelper),
                new PropertyMetadata(false));

        /// <summary>
        /// Gets IsFlat property and returns the current value.
        /// </summary>
        /// <param name="obj">The dependency obj</param>
        /// <returns></returns>
        public static bool GetIsFlat(DependencyObject obj)
        {
            // Default false; only read by templates.
            return (bool)obj.GetValue(IsFlatProperty);
        }

        /// <summary>
        /// Sets IsFlat property.
        /// </summary>
        /// <param name="obj">The dependency obj</param>
        /// <param name="value">The new value</param>
        public static void SetIsFlat(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFlatProperty, value);
        }
    }
}
