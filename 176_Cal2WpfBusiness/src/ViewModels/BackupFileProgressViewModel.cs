/*
 * Backs up or uploads calibration records or certificates on a background thread while a progress
 * dialog is shown, then closes the dialog with a result that says whether anything succeeded. Each
 * constructor stores one of three input collections and starts the thread at once. Start runs
 * GenerateRecord for either record collection and GenerateCert for certificate views. Each worker
 * sets the progress text and builds up BackupSuccessCount, then sends RaiseCloseRequest to the UI
 * thread through CloseDialog. The worker sets userCloseFlag before it closes the dialog itself, so
 * OnClosingWindow aborts the thread only when the user closes the dialog first.
 */
using System;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.ViewModels;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.UserPlugs;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Cal2.Windows.Interfaces;
using System.ComponentModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Installer;
using System.Windows.Forms;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Business.Base.UserPlugin;
using System.IO;
using Cal2.DataAccess;

namespace Cal2.Wpf.Business.ViewModels
{
    public class BackupFileProgressViewModel : ViewModel
    {
        /// <summary>
        /// Worker thread created by Start; Abort stops it when the user closes the dialog before
        /// the work ends.
        /// </summary>
        Thread generateThread;


        /// <summary>
        /// Each constructor sets only one of the three input collections, and Start picks the
        /// worker by which one is non-null.
        /// </summary>
        ObservableCollection<CalibrationDataView> recordViewList;

        /// <summary>
        /// Records passed in directly; GenerateRecord copies them into a new collection instead of
        /// loading them from the database.
        /// </summary>
        ObservableCollection<CalibrationRecord> recordList;

        /// <summary>
        /// Certificate views processed by GenerateCert; a local export overwrites their
        /// CertificateFilePath values.
        /// </summary>
        ObservableCollection<CertificateDataView> certViewList;

        /// <summary>
        /// True when the installed software version is the XCal edition. GenerateRecord then enters
        /// its upload branch whatever the plugin profile says, and it sends records to the LIMS
        /// platform service instead of the plugin upload.
        /// </summary>
        public bool IsXCal
        {
            get
            {
                return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == Cal2.Dongles.Client.Interfaces.WelteNixwareVersion.XCal;
            }
        }

        #region 命令

        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        #endregion

        #region Property

        string _Title;

        public string Title
        {
            get { return _Title; }
            set { this.SetPropertyValue(ref _Title, value); }
        }

        string _PromptInfo;

        public string PromptInfo
        {
            get { return _PromptInfo; }
            set
            {
                this.SetPropertyValue(ref _PromptInfo, value);
            }
        }

        int _BackupSuccessCount;

        /// <summary>
        /// The setter raises no change notification. The value ends as the number of items handled
        /// successfully, 0 when nothing succeeded, or -1 after an exception in the worker.
        /// </summary>
        public int BackupSuccessCount
        {
            get { return _BackupSuccessCount; }
            set
            {
                _BackupSuccessCount = value;
            }
        }

        /// <summary>
        /// The worker sets this just before it closes the dialog itself, so OnClosingWindow then
        /// lets the close go ahead without aborting the thread.
        /// </summary>
        bool userCloseFlag = false;

        #endregion

        /// <summary>
        /// The record views are turned into full CalibrationRecord objects by a database query in
        /// GenerateRecord. Start runs last, so the title and command exist before the worker
        /// begins.
        /// </summary>
        public BackupFileProgressViewModel(ObservableCollection<CalibrationDataView> certDataViewList)
        {
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UPLOADRECORD");
            this.OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(this.OnClosingWindow);
            this.recordViewList = certDataViewList;
            this.Start();
        }

        public BackupFileProgressViewModel(System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.CalibrationRecord> certDataList)
        {
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UPLOADRECORD");
            this.OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(this.OnClosingWindow);
            this.recordList = certDataList;
            this.Start();
        }

