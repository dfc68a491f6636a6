using System.Windows;
using System.Windows.Controls;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// UXEmptyState
    /// </summary>
    public class UXEmptyState : Control
    {
        /// <summary>
        /// Description Property
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(UXEmptyState), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets description
        /// </summary>
        public string Description { get => (string)GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }

        /// <summary>
        /// Icon Property
        /// </summary>
        public static readonly DependencyProperty IconProperty =
          DependencyProperty.Register("Icon", typeof(object), typeof(UXEmptyState), new PropertyMetadata());

        /// <summary>
        /// Gets or sets icon
        /// </summary>
        public object Icon
        {
            // Icon is typed as object, so any content (a geometry, an image or a UI element) can
            // be set here; how it renders depends entirely on the control template.
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// FunctionContent Property
        /// </summary>
        public static readonly DependencyProperty FunctionContentProperty =
          DependencyProperty.Register("FunctionContent", typeof(object), typeof(UXEmptyState), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets Function Content
        /// </summary>
        public object FunctionContent
        {
            // FunctionContent has no default and stays null until set, so a template showing the
            // action area must cope with an empty value.
            get { return GetValue(FunctionContentProperty); }
            set { SetValue(FunctionContentProperty, value); }
        }
    }
}
