// Stand-in for the Excel interop assembly (Microsoft.Office.Interop.Excel), which no registry
// here serves. An interop assembly only describes Excel's COM objects; the work is done by Excel,
// a program that is not installed here. These are the interfaces and constants the callers use;
// creating the Excel application fails as for an unregistered COM class.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// The Excel application.
    /// </summary>
    [ComImport]
    [Guid("000208D5-0000-0000-C000-000000000046")]
    [CoClass(typeof(ApplicationClass))]
    public interface Application : _Application
    {
    }

    /// <summary>
    /// The Excel application's COM class. Excel is not installed here, so it cannot be created.
    /// </summary>
    public class ApplicationClass
    {
        /// <summary>
        /// Fails: the Excel COM class is not registered.
        /// </summary>
        public ApplicationClass()
        {
            throw new COMException("Excel is not installed: class {00024500-0000-0000-C000-000000000046} is not registered.", unchecked((int)0x80040154));
        }
    }

    /// <summary>
    /// The members of the Excel application.
    /// </summary>
    public interface _Application
    {
        /// <summary>
        /// The open workbooks.
        /// </summary>
        Workbooks Workbooks { get; }

        /// <summary>
        /// Whether the Excel window is shown.
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// Whether Excel shows prompts and alerts.
        /// </summary>
        bool DisplayAlerts { get; set; }

        /// <summary>
        /// The handle of the Excel main window.
        /// </summary>
        int Hwnd { get; }

        /// <summary>
        /// Quits Excel.
        /// </summary>
        void Quit();
    }

    /// <summary>
    /// The open workbooks.
    /// </summary>
    public interface Workbooks
    {
        /// <summary>
        /// Creates a workbook, based on the template file when one is given.
        /// </summary>
        Workbook Add(object Template);

        /// <summary>
        /// Opens a workbook file.
        /// </summary>
        Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad);
    }

    /// <summary>
    /// A workbook.
    /// </summary>
    public interface Workbook : _Workbook
    {
    }

    /// <summary>
    /// The members of a workbook.
    /// </summary>
    public interface _Workbook
    {
        /// <summary>
        /// All sheets of the workbook.
        /// </summary>
        Sheets Sheets { get; }

        /// <summary>
        /// The worksheets of the workbook.
        /// </summary>
        Sheets Worksheets { get; }

        /// <summary>
        /// Whether Excel keeps recovery copies of the workbook.
        /// </summary>
        bool EnableAutoRecover { get; set; }

        /// <summary>
        /// Saves the workbook.
        /// </summary>
        void Save();

        /// <summary>
        /// Saves the workbook under another name or format.
        /// </summary>
        void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local);

        /// <summary>
        /// Closes the workbook.
        /// </summary>
        void Close(object SaveChanges, object Filename, object RouteWorkbook);

        /// <summary>
        /// Prints the workbook.
        /// </summary>
        object PrintOutEx(object From, object To, object Copies, object Preview, object ActivePrinter, object PrintToFile, object Collate, object PrToFileName, object IgnorePrintAreas);

        /// <summary>
        /// Publishes the workbook as PDF or XPS.
        /// </summary>
        void ExportAsFixedFormat(XlFixedFormatType Type, object Filename, object Quality, object IncludeDocProperties, object IgnorePrintAreas, object From, object To, object OpenAfterPublish, object FixedFormatExtClassPtr);
    }

    /// <summary>
    /// The sheets of a workbook, indexed from 1 or by name.
    /// </summary>
    public interface Sheets
    {
        /// <summary>
        /// The number of sheets.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// The sheet at the 1-based index, or of the name.
        /// </summary>
        Worksheet this[object Index] { get; }
    }

    /// <summary>
    /// A worksheet.
    /// </summary>
    public interface Worksheet : _Worksheet
    {
    }

    /// <summary>
    /// The members of a worksheet.
    /// </summary>
    public interface _Worksheet
    {
        /// <summary>
        /// The sheet name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Whether the sheet is visible, hidden or very hidden.
        /// </summary>
        XlSheetVisibility Visible { get; set; }

        /// <summary>
        /// Deletes the sheet.
        /// </summary>
        void Delete();

        /// <summary>
        /// Moves the sheet before or after another one.
        /// </summary>
        void Move(object Before, object After);
    }

    /// <summary>
    /// Sheet visibility.
    /// </summary>
    public enum XlSheetVisibility
    {
        xlSheetHidden = 0,
        xlSheetVeryHidden = 2,
        xlSheetVisible = -1,
    }

    /// <summary>
    /// Fixed formats for ExportAsFixedFormat.
    /// </summary>
    public enum XlFixedFormatType
    {
        xlTypePDF = 0,
        xlTypeXPS = 1,
    }

    /// <summary>
    /// Quality of an exported fixed-format file.
    /// </summary>
    public enum XlFixedFormatQuality
    {
        xlQualityStandard = 0,
        xlQualityMinimum = 1,
    }

    /// <summary>
    /// Workbook file formats.
    /// </summary>
    public enum XlFileFormat
    {
        xlWorkbookNormal = -4143,
        xlOpenXMLWorkbook = 51,
    }

    /// <summary>
    /// Access mode of SaveAs.
    /// </summary>
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1,
        xlShared = 2,
        xlExclusive = 3,
    }
}
