/*
 * Defines a template-driven control whose only own state is the ErrorMessage string dependency
 * property, which defaults to null and is read and written through its wrapper.
 */
using System.Windows;
using System.Windows.Controls;

namespace siemens.zallabex.ui.wpf
{
    public class UXPopup:Control
    {
        public static readonly DependencyProperty ErrorMessageProperty
            = DependencyProperty.Register("ErrorMessage", typeof(string), typeof(UXPopup), new PropertyMetadata(null));

        
        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

    }
}
