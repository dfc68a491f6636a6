using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Walks the element tree up to a parent or down to a child of a given type.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class VisualTreeFacade
    {
        /// <summary>
        /// The parent of child: the logical parent for content elements (which have no visual
        /// parent), otherwise the visual parent, falling back to the logical parent.
        /// </summary>
        public static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null) return null;
            if (child is ContentElement contentElement)
                return ContentOperations.GetParent(contentElement) ?? (contentElement as FrameworkContentElement)?.Parent;
            DependencyObject parent = (child is Visual || child is System.Windows.Media.Media3D.Visual3D) ? VisualTreeHelper.GetParent(child) : null;
            return parent ?? (child as FrameworkElement)?.Parent;
        }

        /// <summary>
        /// The nearest ancestor of type T, not child itself, or null.
        /// </summary>
        public static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParentObject(child);
            while (parent != null && !(parent is T))
                parent = GetParentObject(parent);
            return parent as T;
        }

        /// <summary>
        /// The first descendant of type T whose Name is childName, searched depth first.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null) return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found && (child as FrameworkElement)?.Name == childName)
                    return found;
                T descendant = FindChild<T>(child, childName);
                if (descendant != null) return descendant;
            }
            return null;
        }

        /// <summary>
        /// The first descendant of type T, searched depth first, or null.
        /// </summary>
        public static T FindChildOfType<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T ?? FindChildOfType<T>(child);
                if (found != null) return found;
            }
            return null;
        }
    }
}
