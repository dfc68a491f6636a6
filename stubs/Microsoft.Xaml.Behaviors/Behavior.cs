// Stand-in for Microsoft.Xaml.Behaviors.Behavior<T> of the Microsoft.Xaml.Behaviors library
// (Microsoft.Xaml.Behaviors.Wpf is not served by the package registry); only the members the WPF
// control library (006) uses: AssociatedObject and OnAttached.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// A piece of behaviour joined to one object of type T, which it reaches as AssociatedObject.
    /// </summary>
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        protected virtual void OnAttached()
        {
        }
    }
}
