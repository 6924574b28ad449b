// Stand-in for the SourceGrid2 grid library: the cells a Grid holds, only what ConfigEdit calls.
namespace SourceGrid2.Cells
{
    /// <summary>
    /// A cell that a row of the grid can hold.
    /// </summary>
    public interface ICellVirtual
    {
    }
}

namespace SourceGrid2.Cells.Real
{
    using SourceGrid2.DataModels;
    using SourceGrid2.VisualModels;

    /// <summary>
    /// A cell with a value, shown as text. It knows the row it stands in, so its Row follows
    /// that row when rows before it are inserted or removed.
    /// </summary>
    public class Cell : ICellVirtual
    {
        internal RowInfo Owner;
        internal object Value;

        public Cell(object value)
        {
            Value = value;
        }

        public Cell(object value, IDataModel dataModel, Common visualModel) : this(value)
        {
            DataModel = dataModel;
            VisualModel = visualModel;
        }

        /// <summary>
        /// Decides how the cell is edited; a cell without one is not edited.
        /// </summary>
        public IDataModel DataModel { get; set; }

        public Common VisualModel { get; set; }

        /// <summary>
        /// The index of the grid row that holds the cell, or -1 when it is in none.
        /// </summary>
        public int Row
        {
            get { return Owner == null ? -1 : Owner.Index; }
        }

        public virtual string DisplayText
        {
            get { return Value == null ? "" : Value.ToString(); }
        }
    }

    public class Header : Cell
    {
        public Header() : base(null)
        {
        }
    }

    public class ColumnHeader : Header
    {
        public ColumnHeader(string caption)
        {
            Value = caption;
        }
    }

    public class RowHeader : Header
    {
    }
}
