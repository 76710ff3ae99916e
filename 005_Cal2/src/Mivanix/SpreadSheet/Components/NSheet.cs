using System;
using System.Collections.Generic;

namespace Cal2.SpreadSheet.Components
{
    /// <summary>
    /// Cells, GetRow and ShiftRows stay null until assigned. ShiftRows takes startRow, endRow and
    /// the row count n as its three ints; the two flags mean whatever the assigned delegate makes
    /// of them.
    /// </summary>
    public class NSheet
    {
        public object SheetInstance { get; set; }

        /// <summary>
        /// 包含的单元格
        /// </summary>
        public List<NCell> Cells { get; set; }

        /// <summary>
        /// 开始行号
        /// </summary>
        public int FirstRowNum { get; set; }

        /// <summary>
        /// 结束行号
        /// </summary>
        public int LastRowNum { get; set; }

        bool IsActive { get; set; }

        public NWorkbook Workbook { get; set; }

        public string SheetName { get; set; }

        bool IsSelected { get; set; }

        /// <summary>
        /// 获取行
        /// </summary>
        public Func<int, NRow> GetRow { get; set; }

        /// <summary>
        /// shifts rows between startRow and endRow n number of rows. If you use a negative number, it will shift rows up. 
        /// Code ensures that rows don't get overwritten. This method is slow, so don't use it with huge number of rows. 
        /// Code ignores gaps between rows. If you want to make those consistent, call shiftRows() as many times as it takes.
        /// </summary>
        public Action<int,int,int, bool,bool> ShiftRows { get; set; }
    }
}
