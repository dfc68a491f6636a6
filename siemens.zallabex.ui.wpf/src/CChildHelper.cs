/*
 * Extension methods that add or remove a UIElement in the parent's Children collection when the
 * parent is a Panel; any other parent is ignored.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

namespace siemens.zallabex.ui.wpf
{
    public static class CChildHelper
    {
        public static void DisconnectChild(this DependencyObject parent, UIElement child)
        {
            // The as-cast gives null for a parent that is not a Panel, so the call does nothing
            // instead of throwing.
            System.Windows.Controls.Panel parentCpanel = parent as Panel;
            if (parentCpanel != null)
            {
                parentCpanel.Children.Remove(child);
            }
        }

        public static void AddChild(this DependencyObject parent, UIElement child)
        { 
            System.Windows.Controls.Panel parentCpanel = parent as Panel;
            if (parentCpanel != null)
            {
                parentCpanel.Children.Add(child);
            }
        }
    }
}
