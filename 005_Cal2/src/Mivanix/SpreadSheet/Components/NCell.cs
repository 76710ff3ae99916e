/*
 * Carries one spreadsheet cell: its wrapped cell object, sheet name and row/column position, links
 * to its NSheet and NRow, and one settable property for each kind of value. Only the instance is
 * fixed after construction.
 */
using System;
using Cal2.SpreadSheet.Compatible.NPOI.SS.UserModel;

namespace Cal2.SpreadSheet.Components
{
    public class NCell
    {
        /// <summary>
        /// Typed as object, so any underlying cell object fits; only the constructor can assign it.
        /// </summary>
        public object CellInstance { get; private set; }

        public string SheetName { get; set; }

        public int ColumnIndex { get; set; }

        public int RowIndex { get; set; }

        public NSheet Sheet { get; set; }

        public NRow Row { get; set; }

        public CellType CellType { get; set; }

        public string CellFormula { get; set; }

        public double NumericCellValue { get; set; }

        public DateTime DateCellValue { get; set; }

        public byte ErrorCellValue { get; set; }

        public string StringCellValue { get; set; }

        public bool BooleanCellValue { get; set; }

        /// <summary>
        /// Sets just the instance, sheet name and indices; links, type, formula and value
        /// properties keep their defaults until a caller assigns them.
        /// </summary>
        public NCell(object cellInstance, string sheetName, int row, int column)
        {
            CellInstance = cellInstance;
            SheetName = sheetName;
            RowIndex = row;
            ColumnIndex = column;
        }
    }
}
