using System;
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
            return UXComboBox.FindParent(child) ?? (child as FrameworkElement)?.Parent;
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
            return FindDescendant<T>(parent, child => (child as FrameworkElement)?.Name == childName);
        }

        /// <summary>
        /// The first descendant of type T, searched depth first, or null.
        /// </summary>
        public static T FindChildOfType<T>(DependencyObject parent) where T : DependencyObject
        {
            return FindDescendant<T>(parent, child => true);
        }

        private static T FindDescendant<T>(DependencyObject parent, Func<T, bool> match) where T : DependencyObject
        {
            if (parent == null) return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child is T candidate && match(candidate) ? candidate : FindDescendant(child, match);
                if (found != null) return found;
            }
            return null;
        }
    }
}
