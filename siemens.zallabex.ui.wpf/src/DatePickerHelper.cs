using System.Windows;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Designer Property of the DatePicker
    /// </summary>
    public class DatePickerHelper : DependencyObject
    {
        /// <summary>
        /// Identifies the Hint dependency property.
        /// </summary>
        public static readonly DependencyProperty HintProperty =
            DependencyProperty.RegisterAttached("Hint", typeof(string),
                typeof(DatePickerHelper), new PropertyMetadata("label"));

        /// <summary>
        /// Gets the Hint property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <returns>value of the Hint property</returns>
        public static string GetHint(DependencyObject obj)
        {
            // Default hint text is "label" whenever no value is set.
            return (string)obj.GetValue(HintProperty);
        }

        /// <summary>
        /// Sets the Hint property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <param name="value">new value of the Hint property</param>
        public static void SetHint(DependencyObject obj, string value)
        {
            obj.SetValue(HintProperty, value);
        }


        /// <summary>
        /// Identifies the Mandatory dependency property.
        /// </summary>
        public static readonly DependencyProperty MandatoryProperty =
            DependencyProperty.RegisterAttached("Mandatory", typeof(bool),
                typeof(DatePickerHelper), new PropertyMetadata(false));

        /// <summary>
        /// Gets the Mandatory property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <returns>value of the Mandatory property</returns>
        public static bool GetMandatory(DependencyObject obj)
        {
            // Default false; this is only a flag for templates, and nothing here checks the value.
            return (bool)obj.GetValue(MandatoryProperty);
        }

        /// <summary>
        /// Sets the Mandatory property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <param name="value">new value of the Mandatory property</param>
        public static void SetMandatory(DependencyObject obj, bool value)
        {
            obj.SetValue(MandatoryProperty, value);
        }


        /// <summary>
        /// Identifies the Error dependency property.
        /// </summary>
        public static readonly DependencyProperty ErrorProperty =
            DependencyProperty.RegisterAttached("Error", typeof(bool),
                typeof(DatePickerHelper), new PropertyMetadata(false));

        /// <summary>
        /// Gets the Error property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <returns>value of the Error property</returns>
        public static bool GetError(DependencyObject obj)
        {
            // Error, Success and Safety are separate flags; nothing here stops more than one being
            // set at once.
            return (bool)obj.GetValue(ErrorProperty);
        }

        /// <summary>
        /// Sets the Error property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <param name="value">new value of the Error property</param>
        public static void SetError(DependencyObject obj, bool value)
        {
            obj.SetValue(ErrorProperty, value);
        }

        /// <summary>
        /// Identifies the ErrorMessage dependency property.
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty =
            DependencyProperty.RegisterAttached("ErrorMessage", typeof(string),
                typeof(DatePickerHelper), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Gets the ErrorMessage property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <returns>value of the ErrorMessage property</returns>
        public static string GetErrorMessage(DependencyObject obj)
        {
            // Defaults to an empty string, not null, so templates can bind to it without a null
            // check.
            return (string)obj.GetValue(ErrorMessageProperty);
        }

        /// <summary>
        /// Sets the ErrorMessage property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <param name="value">new value of the ErrorMessage property</param>
        public static void SetErrorMessage(DependencyObject obj, string value)
        {
            obj.SetValue(ErrorMessageProperty, value);
        }


        /// <summary>
        /// Identifies the Success dependency property.
        /// </summary>
        public static readonly DependencyProperty SuccessProperty =
            DependencyProperty.RegisterAttached("Success", typeof(bool),
                typeof(DatePickerHelper), new PropertyMetadata(false));

        /// <summary>
        /// Gets the Success property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <returns>value of the Success property</returns>
        public static bool GetSuccess(DependencyObject obj)
        {
            // Independent of Error; callers must clear the other state themselves.
            return (bool)obj.GetValue(SuccessProperty);
        }

        /// <summary>
        /// Sets the Success property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <param name="value">new value of the Success property</param>
        public static void SetSuccess(DependencyObject obj, bool value)
        {
            obj.SetValue(SuccessProperty, value);
        }


        /// <summary>
        /// Identifies the Safety dependency property.
        /// </summary>
        public static readonly DependencyProperty SafetyProperty =
            DependencyProperty.RegisterAttached("Safety", typeof(bool),
                typeof(DatePickerHelper), new PropertyMetadata(false));

        /// <summary>
        /// Gets the Safety property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <returns>value of the Safety property</returns>
        public static bool GetSafety(DependencyObject obj)
        {
            // A plain bool flag with default false, read by templates only.
            return (bool)obj.GetValue(SafetyProperty);
        }

        /// <summary>
        /// Sets the Safety property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <param name="value">new value of the Safety property</param>
        public static void SetSafety(DependencyObject obj, bool value)
        {
            obj.SetValue(SafetyProperty, value);
        }

        /// <summary>
        /// Identifies the IsReadOnly dependency property.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.RegisterAttached("IsReadOnly", typeof(bool),
                typeof(DatePickerHelper), new PropertyMetadata(false));

        /// <summary>
        /// Gets the ReadOnly property.
        /// </summary>
        /// <param name="obj">The dependency Object.</param>
        /// <returns>Returns value of IsReadOnly dependency property.</returns>
        public static bool GetIsReadOnly(DependencyObject obj)
        {
            // Separate from any read-only setting on the DatePicker itself; setting this one does
            // not change that one.
            return (bool)obj.GetValue(IsReadOnlyProperty);
        }

        /// <summary>
        /// Sets the IsReadOnly property.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <param name="value">new value of the IsReadOnly property</param>
        public static void SetIsReadOnly(DependencyObject obj, bool value)
        {
            obj.SetValue(IsReadOnlyProperty, value);
        }
    }
}
