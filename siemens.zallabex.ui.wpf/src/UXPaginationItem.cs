/*
 * Item type for each page number or ellipsis in the pagination list.
 */
namespace siemens.zallabex.ui.wpf
{
    using siemens.zallabex.ui.fonts;
    using System.Windows.Controls;

    public class UXPaginationItem : ListBoxItem
    {
    }
}
