using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Sys;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// Provides the view model for selecting template to generate the calibration certificate and uncertainty document.
    /// </summary>
    /// <remarks>
    /// 提供给选择模板并生成证书界面ViewModel
    /// </remarks>
    public class SelectUsingTemplateViewModel : ModuleViewModel
    {
        #region public MEFInjected Instance IUIVisualizer

        /// <summary>
        /// Gets the IUIVisualizer
        /// </summary>
        [Import]
        internal Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        #endregion

        #region Commands

        /// <summary>
        /// Gets a command which call the OK() function.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Gets a command which call the Delete() function.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand DeleteCommand { get; private set; }

        /// <summary>
        /// Gets a command which call the OpenSearchFlyout() function.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand OpenSearchFlyoutCommand { get; private set; }

        /// <summary>
        /// Gets a command which call the SetAsDefault() function.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand SetAsDefaultCommand { get; private set; }

        /// <summary>
        /// Gets a command which call the SetDefault() function.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand SetDefaultCommand { get; private set; }

        /// <summary>
        /// Gets a command which call the Import() function.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand ImportCommand { get; private set; }

        /// <summary>
        /// Gets a command which call the Export() function.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand ExportCommand { get; private set; }

        /// <summary>
        /// Gets a command which call the Preview() function.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand PreviewCommand { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="calibrationDataView">The calibration data view.</param>
        /// <remarks>
        /// Initialization this instanse.
        /// </remarks>
        public SelectUsingTemplateViewModel(Cal2.DomainModel.Calibration.CalibrationRecord calibrationDataView)
        {
            // Every command except Import, Set default and Open search needs a selected template.
            // Their CanExecute checks track SelectedUserTemplate.
            this.OKCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.OK), new Func<bool>(this.CanOK));
            this.OpenSearchFlyoutCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.OpenSearchFlyout));
            this.SetAsDefaultCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.SetAsDefault), () => this.SelectedUserTemplate != null);
            this.SetDefaultCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action<object>(this.SetDefault));
            this.ImportCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.Import));
            this.ExportCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.Export), () => this.SelectedUserTemplate != null);
            this.PreviewCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.Preview), () => this.SelectedUserTemplate != null);
            this.DeleteCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.Delete), () => this.SelectedUserTemplate != null);

            // This constructor sets only the calibration record, so Search and Import take the
            // calibration path.
            this.CalibrationRecord = calibrationDataView;
            var app = Application.Current as Cal2.Wpf.ModuleBase.IApp;
            // The three template-managing buttons share one module permission. Export and Preview
            // are not gated by it.
            this.IsShowImportButton = app.CanAccessModule("Module_CustomCertTemplate");
            this.IsShowDeleteButton = app.CanAccessModule("Module_CustomCertTemplate");
            this.IsShowSaveAsDefaultButton = app.CanAccessModule("Module_CustomCertTemplate");
            
            // Search runs in the constructor, so loading starts as soon as the view model is
            // created, before any view is attached.
            this.Search();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="uncertaintyRecord">The uncertainty record.</param>
        /// <remarks>
        /// Initialization this instanse.
        /// </remarks>
        public SelectUsingTemplateViewModel(Cal2.DomainModel.Uncertainty.EvaluationDatas.UncertaintyEvaluationRecord uncertaintyRecord)
        {
            this.OKCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.OK), new Func<bool>(this.CanOK));
            this.OpenSearchFlyoutCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.OpenSearchFlyout));
            this.SetAsDefaultCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.SetAsDefault), () => this.SelectedUserTemplate != null);
            this.SetDefaultCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action<object>(this.SetDefault));
            this.ImportCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.Import));
            this.ExportCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.Export), () => this.SelectedUserTemplate != null);
            this.PreviewCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.Preview), () => this.SelectedUserTemplate != null);
            this.DeleteCommand = new Cal2.Windows.Mvvm.DelegateCommand(new Action(this.Delete), () => this.SelectedUserTemplate != null);

            // This constructor sets only the uncertainty record, so Search and Import take the
            // uncertainty path.
            this.UncertaintyRecord = uncertaintyRecord;            
            var app = Application.Current as Cal2.Wpf.ModuleBase.IApp;
            this.IsShowImportButton = app.CanAccessModule("Module_CustomCertTemplate");
            this.IsShowDeleteButton = app.CanAccessModule("Module_CustomCertTemplate");
            this.IsShowSaveAsDefaultButton = app.CanAccessModule("Module_CustomCertTemplate");
            
            this.Search();
        }

        #endregion

        #region Properties

        private Cal2.DomainModel.Calibration.CalibrationRecord _CalibrationRecord;
        /// <summary>
        /// Gets or sets the calibration data view.
        /// </summary>
        /// <value>
        /// The calibration data view.
        /// </value>
        /// <remarks>
        /// 获取或设置校准记录。
        /// </remarks>
        public Cal2.DomainModel.Calibration.CalibrationRecord CalibrationRecord
        {
            get { return this._CalibrationRecord; }
            set { this.SetPropertyValue(ref this._CalibrationRecord, value, () => this.CalibrationRecord); }
        }

        private CertificateExcelInfo _CertificateInfo;
        /// <summary>
        /// Gets or sets the certificate information.
        /// </summary>
        /// <value>
        /// The certificate information.
        /// </value>
        public CertificateExcelInfo CertificateInfo
        {
            get { return this._CertificateInfo; }
            set { this.SetPropertyValue(ref this._CertificateInfo, value, () => this.CertificateInfo); }
        }

        private Cal2.DomainModel.Uncertainty.EvaluationDatas.UncertaintyEvaluationRecord _UncertaintyRecord;
        /// <summary>
        /// Gets or sets the uncertainty record.
        /// </summary>
        /// <value>
        /// The uncertainty record.
        /// </value>
        /// <remarks>
        /// 获取或设置测量不确定度评定记录
        /// </remarks>
        public Cal2.DomainModel.Uncertainty.EvaluationDatas.UncertaintyEvaluationRecord UncertaintyRecord
        {
            get { return this._UncertaintyRecord; }
            set { this.SetPropertyValue(ref this._UncertaintyRecord, value, () => this.UncertaintyRecord); }
        }

        private ObservableCollection<Cal2.DomainModel.TestConfiguration.DocumentDataView> _UserTemplateList;
        /// <summary>
        /// Gets or sets the list of user templates.
        /// </summary>
        /// <value>The list of user templates.</value>
        /// <remarks>
        /// 获取或设置用户模板集合。
        /// </remarks>
        public ObservableCollection<Cal2.DomainModel.TestConfiguration.DocumentDataView> UserTemplateList
        {
            get
            {
                return this._UserTemplateList;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<Cal2.DomainModel.TestConfiguration.DocumentDataView>>(ref this._UserTemplateList, value, () => this.UserTemplateList);
            }
        }

        private Cal2.DomainModel.TestConfiguration.DocumentDataView _SelectedUserTemplate;
        /// <summary>
        /// Gets or sets the selected user template.
        /// </summary>
        /// <value>The selected user template.</value>
        /// <remarks>
        /// 获取或设置选中的用户模板。
        /// </remarks>
        public Cal2.DomainModel.TestConfiguration.DocumentDataView SelectedUserTemplate
        {
            get
            {
                return this._SelectedUserTemplate;
            }
            set
            {
                base.SetPropertyValue<Cal2.DomainModel.TestConfiguration.DocumentDataView>(ref this._SelectedUserTemplate, value, () => this.SelectedUserTemplate);
            }
        }

        private bool _IsShowBusinessType;
        /// <summary>
        /// Gets or sets a value indicating whether the technological type column should be displayed.
        /// </summary>
        /// <value>
        /// <c>true</c> if technological type column should be displayed ; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// 获取或设置是否显示工种列。
        /// </remarks>
        public bool IsShowBusinessType
        {
            get
            {
                return this._IsShowBusinessType;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._IsShowBusinessType, value, () => this.IsShowBusinessType);
            }
        }

        private bool _IsShowImportButton;
        /// <summary>
        /// Gets or sets a value indicating whether the import button is showed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the import button should be showed ; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// 获取或设置是否显示导入按钮。
        /// </remarks>
        public bool IsShowImportButton
        {
            get
            {
                return this._IsShowImportButton;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._IsShowImportButton, value, () => this.IsShowImportButton);
            }
        }

        private bool _IsShowSaveAsDefaultButton;
        /// <summary>
        /// Gets or sets a value indicating where to show the save as default button.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the save as defalut button should be showed ; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// 获取或设置是否显示另存为默认按钮。
        /// </remarks>
        public bool IsShowSaveAsDefaultButton
        {
            get
            {
                return this._IsShowSaveAsDefaultButton;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._IsShowSaveAsDefaultButton, value, () => this.IsShowSaveAsDefaultButton);
            }
        }

        private bool _IsShowDeleteButton;
        /// <summary>
        /// Gets or sets a value indicating where to show the delete button.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the delete button should be showed ; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// 获取或设置是否显示删除按钮。
        /// </remarks>
        public bool IsShowDeleteButton
        {
            get
            {
                return this._IsShowDeleteButton;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._IsShowDeleteButton, value, () => this.IsShowDeleteButton);
            }
        }

        /// <summary>
        /// Gets output result which is Cal2.DomainModel.TestConfiguration.DocumentData.
        /// </summary>
        /// <value>
        /// The result user template.
        /// </value>
        /// <remarks>
        /// 返回选择模板设置。
        /// </remarks>
        public Cal2.DomainModel.TestConfiguration.DocumentData ResultUserTemplate { get; private set; }

        #endregion 

        #region Methods

        private bool CanOK()
        {
            return this.SelectedUserTemplate != null;
        }

        private void OK()
        {
            // The selected view is turned into the DocumentData result before the close request,
            // so the caller can read ResultUserTemplate once the dialog returns true.
            this.ResultUserTemplate = TemplateTypeHelper.GetDocumentData(this.SelectedUserTemplate);
            this.RaiseCloseRequest(true);
        }

        private void OpenSearchFlyout()
        {
        }

        /// <summary>
        /// Imports the selected template.
        /// </summary>
        /// <remarks>
        /// 导入选中的模板。
        /// </remarks>
        private void Import()
        {
            System.Windows.Forms.OpenFileDialog aFile = new System.Windows.Forms.OpenFileDialog();
            aFile.CheckFileExists = true;
            aFile.CheckPathExists = true;
            // The filter pairs a label with a pattern, giving three single-extension choices: xls,
            // xlsx and pdf.
            aFile.Filter = "*.xls|*.xls|*.xlsx|*.xlsx|*.pdf|*.pdf";
            aFile.Multiselect = false;
            if (aFile.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            string fullFileName = aFile.FileName;
            CertificateTemplateChecklistViewModel aViewModel = new CertificateTemplateChecklistViewModel();
            aViewModel.TemplateFilePaths = new List<String>() { fullFileName };
            // Every chosen file is checked first. The checklist window opens only when some check
            // fails, and closing it with a false result cancels the import before anything is
            // written.
            aViewModel.CheckAll();
            if (!aViewModel.IsAllPassed())
            {
                var win = new CertificateTemplateChecklistView();
                win.DataContext = aViewModel;
                aViewModel.MyViewWindow = win;
                if (win.ShowDialog().Value == false)
                {                    
                    return;
                }
            }

            List<ImportTemplateFileInfo> aList = new List<ImportTemplateFileInfo>();
            // The files to import are taken from the checklist's examinations and not from the
            // dialog. The dialog allows one file, but whatever the checklist keeps is what gets
            // imported.
            foreach (var item in aViewModel.NpoiExaminations)
            {
                var fullFilePath = item.NpoiExcel.WorkbookFilePath;

                var aDocumentDataView = new Cal2.DomainModel.TestConfiguration.DocumentDataView();
                // Body and the current culture tag are the defaults, and the record branches below
                // overwrite them. A calibration record takes precedence over an uncertainty record
                // when both are set.
                aDocumentDataView.FileType = TemplateTagCertificateElement.Body.FileType;
                aDocumentDataView.Tag = TemplateTagCulture.Current.Tag;

                if (this.CalibrationRecord != null)
                {
                    aDocumentDataView.FileType = TemplateTagCertificateElement.Body.FileType;
                    aDocumentDataView.Tag2 = this.CalibrationRecord.CalibrationInfo.BusinessType.GetTemplateTypeName();
                    // Tag3 comes from the first tag entry whose UUT class matches the record's UUT
                    // type. FirstOrDefault returns null when no entry matches, and reading Tag3
                    // from it then throws.
                    aDocumentDataView.Tag3 = TemplateTagCalibration.Tags.FirstOrDefault(t => t.UUTClassID == this.CalibrationRecord.UUTInfo.UUTType.ClassID).Tag3;
                    // The owner node is looked up from the file type, Tag2 and Tag3, so those
                    // three values must be set before this call.
                    aDocumentDataView.OwnerID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(aDocumentDataView.FileType, aDocumentDataView.Tag2, aDocumentDataView.Tag3);
                    // Encoding holds the UUT configuration ID, which ties the imported template to
                    // that configuration.
                    aDocumentDataView.Encoding = this.CalibrationRecord.UUTConfiguration.ID;
                }
                else if (this.UncertaintyRecord != null)
                {
                    aDocumentDataView.FileType = TemplateTagCertificateElement.Uncertainty.FileType;
                    // Uncertainty templates use the fixed Tag2 value "Uncertainty" in place of a
                    // business type name.
                    aDocumentDataView.Tag2 = "Uncertainty";
                    aDocumentDataView.Tag3 = TemplateTagCalibration.Tags.FirstOrDefault(t => t.UUTClassID == this.UncertaintyRecord.CurrentUUTType.ClassID).Tag3;
                    aDocumentDataView.OwnerID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(aDocumentDataView.FileType, aDocumentDataView.Tag2, aDocumentDataView.Tag3);
                    aDocumentDataView.Encoding = this.UncertaintyRecord.UUTConfiguration.ID;
                }
                else
                {
                    aDocumentDataView.Tag2 = string.Empty;
                    aDocumentDataView.Tag3 = TemplateTagCalibration.Tags.FirstOrDefault(t => t.UUTClassID == this.UncertaintyRecord.CurrentUUTType.ClassID).Tag3;
                    aDocumentDataView.OwnerID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(aDocumentDataView.FileType, aDocumentDataView.Tag2, aDocumentDataView.Tag3);
                    aDocumentDataView.Encoding = this.UncertaintyRecord.UUTConfiguration.ID;
                }

                ImportTemplateFileInfo newInfo = new ImportTemplateFileInfo();
                newInfo.FullFilePath = fullFilePath;
                newInfo.DBFields = aDocumentDataView;
                aList.Add(newInfo);
            }

            List<DocumentData> infoList = TemplateTypeHelper.ImportTemplateFiles(aList);
            StringBuilder infoString = new StringBuilder();
            infoString.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_IMPORTUSERTEMPLATE_IMPORTCOMPLETE"));
            // The completion line always appears. The success count and file names are added only
            // when the import returned at least one document.
            if (infoList != null && infoList.Count > 0)
            {
                string temp = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_IMPORTUSERTEMPLATE_SUCCESSCOUNT"), infoList.Count);
                infoString.AppendLine(temp);
                foreach (DocumentData info in infoList)
                {
                    infoString.AppendLine(info.FileName);
                }
            }

            string tempString = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            ACalMessageBox.ShowInfo(tempString, infoString.ToString());

            // The list is reloaded so the new templates appear and the default selection is chosen
            // again.
            this.Search();
        }

        /// <summary>
        /// Exports the selected template.
        /// 导出选中的模板。
        /// </summary>
        private void Export()
        {
            try
            {
                System.Windows.Forms.FolderBrowserDialog aFolder = new System.Windows.Forms.FolderBrowserDialog();
                aFolder.ShowNewFolderButton = true;
                aFolder.Description = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_GUIDE_EXPORTUSERTEMPLATE");
                // Only Cancel ends the export. Any other dialog result continues with the selected
                // path.
                if (aFolder.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }

                // Local user templates are refreshed before the template path is resolved, so the
                // lookup below reads the current configuration.
                TemplateTypeHelper.RefreshLocalUserTemplates();

                var typeInfo = TemplateTypeHelper.SelectTemplateTypeInfoFromConfigFile(this.SelectedUserTemplate.OwnerID);
                // The path is joined by plain concatenation, so UserTemplatePath has to end with a
                // directory separator. For example "C:\T\" and "a.xls" give "C:\T\a.xls".
                string sourceFile = string.Format("{0}{1}", typeInfo.UserTemplatePath, this.SelectedUserTemplate.FileName);
                // If the source file is missing, nothing is copied but the target folder is still
                // opened.
                if (File.Exists(sourceFile))
                {
                    var targetFile = Path.Combine(aFolder.SelectedPath, Path.GetFileName(sourceFile));
                    try
                    {
                        // An existing file with the same name in the target folder is overwritten.
                        // A copy error is ignored, and the folder opens either way.
                        File.Copy(sourceFile, targetFile, true);
                    }
                    catch
                    {
                    }
                }
                // This opens the chosen folder in the shell so the user can see the exported file.
                System.Diagnostics.Process.Start(aFolder.SelectedPath);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Preview the selected template.
        /// </summary>
        /// <remarks>
        /// 预览选中的模板。
        /// </remarks>
        private void Preview()
        {
            TemplateTypeHelper.PreviewUserTemplate(this.SelectedUserTemplate);
        }

        /// <summary>
        /// Set the selected template as default template.
        /// </summary>
        /// <remarks>
        /// 选中的模板另存为默认模板。
        /// </remarks>
        private void SetAsDefault()
        {
            // This only sets the flag on the selected item. Other items keep their flags, and
            // nothing is saved here, unlike SetDefault.
            if (this.SelectedUserTemplate != null)
            {
                SelectedUserTemplate.IsDefault = true;
            }
        }

        /// <summary>
        /// Sets default template.
        /// </summary>
        /// <param name="param">The definition item param from grid.</param>
        /// <remarks>
        /// 设置默认模板。
        /// </remarks>
        private void SetDefault(object param)
        {
            var record = param as Cal2.DomainModel.TestConfiguration.DocumentDataView;
            // Only an item that is in the current list can become the default. A parameter that is
            // null or of another type matches nothing, and then no flag changes and nothing is
            // saved.
            if (this.UserTemplateList.Contains(record))
            {
                // Exactly one item ends up as the default: the matched item is set true and every
                // other item is cleared, so an earlier default never stays set beside the new one.
                foreach (var item in this.UserTemplateList)
                {
                    if (item.Equals(record))
                    {
                        item.IsDefault = true;
                    }
                    else
                    {
                        item.IsDefault = false;
                    }
                }

                // The whole list is saved, not just the new default, so the cleared flags are
                // stored as well.
                TemplateTypeHelper.UpdateDefaultTemplate(UserTemplateList);
            }
        }

        /// <summary>
        /// Deletes the selected template.
        /// </summary>
        /// <remarks>
        /// 删除选中的模板。
        /// </remarks>
        private void Delete()
        {
            // Deletion goes ahead only on a Yes answer. Any other answer, including closing the
            // box, keeps the template.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) != MessageBoxResult.Yes)
            {
                return;
            }

            // Only the selected template is deleted, wrapped in a one-item collection because the
            // data access call takes a collection.
            bool isSuccess = Cal2.DataAccess.Config.DocumentDataDAO.DeleteDocumentData(new ObservableCollection<Cal2.DomainModel.TestConfiguration.DocumentDataView> { this.SelectedUserTemplate });
            // On failure the list is not reloaded, so the grid keeps showing the item.
            if (!isSuccess)
            {
                return;
            }

            this.Search();
        }

        private void Search()
        {
            // Without a calibration or uncertainty record there is nothing to filter templates by,
            // so the list stays as it is and no task is started.
            if (this.CalibrationRecord == null && this.UncertaintyRecord == null)
            {
                return;
            }

            // The list is loaded on a worker task so the dialog stays responsive. UserTemplateList
            // is assigned off the UI thread, but sorting it, choosing the selection and setting
            // the column flag all run through DispatcherInvoke, because those changes reach bound
            // controls.
            var task = new Task(() =>
            {
                try
                {
                    // The waiting flag is raised inside the task and always cleared in the finally
                    // block, so it drops even when loading throws.
                    base.IsWaittingStatus = true;

                    if (this.CalibrationRecord != null)
                    {
                        string templateType = this.CalibrationRecord.CalibrationInfo.BusinessType.GetTemplateTypeName();
                        this.UserTemplateList = DocumentDataViewDAO.GetDocumentDataViewList(templateType, this.CalibrationRecord.UUTConfiguration);
                        base.DispatcherInvoke(
                        () =>
                        {
                            if (this.UserTemplateList != null)
                            {
                                // Sorting comes before choosing the selection, so the fallback to
                                // the first item picks the first in sequence order and not the
                                // first in load order.
                                Cal2.Core.Services.SequencingService.SetCollectionSequence(this.UserTemplateList);
                                // A template whose IsDefault is true is preferred. A null
                                // IsDefault counts as not default. If none is marked, the first
                                // item is selected, and an empty list leaves the selection null,
                                // which disables OK, Export, Preview, Delete and Set as default.
                                this.SelectedUserTemplate = this.UserTemplateList.FirstOrDefault(t => t.IsDefault.HasValue && t.IsDefault.Value);
                                if (this.SelectedUserTemplate == null)
                                {
                                    this.SelectedUserTemplate = this.UserTemplateList.FirstOrDefault();
                                }

                                // The business type column is hidden only when every template has
                                // an empty FileTypeName. One named type is enough to show it. An
                                // empty list also hides it, because All is true for an empty
                                // sequence.
                                if (this.UserTemplateList.All(t => string.IsNullOrEmpty(t.FileTypeName)))
                                    this.IsShowBusinessType = false;
                                else
                                    this.IsShowBusinessType = true;
                            }
                        });
                    }
                    else if (this.UncertaintyRecord != null)
                    {
                        this.UserTemplateList = DocumentDataViewDAO.GetUncertaintyTemplatesByRecord(this.UncertaintyRecord);
                        base.DispatcherInvoke(
                        () =>
                        {
                            if (this.UserTemplateList != null)
                            {
                                Cal2.Core.Services.SequencingService.SetCollectionSequence(this.UserTemplateList);
                                this.SelectedUserTemplate = this.UserTemplateList.FirstOrDefault(t => t.IsDefault.HasValue && t.IsDefault.Value);
                                if (this.SelectedUserTemplate == null)
                                {
                                    this.SelectedUserTemplate = this.UserTemplateList.FirstOrDefault();
                                }

                                // Uncertainty templates never show the business type column.
                                this.IsShowBusinessType = false;
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    // The exception is handed to the UI thread because the handler may show a
                    // message and the task runs on a worker thread.
                    base.DispatcherInvoke(
                    () =>
                    {
                        ExceptionHelper.HandleException(ex);
                    });
                }
                finally
                {
                    base.IsWaittingStatus = false;
                }
            });

            task.Start();
        }

        #endregion
    }
}
