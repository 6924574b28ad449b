// Stand-in for the SourceGrid2 grid library: the rows of a Grid, only what ConfigEdit calls.
namespace SourceGrid2
{
    using System.Collections.Generic;
    using SourceGrid2.Cells;
    using SourceGrid2.Cells.Real;

    /// <summary>
    /// A row of a Grid. Its Index is its place in the grid now, so it follows the row when rows
    /// before it are inserted or removed; a removed row has -1.
    /// </summary>
    public class RowInfo
    {
        private readonly Grid grid;
        internal Cell[] Cells;

        internal RowInfo(Grid grid)
        {
            this.grid = grid;
            Cells = new Cell[grid.ColumnsCount];
        }

        public int Index
        {
            get { return grid.RowList.IndexOf(this); }
        }

        /// <summary>
        /// Makes this row the selected one and gives the grid and the row's first editable cell the focus.
        /// </summary>
        public void Focus()
        {
            grid.FocusRow(this);
        }

        public class RowInfoCollection
        {
            private readonly Grid grid;

            internal RowInfoCollection(Grid grid)
            {
                this.grid = grid;
            }

            public RowInfo this[int index]
            {
                get { return grid.RowList[index]; }
            }

            /// <summary>
            /// Puts a new row holding the given cells at index; the rows from there on move down.
            /// </summary>
            public void Insert(int index, ICellVirtual[] cells)
            {
                grid.RowList.Insert(index, new RowInfo(grid));
                for (int column = 0; column < cells.Length; column++)
                    grid[index, column] = (Cell)cells[column];
                grid.RowsChanged();
            }

            public void Remove(int index)
            {
                RemoveRange(index, 1);
            }

            /// <summary>
            /// Deletes count rows from index on; the rows after them move up and removed rows leave the selection.
            /// </summary>
            public void RemoveRange(int index, int count)
            {
                grid.EndEdit(true);
                List<RowInfo> removed = grid.RowList.GetRange(index, count);
                grid.RowList.RemoveRange(index, count);
                grid.Selection.Rows.RemoveAll(removed.Contains);
                grid.RowsChanged();
            }
        }
    }
}