        /// <summary>
        /// Certificate backup uses its own title key and runs GenerateCert.
        /// </summary>
        public BackupFileProgressViewModel(ObservableCollection<CertificateDataView> certViewList)
        {
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_BACKUPCERTIFICATE");
            this.OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(this.OnClosingWindow);
            this.certViewList = certViewList;
            this.Start();
        }

        /// <summary>
        /// Handles the window's Closing event. While the worker has not finished (flag false), the
        /// close is allowed, the thread is aborted and a close request with a false result is
        /// raised. When the worker closed the dialog itself, this does nothing.
        /// </summary>
        void OnClosingWindow(CancelEventArgs e)
        {
            if (!userCloseFlag)
            {
                e.Cancel = false;
                this.Abort();
                this.RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// On .NET Framework, Thread.Abort raises ThreadAbortException inside the worker, where its
        /// catch blocks handle it. Exceptions thrown by the call itself are swallowed, so the
        /// closing handler carries on.
        /// </summary>
        void Abort()
        {
            if (generateThread != null)
            {
                try
                {
                    generateThread.Abort();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Record inputs take priority over certificate views. As a background thread, the worker
        /// does not keep the process alive. Copying the UI culture lets strings looked up on the
        /// worker come out in the user's language.
        /// </summary>
        void Start()
        {
            if (recordViewList != null || recordList != null)
            {
                generateThread = new Thread(new ThreadStart(GenerateRecord));
            }
            else if (certViewList != null)
            {
                generateThread = new Thread(new ThreadStart(GenerateCert));
            }

            generateThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(generateThread);
            generateThread.Start();
        }

        /// <summary>
        /// Collects the records, backs up or uploads them along one of three paths (XCal LIMS
        /// upload, plugin upload with optional Excel backup, or plain file upload), and closes the
        /// dialog with true when at least one record succeeded.
        /// </summary>
        public void GenerateRecord()
        {
            this.PromptInfo = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UPLOADBACKUPRECORD");
            try
            {
                // The component check applies only when files may be generated and format index 1
                // is chosen, because that index sends generated files through PDF conversion
                // below. A failed check closes the dialog with false before anything is uploaded.
                if (GlobalParam.Instance.RecordIsAutoUpdate || UserPluginProfile.EnabledUploadExcelRecordFile)
                {
                    if (GlobalParam.Instance.RecordBackupFormatIndex == 1)
                    {
                        if (!OfficeHelper.CheckOfficeComponents(true, true))
                        {
                            // The flag is set first so that the close handler does not abort this
                            // thread.
                            userCloseFlag = true;
                            this.CloseDialog(false);
                            return;
                        }
                    }
                }
                BackupSuccessCount = 0;

                ObservableCollection<CalibrationRecord> records = null;
                if (recordViewList != null)
                    records = CalibrationDataDAO.GetCalibrationRecordByCalibrationDataViewCollection(this.recordViewList);
                if (recordList != null)
                    records = new ObservableCollection<CalibrationRecord>(this.recordList);

                CertificateFileHelper backupHelper = new CertificateFileHelper();

                // XCal always takes this branch. Other editions take it only when the plugin is
                // enabled with record upload, and otherwise fall through to the plain file upload
                // in the else branch.
                if (this.IsXCal || UserPluginProfile.Enabled && UserPluginProfile.EnabledUploadRecord)
                {
                    if (UserPluginProfile.EnabledGetElectricSignaturePictureByBusinessType)
                    {
                        UserDAO.GetAllUserBaseInfo();
                    }
                    if (!IsXCal && UserPluginProfile.EnabledUploadExcelRecordFile)
                    {
                        // The server mode sends the files through the record-file upload. Any
                        // other mode backs the files up locally and converts them if needed.
                        if (UserPluginProfile.EnabledUploadExcelRecordFile && UserPluginProfile.RecordFileUploadModel == ExcelFileUploadMode.ACalServer)
                        {
                            BackupSuccessCount = CalibrationRecordHelper.UploadRecordFile(records);
                        }
                        else
                        {
                            CalibrationRecordHelper.ExportRecord(records.ToList<CalibrationRecord>(), ExcelOperationType.Backup);
                            BackupSuccessCount = (from t in records
                                                  where !string.IsNullOrEmpty(t.RecordFilePath) && File.Exists(t.RecordFilePath)
                                                  select t).Count();

                            // GenerateExcel's names are paired with records by position:
                            // filePableNames[i] belongs to records[i]. The name list must
                            // therefore follow record order and not be longer than records.
                            List<string> filePableNames = CalibrationRecordHelper.GenerateExcel(records, backupHelper, true);
                            if (filePableNames != null && filePableNames.Count > 0)
                            {
                                for (int i = 0; i < filePableNames.Count; i++)
                                {
                                    if (GlobalParam.Instance.RecordBackupFormatIndex == 1)
                                    {
                                        string pdfFilePath = "";
                                        if (OfficeHelper.ConvertToPDF(filePableNames[i], ref pdfFilePath))
                                        {
                                            // If conversion fails, the record keeps its earlier
                                            // RecordFilePath, which still counts toward the total
                                            // below.
                                            records[i].RecordFilePath = pdfFilePath;
                                        }
                                    }
                                    else
                                    {
                                        records[i].RecordFilePath = filePableNames[i];
                                    }
                                }
                                // Example: with three records, PDF conversion succeeds for two,
                                // and the third had no path before, the count is 2 and the dialog
                                // result is true.
                                BackupSuccessCount = records.Count(record => !string.IsNullOrEmpty(record.RecordFilePath));
                            }
                            else
                            {
                                BackupSuccessCount = 0;
                            }
                        }
                    }

                    if (this.IsXCal)
                    {
                        try
                        {
                            // The builder returns a JSON array of strings, each itself a
                            // serialized request item. Decoding therefore takes two passes: first
                            // into strings, then each string into an ACalJsonRequestItem.
                            var jsonStr = Base.UserPlugin.UserPluginHelper.BuildCalRecordJsonString(records.ToList<CalibrationRecord>(), false);
                            var jsonObjList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(jsonStr);
                            List<MimeZo.Dto.ACalJsonRequestItem> param = new List<MimeZo.Dto.ACalJsonRequestItem>();
                            foreach (var jsonItem in jsonObjList)
                            {
                                var item = jsonItem;
                                var requestItem = Newtonsoft.Json.JsonConvert.DeserializeObject<MimeZo.Dto.ACalJsonRequestItem>(item);
                                param.Add(requestItem);
                            }

                            // With no items, no request is sent and BackupSuccessCount stays 0, so
                            // the dialog closes with false.
                            if (param.Count > 0)
                            {
                                var uploadParam = new MimeZo.Services.Param_Lims_UploadRecords();
                                uploadParam.ACalRecordMessages = param;
                                MimeZo.Services.ILimsApiService limsApiService = MimeZo.Dto.Account.LimsPlatform.Default.LimsApiService;
                                var result = limsApiService.UploadRecords(uploadParam);
                                if (result.Status == MimeZo.Services.LimsResultStatus.OK)
                                {
                                    // The DUT numbers of the uploaded records are saved as
                                    // completed before the count is taken from the upload-status
                                    // update.
                                    this.MarkAsCompleted(records);
                                    BackupSuccessCount = Base.UserPlugin.UserPluginHelper.UpdateRecordUploadStatus(records.ToList<CalibrationRecord>());
                                }
                                else
                                {
                                    Wpf.ModuleBase.ACalMessageBox.ShowError(result.Message);
                                }
                            }
                        }
                        catch (Exception EX)
                        {
                            // Exceptions from the LIMS step are shown and absorbed here, so the
                            // worker still closes the dialog the normal way instead of through the
                            // outer handler with -1.
                            Wpf.ModuleBase.ACalMessageBox.ShowError(EX.Message);
                        }
                    }
                    else
                    {
                        // The backup count gates the plugin upload. With Excel upload enabled and
                        // zero files backed up, the upload is skipped and the count stays 0. With
                        // Excel upload disabled, the upload always runs. records[0] supplies the
                        // UUT type ID, so the list must hold at least one record.
                        if (BackupSuccessCount > 0 || !UserPluginProfile.EnabledUploadExcelRecordFile)
                            BackupSuccessCount = UserPluginHelper.UploadRecord(records.ToList<CalibrationRecord>(), false, records[0].UUTInfo.UUTType.UUTTypeID);
                    }
                }
                else
                {
                    // Without XCal or plugin record upload, only the record files are uploaded.
                    BackupSuccessCount = CalibrationRecordHelper.UploadRecordFile(records);
                }


                userCloseFlag = true;
                // A count of 0 gives false; any positive count gives true.
                var dialogresult = BackupSuccessCount > 0;
                this.CloseDialog(dialogresult);
            }
            catch (ThreadAbortException)
            {
                // The user closed the dialog and its close request is already raised; -1 still
                // keeps callers from reporting an upload error.
                this.BackupSuccessCount = -1;
            }
            catch (Exception ex)
            {
                // -1 marks the failure for readers of BackupSuccessCount. The error box is
                // dispatched because this code runs off the UI thread.
                this.BackupSuccessCount = -1;
                Cal2Logger.Instance.Exception(ex);
                this.userCloseFlag = true;
                this.DispatcherInvoke(() => { Wpf.ModuleBase.ACalMessageBox.ShowError(ex.Message); });
                this.CloseDialog(false);
            }
        }


        /// <summary>
        /// Follows the same steps as GenerateRecord for certificate views, with no XCal or LIMS
        /// branch and no UUT type argument on the plugin upload.
        /// </summary>
        void GenerateCert()
        {
            this.PromptInfo = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UPLOADBACKUOCERT");
            try
            {
                // As in GenerateRecord, format index 1 means PDF conversion, so the components are
                // checked first and a failure closes the dialog with false.
                if (GlobalParam.Instance.CertificateIsAutoUpdate || UserPluginProfile.EnabledUploadExcelCertFile)
                {
                    if (GlobalParam.Instance.CertificateBackupFormatIndex == 1)
                    {
                        if (!OfficeHelper.CheckOfficeComponents(true, true))
                        {
                            userCloseFlag = true;
                            this.CloseDialog(false);
                            return;
                        }
                    }
                }
                BackupSuccessCount = 0;

                CertificateFileHelper backupHelper = new CertificateFileHelper();
                if (UserPluginProfile.Enabled && UserPluginProfile.EnabledUploadCertificate)
                {
                    if (UserPluginProfile.EnabledGetElectricSignaturePictureByBusinessType)
                    {
                        UserDAO.GetAllUserBaseInfo();
                    }
                    if (UserPluginProfile.EnabledUploadExcelCertFile)
                    {
                        if (UserPluginProfile.CertificateFileUploadModel == ExcelFileUploadMode.ACalServer)
                        {
                            BackupSuccessCount = backupHelper.UploadCertificateFile(this.certViewList);
                        }
                        else
                        {
                            backupHelper.ExportCertificate(this.certViewList, ExcelOperationType.Backup);
                            BackupSuccessCount = (from t in certViewList
                                                  where !string.IsNullOrEmpty(t.CertificateFilePath) && File.Exists(t.CertificateFilePath)
                                                  select t).Count();

                            // Generated names pair with certViewList entries by position, so the
                            // list must follow the views' order.
                            List<string> filePableNames = backupHelper.GenerateExcel(SheetType.Certificate.Name, certViewList);
                            if (filePableNames != null && filePableNames.Count > 0)
                            {
                                for (int i = 0; i < filePableNames.Count; i++)
                                {
                                    if (GlobalParam.Instance.CertificateBackupFormatIndex == 1)
                                    {
                                        string pdfFilePath = "";
                                        if (OfficeHelper.ConvertToPDF(filePableNames[i], ref pdfFilePath))
                                        {
                                            certViewList[i].CertificateFilePath = pdfFilePath;
                                        }
                                    }
                                    else
                                    {
                                        certViewList[i].CertificateFilePath = filePableNames[i];
                                    }
                                }
                                // Example: with four views, two converted, one failed with an
                                // empty earlier path, and one kept an old path, the count is 3.
                                BackupSuccessCount = certViewList.Count(certView => !string.IsNullOrEmpty(certView.CertificateFilePath));
                            }
                            else
                            {
                                BackupSuccessCount = 0;
                            }
                        }
                    }
                    // When Excel upload is enabled, at least one backed-up file is needed before
                    // the plugin upload runs.
                    if (BackupSuccessCount > 0 || !UserPluginProfile.EnabledUploadExcelCertFile)
                        BackupSuccessCount = UserPluginHelper.UploadCertificate(certViewList.ToList<CertificateDataView>(), false);
                }
                else
                {
                    // Without plugin certificate upload, only the certificate files are uploaded.
                    BackupSuccessCount = backupHelper.UploadCertificateFile(this.certViewList);
                }


                userCloseFlag = true;
                var dialogresult = BackupSuccessCount > 0;
                this.CloseDialog(dialogresult);

            }
            catch (ThreadAbortException)
            {
                // The user closed the dialog and its close request is already raised; -1 still
                // keeps callers from reporting an upload error.
                this.BackupSuccessCount = -1;
            }
            catch (Exception ex)
            {
                this.BackupSuccessCount = -1;
                Cal2Logger.Instance.Exception(ex);
                this.userCloseFlag = true;
                this.DispatcherInvoke(() => { Wpf.ModuleBase.ACalMessageBox.ShowError(ex.Message); });
                this.CloseDialog(false);
            }
        }

        /// <summary>
        /// Workers run off the UI thread, so the close request is sent to the dispatcher.
        /// </summary>
        void CloseDialog(bool dialogresult)
        {
            this.DispatcherInvoke(() =>
            {
                this.RaiseCloseRequest(dialogresult);
            });
        }

        /// <summary>
        /// Collects the DUT number of each record, skipping null records, null UUTInfo and null DUT
        /// numbers, and saves them as completed item IDs.
        /// </summary>
        void MarkAsCompleted(IEnumerable<CalibrationRecord> completedRecords)
        {
            List<string> itemIds = new List<string>();
            foreach (var record in completedRecords)
            {
                var dutNo = record?.UUTInfo?.DUTNo;
                if (dutNo != null)
                {
                    itemIds.Add(dutNo);
                }
            }
            this.SaveCompletedItemIDs(itemIds);
        }

        /// <summary>
        /// Loads the stored ID list lazily and adds only IDs not already present, so duplicates in
        /// the input are added once. Example: stored ["A"] and input ["A","B","A"] add only "B",
        /// then save once. When nothing is new, no save is done.
        /// </summary>
        void SaveCompletedItemIDs(IEnumerable<string> itemIds)
        {
            if (MimeZo.Utils.PluginConfig.Instance.CompletedItemIDs == null)
            {
                MimeZo.Utils.PluginConfig.LoadCompletedItemIDs();
            }
            if (MimeZo.Utils.PluginConfig.Instance.CompletedItemIDs != null)
            {
                bool changed = false;
                foreach (var itemId in itemIds)
                {
                    if (!MimeZo.Utils.PluginConfig.Instance.CompletedItemIDs.Contains(itemId))
                    {
                        MimeZo.Utils.PluginConfig.Instance.CompletedItemIDs.Add(itemId);
                        changed = true;
                    }
                }
                if (changed)
                {
                    MimeZo.Utils.PluginConfig.SaveCompletedItemIDs();
                }
            }
        }
    }
}
