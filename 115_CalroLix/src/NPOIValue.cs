using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Linq;

namespace CalroLix
{
    /// <summary>
    /// 用于传递值及相关参数
    /// </summary>
    public struct NPOIValue
    {
        /// <summary>
        /// 数据索引值
        /// </summary>
        public int DataIndex;

        /// <summary>
        /// Sheet名称
        /// </summary>
        public string SheetName;

        /// <summary>
        /// 行
        /// </summary>
        public int Row;

        /// <summary>
        /// 列
        /// </summary>
        public int Column;

        /// <summary>
        /// 值
        /// </summary>
        public Object Value;

        /// <summary>
        /// 保留小数位
        /// </summary>
        public int RoundDigits;

        /// <summary>
        /// 描述
        /// </summary>
        public string Description;

        #region 构造

        /// <summary>
        /// Every constructor sets all fields, as a struct constructor must; -1 for DataIndex, Row
        /// and Column and int.MinValue for RoundDigits mark "not set".
        /// </summary>
        public NPOIValue(Object value)
        {
            this.SheetName = string.Empty;
            this.DataIndex = -1;
            this.Row = -1;
            this.Column = -1;
            this.Value = value;
            // int.MinValue means no rounding was asked for, so 0 stays a real request for zero
            // decimal places.
            this.RoundDigits = int.MinValue;
            this.Description = string.Empty;
        }

        /// <summary>
        /// Same as the value-only constructor but carries a rounding digit count; position stays
        /// -1.
        /// </summary>
        public NPOIValue(Object value, int digits)
        {
            this.SheetName = string.Empty;
            this.DataIndex = -1;
            this.Row = -1;
            this.Column = -1;
            this.Value = value;
            this.RoundDigits = digits;
            this.Description = string.Empty;
        }

        /// <summary>
        /// Row and column are 0-based indexes, as NPOI uses them; the sheet is left empty.
        /// </summary>
        public NPOIValue(int row, int col, Object value)
        {
            this.SheetName = string.Empty;
            this.DataIndex = -1;
            this.Row = row;
            this.Column = col;
            this.Value = value;
            this.RoundDigits = int.MinValue;
            this.Description = string.Empty;
        }

        /// <summary>
        /// 从Excel报表中单元格实例化
        /// </summary>
        /// <param name="excel"></param>
        /// <param name="cell"></param>
        public NPOIValue(NPOIExcelReport excel, ICell cell)
        {
            // The sheet name, row and column come from the cell itself, so the value always knows
            // where it was read from.
            this.SheetName = cell.Sheet.SheetName;
            this.DataIndex = -1;
            this.Row = cell.RowIndex;
            this.Column = cell.ColumnIndex;
            // The value is read through the report so that its own rules for reading a cell value
            // apply.
            this.Value = excel.GetCellValue(cell);
            this.RoundDigits = int.MinValue;
            this.Description = string.Empty;
        }

        public NPOIValue(int row, int col, Object value, int digits)
        {
            this.SheetName = string.Empty;
            this.DataIndex = -1;
            this.Row = row;
            this.Column = col;
            this.Value = value;
            this.RoundDigits = digits;
            this.Description = string.Empty;
        }

        public NPOIValue(string sheetName, int row, int col, Object value)
        {
            this.SheetName = sheetName;
            this.DataIndex = -1;
            this.Row = row;
            this.Column = col;
            this.Value = value;
            this.RoundDigits = int.MinValue;
            this.Description = string.Empty;
        }

        public NPOIValue(string sheetName, int row, int col, Object value, int digits)
        {
            this.SheetName = sheetName;
            this.DataIndex = -1;
            this.Row = row;
            this.Column = col;
            this.Value = value;
            this.RoundDigits = digits;
            this.Description = string.Empty;
        }

        /// <summary>
        /// This is the only constructor that sets Description; all others leave it empty.
        /// </summary>
        public NPOIValue(string sheetName, int row, int col, Object value, int digits, string description)
        {
            this.SheetName = sheetName;
            this.DataIndex = -1;
            this.Row = row;
            this.Column = col;
            this.Value = value;
            this.RoundDigits = digits;
            this.Description = description;
        }

