/*
 * Exports or prints calibration records, certificates or uncertainty evaluation records on a
 * background thread while a dialog shows progress text. A constructor takes one of two export
 * configurations, and Load sets the title and calls Start, which picks a worker method from
 * whichever configuration is non-null and, for calibration data, from the sheet type. Each worker
 * groups its items by template path, skips groups whose template file is missing, and hands the
 * groups or single items to an overload. The overload generates workbooks, converts them to PDF or
 * copies them into exportPath, stores the resulting path on each item, prints, logs and deletes
 * temporary files. The worker then requests the dialog close through the dispatcher, and
 * OnClosingWindow uses userCloseFlag to tell that close apart from one that happens while work is
 * still running, in which case it aborts the thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;
using System.Windows;

using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Core.Services;
using Cal2.Util;

using CalroLix;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Views;
using Cal2.Wpf.Business.Enums;
using Cal2.Wpf.Business.Helper;

namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// 导出数据的进度条
    /// </summary>
    public class ExportProgressViewModel : ViewModel
    {
        /// <summary>
        /// Worker thread created by Start and started once; Abort uses it when the window is closed
        /// before the worker finishes.
        /// </summary>
        private Thread generateThread;
        /// <summary>
        /// Copy of the calibration records from the certificate configuration; it stays null with
        /// the uncertainty constructor. Besides feeding ExportRecord, its Count decides single-file
        /// naming in the merged record overload and is the progress denominator in the certificate
        /// list overload.
        /// </summary>
        private ObservableCollection<CalibrationRecord> recordList;
        /// <summary>
        /// Filled only when the configuration's export type is Certificate; otherwise it stays
        /// null, and ExportCert reads it.
        /// </summary>
        private ObservableCollection<Certificate> certList;

        /// <summary>
        /// Filled only by the uncertainty constructor and read by ExportUncertaintyRecord.
        /// </summary>
        private ObservableCollection<DomainModel.Uncertainty.EvaluationDatas.UncertaintyEvaluationRecord> uncertaintyList;

        #region 属性

        /// <summary>
        /// 窗口关闭命令
        /// </summary>
        public IDelegateCommand OnClosingWindowCommand { get; private set; }
        /// <summary>
        /// 加载时初始化
        /// </summary>
        public IDelegateCommand LoadedCommand { get; private set; }

        /// <summary>
        /// Set once in Load from a localized string chosen by whether operationType is Print.
        /// </summary>
        private string _Title;
        /// <summary>
        /// 进度条总标题
        /// </summary>
        public string Title
        {
            // Title is read by bindings on the UI thread and written only from Load.
            get { return _Title; }
            set
            {
                // Goes through the base SetPropertyValue with the property name, unlike
                // BackupSuccessCount, which assigns directly.
                SetPropertyValue(ref _Title, value, "Title");
            }
        }

        /// <summary>
        /// Rewritten by the worker thread before each item or group is generated, using the
        /// localized prompt format and the running index.
        /// </summary>
        private string _PromptInfo;
        /// <summary>
        /// 提示文本
        /// </summary>
        public string PromptInfo
        {
            // Read by bindings while the worker thread keeps replacing the value.
            get { return _PromptInfo; }
            set
            {
                // Assigned from the worker thread, not the UI thread, each time progress moves on.
                SetPropertyValue(ref _PromptInfo, value, "PromptInfo");
            }
        }


        /// <summary>
        /// Reset to 0 when a worker starts, raised by one for each item or merged group whose
        /// workbook was generated, and set to -1 when a worker catches an exception. A value of 5
        /// therefore means five generated files, even if some of them failed to print.
        /// </summary>
        private int _BackupSuccessCount;
        /// <summary>
        /// 成功个数（备份）
        /// </summary>
        public int BackupSuccessCount
        {
            get { return _BackupSuccessCount; }
            // A plain assignment, with no SetPropertyValue call as Title and PromptInfo use.
            set { _BackupSuccessCount = value; }
        }


        /// <summary>
        /// 导出设置，不为null时使用它
        /// 和UncertaintyExportConfig二选一
        /// </summary>
        public CertificateExportConfigViewModel ExportConfig { get; private set; }


        /// <summary>
        /// 不确定度导出设置
        /// 和ExportConfig二选一
        /// </summary>
        public UncertaintyExportConifgViewModel UncertaintyExportConfig { get; private set; }


        /// <summary>
        /// Copied from the configuration; its ID is compared with SaveFormatType.PDF.ID to choose
        /// PDF conversion whenever several items are exported into a directory.
        /// </summary>
        private Cal2.Wpf.Business.Enums.SaveFormatType _ExportFormat;
        #endregion

        #region Field
        /// <summary>
        /// Stays false until a worker finishes or fails; it is set to true just before CloseDialog,
        /// so OnClosingWindow aborts the thread only for a close that arrives while it is still
        /// false.
        /// </summary>
        private bool userCloseFlag = false;

        /// <summary>
        /// Overwritten by both constructors; the overloads branch on Export, Print and Preview, and
        /// their workbook-deletion steps also compare it with 0.
        /// </summary>
        private ExcelOperationType operationType = ExcelOperationType.Export;

        /// <summary>
        /// Taken from the configuration's UserTemplateFilePath. When only one item is handled it is
        /// used as a full file name, otherwise as a target directory.
        /// </summary>
        private string exportPath;

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="exportTemplateConfig"></param>
        public ExportProgressViewModel(CertificateExportConfigViewModel exportTemplateConfig)
        {

            //形成绑定
            LoadedCommand = new DelegateCommand(Load);
            // The command receives the window's CancelEventArgs, so OnClosingWindow can see the
            // close as it happens.
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);


            //数据初始化处理
            this.ExportConfig = exportTemplateConfig; //用于进度信息更新，使用exportTemplateConfig不如使用自身的exportList更简单。
            // Building a new ObservableCollection copies the list of references, so the records
            // are the same objects as the configuration's and the paths set on them later are
            // visible through it.
            this.recordList = new ObservableCollection<CalibrationRecord>(exportTemplateConfig.ExportingCalibrationRecordList);
            // Compared by ID; for Record exports certList stays null, and Start never routes that
            // case to ExportCert.
            if (exportTemplateConfig.ExportType.ID == SheetType.Certificate.ID)
                this.certList = new ObservableCollection<Certificate>(exportTemplateConfig.ExportingCertificateList);
            this.operationType = exportTemplateConfig.OperationType;
            // exportPath, the operation type and the format come from the same configuration that
            // Start later inspects, so all three agree with the worker that runs.
            this.exportPath = exportTemplateConfig.UserTemplateFilePath;
            // The format is read once here; later changes on the configuration do not reach a
            // worker that is already running.
            this._ExportFormat = exportTemplateConfig.SelectedExportFormat;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ExportProgressViewModel(UncertaintyExportConifgViewModel uncertaintyExportConfig)
        {
            //形成绑定
            LoadedCommand =  new DelegateCommand(Load);
            // The closing command is wired the same way as in the other constructor, so an early
            // close also aborts an uncertainty export.
            OnClosingWindowCommand =  new DelegateCommand<CancelEventArgs>(OnClosingWindow);


            // ExportConfig stays null in this constructor, which is what makes Start choose
            // ExportUncertaintyRecord.
            this.UncertaintyExportConfig = uncertaintyExportConfig;
            // The items are copied into a new collection; recordList and certList stay null here.
            this.uncertaintyList = new ObservableCollection<DomainModel.Uncertainty.EvaluationDatas.UncertaintyEvaluationRecord>(uncertaintyExportConfig.ExportingUncertaintyRecordList);
            // The operation type, path and format play the same roles for uncertainty records as
            // for certificates.
            this.operationType = uncertaintyExportConfig.OperationType;
            this.exportPath = uncertaintyExportConfig.UserTemplateFilePath;
            this._ExportFormat = uncertaintyExportConfig.SelectedExportFormat;

        }

        #endregion

        #region 方法

        /// <summary>
        /// 加载时初始化（不同操作顺序）
        /// 线程异常处理：
        /// 线程中方法的异常要捕获，不然线程会停止消失（导致窗体不正常关闭、报表处理不正常）
        /// </summary>
        private void Load()
        {
            //初始化（只初始化一次，否则关闭窗体会多次处理）
            if (operationType == ExcelOperationType.Print)
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PRINTRECORD");
            else
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTRECORD");

            // Start runs only after the title is set, so the dialog shows its heading before the
            // first progress text arrives.
            Start();

        }


        /// <summary>
        /// 启动线程
        /// </summary>
        public void Start()
        {

            //调用导出
            if (ExportConfig != null)
            {
                // A Record export runs ExportRecord and a Certificate export runs ExportCert; both
                // compare IDs rather than instances.
                if (ExportConfig.ExportType.ID == SheetType.Record.ID)
                {
                    // The parameterless ExportRecord is the entry point; it later calls the two
                    // private overloads.
                    generateThread = new Thread(new ThreadStart(this.ExportRecord));
                }
                else if (ExportConfig.ExportType.ID == SheetType.Certificate.ID)
                {
                    // ExportCert reads certList, which the constructor filled only for this sheet
                    // type.
                    generateThread = new Thread(new ThreadStart(this.ExportCert));
                }
            }
            else if (UncertaintyExportConfig != null)
            {
                // This branch is reached only when ExportConfig is null, that is, after the
                // uncertainty constructor.
                generateThread = new Thread(new ThreadStart(this.ExportUncertaintyRecord));
            }

            //启动线程
            generateThread.IsBackground = true;
            // Called after the thread is created but before it starts, so any culture it applies
            // is already in place when the worker reads its first localized string.
            LanguageHelper.Instance.SetNonUIThreadCulture(generateThread);

            // Because IsBackground is true, this thread does not keep the process alive once the
            // foreground threads end.
            generateThread.Start();
        }

        #region 成绩单导出

        /// <summary>
        /// 导出数据
        /// </summary>
        public void ExportRecord()
        {
            // All exceptions are caught here because the worker has no other handler. A
            // ThreadAbortException from Abort is caught separately, so an early close neither logs
            // an error nor shows a message box.
            try
            {
                // Counting restarts for this run; the overloads increment it.
                BackupSuccessCount = 0;

                // Keyed only by the UUT type and configuration ID (plus the task when grouping by
                // task), not by template, so records from different merge templates with the same
                // key share one list and one merged file.
                var mergedRecordDic = new Dictionary<string, List<CalibrationRecord>>();
                var unmergedRecordList = new List<CalibrationRecord>();

                // Records whose template path is null or names a missing file are skipped at the
                // next step; they are never generated, never counted in totalCount, and keep their
                // old RecordFilePath.
                var query = recordList.GroupBy(r => r.CertificateTemplateFilePath);

                foreach (var g in query)
                {
                    // File.Exists returns false rather than throwing for unusable paths, so such
                    // groups are skipped silently.
                    if (g.Key == null || !File.Exists(g.Key))
                        continue;


                    //判断当前模板是否属于批量打印模板
                    if (InitialFunctionHelper.IsMergeExportTemplate(g.Key, SheetType.Record))
                    {
                        // Every record of a merge template is placed into a bucket; each bucket
                        // later becomes one workbook.
                        foreach (var r in g)
                        {
                            // The key is built fresh for each record so the task setting can
                            // change its shape.
                            string appMarks = String.Empty;
                            if (GlobalParam.Instance.IsGroupByTask)
                            {
                                // A blank task ID becomes "NULL" so records without a task still
                                // group together; for UUTTypeID 3, configuration 17 and no task
                                // the key is "3-17-NULL".
                                string taskID = String.IsNullOrWhiteSpace(r.TemperatureTaskID) ? "NULL" : r.TemperatureTaskID;
                                appMarks = string.Format("{0}-{1}-{2}", r.UUTConfiguration.UUTTypeID.ToString(), r.UUTConfiguration.ID, taskID);
                            }
                            else
                            {
                                // Without task grouping the same record gets the key "3-17", so
                                // all its tasks merge into one file.
                                appMarks = string.Format("{0}-{1}", r.UUTConfiguration.UUTTypeID.ToString(), r.UUTConfiguration.ID);
                            }
                            // The first record with a key creates the list, and later records with
                            // that key are appended in their original order.
                            if (!mergedRecordDic.ContainsKey(appMarks))
                                mergedRecordDic.Add(appMarks, new List<CalibrationRecord> { r });
                            else
                                mergedRecordDic[appMarks].Add(r);
                        }
                    }
                    else
                    {
                        // Records of non-merge templates are each exported to their own file by
                        // the list overload.
                        unmergedRecordList.AddRange(g.ToList<CalibrationRecord>());
                    }

                }

                // certIndex is passed by ref to both overloads so the numbering continues across
                // them. With 2 merged buckets and 5 single records, totalCount is 7 and the
                // prompts run "1/7" through "7/7".
                int certIndex = 0;
                // Each bucket counts once, however many records it holds.
                int totalCount = mergedRecordDic.Count + unmergedRecordList.Count;

                if (mergedRecordDic.Count > 0)
                {
                    // Merged buckets are handled first, so their files take the low progress
                    // numbers.
                    this.ExportRecord(mergedRecordDic, totalCount, ref certIndex);
                }

                if (unmergedRecordList.Count > 0)
                {
                    // The same totalCount is passed here so the denominator stays fixed.
                    this.ExportRecord(unmergedRecordList, totalCount, ref certIndex);
                }


                #region 关闭窗体
                // Set before the close request so the resulting window-closing call sees true and
                // does not abort the thread that is making it.
                userCloseFlag = true;
                // The dialog closes with true even if some items were skipped or failed to print
                // inside the overloads.
                CloseDialog(true);
                #endregion

            }
            catch (ThreadAbortException)
            {
                // The user closed the dialog; the close request has already been raised.
            }
            catch (Exception ex)
            {
                // -1 replaces whatever partial count had been reached, so callers cannot tell how
                // many files were written before the failure.
                BackupSuccessCount = -1;//表示失败.

                // The exception is logged before the dialog closes, so the log keeps it even if
                // showing the message fails.
                Cal2Logger.Instance.Exception(ex);

                #region 关闭窗体
                // The flag is raised before closing, as on success, so the close does not abort
                // the thread.
                userCloseFlag = true;
                CloseDialog(false);
                #endregion


                // The message box is shown through DispatcherInvoke, as CloseDialog does, after
                // the close request has been queued.
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowError(ex.Message);
                });

            }
        }

        /// <summary>
        /// 导出基于模板合并打印的记录
        /// </summary>
        /// <param name="recordList"></param>
        /// <param name="certIndex"></param>
        private void ExportRecord(Dictionary<string, List<CalibrationRecord>> mergedRecords, int totalCount, ref int certIndex)
        {
            // In Print mode the settings dialog is shown by this overload and again by the list
            // overload, so a run with both kinds of records asks twice. Any result without the
            // Print flag returns at once, leaving these buckets unprocessed and unlogged.
            PdfPrintDialog printDialog = null;
            string promptFormat;
            if (operationType == ExcelOperationType.Print)
            {
                printDialog = PrintHelper.ShowCertificatePrintSettingsDialog();
                if (!printDialog.PrintDialogResult.HasFlag(PrintDialogResult.Print))
                    return;
                promptFormat = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PRINTINFO");
            }
            else
            {
                promptFormat = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTINFO");
            }

            // Holds only the first record of each bucket that was exported or printed
            // successfully; the logging and print-status updates after the loop use it.
            List<CalibrationRecord> handledRecords = new List<CalibrationRecord>();

            foreach (var mergedRecord in mergedRecords)
            {
                // Runs on a new collection built from the bucket's UUTInfo objects, before the
                // merged workbook is generated from the same records.
                SequencingService.SetCollectionSequence<UUTBaseInfo>(new ObservableCollection<UUTBaseInfo>
                  (mergedRecord.Value.Select(t => t.UUTInfo))
              );               

                // 显示进度  
                PromptInfo = string.Format(promptFormat, string.Format("{0}/{1}", ++certIndex, totalCount));

                // An empty or null result skips the bucket entirely: no path is assigned, nothing
                // is printed and the count does not rise.
                string excelFileName = CalibrationRecordHelper.GenerateMergeExcel(mergedRecord.Value);//没有必要写两份数据了

                // exportPath is treated as a directory unless the field recordList, meaning the
                // whole run rather than this bucket, holds exactly one record. Then "D:\out\r.pdf"
                // is split into the directory "D:\out" and the name "r.pdf".
                var backupFilePath = exportPath;
                //保存到自定义路径
                string fileFullName = string.Empty;
                if (recordList.Count == 1)
                {
                    backupFilePath = Path.GetDirectoryName(exportPath);
                    fileFullName = Path.GetFileName(exportPath);
                }
      

                // A bucket is processed further only when a workbook file name came back.
                if (!string.IsNullOrEmpty(excelFileName))
                {

                    if (operationType == ExcelOperationType.Export)
                    {
                        // In this overload the PDF choice comes only from the selected format,
                        // even when a single target file name was given.
                        if (this._ExportFormat.ID == SaveFormatType.PDF.ID)
                        {
                            // ConvertToPDF fills this by ref with the temporary PDF it created;
                            // its file name is used when no target name was split off.
                            string tempPdfFileName = string.Empty;
                            OfficeHelper.ConvertToPDF(excelFileName, ref tempPdfFileName);
                            backupFilePath = Path.Combine(backupFilePath,
                                string.IsNullOrEmpty(fileFullName) ? Path.GetFileName(tempPdfFileName) : fileFullName);

                            // Overwrites an existing file of the same name; the temporary PDF is
                            // then deleted, and failures of that deletion are ignored.
                            File.Copy(tempPdfFileName, backupFilePath, true);
                            try
                            {
                                FileSysHelper.DeleteFile(tempPdfFileName);
                            }
                            catch { }
                        }
                        else
                        {
                            // The copy keeps the generated workbook's own name unless a single
                            // target name was split off above.
                            backupFilePath = Path.Combine(backupFilePath, string.IsNullOrEmpty(fileFullName) ? Path.GetFileName(excelFileName) : fileFullName);

                            File.Copy(excelFileName, backupFilePath, true);
                        }

                        #region 赋值文件路径到CalibrationRecord实例
                        // All is used only to visit every record; the lambda always returns true
                        // and the if body is empty. Every record in the bucket gets the same path
                        // because they share one file.
                        if (mergedRecord.Value.All(t =>
                        {
                            t.RecordFilePath = backupFilePath;
                            return true;
                        }))
                            ;
                        #endregion
                    }
                    else
                    {
                        #region 赋值文件路径到CalibrationRecord实例
                        // For Print and Preview the records point at the generated workbook
                        // itself.
                        if (mergedRecord.Value.All(t =>
                        {
                            t.RecordFilePath = excelFileName;
                            return true;
                        }))
                            ;
                        #endregion
                    }

                    // Export and Print decide what is added to handledRecords; Preview adds
                    // nothing and so logs nothing.
                    if (operationType == ExcelOperationType.Export)
                    {
                        //导出成绩单的时候需要更新导出的记录
                        handledRecords.Add(mergedRecord.Value[0]);



                    }
                    else if (operationType == ExcelOperationType.Print)
                    {
                        //打印成绩单
                        try
                        {
                            // Prints the first record's path, which in Print mode is the generated
                            // workbook. An exception is handled per bucket, the loop continues,
                            // and that bucket is not added to handledRecords.
                            PrintHelper.PrintPDF(mergedRecord.Value[0].RecordFilePath, printDialog);
                            handledRecords.Add(mergedRecord.Value[0]);
                        }
                        catch (System.Exception ex)
                        {
                            Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex, false, true);
                        }

                    }
                    //删除生成的表格文件
                    if (operationType == 0 || operationType == ExcelOperationType.Print)
                    {
                        // Runs when operationType is Print or has the enum's zero value; in Export
                        // mode the workbook is kept after copying. Deletion errors are ignored.
                        try
                        {
                            FileSysHelper.DeleteFile(excelFileName);
                        }
                        catch { }
                    }

                    // Counts every generated bucket, including those whose printing failed.
                    BackupSuccessCount++;
                }
                
            }

            //导出成绩单的时候需要更新导出的记录
            if (operationType == ExcelOperationType.Export)
            {
                // One log call covers all handled buckets after the loop, rather than one call per
                // bucket.
                CalibrationRecordHelper.AddCalRecordLog(handledRecords, "LANG_MODULE_CERTIFICATE_EXPORTRECORD");
            }
            else if (operationType == ExcelOperationType.Print)
            {
                //打印成绩单,添加日志
                CalibrationRecordHelper.AddCalRecordLog(handledRecords, "LANG_MODULE_CERTIFICATE_PRINTRECORD");

                #region 更新打印状态
                // Only buckets printed without an exception have their print status updated.
                CalibrationDataDAO.UpdatePrintStatus(new ObservableCollection<CalibrationRecord>(handledRecords), true, false, false);
                #endregion


            }
        }



        /// <summary>
        /// 导出包含GenerateTypeID数据的记录
        /// </summary>
        /// <param name="recordList"></param>
        /// <param name="certIndex"></param>
        private void ExportRecord(List<CalibrationRecord> recordList, int totalCount, ref int certIndex)
        {
            // The print settings dialog is shown again here, independently of the merged overload.
            PdfPrintDialog printDialog = null;
            string promptFormat;
            if (operationType == ExcelOperationType.Print)
            {
                printDialog = PrintHelper.ShowCertificatePrintSettingsDialog();
                if (!printDialog.PrintDialogResult.HasFlag(PrintDialogResult.Print))
                    return;
                promptFormat = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PRINTINFO");
            }
            else
            {
                promptFormat = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTINFO");
            }

            // Every path is cleared before generation, so a record whose workbook fails to
            // generate ends with an empty RecordFilePath.
            recordList.ForEach(r => r.RecordFilePath = "");

            // Collects records that were exported, or printed without an exception, for the
            // logging after the loop.
            List<CalibrationRecord> handledRecords = new List<CalibrationRecord>();

            // Each record produces its own workbook and its own progress step.
            foreach (var record in recordList)
            {

                // 显示进度  
                PromptInfo = string.Format(promptFormat, string.Format("{0}/{1}", ++certIndex, totalCount));

                // An empty result skips this record without counting it.
                string excelFileName = CalibrationRecordHelper.GenerateExcel(record);//没有必要写两份数据了

                #region 显示错误信息
                if (!string.IsNullOrEmpty(excelFileName))
                {

                    // Except in Preview, the workbook is reopened, its "Initial" hidden area is
                    // processed, and it is written back to the same file before it is copied or
                    // printed.
                    if (operationType != ExcelOperationType.Preview)
                    {
                        ExcelBuilderAdapter excelAdapterBuilder = new ExcelBuilderAdapter();
                        excelAdapterBuilder.InitializeWorkbook(excelFileName);

                        InitialFunctionHelper.InitialHiddenArea(excelAdapterBuilder, "Initial");

                        excelAdapterBuilder.WriteToFile(excelFileName);
                    }

                    //保存到自定义路径
                    if (recordList.Count() == 1)
                    {
                        // With exactly one record in this list, exportPath is the full target
                        // file. The PDF choice uses an ordinal, case-sensitive extension match, so
                        // "r.PDF" takes the copy branch.
                        if (operationType == ExcelOperationType.Export)
                        {
                            if (Path.GetExtension(exportPath) == ".pdf")
                            {
                                string tempPdfFileName = string.Empty;
                                OfficeHelper.ConvertToPDF(excelFileName, ref tempPdfFileName);
                                File.Copy(tempPdfFileName, exportPath, true);
                                try
                                {
                                    FileSysHelper.DeleteFile(tempPdfFileName);
                                }
                                catch { }
                            }
                            else
                            {
                                // The workbook is copied to exportPath under whatever extension
                                // that path carries.
                                File.Copy(excelFileName, exportPath, true);
                            }

                            #region 赋值文件路径到CalibrationRecord实例
                            // The record now points at the user's chosen file rather than the
                            // temporary workbook.
                            record.RecordFilePath = exportPath;
                            #endregion
                        }
                        else
                        {
                            #region 赋值文件路径到CalibrationRecord实例
                            // For Print and Preview the record points at the generated workbook,
                            // which Print later deletes.
                            record.RecordFilePath = excelFileName;
                            #endregion
                        }
                    }

                    else
                    {
                        if (operationType == ExcelOperationType.Export)
                        {
                            // With several records, exportPath is a directory, and each name comes
                            // from BuildRecordFileName; GetFileName drops any directory part that
                            // helper returns.
                            if (this._ExportFormat.ID == SaveFormatType.PDF.ID)
                            {
                                string tempPdfFileName = string.Empty;
                                OfficeHelper.ConvertToPDF(excelFileName, ref tempPdfFileName);
                                string formatedBackupPath =
                                    Path.Combine(exportPath, Path.GetFileName(CalibrationRecordHelper.BuildRecordFileName(
                                        SheetType.Record.Name, null, record, true, ".pdf")));

                                File.Copy(tempPdfFileName, formatedBackupPath, true);
                                try
                                {
                                    FileSysHelper.DeleteFile(tempPdfFileName);
                                }
                                catch { }
                                // Set only after the copy succeeds; an exception before this point
                                // ends the whole run through the worker's catch.
                                record.RecordFilePath = formatedBackupPath;
                            }
                            else
                            {
                                // The non-PDF name keeps the generated workbook's extension.
                                string backupFilePath = Path.Combine(exportPath,
                                    Path.GetFileName(CalibrationRecordHelper.BuildRecordFileName(
                                        SheetType.Record.Name, null, record, true, Path.GetExtension(excelFileName))));
                                File.Copy(excelFileName, backupFilePath, true);
                                record.RecordFilePath = backupFilePath;
                            }
                        }
                        else
                        {
                            #region 赋值文件路径到CalibrationRecord实例
                            // Print and Preview with several records again point at the generated
                            // workbook.
                            record.RecordFilePath = excelFileName;
                            #endregion
                        }

                    }

                    if (operationType == ExcelOperationType.Export)
                    {
                        //导出成绩单的时候需要更新导出的记录
                        handledRecords.Add(record);

                        

                    }
                    else if (operationType == ExcelOperationType.Print)
                    {
                        //打印成绩单
                        try
                        {
                            // A failing print is handled here, so the remaining records still
                            // print, and the failed record is left out of handledRecords.
                            PrintHelper.PrintPDF(record.RecordFilePath, printDialog);
                            handledRecords.Add(record);
                        }
                        catch (System.Exception ex)
                        {
                            Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex, false, true);
                        }

                    }
                    //删除生成的表格文件
                    if (operationType == 0 || operationType == ExcelOperationType.Print)
                    {
                        try
                        {
                            FileSysHelper.DeleteFile(excelFileName);
                        }
                        catch { }
                    }

                    // Counts each generated workbook whether or not it printed.
                    BackupSuccessCount++;
                }
                #endregion
            }

            //导出成绩单的时候需要更新导出的记录
            if (operationType == ExcelOperationType.Export)
            {
                // Export logs every copied record in one call.
                CalibrationRecordHelper.AddCalRecordLog(handledRecords, "LANG_MODULE_CERTIFICATE_EXPORTRECORD");
            }
            else if (operationType == ExcelOperationType.Print)
            {
                //打印成绩单,添加日志
                CalibrationRecordHelper.AddCalRecordLog(handledRecords, "LANG_MODULE_CERTIFICATE_PRINTRECORD");

                #region 更新打印状态
                // Only records that printed without an exception are marked as printed.
                CalibrationDataDAO.UpdatePrintStatus(new ObservableCollection<CalibrationRecord>(handledRecords), true, false, false);
                #endregion


            }
        }

        #endregion


        #region 证书导出

        /// <summary>
        /// 导出证书
        /// </summary>
        public void ExportCert()
        {
            // Set before the try, so this text shows while certificates are grouped and the first
            // file is prepared.
            PromptInfo = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UPLOADBACKUOCERT");
            try
            {
                // Counting restarts; the certificate overloads increment it.
                BackupSuccessCount = 0;
                var mergedCertDic = new Dictionary<string, List<Certificate>>();
                var unmergedCertList = new List<Certificate>();

                // Certificates are grouped by the template path of their CalRecord; a null
                // CalRecord would throw here and end the run through the catch.
                var query = certList.GroupBy(r => r.CalRecord.CertificateTemplateFilePath);
                foreach (var g in query)
                {
                    if (g.Key == null || !File.Exists(g.Key))
                        continue;

                    //判断当前模板是否属于批量打印模板
                    if (InitialFunctionHelper.IsMergeExportTemplate(g.Key, SheetType.Certificate))
                    {
                        // GroupBy keys are unique, so Add cannot collide; each merge template
                        // becomes one entry, subdivided later by UUT.
                        mergedCertDic.Add(g.Key, g.ToList<Certificate>());
                    }
                    else
                    {
                        // Certificates of non-merge templates are exported one per file.
                        unmergedCertList.AddRange(g.ToList<Certificate>());
                    }

                }

                // No total is computed here; the merged overload shows only the running index,
                // while the list overload divides by recordList.Count.
                int certIndex = 0;

                if (mergedCertDic.Count > 0)
                {
                    // Merged certificates are handled first, so their prompts take the low
                    // numbers.
                    this.ExportCert(mergedCertDic, ref certIndex);
                }

                if (unmergedCertList.Count > 0)
                    this.ExportCert(unmergedCertList, ref certIndex);

                #region 关闭窗体
                // Set before closing for the same reason as in ExportRecord.
                userCloseFlag = true;
                CloseDialog(true);
                #endregion
            }
            catch (ThreadAbortException)
            {
                // The user closed the dialog; the close request has already been raised.
            }
            catch (Exception ex)
            {
                // Marks the run as failed, replacing the partial count.
                BackupSuccessCount = -1;//表示失败.

                Cal2Logger.Instance.Exception(ex);

                #region 关闭窗体
                // The dialog closes with false before the error message is shown.
                userCloseFlag = true;
                CloseDialog(false);
                #endregion


                // The error text is shown through the dispatcher after the close request.
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowError(ex.Message);
                });

            }
        }

        #region 公共方法

        /// <summary>
        /// 导出基于模板合并打印的证书
        /// </summary>
        /// <param name="certList"></param>
        /// <param name="certIndex"></param>
        private void ExportCert(Dictionary<string, List<Certificate>> mergedTemplateRecords, ref int certIndex)
        {
            // As in the record overloads, a print settings result without the Print flag returns
            // before any certificate is handled.
            PdfPrintDialog printDialog = null;
            string promptFormat;
            if (operationType == ExcelOperationType.Print)
            {
                printDialog = PrintHelper.ShowCertificatePrintSettingsDialog();
                if (!printDialog.PrintDialogResult.HasFlag(PrintDialogResult.Print))
                    return;
                promptFormat = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PRINTINFO");
            }
            else
            {
                promptFormat = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTINFO");
            }

            foreach (var mergedTemplateRecord in mergedTemplateRecords)
            {
                // Within one template, certificates are split by "UUTTypeID-ID" with no task part,
                // unlike calibration records; each split becomes one file.
                Dictionary<string, List<Certificate>> mergedUUTRecords = new Dictionary<string, List<Certificate>>();
                foreach (var cert in mergedTemplateRecord.Value)
                {
                    string appMarks = string.Format("{0}-{1}",
                                              cert.CalRecord.UUTConfiguration.UUTTypeID.ToString(), cert.CalRecord.UUTConfiguration.ID);
                    if (!mergedUUTRecords.ContainsKey(appMarks))
                        mergedUUTRecords.Add(appMarks, new List<Certificate> { cert });
                    else
                        mergedUUTRecords[appMarks].Add(cert);

                }

                // The format string is copied into this variable for each file before use.
                string promptCertFormat;
                foreach (var mergedUUTRecord in mergedUUTRecords)
                {
                    promptCertFormat = promptFormat;
                    
                    //显示进度
                    PromptInfo = string.Format(promptCertFormat, ++certIndex);


                    // A new helper instance is created for each merged file.
                    CertificateFileHelper certificateHelper = new CertificateFileHelper();
                    // The workbook is generated from the Certificate sheet name and every
                    // certificate of this UUT split.
                    string mergedCertExcelFileName = certificateHelper.GenerateMergeExcel(
                        SheetType.Certificate.Name,
                        mergedUUTRecord.Value);//为了不判断打印模板，使用该模板替代共用的模板。


                    // When the run holds one certificate, exportPath is reduced to its directory,
                    // but unlike calibration records the file name still comes from the generated
                    // file rather than from exportPath.
                    var backupFilePath = exportPath;

                    if (this.certList.Count == 1)
                    {
                        backupFilePath = Path.GetDirectoryName(backupFilePath);
                    }

                    // Only a workbook that was actually generated is processed further.
                    if (!string.IsNullOrEmpty(mergedCertExcelFileName))
                    {
                        if (operationType == ExcelOperationType.Export)
                        {
                            // With one certificate the PDF choice follows exportPath's extension
                            // (ordinal, case-sensitive); otherwise it follows the selected format.
                            if (this.certList.Count == 1 ? Path.GetExtension(exportPath) == ".pdf" : this._ExportFormat.ID == SaveFormatType.PDF.ID)
                            {
                                string tempPdfFileName = string.Empty;
                                OfficeHelper.ConvertToPDF(mergedCertExcelFileName, ref tempPdfFileName);
                                // The target takes the temporary PDF's file name inside the chosen
                                // directory.
                                backupFilePath = Path.Combine(backupFilePath,
                                        Path.GetFileName(tempPdfFileName));
                                // Overwrites an existing file; the temporary PDF is then deleted
                                // and deletion errors are ignored.
                                File.Copy(tempPdfFileName, backupFilePath, true);
                                try
                                {
                                    FileSysHelper.DeleteFile(tempPdfFileName);
                                }
                                catch { }
                            }
                            else
                            {
                                // The workbook keeps its generated name inside the target
                                // directory.
                                backupFilePath = Path.Combine(
                                        backupFilePath,
                                        Path.GetFileName(mergedCertExcelFileName));

                                // The overwrite flag is set, so a same-named earlier export is
                                // replaced.
                                File.Copy(mergedCertExcelFileName,
                                backupFilePath,
                                true);
                            }

                            // All is used only to set the same backup path on every certificate in
                            // the split; the lambda always returns true.
                            if (mergedUUTRecord.Value.All(t =>
                            {
                                t.CertBackupPath = backupFilePath;
                                return true;
                            })) ;
                        }
                        else
                        {
                            // Print and Preview point every certificate at the generated workbook.
                            if (mergedUUTRecord.Value.All(t =>
                            {
                                t.CertBackupPath = mergedCertExcelFileName;
                                return true;
                            })) ;
                        }

                        //记录日志---导出记录
                        if (operationType == ExcelOperationType.Export)
                        {
                            // Only the first certificate of each split is logged, in both Export
                            // and Print.
                            CertificateFileHelper.AddSystemLog(mergedUUTRecord.Value[0], "LANG_MODULE_CERTIFICATE_EXPORTRECORD");
                        }
                        else if (operationType == ExcelOperationType.Print)
                        {
                            //打印
                            try
                            {
                                // A print failure is handled per split and skips that split's
                                // print log.
                                PrintHelper.PrintPDF(mergedUUTRecord.Value[0].CertBackupPath, printDialog);

                                //记录日志---打印记录
                                CertificateFileHelper.AddSystemLog(mergedUUTRecord.Value[0], "LANG_MODULE_CERTIFICATE_PRINTRECORD");

                            }
                            catch (System.Exception ex)
                            {
                                // Handled here so the remaining splits still print.
                                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex, false, true);
                            }
                        }

                        //删除生成的表格文件
                        if (operationType == 0 || operationType == ExcelOperationType.Print)
                        {
                            try
                            {
                                // Runs for Print and the zero value only; deletion errors are
                                // ignored.
                                FileSysHelper.DeleteFile(mergedCertExcelFileName);
                            }
                            catch { }
                        }

                        // Counts the split even if printing failed.
                        BackupSuccessCount++;
                    }
                }
            }
        }

        /// <summary>
        /// 导出包含GenerateTypeID数据的证书
        /// </summary>
        /// <param name="certList"></param>
        /// <param name="certIndex"></param>
        private void ExportCert(List<Certificate> certList, ref int certIndex)
        {
            // One helper instance serves every certificate in this list.
            CertificateFileHelper certificateHelper = new CertificateFileHelper();

            // As in the other overloads, a print settings result without the Print flag returns
            // before the loop.
            PdfPrintDialog printDialog = null;
            string promptFormat;
            if (operationType == ExcelOperationType.Print)
            {
                printDialog = PrintHelper.ShowCertificatePrintSettingsDialog();
                if (!printDialog.PrintDialogResult.HasFlag(PrintDialogResult.Print))
                    return;
                promptFormat = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PRINTINFO");
            }
            else
            {
                promptFormat = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTINFO");
            }

            // Every path is cleared first, so a certificate whose workbook fails keeps an empty
            // CertBackupPath.
            certList.ForEach(r => r.CertBackupPath = "");

            foreach (var cert in certList)
            {
                // 显示进度                
                PromptInfo = string.Format(promptFormat, string.Format("{0}/{1}", ++certIndex, recordList.Count));

                // An empty name skips the certificate without counting it.
                string excelFileName = certificateHelper.GenerateExcel(SheetType.Certificate.Name, cert);

                #region 显示错误信息
                if (!string.IsNullOrEmpty(excelFileName))
                {

                    // Except in Preview, the hidden "Initial" area is processed and the workbook
                    // rewritten before it is used.
                    if (operationType != ExcelOperationType.Preview)
                    {
                        ExcelBuilderAdapter excelAdapterBuilder = new ExcelBuilderAdapter();
                        excelAdapterBuilder.InitializeWorkbook(excelFileName);

                        InitialFunctionHelper.InitialHiddenArea(excelAdapterBuilder, "Initial");
                        excelAdapterBuilder.WriteToFile(excelFileName);
                    }

                    //保存到自定义路径
                    if (certList.Count == 1)
                    {
                        // With one certificate, exportPath is the full target file and its ".pdf"
                        // extension, matched case-sensitively, selects conversion.
                        if (operationType == ExcelOperationType.Export)
                        {
                            if (Path.GetExtension(exportPath) == ".pdf")
                            {
                                string tempPdfFileName = string.Empty;
                                OfficeHelper.ConvertToPDF(excelFileName, ref tempPdfFileName);
                                File.Copy(tempPdfFileName, exportPath, true);
                                try
                                {
                                    FileSysHelper.DeleteFile(tempPdfFileName);
                                }
                                catch { }
                            }
                            else
                            {
                                // The workbook is copied under exportPath as given, whatever its
                                // extension.
                                File.Copy(excelFileName, exportPath, true);
                            }

                            #region 赋值文件路径到Certificate实例
                            // The certificate records the user's target file.
                            cert.CertBackupPath = exportPath;
                            #endregion
                        }
                        else
                        {
                            #region 赋值文件路径到Certificate实例
                            // Print and Preview point at the generated workbook.
                            cert.CertBackupPath = excelFileName;
                            #endregion
                        }
                    }
                    else
                    {
                        if (operationType == ExcelOperationType.Export)
                        {
                            // With several certificates, exportPath is a directory and the name
                            // comes from BuildCertFileName with the target extension.
                            if (this._ExportFormat.ID == SaveFormatType.PDF.ID)
                            {
                                string tempPdfFileName = string.Empty;
                                OfficeHelper.ConvertToPDF(excelFileName, ref tempPdfFileName);
                                // GetFileName keeps only the name part of what BuildCertFileName
                                // returns.
                                string formatedBackupPath =
                                    Path.Combine(exportPath, Path.GetFileName(CertificateFileHelper.BuildCertFileName(
                                        SheetType.Certificate.Name, cert, ".pdf")));

                                File.Copy(tempPdfFileName, formatedBackupPath, true);
                                try
                                {
                                    FileSysHelper.DeleteFile(tempPdfFileName);
                                }
                                catch { }
                                // Set after the copy, so it names a file that exists.
                                cert.CertBackupPath = formatedBackupPath;
                            }
                            else
                            {
                                // The non-PDF name uses the extension of the generated workbook.
                                string backupFilePath = Path.Combine(exportPath,
                                    Path.GetFileName(CertificateFileHelper.BuildCertFileName(
                                        SheetType.Certificate.Name, cert, Path.GetExtension(excelFileName))));
                                File.Copy(excelFileName, backupFilePath, true);
                                // The certificate records the copied file's path.
                                cert.CertBackupPath = backupFilePath;
                            }
                        }
                        else
                        {
                            #region 赋值文件路径到对象实例
                            // Print and Preview point at the generated workbook.
                            cert.CertBackupPath = excelFileName;
                            #endregion
                        }
                    }

                    //删除生成的表格文件
                    if (operationType == ExcelOperationType.Export)
                    {
                        // In Export mode the workbook is deleted here, once it has been copied;
                        // the later deletion step runs only for Print and the zero value, so each
                        // file is removed once.
                        try
                        {
                            FileSysHelper.DeleteFile(excelFileName);
                        }
                        catch { }
                    }

                    //记录日志---导出记录
                    if (operationType == ExcelOperationType.Export)
                    {
                        // Every exported certificate is logged, not just the first of a group.
                        CertificateFileHelper.AddSystemLog(cert, "LANG_MODULE_CERTIFICATE_EXPORTCERTIFICATE");
                    }
                    else if (operationType == ExcelOperationType.Print)
                    {
                        try
                        {
                            // Printing uses the workbook path set above, which the step below
                            // deletes afterwards.
                            PrintHelper.PrintPDF(cert.CertBackupPath, printDialog);

                            //记录日志---打印记录
                            CertificateFileHelper.AddSystemLog(cert, "LANG_MODULE_CERTIFICATE_PRINTCERT");

                        }
                        catch (System.Exception ex)
                        {
                            // A print failure skips this certificate's print log but not the loop.
                            Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex, false, true);
                        }
                    }

                    //删除生成的表格文件
                    if (operationType == 0 || operationType == ExcelOperationType.Print)
                    {
                        try
                        {
                            // Print mode deletes the workbook here, after it has printed.
                            FileSysHelper.DeleteFile(excelFileName);
                        }
                        catch { }
                    }

                    // Counts every generated workbook, whether or not it printed.
                    BackupSuccessCount++;
                }
                #endregion
            }
        }



        #endregion
        #endregion


        #region 不确定度报告导出
        /// <summary>
        /// 导出不确定度报告
        /// </summary>
        public void ExportUncertaintyRecord()
        {
            // Same structure as the other workers: errors are logged, the count is set to -1, and
            // the dialog closes with false.
            try
            {
                // Counting restarts for this run.
                BackupSuccessCount = 0;

                var mergedCertDic = new Dictionary<string, List<DomainModel.Uncertainty.EvaluationDatas.UncertaintyEvaluationRecord>>();
                var unmergedCertList = new List<DomainModel.Uncertainty.EvaluationDatas.UncertaintyEvaluationRecord>();

                // Grouping is used only to drop records whose template path is null or missing;
                // every other record goes to one list.
                var query = uncertaintyList.GroupBy(r => r.CertificateTemplateFilePath);
                foreach (var g in query)
                {
                    if (g.Key == null || !File.Exists(g.Key))
                        continue;

                    // Records from all valid templates are exported one per file.
                    unmergedCertList.AddRange(g.ToList<DomainModel.Uncertainty.EvaluationDatas.UncertaintyEvaluationRecord>());

                }

                // The index is passed by ref, as in the other workers.
                int certIndex = 0;

                // Called even when the list is empty; the loop then does nothing and the dialog
                // still closes with true.
                this.ExportUncertaintyRecord(unmergedCertList, ref certIndex);

                #region 关闭窗体
                // Set before closing so the close request does not abort the worker.
                userCloseFlag = true;
                CloseDialog(true);
                #endregion
            }
            catch (ThreadAbortException)
            {
                // The user closed the dialog; the close request has already been raised.
            }
            catch (Exception ex)
            {
                // Marks failure for the caller.
                BackupSuccessCount = -1;//表示失败.

                Cal2Logger.Instance.Exception(ex);

                #region 关闭窗体
                // The dialog closes with false before the message is shown.
                userCloseFlag = true;
                CloseDialog(false);
                #endregion


                // The error is shown through the dispatcher after the close request.
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowError(ex.Message);
                });

            }
        }

        #region 公共方法
        /// <summary>
        /// 导出不确定度报告
        /// </summary>
        /// <param name="certList"></param>
        /// <param name="certIndex"></param>
        private void ExportUncertaintyRecord(List<DomainModel.Uncertainty.EvaluationDatas.UncertaintyEvaluationRecord> recordList, ref int certIndex)
        {
            // Unlike the certificate overloads, Print uses ShowPrintDialog and cancels only on a
            // null result.
            PdfPrintDialog printDialog = null;
            string promptFormat;
            if (operationType == ExcelOperationType.Print)
            {
                printDialog = PrintHelper.ShowPrintDialog();
                if (printDialog == null) return;
                promptFormat = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PRINTINFO");
            }
            else
            {
                promptFormat = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTINFO");
            }


            // No path reset happens before the loop; each record's path is cleared inside it.
            foreach (var record in recordList)
            {
                // 显示进度                
                PromptInfo = string.Format(promptFormat, ++certIndex);

                // Cleared before generation so a record that fails keeps an empty path.
                record.RecordFilePath = "";
                // The generator takes a one-item collection and FirstOrDefault keeps its first
                // file name; null or empty skips the record.
                string excelFileName = CalibrationRecordHelper.GenerateUncertaintyExcel(
                    new ObservableCollection<DomainModel.Uncertainty.EvaluationDatas.UncertaintyEvaluationRecord>() { record }).FirstOrDefault();
                if (!string.IsNullOrEmpty(excelFileName))
                {

                    // Except in Preview, the hidden "Initial" area is processed before the file is
                    // used.
                    if (operationType != ExcelOperationType.Preview)
                    {
                        ExcelBuilderAdapter excelAdapterBuilder = new ExcelBuilderAdapter();
                        excelAdapterBuilder.InitializeWorkbook(excelFileName);

                        InitialFunctionHelper.InitialHiddenArea(excelAdapterBuilder, "Initial");
                        excelAdapterBuilder.WriteToFile(excelFileName);
                    }

                    //保存到自定义路径
                    if (recordList.Count() == 1)
                    {
                        // With one record, exportPath is the full target file and an exact ".pdf"
                        // extension selects conversion.
                        if (operationType == ExcelOperationType.Export)
                        {
                            if (Path.GetExtension(exportPath) == ".pdf")
                            {
                                string tempPdfFileName = string.Empty;
                                OfficeHelper.ConvertToPDF(excelFileName, ref tempPdfFileName);
                                // The temporary PDF is copied over any existing target and then
                                // deleted, ignoring deletion errors.
                                File.Copy(tempPdfFileName, exportPath, true);

                                try
                                {
                                    FileSysHelper.DeleteFile(tempPdfFileName);
                                }
                                catch { }
                            }
                            else
                            {
                                // The workbook is copied under exportPath, whatever its extension.
                                File.Copy(excelFileName, exportPath, true);
                            }

                            #region 赋值文件路径到CalibrationRecord实例
                            // The record points at the user's target file.
                            record.RecordFilePath = exportPath;
                            #endregion
                        }
                        else
                        {
                            #region 赋值文件路径到CalibrationRecord实例
                            // Print and Preview point at the generated workbook.
                            record.RecordFilePath = excelFileName;
                            #endregion
                        }
                    }
                    else
                    {
                        if (operationType == ExcelOperationType.Export)
                        {
                            // With several records, PDF output follows the selected format.
                            if (this._ExportFormat.ID == SaveFormatType.PDF.ID)
                            {
                                string tempPdfFileName = string.Empty;
                                OfficeHelper.ConvertToPDF(excelFileName, ref tempPdfFileName);
                                // The name comes from the temporary PDF's own file name rather
                                // than from a name-building helper.
                                string formatedBackupPath = Path.Combine(exportPath, Path.GetFileName(tempPdfFileName));
                                File.Copy(tempPdfFileName, formatedBackupPath, true);
                                try
                                {
                                    FileSysHelper.DeleteFile(tempPdfFileName);
                                }
                                catch { }
                                // Set only after the copy.
                                record.RecordFilePath = formatedBackupPath;
                            }
                            else
                            {
                                // The workbook keeps its generated name inside exportPath.
                                string backupFilePath = Path.Combine(exportPath, Path.GetFileName(excelFileName));
                                File.Copy(excelFileName, backupFilePath, true);
                                record.RecordFilePath = backupFilePath;
                            }
                        }
                        else
                        {
                            // Print and Preview point at the generated workbook.
                            record.RecordFilePath = excelFileName;
                        }
                    }

                    // Only Print acts here; uncertainty exports write no logs and update no print
                    // status.
                    if (operationType == ExcelOperationType.Print)
                    {
                        //打印成绩单
                        try
                        {
                            // A failing print is handled per record and the loop continues.
                            PrintHelper.PrintPDF(record.RecordFilePath, printDialog);

                        }
                        catch (System.Exception ex)
                        {
                            Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex, false, true);
                        }

                    }

                    //删除生成的表格文件
                    if (operationType == 0 || operationType == ExcelOperationType.Print)
                    {
                        // The workbook is deleted for Print and the zero value, ignoring errors.
                        try
                        {
                            FileSysHelper.DeleteFile(excelFileName);
                        }
                        catch { }
                    }

                    // Counts every generated workbook.
                    BackupSuccessCount++;
                }
            }
        }


        #endregion
        #endregion

        /// <summary>
        /// 窗口关闭请求事件
        /// </summary>
        /// <param name="dialogresult"></param>
        private void CloseDialog(bool dialogresult)
        {
            // Called from the worker thread, so the close request is raised through
            // DispatcherInvoke.
            DispatcherInvoke(new Action(() =>
                RaiseCloseRequest(dialogresult)));
        }

        /// <summary>
        /// 窗口关闭前事件
        /// </summary>
        /// <param name="e"></param>
        private void OnClosingWindow(CancelEventArgs e)
        {
            //判断是否是用户关闭窗体 
            if (userCloseFlag == false)
            {
                // Reached only while userCloseFlag is false, that is, while a worker is still
                // running; the close is allowed, the thread is aborted and the dialog result is
                // false.
                e.Cancel = false;
                // The abort raises ThreadAbortException in the worker, whose dedicated catch ends
                // it without logging or a message box.
                this.Abort();
                // The close request is raised directly here because this handler already runs on
                // the thread that is closing the window.
                this.RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// 强制中断线程
        /// </summary>
        private void Abort()
        {
            // Abort has no effect before Start has created the thread.
            if (generateThread != null)
            {
                try
                {
                    // Any exception from aborting is swallowed, so closing the window never fails
                    // because of it.
                    generateThread.Abort();
                }
                catch
                { }
            }
        }
        #endregion

    }
}
