using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// One step of a UXStepper: its label, information text, type and tool tip, and the state flags
    /// UXStepper sets (active, complete, and which divider lines show).
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UXStepperItem : ListBoxItem
    {
        /// <summary>
        /// Label and Information default to null rather than an empty string, so anything that
        /// formats them should allow for null.
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(UXStepperItem), new PropertyMetadata(null));

        public static readonly DependencyProperty InformationProperty =
            DependencyProperty.Register("Information", typeof(string), typeof(UXStepperItem), new PropertyMetadata(null));

        /// <summary>
        /// An item whose Type is never set keeps StepperType.Undefined.
        /// </summary>
        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register("Type", typeof(StepperType), typeof(UXStepperItem), new PropertyMetadata(StepperType.Undefined));

        public static readonly DependencyProperty ToolTipTitleProperty =
            DependencyProperty.Register("ToolTipTitle", typeof(string), typeof(UXStepperItem), new PropertyMetadata(null));

        /// <summary>
        /// This property is typed as object, so any value can be assigned, and the getter returns
        /// it without a cast.
        /// </summary>
        public static readonly DependencyProperty ToolTipSourceProperty =
            DependencyProperty.Register("ToolTipSource", typeof(object), typeof(UXStepperItem), new PropertyMetadata(null));

        /// <summary>
        /// IsActive and IsComplete are separate flags that both default to false. Nothing in this
        /// class stops both from being true at once.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(UXStepperItem), new PropertyMetadata(false));

        public static readonly DependencyProperty IsCompleteProperty =
            DependencyProperty.Register("IsComplete", typeof(bool), typeof(UXStepperItem), new PropertyMetadata(false));

        /// <summary>
        /// Both dividers default to Visible, so an item shows both lines until one is set to Hidden
        /// or Collapsed.
        /// </summary>
        public static readonly DependencyProperty LeftDividerVisibilityProperty =
            DependencyProperty.Register("LeftDividerVisibility", typeof(Visibility), typeof(UXStepperItem), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty RightDividerVisibilityProperty =
            DependencyProperty.Register("RightDividerVisibility", typeof(Visibility), typeof(UXStepperItem), new PropertyMetadata(Visibility.Visible));

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public string Information
        {
            get { return (string)GetValue(InformationProperty); }
            set { SetValue(InformationProperty, value); }
        }

        public StepperType Type
        {
            get { return (StepperType)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public string ToolTipTitle
        {
            get { return (string)GetValue(ToolTipTitleProperty); }
            set { SetValue(ToolTipTitleProperty, value); }
        }

        public object ToolTipSource
        {
            get { return GetValue(ToolTipSourceProperty); }
            set { SetValue(ToolTipSourceProperty, value); }
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public bool IsComplete
        {
            get { return (bool)GetValue(IsCompleteProperty); }
            set { SetValue(IsCompleteProperty, value); }
        }

        public Visibility LeftDividerVisibility
        {
            get { return (Visibility)GetValue(LeftDividerVisibilityProperty); }
            set { SetValue(LeftDividerVisibilityProperty, value); }
        }

        public Visibility RightDividerVisibility
        {
            get { return (Visibility)GetValue(RightDividerVisibilityProperty); }
            set { SetValue(RightDividerVisibilityProperty, value); }
        }
    }
}
