using System.Windows;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// DividerHelper for Divider designer properties
    /// </summary>
    public class DividerHelper : DependencyObject
    {
        /// <summary>
        /// Identifies the Spacing attached property.
        /// </summary>
        public static readonly DependencyProperty SpacingProperty =
                                                               DependencyProperty.RegisterAttached(
                                                                   "Spacing", typeof(DividerSpacing),
                                                                   typeof(DividerHelper),
                                                                   new PropertyMetadata(DividerSpacing.s));

        /// <summary>
        /// Gets the current value of the Spacing property on the specified dependency object.
        /// </summary>
        public static DividerSpacing GetSpacing(DependencyObject obj)
        {
            // Falls back to DividerSpacing.s when nothing is set.
            return (DividerSpacing)obj.GetValue(SpacingProperty);
        }

        /// <summary>
        /// Sets the Spacing property on the specified dependency object.
        /// </summary>
        public static void SetSpacing(DependencyObject obj, DividerSpacing value)
        {
            obj.SetValue(SpacingProperty, value);
        }
    }
}