        /// <summary>
        /// cr is "column,row" with the column as letters and the row 1-based, e.g. "C,5" gives
        /// Column 2 and Row 4.
        /// </summary>
        public NPOIValue(string sheetName, string cr, Object value)
        {
            // Both default to 1 so that a cr without exactly one comma maps to A1 (row 0, column
            // 0).
            int classNum = 1;
            int periodNum = 1;
            this.DataIndex = -1;
            string[] rr = cr.Split(',');
            if (rr.Length == 2)
            {
                periodNum = ExportCellCRToNumHelper.FromNumberSystem26(rr[0]);
                // If the row part does not parse, TryParse sets classNum to 0, and the clamp below
                // then gives row 0.
                int.TryParse(rr[1], out classNum);
            }
            this.SheetName = sheetName;
            // A zero or negative result is clamped to 0 instead of going to -1.
            this.Row = classNum > 0 ? classNum - 1 : 0;
            // FromNumberSystem26 returns 0 for non-letters, so a bad column also ends at column 0.
            this.Column = periodNum > 0 ? periodNum - 1 : 0;
            this.Value = value;
            this.RoundDigits = int.MinValue;
            this.Description = string.Empty;
        }
        #endregion

        #region 静态方法

        /// <summary>
        /// 解析通用模式下的单元格名
        /// </summary>
        /// <param name="cellReference"></param>
        /// <param name="value"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        public static bool TryParseCellReference(string cellReference, Object value, out NPOIValue instance)
        {
            // Parse errors are caught here, so a bad address gives false and never throws.
            bool parse = true;
            CellReference cellRef = null;
            try
            {
                cellRef = new CellReference(cellReference);
            }
            catch (Exception)
            {
                parse = false;
            }
            if (parse)
            {
                // The sheet name is null when the address names no sheet; NPOI's CellReference
                // gives row and column 0-based.
                instance = new NPOIValue(cellRef.SheetName, cellRef.Row, cellRef.Col, value);
            }
            else
            {
                // On failure the out value is default(NPOIValue), so Row and Column are 0, not -1.
                instance = default(NPOIValue);
            }
            return parse;
        }

        /// <summary>
        /// 解析通用模式下的单元格范围
        /// </summary>
        /// <param name="cellRangeAddress"></param>
        /// <param name="leftTop"></param>
        /// <param name="rightBottom"></param>
        /// <returns></returns>
        public static bool TryParseCellRange(string cellRangeAddress, out NPOIValue leftTop, out NPOIValue rightBottom)
        {
            bool parse = true;
            CellRangeAddress cellRangeAddr = null;
            try
            {
                // ValueOf accepts ranges such as "A1:C3"; any parse exception leads to a false
                // result.
                cellRangeAddr = CellRangeAddress.ValueOf(cellRangeAddress);
            }
            catch (Exception)
            {
                parse = false;
            }
            if (parse)
            {
                // Only the corner positions are kept; any sheet name in the range address is
                // dropped and both values carry no value.
                leftTop = new NPOIValue(cellRangeAddr.FirstRow, cellRangeAddr.FirstColumn, null);
                rightBottom = new NPOIValue(cellRangeAddr.LastRow, cellRangeAddr.LastColumn, null);
            }
            else
            {
                leftTop = default(NPOIValue);
                rightBottom = default(NPOIValue);
            }
            return parse;
        }

        #endregion 静态方法

        #region 公共成员

        /// <summary>
        /// 获取单元格名
        /// </summary>
        /// <returns></returns>
        public string GetCellName()
        {
            // Row and column are written without '$', e.g. Sheet1!B3 when a sheet is set.
            CellReference cellRef = new CellReference(string.IsNullOrEmpty(this.SheetName) ? null : this.SheetName, this.Row, this.Column, false, false);
            // A DataIndex of 0 or more is put in front of the name, e.g. 2 and "B3" give "2B3", so
            // the same cell in different data sets gets a different name.
            if (this.DataIndex < 0)
                return cellRef.FormatAsString();
            else
                return this.DataIndex.ToString() + cellRef.FormatAsString();
        }

        /// <summary>
        /// 不带Sheet的单元格名
        /// </summary>
        /// <returns></returns>
        public string GetCellNameWithoutSheet()
        {
            // Gives the bare address such as "B3", even when SheetName is set.
            CellReference cellRef = new CellReference(this.Row, this.Column);
            return cellRef.FormatAsString();
        }
        #endregion 公共成员
    }

    /// <summary>
    /// 单元格引用
    /// </summary>
    public class NpoiCellReference : CellReference
    {
        /// <summary>
        /// Gives the name of the sheet this cell reference points to.
        /// Note that the sheet name is only included if it was used in the reference
        /// when this <tt>CellReference</tt> was constructed.
        /// </summary>
        /// <returns>the sheet name or null if not included in the cell reference.
        /// (Note - if null, then the referenced cell is assumed to be in the currently-selected sheet).</returns>
        public new String SheetName
        {
            get
            {
                return base.SheetName;
            }
        }

        /// <summary>
        /// Gets the row index this cell reference points to.
        /// </summary>
        public new int Row
        {
            get
            {
                return base.Row;
            }
        }


