using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// Container of a UXMenuItem entry. UXMenuItem clears the TreeView selection after each click
    /// and keeps the highlight in IsItemSelected instead, so several entries can stay highlighted.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UXMenuSubItem : TreeViewItem
    {
        public static readonly DependencyProperty IsItemSelectedProperty = DependencyProperty.Register(
            "IsItemSelected", typeof(bool), typeof(UXMenuSubItem), new PropertyMetadata(false));

        public bool IsItemSelected
        {
            get { return (bool)GetValue(IsItemSelectedProperty); }
            set { SetValue(IsItemSelectedProperty, value); }
        }
    }
}
