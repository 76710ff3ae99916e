/*
 * Drives Excel through COM interop and the Windows shell to print workbooks and PDFs, convert
 * .xls/.xlsx files to PDF, and save workbooks in another Excel format. ConvertToPDF validates the
 * path and extension. ConvertFromExcelToPdf then chooses between automating an Excel instance and
 * AsposeHelper according to GlobalParam.Instance.EnabledAsposePreview, and CheckOfficeComponents
 * skips its Office checks under the same flag. The two COM paths, ConvertFromExcelByExcel and
 * SaveAs, follow one pattern: open with alerts off, do the work, then close, quit, kill the
 * process through KillExcel and run the garbage collector. The static extension lists match
 * case-sensitively, so callers lower-case extensions before looking them up.
 */
namespace Cal2.Wpf.Business
{
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Util;
    using Cal2.Wpf.Business.Helper;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing.Printing;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows;
    using Excel = Microsoft.Office.Interop.Excel;

    public partial class OfficeHelper
    {
        /// <summary>
        /// Win32 call that returns the id of the thread owning hWnd and writes the owning process
        /// id to ProcessId; KillExcel uses only the process id.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "GetWindowThreadProcessId")]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int ProcessId);

        /// <summary>
        /// Prints the workbook on the default printer without showing Excel. Workbooks.Add with a
        /// path creates a new workbook based on that file rather than opening the file itself, and
        /// Close(false) then discards that new workbook without saving.
        /// </summary>
        public static void PrintExcel(string path)
        {

            Excel._Application excelApp = new Excel.Application();
            Excel._Workbook excelWorkBook = excelApp.Workbooks.Add(path);
            // The third argument is Copies, so one copy is printed; every other argument takes
            // Excel's default.
            excelWorkBook.PrintOutEx(Missing.Value, Missing.Value, 1, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            excelWorkBook.Close(false, Missing.Value, Missing.Value);
            excelApp.Quit();
            // Dropping the references before GC.Collect lets the runtime collect the COM wrappers
            // so the Excel process can end.
            excelWorkBook = null;
            excelApp = null;
            GC.Collect();
        }

        /// <summary>
        /// Hands the file to the shell's "print" verb, so the application registered for its
        /// extension does the printing; the verb needs UseShellExecute set to true. Returns true as
        /// soon as the process starts, not when printing finishes, and false after any exception,
        /// which ExceptionHelper handles first.
        /// </summary>
        public static bool PrintPDF(string path)
        {
            bool bRet = false;
            var excelProcess = new Process();
            try
            {
                ProcessStartInfo info = new ProcessStartInfo
                {
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = true,
                    Verb = "print",
                    FileName = path
                };
                excelProcess.StartInfo = info;
                excelProcess.Start();

                bRet = true;
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, false);
                bRet = false;
            }
            finally
            {
                // Disposing the Process object only releases its handle; the started application
                // keeps running and printing.
                excelProcess.Dispose();
            }
            return bRet;
        }



        /// <summary>
        /// The path must be non-blank and name an existing file, and its lower-cased extension must
        /// be convertible; of those, only .xls and .xlsx reach ConvertFromExcelToPdf. For example
        /// "Report.XLSX" becomes ".xlsx" and is converted, while "Memo.docx" passes
        /// IsConvertableFilePath but still returns false. On success resultFilePath holds the PDF
        /// path beside the source.
        /// </summary>
        public static bool ConvertToPDF(string sourceFilePath, ref string resultFilePath)
        {
            if (!IsValidFilePath(sourceFilePath))
                return false;

            string targetExtension = Path.GetExtension(sourceFilePath).ToLower();

            if (!IsConvertableFilePath(sourceFilePath))
                return false;
            if (excelExtensions.Contains(targetExtension))
                return ConvertFromExcelToPdf(sourceFilePath, ref resultFilePath);
            else
                return false;
        }

        /// <summary>
        /// Both branches set resultFilePath to the source path with its extension changed to .pdf
        /// and report success as a bool.
        /// </summary>
        public static bool ConvertFromExcelToPdf(string sourceFilePath, ref string resultFilePath)
        {
            if (!GlobalParam.Instance.EnabledAsposePreview)
            {
                return ConvertFromExcelByExcel(sourceFilePath, ref resultFilePath);
            }
            else
            {
                return ConvertFromExcelByAspose(sourceFilePath, ref resultFilePath);
            }
        }

