/*
 * Places a view in a grid built in code at a given cell and span, checking the arguments before
 * the grid is touched.
 */
namespace IxdaLix.Extensions.ControlExtensions
{
    public static class GridExtension
    {
        /// <summary>
        /// The defaults put the view in cell (0,0), spanning one row and one column.
        /// </summary>
        public static void AddChild(this Microsoft.Maui.Controls.Grid grid, Microsoft.Maui.Controls.View view, int column = 0, int row = 0, int columnspan = 1, int rowspan = 1)
        {
            // Row and column start at zero and spans at one. An invalid value throws before any
            // attached property is set or the view is added, so the grid stays unchanged.
            if (column < 0) throw new System.ArgumentOutOfRangeException(nameof(column));
            if (row < 0) throw new System.ArgumentOutOfRangeException(nameof(row));
            if (columnspan <= 0) throw new System.ArgumentOutOfRangeException(nameof(columnspan));
            if (rowspan <= 0) throw new System.ArgumentOutOfRangeException(nameof(rowspan));
            if (view == null) throw new System.ArgumentNullException(nameof(view));

            Microsoft.Maui.Controls.Grid.SetRow(view, row);
            Microsoft.Maui.Controls.Grid.SetRowSpan(view, rowspan);

            Microsoft.Maui.Controls.Grid.SetColumn(view, column);
            Microsoft.Maui.Controls.Grid.SetColumnSpan(view, columnspan);

            grid.Children.Add(view);
        }
    }
}
