/*
 * Subclasses the compatibility CellReference and re-exposes its sheet, row, column, parts and
 * absolute flags through public properties declared with new. It adds a null-tolerant Clone and
 * non-throwing parse helpers that return null on failure.
 */
using System;
using Cal2.SpreadSheet.Compatible.NPOI.SS.Util;

namespace Cal2.SpreadSheet.CertificateTemplate
{
    public class NpoiCellReference : CellReference
    {
        /// <summary>
        /// These members hide the base ones rather than override them. Code holding the object as a
        /// CellReference reaches the base members, not these.
        /// </summary>
        public new string SheetName
        {
            get { return base.SheetName; }
        }
        public new int Row { get { return base.Row; } }
        public new short Col { get { return base.Col; } }

        public new String[] CellRefParts { get { return base.CellRefParts; } }
        public new bool IsRowAbsolute { get { return base.IsRowAbsolute; } }
        public new bool IsColAbsolute { get { return base.IsColAbsolute; } }

        public NpoiCellReference(String cellRef) : base(cellRef) { ; }
        public NpoiCellReference(int pRow, int pCol) : base(pRow, pCol) { ; }
        public NpoiCellReference(int pRow, short pCol) : base(pRow, pCol) { ; }
        public NpoiCellReference(String pSheetName, int pRow, int pCol, bool pAbsRow, bool pAbsCol)
            : base(pSheetName, pRow, pCol, pAbsRow, pAbsCol) { ; }

        /// <summary>
        /// Returns null for null input. The copy keeps the sheet name, row, column and both
        /// absolute flags through the five-argument constructor.
        /// </summary>
        public static NpoiCellReference Clone(NpoiCellReference source)
        {
            if (source == null) return null;
            return new NpoiCellReference(source.SheetName, source.Row, source.Col, source.IsRowAbsolute, source.IsColAbsolute);
        }

        /// <summary>
        /// Any exception from parsing is caught, and instance is null whenever false is returned.
        /// </summary>
        public static bool TryParseCellReference(string cellReference, out NpoiCellReference instance)
        {
            bool isSuccess = true;
            try
            {
                instance = new NpoiCellReference(cellReference);
            }
            catch (Exception)
            {
                instance = null;
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// The corners carry only the row and column from the range, with no sheet name. Both are
        /// null when CellRangeAddress.ValueOf throws.
        /// </summary>
        public static bool TryParseCellRange(string cellRangeAddress, out NpoiCellReference leftTop, out NpoiCellReference rightBottom)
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
                leftTop = new NpoiCellReference(cra.FirstRow, cra.FirstColumn);
                rightBottom = new NpoiCellReference(cra.LastRow, cra.LastColumn);
            }
            else
            {
                leftTop = null;
                rightBottom = null;
            }
            return isSuccess;
        }

    }
}
