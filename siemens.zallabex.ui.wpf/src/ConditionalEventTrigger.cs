using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// An event trigger whose actions run only while Condition is true. An element gets its
    /// triggers through the attached property Triggers, set to a ConditionalEventTriggerCollection.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [ContentProperty("Actions")]
    public class ConditionalEventTrigger : FrameworkContentElement
    {
        // TriggerAction.Invoke(FrameworkElement) is internal to WPF; it is what EventTrigger calls.
        private static readonly MethodInfo InvokeAction = typeof(TriggerAction).GetMethod("Invoke",
            BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(FrameworkElement) }, null);

        public static readonly DependencyProperty ConditionProperty =
            DependencyProperty.Register("Condition", typeof(bool), typeof(ConditionalEventTrigger), new PropertyMetadata(false));

        public static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("Triggers", typeof(ConditionalEventTriggerCollection), typeof(ConditionalEventTrigger),
            new PropertyMetadata(null, OnTriggersChanged));

        public RoutedEvent RoutedEvent { get; set; }

        public List<TriggerAction> Actions { get; } = new List<TriggerAction>();

        public bool Condition
        {
            get { return (bool)GetValue(ConditionProperty); }
            set { SetValue(ConditionProperty, value); }
        }

        public static ConditionalEventTriggerCollection GetTriggers(DependencyObject obj)
        {
            return (ConditionalEventTriggerCollection)obj.GetValue(TriggersProperty);
        }

        public static void SetTriggers(DependencyObject obj, ConditionalEventTriggerCollection value)
        {
            obj.SetValue(TriggersProperty, value);
        }

        private static void OnTriggersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element && e.NewValue is ConditionalEventTriggerCollection triggers)
            {
                foreach (ConditionalEventTrigger trigger in triggers)
                {
                    ConditionalEventTrigger current = trigger;
                    element.AddHandler(trigger.RoutedEvent, new RoutedEventHandler((sender, args) => current.OnRoutedEvent(element)));
                }
            }
        }

        private void OnRoutedEvent(FrameworkElement element)
        {
            // The trigger is not in the element tree, so it takes the element's data context for
            // a Condition bound to data.
            DataContext = element.DataContext;
            if (Condition)
            {
                foreach (TriggerAction action in Actions)
                    InvokeAction.Invoke(action, new object[] { element });
            }
        }
    }
}
