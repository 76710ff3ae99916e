/*
 * Backs the dialog shown when a pressure test finishes, offering what to do next with the tested
 * units. The constructor receives the test program view model and its panel collection, and
 * derives the dialog's gating flag, button label and button visibility from them. Most actions
 * first stop the test program's alarm audio, then either act on the panels whose IsCheckedSave is
 * set or, for previews, only on SelectedUUTPanel. Uploading runs BuildRecord and then
 * BackupRecord, and label printing turns each record into a field dictionary that is sent to the
 * barcode maker. Actions that hand control back to the test program first close this dialog
 * through RaiseCloseRequest: restart and new test pass true, while cancel and manual adjustment
 * pass false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.BarcodeMaker;
using Cal2.MetrologyBase.Scanner;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using CalneVia;
using System.Collections.ObjectModel;
using Cal2.Core.Services;
using Cal2.DataAccess;
namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    /// 打开“测试结果选项”的视图模型
    /// </summary>
    public class OperationOptionsOnFinishingTestViewModel:ViewModel
    {
        private string _Title;
        /// <summary>
        /// Holds the caller's collection instance, so checking or unchecking panels here is seen by
        /// anyone else holding the same collection.
        /// </summary>
        private ObservableCollection<UUTTestPanelViewModelBase> _UUTPanelList;
        private UUTTestPanelViewModelBase _SelectedUUTPanel;
        /// <summary>
        /// The owning test program. Nearly every action delegates to it, so it must be set before
        /// any command runs.
        /// </summary>
        private PressureTestProgramBaseViewModel _TestProgramViewModel;
        /// <summary>
        /// Set once in the constructor from all panels. The retest, new-test and load-as-found
        /// commands read it.
        /// </summary>
        private bool _IsSavingCalNotFinished;

        /// <summary>
        /// 校准后执行重测命令
        /// </summary>
        public IDelegateCommand ReStartTestCommand { get; private set; }
        /// <summary>
        /// 校准后执行新建测试命令
        /// </summary>
        public IDelegateCommand NewTestCommand { get; private set; }
        /// <summary>
        /// 调校前后台数据命令
        /// </summary>
        public IDelegateCommand LoadAsFoundToAsLeftCommand { get; private set; }
        /// <summary>
        /// 生成证书命令
        /// </summary>
        public IDelegateCommand BuildCertificateCommand { get; private set; }
        /// <summary>
        /// 预览证书命令
        /// </summary>
        public IDelegateCommand PreviewCertificateCommand { get; private set; }
        /// <summary>
        /// 打印证书命令
        /// </summary>
        public IDelegateCommand PrintCertificateCommand { get; private set; }
        /// <summary>
        /// 导出证书命令
        /// </summary>
        public IDelegateCommand ExportCertificateCommand { get; private set; }
        /// <summary>
        /// 上传记录命令
        /// </summary>
        public IDelegateCommand UploadRecordCommand { get; private set; }
        /// <summary>
        /// 预览记录命令
        /// </summary>
        public IDelegateCommand PreviewRecordCommand { get; private set; }
        /// <summary>
        /// 打印记录命令
        /// </summary>
        public IDelegateCommand PrintRecordCommand { get; private set; }
        /// <summary>
        /// 导出记录命令
        /// </summary>
        public IDelegateCommand ExportRecordCommand { get; private set; }
        /// <summary>
        /// 取消命令
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }
        /// <summary>
        /// 自动校准一条UUTPanel命令
        /// </summary>
        public IDelegateCommand AutoAdjustmentByCalDataCommand { get; private set; }
        /// <summary>
        /// 进入单UUT手工调校命令
        /// </summary>
        public IDelegateCommand EnterAdjustmentModeCommand { get; private set; }
        /// <summary>
        /// 进入留空UUT手工调校模式
        /// </summary>
        public IDelegateCommand EnterAdjustmentModeForSelectedUUTCommand { get; private set; }
        /// <summary>
        /// 标题(用于替换自带标题)
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set
            {
                SetPropertyValue(ref _Title, value, () => Title);
            }
        }

        /// <summary>
        /// UUT面板集合
        /// </summary>
        public ObservableCollection<UUTTestPanelViewModelBase> UUTPanelList
        {
            get { return _UUTPanelList; }
            set
            {
                SetPropertyValue(ref _UUTPanelList, value, () => UUTPanelList);
            }
        }

        /// <summary>
        /// 当前选中UUT面板
        /// </summary>
        public UUTTestPanelViewModelBase SelectedUUTPanel
        {
            get { return _SelectedUUTPanel; }
            set
            {
                SetPropertyValue(ref _SelectedUUTPanel, value, () => SelectedUUTPanel);
            }
        }

        /// <summary>
        /// 传递测试程序视图模型
        /// </summary>
        public PressureTestProgramBaseViewModel TestProgramViewModel
        {
            get { return _TestProgramViewModel; }
            set
            {
                SetPropertyValue(ref _TestProgramViewModel, value, () => TestProgramViewModel);
            }
        }
        /// <summary>
        /// 是否有未保存的校准记录（指选中的UUT）
        /// </summary>
        public bool IsSavingCalNotFinished
        {
            get { return _IsSavingCalNotFinished; }
            set
            {
                SetPropertyValue(ref _IsSavingCalNotFinished, value, () => IsSavingCalNotFinished);
            }
        }

        /// <summary>
        /// Stays false unless the constructor finds a digital pressure gauge test with at least one
        /// panel that supports user calibration.
        /// </summary>
        private bool _IsShowCalibration;
        /// <summary>
        /// 是否显示校准按钮
        /// </summary>
        public bool IsShowCalibration
        {
            get { return _IsShowCalibration; }
            set
            {
                SetPropertyValue(ref _IsShowCalibration, value, () => IsShowCalibration);
            }
        }

        /// <summary>
        /// Chosen once in the constructor. The text depends on whether the test program is in
        /// calibration mode.
        /// </summary>
        private string _ReStartButtonLabel;
        /// <summary>
        /// 重测按钮文字
        /// </summary>
        public string ReStartButtonLabel
        {
            get { return _ReStartButtonLabel; }
            set
            {
                SetPropertyValue(ref _ReStartButtonLabel, value, () => ReStartButtonLabel);
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tpViewModel">测试对话框视图模型</param>
        /// <param name="uutTestPanels">被测设备测试面板集合</param>
        [Import]
        IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// The order of the steps matters: TestProgramViewModel and UUTPanelList are assigned
        /// before the checks further down read them. A null uutTestPanels fails at the All call.
        /// </summary>
        public OperationOptionsOnFinishingTestViewModel(PressureTestProgramBaseViewModel tpViewModel, ObservableCollection<UUTTestPanelViewModelBase> uutTestPanels)
        {
            //标题
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_FINISHTESTPROMPT");

            this.TestProgramViewModel = tpViewModel;
            this.UUTPanelList = uutTestPanels;

            // True only when no panel reports unsaved calibration. An empty panel list also gives
            // true, because All over no items is true. For example, three panels with one still
            // saving give false.
            this.IsSavingCalNotFinished=uutTestPanels.All(vm=>!vm.IsSavingCalNotFinished);

            //按钮初始化
            CancelCommand = new DelegateCommand(Cancel);
            // The lambda reads IsSavingCalNotFinished each time it is evaluated, so it always uses
            // the property's current value rather than a copy taken here.
            ReStartTestCommand = new DelegateCommand(RestartTest, () => IsSavingCalNotFinished);
            NewTestCommand = new DelegateCommand(NewTest, () => IsSavingCalNotFinished);
            //调校前后台数据命令
            LoadAsFoundToAsLeftCommand = new DelegateCommand(LoadAsFoundToAsLeft, () => IsSavingCalNotFinished);
            //生疏证书按钮
            BuildCertificateCommand = new DelegateCommand(BuildCertificate);
            // Preview acts on SelectedUUTPanel only. Print and export go through the batch
            // overload and act on the checked panels.
            PreviewCertificateCommand = new DelegateCommand(PreviewCertificate);
            PrintCertificateCommand = new DelegateCommand(PrintCertificate);
            ExportCertificateCommand = new DelegateCommand(ExportCertificate);
            //记录按钮初始化
            UploadRecordCommand = new DelegateCommand(UploadRecord);
            PreviewRecordCommand = new DelegateCommand(PreviewRecord);
            PrintRecordCommand = new DelegateCommand(PrintRecord);
            ExportRecordCommand = new DelegateCommand(ExportRecord);

            // The command is always created here. Whether its button shows depends only on
            // IsPrintBarCodeVisible, which is set from the maker type just below.
            PrintLabelCommand = new DelegateCommand(PrintLabel);

            //自动校准
            AutoAdjustmentByCalDataCommand = new DelegateCommand<UUTTestPanelViewModelBase>(AutoAdjustmentByCalData);
            //手工调校
            EnterAdjustmentModeCommand = new DelegateCommand<UUTTestPanelViewModelBase>(EnterAdjustmentMode);
            EnterAdjustmentModeForSelectedUUTCommand = new DelegateCommand(EnterAdjustmentModeForSelectedUUT);
            
            //打印标签
            IsPrintBarCodeVisible = MakerProvider.MakerInstance.MakerType.IsValid();

            // The UUTPanelList.Count check comes first and short-circuits, so TestConfiguration is
            // read only when there are panels. For example, with three gauge panels where only the
            // second supports user calibration, isShow ends up true.
            if (UUTPanelList.Count > 0 && TestProgramViewModel.TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE)
            {
                bool isShow = false;
                foreach (var item in UUTPanelList)
                {
                    if (item.IsUserCalibrationSupported)
                    {
                        isShow = true;
                    }
                }
                this.IsShowCalibration = isShow;
            }
            // In calibration mode the retest button is relabelled for taking as-left data.
            // Otherwise it reads as a plain retest.
            if (TestProgramViewModel.IsCalibrationMode)
            {
                ReStartButtonLabel = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OPERATIONOPTIONS_TESTFINISH_TAKEASLEFTDATA");
            }
            else
            {
                ReStartButtonLabel = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OPERATIONOPTIONS_TESTFINISH_RETEST");
            }
        }

        /// <summary>
        /// 重新开始测试
        /// </summary>
        private void RestartTest()
        {
            // Stops the alarm before any dialog or restart, so it does not keep sounding while the
            // user answers.
            TestProgramViewModel.StopAlarmAudio();
            
            // Checked panels are first copied into a separate list. That way, clearing
            // TestProgramViewModel.UUTTestPanels below cannot lose them, even if UUTPanelList is
            // that same collection.
            ObservableCollection<UUTTestPanelViewModelBase> panelList = new ObservableCollection<UUTTestPanelViewModelBase>();
            for (int i = 0; i < UUTPanelList.Count; i++)
            {
                if (UUTPanelList[i].IsCheckedSave)
                {
                    // Only checked panels have their other-item test data reset. Unchecked panels
                    // keep their results and are dropped from the next run.
                    UUTPanelList[i].InitializeOtherItemTestData();
                    panelList.Add(UUTPanelList[i]);
                }
            }
            // If nothing is checked, an info message is shown and the dialog stays open. No panel
            // has been reset in that case, because resetting only happens for checked ones.
            if (panelList.Count == 0)
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_PLEASESELECTUUT");
                return;
            }
            // The test program's panel set is replaced, not merged, and keeps the original order.
            // For example, with panels A, B and C where A and C are checked, the next run holds
            // exactly A and C.
            TestProgramViewModel.UUTTestPanels.Clear();
            for (int i = 0; i < panelList.Count; i++) TestProgramViewModel.UUTTestPanels.Add(panelList[i]);
            // The dialog is closed with a positive result before StartCalibration runs, so the new
            // run does not start underneath this open dialog.
            RaiseCloseRequest(true);

            TestProgramViewModel.StartCalibration();

        }

        /// <summary>
        /// 建立新的一次校准
        /// </summary>
        private void NewTest()
        {
            TestProgramViewModel.StopAlarmAudio();
            // Any answer other than Yes leaves the dialog open and changes nothing.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SURETONEWCALIBRATION")) != MessageBoxResult.Yes) return;
            RaiseCloseRequest(true);
            // The dialog is closed before the new calibration is set up.
            TestProgramViewModel.NewCalibration(false);
        }

        /// <summary>
        /// 选中的调校前后台数据
        /// </summary>
        private void LoadAsFoundToAsLeft()
        {
            TestProgramViewModel.StopAlarmAudio();
            // Does not close the dialog, so the user can go on to other actions afterwards.
            TestProgramViewModel.LoadAsFoundToAsLeft();
        }

        #region 证书操作

        /// <summary>
        /// 证书操作类型
        /// </summary>
        public enum CertificateOperationType
        {
            /// <summary>
            /// None builds the certificate list and then takes no further action, because no branch
            /// below handles it.
            /// </summary>
            None,
            Generate,
            Preview,
            Print,
            Export
        }
        /// <summary>
        /// 生成证书
        /// </summary>
        private void BuildCertificate()
        {
            // Every caller in this class passes ignoreCheckSave as false, so only checked panels
            // are used.
            BuildCertificate(UUTPanelList, false,CertificateOperationType.Generate);
        }
        /// <summary>
        /// 对选中的测试结果集合创建证书
        /// </summary>
        private void BuildCertificate(ObservableCollection<UUTTestPanelViewModelBase> uutPanelList, bool ignoreCheckSave, CertificateOperationType coType)
        {
            // Shared by generate, print and export. One certificate is created per checked panel,
            // and then the coType value selects what is done with the whole list.
            TestProgramViewModel.StopAlarmAudio();
            List<Certificate> certList = new List<Certificate>();
            for (int i = 0; i < uutPanelList.Count; i++)
            {
                if (ignoreCheckSave || uutPanelList[i].IsCheckedSave)
                {
                    Certificate cert = CertificateFileHelper.CreateCertificate(uutPanelList[i].CalRecord);
                    certList.Add(cert);
                }
            }
            //排序，保证证书编号按顺序
            certList = new List<Certificate>(certList.OrderBy(t => t.CertNo));
            // For Generate, the batch preview opens only when BuildCertificate reports success.
            // The preview flags passed differ from those used by the Preview branch.
            if (coType == CertificateOperationType.Generate)
            {
                //创建证书
                if (CertificateFileHelper.BuildCertificate(certList, this.TestProgramViewModel.MyWindow))
                    CertificatePreviewHelper.BatchPreviewCert(certList, false, true, null);
            }
            else if (coType == CertificateOperationType.Preview)
            {
                //预览证书
                CertificatePreviewHelper.BatchPreviewCert(certList, true, true, null);
            }
            else if (coType == CertificateOperationType.Print)
            {
                // Print and export receive the certificates wrapped in a new ObservableCollection,
                // in sorted order.
                new CertificateFileHelper().PrintCertificate(new ObservableCollection<Certificate>(certList));
            }
            else if (coType == CertificateOperationType.Export)
            {
                new CertificateFileHelper().ExportCertificate(new ObservableCollection<Certificate>(certList), ExcelOperationType.Export);
            }
        }
        private void PrintCertificate()
        {
            BuildCertificate(UUTPanelList, false, CertificateOperationType.Print);
        }

        private void ExportCertificate()
        {
            BuildCertificate(UUTPanelList, false, CertificateOperationType.Export);
        }
        private void PreviewCertificate()
        {
            TestProgramViewModel.StopAlarmAudio();
            // Returns silently when no panel is selected. Only the selected panel is previewed,
            // whether or not it is checked.
            if (SelectedUUTPanel == null) return;
            Certificate cert = CertificateFileHelper.CreateCertificate(SelectedUUTPanel.CalRecord);
            CertificatePreviewHelper.PreviewCert(cert, true, true, null);
        }
        #endregion

        #region 记录操作
        /// <summary>
        /// 预览记录
        /// </summary>
        private void PreviewRecord()
        {
            TestProgramViewModel.StopAlarmAudio();
            if (SelectedUUTPanel == null) return;
            RecordPreviewHelper.PreviewRecord(SelectedUUTPanel.CalRecord);
            // The log entry is written after the preview call returns.
            CalibrationRecordHelper.AddCalRecordLog(this.SelectedUUTPanel.CalRecord, "LANG_MODULE_CERTIFICATE_PREVIEWRECORD");
        }

        /// <summary>
        /// 打印记录
        /// </summary>
        private void PrintRecord()
        {
            BuildRecord(UUTPanelList, false, CertificateOperationType.Print);
        }
        /// <summary>
        /// 导出记录
        /// </summary>
        private void ExportRecord()
        {
            BuildRecord(UUTPanelList, false, CertificateOperationType.Export);
        }

        private void UploadRecord()
        {
            // Uploading is the Generate branch of BuildRecord, which ends in BackupRecord.
            BuildRecord(UUTPanelList, false, CertificateOperationType.Generate);
        }
        /// <summary>
        /// 生成记录文件(指定被测试结果)
        /// </summary>
        private void BuildRecord(ObservableCollection<UUTTestPanelViewModelBase> uutPanelList, bool ignoreCheckSave, CertificateOperationType coType)
        {
            // Collects the CalRecord and RecordID of each checked panel, in list order. The coType
            // value then chooses among upload, print and export, and Preview does nothing here.
            TestProgramViewModel.StopAlarmAudio();
            
            List<CalibrationRecord> calRecordList = new List<CalibrationRecord>();
            List<string> dataIDList = new List<string>();
            ObservableCollection<CalibrationDataView> dataSources = new ObservableCollection<CalibrationDataView>();
            for (int i = 0; i < uutPanelList.Count; i++)
            {
                if (ignoreCheckSave || uutPanelList[i].IsCheckedSave)
                {
                    calRecordList.Add(uutPanelList[i].CalRecord);
                    dataIDList.Add(uutPanelList[i].CalRecord.RecordID);
                }
            }
            if (coType == CertificateOperationType.Generate)
            {
                // Upload works on data views looked up by record ID, not on the in-memory records.
                // It only uploads what those views describe.
                dataSources = CalibrationDataViewDAO.GetViewDataByDataID(dataIDList);
                BackupRecord(dataSources);
            }
            else if (coType == CertificateOperationType.Print)
            {
                CalibrationRecordHelper.PrintRecord(calRecordList);
            }
            else if (coType == CertificateOperationType.Export)
            {
                CalibrationRecordHelper.ExportRecord(calRecordList);
            }

        }

        /// <summary>
        /// 备份证书存档
        /// </summary>
        /// <param name="selectedCalibrationDataes">需要备份检定数据结果集合</param>
        public void BackupRecord(ObservableCollection<CalibrationDataView> selectedCalibrationDataes)
        {
            // Asks at most once, however many records already have a backup path and an upload
            // status of true. No cancels the whole upload, while Yes breaks out and continues.
            for (int i = 0; i < selectedCalibrationDataes.Count; i++)
            {
                //访问判断最后一次
                if (!string.IsNullOrEmpty(selectedCalibrationDataes[i].RecordBackupPath) && selectedCalibrationDataes[i].UploadStatus == true)
                {
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_FILESBACKUPALREADYEXISTS")) != MessageBoxResult.Yes)
                    {
                        return;//重复备份，取消
                    }
                    break;
                }
            }

            #region 过滤无检定数据的检定记录，给出提示信息

            // If any record is still InCalibration, one message is shown and the method returns
            // before anything is backed up. The remaining records are not processed either.
            for (int i = 0; i < selectedCalibrationDataes.Count; i++)
            {
                if (selectedCalibrationDataes[i].TestResultStatus == CalibrationRecordTestItemStatus.InCalibration)
                {
                    string msg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UPLOADFILED", "LANG_MODULE_CERTIFICATE_CONTAINSNORESULTDATA"), string.Empty, string.Empty);
                    // With the traditional model, or when stations are not supported, a plain info
                    // box is shown. Otherwise the box closes itself after a 5-second countdown.
                    if (TestProgramViewModel.TestConfiguration.UsingTraditionalModel || !TestProgramViewModel.IsSupportStation)//试压产品暂不支持预览五秒
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                    }
                    else
                    {
                        ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg, 5);
                    }
                    return;
                }
            }
            #endregion

            BackupFileProgressViewModel vm = new BackupFileProgressViewModel(selectedCalibrationDataes);
            // Relies on _uiVisualizer having been filled in by MEF composition through its Import
            // attribute before this runs.
            bool? backupResult = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_BackupFileProgressView", vm);
            if (backupResult.HasValue && backupResult.Value)
            {
                // A negative success count is clamped to 0 for the report. For example, with 5
                // records and 3 successes, the popup shows 3 succeeded and 2 not.
                int sucCount = vm.BackupSuccessCount;
                if (sucCount < 0) sucCount = 0;

                // The summary popup depends on the user plugin setting, but the log entry below is
                // written for every selected record either way.
                if (UserPluginProfile.PopupAfterFinishUploadRecord)
                {
                    //提示上传情况
                    ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BACKUP_FINISH"), sucCount, (selectedCalibrationDataes.Count - sucCount)),3);
                }

                //备份-日志LOG
                CalibrationRecordHelper.AddCalRecordLog(selectedCalibrationDataes.ToList(), "LANG_MODULE_CERTIFICATE_UPLOADRECORD");
            }
            else
            {
                // A failed or cancelled dialog reports an error unless BackupSuccessCount is
                // exactly -1, in which case nothing is shown.
                if (vm.BackupSuccessCount != -1) ACalMessageBox.ShowResxError("LANG_MODULE_CERTIFICATE_UPLOADERROR");
            }
        }

        /// <summary>
        /// Set once in the constructor from whether the current maker type is valid.
        /// </summary>
        private bool _IsPrintBarCodeVisible;
        /// <summary>
        /// 是否显示打印标签按钮
        /// </summary>
        public bool IsPrintBarCodeVisible
        {
            get { return _IsPrintBarCodeVisible; }
            set { SetPropertyValue(ref _IsPrintBarCodeVisible, value, () => IsPrintBarCodeVisible); }
        }
        public IDelegateCommand PrintLabelCommand { get; private set; }
        /// <summary>
        /// Returns without any message when no maker exists, the maker is offline, or no panel is
        /// checked. After that, each checked record becomes one dictionary in
        /// printdata.BarcodeData.
        /// </summary>
        public void PrintLabel()
        {
            if (MakerProvider.MakerInstance.Maker == null) return;
            if (!MakerProvider.MakerInstance.Online()) return;
            List<CalibrationRecord> calRecordList = GetCheckedCalibrationRecords(UUTPanelList);
            if (calRecordList.Count == 0) return;

            // The maker's DataType is set to calibration records before it is read below as the
            // prefix of each barcode string.
            MakerProvider.MakerInstance.DataType = ScannerDataType.CalibrationRecord;
            BarCodePrintData printdata;
            // ACalLabelPlus gets a LabelPrintJob, which is assignable to BarCodePrintData and also
            // carries one CertificateExcelInfo per record. Every other maker type gets a plain
            // BarCodePrintData.
            if (MakerProvider.MakerInstance.MakerType == MakerType.ACalLabelPlus)  //外发证书打印模式
            {
                LabelPrintJob<CertificateExcelInfo> prnData = new LabelPrintJob<CertificateExcelInfo>();
                prnData.LabelDataSources = calRecordList.Select(v => new CertificateExcelInfo(v)).ToList();
                printdata = prnData;
            }
            else
            {
                printdata = new BarCodePrintData();  //普通模式
            }

            printdata.DataType = ScannerDataType.CalibrationRecord;
            printdata.MakerType = MakerProvider.MakerInstance.MakerType;
            printdata.BarcodeData = new List<Dictionary<string, string>>();
            

            List<string> dataIDList = calRecordList.Select(r => r.RecordID).ToList();
            // Field values come from data views looked up by record ID, so a record without a
            // matching view gets no label.
            ObservableCollection<CalibrationDataView> dataSources = CalibrationDataViewDAO.GetViewDataByDataID(dataIDList);
            List<string> notPrintCertNos = new List<string>();
            foreach (CalibrationDataView view in dataSources)
            {
                // When only qualified labels may be printed, a view is skipped if it has no result
                // or is UnPass. Its record number is kept so it can be reported after the loop.
                if (GlobalParam.Instance.IsPrintQuailiedCertLabelOnly)
                {
                    if (!view.TestResultStatus.HasResult || view.TestResultStatus.StatusID == CalibrationRecordTestItemStatus.UnPass.StatusID)
                    {
                        notPrintCertNos.Add(view.DataNumber);
                        continue;
                    }
                }

                Dictionary<string, string> dataDic = new Dictionary<string, string>();

                // The barcode value is chosen by the maker's configured subtype. For example, with
                // subtype CertificateNo it is the view's CertNo.
                string barcodeData = GetScannerDataSubTypeNumberString(view, MakerProvider.MakerInstance.CalibrationRecordDataType);
                // Unless simple QR content is configured, the value becomes
                // "TypeID/SubTypeID/value". For example, if the two IDs were T and S and the value
                // was ABC, the result would be "T/S/ABC".
                if (!MakerProvider.MakerInstance.IsSimpleQRContentCalibrationRecord)
                {
                    barcodeData = String.Format("{0}/{1}/{2}", MakerProvider.MakerInstance.DataType.TypeID, MakerProvider.MakerInstance.CalibrationRecordDataType.SubTypeID, barcodeData);
                }
                dataDic.Add("BarcodeData", barcodeData);

                string textData = GetScannerDataSubTypeNumberString(view, MakerProvider.MakerInstance.CalibrationRecordTextType);
                dataDic.Add("TextData", textData);

                string strValue = string.Empty;
                // Dictionary.Add throws on a repeated key, so every FieldName used here must
                // differ from one another and from the literal keys BarcodeData, TextData and
                // DUTNumber.
                dataDic.Add(QrCodeLabelField.ID.FieldName, view.DataID);
                dataDic.Add(QrCodeLabelField.RecordNo.FieldName, view.DataNumber);
                dataDic.Add(QrCodeLabelField.CertNo.FieldName, view.CertNo);
                dataDic.Add(QrCodeLabelField.FactoryNo.FieldName, view.UUTFactoryNo);
                dataDic.Add(QrCodeLabelField.SampleNo.FieldName, view.UUTSampleNo);
                dataDic.Add(QrCodeLabelField.OrderNo.FieldName, view.UUTCustomNo);
                dataDic.Add(QrCodeLabelField.ReserveNoOne.FieldName, view.ReserveNoOne);
                dataDic.Add(QrCodeLabelField.ReserveNoTwo.FieldName, view.ReserveNoTwo);
                dataDic.Add(QrCodeLabelField.DUTNo.FieldName, view.DUTNo);
                dataDic.Add(QrCodeLabelField.DUTName.FieldName, view.UUTName);
                dataDic.Add(QrCodeLabelField.Model.FieldName, view.UUTModel);
                dataDic.Add(QrCodeLabelField.Customer.FieldName, view.Customer);
                dataDic.Add(QrCodeLabelField.Manufacturer.FieldName, view.UUTManufacturer);
                //使用绑定的标准器的名称
                dataDic.Add(QrCodeLabelField.CalStandard.FieldName, view.BindingUUTConfigurationName);
                // A missing status gives an empty result field rather than an exception.
                if (view.TestResultStatus != null)
                {
                    strValue = view.TestResultStatus.Description;
                }
                else
                {
                    strValue = string.Empty;
                }
                dataDic.Add(QrCodeLabelField.CalResult.FieldName, strValue);

                dataDic.Add(QrCodeLabelField.Operator.FieldName, view.Operator);
                dataDic.Add(QrCodeLabelField.Verifier.FieldName, view.Verifier);
                dataDic.Add(QrCodeLabelField.Auditor.FieldName, view.Auditor);
                dataDic.Add(QrCodeLabelField.Approver.FieldName, view.Approver);
                // A missing date becomes an empty string. A present date is formatted with the
                // current culture's short date pattern.
                strValue = view.CalDate != null ? view.CalDate.Value.ToShortDateString() : string.Empty;
                dataDic.Add(QrCodeLabelField.CalDate.FieldName, strValue);
                strValue = view.DueDate != null ? view.DueDate.Value.ToShortDateString() : string.Empty;
                dataDic.Add(QrCodeLabelField.DueDate.FieldName, strValue);
                //校验与审核电子签名
                dataDic.Add(QrCodeLabelField.VerifierSignature.FieldName, CertificateExcelInfo.GetElectricSignaturePictureFilePath(view.Verifier, view.BizType));
                dataDic.Add(QrCodeLabelField.AuditorSignature.FieldName, CertificateExcelInfo.GetElectricSignaturePictureFilePath(view.Auditor, view.BizType));
                dataDic.Add(QrCodeLabelField.ApproverSignature.FieldName, CertificateExcelInfo.GetElectricSignaturePictureFilePath(view.Approver, view.BizType));
                // The factory number is added a second time under a separate literal key.
                dataDic.Add("DUTNumber", view.UUTFactoryNo);
                printdata.BarcodeData.Add(dataDic);
            }

            // Unqualified records are reported together in one message, listed by record number
            // and joined with commas.
            if (GlobalParam.Instance.IsPrintQuailiedCertLabelOnly && notPrintCertNos.Count>0)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),  LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_ELABEL_PRINT_UNQUALIFIED_MSG") + "\r\n" + String.Join(",", notPrintCertNos));
            }

            // Nothing is sent to the printer if every record was skipped or no view was found.
            if (printdata.BarcodeData.Count > 0)
            {
                MakerProvider.MakerInstance.Maker.Print(printdata);
            }
        }

        /// <summary>
        /// 根据扫描器数据类型[小类生成吧]
        /// </summary>
        /// <param name="calibrationDataView">复合检定记录,会有为空的时候</param>
        private string GetScannerDataSubTypeNumberString(CalibrationDataView calibrationDataView, ScannerDataSubType dataSubType)
        {
            // Any subtype not matched below leaves the result as an empty string.
            string result = string.Empty;
            if (dataSubType == ScannerDataSubType.Guid)
                result = calibrationDataView.DataID;
            // The Guid test is a separate if, outside the chain that follows. For Guid, none of
            // the later conditions match, so DataID is what is returned.
            if (dataSubType == ScannerDataSubType.FactoryNo)
                result = calibrationDataView.UUTFactoryNo;
            else if (dataSubType == ScannerDataSubType.SampleNo)
                result = calibrationDataView.UUTSampleNo;
            else if (dataSubType == ScannerDataSubType.ConsignationNo)
                result = calibrationDataView.OrderNo;

            else if (dataSubType == ScannerDataSubType.ReserveNoOne)
                result = calibrationDataView.ReserveNoOne;
            else if (dataSubType == ScannerDataSubType.ReserveNoTwo)
                result = calibrationDataView.ReserveNoTwo;

            else if (dataSubType == ScannerDataSubType.DUTNo)
                result = calibrationDataView.DUTNo;

            else if (dataSubType == ScannerDataSubType.CalibrationRecordNo)
                result = calibrationDataView.DataNumber;
            else if (dataSubType == ScannerDataSubType.CertificateNo)
                result = calibrationDataView.CertNo;

            return result;
        }
        /// <summary>
        /// 测量不确定度
        /// </summary>
        public void Uncertainty()
        {
            // Returns when nothing is selected. Only the selected panel's configuration and record
            // are used.
            if (SelectedUUTPanel == null) return;

            UUTConfiguration configuration = SelectedUUTPanel.TestConfiguration.Configuration;

            // Unlike the other actions, this checks TestProgramViewModel for null before stopping
            // its alarm.
            if (TestProgramViewModel != null)
            {
                TestProgramViewModel.StopAlarmAudio();
            }

            #region 新增的不确定度装载
            {
                // If the configuration names no data program, nothing is shown.
                string dataProcessorDefinition = SelectedUUTPanel.TestConfiguration.Configuration.DataProcessorDefinition.DataProgram;

                object view;
                DataProgramViewModelBase vm = null;
                if (!string.IsNullOrEmpty(dataProcessorDefinition))
                {
                    // Returns quietly when the locator cannot resolve the named data program.
                    if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProcessorDefinition, out view)) return;
                    vm = view as DataProgramViewModelBase;
                    // The flag is set before CreateByCalibrationRecord runs, so it is already in
                    // place while the data program is built from the record.
                    vm.IsTestProgramEntry = true;  //这样标记可以从测试程序录入合并栏目
                    vm.CreateByCalibrationRecord(SelectedUUTPanel.CalRecord);
                    vm.ShowUncertianty("");
                }
            }
            #endregion
        }
        #endregion
        #region 调校
        private void AutoAdjustmentByCalData(UUTTestPanelViewModelBase uutPanelVM)
        {
            // Does not close this dialog. The selected panel is handed straight to the test
            // program.
            TestProgramViewModel.AutoAdjustmentByCalData(uutPanelVM);
        }

        private void EnterAdjustmentMode(UUTTestPanelViewModelBase uutPanelVM)
        {
            // Closes with a negative result, then enters adjustment for just the panel passed in.
            RaiseCloseRequest(false);
            TestProgramViewModel.EnterAdjustmentModeForSelectedUUT(new ObservableCollection<UUTTestPanelViewModelBase>() { uutPanelVM });
        }
        private void EnterAdjustmentModeForSelectedUUT()
        {
            // The null-conditional operators return null when UUTPanelList is null. If no panel is
            // checked, the dialog stays open and nothing happens.
            var panels = UUTPanelList?.Where(p => p.IsCheckedSave)?.ToList();
            if (panels != null && panels.Count > 0)
            {
                RaiseCloseRequest(false);
                TestProgramViewModel.EnterAdjustmentModeForSelectedUUT(new ObservableCollection<UUTTestPanelViewModelBase>(panels));
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 取消按钮处理事件
        /// </summary>
        private void Cancel()
        {
            // Closes with a negative result after silencing the alarm and starts no other action.
            TestProgramViewModel.StopAlarmAudio();
            RaiseCloseRequest(false);
        }
        /// <summary>
        /// 获取用户选中的证书
        /// </summary>
        /// <returns></returns>
        private List<CalibrationRecord> GetCheckedCalibrationRecords(ObservableCollection<UUTTestPanelViewModelBase> uutPanelList)
        {
            // Keeps the list order and takes CalRecord from every checked panel as is. An empty
            // list comes back when nothing is checked.
            List<CalibrationRecord> recordList = (from p in uutPanelList
                                                  where p.IsCheckedSave
                                                  select p.CalRecord).ToList();
            return recordList;
        }

        #endregion
    }
}