        /// <summary>
        /// Opens the workbook in a hidden Excel instance and exports it as a standard-quality PDF
        /// beside the source. Each failure is logged and shown in a message box before false is
        /// returned, and true is reached only when the export raised nothing. The finally block
        /// tears the instance down in every case except a thread abort.
        /// </summary>
        private static bool ConvertFromExcelByExcel(string sourceFilePath, ref string resultFilePath)
        {
            var dtStart = DateTime.Now;

            var isThreadAbort = false;

            // resultFilePath is set before anything can fail, so callers see the intended PDF path
            // even when the method returns false.
            resultFilePath = Path.ChangeExtension(sourceFilePath, ".pdf");

            //xlTypePDF and xlQualityStandard are the defaults if you omit them
            var xlFixedFormat = Excel.XlFixedFormatType.xlTypePDF;
            var xlFixedQuality = Excel.XlFixedFormatQuality.xlQualityStandard;
            var ipdf = false;
            // Passed as IgnorePrintAreas, the fifth ExportAsFixedFormat argument; true exports the
            // whole sheets instead of only their defined print areas.
            var ignorePrintError = true;
            // Passed as IncludeDocProperties, the fourth argument; OpenAfterPublish, the eighth,
            // gets ipdf, so the PDF is not opened in a viewer.
            var openAfterPublish = true;

            Excel.Application excelApp = null;
            Excel.Workbook workBook = null;

            try
            {
                // With DisplayAlerts off, Excel does not wait on dialog prompts while it runs
                // unseen.
                excelApp = new Excel.Application
                { DisplayAlerts = false };

                // The value 1 passed as UpdateLinks, the second Open argument.
                var updateLinks = 1;
                workBook = excelApp.Workbooks.Open(sourceFilePath,
                    updateLinks,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing);
                // A null workbook returns false; finally still quits and kills Excel.
                if (workBook != null)
                {
                    try
                    {
                        workBook.ExportAsFixedFormat(
                              xlFixedFormat
                            , resultFilePath
                            , xlFixedQuality
                            , openAfterPublish
                            , ignorePrintError
                            , Type.Missing
                            , Type.Missing
                            , ipdf
                            , Type.Missing);

                    }
                    catch (System.ComponentModel.Win32Exception win32Ex)
                    {
                        Cal2Logger.Instance.Exception(win32Ex);
                        System.Windows.MessageBox.Show(string.Format("ErrorMessage:{0}\r\nErrorCode:{1}\r\nNativeErrorCode:{2}\r\n", win32Ex.Message, win32Ex.ErrorCode, win32Ex.NativeErrorCode));

                        return false;
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                        // The flag makes finally skip all COM cleanup while the thread is being
                        // aborted.
                        isThreadAbort = true;
                        return false;
                    }
                    catch (System.Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                        System.Windows.MessageBox.Show(string.Format("ErrorMessage:{0}", ex.Message));

                        return false;
                    }
                }
                else
                {
                    return false;
                }

            }
            catch (System.Threading.ThreadAbortException)
            {
                isThreadAbort = true;
                return false;
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(string.Format("ErrorMessage:{0}", ex.Message));
                Cal2Logger.Instance.Exception(ex);

                return false;
            }
            finally
            {
                // Cleanup order: close the workbook, quit Excel, kill its process by window handle
                // in case Quit left it alive, then collect twice so the COM wrappers' finalizers
                // run and release their references.
                if (!isThreadAbort)
                {
                    var dtEnd = DateTime.Now;
                    try
                    {
                        if (workBook != null)
                        {
                            workBook.Close(Missing.Value, Missing.Value, Missing.Value);

                            workBook = null;
                        }
                        if (excelApp != null)
                        {
                            excelApp.Quit();
                            excelApp.DisplayAlerts = true;

                            // KillExcel reads the window handle from excelApp, so it has to run
                            // before the reference is cleared.
                            KillExcel(excelApp);
                            excelApp = null;
                        }
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();
                    }
                    catch
                    {
                        // When any cleanup step throws, the fallback is to kill the Excel process
                        // directly.
                        if (excelApp != null)
                            KillExcel(excelApp);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the PDF through AsposeHelper without starting Excel. A missing source returns
        /// false. An existing PDF at the target is deleted first, and any exception, including one
        /// from that delete or from the save, returns false without being logged.
        /// </summary>
        private static bool ConvertFromExcelByAspose(string sourceFilePath, ref string resultFilePath)
        {
            resultFilePath = Path.ChangeExtension(sourceFilePath, ".pdf");

            try
            {
                if (!File.Exists(sourceFilePath))
                {
                    return false;
                }
                if (File.Exists(resultFilePath))
                {
                    File.Delete(resultFilePath);
                }

                AsposeHelper.SaveExcelToPDF(sourceFilePath, resultFilePath);
                return true;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Check the office components for excel module
        /// </summary>
        /// <returns>True, if everything is ok.
        /// false, if the machine doesn't install the office components</returns>
        public static bool CheckOfficeComponents(bool checkExcelComponenet, bool checkXls2PDFComponent = false)
        {
            // With Aspose previews enabled no Office installation is needed, so every check and
            // every prompt is skipped.
            if (GlobalParam.Instance.EnabledAsposePreview)
            {
                return true;
            }

            // Excel check: when Excel is not installed, a localized message is shown and false is
            // returned.
            if (checkExcelComponenet)
            {
                if (!Cal2.Util.OfficeHelper.IsExcelInstalled())
                {

                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                         string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CONNOTOPENEXCEL")));
                    return false;
                }
            }
            // PDF check: when preview export isn't supported, an Office 2007 install without the
            // PDF add-in gets a yes/no offer to install it and is checked again afterwards.
            // Declining returns false. Any other Office version gets the version-too-low message
            // and false.
            if (checkXls2PDFComponent)
            {
                if (!Cal2.Util.OfficeHelper.IsSupportACalPreviewCert())
                {
                    if (Cal2.Util.OfficeHelper.IsOffice2007AndNoInstallPDFCompoents())
                    {
                        if (MessageBoxResult.Yes == ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_OFFICENOTINSTALLPDFPLUGIN"))
                        {
                            Cal2.Util.OfficeHelper.InstallOffice2007PDFAndXPSComponent();

                            if (!Cal2.Util.OfficeHelper.IsSupportACalPreviewCert())
                                return false;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_OFFICEVERSIONTOOLOW");
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A new PrintDocument starts with the default printer's settings; duplex is set to the
        /// printer's default mode only when the printer reports that it can duplex.
        /// </summary>
        public static void ConfigDefaultPrinter()
        {
            PrintDocument pd = new PrintDocument();
            var printName = pd.PrinterSettings.PrinterName;
            if (pd.PrinterSettings.CanDuplex)
                pd.PrinterSettings.Duplex = Duplex.Default;
        }

        /// <summary>
        /// Finds the process that owns the Excel main window and kills it. Any failure in the
        /// lookup or the kill is ignored, for example when Quit has already ended the process and
        /// GetProcessById throws.
        /// </summary>
        public static void KillExcel(Excel.Application theApp)
        {
            int id = 0;
            IntPtr intptr = new IntPtr(theApp.Hwnd);
            System.Diagnostics.Process p = null;
            try
            {
                OfficeHelper.GetWindowThreadProcessId(intptr, out id);
                p = System.Diagnostics.Process.GetProcessById(id);
                if (p != null)
                {
                    p.Kill();
                    p.Dispose();
                }
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Opens openFilePath in a hidden Excel instance and saves it to saveToFilePath in the
        /// format named by saveToExtension. Opening, error reporting and teardown work as in
        /// ConvertFromExcelByExcel. A null, empty or unsupported extension returns false before
        /// Excel is started.
        /// </summary>
        public static bool SaveAs(string openFilePath, string saveToFilePath, string saveToExtension)
        {
            if (string.IsNullOrEmpty(saveToExtension))
            {
                return false;
            }

            // Prefixing a dot lets GetExtension take the last extension of whatever was passed.
            // For example "XLSX" gives ".XLSX", which is lower-cased to ".xlsx"; "backup.xls"
            // gives ".xls"; "pdf" falls to default and returns false.
            string targetExtension = "." + saveToExtension;
            string extension = Path.GetExtension(targetExtension).ToLower();
            var fileFormat = Excel.XlFileFormat.xlOpenXMLWorkbook;
            switch (extension)
            {
                case ".xls":
                    // xlWorkbookNormal writes the older binary workbook format used by .xls files.
                    fileFormat = Excel.XlFileFormat.xlWorkbookNormal;
                    break;
                case ".xlsx":
                    fileFormat = Excel.XlFileFormat.xlOpenXMLWorkbook;
                    break;
                default:
                    return false;
            }


            var dtStart = DateTime.Now;

            var isThreadAbort = false;

            Excel.Application excelApp = null;
            Excel.Workbook workBook = null;

            try
            {
                excelApp = new Excel.Application
                { DisplayAlerts = false };

                var updateLinks = 1;
                workBook = excelApp.Workbooks.Open(openFilePath,
                    updateLinks,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing);
                if (workBook != null)
                {
                    try
                    {
                        // xlNoChange keeps the workbook's access mode; the other arguments take
                        // Excel defaults.
                        workBook.SaveAs(saveToFilePath, fileFormat, Missing.Value, Missing.Value, Missing.Value,
                            Missing.Value, Excel.XlSaveAsAccessMode.xlNoChange, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);

                    }
                    catch (System.ComponentModel.Win32Exception win32Ex)
                    {
                        Cal2Logger.Instance.Exception(win32Ex);
                        System.Windows.MessageBox.Show(string.Format("ErrorMessage:{0}\r\nErrorCode:{1}\r\nNativeErrorCode:{2}\r\n", win32Ex.Message, win32Ex.ErrorCode, win32Ex.NativeErrorCode));

                        return false;
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                        isThreadAbort = true;
                        return false;
                    }
                    catch (System.Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                        System.Windows.MessageBox.Show(string.Format("ErrorMessage:{0}", ex.Message));

                        return false;
                    }
                }
                else
                {
                    return false;
                }

            }
            catch (System.Threading.ThreadAbortException)
            {
                isThreadAbort = true;
                return false;
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(string.Format("ErrorMessage:{0}", ex.Message));
                Cal2Logger.Instance.Exception(ex);

                return false;
            }
            finally
            {

                if (!isThreadAbort)
                {
                    var dtEnd = DateTime.Now;
                    try
                    {
                        if (workBook != null)
                        {
                            workBook.Close(Missing.Value, Missing.Value, Missing.Value);

                            workBook = null;
                        }
                        if (excelApp != null)
                        {
                            excelApp.Quit();
                            excelApp.DisplayAlerts = true;

                            KillExcel(excelApp);
                            excelApp = null;
                        }
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();
                    }
                    catch
                    {
                        if (excelApp != null)
                            KillExcel(excelApp);
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// These lists are compared with List.Contains, which is case-sensitive, so the entries are
        /// lower-case and callers must lower-case first (".XLS" would not match).
        /// </summary>
        private static List<string> wordExtensions = new List<string>() { ".doc", ".docx" };
        /// <summary>
        /// ConvertToPDF converts only extensions in this list; the Word and PowerPoint lists count
        /// as convertible but produce no PDF.
        /// </summary>
        private static List<string> excelExtensions = new List<string>() { ".xls", ".xlsx" };
        private static List<string> powerpointExtensions = new List<string>() { ".ppt", ".pptx" };

        private static bool IsConvertableFilePath(string sourceFilePath)
        {
            string targetExtension = Path.GetExtension(sourceFilePath).ToLower();
            return IsConvertableExtension(targetExtension);
        }

        /// <summary>
        /// Whether <paramref name="filePath"/> names a file that exists.
        /// </summary>
        private static bool IsValidFilePath(string filePath)
        {
            return !string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath);
        }

        /// <summary>
        /// Does no lower-casing itself, unlike IsConvertableFilePath, and expects the leading dot
        /// as Path.GetExtension returns it.
        /// </summary>
        public static bool IsConvertableExtension(string extension)
        {
            return wordExtensions.Contains(extension) ||
                   excelExtensions.Contains(extension) ||
                   powerpointExtensions.Contains(extension);
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty .tmp file on disk; the returned path only swaps
        /// that name's extension to .pdf, so it names a different file that does not exist yet.
        /// </summary>
        private static string GetTempPDFFilePath()
        {
            string tempPath = Path.GetTempFileName();
            string pdfPath = Path.ChangeExtension(tempPath, ".pdf");
            return pdfPath;
        }

    }
}
