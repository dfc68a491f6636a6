using System.Windows;
using System.Windows.Controls;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// UXIcon
    /// </summary>
    public class UXIcon : Button
    {
        /// <summary>
        /// Icon Property
        /// </summary>
        public static readonly DependencyProperty IconProperty =
          DependencyProperty.Register("Icon", typeof(object), typeof(UXIcon), new PropertyMetadata(null));

        /// <summary>
        /// Icon Size Property
        /// </summary>
        public static readonly DependencyProperty SizeProperty =
          DependencyProperty.Register("Size", typeof(IconSize), typeof(UXIcon), new PropertyMetadata(IconSize.m));

        /// <summary>
        /// Badge Property
        /// </summary>
        public static readonly DependencyProperty BadgeProperty =
          DependencyProperty.Register("Badge", typeof(string), typeof(UXIcon), new PropertyMetadata(string.Empty));

        /// <summary>
        /// IsButton Property
        /// </summary>
        public static readonly DependencyProperty IsButtonProperty =
          DependencyProperty.Register("IsButton", typeof(bool), typeof(UXIcon), new PropertyMetadata(false));

        /// <summary>
        /// IsBadge Property
        /// </summary>
        public static readonly DependencyProperty IsBadgeProperty =
          DependencyProperty.Register("IsBadge", typeof(bool), typeof(UXIcon), new PropertyMetadata(false));

        /// <summary>
        /// Gets or sets Icon
        /// </summary>
        public object Icon
        {
            // Icon accepts any object; the template decides how it is shown.
            get { return this.GetValue(IconProperty); }
            set { this.SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Gets or sets Size
        /// </summary>
        public IconSize Size
        {
            // Size defaults to IconSize.m when it is not set.
            get { return (IconSize)this.GetValue(SizeProperty); }
            set { this.SetValue(SizeProperty, value); }
        }

        /// <summary>
        /// Gets or Sets Badge
        /// </summary>
        public string Badge
        {
            // Badge defaults to an empty string rather than null, so bindings that show it never
            // get a null value.
            get { return (string)this.GetValue(BadgeProperty); }
            set { this.SetValue(BadgeProperty, value); }
        }

        /// <summary>
        /// Gets or sets IsButton
        /// </summary>
        public bool IsButton
        {
            // IsButton and IsBadge default to false, and the control only records these flags; any
            // styling based on them lives in the template.
            get { return (bool)this.GetValue(IsButtonProperty); }
            set { this.SetValue(IsButtonProperty, value); }
        }

        /// <summary>
        /// Gets or Sets IsBadge
        /// </summary>
        public bool IsBadge
        {
            get { return (bool)this.GetValue(IsBadgeProperty); }
            set { this.SetValue(IsBadgeProperty, value); }
        }
    }
}
