using System.Windows;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Geometry designer Properties
    /// </summary>
    public class GeometryHelper : DependencyObject
    {

        /// <summary>
        /// Identifies the Icon dependency property.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.RegisterAttached("Icon", typeof(object), typeof(GeometryHelper),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets the Icon property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <returns>value of the Icon property</returns>
        public static object GetIcon(DependencyObject obj)
        {
            // Typed as object, so any value such as a Geometry or a resource can be stored.
            return obj.GetValue(IconProperty);
        }

        /// <summary>
        /// Sets the Icon property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <param name="value">new value of the Icon property</param>
        public static void SetIcon(DependencyObject obj, object value)
        {
            obj.SetValue(IconProperty, value);
        }

        /// <summary>
        /// Identifies the IconKey dependency property.
        /// </summary>
        public static readonly DependencyProperty IconKeyProperty =
            DependencyProperty.RegisterAttached("IconKey", typeof(string), typeof(GeometryHelper),
                new PropertyMetadata(null));

        /// <summary>
        /// Gets the IconKey property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <returns>value of the IconKey property</returns>
        public static string GetIconKey(DependencyObject obj)
        {
            // Defaults to null, so callers must handle the case where no key is set.
            return (string)obj.GetValue(IconKeyProperty);
        }

        /// <summary>
        /// Sets the IconKey property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <param name="value">new value of the IconKey property</param>
        public static void SetIconKey(DependencyObject obj, string value)
        {
            obj.SetValue(IconKeyProperty, value);
        }
    }
}
