// Stand-in for Microsoft.Xaml.Behaviors.Behavior<T> of the Microsoft.Xaml.Behaviors library
// (Microsoft.Xaml.Behaviors.Wpf is not served by the package registry); only the members the WPF
// control library (006) calls: AssociatedObject, OnAttached, and Attach to join a behavior to its object.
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
            AssociatedObject = (T)dependencyObject;
            OnAttached();
        }

        protected virtual void OnAttached()
        {
        }
    }
}
