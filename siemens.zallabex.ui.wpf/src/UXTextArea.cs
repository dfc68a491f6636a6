/*
 * A TextBox with Rows, IsResizeable and IsCondensed properties. Each time the template is applied,
 * a fixed height is set when Rows exceeds 3 and resizing is off. A Loaded handler is also
 * attached. When IsResizeable is true, that handler adds a CResizeAdorner. The
 * isTextAreaTemplateApplied flag is set by the constructor and by OnTemplateChanged, and cleared
 * by the handler. As a result, an adorner is added at most once per template. IsCondensed is only
 * stored here.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace siemens.zallabex.ui.wpf
{
    public class UXTextArea : TextBox
    {
        private bool isTextAreaTemplateApplied;

        public static readonly DependencyProperty IsResizeableProperty = DependencyProperty.Register (
            nameof (IsResizeable),
            typeof (bool),
            typeof (UXTextArea),
            new PropertyMetadata (default (bool)));

        public static readonly DependencyProperty RowsProperty = DependencyProperty.Register (
            nameof (Rows),
            typeof (int),
            typeof (UXTextArea),
            new PropertyMetadata (3));

        public static readonly DependencyProperty IsCondensedProperty = DependencyProperty.Register (
            nameof (IsCondensed),
            typeof (bool),
            typeof (UXTextArea),
            new PropertyMetadata (false));

        public bool IsResizeable {
            get {
                return (bool) this.GetValue (IsResizeableProperty);
            }
            set {
                this.SetValue (IsResizeableProperty, value);
            }
        }

        public int Rows {
            get {
                return (int) this.GetValue (RowsProperty);
            }
            set {
                this.SetValue (RowsProperty, value);
            }
        }

        public bool IsCondensed {
            get {
                return (bool) this.GetValue (IsCondensedProperty);
            }
            set {
                this.SetValue (IsCondensedProperty, value);
            }
        }

        public UXTextArea ()
        {
            this.isTextAreaTemplateApplied = true;
        }

        [ExcludeFromCodeCoverage]
        public override void OnApplyTemplate ()
        {
            // Removing before adding keeps exactly one subscription even when the template is
            // applied repeatedly.
            this.Loaded -= this.UXTextArea_Loaded;
            base.OnApplyTemplate ();
            this.Loaded += this.UXTextArea_Loaded;
            // Rows is read only here, so changing it later has no effect until the template is
            // applied again.
            SetTextAreaMinHeight ();
        }

        [ExcludeFromCodeCoverage]
        protected override void OnTemplateChanged (ControlTemplate oldTemplate, ControlTemplate newTemplate)
        {
            base.OnTemplateChanged (oldTemplate, newTemplate);
            this.isTextAreaTemplateApplied = true;
        }

        [ExcludeFromCodeCoverage]
        private void UXTextArea_Loaded (object sender, RoutedEventArgs e)
        {
            var oldText = string.Empty;
            // Later Loaded events, such as re-entering the visual tree, add no further adorner
            // until the template changes.
            if (this.isTextAreaTemplateApplied && this.IsResizeable) {
                var adorner = new CResizeAdorner (this);
                // Text is saved before the adorner call and written back afterwards, leaving it as
                // it was before that call.
                oldText = this.Text;
                adorner.ResizeAdorner (double.MaxValue, double.MaxValue);
                this.Text = oldText;
                this.isTextAreaTemplateApplied = false;
            }
        }

        [ExcludeFromCodeCoverage]
        private void SetTextAreaMinHeight ()
        {
            // Rows=5 with IsResizeable false pins MinLines and MaxLines to 5. The default of 3, or
            // any resizeable area, leaves both untouched.
            if (Rows > 3 && !this.IsResizeable) {
                this.MinLines = Rows;
                this.MaxLines = Rows;
            }
        }
    }
}
