/*
 * Contract for getting and setting cell values by NCell or by sheet name with row and column
 * indexes. It also covers filling a sheet from a DataTable starting at a given row, with or
 * without a column list, setting formulas, testing whether a value reads as a formula, and
 * evaluating a sheet's cells.
 */
using Cal2.SpreadSheet.Components;
using System.Data;

namespace Cal2.SpreadSheet.Interfaces
{
    public interface ICellBuilder
    {
        object GetCellValue(NCell cell);
        string GetCellStrValue(NCell cell);
        string GetCellStrValue(string sheetName, int rowIndex, int columnIndex);
        /// <summary>
        /// 设置单元格的值
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="rowIndex"></param>
        /// <param name="cellIndex"></param>
        /// <param name="value"></param>
        void SetCellValue(string sheetName, int rowIndex, int cellIndex, object value);
        /// <summary>
        /// This overload and the one without columns return bool, whereas the single-cell
        /// SetCellValue returns nothing.
        /// </summary>
        bool SetCellValue(DataTable data, int dataFirstRowNum, string[] columns, string sheetName);

        bool SetStyleCellValue(DataTable data, int dataFirstRowNum, string[] columns, string sheetName);

        bool SetCellValue(DataTable data, int dataFirstRowNum, string sheetName);

        void SetCellFormula(string sheetName, int rowIndex, int colIndex, string cellFormulaString);

        bool TryReadAsFormula(object cellValue, out string formulaValue);

        void EvaluateAndOverwriteCells(string sheetName);
    }
}
