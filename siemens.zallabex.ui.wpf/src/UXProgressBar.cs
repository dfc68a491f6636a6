using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace siemens.zallabex.ui.wpf
{
  /// <summary>
  /// A ProgressBar that adds header, info, icon and custom content slots, circular and size
  /// options, and state flags derived from Value. It relies on named template parts, RectGeometry
  /// and keyFrameAnimation, being present when loaded.
  /// </summary>
  public class UXProgressBar : ProgressBar
    {
        public static readonly DependencyProperty IconSlotProperty = DependencyProperty.Register("IconSlot", typeof(object), typeof(UXProgressBar), new PropertyMetadata(null));
        public static readonly DependencyProperty IsHeaderPresentProperty = DependencyProperty.Register("IsHeaderPresent", typeof(bool), typeof(UXProgressBar), new PropertyMetadata(false));
        /// <summary>
        /// Spinner size defaults to m, and IsShowProgressValue defaults to true. IsHeaderPresent is
        /// overwritten on each render, so its default of false lasts only until the first render.
        /// </summary>
        public static readonly DependencyProperty SpinnerSizeProperty = DependencyProperty.Register("SpinnerSize", typeof(SpinnerSize), typeof(UXProgressBar), new PropertyMetadata(SpinnerSize.m));
        public static readonly DependencyProperty IsShowProgressValueProperty = DependencyProperty.Register("IsShowProgressValue", typeof(bool), typeof(UXProgressBar), new PropertyMetadata(true));

        /// <summary>
        /// Gets or sets the Header
        /// </summary>
        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// The header property
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
                    DependencyProperty.Register("Header", typeof(string), typeof(UXProgressBar),
                        new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the Info
        /// </summary>
        public string Info
        {
            get { return (string)GetValue(InfoProperty); }
            set { SetValue(InfoProperty, value); }
        }

        /// <summary>
        /// The info property
        /// </summary>
        public static readonly DependencyProperty InfoProperty =
                    DependencyProperty.Register("Info", typeof(string), typeof(UXProgressBar),
                        new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the IsHeaderPresent
        /// </summary>
        public bool IsHeaderPresent
        {
            get { return (bool)GetValue(IsHeaderPresentProperty); }
            set { SetValue(IsHeaderPresentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the SpinnerSize
        /// </summary>
        public SpinnerSize SpinnerSize
        {
            get { return (SpinnerSize)GetValue(SpinnerSizeProperty); }
            set { SetValue(SpinnerSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the IsShowProgressValue
        /// </summary>
        public bool IsShowProgressValue
        {
            get { return (bool)GetValue(IsShowProgressValueProperty); }
            set { SetValue(IsShowProgressValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the content will be loaded in icon slot
        /// </summary>
        public object IconSlot
        {
            get { return GetValue(IconSlotProperty); }
            set { SetValue(IconSlotProperty, value); }
        }

        /// <summary>
        /// Gets or sets the content of the icon slot
        /// </summary>
        public object Function
        {
            // Reads and writes IconSlotProperty, so Function and IconSlot share one value. Setting
            // either one changes both.
            get { return GetValue(IconSlotProperty); }
            set { SetValue(IconSlotProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Overlay
        /// </summary>
        public bool Overlay
        {
            get { return (bool)GetValue(OverlayProperty); }
            set { SetValue(OverlayProperty, value); }
        }

        /// <summary>
        /// Gets or sets the size of progress bar
        /// </summary>
        public ProgressBarSize ProgressSize
        {
            get { return (ProgressBarSize)GetValue(ProgressSizeProperty); }
            set { SetValue(ProgressSizeProperty, value); }
        }

        /// <summary>
        /// The overlay property
        /// </summary>
        public static readonly DependencyProperty OverlayProperty =
                    DependencyProperty.Register("Overlay", typeof(bool), typeof(UXProgressBar),
                        new PropertyMetadata(false));

        /// <summary>
        /// The progress size property
        /// </summary>
        public static readonly DependencyProperty ProgressSizeProperty =
                    DependencyProperty.Register("ProgressSize", typeof(ProgressBarSize), typeof(UXProgressBar),
                        new PropertyMetadata(ProgressBarSize.M));

        /// <summary>
        /// The angle readonly dependency property key
        /// </summary>
        internal static readonly DependencyPropertyKey AnglePropertyKey =
                    DependencyProperty.RegisterReadOnly("Angle", typeof(double), typeof(UXProgressBar),
                        new PropertyMetadata(0.0));

        /// <summary>
        /// Gets the Angle
        /// </summary>
        public double Angle
        {
            // Read-only to callers. Only code holding AnglePropertyKey can set it, and within this
            // class that happens only in OnValueChanged.
            get { return (double)GetValue(AngleProperty); }
        }

        /// <summary>
        /// The angle dependency property
        /// </summary>
        public static readonly DependencyProperty AngleProperty = AnglePropertyKey.DependencyProperty;

        /// <summary>
        /// The is circular property
        /// </summary>
        public static readonly DependencyProperty IsCircularProperty =
              DependencyProperty.Register("IsCircular", typeof(bool), typeof(UXProgressBar), new PropertyMetadata(false));

        /// <summary>
        /// The circular size property
        /// </summary>
        public static readonly DependencyProperty CircularSizeProperty =
             DependencyProperty.Register("CircularSize", typeof(double), typeof(UXProgressBar), new PropertyMetadata());

        /// <summary>
        /// Gets or sets the CircularSize
        /// </summary>
        public double CircularSize
        {
            get { return (double)GetValue(CircularSizeProperty); }
            set { SetValue(CircularSizeProperty, value); }
        }

        /// <summary>
        /// The is complete property
        /// </summary>
        public static readonly DependencyProperty IsCompleteProperty =
                    DependencyProperty.Register("IsComplete", typeof(bool), typeof(UXProgressBar), new PropertyMetadata(false));
        /// <summary>
        /// The is percentage needed property
        /// </summary>
        public static readonly DependencyProperty IsPercentageNeededProperty =
                    DependencyProperty.Register("IsPercentageNeeded", typeof(bool), typeof(UXProgressBar), new PropertyMetadata(false));
        /// <summary>
        /// The is paused property
        /// </summary>
        public static readonly DependencyProperty IsPausedProperty =
                    DependencyProperty.Register("IsPaused", typeof(bool), typeof(UXProgressBar), new PropertyMetadata(false));

        /// <summary>
        /// Gets or sets the IsComplete
        /// </summary>
        public bool IsComplete
        {
            get { return (bool)GetValue(IsCompleteProperty); }
            set { SetValue(IsCompleteProperty, value); }
        }
        /// <summary>
        /// Gets or sets the IsPercentageNeeded
        /// </summary>
        public bool IsPercentageNeeded
        {
            get { return (bool)GetValue(IsPercentageNeededProperty); }
            set { SetValue(IsPercentageNeededProperty, value); }
        }

        /// <summary>
        /// Gets or sets the IsPaused
        /// </summary>
        public bool IsPaused
        {
            get
            {
                return (bool)GetValue(IsPausedProperty);
            }
            set
            {
                SetValue(IsPausedProperty, value);
            }
        }

        /// <summary>
        /// Handles the <see cref="E:ValueChanged" />
        /// </summary>
        /// <param name="oldValue">The old value</param>
        /// <param name="newValue">The new value</param>
        [ExcludeFromCodeCoverage]
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            // Converts Value into a sweep angle just under a full turn. For example, Value 50 with
            // Maximum 100 gives 179.99995, and Value 100 gives 359.9999. This is double division,
            // so a Maximum of 0 yields Infinity or NaN instead of throwing.
            SetValue(AnglePropertyKey, (newValue / Maximum) * 359.9999);
            // Uses exact equality, so 99.9999 against a Maximum of 100 leaves IsComplete false.
            // IsComplete is recomputed only when Value changes.
            if (Equals(newValue,Maximum))
            {
                // Set directly so IsComplete tracks Value even when nothing binds to it.
                SetValue(IsCompleteProperty, true);
            }
            else
            {
                SetValue(IsCompleteProperty, false);
            }
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Removing the handler before adding it keeps exactly one subscription, however many
            // times the template is applied.
            Loaded -= UXProgressBar_Loaded;
            Loaded += UXProgressBar_Loaded;
        }

        [ExcludeFromCodeCoverage]
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Refreshed on every render pass. Only null counts as absent, so an empty Header still
            // sets IsHeaderPresent to true. This local value replaces anything assigned through
            // the IsHeaderPresent setter.
            if (Header == null)
            {
                SetValue(IsHeaderPresentProperty, false);
            }
            else
            {
                SetValue(IsHeaderPresentProperty, true);
            }
        }

        /// <summary>
        /// Handles the Loaded event and adjusts the template parts to the actual width.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void UXProgressBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Both template parts are looked up by name and may be absent from a given template,
            // so each is null-checked before use.
            var rg = Template.FindName("RectGeometry", this) as RectangleGeometry;
            try
            {
                // Looked up on every Loaded event, so the key frame value follows the width at the
                // time the control loads, not later resizes.
                var ef = Template.FindName("keyFrameAnimation", this) as System.Windows.Media.Animation.EasingDoubleKeyFrame;
                if (ef != null)
                    ef.Value = 120 / ActualWidth;
            }
            catch (ArithmeticException)
            {
                return;
            }
            if (rg != null)
            {
                var s = rg.Rect;
                // Rect is a value type, so it is copied, changed and assigned back. Setting
                // rg.Rect.Width in place would not compile. An ActualWidth below 2 gives a
                // width of 0, since Rect rejects a negative width.
                s.Width = Math.Max(0, ActualWidth - 2);
                rg.Rect = s;
            }
        }

        /// <summary>
        /// Gets or sets the progress control ProgressContent
        /// </summary>
        public object ProgressContent
        {
            get { return GetValue(ProgressContentProperty); }
            set { SetValue(ProgressContentProperty, value); }
        }

        /// <summary>
        /// The progress content property
        /// </summary>
        public static readonly DependencyProperty ProgressContentProperty =
            DependencyProperty.Register("ProgressContent", typeof(Object), typeof(UXProgressBar), new PropertyMetadata(null));
        /// <summary>
        /// Gets or sets the progress control ProgressBarIcon
        /// </summary>
        public object ProgressBarIcon
        {
            get { return GetValue(ProgressBarIconProperty); }
            set { SetValue(ProgressBarIconProperty, value); }
        }

        /// <summary>
        /// The progress bar icon property
        /// </summary>
        public static readonly DependencyProperty ProgressBarIconProperty =
            DependencyProperty.Register("ProgressBarIcon", typeof(Object), typeof(UXProgressBar), new PropertyMetadata());



        /// <summary>
        /// No default is given, so ProgressType starts as null.
        /// </summary>
        public static readonly DependencyProperty ProgressTypeProperty =
        DependencyProperty.Register("ProgressType", typeof(String), typeof(UXProgressBar),
        new PropertyMetadata());


        public string ProgressType
        {
            get { return (string)GetValue(ProgressTypeProperty); }
            set { SetValue(ProgressTypeProperty, value); }
        }


        public ICommand ProgressCommand
        {
            get { return (ICommand)GetValue(ProgressCommandProperty); }
            set { SetValue(ProgressCommandProperty, value); }
        }

        /// <summary>
        /// Defaults to null. Nothing in this class invokes the command itself.
        /// </summary>
        public static readonly DependencyProperty ProgressCommandProperty =
        DependencyProperty.Register("ProgressCommand", typeof(ICommand), typeof(UXProgressBar), new PropertyMetadata());
    }
}
