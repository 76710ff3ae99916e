/*
 * Holds one value with its sheet, zero-based row and column, and an optional digit count, and
 * turns the position into the A1-style name that ExcelHelper.Convert uses as a key. Constructors
 * leave SheetName empty, row and column at -1 and RoundDigits at int.MinValue when those are not
 * given, and none sets DataIndex, which stays 0.
 */
using System.Collections.Generic;
namespace Selbera.Aspose.Excel
{
    public class ExcelValue
    {
        public int DataIndex;
        public string SheetName;
        public int Row;
        public int Column;
        public object Value;
        public int RoundDigits;

        public ExcelValue(object value)
        {
            this.SheetName = string.Empty;
            this.Row = -1;
            this.Column = -1;
            this.Value = value;
            this.RoundDigits = int.MinValue;
        }
        public ExcelValue(object value,int digits)
        {
            this.SheetName = string.Empty;
            this.Row = -1;
            this.Column = -1;
            this.Value = value;
            this.RoundDigits = digits;
        }
        public ExcelValue(int row, int col, object value)
        {
            this.SheetName = string.Empty;
            this.Row = row;
            this.Column = col;
            this.Value = value;
            this.RoundDigits = int.MinValue;
        }
        public ExcelValue(int row, int col, object value,int digits)
        {
            this.SheetName = string.Empty;
            this.Row = row;
            this.Column = col;
            this.Value = value;
            this.RoundDigits = digits;
        }
        public ExcelValue(string sheetName, int row, int col, object value)
        {
            this.SheetName = sheetName;
            this.Row = row;
            this.Column = col;
            this.Value = value;
            this.RoundDigits = int.MinValue;
        }
        public ExcelValue(string sheetName, int row, int col, object value,int digits)
        {
            this.SheetName = sheetName;
            this.Row = row;
            this.Column = col;
            this.Value = value;
            this.RoundDigits = digits;
        }
        public string GetCellName()
        {
            // Column 0 is handled directly as "A". Otherwise 27 becomes 28, then 27 % 26 = 1 gives
            // "B" and 27 / 26 = 1 gives "A", so "AB". Negative columns give no letters.
            int mIndex = this.Column;
            List<string> vs = new List<string>();
            if (mIndex == 0) vs.Add("A");
            mIndex = mIndex > 0 ? mIndex + 1 : 0;
            while (mIndex > 0)
            {
                int cIndex = --mIndex % 26;
                vs.Insert(0, ((char)(65 + cIndex)).ToString());
                mIndex = mIndex / 26;
            }
            string strIndex = string.Join("", vs.ToArray());
            // Row is zero-based, so row 2, column 2 in sheet "S" gives "S!C3", and the unplaced
            // default gives "!0".
            return SheetName+"!" + strIndex + (Row + 1);
        }
    }
}
