/*
 * Describes a single cell value to write or read. It holds the location as sheet plus zero-based
 * row and column, an optional data-set index, rounding digits, a description and a key mode. Every
 * constructor assigns every field. Unset indexes default to -1, RoundDigits to Int32.MinValue and
 * strings to empty. The static TryParse helpers turn A1 references or ranges into instances
 * without throwing. GetCellName and GetCellNameWithoutSheet return the key for keyed values and a
 * formatted reference otherwise.
 */
using System;
using Cal2.SpreadSheet.Compatible.NPOI.SS.Util;
using Cal2.SpreadSheet.Components;
using Cal2.SpreadSheet.Interfaces;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    /// <summary>
    /// This is a struct, so assignment and passing copy all fields. new NPOIValue() skips the
    /// constructors, which leaves Row, Column, DataIndex and RoundDigits at 0 and the strings null.
    /// </summary>
    public struct NPOIValue
    {
        /// <summary>
        /// data index in the DataSet
        /// </summary>
        public int DataIndex;

        /// <summary>
        /// Sheet name
        /// </summary>
        public string SheetName;

        /// <summary>
        /// Row index(0-based)
        /// </summary>
        public int Row;

        /// <summary>
        /// Column index(0-based)
        /// </summary>
        public int Column;

        /// <summary>
        /// Value fill into cell.
        /// if a string begin with '=', fill as formula
        /// </summary>
        public object Value;

        /// <summary>
        /// Read only when Type is WithKey. In that case both name methods return it instead of a
        /// cell reference.
        /// </summary>
        public string Key;

        /// <summary>
        /// Set by the constructor. Only the (key, value) constructor sets WithKey.
        /// </summary>
        public NPOIValueType Type;

        /// <summary>
        /// Round digits
        /// </summary>
        public int RoundDigits;

        /// <summary>
        /// 备注
        /// </summary>
        public string Description;

        public NPOIValue(object value)
        {
            this.SheetName = string.Empty;
            this.DataIndex = -1;
            this.Row = -1;
            this.Column = -1;
            this.Value = value;
            // Used whenever no digits are supplied. It is the same value in every constructor
            // without a digits parameter.
            this.RoundDigits = Int32.MinValue;
            this.Description = string.Empty;
            this.Key = string.Empty;
            this.Type = NPOIValueType.WithoutKey;
        }

        /// <summary>
        /// Support Key-Value record
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public NPOIValue(string key, object value)
        {
            this.SheetName = string.Empty;
            this.DataIndex = -1;
            this.Row = -1;
            this.Column = -1;
            this.Value = value;
            this.RoundDigits = Int32.MinValue;
            this.Description = string.Empty;
            this.Key = key;
            // This is the only constructor that sets WithKey. The row and column stay -1, so its
            // name comes from Key alone.
            this.Type = NPOIValueType.WithKey;
        }

        public NPOIValue(object value, int digits)
        {
            this.SheetName = string.Empty;
            this.DataIndex = -1;
            this.Row = -1;
            this.Column = -1;
            this.Value = value;
            this.RoundDigits = digits;
            this.Description = string.Empty;
            this.Key = string.Empty;
            this.Type = NPOIValueType.WithoutKey;
        }

        public NPOIValue(int row, int col, object value)
        {
            this.SheetName = string.Empty;
            this.DataIndex = -1;
            this.Row = row;
            this.Column = col;
            this.Value = value;
            this.RoundDigits = Int32.MinValue;
            this.Description = string.Empty;
            this.Key = string.Empty;
            this.Type = NPOIValueType.WithoutKey;
        }

        public NPOIValue(IExcelBuilder excel, NCell cell)
        {
            this.SheetName = cell.SheetName;
            this.DataIndex = -1;
            this.Row = cell.RowIndex;
            this.Column = cell.ColumnIndex;
            // The value is read from the builder at construction time. Later changes to the cell
            // are not reflected.
            this.Value = excel.GetCellValue(cell);
            this.RoundDigits = Int32.MinValue;
            this.Description = string.Empty;
            this.Key = string.Empty;
            this.Type = NPOIValueType.WithoutKey;
        }

        public NPOIValue(int row, int col, object value, int digits)
        {
            this.SheetName = string.Empty;
            this.DataIndex = -1;
            this.Row = row;
            this.Column = col;
            this.Value = value;
            this.RoundDigits = digits;
            this.Description = string.Empty;
            this.Key = string.Empty;
            this.Type = NPOIValueType.WithoutKey;
        }

        public NPOIValue(string sheetName, int row, int col, object value)
        {
            this.SheetName = sheetName;
            this.DataIndex = -1;
            this.Row = row;
            this.Column = col;
            this.Value = value;
            this.RoundDigits = Int32.MinValue;
            this.Description = string.Empty;
            this.Key = string.Empty;
            this.Type = NPOIValueType.WithoutKey;
        }

        public NPOIValue(string sheetName, int row, int col, object value, int digits)
        {
            this.SheetName = sheetName;
            this.DataIndex = -1;
            this.Row = row;
            this.Column = col;
            this.Value = value;
            this.RoundDigits = digits;
            this.Description = string.Empty;
            this.Key = string.Empty;
            this.Type = NPOIValueType.WithoutKey;
        }

        public NPOIValue(string sheetName, int row, int col, object value, int digits, string description)
        {
            this.SheetName = sheetName;
            this.DataIndex = -1;
            this.Row = row;
            this.Column = col;
            this.Value = value;
            this.RoundDigits = digits;
            this.Description = description;
            this.Key = string.Empty;
            this.Type = NPOIValueType.WithoutKey;
        }

        /// <summary>
        /// cr的格式需为“A,1”
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="cr"></param>
        /// <param name="value"></param>
        public NPOIValue(string sheetName, string cr, object value)
        {
            // These defaults apply when cr does not split into exactly two parts, and they end up
            // as Row 0 and Column 0. For example, "C,5" gives col 3 and row 5, which become Column
            // 2 and Row 4.
            int row = 1, col = 1;
            this.DataIndex = -1;
            var temp = cr.Split(',');
            if (temp.Length == 2)
            {
                col = ExportCellCRToNumHelper.FromNumberSystem26(temp[0]);
                // A failed parse sets row to 0, overwriting the default 1. Letters that are not
                // A–Z make col 0.
                int.TryParse(temp[1], out row);
            }
            this.SheetName = sheetName;
            // Converts to zero-based values and clamps anything below 1 to 0, so malformed parts
            // land on the first row or column.
            this.Row = row > 0 ? row - 1 : 0;
            this.Column = col > 0 ? col - 1 : 0;
            this.Value = value;
            this.RoundDigits = Int32.MinValue;
            this.Description = string.Empty;
            this.Key = string.Empty;
            this.Type = NPOIValueType.WithoutKey;
        }

        /// <summary>
        /// Any exception from the CellReference constructor counts as failure. The sheet name, row
        /// and column are taken from the parsed reference.
        /// </summary>
        public static bool TryParseCellReference(string cellReference, object value, out NPOIValue instance)
        {
            bool isSuccess = true;
            CellReference cf = null;
            try
            {
                cf = new CellReference(cellReference);
            }
            catch (Exception)
            {
                isSuccess = false;
            }
            if (isSuccess)
            {
                instance = new NPOIValue(cf.SheetName, cf.Row, cf.Col, value);
            }
            else
            {
                // On failure this is the bare struct, with Row and Column 0 and DataIndex 0
                // instead of -1. Callers must use the return value and not the instance.
                instance = new NPOIValue();
            }
            return isSuccess;
        }

        /// <summary>
        /// Both corners get no sheet name and a null value. On failure both are bare structs, with
        /// the same caveat as TryParseCellReference.
        /// </summary>
        public static bool TryParseCellRange(string cellRangeAddress, out NPOIValue leftTop, out NPOIValue rightBottom)
        {
            bool isSuccess = true;
            CellRangeAddress cra = null;
            try
            {
                cra = CellRangeAddress.ValueOf(cellRangeAddress);
            }
            catch (Exception)
            {
                isSuccess = false;
            }
            if (isSuccess)
            {
                leftTop = new NPOIValue(cra.FirstRow, cra.FirstColumn, null);
                rightBottom = new NPOIValue(cra.LastRow, cra.LastColumn, null);
            }
            else
            {
                leftTop = new NPOIValue();
                rightBottom = new NPOIValue();
            }
            return isSuccess;
        }

        /// <summary>
        /// An empty sheet name is passed as null so that no sheet part is written. The row and
        /// column flags are false, so the reference is relative. A non-negative DataIndex is
        /// prefixed with no separator, so DataIndex 2 goes directly in front of the formatted
        /// reference.
        /// </summary>
        public string GetCellName()
        {
            if (Type == NPOIValueType.WithKey)
            {
                return this.Key;
            }
            CellReference cr = new CellReference(string.IsNullOrEmpty(SheetName) ? null : SheetName, Row, Column, false, false);
            if (DataIndex < 0) { return cr.FormatAsString(); }
            else { return DataIndex + cr.FormatAsString(); }
        }

        public string GetCellNameWithoutSheet()
        {
            if (Type == NPOIValueType.WithKey)
            {
                return this.Key;
            }
            // Ignores SheetName and DataIndex. The result depends only on Row and Column, unless
            // the value is keyed.
            CellReference cr = new CellReference(Row, Column);
            return cr.FormatAsString();
        }
    }

    public enum NPOIValueType
    {
        /// <summary>
        /// Default value, means constructed without Key
        /// </summary>
        WithoutKey = 0,

        /// <summary>
        /// Means constructed with Key
        /// </summary>
        WithKey = 1
    }
}
