namespace siemens.zallabex.ui.wpf
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections;

    /// <summary>
    /// Follow steps 1a or 1b and then 2 to use this custom control in a XAML file.
    ///
    /// Step 1a) Using this custom control in a XAML file that exists in the current project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:siemens.zallabex.ui.wpf"
    ///
    ///
    /// Step 1b) Using this custom control in a XAML file that exists in a different project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:siemens.zallabex.ui.wpf;assembly=siemens.zallabex.ui.wpf"
    ///
    /// You will also need to add a project reference from the project where the XAML file lives
    /// to this project and Rebuild to avoid compilation errors:
    ///
    ///     Right click on the target project in the Solution Explorer and
    ///     "Add Reference"->"Projects"->[Browse to and select this project]
    ///
    ///
    /// Step 2)
    /// Go ahead and use your control in the XAML file.
    ///
    ///     <MyNamespace:UXPane/>
    ///
    /// </summary>
    public class UXPane : HeaderedContentControl
    {
        // Register Dependency Objects
        public static readonly DependencyProperty ExpandedProperty = DependencyProperty.Register("Expanded", typeof(bool), typeof(UXPane), new PropertyMetadata(true));
        /// <summary>
        /// Expanded and IsExpandable default to true and IsCondensed to false. The arrow sits at
        /// Center unless set.
        /// </summary>
        public static readonly DependencyProperty IsExpandableProperty = DependencyProperty.Register("IsExpandable", typeof(bool), typeof(UXPane), new PropertyMetadata(true));
        public static readonly DependencyProperty PanePositionProperty = DependencyProperty.Register("PanePosition", typeof(string), typeof(UXPane), new PropertyMetadata(""));
        public static readonly DependencyProperty IsCondensedProperty = DependencyProperty.Register("IsCondensed", typeof(bool), typeof(UXPane), new PropertyMetadata(false));
        public static readonly DependencyProperty ArrowPositionProperty = DependencyProperty.Register("ArrowPosition", typeof(PaneArrowPosition), typeof(UXPane), new PropertyMetadata(PaneArrowPosition.Center));



        /// <summary>
        /// The change callback keeps HasFooter and the logical tree in step with the footer.
        /// </summary>
        public static readonly DependencyProperty FooterProperty = DependencyProperty.Register("Footer", typeof(object), typeof(UXPane), new FrameworkPropertyMetadata((object)null, new PropertyChangedCallback(OnFooterChanged)));
        public static readonly DependencyProperty FooterTemplateSelectorProperty = DependencyProperty.Register("FooterTemplateSelector", typeof(DataTemplateSelector), typeof(UXPane), new PropertyMetadata());
        public static readonly DependencyProperty FooterTemplateProperty = DependencyProperty.Register("FooterTemplate", typeof(DataTemplate), typeof(UXPane), new FrameworkPropertyMetadata((object)null));
        /// <summary>
        /// Only this key can write HasFooter, because the public property is read-only. Within this
        /// class, only OnFooterChanged sets it.
        /// </summary>
        internal static readonly DependencyPropertyKey HasFooterPropertyKey = DependencyProperty.RegisterReadOnly("HasFooter", typeof(bool), typeof(UXPane), new FrameworkPropertyMetadata((object)false));
        public static readonly DependencyProperty HasFooterProperty = UXPane.HasFooterPropertyKey.DependencyProperty;


        public static readonly DependencyProperty CondensedContentProperty = DependencyProperty.Register("CondensedContent", typeof(object), typeof(UXPane), new PropertyMetadata());
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(UXPane), new PropertyMetadata());


        static UXPane()
        {
            // Lets the theme style keyed by UXPane supply the template.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(UXPane), new FrameworkPropertyMetadata(typeof(UXPane)));
        }


        #region Properties

        // .NET Properties for the Dependency Properties

        public bool Expanded
        {
            get { return (bool)GetValue(ExpandedProperty); }
            set { SetValue(ExpandedProperty, value); }
        }

        public bool IsExpandable
        {
            get { return (bool)GetValue(IsExpandableProperty); }
            set { SetValue(IsExpandableProperty, value); }
        }

        public string PanePosition
        {
            get { return (string)GetValue(PanePositionProperty); }
            set { SetValue(PanePositionProperty, value); }
        }

        public bool IsCondensed
        {
            get { return (bool)GetValue(IsCondensedProperty); }
            set { SetValue(IsCondensedProperty, value); }
        }

        public PaneArrowPosition ArrowPosition
        {
            get { return (PaneArrowPosition)GetValue(ArrowPositionProperty); }
            set { SetValue(ArrowPositionProperty, value); }
        }

        public Object CondensedContent
        {
            get { return this.GetValue(CondensedContentProperty); }
            set { this.SetValue(CondensedContentProperty, value); }
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public Object Footer
        {
            get
            {
                return this.GetValue(FooterProperty);
            }
            set
            {
                this.SetValue(FooterProperty, value);
            }
        }
        public bool HasFooter
        {
            get
            {
                return (bool)this.GetValue(HasFooterProperty);
            }
        }

        public DataTemplate FooterTemplate
        {
            get
            {
                return (DataTemplate)this.GetValue(FooterTemplateProperty);
            }
            set
            {
                this.SetValue(FooterTemplateProperty, value);
            }
        }
        public DataTemplateSelector FooterTemplateSelector
        {
            get
            {
                return (DataTemplateSelector)this.GetValue(FooterTemplateSelectorProperty);
            }
            set
            {
                this.SetValue(FooterTemplateSelectorProperty, value);
            }
        }
        #endregion Properties

        #region Methods
        [ExcludeFromCodeCoverage]
        private static void OnFooterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UXPane xPane = (UXPane)d;
            // Any non-null value counts as a footer, an empty string included.
            xPane.SetValue(UXPane.HasFooterPropertyKey, (e.NewValue != null));
            // Moves the footer into the logical tree so it inherits DataContext and resolves
            // resources as header and content do.
            xPane.OnValueChanged(e.OldValue, e.NewValue);
        }
        [ExcludeFromCodeCoverage]
        protected virtual void OnValueChanged(object oldValue, object newValue)
        {
            // The old footer is removed before the new one is added, so the two are never logical
            // children together.
            this.RemoveLogicalChild(oldValue);
            this.AddLogicalChild(newValue);
        }
        [ExcludeFromCodeCoverage]
        protected override System.Collections.IEnumerator LogicalChildren
        {
            get
            {
                // Tree walks reach the footer through this list. With no footer, the base
                // enumeration is returned unchanged.
                ArrayList list = new ArrayList();
                if (this.Footer != null) list.Add(this.Footer);
                if (list.Count == 0) return base.LogicalChildren;
                IEnumerator baseChildren = base.LogicalChildren;
                if (baseChildren != null) while (baseChildren.MoveNext()) list.Add(baseChildren.Current);
                return list.GetEnumerator();
            }
        }
        #endregion Methods
    }
}
