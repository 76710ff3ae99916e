/*
 * Extension methods that return the WPF containers for a DataGrid: a row by index, a cell by row
 * and column, and the row of the current selection. GetCell with two indexes first gets the row
 * through GetRow, then finds the row's DataGridCellsPresenter with the depth-first GetVisualChild
 * search and asks it for the cell. When a container has not been generated yet, because the row is
 * virtualized or its template is not built, the helpers scroll it into view and ask again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Cal2.Wpf.Modules.UUT.Views
{
    public static class DataGridHelper
    {
        /// <summary>
        /// Searches depth-first and returns the first match in child order. Each child's whole
        /// subtree is searched before its next sibling, and default (null) comes back when nothing
        /// matches.
        /// </summary>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                var v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        public static DataGridCell GetCell(this DataGrid grid, DataGridRow row, int column)
        {
            if (row != null)
            {
                DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(row);
                // A missing presenter means the row's cells are not generated yet; scrolling the
                // target column into view builds them before the second search.
                if (presenter == null)
                {
                    grid.ScrollIntoView(row, grid.Columns[column]);
                    presenter = GetVisualChild<DataGridCellsPresenter>(row);
                }
                // The column index selects a position among the presenter's generated cells, not a
                // column's DisplayIndex.
                return (DataGridCell) presenter.ItemContainerGenerator.ContainerFromIndex(column);
            }
            return null;
        }
        public static DataGridCell GetCell(this DataGrid grid, int row, int column)
        {
            DataGridRow rowContainer = grid.GetRow(row);
            return grid.GetCell(rowContainer, column);
        }

        public static DataGridRow GetRow(this DataGrid grid, int index)
        {
            var row = (DataGridRow) grid.ItemContainerGenerator
                                            .ContainerFromIndex(index);
            // ContainerFromIndex returns null for an item whose row has not been generated.
            if (row == null)
            {
                // may be virtualized, bring into view and try again
                grid.UpdateLayout();
                grid.ScrollIntoView(grid.Items[index]);
                row = (DataGridRow) grid.ItemContainerGenerator
                                                .ContainerFromIndex(index);
            }
            return row;
        }

        public static DataGridRow GetSelectedRow(this DataGrid grid)
        {
            // Returns null when the selected item has no generated row container, such as when it
            // is scrolled out under virtualization.
            return (DataGridRow) grid.ItemContainerGenerator.ContainerFromItem(grid.SelectedItem);
        }
    }
}
