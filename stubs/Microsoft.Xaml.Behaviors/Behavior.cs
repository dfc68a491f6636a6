// Stand-in for Microsoft.Xaml.Behaviors.Behavior<T> of the Microsoft.Xaml.Behaviors library
// (Microsoft.Xaml.Behaviors.Wpf is not served by the package registry); only the members the WPF
// control library (006) calls: AssociatedObject, OnAttached, and Attach to join a behavior to its object.
using System;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// A piece of behaviour joined to one object of type T; Attach sets AssociatedObject and then
    /// calls OnAttached.
    /// </summary>
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (AssociatedObject != null)
                throw new InvalidOperationException("The behavior is already attached to an object.");
            AssociatedObject = dependencyObject as T ?? throw new InvalidOperationException("The behavior cannot be attached to an object of type " + dependencyObject?.GetType() + ".");
            OnAttached();
        }

        protected virtual void OnAttached()
        {
        }
    }
}
