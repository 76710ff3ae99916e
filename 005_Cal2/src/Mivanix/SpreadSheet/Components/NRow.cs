/*
 * Describes one spreadsheet row: its wrapped row object, number, cell range and height. Cells are
 * fetched on demand through a delegate that callers plug in.
 */
using System;

namespace Cal2.SpreadSheet.Components
{
    public class NRow
    {
        public const int DEFAULT_INDEX = -1;

        public object RowInstance { get; set; }

        public int RowNum { get; set; }

        public int FirstCellNum { get; set; }

        public int LastCellNum { get; set; }

        int PhysicalNumberOfCells { get; }

        public bool ZeroHeight { get; set; }

        public double Height { get; set; }

        float HeightInPoints
        {
            get;
            set;
        }

        bool IsFormatted { get; }

        public NSheet Sheet { get; set; }

        /// <summary>
        /// 获取单元格
        /// </summary>
        public Func<int, NCell> GetCell { get; set; }
    }
}
