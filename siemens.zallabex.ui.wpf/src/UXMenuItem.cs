/*
 * Changes a tree menu so that each click on an item toggles that item's highlight, unless
 * HighlightLastSelectedItem is true, in which case only the normal tree selection applies. On each
 * selection change, the clicked UXMenuSubItem has its tree selection cleared and its
 * IsItemSelected flag flipped, and it is moved between two dictionaries used as sets of
 * highlighted and unhighlighted items. For a collapsed item with a highlighted child, the flip is
 * then undone. Items are hosted in UXMenuSubItem containers.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace siemens.zallabex.ui.wpf
{
    /// <summary>
    /// UXMenuItem contains all menu items
    /// </summary>
    public class UXMenuItem : TreeView
    {
        /// <summary>
        /// HighlightLastSelectedItem Property
        /// </summary>
        public static readonly DependencyProperty HighlightLastSelectedItemProperty = DependencyProperty.Register(
            "HighlightLastSelectedItem", 
            typeof(bool), 
            typeof(UXMenuItem), new PropertyMetadata(false)
        );

        /// <summary>
        /// Used as a set of highlighted items; every stored value is null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private Dictionary<UXMenuSubItem, string> selectedItems { get; set; }

        /// <summary>
        /// An item is in at most one of the two dictionaries, because each move into one removes it
        /// from the other.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private Dictionary<UXMenuSubItem, string> deSelectedItems { get; set; }

        /// <summary>
        /// Scratch flag that is set while the children are scanned and reset to false once it has
        /// been used.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private bool isSubMenuItemSelected { get; set; }

        /// <summary>
        /// Gets or Sets HighlightLastSelectedItem
        /// </summary>
        [ExcludeFromCodeCoverage]
        public bool HighlightLastSelectedItem
        {
            get { return (bool)this.GetValue(HighlightLastSelectedItemProperty); }
            set { this.SetValue(HighlightLastSelectedItemProperty, value); }
        }

        [ExcludeFromCodeCoverage]
        public UXMenuItem()
        {
            selectedItems = new Dictionary<UXMenuSubItem, string>();
            deSelectedItems = new Dictionary<UXMenuSubItem, string>();
            this.isSubMenuItemSelected = false;
        }

        [ExcludeFromCodeCoverage]
        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);

            // With HighlightLastSelectedItem true, nothing further happens, so only the TreeView's
            // own current selection shows.
            if (!this.HighlightLastSelectedItem)
            {
                this.HighlightAllSelectedItems();
            }
        }

        [ExcludeFromCodeCoverage]
        private void HighlightAllSelectedItems()
        {
            var treeViewItem = this.SelectedItem as UXMenuSubItem;

            // Clearing IsSelected below raises another selection change with no selected item, and
            // that call ends here. The clearing also lets the same item be clicked again and raise
            // a new change.
            if (treeViewItem == null) return;
            // The flag is read before it is toggled, so that ChangeStateOfParentItem can put it
            // back.
            var existingState = treeViewItem.IsItemSelected;
            treeViewItem.IsSelected = false;
            treeViewItem.Focus();

            this.ChangeSelectedState(treeViewItem);
            this.ChangeStateOfParentItem(treeViewItem, existingState);
        }

        [ExcludeFromCodeCoverage]
        private void ChangeStateOfParentItem(UXMenuSubItem treeViewItem, bool existingstate)
        {
            // Only collapsed items are checked. If any direct child is highlighted, the item's
            // flag is restored to its value from before the click, which undoes the toggle.
            if (!treeViewItem.IsExpanded)
            {
                foreach (UXMenuSubItem item in treeViewItem.Items)
                {
                    if (item.IsItemSelected)
                    {
                        this.isSubMenuItemSelected = true;
                    }
                }

                if (this.isSubMenuItemSelected)
                {
                    treeViewItem.IsItemSelected = existingstate;
                    this.isSubMenuItemSelected = false;
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private void ChangeSelectedState(UXMenuSubItem treeViewItem)
        {
            // The first click highlights the item and records it. A second click on a highlighted
            // item goes to Deselect.
            if (!this.selectedItems.ContainsKey(treeViewItem))
            {
                treeViewItem.IsItemSelected = true;
                this.selectedItems.Add(treeViewItem, null);

                if (this.deSelectedItems.ContainsKey(treeViewItem))
                {
                    this.deSelectedItems.Remove(treeViewItem);
                }
            }
            else
            {
                this.Deselect(treeViewItem);
            }
        }

        [ExcludeFromCodeCoverage]
        private void Deselect(UXMenuSubItem treeViewItem)
        {
            treeViewItem.IsItemSelected = false;
            this.selectedItems.Remove(treeViewItem);
            this.deSelectedItems.Add(treeViewItem, null);
        }

        [ExcludeFromCodeCoverage]
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Each data item that is not already a UXMenuSubItem gets a new UXMenuSubItem as its
            // container.
            return new UXMenuSubItem();
        }

        [ExcludeFromCodeCoverage]
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is UXMenuSubItem;
        }
    }
}
