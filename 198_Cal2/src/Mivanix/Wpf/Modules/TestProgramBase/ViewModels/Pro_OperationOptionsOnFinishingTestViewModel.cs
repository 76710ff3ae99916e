/*
 * Drives the dialog shown when a test run finishes: it can retest, start a new calibration, copy
 * as-found data to as-left, and act on certificates, records and labels for the panels the user
 * ticked. It is built from the running test program's view model and that program's panel list.
 * Most actions first silence the alarm through that view model, then filter panels by
 * IsCheckedSave and pass each panel's CalRecord to certificate, record, backup or label helpers.
 * Retest and new test close the dialog with a true result before telling the test program to start
 * again, while Cancel closes it with false. Record upload reloads view rows from the database,
 * checks them, then runs a progress dialog through the imported UI visualizer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.DataAccess;
using Cal2.MetrologyBase.BarcodeMaker;
using Cal2.MetrologyBase.Scanner;
using Cal2.Windows;
using Cal2.DataAccess.DataClass;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class Pro_OperationOptionsOnFinishingTestViewModel : ViewModel
    {
        /// <summary>
        /// Filled by MEF composition when this view model is composed; BackupRecord calls
        /// ShowDialog on it, so record upload needs the object to have been composed.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        private string _Title;
        private ObservableCollection<UUTTestPanelViewModelBase> _UUTPanelList;
        private UUTTestPanelViewModelBase _SelectedUUTPanel;
        private ProcessTestProgramBaseViewModel _TestProgramViewModel;        
        /// <summary>
        /// True only when no panel reports an unfinished save (see the constructor); it gates the
        /// retest, new test and as-found commands.
        /// </summary>
        private bool _IsSavingCalNotFinished;
        private bool _IsShowCalibration;
        private string _ReStartButtonLabel;
        public IDelegateCommand ReStartTestCommand { get; private set; }
        public IDelegateCommand NewTestCommand { get; private set; }
        public IDelegateCommand LoadAsFoundToAsLeftCommand { get; private set; }

        public IDelegateCommand BuildCertificateCommand { get; private set; }
        public IDelegateCommand PreviewCertificateCommand { get; private set; }
        public IDelegateCommand PrintCertificateCommand { get; private set; }
        public IDelegateCommand ExportCertificateCommand { get; private set; }

        public IDelegateCommand UploadRecordCommand { get; private set; }
        public IDelegateCommand PreviewRecordCommand { get; private set; }
        public IDelegateCommand PrintRecordCommand { get; private set; }
        public IDelegateCommand ExportRecordCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }

        public ObservableCollection<UUTTestPanelViewModelBase> UUTPanelList
        {
            get { return _UUTPanelList; }
            set { SetPropertyValue(ref _UUTPanelList, value, () => UUTPanelList); }
        }

        public UUTTestPanelViewModelBase SelectedUUTPanel
        {
            get { return _SelectedUUTPanel; }
            set { SetPropertyValue(ref _SelectedUUTPanel, value, () => SelectedUUTPanel); }
        }

        public ProcessTestProgramBaseViewModel TestProgramViewModel
        {
            get { return _TestProgramViewModel; }
            set { SetPropertyValue(ref _TestProgramViewModel, value, () => TestProgramViewModel); }
        }

        public bool IsSavingCalNotFinished
        {
            get { return _IsSavingCalNotFinished; }
            set { SetPropertyValue(ref _IsSavingCalNotFinished, value, () => IsSavingCalNotFinished); }
        }

        public bool IsShowCalibration
        {
            get { return _IsShowCalibration; }
            set { SetPropertyValue(ref _IsShowCalibration, value, () => IsShowCalibration); }
        }
        public string ReStartButtonLabel
        {
            get { return _ReStartButtonLabel; }
            set { SetPropertyValue(ref _ReStartButtonLabel, value, () => ReStartButtonLabel); }
        }

        /// <summary>
        /// Stores the test program and its panel collection as given, so ticks and records changed
        /// on those panels are seen by every action here.
        /// </summary>
        public Pro_OperationOptionsOnFinishingTestViewModel(ProcessTestProgramBaseViewModel tpViewModel,
            ObservableCollection<UUTTestPanelViewModelBase> uutTestPanels)
        {
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_FINISHTESTPROMPT");
            TestProgramViewModel = tpViewModel;
            UUTPanelList = uutTestPanels;
            // All returns true for an empty list, so with no panels the gated commands start
            // enabled; the value is computed once here and not recomputed in this class.
            IsSavingCalNotFinished = uutTestPanels
                .All(vm => vm.IsSavingCalNotFinished == false);
            CancelCommand = new DelegateCommand(Cancel);
            // These three commands can execute only while IsSavingCalNotFinished is true; the
            // certificate and record commands have no such condition.
            ReStartTestCommand = new DelegateCommand(RestartTest, () => IsSavingCalNotFinished);
            NewTestCommand = new DelegateCommand(NewTest, () => IsSavingCalNotFinished);
            LoadAsFoundToAsLeftCommand = new DelegateCommand(LoadAsFoundToAsLeft, () => IsSavingCalNotFinished);

            BuildCertificateCommand = new DelegateCommand(BuildCertificate);
            PreviewCertificateCommand = new DelegateCommand(PreviewCertificate);
            PrintCertificateCommand = new DelegateCommand(PrintCertificate);
            ExportCertificateCommand = new DelegateCommand(ExportCertificate);

            UploadRecordCommand = new DelegateCommand(UploadRecord);
            PreviewRecordCommand = new DelegateCommand(PreviewRecord);
            PrintRecordCommand = new DelegateCommand(PrintRecord);
            ExportRecordCommand = new DelegateCommand(ExportRecord);

            // The barcode print option is visible only when the configured maker type is valid.
            IsPrintBarCodeVisible = MakerProvider.MakerInstance.MakerType.IsValid();
            ReStartButtonLabel = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OPERATIONOPTIONS_TESTFINISH_RETEST");
        }

        /// <summary>
        /// Keeps only ticked panels, resets their other item test data, and makes them the test
        /// program's panel set before restarting. Example: with panels A, B, C and only A and C
        /// ticked, UUTTestPanels becomes A, C. The dialog closes with true before StartCalibration
        /// is called.
        /// </summary>
        private void RestartTest()
        {
            TestProgramViewModel.StopAlarmAudio();
            var nextUUTPanelList = new ObservableCollection<UUTTestPanelViewModelBase>();
            for (var i = 0; i < UUTPanelList.Count; i++)
            {
                if (UUTPanelList[i].IsCheckedSave)
                {
                    UUTPanelList[i].InitializeOtherItemTestData();
                    nextUUTPanelList.Add(UUTPanelList[i]);
                }
            }

            // Nothing ticked means nothing was reset; the user is asked to select a panel and the
            // existing panel set is left untouched.
            if (nextUUTPanelList.Count == 0)
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_PLEASESELECTUUT");
                return;
            }

            // The same collection instance is cleared and refilled, so anything observing it
            // receives the change notifications.
            TestProgramViewModel.UUTTestPanels.Clear();
            for (var i = 0; i < nextUUTPanelList.Count; i++)
                TestProgramViewModel.UUTTestPanels.Add(nextUUTPanelList[i]);

            RaiseCloseRequest(true);
            TestProgramViewModel.StartCalibration();
        }

        private void NewTest()
        {
            TestProgramViewModel.StopAlarmAudio();
            // Any answer other than Yes leaves the dialog open and the current test untouched.
            if (MessageBox.Show(
               LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SURETONEWCALIBRATION"),
               LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
               MessageBoxButton.YesNo, MessageBoxImage.Asterisk) != MessageBoxResult.Yes)
            {
                return;
            }

            // The dialog is closed first, then the test program starts a new calibration with
            // false as its argument.
            RaiseCloseRequest(true);
            TestProgramViewModel.NewCalibration(false);
        }

        /// <summary>
        /// Unlike retest and new test, this leaves the dialog open after copying.
        /// </summary>
        private void LoadAsFoundToAsLeft()
        {
            TestProgramViewModel.StopAlarmAudio();
            TestProgramViewModel.LoadAsFoundToAsLeft();
        }

        /// <summary>
        /// Build, print and export all pass ignoreCheckSave as false, so only ticked panels are
        /// used.
        /// </summary>
        private void BuildCertificate()
        {
            BuildCertificate(UUTPanelList, false, CertificateOperationType.Generate);
        }
        private void PrintCertificate()
        {
            BuildCertificate(UUTPanelList, false, CertificateOperationType.Print);
        }
        private void ExportCertificate()
        {
            BuildCertificate(UUTPanelList, false, CertificateOperationType.Export);
        }

        /// <summary>
        /// Creates one Certificate per selected panel's CalRecord, sorts by CertNo, then routes by
        /// coType. With ignoreCheckSave true every panel is used regardless of its tick. Print and
        /// Export each use a new CertificateFileHelper instance. An empty selection still reaches
        /// the chosen helper with an empty list.
        /// </summary>
        private void BuildCertificate(
            ObservableCollection<UUTTestPanelViewModelBase> uutPanelList,
            bool ignoreCheckSave, CertificateOperationType coType)
        {
            TestProgramViewModel.StopAlarmAudio();
            // Panels sharing a CertNo keep their panel order after sorting, since OrderBy is
            // stable.
            List<Certificate> certificates = new List<Certificate>();
            for (var i = 0; i < uutPanelList.Count; i++)
            {
                //这里不对重复报告编号做检查，生成证书没问题但是电子签名上传会有问题会直接覆盖上传的文件和服务器上的记录
                if (ignoreCheckSave || uutPanelList[i].IsCheckedSave)
                {
                    Certificate certificate = CertificateFileHelper.CreateCertificate(uutPanelList[i].CalRecord);
                    certificates.Add(certificate);
                }
            }
            //证书编号升序
            certificates = new List<Certificate>(certificates.OrderBy(t => t.CertNo));

            if (coType == CertificateOperationType.Generate)
            {
                // The preview follows only when BuildCertificate reports success; on failure
                // nothing more is shown here.
                if (CertificateFileHelper.BuildCertificate(certificates, TestProgramViewModel.MyWindow))
                    CertificatePreviewHelper.BatchPreviewCert(certificates, false, true);
            }
            else if (coType == CertificateOperationType.Preview)
            {
                CertificatePreviewHelper.BatchPreviewCert(certificates, true, true);
            }
            else if (coType == CertificateOperationType.Print)
            {
                CertificateFileHelper fileHelper = new CertificateFileHelper();
                fileHelper.PrintCertificate(new ObservableCollection<Certificate>(certificates)); 
            }
            else if (coType == CertificateOperationType.Export)
            {
                CertificateFileHelper fileHelper = new CertificateFileHelper();
                fileHelper.ExportCertificate(new ObservableCollection<Certificate>(certificates), ExcelOperationType.Export);
            }
        }
        
        /// <summary>
        /// Works on the single SelectedUUTPanel, not the ticked set; with nothing selected it does
        /// nothing beyond stopping the alarm.
        /// </summary>
        private void PreviewCertificate()
        {
            TestProgramViewModel.StopAlarmAudio();
            if (SelectedUUTPanel == null)
                return;
            Certificate certificate = CertificateFileHelper.CreateCertificate(SelectedUUTPanel.CalRecord);
            CertificatePreviewHelper.PreviewCert(certificate, true, true);
        }

        /// <summary>
        /// Like PreviewCertificate, this uses only SelectedUUTPanel and ignores ticks.
        /// </summary>
        private void PreviewRecord()
        {
            TestProgramViewModel.StopAlarmAudio();
            if (SelectedUUTPanel == null)
                return;
            RecordPreviewHelper.PreviewRecord(SelectedUUTPanel.CalRecord);
            // The log entry is written after the preview call returns.
            CalibrationRecordHelper.AddCalRecordLog(SelectedUUTPanel.CalRecord, "LANG_MODULE_CERTIFICATE_PREVIEWRECORD");
        }
        private void PrintRecord()
        {
            BuildRecord(UUTPanelList, false, CertificateOperationType.Print);
        }
        private void ExportRecord()
        {
            BuildRecord(UUTPanelList, false, CertificateOperationType.Export);
        }
        /// <summary>
        /// Upload maps to Generate, which BuildRecord treats as a backup of the ticked records.
        /// </summary>
        private void UploadRecord()
        {
            BuildRecord(UUTPanelList, false, CertificateOperationType.Generate);
        }
        /// <summary>
        /// Collects the ticked panels' CalRecord objects and their RecordID values in the same
        /// order. Generate reloads the matching CalibrationDataView rows by those IDs and hands
        /// them to BackupRecord; Print and Export pass the in-memory records directly. Other
        /// operation types collect the records and then do nothing.
        /// </summary>
        private void BuildRecord(ObservableCollection<UUTTestPanelViewModelBase> uutPanelList,
            bool ignoreCheckSave, CertificateOperationType coType)
        {
            TestProgramViewModel.StopAlarmAudio();
            List<CalibrationRecord> records = new List<CalibrationRecord>();
            List<string> selectedDataIDList = new List<string>();
            // Starts empty and is replaced only on the Generate path.
            ObservableCollection<CalibrationDataView> selectedCalibrationDataes = new ObservableCollection<CalibrationDataView>();
            for (var i = 0; i < uutPanelList.Count; i++)
            {
                if (ignoreCheckSave || uutPanelList[i].IsCheckedSave)
                {
                    records.Add(uutPanelList[i].CalRecord);
                    selectedDataIDList.Add(uutPanelList[i].CalRecord.RecordID);
                }
            }
            if (coType == CertificateOperationType.Generate)
            {
                selectedCalibrationDataes = CalibrationDataViewDAO.GetViewDataByDataID(selectedDataIDList);
                BackupRecord(selectedCalibrationDataes);
            }
            else if (coType == CertificateOperationType.Print)
            {
                CalibrationRecordHelper.PrintRecord(records);
            }
            else if (coType == CertificateOperationType.Export)
            {
                CalibrationRecordHelper.ExportRecord(records, null);
            }
        }
        #region 备份数据

        /// <summary>
        /// Checks the rows, then runs the backup progress dialog and reports the outcome. If any
        /// row has a backup path and is marked uploaded, the user is asked once whether to
        /// continue. If any row is still in calibration, a message is shown and nothing is backed
        /// up.
        /// </summary>
        public void BackupRecord(ObservableCollection<CalibrationDataView> selectedCalibrationDataes)
        {
            #region 检查合法性

            //检查是否有已上传的文件
            for (var i = 0; i < selectedCalibrationDataes.Count; i++)
            {
                // Only the first already-uploaded row triggers the question: a Yes breaks out of
                // the loop, so the user is not asked again for each row.
                if (!string.IsNullOrEmpty(selectedCalibrationDataes[i].RecordBackupPath) && selectedCalibrationDataes[i].UploadStatus == true)
                {
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_FILESBACKUPALREADYEXISTS")) !=
                        MessageBoxResult.Yes)
                    {
                        return;
                    }
                    break;
                }
            }

            //检查是否有正在校准的
            for (var i = 0; i < selectedCalibrationDataes.Count; i++)
            {
                // This runs after the upload question, so a user who confirms an overwrite can
                // still be stopped here.
                if (selectedCalibrationDataes[i].TestResultStatus == CalibrationRecordTestItemStatus.InCalibration)
                {
                    ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CONTAINSNORESULTDATA"));
                    return;
                }
            }

            #endregion 检查合法性

            // The progress view model gets the whole row collection and reports how many rows it
            // backed up.
            var viewModel = new BackupFileProgressViewModel(selectedCalibrationDataes);
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_BackupFileProgressView", viewModel);
            // A null or false dialog result goes to the else branch.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // Counts below zero are treated as zero. Example: 5 rows with 3 successes report 3
                // and 2; a count of -1 would report 0 and 5. The upload log is then written for
                // every selected row.
                var backupSuccessCount = viewModel.BackupSuccessCount;
                if (backupSuccessCount < 0)
                    backupSuccessCount = 0;

                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BACKUP_FINISH"), backupSuccessCount, (selectedCalibrationDataes.Count - backupSuccessCount)));
                //记录日志
                CalibrationRecordHelper.AddCalRecordLog(selectedCalibrationDataes.ToList(), "LANG_MODULE_CERTIFICATE_UPLOADRECORD");
            }
            else
            {
                // A BackupSuccessCount of exactly -1 suppresses the upload error message; any
                // other value on a non-true result shows it.
                if (viewModel.BackupSuccessCount != -1)
                    ACalMessageBox.ShowResxError("LANG_MODULE_CERTIFICATE_UPLOADERROR");
            }
        }

        #endregion 备份数据

        #region  UTILITY

        /// <summary>
        /// Closes with false, which sets this apart from the retest and new test paths.
        /// </summary>
        private void Cancel()
        {
            TestProgramViewModel.StopAlarmAudio();
            RaiseCloseRequest(false);
        }

        #endregion  UTILITY

        #region PrintLabel
        /// <summary>
        /// Selects the action for both BuildCertificate and BuildRecord; UploadRecord reuses
        /// Generate to mean backup.
        /// </summary>
        public enum CertificateOperationType
        {
            None,
            Generate,
            Preview,
            Print,
            Export
        }

        private bool _IsPrintBarCodeVisible;
        /// <summary>
        /// Set once in the constructor from the maker type's validity.
        /// </summary>
        public bool IsPrintBarCodeVisible
        {
            get { return _IsPrintBarCodeVisible; }
            set { SetPropertyValue(ref _IsPrintBarCodeVisible, value, () => IsPrintBarCodeVisible); }
        }
        public IDelegateCommand PrintLabelCommand { get; private set; }
        /// <summary>
        /// Builds label data for ticked panels and sends it to the configured maker. It returns
        /// silently when no maker exists, the maker is not online, or nothing is ticked. The
        /// records supply only IDs; label content comes from CalibrationDataView rows reloaded from
        /// the database.
        /// </summary>
        public void PrintLabel()
        {
            if (MakerProvider.MakerInstance.Maker == null)
            {
                return;
            }
            // Online is called only after the null check on Maker.
            if (!MakerProvider.MakerInstance.Online())
            {
                return;
            }
            #region 遍历
            List<CalibrationRecord> selectedCalibrationRecords =
                GetCheckedCalibrationRecords(UUTPanelList);
            if (selectedCalibrationRecords.Count == 0)
            {
                return;
            }
            #endregion

            // The maker's data type is set before the barcode strings are built, since the prefix
            // below reads MakerInstance.DataType.
            MakerProvider.MakerInstance.DataType = ScannerDataType.CalibrationRecord;
            BarCodePrintData barCodePrintData = new BarCodePrintData();
            // For ACalLabelPlus the plain BarCodePrintData is replaced by a LabelPrintJob that
            // carries one CertificateExcelInfo per record; other maker types keep the plain
            // object. Either way, the fields below are set on whichever object results.
            if (MakerProvider.MakerInstance.MakerType == MakerType.ACalLabelPlus)
            {
                LabelPrintJob<CertificateExcelInfo> labelPrintJob = new LabelPrintJob<CertificateExcelInfo>();
                labelPrintJob.LabelDataSources =
                    selectedCalibrationRecords.Select(v => new CertificateExcelInfo(v)).ToList();

                barCodePrintData = labelPrintJob;
            }

            barCodePrintData.DataType = ScannerDataType.CalibrationRecord;
            barCodePrintData.MakerType = MakerProvider.MakerInstance.MakerType;
            barCodePrintData.BarcodeData = new List<Dictionary<string, string>>();

            List<string> selectedDataIDList = selectedCalibrationRecords.Select(r => r.RecordID).ToList();
            var selectedCalibrationDataes = CalibrationDataViewDAO.GetViewDataByDataID(selectedDataIDList);//客户端会缺少记录的证书数据等，必须最长查询
            // Gathers the DataNumber of each skipped row for the notice shown after the loop.
            List<string> errorList = new List<string>();
            foreach (CalibrationDataView calibrationDataView in selectedCalibrationDataes)
            {
                // With the qualified-only setting on, rows with no result or with UnPass status
                // get no label.
                if (GlobalParam.Instance.IsPrintQuailiedCertLabelOnly)
                {
                    if (calibrationDataView.TestResultStatus.HasResult == false ||
                        calibrationDataView.TestResultStatus.StatusID == CalibrationRecordTestItemStatus.UnPass.StatusID)
                    {
                        //不打印不合格和无数据的标签
                        errorList.Add(calibrationDataView.DataNumber);
                        continue;
                    }
                }

                // Dictionary.Add throws on a repeated key, so every field name used below must
                // differ from the others and from the literal keys BarcodeData, TextData and
                // DUTNumber.
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                // The barcode value is the field chosen by CalibrationRecordDataType, while the
                // readable text is chosen separately by CalibrationRecordTextType, so the two may
                // differ.
                string strBarcodeData = GetScannerDataSubTypeNumberString(calibrationDataView, MakerProvider.MakerInstance.CalibrationRecordDataType);
                // Unless simple QR content is configured, the value gets the data type ID and the
                // subtype ID as a prefix, so a value v becomes TypeID/SubTypeID/v.
                if (MakerProvider.MakerInstance.IsSimpleQRContentCalibrationRecord == false)
                {
                    strBarcodeData = string.Format("{0}/{1}/{2}", MakerProvider.MakerInstance.DataType.TypeID,
                        MakerProvider.MakerInstance.CalibrationRecordDataType.SubTypeID, strBarcodeData);
                }
                dictionary.Add("BarcodeData", strBarcodeData);
                string strTextData = GetScannerDataSubTypeNumberString(calibrationDataView, MakerProvider.MakerInstance.CalibrationRecordTextType);
                dictionary.Add("TextData", strTextData);

                string value = string.Empty;

                dictionary.Add(QrCodeLabelField.ID.FieldName, calibrationDataView.DataID);
                dictionary.Add(QrCodeLabelField.RecordNo.FieldName, calibrationDataView.DataNumber);

                dictionary.Add(QrCodeLabelField.CertNo.FieldName, calibrationDataView.CertNo);
                dictionary.Add(QrCodeLabelField.FactoryNo.FieldName, calibrationDataView.UUTFactoryNo);
                dictionary.Add(QrCodeLabelField.SampleNo.FieldName, calibrationDataView.UUTSampleNo);
                dictionary.Add(QrCodeLabelField.OrderNo.FieldName, calibrationDataView.UUTCustomNo);
                dictionary.Add(QrCodeLabelField.ReserveNoOne.FieldName, calibrationDataView.ReserveNoOne);
                dictionary.Add(QrCodeLabelField.ReserveNoTwo.FieldName, calibrationDataView.ReserveNoTwo);
                dictionary.Add(QrCodeLabelField.DUTNo.FieldName, calibrationDataView.DUTNo);

                dictionary.Add(QrCodeLabelField.DUTName.FieldName, calibrationDataView.UUTName);
                dictionary.Add(QrCodeLabelField.Model.FieldName, calibrationDataView.UUTModel);
                dictionary.Add(QrCodeLabelField.Customer.FieldName, calibrationDataView.Customer);

                dictionary.Add(QrCodeLabelField.Manufacturer.FieldName, calibrationDataView.UUTManufacturer);
                dictionary.Add(QrCodeLabelField.CalStandard.FieldName, calibrationDataView.BindingUUTConfigurationName);

                // CalResult holds the status description text, not its ID.
                var dataStatus = calibrationDataView.TestResultStatus;
                value = dataStatus.Description;
                dictionary.Add(QrCodeLabelField.CalResult.FieldName, value);
                dictionary.Add(QrCodeLabelField.Operator.FieldName, calibrationDataView.Operator);
                dictionary.Add(QrCodeLabelField.Verifier.FieldName, calibrationDataView.Verifier);
                dictionary.Add(QrCodeLabelField.Auditor.FieldName, calibrationDataView.Auditor);
                dictionary.Add(QrCodeLabelField.Approver.FieldName, calibrationDataView.Approver);
                
                // Missing dates become empty strings; present ones use ToShortDateString, which
                // follows the current culture.
                value = calibrationDataView.CalDate.HasValue ? calibrationDataView.CalDate.Value.ToShortDateString() : string.Empty;
                dictionary.Add(QrCodeLabelField.CalDate.FieldName, value);
                value = calibrationDataView.DueDate.HasValue ? calibrationDataView.DueDate.Value.ToShortDateString() : string.Empty;
                dictionary.Add(QrCodeLabelField.DueDate.FieldName, value);

                // Each signature field holds the picture file path returned for that person and
                // the row's BizType.
                dictionary.Add(QrCodeLabelField.VerifierSignature.FieldName,
                    CertificateExcelInfo.GetElectricSignaturePictureFilePath(calibrationDataView.Verifier, calibrationDataView.BizType));
                dictionary.Add(QrCodeLabelField.AuditorSignature.FieldName,
                    CertificateExcelInfo.GetElectricSignaturePictureFilePath(calibrationDataView.Auditor, calibrationDataView.BizType));
                dictionary.Add(QrCodeLabelField.ApproverSignature.FieldName,
                    CertificateExcelInfo.GetElectricSignaturePictureFilePath(calibrationDataView.Approver, calibrationDataView.BizType));

                //"DUTNumber"表示QR标签中的"DUT编号"字段
                //根据用户要求，校准记录标签中的"原厂编号"字段对应记录中的"UUT工厂编号"字段
                dictionary.Add("DUTNumber", calibrationDataView.UUTFactoryNo);
                barCodePrintData.BarcodeData.Add(dictionary);

            }

            // The notice lists the skipped record numbers joined by commas and is shown before any
            // printing.
            if (GlobalParam.Instance.IsPrintQuailiedCertLabelOnly && errorList.Count > 0)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                    LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_ELABEL_PRINT_UNQUALIFIED_MSG") + "\r\n" + string.Join(",", errorList));
            }

            // Printing is skipped when every row was filtered out or no rows came back from the
            // query.
            if (barCodePrintData.BarcodeData.Count > 0)
            {
                MakerProvider.MakerInstance.Maker.Print(barCodePrintData);
            }

        }

        /// <summary>
        /// Keeps panel order and returns an empty list when no panel is ticked.
        /// </summary>
        private List<CalibrationRecord> GetCheckedCalibrationRecords(ObservableCollection<UUTTestPanelViewModelBase> uutPanelList)
        {
            return uutPanelList.Where(p => p.IsCheckedSave).Select(p => p.CalRecord).ToList();
        }

        /// <summary>
        /// Maps a subtype to one field of the row; ConsignationNo reads OrderNo, and any subtype
        /// not listed returns an empty string.
        /// </summary>
        private string GetScannerDataSubTypeNumberString(CalibrationDataView calibrationDataView, ScannerDataSubType dataSubType)
        {
            string result = string.Empty;
            if (dataSubType == ScannerDataSubType.Guid)
                result = calibrationDataView.DataID;
            else if (dataSubType == ScannerDataSubType.FactoryNo)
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
        #endregion
    }
}
