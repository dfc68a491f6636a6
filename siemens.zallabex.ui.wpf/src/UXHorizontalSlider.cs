/*
 * Wraps an inner UXSlider from the control template and adds a label, a range, a step, a value,
 * two repeat buttons that step the inner slider, and a popup that shows the rounded value.
 * OnApplyTemplate looks up the named template parts, copies Max, Min, SliderStep and Value onto
 * the inner slider, and then attaches the click and value-change handlers. After that, the button,
 * hover and value handlers find the parts again by name on each event. CalculateSliderValue rounds
 * both the initial value and each popup value to as many decimals as SliderStep has.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace siemens.zallabex.ui.wpf
{
    public class UXHorizontalSlider : Control
    {
        public static readonly DependencyProperty SliderLabelProperty = DependencyProperty.Register("SliderLabel", typeof(string), typeof(UXHorizontalSlider), new PropertyMetadata(null));

        /// <summary>
        /// With these defaults the range is 0 to 100, the step is 1 and the value is 0. They reach
        /// the inner slider only when OnApplyTemplate copies them.
        /// </summary>
        public static readonly DependencyProperty MinProperty = DependencyProperty.Register("Min", typeof(double), typeof(UXHorizontalSlider), new PropertyMetadata((double)0));

        public static readonly DependencyProperty MaxProperty = DependencyProperty.Register("Max", typeof(double), typeof(UXHorizontalSlider), new UIPropertyMetadata((double)100));

        public static readonly DependencyProperty SliderStepProperty = DependencyProperty.Register("SliderStep", typeof(double), typeof(UXHorizontalSlider), new UIPropertyMetadata((double)1));

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(UXHorizontalSlider), new PropertyMetadata((double)0));

        private RepeatButton RepeatButtonLeftVertical;
        private RepeatButton RepeatButtonRightVertical;

        /// <summary>
        /// Null until OnApplyTemplate runs, and also null when the template has no part of that
        /// name and type.
        /// </summary>
        public UXSlider Innerslider { get; private set; }

        [ExcludeFromCodeCoverage]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (Template != null)
            {
                RepeatButtonLeftVertical = Template.FindName("RepeatButtonLeft", this) as RepeatButton;
                RepeatButtonRightVertical = Template.FindName("RepeatButtonRight", this) as RepeatButton;

                // Handlers are removed before being added again below, so a template application
                // that returns the same button instances does not attach each click handler twice.
                if (RepeatButtonLeftVertical != null)
                {
                    RepeatButtonLeftVertical.Click -= RepeatButtonLeftVertical_Click;
                }

                if (RepeatButtonRightVertical != null)
                {
                    RepeatButtonRightVertical.Click -= RepeatButtonRightVertical_Click;
                }

                Innerslider = Template.FindName("innerHorizontalSlider", this) as UXSlider;
                if (Innerslider != null)
                {
                    // The handler is detached while the range, tick and value are written, so this
                    // first push does not run Slider_ValueChanged. It is attached again
                    // afterwards.
                    Innerslider.ValueChanged -= Slider_ValueChanged;
                    Innerslider.Maximum = Max;
                    Innerslider.Minimum = Min;
                    Innerslider.TickFrequency = SliderStep;
                    // Value is written last, after the range and step, and is rounded first. For
                    // example, SliderStep 0.5 and Value 3.14 give 3.1.
                    Innerslider.Value = CalculateSliderValue(Value);
                    Innerslider.ValueChanged += Slider_ValueChanged;
                }

                if (RepeatButtonLeftVertical != null)
                {
                    RepeatButtonLeftVertical.Click += RepeatButtonLeftVertical_Click;
                }

                if (RepeatButtonRightVertical != null)
                {
                    RepeatButtonRightVertical.Click += RepeatButtonRightVertical_Click;
                }
            }
        }

        public string SliderLabel
        {
            get { return (string)GetValue(SliderLabelProperty); }
            set { SetValue(SliderLabelProperty, value); }
        }

        public double Max
        {
            get { return (double)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        public double Min
        {
            get { return (double)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }

        public double SliderStep
        {
            get { return (double)GetValue(SliderStepProperty); }
            set { SetValue(SliderStepProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        [ExcludeFromCodeCoverage]
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            // The inner slider is looked up again instead of being read from Innerslider. The
            // popup named InfoPopup belongs to the inner slider's own template, so the search runs
            // there.
            UXSlider slider = Template.FindName("innerHorizontalSlider", this) as UXSlider;

            if (slider != null)
            {
                Popup popup = slider.Template.FindName("InfoPopup", slider) as Popup;
                if (popup != null)
                {
                    popup.IsOpen = false;
                }
            }
        }

        [ExcludeFromCodeCoverage]
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // Opens the same InfoPopup that OnMouseLeave closes, so the value is shown only while
            // the pointer is over the control.
            UXSlider slider = Template.FindName("innerHorizontalSlider", this) as UXSlider;

            if (slider != null)
            {
                Popup popup = slider.Template.FindName("InfoPopup", slider) as Popup;
                if (popup != null)
                {
                    popup.IsOpen = true;
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The sender is the inner slider, because this handler is attached only to
            // Innerslider. Its template supplies the text block that the popup shows.
            TextBlock textBlock = (sender as UXSlider).Template.FindName("PopUpTextBlock", (sender as UXSlider)) as TextBlock;
            if (textBlock != null)
            {
                double newValue = CalculateSliderValue(e.NewValue);
                // The popup text is taken from the inner slider's new value in e.NewValue, rounded.
                textBlock.Text = newValue.ToString();
            }
        }

        [ExcludeFromCodeCoverage]
        private double CalculateSliderValue(double value)
        {
            // Finds the fewest decimal places at which SliderStep rounds to itself, then rounds
            // value to that many places. With SliderStep 0.25, rounding to 0 places gives 0 and to
            // 1 place gives 0.2, while 2 places gives 0.25, so counter is 2 and 37.456 becomes
            // 37.46.
            int counter = 0;

            // object.Equals compares the two boxed doubles by value. The limit of 15 is the
            // largest digit count that Math.Round accepts.
            while (!object.Equals(Math.Round(SliderStep, counter), (SliderStep)) && (counter >= 0 && counter < 15))
            {
                counter++;
            }

            // If no match is found within 15 decimals, as with a step that has no exact short
            // binary form, the value is returned unrounded.
            if (counter >= 15)
            {
                return value;
            }

            return Math.Round(value, counter);
        }

        [ExcludeFromCodeCoverage]
        private void RepeatButtonRightVertical_Click(object sender, RoutedEventArgs e)
        {
            if (Template != null)
            {
                UXSlider slider = Template.FindName("innerHorizontalSlider", this) as UXSlider;

                // The check is against this control's Max and not the slider's Maximum. A value
                // already at Max is not stepped further, and each step adds the TickFrequency that
                // OnApplyTemplate took from SliderStep.
                if (slider != null && slider.Value < Max)
                {
                    slider.Value += slider.TickFrequency;
                    Popup popup = slider.Template.FindName("InfoPopup", slider) as Popup;
                    if (popup != null)
                    {
                        // Closing and reopening the popup makes it open afresh after each step, so
                        // the value shows even when the click came with no mouse-enter.
                        popup.IsOpen = false;
                        popup.IsOpen = true;
                    }
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private void RepeatButtonLeftVertical_Click(object sender, RoutedEventArgs e)
        {
            if (Template != null)
            {
                UXSlider slider = Template.FindName("innerHorizontalSlider", this) as UXSlider;

                // Mirrors the right button: the value steps down by TickFrequency while it is
                // above Min.
                if (slider != null && slider.Value > Min)
                {
                    slider.Value -= slider.TickFrequency;
                    Popup popup = slider.Template.FindName("InfoPopup", slider) as Popup;
                    if (popup != null)
                    {
                        popup.IsOpen = false;
                        popup.IsOpen = true;
                    }
                }
            }
        }
    }
}
