// Stand-in for the tables of Aspose.Words (paid, not served here); see Nodes.cs.
using System.Linq;

namespace Aspose.Words.Tables
{
    /// <summary>
    /// A table: its rows, and the description (alternative text) it carries.
    /// </summary>
    public class Table : CompositeNode
    {
        private string _Description = string.Empty;

        public RowCollection Rows
        {
            get { return new RowCollection(this); }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value ?? string.Empty; }
        }

        public override Node Clone(bool isCloneChildren)
        {
            return CopyChildrenTo(new Table() { Description = Description }, isCloneChildren);
        }
    }

    public class TableCollection : NodeCollection<Table>
    {
        internal TableCollection(CompositeNode parent)
            : base(() => parent.ChildrenOf<Table>().ToList())
        {
        }
    }

    /// <summary>
    /// A table row: its cells.
    /// </summary>
    public class Row : CompositeNode
    {
        public CellCollection Cells
        {
            get { return new CellCollection(this); }
        }

        public override string GetText()
        {
            return base.GetText() + ControlChar.Cell;
        }

        public override Node Clone(bool isCloneChildren)
        {
            return CopyChildrenTo(new Row(), isCloneChildren);
        }
    }

    public class RowCollection : NodeCollection<Row>
    {
        private readonly Table _Table;

        internal RowCollection(Table table)
            : base(() => table.ChildrenOf<Row>().ToList())
        {
            _Table = table;
        }

        /// <summary>
        /// Puts the row at the given place among the rows of the table.
        /// </summary>
        public void Insert(int index, Node node)
        {
            int childIndex = index < Count ? _Table.Children.IndexOf(this[index]) : _Table.Children.Count;
            _Table.Insert(childIndex, node);
        }
    }

    /// <summary>
    /// A table cell: its paragraphs.
    /// </summary>
    public class Cell : CompositeNode
    {
        public ParagraphCollection Paragraphs
        {
            get { return new ParagraphCollection(this); }
        }

        public override string GetText()
        {
            return base.GetText() + ControlChar.Cell;
        }

        public override Node Clone(bool isCloneChildren)
        {
            return CopyChildrenTo(new Cell(), isCloneChildren);
        }
    }

    public class CellCollection : NodeCollection<Cell>
    {
        internal CellCollection(Row row)
            : base(() => row.ChildrenOf<Cell>().ToList())
        {
        }
    }
}
