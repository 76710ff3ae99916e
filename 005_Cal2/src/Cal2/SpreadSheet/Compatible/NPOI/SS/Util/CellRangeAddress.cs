using System;

namespace Cal2.SpreadSheet.Compatible.NPOI.SS.Util
{
    /// <summary>
    /// A block of cells given by its first and last row and column (0-based, inclusive), e.g.
    /// "A1:C3". A whole column range ("A:C") has rows -1, a whole row range ("1:3") columns -1.
    /// </summary>
    public class CellRangeAddress
    {
        public CellRangeAddress(int firstRow, int lastRow, int firstCol, int lastCol)
        {
            FirstRow = firstRow;
            LastRow = lastRow;
            FirstColumn = firstCol;
            LastColumn = lastCol;
        }

        public int FirstRow { get; set; }

        public int LastRow { get; set; }

        public int FirstColumn { get; set; }

        public int LastColumn { get; set; }

        public bool IsFullColumnRange
        {
            get { return FirstRow == -1 && LastRow == -1; }
        }

        public bool IsFullRowRange
        {
            get { return FirstColumn == -1 && LastColumn == -1; }
        }

        /// <summary>
        /// The count of cells, whichever way round the corners were given.
        /// </summary>
        public int NumberOfCells
        {
            get { return (Math.Abs(LastRow - FirstRow) + 1) * (Math.Abs(LastColumn - FirstColumn) + 1); }
        }

        /// <summary>
        /// Parses "A1:C3" or a single cell "B2" (which gives a one-cell range); a sheet name before
        /// '!' is allowed and dropped.
        /// </summary>
        public static CellRangeAddress ValueOf(string reference)
        {
            if (string.IsNullOrWhiteSpace(reference))
            {
                throw new ArgumentException("A cell range is empty.");
            }
            int sep = reference.IndexOf(':');
            CellReference a;
            CellReference b;
            if (sep == -1)
            {
                a = new CellReference(reference);
                b = a;
            }
            else
            {
                a = new CellReference(reference.Substring(0, sep));
                b = new CellReference(reference.Substring(sep + 1));
            }
            return new CellRangeAddress(a.Row, b.Row, a.Col, b.Col);
        }

        public CellRangeAddress Copy()
        {
            return new CellRangeAddress(FirstRow, LastRow, FirstColumn, LastColumn);
        }
    }
}
