/*
 * Produces a left margin for a DataGrid header presenter and ignores the bound value. It finds the
 * grid by walking up from the ContentPresenter passed as the converter parameter. The margin
 * depends on whether the grid has a RowDetailsTemplate and whether DataGridHelper reports
 * select-all as shown.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Diagnostics.CodeAnalysis;

namespace siemens.zallabex.ui.wpf
{
    [ExcludeFromCodeCoverage]
    public class DatagridHeaderMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ContentPresenter presenter = parameter as ContentPresenter;
            // The presenter's templated parent is cast to UXScrollViewer, and that viewer's
            // templated parent is taken as the grid, or null if it is not a DataGrid.
            DataGrid grid = (((UXScrollViewer)presenter.TemplatedParent).TemplatedParent as DataGrid);
          
            // A row details template adds 32 to each case: select-all shown gives 32 instead of 0,
            // and select-all hidden gives 88 instead of 56.
            if (grid != null && grid.RowDetailsTemplate != null )
            {
                if (DataGridHelper.GetIsShowSelectAll(grid))
                {
                    return new Thickness(32, 0, 0, 0);
                }
                else
                {
                    return new Thickness(88, 0, 0, 0);
                }
            }
            else if (grid != null)
            {
                if (DataGridHelper.GetIsShowSelectAll(grid))
                {
                    return new Thickness(0, 0, 0, 0);
                }
                else
                {
                    return new Thickness(56, 0, 0, 0);
                }
            }
            else
                return new Thickness(0, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
