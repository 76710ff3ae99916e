/*
 * Static helpers that drive Excel through COM to print workbooks and to move or delete sheets.
 * Each method starts its own Excel instance and closes it before returning; they share no state.
 * MoveSheet and DeleteExcelSheet open the file in place, save it, then close without saving, quit
 * and kill the Excel process by its window handle. They swallow every exception and return false.
 * PrintExcelTest instead rethrows after closing. AutoPrint and PrintExcelTest build a new workbook
 * from the file, so the file itself is never changed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using mExcel = Microsoft.Office.Interop.Excel;
using System.Reflection;

namespace CalroLix
{
    public static class PrintExcel
    {
        /// <summary>
        /// Maps a window handle to the id of the process that owns it. KillExcel and PrintExcelTest
        /// use it to find the process behind an Excel instance's Hwnd.
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int ProcessId);
        /// <summary>
        /// Prints one copy of a new workbook built from the file, with the other PrintOutEx
        /// arguments at their defaults. The file itself is untouched, and the workbook is discarded
        /// unsaved.
        /// </summary>
        public static void AutoPrint(string path)
        {
            //打开Excel
            Microsoft.Office.Interop.Excel.Application excelApp = (Microsoft.Office.Interop.Excel.Application)System.Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));

            //添加一个工作簿，并赋值给wbk
            Microsoft.Office.Interop.Excel.Workbook wbk = excelApp.Workbooks.Add(path);

            //打印一份
            wbk.PrintOutEx(Type.Missing, Type.Missing, 1, Type.Missing, Type.Missing,Type.Missing,Type.Missing
                           ,Type.Missing, Type.Missing);

            //关闭excel窗口，不保存
            wbk.Close(false, Type.Missing, Type.Missing);
            // Quit comes after Close; the references are then dropped and a collection forced so
            // the runtime can release its COM wrappers.
            excelApp.Quit();
            wbk = null;
            excelApp = null;
            GC.Collect();
            
        }

        /// <summary>
        /// 移动表格
        /// </summary>
        /// <param name="pExcelPath"></param>
        /// <param name="pSourceSheetName"></param>
        /// <param name="pTargetSheetName"></param>
        /// <returns></returns>
        public static bool MoveSheet(string pExcelPath, string pSourceSheetName, string pTargetSheetName)
        {
                // Puts the source sheet directly before the target sheet and saves the file. It
                // still returns true when either name is not found, because then no move is made
                // but the save still runs.
                Microsoft.Office.Interop.Excel.Application excelApp = null;
                Microsoft.Office.Interop.Excel._Workbook excelWorkBook = null;
                try
                {
                    //异常时可以对调用者透明，不中断程序的执行
                    Object missing = System.Reflection.Missing.Value;

                    excelApp = (Microsoft.Office.Interop.Excel.Application)System.Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));

                    if (excelApp == null)
                    {
                       throw new Exception();
                    }
                    excelApp.Visible = false;
                    // Open, unlike Workbooks.Add, edits the file itself, so the Save below
                    // overwrites pExcelPath.
                    excelWorkBook = excelApp.Workbooks.Open(pExcelPath, missing, missing, missing, missing, missing,missing, missing, missing, missing, missing, missing, missing, missing, missing);
                    excelWorkBook.EnableAutoRecover = false;

                    Microsoft.Office.Interop.Excel.Worksheet sourceSheet = null;
                    Microsoft.Office.Interop.Excel.Worksheet targetSheet = null;

                    List<string> visibleSheetNames = new List<string>();
                    // Every hidden sheet is made visible before the move, and its name is recorded
                    // so it can be hidden again afterwards. If a sheet is not a worksheet, the
                    // cast throws and the method returns false.
                    for (int i = excelWorkBook.Sheets.Count; i >= 1; i--)
                    {
                        Microsoft.Office.Interop.Excel.Worksheet excelSheet = (Microsoft.Office.Interop.Excel.Worksheet)excelWorkBook.Sheets[i];
                        
                        if (excelWorkBook.Worksheets[i].Visible != Microsoft.Office.Interop.Excel.XlSheetVisibility.xlSheetVisible)
                        {
                            excelWorkBook.Worksheets[i].Visible = Microsoft.Office.Interop.Excel.XlSheetVisibility.xlSheetVisible;
                            visibleSheetNames.Add(excelWorkBook.Worksheets[i].Name);
                        }
                        if (excelSheet.Name.Equals(pSourceSheetName))
                        {
                            sourceSheet = excelSheet;
                        }
                        else if (excelSheet.Name.Equals(pTargetSheetName))
                        {
                            targetSheet = excelSheet;
                        }
                    }
                    if (sourceSheet != null && targetSheet != null)
                    {
                        // Move with a Before argument places source just ahead of target. For
                        // example, order A,B,C with source C and target A becomes C,A,B.
                        sourceSheet.Move(targetSheet, System.Reflection.Missing.Value);
                    }
                    
                    // Sheets are found again by name rather than by position, because the move has
                    // shifted their indices. Each recorded sheet becomes xlSheetHidden, even one
                    // that was very hidden before.
                    for (int i = 1; i <= excelWorkBook.Sheets.Count; i++)
                    {
                        Microsoft.Office.Interop.Excel.Worksheet excelSheet = (Microsoft.Office.Interop.Excel.Worksheet)excelWorkBook.Sheets[i];
                        if (visibleSheetNames.Contains(excelSheet.Name))
                        {
                            excelSheet.Visible = Microsoft.Office.Interop.Excel.XlSheetVisibility.xlSheetHidden;
                        }
                    }

                    excelWorkBook.Save();
                    return true;
                }
                catch(Exception )
                {
                    return false;
                }
                finally
                {
                    //退出excel
                    try
                    {
                        // This runs on success and on failure alike; the workbook is closed here
                        // without saving.
                        if (excelWorkBook != null)
                        {
                            excelWorkBook.Close(false, Type.Missing, Type.Missing);
                            excelWorkBook = null;
                        }
                        if (excelApp != null)
                        {
                            // After Quit, KillExcel ends the process through its window handle.
                            // The empty catch below ignores a failure in either step.
                            excelApp.Quit();

                            //在这里是杀死Excel进程，解决上面有时多个Excle进程的问题
                            KillExcel(excelApp);
                        }
                    }
                    catch { };
                }
        }

        /// <summary>
        /// Handler for Excel's before-print event. It builds a default PrintDocument to get the
        /// default printer's name and passes that name, with mode value 3, to the duplex settings
        /// helper. The output text is ignored, and the ref flag is left unchanged.
        /// </summary>
        public static void excel_WorkbookBeforePrint(mExcel.Workbook mybook, ref bool b)
        {
            MyDuplexSettings.DuplexSettings pset = new MyDuplexSettings.DuplexSettings(); 
            System.Drawing.Printing.PrintDocument ppp = new PrintDocument();
            string fdss = string.Empty;
            pset.SetPrinterDuplex(ppp.PrinterSettings.PrinterName, 3, out fdss);

        }
        /// <summary>
        /// Prints part of a new workbook built from excelFileName on pd's printer. iFlag 1 prints
        /// pages 1 to 4; any other value prints page 5 only. Each case prints one collated copy.
        /// </summary>
        public static void PrintExcelTest(string excelFileName, PrintDocument pd, int iFlag)
        {
            // This first instance is used only to find its own process id. The loop below kills
            // the EXCEL process with that id, and a second instance does the printing.
            Microsoft.Office.Interop.Excel.Application app = (Microsoft.Office.Interop.Excel.Application)System.Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
            int appProcessId = 0;
            GetWindowThreadProcessId(new IntPtr(app.Hwnd), out appProcessId);
            Process[] excelProcesses = Process.GetProcessesByName("EXCEL");
            for (int i = 0; i < excelProcesses.Length; i++)
            {
                if (excelProcesses[i].Id == appProcessId)
                    excelProcesses[i].Kill();
            }
            object missing = System.Reflection.Missing.Value;
            mExcel.Application appExcel = null;
            mExcel.Workbook mybook = null;

            try
            {
                appExcel =(mExcel.Application)System.Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                // Add builds a new workbook from the file, so printing never changes the file.
                mybook = appExcel.Workbooks.Add(excelFileName);
                if (iFlag == 1)
                {
                    //活动表打印
                    object[] bbodys =null;
                    try
                    {
                          bbodys = new object[8];
                         bbodys[0] = 1;          // From
                         bbodys[1] = 4;          //To
                        bbodys[2] = 1; //Copies
                        bbodys[3] = missing; //Preview
                        bbodys[4] = pd.PrinterSettings.PrinterName; //ActivePrinter
                        bbodys[5] = missing; //PrintToFile
                         bbodys[6] = true;//Collate
                        bbodys[7] = missing; //PrToFileName
                   
                        // Calls PrintOut by late binding, passing the eight values positionally in
                        // the order labelled above: From, To, Copies, Preview, ActivePrinter,
                        // PrintToFile, Collate, PrToFileName.
                        mybook.GetType().InvokeMember("PrintOut", BindingFlags.InvokeMethod, null, mybook, bbodys);
                       
                    }
                    catch (Exception exx)
                    {
                        throw exx;
                    }
                    
                }
                else
                {
                    //一些表格在一个excel里   
                    object[] body = null;
                    try
                    {
                        body= new object[8];
                        // Here From and To are both 5, so only the fifth page is printed.
                        body[0] = 5;          // From
                        body[1] = 5;          //To
                        body[2] = 1; //Copies
                        body[3] = missing; //Preview
                        body[4] = pd.PrinterSettings.PrinterName; //ActivePrinter
                        body[5] = missing; //PrintToFile
                        body[6] = true;//Collate
                        body[7] = missing; //PrToFileName
                        
                        mybook.GetType().InvokeMember("PrintOut", BindingFlags.InvokeMethod, null, mybook, body);
                      
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
             
           }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs even when printing throws. The workbook is closed unsaved and Excel quit
                // before the exception reaches the caller.
                if (mybook != null)
                {
                    (mybook as mExcel.Workbook).Close(false, Type.Missing, Type.Missing);
                }
                if (appExcel != null)
                {
                    (appExcel as mExcel.Application).Quit();
                }
                mybook = null;
                appExcel = null;
                GC.Collect();
            }
        }

        private static void PrintNarcotic(object sender, PrintPageEventArgs e)
        {
            e.HasMorePages = true;
        }

        /// <summary>
        /// 杀死Excle进程
        /// </summary>
        /// <param name="theApp"></param>
        private static void KillExcel(Microsoft.Office.Interop.Excel.Application theApp)
        {
            // Hwnd is read before the try, so a failure there escapes to the caller. Both callers
            // run this inside a try with an empty catch.
            int id = 0;
            IntPtr t = new IntPtr(theApp.Hwnd);   //获取Excel句柄   
            Process excelProcess = null;

            try
            {
                GetWindowThreadProcessId(t, out id);
                // GetProcessById throws when no process has the id, for example if Excel has
                // already exited; the empty catch absorbs it.
                excelProcess = Process.GetProcessById(id);
                if (excelProcess != null)
                {
                    excelProcess.Kill();
                    excelProcess.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 移动删除表格
        /// </summary>
        /// <param name="pExcelPath"></param>
        /// <param name="pSheetName"></param>
        /// <returns></returns>
        public static bool DeleteExcelSheet(string pExcelPath, string pSheetName)
        {
            // Deletes every visible sheet except the one named pSheetName, then saves the file.
            // Hidden sheets are always kept, and the name match is exact and case-sensitive. Any
            // exception, including a failure to open, delete or save, returns false.
            Microsoft.Office.Interop.Excel.Application excelApp = null;
            Microsoft.Office.Interop.Excel._Workbook excelWorkBook = null;
            try
            {
                Object missing = System.Reflection.Missing.Value;

                excelApp = (Microsoft.Office.Interop.Excel.Application)System.Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));

                if (excelApp == null)
                {
                    throw new Exception();
                }
                excelApp.Visible = false;
                excelWorkBook = excelApp.Workbooks.Open(pExcelPath, missing, missing, missing
                    , missing, missing, missing, missing, missing, missing
                    , missing, missing, missing, missing, missing);
                excelWorkBook.EnableAutoRecover = false;

                Microsoft.Office.Interop.Excel.Sheets sheets = excelWorkBook.Sheets;
                // Walking from the last index down means deleting sheet i does not shift the
                // indices of the sheets still to visit.
                for (int i = excelWorkBook.Sheets.Count; i >= 1; i--)
                {
                    Microsoft.Office.Interop.Excel._Worksheet excelSheet = (Microsoft.Office.Interop.Excel._Worksheet)sheets[i];
                    if (excelSheet.Visible != Microsoft.Office.Interop.Excel.XlSheetVisibility.xlSheetVisible)
                    {
                        continue;
                    }
                    // If no visible sheet has this name, every visible sheet becomes a deletion
                    // target.
                    if (excelSheet.Name.Equals(pSheetName))
                    {
                        continue;
                    }
                    else
                    {
                        // Alerts are turned off around each Delete so no confirmation dialog
                        // blocks the invisible instance.
                        excelApp.DisplayAlerts = false;
                        excelSheet.Delete();
                        excelApp.DisplayAlerts = true;
                    }
                }

                // Saves to pExcelPath, because the workbook was opened rather than built from a
                // template.
                excelWorkBook.Save();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                //退出excel
                try
                {
                    if (excelWorkBook != null)
                    {
                        // The workbook is closed here without saving.
                        excelWorkBook.Close(false, Type.Missing, Type.Missing);
                        excelWorkBook = null;
                    }
                    if (excelApp != null)
                    {
                        // Quit, then KillExcel ends the process by its window handle. Errors from
                        // either step are swallowed by the empty catch.
                        excelApp.Quit();

                        //在这里是杀死Excel进程，解决上面有时多个Excle进程的问题
                        KillExcel(excelApp);
                    }
                }
                catch { };
            }
        }
    }
}
