/*
 * Wraps a workbook object and lists its sheets. Only the instance and sheet list are public.
 */
using System.Collections.Generic;

namespace Cal2.SpreadSheet.Components
{
    public class NWorkbook
    {
        public object WorkbookInstance { get; set; }

        /// <summary>
        /// Null until a caller assigns it.
        /// </summary>
        public List<NSheet> Sheets { get; set; }

        int ActiveSheetIndex { get; }

        int FirstVisibleTab { get; set; }


        int NumberOfSheets { get; }


        short NumberOfFonts { get; }


        short NumCellStyles { get; }


        int NumberOfNames { get; }

        bool IsHidden { get; set; }
    }
}
