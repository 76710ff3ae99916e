/*
 * Holds one Excel automation instance and a workbook created from the given file, for counting,
 * naming, checking and deleting worksheets. Workbooks.Add uses the file as a template, so changes
 * land in a new unsaved workbook unless Close saves it to filePath. Close must come last: it sets
 * both fields to null, and every other member dereferences them.
 */
using System;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;

namespace CalroLix
{
    public class ExcelInfo
    {
        /// <summary>
        /// Public fields that Close sets to null; any call made after Close throws.
        /// </summary>
        public Microsoft.Office.Interop.Excel.Application myExcel = null;
        public Microsoft.Office.Interop.Excel.Workbook myWorkBook = null;
        public ExcelInfo(string path)
        {
            // Starts a separate Excel process through COM. That process stays alive until Close
            // calls Quit.
            myExcel = (Microsoft.Office.Interop.Excel.Application)System.Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));

            myWorkBook = myExcel.Workbooks.Add(path);
        }

        public int GetWorkSheetCount()
        {
            return myWorkBook.Worksheets.Count;
        }

        /// <summary>
        /// Worksheets indexes are 1-based, as in all Excel collections.
        /// </summary>
        public string GetWorkSheetName(int index)
        {
            return myWorkBook.Worksheets[index].Name;
        }

       /// <summary>
        /// 判断sheet是否可见
       /// </summary>
       /// <param name="index"></param>
       /// <returns></returns>
        public bool IsWorkSheetHidden(int index)
        {
            // Returns true for both hidden and very hidden sheets, because anything other than
            // xlSheetVisible counts as hidden.
            return myWorkBook.Worksheets[index].Visible == XlSheetVisibility.xlSheetVisible?false:true;
        }

        public void DeleteSheet(int sheetNum)
        {
            // Alerts are turned off so Excel deletes without a confirmation prompt. If Delete
            // throws, they stay off.
            myExcel.DisplayAlerts = false;
            myWorkBook.Worksheets[sheetNum].Delete();
            myExcel.DisplayAlerts = true;
        }

        /// <summary>
        /// Like the index overload, this turns alerts off while deleting, so no confirmation prompt appears.
        /// </summary>
        public void DeleteSheet(string sheetName)
        {
            myExcel.DisplayAlerts = false;
            myWorkBook.Worksheets[sheetName].Delete();
            myExcel.DisplayAlerts = true;
        }

        public void Close(bool isSave, string filePath)
        {
            // Closes the workbook, saving to filePath only when isSave is true, then quits the
            // Excel process.
            myWorkBook.Close(isSave, filePath, Type.Missing);

            myExcel.Quit();

            myWorkBook = null;
            myExcel = null;
            GC.Collect();
        }
    }
}
