/*
 * Drives a window that runs a batch of certificate exports and prints on a background thread,
 * while the UI shows progress and offers pause, stop, cancel and close. OK takes a snapshot of the
 * list into obj and can narrow it to the ticked certificates. It then asks for an export folder
 * and starts StartWorking with that folder. StartWorking walks the list and performs each ticked
 * step per certificate, updating its Status, CurrentTaskNumber and ProgressBarValue and gathering
 * error text. The worker and the UI share IsPause and batchThread: the worker polls IsPause every
 * 200 ms, and Stop and Cancel abort the thread and set batchThread to null, which tells the worker
 * to leave its loop. Stop rebuilds the list from obj, so it expects OK to have run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using OfficeHelper = Cal2.Wpf.Business.OfficeHelper;

namespace Cal2.Wpf.Modules.CalCertificates.ViewModels
{
    /// <summary>
    /// View model behind the batch window; every option and counter is a bindable property raised
    /// through SetPropertyValue, so the view refreshes on each change.
    /// </summary>
    public class BatchOperationViewModel : ViewModel
    {
        #region Property Defination

        private double _ProgressBarValue;
        /// <summary>
        /// Total number of steps for the current run, computed by StartWorking as ticked steps
        /// times certificates; it is the divisor for the progress percentage.
        /// </summary>
        private int _TaskCount;
        private int _CurrentTaskNumber;
        /// <summary>
        /// Set once at the end of a run to TaskCount minus FailedTaskCount.
        /// </summary>
        private int _SuccessTaskCount;
        /// <summary>
        /// Grows by the number of failed steps of each certificate as the worker finishes it.
        /// </summary>
        private int _FailedTaskCount;

        private ObservableCollection<CertificateDataView> _CertList;
        /// <summary>
        /// Snapshot of the full certificate list, taken in OK before any narrowing, so that Stop
        /// can show every certificate again.
        /// </summary>
        private ObservableCollection<CertificateDataView> obj;
        private ObservableCollection<CertificateDataView> _SelectedCertList;

        /// <summary>
        /// When false, OK keeps only the certificates whose IsSelected is true.
        /// </summary>
        private bool _IsOperateAllCert;
        /// <summary>
        /// True from the moment OK starts a run until the run ends or Stop is called.
        /// </summary>
        private bool _IsStart;
        /// <summary>
        /// Read by the worker before each step; while it is true the worker sleeps in 200 ms slices
        /// instead of starting the step.
        /// </summary>
        private bool _IsPause;
        /// <summary>
        /// True while no run is active; the constructor and Stop set it, and OK clears it when a
        /// run starts.
        /// </summary>
        private bool _IsStop;
        /// <summary>
        /// Set only after the worker finishes its loop without being aborted; OnClosingWindow asks
        /// for confirmation only while it is false.
        /// </summary>
        private bool _IsTaskDone;
        private bool _IsExportCertXls;
        private bool _IsExportCertPdf;
        private bool _IsExportRecordXls;
        private bool _IsExportRecordPdf;
        private bool _IsPrintCert;
        private bool _IsPrintRecord;
        private bool _IsPrintLable;
        private bool _IsOpenConfiguration;

        /// <summary>
        /// Localised caption of the pause button, swapped by Pause between the pause and continue
        /// texts.
        /// </summary>
        private string _PauseOrStartString;
        /// <summary>
        /// Icon resource key shown next to PauseOrStartString, kept in step with it.
        /// </summary>
        private string _PauseOrStartVisual;

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand SelectionChangedCommand { get; private set; }

        public IDelegateCommand PauseCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public IDelegateCommand ConfigCommand { get; private set; }

        public IDelegateCommand StopCommand { get; private set; }

        public IDelegateCommand ActivateCommand { get; private set; }

        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        /// <summary>
        /// 进度条的值 
        /// </summary>
        public double ProgressBarValue
        {
            get { return _ProgressBarValue; }
            set { SetPropertyValue(ref _ProgressBarValue, value, () => ProgressBarValue); }
        }

        public int TaskCount
        {
            get { return _TaskCount; }
            set { SetPropertyValue(ref _TaskCount, value, () => TaskCount); }
        }

        public int CurrentTaskNumber
        {
            get { return _CurrentTaskNumber; }
            set { SetPropertyValue(ref _CurrentTaskNumber, value, () => CurrentTaskNumber); }
        }

        public int SuccessTaskCount
        {
            get { return _SuccessTaskCount; }
            set { SetPropertyValue(ref _SuccessTaskCount, value, () => SuccessTaskCount); }
        }

        public int FailedTaskCount
        {
            get { return _FailedTaskCount; }
            set { SetPropertyValue(ref _FailedTaskCount, value, () => FailedTaskCount); }
        }

        public ObservableCollection<CertificateDataView> CertList
        {
            get { return _CertList; }
            set { SetPropertyValue(ref _CertList, value, () => CertList); }
        }

        public ObservableCollection<CertificateDataView> Obj { get; set; }

        public ObservableCollection<CertificateDataView> SelectedCertList
        {
            get { return _SelectedCertList; }
            set { SetPropertyValue(ref _SelectedCertList, value, () => SelectedCertList); }
        }

        private CertificateViewModel CertViewModel { get; set; }

        public bool IsOperateAllCert
        {
            get { return _IsOperateAllCert; }
            set { SetPropertyValue(ref _IsOperateAllCert, value, () => IsOperateAllCert); }
        }

        public bool IsStart
        {
            get { return _IsStart; }
            set { SetPropertyValue(ref _IsStart, value, () => IsStart); }
        }

        public bool IsPause
        {
            get { return _IsPause; }
            set { SetPropertyValue(ref _IsPause, value, () => IsPause); }
        }

        public bool IsStop
        {
            get { return _IsStop; }
            set { SetPropertyValue(ref _IsStop, value, () => IsStop); }
        }

        public bool IsTaskDone
        {
            get { return _IsTaskDone; }
            set { SetPropertyValue(ref _IsTaskDone, value, () => IsTaskDone); }
        }

        public bool IsExportCertXls
        {
            get { return _IsExportCertXls; }
            set { SetPropertyValue(ref _IsExportCertXls, value, () => IsExportCertXls); }
        }

        public bool IsExportCertPdf
        {
            get { return _IsExportCertPdf; }
            set { SetPropertyValue(ref _IsExportCertPdf, value, () => IsExportCertPdf); }
        }

        public bool IsExportRecordXls
        {
            get { return _IsExportRecordXls; }
            set { SetPropertyValue(ref _IsExportRecordXls, value, () => IsExportRecordXls); }
        }

        public bool IsExportRecordPdf
        {
            get { return _IsExportRecordPdf; }
            set { SetPropertyValue(ref _IsExportRecordPdf, value, () => IsExportRecordPdf); }
        }

        public bool IsPrintCert
        {
            get { return _IsPrintCert; }
            set { SetPropertyValue(ref _IsPrintCert, value, () => IsPrintCert); }
        }

        public bool IsPrintRecord
        {
            get { return _IsPrintRecord; }
            set { SetPropertyValue(ref _IsPrintRecord, value, () => IsPrintRecord); }
        }

        public bool IsPrintLable
        {
            get { return _IsPrintLable; }
            set { SetPropertyValue(ref _IsPrintLable, value, () => IsPrintLable); }
        }

        public bool IsOpenConfiguration
        {
            get { return _IsOpenConfiguration; }
            set { SetPropertyValue(ref _IsOpenConfiguration, value, () => IsOpenConfiguration); }
        }

        public string PauseOrStartString
        {
            get { return _PauseOrStartString; }
            set { SetPropertyValue(ref _PauseOrStartString, value, () => PauseOrStartString); }
        }

        public string PauseOrStartVisual
        {
            get { return _PauseOrStartVisual; }
            set { SetPropertyValue(ref _PauseOrStartVisual, value, () => PauseOrStartVisual); }
        }

        public Visibility ConfigandExitButtonVisibility
        {
            get { return _ConfigandExitButtonVisibility; }
            set { SetPropertyValue(ref _ConfigandExitButtonVisibility, value, () => ConfigandExitButtonVisibility); }
        }

        #endregion

        /// <summary>
        /// Worker thread of the current run, or null when none runs; Stop and Cancel set it to
        /// null, and the worker reads that as the signal to break out.
        /// </summary>
        private Thread batchThread { get; set; }

        /// <summary>
        /// Visible by default; StartWorking collapses it when a run begins and restores it at the
        /// end, and Stop restores it too, so OnClosingWindow treats Collapsed as a run in progress.
        /// </summary>
        private Visibility _ConfigandExitButtonVisibility = Visibility.Visible;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="certList"></param>
        /// <param name="certViewModel"></param>
        public BatchOperationViewModel(ObservableCollection<CertificateDataView> certList, CertificateViewModel certViewModel)
        {
            // The list is used as given, so the Status changes below are visible to the caller
            // that owns the same objects.
            CertList = certList;

            IsStop = true;

            // Every certificate starts in the Pause state until OK marks the ones in the run as
            // Waiting.
            foreach (CertificateDataView cert in CertList)
            {
                cert.Status = PrintWorkingStatus.Pause;
            }

            CertViewModel = certViewModel;

            OKCommand = new DelegateCommand(OK);
            SelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(SelectionChanged);
            PauseCommand = new DelegateCommand(Pause);
            CancelCommand = new DelegateCommand(Cancel);
            // ConfigCommand toggles the configuration panel, while ActivateCommand below only ever
            // opens it.
            ConfigCommand = new DelegateCommand(() =>
            {
                IsOpenConfiguration = !IsOpenConfiguration;
            });
            StopCommand = new DelegateCommand(Stop);
            ActivateCommand = new DelegateCommand(() =>
            {
                IsOpenConfiguration = true;
            });
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);

            // All options start unticked, so OK shows the please-select message until at least one
            // certificate step is ticked.
            IsStart = IsOperateAllCert = IsExportCertPdf = IsExportCertXls = IsExportRecordPdf = IsExportRecordXls = IsPrintCert = IsPrintRecord = IsPrintLable = false;
            PauseOrStartString = LanguageHelper.Instance.GetString("LANG_BUTTON_PAUSE");
            PauseOrStartVisual = "appbar_control_pause";
        }

        #region Action

        /// <summary>
        /// Handles the window closing: when a run is active it pauses the worker, asks the user,
        /// and then either cancels the run or resumes it and keeps the window open.
        /// </summary>
        protected virtual void OnClosingWindow(CancelEventArgs e)
        {
            // The collapsed buttons mean StartWorking is running or paused.
            if (ConfigandExitButtonVisibility != Visibility.Visible)
            {
                // Clearing IsPause before Pause makes the toggle land on true, so the worker holds
                // still while the question is shown.
                IsPause = false;
                Pause();
                if (!IsTaskDone)
                {
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_ISBUILDINGCERTSURETOEXIT")) == MessageBoxResult.Yes)
                    {
                        Cancel();
                    }
                    else
                    {
                        // Setting IsPause to true before Pause makes the toggle land on false,
                        // which resumes the worker; e.Cancel then keeps the window open.
                        IsPause = true;
                        Pause();
                        e.Cancel = true;
                    }
                }
            }
            else
            {
                // No run is active, so the window closes through Cancel, which also aborts any
                // leftover thread.
                Cancel();
            }
        }

        /// <summary>
        /// 开始处理导出或打印任务
        /// </summary>
        private void OK()
        {
            // Taken before CertList may be narrowed below, so Stop can restore the full list.
            obj = new ObservableCollection<CertificateDataView>(CertList);

            // The record export and print options have no step in StartWorking, so ticking only
            // them starts no run.
            if (IsExportCertPdf || IsExportCertXls || IsPrintCert || IsPrintLable)
            {
                string path = string.Empty;
                // A folder is asked for only when an export is ticked; for a print-only run path
                // stays empty and the worker never combines it.
                if (IsExportCertPdf || IsExportCertXls || IsExportRecordPdf || IsExportRecordXls)
                {
                    FolderBrowserDialog fd = new FolderBrowserDialog();
                    fd.ShowNewFolderButton = true;
                    // Cancelling the folder dialog returns before any state changes, so no run
                    // starts.
                    if (fd.ShowDialog() == DialogResult.Cancel) return;
                    path = fd.SelectedPath;
                }
                IsStop = false;
                // For example, with 8 certificates of which 3 are ticked, CertList becomes those 3
                // and TaskCount is based on 3.
                if (!IsOperateAllCert)
                    CertList = new ObservableCollection<CertificateDataView>(obj.Where(t => t.IsSelected));

                foreach (CertificateDataView cert in CertList)
                {
                    cert.Status = PrintWorkingStatus.Waiting;
                }

                #region 启动线程

                // A thread left from an earlier run is aborted before a new one starts, so only
                // one worker touches the list.
                if (batchThread != null)
                {
                    batchThread.Abort();
                    batchThread = null;
                }
                batchThread = new Thread(StartWorking);
                // The folder travels as the thread's object argument and is cast back to string in
                // StartWorking.
                batchThread.Start(path);

                #endregion

                // Puts the buttons into the running state with the Pause caption and clears the
                // progress shown for the new run.
                IsStart = true;
                IsTaskDone = false;

                IsPause = false;
                PauseOrStartString = LanguageHelper.Instance.GetString("LANG_BUTTON_PAUSE");
                PauseOrStartVisual = "appbar_control_pause";

                ProgressBarValue = 0;
                CurrentTaskNumber = 0;
            }
            else
            {
                ACalMessageBox.ShowInfo("", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PLEASESELECTCONFIG"));
            }
        }

        /// <summary>
        /// 暂停
        /// </summary>
        private void Pause()
        {
            // Toggles between paused and running; the worker notices the change only between
            // steps, so a step that has already begun runs to its end.
            IsPause = !IsPause;
            if (!IsPause)
            {
                PauseOrStartString = LanguageHelper.Instance.GetString("LANG_BUTTON_PAUSE");
                PauseOrStartVisual = "appbar_control_pause";
            }
            else
            {
                PauseOrStartString = LanguageHelper.Instance.GetString("LANG_BUTTON_CONTINUE");
                PauseOrStartVisual = "appbar_control_play";
            }
        }

        /// <summary>
        /// 取消处理任务
        /// </summary>
        private void Cancel()
        {
            // Aborts any running worker and then asks the view to close through RaiseCloseRequest
            // with false.
            ProgressBarValue = 0;
            if (batchThread != null)
            {
                batchThread.Abort();
                batchThread = null;
            }
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 停止执行任务
        /// </summary>
        private void Stop()
        {
            // Brings back the snapshot taken in OK, so a list narrowed to the ticked certificates
            // shows them all again.
            CertList = new ObservableCollection<CertificateDataView>(obj);
            CurrentTaskNumber = 0;
            IsStart = false;
            IsPause = true;
            IsStop = true;
            ProgressBarValue = 0;

            // Aborting and nulling the field is what the worker's batchThread == null checks react
            // to.
            if (batchThread != null)
            {
                batchThread.Abort();
                batchThread = null;
            }

            ConfigandExitButtonVisibility = Visibility.Visible;
        }

        /// <summary>
        /// 在线程中开始执行任务
        /// </summary>
        /// <param name="obj"></param>
        private void StartWorking(object obj)
        {
            // Hides the config and exit buttons for the whole run; they come back at the end of
            // the run or through Stop.
            ConfigandExitButtonVisibility = Visibility.Collapsed;

            // Collects one block of error text per certificate that had at least one failed step.
            List<string> errorList = new List<string>();

            // Empty when only print steps are ticked, since OK then opens no folder dialog.
            string path = (string)obj;

            // This counts the ticked operations per certificate that have a step below (record
            // export and print have none). For example, Excel and PDF both ticked with 5
            // certificates in the list gives 2 × 5 = 10 as TaskCount.
            int _taskCount = (IsExportCertPdf ? 1 : 0) + (IsExportCertXls ? 1 : 0)
                    + (IsPrintCert ? 1 : 0) + (IsPrintLable ? 1 : 0);
            // For example, Excel and print ticked with 4 certificates gives _taskCount 2 and
            // TaskCount 8.
            TaskCount = _taskCount * CertList.Count;
            try
            {
                // Empties the temporary folder before the run; any error here is ignored, so a
                // locked or missing folder does not stop the batch.
                Directory.Delete(Cal2FileSystem.Instance.TempsPath, true);
                Directory.CreateDirectory(Cal2FileSystem.Instance.TempsPath);
            }
            catch (Exception)
            {

            }
            // One helper is reused for every certificate and step.
            var certfilehelper = new CertificateFileHelper();

            foreach (CertificateDataView cert in CertList)
            {
                // Per-certificate state: errorstring gathers messages, exceptiontimes counts
                // failed steps, and tempPath keeps the generated Excel file for the PDF and print
                // steps.
                string errorstring = string.Empty;
                int exceptiontimes = 0;
                string tempPath = string.Empty;
                string tempPdfPath = string.Empty;

                #region export excel certificates
                
                #region 判断是否执行导出Excel文件的操作

                if (IsExportCertXls == true)
                {
                    // The counter rises before any pause wait, so the progress reached after this
                    // step includes it.
                    CurrentTaskNumber++;

                    // Busy-waits while paused, marking the certificate as Pause; the loop also
                    // ends when Stop or Cancel has set batchThread to null.
                    while (IsPause)
                    {
                        if (this.batchThread == null)
                        {
                            break;
                        }
                        cert.Status = PrintWorkingStatus.Pause;
                        Thread.Sleep(200);
                    }

                    try
                    {
                        // This break leaves the whole certificate loop, not just this step, so an
                        // aborted run stops at once.
                        if (batchThread == null)
                        {
                            break;
                        }
                        cert.Status = PrintWorkingStatus.OnWorking;
                        tempPath = certfilehelper.GenerateExcel(SheetType.Certificate.Name, cert);
                        // Overwrites any file of the same name in the chosen folder; the name
                        // comes from CertNo after ReplaceInvalidChar with an underscore.
                        File.Copy(tempPath, Path.Combine(path, string.Format("Certificate_{0}.xls", cert.CertNo.ReplaceInvalidChar("_"))), true);
                    }
                    catch
                    {
                        // A failed step marks the certificate Warning for now; the final status is
                        // decided after all its steps.
                        cert.Status = PrintWorkingStatus.Warning;

                        errorstring += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTCERTIFICATEXLSFAILEDANDTHENUMBERIS") + cert.CertNo + "\r\n";
                        exceptiontimes++;
                    }
                    base.DispatcherInvoke(() =>
                        {
                            // Marshalled to the UI thread; for example, step 3 of TaskCount 8
                            // gives 3 / 8 × 100 = 37.5.
                            ProgressBarValue = CurrentTaskNumber / (double)TaskCount * 100;
                        });
                }

                #endregion

                #endregion

                #region export pdf certificates

                #region 判断是否执行导出PDF的操作

                if (IsExportCertPdf == true)
                {
                    // Same pause, abort and progress pattern as the Excel step.
                    CurrentTaskNumber++;

                    while (IsPause)
                    {
                        if (this.batchThread == null)
                        {
                            break;
                        }
                        cert.Status = PrintWorkingStatus.Pause;
                        Thread.Sleep(200);
                    }

                    try
                    {
                        if (batchThread == null)
                        {
                            break;
                        }
                        cert.Status = PrintWorkingStatus.OnWorking;
                        string pdftemppath = string.Empty;
                        // When the Excel step was not ticked, a temporary Excel file is generated
                        // just for the conversion and then deleted. In that case tempPath is
                        // cleared again so the print step below does not use the deleted file.
                        if(string.IsNullOrEmpty(tempPath))
                        {
                            tempPath = certfilehelper.GenerateExcel(SheetType.Certificate.Name, cert);
                            OfficeHelper.ConvertToPDF(tempPath, ref pdftemppath);
                            File.Delete(tempPath);
                            tempPath = string.Empty;
                            File.Copy(pdftemppath, Path.Combine(path, string.Format("Certificate_{0}.pdf", cert.CertNo.ReplaceInvalidChar("_"))), true);
                        }
                        else
                        {
                            // Reuses the Excel file made by the Excel step and converts it without
                            // generating it again.
                            OfficeHelper.ConvertToPDF(tempPath, ref pdftemppath);
                            File.Copy(pdftemppath,Path.Combine(path, string.Format("Certificate_{0}.pdf", cert.CertNo.ReplaceInvalidChar("_"))), true);
                        }                      
                    }
                    catch
                    {
                        // A failure anywhere in generation, conversion, deletion or copying counts
                        // as one failed PDF step.
                        cert.Status = PrintWorkingStatus.Warning;

                        errorstring += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTCERTIFICATEPDFFAILEDANDTHENUMBERIS") + cert.CertNo + "\r\n";
                        exceptiontimes++;
                    }
                    base.DispatcherInvoke(() =>
                    {
                        ProgressBarValue = CurrentTaskNumber / (double)TaskCount * 100;
                    });
                }

                #endregion

                #endregion

                #region 打印证书

                // Same pause, abort and progress pattern as the steps above.
                if (IsPrintCert == true)
                {
                    CurrentTaskNumber++;
                    
                    while (IsPause)
                    {
                        if (this.batchThread == null)
                        {
                            break;
                        }
                        cert.Status = PrintWorkingStatus.Pause;
                        Thread.Sleep(200);
                    }

                    try
                    {
                        if (this.batchThread == null)
                        {
                            break;
                        }
                        cert.Status = PrintWorkingStatus.OnWorking;
                        // With no Excel file kept from the Excel step, printing goes through the
                        // helper; otherwise the kept tempPath is passed to PrintHelper.PrintPDF.
                        if (string.IsNullOrEmpty(tempPath))
                        {
                            certfilehelper.PrintCertificate(cert);
                        }
                        else
                        {
                            PrintHelper.PrintPDF(tempPath);
                        }
                    }
                    catch
                    {
                        cert.Status = PrintWorkingStatus.Warning;

                        errorstring += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PRINTCERTIFICATEFAILEDANDTHENUMBERIS") + cert.CertNo + "\r\n";
                        exceptiontimes++;
                    }

                    base.DispatcherInvoke(() =>
                    {
                        ProgressBarValue = CurrentTaskNumber / (double)TaskCount * 100;
                    });
                }

                #endregion

                #region 打印标签

                // Same pause, abort and progress pattern as the steps above.
                if (IsPrintLable == true)
                {
                    CurrentTaskNumber++;

                    while (IsPause)
                    {
                        if (this.batchThread == null)
                        {
                            break;
                        }
                        cert.Status = PrintWorkingStatus.Pause;
                        Thread.Sleep(200);
                    }

                    try
                    {
                        if (this.batchThread == null)
                        {
                            break;
                        }
                        // Inside this step the code only sets the working status; the progress
                        // still advances afterwards.
                        cert.Status = PrintWorkingStatus.OnWorking;
                    }
                    catch
                    {
                        cert.Status = PrintWorkingStatus.Warning;

                        errorstring += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PRINTLABELFAILEDANDTHENUMBERIS") + cert.CertNo + "\r\n";
                        exceptiontimes++;
                    }

                    base.DispatcherInvoke(() =>
                    {
                        ProgressBarValue = CurrentTaskNumber / (double)TaskCount * 100;
                    });
                }

                #endregion

                // Checked again after the steps so an abort during the last step leaves before the
                // certificate gets a final status.
                if (this.batchThread == null)
                {
                    break;
                }
                // With 2 ticked steps, 2 failures give Failure, 1 gives Warning and 0 gives
                // Success; the exceptiontimes != 0 test keeps a run with no steps from counting as
                // Failure.
                if (exceptiontimes == _taskCount && exceptiontimes != 0)
                    cert.Status = PrintWorkingStatus.Failure;
                else if (exceptiontimes > 0)
                    cert.Status = PrintWorkingStatus.Warning;
                else
                    base.DispatcherInvoke(() => { cert.Status = PrintWorkingStatus.Success; });

                // Only certificates with at least one failure add an entry, so a clean run shows
                // no message.
                if (!string.IsNullOrEmpty(errorstring))
                    errorList.Add(errorstring);
                // Accumulates failed steps across certificates, for example 1 + 0 + 2 = 3 over
                // three certificates.
                FailedTaskCount += exceptiontimes;
            }

            //线程未被中断则去更改处理完成之后的状态
            if (batchThread != null)
            {
                // Runs on the UI thread; for example, TaskCount 8 with 3 failures gives
                // SuccessTaskCount 5.
                base.DispatcherInvoke(() =>
                {
                    IsStart = false;
                    IsTaskDone = true;
                    ConfigandExitButtonVisibility = Visibility.Visible;

                    SuccessTaskCount = TaskCount - FailedTaskCount;
                });

                // The per-certificate blocks are joined with an extra line break between them,
                // then logged as one exception and shown in a single message box on the UI thread.
                if (errorList != null && errorList.Count > 0)
                {
                    string error = string.Empty;
                    for (int i = 0; i < errorList.Count; i++)
                        error += errorList[i] + "\r\n";

                    base.DispatcherInvoke(() =>
                    {
                        Cal2Logger.Instance.Exception(new Exception(error));
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), error);
                    });
                }
            }
        }

        /// <summary>
        /// Target of SelectionChangedCommand; OK reads the selection through each certificate's
        /// IsSelected, not through this handler.
        /// </summary>
        private void SelectionChanged(SelectionChangedEventArgs e)
        {

        }

        #endregion

    }
}