        /// <summary>
        /// Gets the column index this cell reference points to.
        /// </summary>
        public new short Col
        {
            get
            {
                return base.Col;
            }
        }

        /// <summary>
        /// Gets the sheet and cell parts
        /// </summary>
        public new String[] CellRefParts
        {
            get
            {
                return base.CellRefParts;
            }
        }


        /// <summary>
        /// Checks if the row is absolute
        /// </summary>
        public new bool IsRowAbsolute
        {
            get
            {
                return base.IsRowAbsolute;
            }
        }

        /// <summary>
        /// Checks if the column is absolute
        /// </summary>
        public new bool IsColAbsolute
        {
            get
            {
                return base.IsColAbsolute;
            }
        }

        /// <summary>
        /// Create an cell ref from a string representation.  Sheet names containing special characters should be
        /// delimited and single quoted.
        /// </summary>
        /// <param name="cellRef">String representing the cell reference.  Formats accepted are:<p/>
        /// 'A1' (absolute col and row)<br/>
        /// 'A$1' (absolute col and relative row)<br/>
        /// '$A1' (relative col and absolute row)<br/>
        /// 'A1'  (relative col and row)<br/>
        ///  '$A$1' (absolute col and row)<br/>
        /// 'Sheet1'!A1'  (sheet name with simple rules)<br/>
        /// ''My sheet'!A1' (sheet name with special chars)<br/>
        /// 'Bob''s sheet'!A1' (sheet name with single quote)<br/>
        /// </param>
        public NpoiCellReference(String cellRef)
            : base(cellRef)
        {
        }


        /// <summary>
        /// Construct a CellForumlaReference from a row and column
        /// </summary>
        /// <param name="pRow">the 0-based row number</param>
        /// <param name="pCol">the 0-based cell number</param>
        public NpoiCellReference(int pRow, int pCol)
            : base(pRow, pCol)
        {
        }

        /// <summary>
        /// Construct a CellForumlaReference from a row and column
        /// </summary>
        /// <param name="pRow">the 0-based row number</param>
        /// <param name="pCol">the 0-based cell number</param>
        public NpoiCellReference(int pRow, short pCol)
            : base(pRow, pCol)
        {
        }


        /// <summary>
        /// Constructs a CellReference from a sheet name and indexes.
        /// </summary>
        /// <param name="pSheetName">sheet name</param>
        /// <param name="pRow">the 0-based row number</param>
        /// <param name="pCol">the 0-based cell number</param>
        /// <param name="pAbsRow"></param>
        /// <param name="pAbsCol"></param>
        public NpoiCellReference(string pSheetName, int pRow, int pCol, bool pAbsRow, bool pAbsCol)
            :base(pSheetName, pRow, pCol, pAbsRow, pAbsCol)
        {
        }

        /// <summary>
        /// The copy is built from the parsed parts and keeps the sheet and the '$' flags; null
        /// gives null.
        /// </summary>
        public static NpoiCellReference Clone(NpoiCellReference source)
        {
            if (source == null) return null;
            return new NpoiCellReference(source.SheetName, source.Row, source.Col, source.IsRowAbsolute, source.IsColAbsolute);
        }

        /// <summary>
        /// 解析通用模式下的单元格名
        /// </summary>
        /// <param name="cellReference"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        public static bool TryParseCellReference(string cellReference, out NpoiCellReference instance)
        {
            // The constructor's parse exception is caught, so a bad string gives false and a null
            // instance.
            bool parse = true;
            try
            {
                instance = new NpoiCellReference(cellReference);
            }
            catch (Exception)
            {
                instance = null;
                parse = false;
            }
            return parse;
        }

        /// <summary>
        /// 解析通用模式下的单元格范围
        /// </summary>
        /// <param name="cellRangeAddress"></param>
        /// <param name="leftTop"></param>
        /// <param name="rightBottom"></param>
        /// <returns></returns>
        public static bool TryParseCellRange(string cellRangeAddress, out NpoiCellReference leftTop, out NpoiCellReference rightBottom)
        {
            bool parse = true;
            CellRangeAddress cellRangeAddr = null;
            try
            {
                cellRangeAddr = CellRangeAddress.ValueOf(cellRangeAddress);
            }
            catch (Exception)
            {
                parse = false;
            }
            if (parse)
            {
                // The corners are built from indexes only, so they carry no sheet name and no '$'
                // flags.
                leftTop = new NpoiCellReference(cellRangeAddr.FirstRow, cellRangeAddr.FirstColumn);
                rightBottom = new NpoiCellReference(cellRangeAddr.LastRow, cellRangeAddr.LastColumn);
            }
            else
            {
                leftTop = null;
                rightBottom = null;
            }
            return parse;
        }
    }
}
