using System.IO;
using Aspose.Cells;

namespace Selbera.Aspose.Excel
{
    /// <summary>
    /// A workbook read through Aspose.Cells, from a file or a stream, and written back in its own
    /// format.
    /// </summary>
    public class AsposeExcel
    {
        /// <summary>
        /// The workbook.
        /// </summary>
        public Workbook _workbook;

        /// <summary>
        /// Opens the workbook file.
        /// </summary>
        public AsposeExcel(string fileName)
        {
            _workbook = new Workbook(fileName);
        }

        /// <summary>
        /// Reads the workbook from the stream, from its start; the stream may be closed afterwards.
        /// </summary>
        public AsposeExcel(Stream stream)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            _workbook = new Workbook(stream);
        }

        /// <summary>
        /// Copies the sheet named sheetName of the source workbook into this one, into the sheet of
        /// that name (added at the end when this workbook has none).
        /// </summary>
        public void CopySheetToWorkbook(AsposeExcel source, string sheetName)
        {
            Worksheet sourceSheet = source._workbook.Worksheets[sheetName];
            if (sourceSheet == null)
            {
                throw new System.ArgumentException("The workbook has no sheet '" + sheetName + "'.", nameof(sheetName));
            }
            Worksheet target = _workbook.Worksheets[sheetName] ?? _workbook.Worksheets[_workbook.Worksheets.Add(sheetName)];
            target.Copy(sourceSheet);
        }

        /// <summary>
        /// Writes the workbook to the stream in its own format (.xls or .xlsx).
        /// </summary>
        public void Write(Stream stream)
        {
            _workbook.Save(stream, _workbook.FileFormat == FileFormatType.Excel97To2003 ? SaveFormat.Excel97To2003 : SaveFormat.Xlsx);
        }

        /// <summary>
        /// Saves the workbook to the file in its own format.
        /// </summary>
        public void WriteToFile(string fileName)
        {
            _workbook.Save(fileName);
        }
    }
}
