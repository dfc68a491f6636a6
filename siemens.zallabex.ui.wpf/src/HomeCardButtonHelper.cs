/*
 * Registers six attached properties that can be set on any DependencyObject to carry a home card's
 * label, upper and lower description text, a notification count, an error flag and an animate
 * flag. Each property is a static DependencyProperty field paired with a static Get/Set method
 * that reads or writes the value on the given object. The class only stores values and does not
 * react to changes. The defaults come from the metadata: an empty label, null descriptions, zero
 * notifications, IsError false and CardAnimate true.
 */
using System.Windows;

namespace siemens.zallabex.ui.wpf
{
    public class HomeCardButtonHelper : DependencyObject
    {
        /// <summary>
        /// The default is string.Empty, so an unset label reads as an empty string rather than
        /// null, unlike the two description properties below.
        /// </summary>
        public static readonly DependencyProperty HomeCardLabelProperty =
                 DependencyProperty.RegisterAttached("HomeCardLabel", typeof(string), typeof(HomeCardButtonHelper), new PropertyMetadata(string.Empty));

        public static string GetHomeCardLabel(DependencyObject obj)
        {
            // The cast cannot fail on a stored value, because the property system accepts only
            // values of the registered type (string or null) for this property.
            return (string)obj.GetValue(HomeCardLabelProperty);
        }

        public static void SetHomeCardLabel(DependencyObject obj, string value)
        {
            obj.SetValue(HomeCardLabelProperty, value);
        }

        /// <summary>
        /// The default is null, so a binding or template reading an unset description gets null,
        /// not an empty string.
        /// </summary>
        public static readonly DependencyProperty HomeCardDescriptionUpperProperty =
        DependencyProperty.RegisterAttached("HomeCardDescriptionUpper", typeof(string), typeof(HomeCardButtonHelper), new PropertyMetadata(null));

        public static string GetHomeCardDescriptionUpper(DependencyObject obj)
        {
            return (string)obj.GetValue(HomeCardDescriptionUpperProperty);
        }

        public static void SetHomeCardDescriptionUpper(DependencyObject obj, string value)
        {
            obj.SetValue(HomeCardDescriptionUpperProperty, value);
        }

        public static readonly DependencyProperty HomeCardDescriptionLowerProperty =
        DependencyProperty.RegisterAttached("HomeCardDescriptionLower", typeof(string), typeof(HomeCardButtonHelper), new PropertyMetadata(null));

        public static string GetHomeCardDescriptionLower(DependencyObject obj)
        {
            return (string)obj.GetValue(HomeCardDescriptionLowerProperty);
        }

        public static void SetHomeCardDescriptionLower(DependencyObject obj, string value)
        {
            obj.SetValue(HomeCardDescriptionLowerProperty, value);
        }

        /// <summary>
        /// The property is typed int with a default of 0. SetValue rejects values of another type,
        /// which keeps the unboxing cast in GetNotifications valid.
        /// </summary>
        public static readonly DependencyProperty NotificationsProperty =
        DependencyProperty.RegisterAttached("Notifications", typeof(int), typeof(HomeCardButtonHelper), new PropertyMetadata(0));

        public static int GetNotifications(DependencyObject obj)
        {
            return (int)obj.GetValue(NotificationsProperty);
        }

        public static void SetNotifications(DependencyObject obj, int value)
        {
            obj.SetValue(NotificationsProperty, value);
        }

        public static readonly DependencyProperty IsErrorProperty =
        DependencyProperty.RegisterAttached("IsError", typeof(bool), typeof(HomeCardButtonHelper), new PropertyMetadata(false));

        public static bool GetIsError(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsErrorProperty);
        }

        public static void SetIsError(DependencyObject obj, bool value)
        {
            obj.SetValue(IsErrorProperty, value);
        }

        /// <summary>
        /// The default is true, so a card animates unless this is set to false explicitly.
        /// </summary>
        public static readonly DependencyProperty CardAnimateProperty =
        DependencyProperty.RegisterAttached("CardAnimate", typeof(bool), typeof(HomeCardButtonHelper), new PropertyMetadata(true));

        public static bool GetCardAnimate(DependencyObject obj)
        {
            return (bool)obj.GetValue(CardAnimateProperty);
        }

        public static void SetCardAnimate(DependencyObject obj, bool value)
        {
            obj.SetValue(CardAnimateProperty, value);
        }
    }
}
