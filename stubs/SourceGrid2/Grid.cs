// Stand-in for the SourceGrid2 grid library: a small working grid control, written from ConfigEdit's calls.
namespace SourceGrid2
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Windows.Forms;
    using SourceGrid2.Cells.Real;
    using SourceLibrary.ComponentModel.Validator;

    public enum ContextMenuStyle
    {
        None
    }

    public enum GridSpecialKeys
    {
        Default
    }

    public enum GridSelectionMode
    {
        Row
    }

    /// <summary>
    /// Stretch: the column shares the width left over when the grid stretches its columns. None: it keeps its Width.
    /// </summary>
    public enum AutoSizeMode
    {
        Stretch,
        None
    }

    public class ColumnInfo
    {
        public AutoSizeMode AutoSizeMode { get; set; }
        public int Width { get; set; } = 80;
    }

    public class Selection
    {
        internal readonly List<RowInfo> Rows = new List<RowInfo>();

        public GridSelectionMode SelectionMode { get; set; }

        /// <summary>
        /// A snapshot of the selected rows, in the order they were selected.
        /// </summary>
        public RowInfo[] SelectedRows
        {
            get { return Rows.ToArray(); }
        }
    }

    /// <summary>
    /// A grid of cells in rows and columns. The first FixedRows rows and FixedColumns columns are
    /// headers; the other cells are edited in place, as their data model allows.
    /// </summary>
    public class Grid : Panel
    {
        private const int RowHeight = 20;
        internal readonly List<RowInfo> RowList = new List<RowInfo>();
        private readonly List<ColumnInfo> columns = new List<ColumnInfo>();
        private readonly TextBox editor = new TextBox();
        private Cell editCell;
        private RowInfo focusRow;
        private int focusColumn;

        public Grid()
        {
            Rows = new RowInfo.RowInfoCollection(this);
            Selection = new Selection();
            SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            AutoScroll = true;
            editor.Visible = false;
            editor.KeyDown += Editor_KeyDown;
            editor.Leave += delegate { EndEdit(true); };
            Controls.Add(editor);
        }

        public int AutoSizeMinHeight { get; set; }
        public int AutoSizeMinWidth { get; set; }
        public bool AutoStretchColumnsToFitWidth { get; set; }
        public bool AutoStretchRowsToFitHeight { get; set; }
        public ContextMenuStyle ContextMenuStyle { get; set; }
        public bool CustomSort { get; set; }
        public bool GridToolTipActive { get; set; }
        public GridSpecialKeys SpecialKeys { get; set; }
        public int FixedRows { get; set; }
        public int FixedColumns { get; set; }
        public Selection Selection { get; private set; }
        public RowInfo.RowInfoCollection Rows { get; private set; }

        public ReadOnlyCollection<ColumnInfo> Columns
        {
            get { return columns.AsReadOnly(); }
        }

        /// <summary>
        /// A larger count adds empty rows at the end, a smaller one drops rows from the end.
        /// </summary>
        public int RowsCount
        {
            get { return RowList.Count; }
            set
            {
                if (value < RowList.Count)
                    Rows.RemoveRange(value, RowList.Count - value);
                while (RowList.Count < value)
                    RowList.Add(new RowInfo(this));
                RowsChanged();
            }
        }

        /// <summary>
        /// A larger count adds empty columns at the end, a smaller one drops columns from the end.
        /// </summary>
        public int ColumnsCount
        {
            get { return columns.Count; }
            set
            {
                if (value < columns.Count)
                    columns.RemoveRange(value, columns.Count - value);
                while (columns.Count < value)
                    columns.Add(new ColumnInfo());
                foreach (RowInfo row in RowList)
                    Array.Resize(ref row.Cells, value);
                Invalidate();
            }
        }

        /// <summary>
        /// The cell at a place, or null where there is none. Setting it replaces the cell there.
        /// </summary>
        public Cell this[int row, int column]
        {
            get { return RowList[row].Cells[column]; }
            set
            {
                RowInfo owner = RowList[row];
                Cell old = owner.Cells[column];
                if (old == editCell)
                    EndEdit(false);
                if (old != null)
                    old.Owner = null;
                if (value != null)
                    value.Owner = owner;
                owner.Cells[column] = value;
                Invalidate();
            }
        }

        internal void RowsChanged()
        {
            AutoScrollMinSize = new Size(0, RowList.Count * RowHeight);
            Invalidate();
        }

        internal void FocusRow(RowInfo row)
        {
            Selection.Rows.Clear();
            Selection.Rows.Add(row);
            Focus();
            int column = FixedColumns;
            while (column < columns.Count && (row.Cells[column] == null || row.Cells[column].DataModel == null))
                column++;
            FocusCell(row, column);
        }

        private void FocusCell(RowInfo row, int column)
        {
            focusRow = row;
            focusColumn = column;
            Invalidate();
            if (CanEdit(EditableMode.Focus))
                StartEdit(null);
        }

        private bool CanEdit(EditableMode mode)
        {
            Cell cell = focusRow != null && focusColumn < columns.Count ? focusRow.Cells[focusColumn] : null;
            return cell != null && cell.DataModel != null && (cell.DataModel.EditableMode & mode) != 0
                && focusRow.Index >= FixedRows && focusColumn >= FixedColumns;
        }

        /// <summary>
        /// Opens the editor over the focused cell, holding the given text or else the cell's own.
        /// </summary>
        private void StartEdit(string text)
        {
            EndEdit(true);
            editCell = focusRow.Cells[focusColumn];
            editor.Bounds = CellBounds(focusRow.Index, focusColumn);
            editor.Text = text ?? editCell.DisplayText;
            editor.Visible = true;
            editor.Focus();
            editor.Select(editor.Text.Length, 0);
            ScrollControlIntoView(editor);
        }

        /// <summary>
        /// Closes the editor; with keep, its text becomes the cell's value through the data model.
        /// </summary>
        internal void EndEdit(bool keep)
        {
            Cell cell = editCell;
            if (cell == null)
                return;
            editCell = null;
            if (keep)
                cell.Value = ((ValueTypeValidator)cell.DataModel).ValueFromText(editor.Text);
            editor.Visible = false;
            Invalidate();
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.Escape)
                return;
            e.Handled = e.SuppressKeyPress = true;
            EndEdit(e.KeyCode == Keys.Enter);
            Focus();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.F2 && CanEdit(EditableMode.F2Key))
                StartEdit(null);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!char.IsControl(e.KeyChar) && CanEdit(EditableMode.AnyKey))
            {
                e.Handled = true;
                StartEdit(e.KeyChar.ToString());
            }
        }

        /// <summary>
        /// A click selects the row alone and focuses the cell; Ctrl+click adds the row to the selection or takes it out.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            int row = (e.Y - AutoScrollPosition.Y) / RowHeight;
            int column = 0;
            int[] widths = ColumnWidths();
            for (int x = widths.Length > 0 ? widths[0] : 0; column < widths.Length - 1 && e.X >= x; x += widths[column])
                column++;
            if (e.Button != MouseButtons.Left || row < FixedRows || row >= RowList.Count)
                return;
            RowInfo clicked = RowList[row];
            if ((ModifierKeys & Keys.Control) != 0)
            {
                if (!Selection.Rows.Remove(clicked))
                    Selection.Rows.Add(clicked);
                Invalidate();
                return;
            }
            Selection.Rows.Clear();
            Selection.Rows.Add(clicked);
            FocusCell(clicked, column);
            if (editCell == null && CanEdit(EditableMode.SingleClick))
                StartEdit(null);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (editCell != null)
                editor.Bounds = CellBounds(focusRow.Index, focusColumn);
        }

        private int[] ColumnWidths()
        {
            int kept = 0, stretched = 0;
            foreach (ColumnInfo column in columns)
            {
                if (Stretches(column))
                    stretched++;
                else
                    kept += column.Width;
            }
            int[] widths = new int[columns.Count];
            for (int c = 0; c < widths.Length; c++)
                widths[c] = Stretches(columns[c]) ? Math.Max(AutoSizeMinWidth, (DisplayRectangle.Width - kept) / stretched) : columns[c].Width;
            return widths;
        }

        private bool Stretches(ColumnInfo column)
        {
            return AutoStretchColumnsToFitWidth && column.AutoSizeMode == SourceGrid2.AutoSizeMode.Stretch;
        }

        private Rectangle CellBounds(int row, int column)
        {
            int[] widths = ColumnWidths();
            int x = 0;
            for (int c = 0; c < column; c++)
                x += widths[c];
            return new Rectangle(x, row * RowHeight + AutoScrollPosition.Y, widths[column], RowHeight);
        }

        /// <summary>
        /// Draws headers in the control colour, the other cells on their visual model's colour and
        /// the selected rows highlighted, each cell's DisplayText with grid lines.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int r = 0; r < RowList.Count; r++)
            {
                bool selected = Selection.Rows.Contains(RowList[r]);
                for (int c = 0; c < columns.Count; c++)
                {
                    Rectangle bounds = CellBounds(r, c);
                    Cell cell = RowList[r].Cells[c];
                    bool header = r < FixedRows || c < FixedColumns;
                    Color back = header ? SystemColors.Control
                        : selected ? SystemColors.Highlight
                        : (cell == null || cell.VisualModel == null ? VisualModels.Common.Plain : cell.VisualModel).BackColor;
                    using (Brush brush = new SolidBrush(back))
                        e.Graphics.FillRectangle(brush, bounds);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    if (cell != null)
                        TextRenderer.DrawText(e.Graphics, cell.DisplayText, Font, bounds,
                            selected && !header ? SystemColors.HighlightText : SystemColors.ControlText,
                            TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                }
            }
        }
    }
}
