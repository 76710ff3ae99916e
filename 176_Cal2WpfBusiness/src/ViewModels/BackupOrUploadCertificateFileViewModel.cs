/*
 * Uploads or backs up the files of a set of certificates on a background thread behind a progress
 * dialog. The constructor only stores the certificates; the caller sets CertificateExportConfig
 * and then calls Start, which runs Upload. Upload reloads the certificate settings, loads data
 * views for the certificate IDs, exports or uploads as the plugin profile dictates, and closes the
 * dialog on the UI thread through CloseDialog. userCloseFlag keeps the worker's own close apart
 * from a user close, which aborts the thread.
 */
using System;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Dongles.Client.Interfaces;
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
using System.IO;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Business.Base.UserPlugin;

namespace Cal2.Wpf.Business.ViewModels
{
    public class BackupOrUploadCertificateFileViewModel : ViewModel
    {
        Thread generateThread;
        ObservableCollection<Certificate> certList;

        #region 命令

        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        #endregion

        #region Property

        string _PromptInfo;

        public string PromptInfo
        {
            get { return _PromptInfo; }
            set
            {
                this.SetPropertyValue(ref _PromptInfo, value);
            }
        }

        /// <summary>
        /// 0 when nothing succeeded and -1 after an exception. The setter raises no change
        /// notification.
        /// </summary>
        int _BackupSuccessCount = 0;

        public int BackupSuccessCount
        {
            get { return _BackupSuccessCount; }
            set
            {
                _BackupSuccessCount = value;
            }
        }

        /// <summary>
        /// Passed to UploadCertificateFile on both file-upload paths. The worker thread reads it,
        /// so assign it before Start.
        /// </summary>
        public CertificateExportConfigViewModel CertificateExportConfig { get; set; }

        bool userCloseFlag = false;

        #endregion

        /// <summary>
        /// Unlike the other progress view model, no thread starts here; Start must be called.
        /// </summary>
        public BackupOrUploadCertificateFileViewModel(ObservableCollection<Certificate> certList)
        {
            this.OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(this.OnClosingWindow);
            this.certList = certList;
        }

        /// <summary>
        /// If the user closes the dialog before the worker does (flag false), the thread is aborted
        /// and a false close request is raised. After the worker's own close, this does nothing.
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
        /// Each call creates a new thread and replaces generateThread, so Abort reaches only the
        /// latest one.
        /// </summary>
        public void Start()
        {
            generateThread = new Thread(new ThreadStart(Upload));
            generateThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(generateThread);
            generateThread.Start();
        }

        public void Upload()
        {
            this.PromptInfo = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_GENERATIONPROMPT");
            try
            {
                // The settings are reloaded from the database first, so the GlobalParam flags
                // below reflect the current certificate upload settings.
                GlobalParamDAO.LoadCertUpdateSettings();
                // Format index 1 sends generated files through PDF conversion, so the components
                // are checked up front. A failure closes the dialog with false.
                if ((GlobalParam.Instance.CertificateIsAutoUpdate || UserPluginProfile.EnabledUploadExcelCertFile) && GlobalParam.Instance.CertificateBackupFormatIndex == 1)
                {
                    if (!OfficeHelper.CheckOfficeComponents(true, true))
                    {
                        this.userCloseFlag = true;
                        this.CloseDialog(false);
                        return;
                    }
                }
                // Only the certificate IDs are used; the data views are loaded fresh from the
                // database.
                var certIDs = from t in this.certList select t.CertID;
                ObservableCollection<CertificateDataView> certViewList = CertificateDataViewDAO.GetCertificateDataViewByCertIDList(certIDs.ToList());
                BackupSuccessCount = 0;

                CertificateFileHelper backupHelper = new CertificateFileHelper();


                // The plugin path also requires automatic upload after generation to be enabled.
                if (UserPluginProfile.Enabled && UserPluginProfile.EnabledUploadCertificate && GlobalParam.Instance.IsAutoUploadCertificateAfterGenerate)
                {
                    if (UserPluginProfile.EnabledGetElectricSignaturePictureByBusinessType)
                    {
                        UserDAO.GetAllUserBaseInfo();
                    }
                    if (UserPluginProfile.EnabledUploadExcelCertFile)
                    {
                        if (UserPluginProfile.CertificateFileUploadModel == ExcelFileUploadMode.ACalServer)
                        {
                            BackupSuccessCount = backupHelper.UploadCertificateFile(certViewList, this.CertificateExportConfig);
                        }
                        else
                        {
                            backupHelper.ExportCertificate(certViewList, ExcelOperationType.Backup);
                            BackupSuccessCount = (from t in certViewList
                                                  where !string.IsNullOrEmpty(t.CertificateFilePath) && File.Exists(t.CertificateFilePath)
                                                  select t).Count();

                            List<string> filePableNames = backupHelper.GenerateExcel(SheetType.Certificate.Name, certViewList);
                            if (filePableNames != null && filePableNames.Count > 0)
                            {
                                // filePableNames[i] pairs with certViewList[i] by position. A
                                // failed conversion leaves the earlier path, which still counts
                                // below.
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
                                BackupSuccessCount = certViewList.Count(certView => !string.IsNullOrEmpty(certView.CertificateFilePath));
                            }
                            else
                            {
                                BackupSuccessCount = 0;
                            }
                        }
                    }
                    // When Excel upload is enabled, the plugin upload runs only if at least one
                    // file was backed up. Otherwise it always runs.
                    if (BackupSuccessCount > 0 || !UserPluginProfile.EnabledUploadExcelCertFile)
                    {
                        BackupSuccessCount = UserPluginHelper.UploadCertificate(certViewList.ToList<CertificateDataView>(), false);
                    }
                }
                else
                {
                    // Files are uploaded only when CertificateIsAutoUpdate is set. Otherwise the
                    // count stays 0 and the dialog closes with false.
                    if (GlobalParam.Instance.CertificateIsAutoUpdate)
                    {
                        BackupSuccessCount = backupHelper.UploadCertificateFile(certViewList, this.CertificateExportConfig);
                    }
                }

                userCloseFlag = true;
                // Any positive count closes the dialog with true.
                var dialogresult = BackupSuccessCount > 0;
                this.CloseDialog(dialogresult);
            }
            catch (ThreadAbortException)
            {
                // The user closed the dialog; the close request has already been raised.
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

        void CloseDialog(bool dialogresult)
        {
            this.DispatcherInvoke(() =>
            {
                this.RaiseCloseRequest(dialogresult);
            });
        }
    }
}
