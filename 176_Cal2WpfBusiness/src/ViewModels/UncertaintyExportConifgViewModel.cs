/*
 * Drives the dialog that sets up exporting uncertainty evaluation records, or just choosing their
 * certificate template. A caller uses the static ShowDialog, which builds the view model and runs
 * Initialize. Initialize groups the records' templates, restores the last export path and format
 * from the settings INI file, and decides whether the dialog is needed at all. When it is not, OK
 * runs straight away as if confirmed. OK writes the path and format back to the INI file, sets
 * each record's certificate template path from the listed template matching its UUT configuration,
 * culture and UUT class, and then requests a close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Wpf.Business.Enums;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// 基角不确定证书导出配置界面模型
    /// </summary>
    public class UncertaintyExportConifgViewModel : ModuleViewModel
    {
        #region Private fields
        /// <summary>
        /// Maps each template shown in the list to the custom templates found for its record group,
        /// which may be empty or null. SelectDefaultUsingTemplates builds it and
        /// InitializeNeedToShowView reads it, so it is only filled after Initialize.
        /// </summary>
        private Dictionary<DocumentDataView, List<DocumentDataView>> _UserTemplateInfos;
        private string _Title;
        private string _SavePathTitle;
        private ObservableCollection<DocumentDataView> _UsingUserTemplateList;
        private DocumentDataView _SelectedDocumentDataView;
        private string _UserTemplateFilePath;
        private bool _IsBatchExport;
        private ObservableCollection<SaveFormatType> _ExportFormatList;
        private SaveFormatType _SelectedExportFormat;
        private bool _IsShowSaveAsPanel;
        /// <summary>
        /// Starts true, but SelectDefaultUsingTemplates sets it to false during Initialize.
        /// </summary>
        private bool _IsShowBusinessType = true;
        #endregion

        #region Public properties
        /// <summary>
        /// 选择不确定模板<see cref="ICommand"/>
        /// </summary>
        public IDelegateCommand SelectCertBodyTemplateCommand { get; private set; }

        /// <summary>
        /// 显示不确定模板<see cref="ICommand"/>.
        /// </summary>
        public IDelegateCommand ShowCertBodyTemplateCommand { get; private set; }

        /// <summary>
        /// 浏览地址按<see cref="ICommand"/>.
        /// </summary>
        public IDelegateCommand OpenFolderCommand { get; private set; }

        /// <summary>
        /// 点确定<see cref="ICommand"/>.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 窗体标题<see cref="string"/>.
        /// </summary>
        public string Title
        {
            get { return this._Title; }
            set
            {
                this.SetPropertyValue(ref this._Title, value, () => this.Title);
            }
        }

        /// <summary>
        /// 地址标题<see cref="string"/>.
        /// </summary>
        public string SavePathTitle
        {
            get { return this._SavePathTitle; }
            set
            {
                this.SetPropertyValue(ref this._SavePathTitle, value, () => this.SavePathTitle);
            }
        }

        /// <summary>
        /// 显示的用户模板列表<see cref="UserTemplate"/>.
        /// </summary>
        public ObservableCollection<DocumentDataView> UsingUserTemplateList
        {
            get { return this._UsingUserTemplateList; }
            set
            {
                this.SetPropertyValue(ref this._UsingUserTemplateList, value, () => this.UsingUserTemplateList);
            }
        }

        /// <summary>
        /// 正在导出的不确定证书列表<see cref="UncertaintyEvaluationRecord"/>.
        /// </summary>
        public IEnumerable<UncertaintyEvaluationRecord> ExportingUncertaintyRecordList { get; private set; }

        /// <summary>
        /// 页面选项列表的选中项<see cref="UserTemplate"/>.
        /// </summary>
        public DocumentDataView SelectedDocumentDataView
        {
            get { return this._SelectedDocumentDataView; }
            set
            {
                this.SetPropertyValue(ref this._SelectedDocumentDataView, value, () => this.SelectedDocumentDataView);
            }
        }

        /// <summary>
        /// 是否可选择模板<see cref="bool"/>.
        /// </summary>
        public bool CanSelectDocumentDataView
        {
            get
            {
                // Serves as the can-execute check of both the select and preview template
                // commands, so neither runs without a selection.
                return this.SelectedDocumentDataView != null;
            }
        }

        /// <summary>
        /// 导出文件地址<see cref="string"/>.
        /// </summary>
        public string UserTemplateFilePath
        {
            get { return this._UserTemplateFilePath; }
            set
            {
                this.SetPropertyValue(ref this._UserTemplateFilePath, value, () => this.UserTemplateFilePath);
            }
        }

        /// <summary>
        /// 是否显示使用的用户模板列表头部标题<see cref="bool"/>.
        /// </summary>
        public bool IsShowBusinessType
        {
            get { return this._IsShowBusinessType; }
            set
            {
                this.SetPropertyValue(ref this._IsShowBusinessType, value, () => this.IsShowBusinessType);
            }
        }

        /// <summary>
        /// 是否批量导出<see cref="bool"/>.
        /// </summary>
        public bool IsBatchExport
        {
            get { return this._IsBatchExport; }
            set
            {
                this.SetPropertyValue(ref this._IsBatchExport, value, () => this.IsBatchExport);
            }
        }

        /// <summary>
        /// 导出表单类型<see cref="SheetType"/>.
        /// </summary>
        public SheetType ExportType { get; private set; }

        /// <summary>
        /// 导出格式类型可选项<see cref="SaveFormatType"/>.
        /// </summary>
        public ObservableCollection<SaveFormatType> ExportFormatList
        {
            get { return this._ExportFormatList; }
            set
            {
                this.SetPropertyValue(ref this._ExportFormatList, value, () => this.ExportFormatList);
            }
        }

        /// <summary>
        /// 选定的导出格式类型<see cref="SaveFormatType"/>.
        /// </summary>
        public SaveFormatType SelectedExportFormat
        {
            get { return this._SelectedExportFormat; }
            set
            {
                this.SetPropertyValue(ref this._SelectedExportFormat, value, () => this.SelectedExportFormat);
            }
        }

        /// <summary>
        /// 显示另存选项头部标题<see cref="bool"/>.
        /// </summary>
        public bool IsShowSaveAsPanel
        {
            get { return this._IsShowSaveAsPanel; }
            set
            {
                this.SetPropertyValue(ref this._IsShowSaveAsPanel, value, () => this.IsShowSaveAsPanel);
            }
        }

        /// <summary>
        /// 不确定证书操作类型<see cref="ExcelOperationType"/>.
        /// </summary>
        public ExcelOperationType OperationType { get; set; }

        /// <summary>
        /// 对话框结果<see cref="bool"/>.
        /// </summary>
        public bool DialogResult { get; set; }

        #endregion

        #region Dependency Import

        /// <summary>
        /// UI显示服务<see cref="IUIVisualizer"/>.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        #endregion

        #region Public method
        /// <summary>
        /// 是否需要显示界面<see cref="bool"/>.
        /// </summary>
        public bool NeedToShowView { get; private set; } = true;

        /// <summary>
        /// 构造函数.
        /// </summary>
        public UncertaintyExportConifgViewModel(ExcelOperationType operationType)
        {
            // The commands are created before any data is loaded, and their can-execute lambdas
            // read state that Initialize fills in later.
            this.SelectCertBodyTemplateCommand = new DelegateCommand(this.SelectCertBodyTemplate, () => this.CanSelectDocumentDataView);
            this.ShowCertBodyTemplateCommand = new DelegateCommand(this.ShowCertBodyTemplate, () => this.CanSelectDocumentDataView);
            this.OpenFolderCommand = new DelegateCommand(this.SelectExportPath);
            this.OKCommand = new DelegateCommand(this.OK, () => this.CanOK());
            this.Title = this.IsShowSaveAsPanel ?
                            LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_CERTIFICATEEXPORTCONFIG_EXPORTCONFIG") :
                            LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_CERTIFICATEEXPORTCONFIG_SELECTTEMPLATE");
            this.OperationType = operationType;
            // Only an Export operation shows the save-as section, and it also forces the dialog to
            // appear in InitializeNeedToShowView.
            this.IsShowSaveAsPanel = operationType == ExcelOperationType.Export;
        }

        /// <summary>
        /// 初始化带入导出的证书，<see cref="UncertaintyEvaluationRecord"/>
        /// </summary>
        public void Initialize(IEnumerable<UncertaintyEvaluationRecord> certList)
        {
            // Every later step reads this list, so this Initialize must run before the dialog is
            // shown, as the static ShowDialog does.
            this.ExportingUncertaintyRecordList = certList;
            this.ExportType = SheetType.Record;
            this.Initialize();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void Initialize()
        {
            // One record exports to a file path, while two or more export as a batch into a
            // folder. This flag changes how the path is loaded, refreshed and chosen throughout.
            this.IsBatchExport = ExportingUncertaintyRecordList.Count() > 1;
            this.SavePathTitle = this.IsBatchExport ?
                                    LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_CERTIFICATEEXPORTCONFIG_SAVEPATH") :
                                    LanguageHelper.Instance.GetString("LANG_MODULE_FILENAME");
            // Must run before InitializeNeedToShowView, which reads the _UserTemplateInfos that
            // this call rebuilds.
            UsingUserTemplateList = SelectDefaultUsingTemplates(ExportingUncertaintyRecordList);
            if (UsingUserTemplateList != null && UsingUserTemplateList.Count > 0)
                SelectedDocumentDataView = UsingUserTemplateList[0];
            // Built before LoadTemplateExportConfig, which falls back to this list's first entry,
            // and before SelectExportPath builds its file filter from it.
            ExportFormatList = new ObservableCollection<SaveFormatType>()
                                    {
                                        SaveFormatType.Excel,
                                        SaveFormatType.PDF
                                    };

            LoadTemplateExportConfig();
            if (string.IsNullOrEmpty(UserTemplateFilePath))
            {
                UserTemplateFilePath = RefreshUserTemplateFilePathExtension(UserTemplateFilePath, Path.GetExtension(SelectedDocumentDataView.FileName));
            }
            InitializeNeedToShowView();
            // Reloads the global certificate result setting from the stored system setting each
            // time the dialog is initialized.
            GlobalParam.Instance.CertResultSettting = SystemSetDAO.GetCalItemResultSettingValue("CertResultSettting");
        }

        /// <summary>
        /// 默认选择所有的模板
        /// </summary>
        /// <param name="exportingCalibrationRecordList"></param>
        /// <returns></returns>
        private ObservableCollection<DocumentDataView> SelectDefaultUsingTemplates(IEnumerable<UncertaintyEvaluationRecord> exportingCalibrationRecordList)
        {
            this.IsShowBusinessType = false;
            // The DAO result is keyed by a default template, with a list of user templates for
            // each key. Each key becomes one entry in the shown list.
            Dictionary<DocumentDataView, List<DocumentDataView>> recordTemplateInfos = DocumentDataViewDAO.GetRecordsDistinctUserTemplateLists(exportingCalibrationRecordList);
            _UserTemplateInfos = new Dictionary<DocumentDataView, List<DocumentDataView>>();

            foreach (var item in recordTemplateInfos)
            {
                DocumentDataView d = null;
                DocumentDataView defaultTemplate = item.Key;
                List<DocumentDataView> userTemplateList = item.Value;
                // A group without custom templates shows the Clone of its default template,
                // labelled as a system template. Otherwise the first custom template itself is
                // shown and labelled custom.
                if (userTemplateList == null || userTemplateList.Count == 0)
                {
                    d = defaultTemplate.Clone();
                    d.TemplateTypeName = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_TEMPLATETYPE_SYSTEM");
                }
                else
                {
                    d = userTemplateList.FirstOrDefault();
                    d.TemplateTypeName = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_TEMPLATETYPE_CUSTOM");
                }
                // Dictionary.Add throws ArgumentException if two groups yield keys equal under
                // DocumentDataView's equality. The group's list is stored as the value even when
                // it is null or empty.
                _UserTemplateInfos.Add(d, userTemplateList);
            }

            ObservableCollection<DocumentDataView> documentList = new ObservableCollection<DocumentDataView>(_UserTemplateInfos.Keys);
            return documentList;
        }

        /// <summary>
        /// 初始化是否显示预览界面，如果已经确定了选择证书模板的方式，则不需要显示界面
        /// </summary>
        private void InitializeNeedToShowView()
        {
            // Export always shows the dialog so a path and format can be chosen; only template
            // selection may be skipped.
            if (OperationType == ExcelOperationType.Export)
            {
                NeedToShowView = true;
                return;
            }

            // A mode not matched below leaves NeedToShowView at its initial true.
            SelectTemplateMode selectMode = GlobalParam.Instance.SelectCertificateTemplateMode;
            switch (selectMode)
            {
                case SelectTemplateMode.Intelligent:
                    // In Intelligent mode the view is skipped only when no template group offers a
                    // real choice. That means every record group has no custom template or exactly
                    // one. A single group with two or more custom templates forces the dialog to
                    // show.
                    if (_UserTemplateInfos.Values.All(t => t== null || t.Count <= 1))
                    {
                        NeedToShowView = false;
                    }
                    else
                    {
                        NeedToShowView = true;
                    }
                    break;
                case SelectTemplateMode.Multitemplate:
                    NeedToShowView = true;
                    break;
                // Singletemplate skips the view even when a group has several custom templates, so
                // the templates picked by SelectDefaultUsingTemplates are used as they are.
                case SelectTemplateMode.Singletemplate:
                    NeedToShowView = false;
                    break;
            }
        }

        /// <summary>
        /// 检查"确定"导出的模板是否完整
        /// </summary>
        /// <returns></returns>
        private bool CanOK()
        {
            // OK is enabled only with at least one listed template and a non-empty path. The path
            // is a file for a single record or a folder for a batch.
            return this.UsingUserTemplateList != null && this.UsingUserTemplateList.Count > 0 && !string.IsNullOrEmpty(this.UserTemplateFilePath);
        }

        /// <summary>
        /// 选择不确定模板.
        /// </summary>
        private void SelectCertBodyTemplate()
        {
            // The position is taken before the dialog opens, so the replacement goes into the same
            // slot of the list.
            int index = UsingUserTemplateList.IndexOf(SelectedDocumentDataView);

               // The choice dialog and the description are driven by the first record only, even
               // in a batch.
               UncertaintyEvaluationRecord cdv= ExportingUncertaintyRecordList.FirstOrDefault();
               SelectUsingTemplateViewModel selectTemplateVM = new SelectUsingTemplateViewModel(cdv);
            bool? flag = _uiVisualizer.ShowDialog("Cal2ModuleSelectUsingTemplateView", selectTemplateVM, MyViewWindow);
            if (flag.HasValue && flag.Value)
            {
                DocumentDataView newDocumentDataView = selectTemplateVM.SelectedUserTemplate;
                // A confirmed dialog with no selection leaves the list and the path unchanged.
                if (newDocumentDataView == null)
                    return;
              

                this.UsingUserTemplateList.Remove(SelectedDocumentDataView);
                this.UsingUserTemplateList.Insert(index, newDocumentDataView);

                UUTConfiguration conf = cdv.UUTConfiguration;
                string description = "";
                // Under ISO17025 the description is just the UUT type name. Otherwise it is the
                // configuration name with the type name in brackets; for example, configuration A
                // with type B gives A(B).
                if (conf.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                {
                    description = conf.CurrentUUTType.Name;
                }
                else
                {
                    description = conf.Name + "(" + conf.CurrentUUTType.Name + ")";
                }
                newDocumentDataView.DescriptionInfo = description;
                newDocumentDataView.TemplateTypeName = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_TEMPLATETYPE_CUSTOM");
                newDocumentDataView.FileTypeName = LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_VERIFICATION");
                this.SelectedDocumentDataView = newDocumentDataView;
                // Keeps a single file's extension in step with the newly chosen template's file,
                // while batch folder paths stay as they are.
                UserTemplateFilePath = RefreshUserTemplateFilePathExtension(UserTemplateFilePath, Path.GetExtension(SelectedDocumentDataView.FileName));
            }
        }

        /// <summary>
        /// 更新扩展名
        /// </summary>
        /// <param name="path"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        private string RefreshUserTemplateFilePathExtension(string path, string extension)
        {
            var file = path;
            // In a batch the path is a folder and is returned untouched. Otherwise
            // Path.ChangeExtension swaps or adds the extension; for example, out\a.xls with .pdf
            // gives out\a.pdf, and a null or empty path comes back unchanged.
            if (!IsBatchExport)
                file = Path.ChangeExtension(path, extension);
            return file;
        }

        /// <summary>
        /// 预览模板
        /// </summary>
        private void ShowCertBodyTemplate()
        {
            TemplateTypeHelper.PreviewUserTemplate(SelectedDocumentDataView);
        }

        /// <summary>
        /// 选择导出路径
        /// </summary>
        private void SelectExportPath()
        {
            // Does nothing when there are no records to export.
            if (ExportingUncertaintyRecordList != null && this.ExportingUncertaintyRecordList.Count() > 0)
            {
                string defaultExportPath = Path.GetDirectoryName(UserTemplateFilePath);
                // SaveFileDialog expects alternating label and pattern parts, so each format adds
                // its name and display extension, and everything is joined with the same bar
                // separator.
                string filter = string.Join("|", ExportFormatList.Select(f => f.ToString() + "|" + f.DisplayExtension));
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.CheckPathExists = true;
                dialog.AddExtension = true;
                dialog.Filter = filter;
                // FilterIndex is 1-based, hence the +1 here and the -1 when it is read back.
                dialog.FilterIndex = ExportFormatList.IndexOf(SelectedExportFormat) + 1;
                dialog.InitialDirectory = defaultExportPath;
                dialog.FileName = UserTemplateFilePath;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // A batch keeps only the folder of the chosen name, while a single export
                    // keeps the full file name.
                    UserTemplateFilePath = IsBatchExport ? Path.GetDirectoryName(dialog.FileName) : dialog.FileName;
                    int extensionIndex = dialog.FilterIndex - 1;
                    SelectedExportFormat = ExportFormatList.ElementAt(extensionIndex);
                }
            }
        }

        /// <summary>
        /// 从配置文件中读取最近使用的导出路径和格式
        /// </summary>
        /// <returns></returns>
        private void LoadTemplateExportConfig()
        {
            string directory = null;
            string filePath = null;
            SaveFormatType format = null;
            // Batch and single exports remember their last path and format under separate keys of
            // the Templates section.
            if (IsBatchExport)//如果是批量导出保存在目录路径下
            {
                filePath = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Templates", "BatchExportPath");
                string formatValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Templates", "BatchExportFormat");
                format = SaveFormatType.Parse(formatValue);
            }
            else//如果是单个文件，默认保存在主目录下
            {
                filePath = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Templates", "ExportPath");
                string formatValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Templates", "ExportFormat");
                format = SaveFormatType.Parse(formatValue);
            }
            // A saved format that is not among the offered ones falls back to the first entry,
            // Excel.
            if (!ExportFormatList.Contains(format))
            {
                format = ExportFormatList.FirstOrDefault();
            }

            // The saved value may be a folder or a full file path. If it is empty, the Desktop is
            // used; an existing folder is used as it is; anything else is treated as a file and
            // its folder is kept.
            if (string.IsNullOrEmpty(filePath))
            {
                directory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            else if (Directory.Exists(filePath))
            {
                directory = filePath;
            }
            else
            {
                directory = Path.GetDirectoryName(filePath);
            }

            var path = directory;

            if (!IsBatchExport)
            {
                UncertaintyEvaluationRecord cdv = ExportingUncertaintyRecordList.FirstOrDefault();
                // The saved file's extension is reused, and XLS is used when it has none, for
                // example when the saved value was a folder or empty.
                string extension = Path.GetExtension(filePath);
                if (string.IsNullOrEmpty(extension))
                {
                    extension = SaveFormatType.XLS.Extension;
                }
                string defaultFileName = string.Empty;
                // The default name joins the record's data number, its evaluation date as
                // yyyyMMdd, the calibration item type ID and the set point of the selected set
                // point data with underscores, giving DataNo_yyyyMMdd_ID_SetPoint before the
                // extension.
                defaultFileName = string.Format("{0}_{1}_{2}_{3}", cdv.DataNo, cdv.EvaluationDate.ToString("yyyyMMdd"), cdv.EvaluationData.SelectedSetPointData.EvaluationModel.CalItemType.ID,cdv.EvaluationData.SelectedSetPointData.SetPoint);
                string fileName = defaultFileName + extension;
                path = Path.Combine(directory, fileName);
            }
            // For a batch the path is the folder alone, and the format is applied last.
            UserTemplateFilePath = path;
            SelectedExportFormat = format;
        }

        /// <summary>
        /// 保存导出配置到配置文件中
        /// </summary>
        private void SaveTemplateExportConfig()
        {
            // Writes to the single-export keys in either mode. The format is stored by its
            // Extension, which LoadTemplateExportConfig reads back through SaveFormatType.Parse.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Templates", "ExportPath", this.UserTemplateFilePath);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Templates", "ExportFormat", this.SelectedExportFormat.Extension);
        }

        /// <summary>
        /// 如果点击OK，会将使用的模块刷新到各个证书模型中，同时会保存最近使用的证书模板到每个证书模型中.
        /// </summary>
        private void OK()
        {
            SaveTemplateExportConfig();
           
            foreach (UncertaintyEvaluationRecord cdv in this.ExportingUncertaintyRecordList)
            {
               
                // Each record takes the listed template whose Encoding is its UUT configuration
                // ID, whose Tag is the current culture, and whose Tag3 equals that of the first
                // calibration tag for the record's UUT class. The outer FirstOrDefault yields null
                // when no template matches.
                DocumentDataView templateInfo = UsingUserTemplateList.FirstOrDefault(t => t.Encoding == cdv.UUTConfiguration.ID
                                                                && t.Tag == LanguageHelper.Instance.CurrentCulture
                                                                && t.Tag3 == TemplateTagCalibration.Tags.FirstOrDefault(x => x.UUTClassID == cdv.CurrentUUTType.ClassID).Tag3);
                cdv.CertificateTemplateFilePath = TemplateTypeHelper.GetTemplatePath(templateInfo, TemplateTagCertificateElement.Uncertainty);
             
            }
            // Runs once after every record has been updated and before the close is requested.
            TemplateTypeHelper.RefreshLocalUserTemplates();
            // Requests closing with a positive result.
            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// 显示导出格式对话框.
        /// </summary>
        /// <param name="uiVisualizer">界面显示服务</param>
        /// <param name="owner">父容器</param>
        /// <param name="excelOperationType">excel操作模型</param>
        /// <param name="recordList">不确定记录</param>
        public static UncertaintyExportConifgViewModel ShowDialog(IUIVisualizer uiVisualizer, object owner, ExcelOperationType excelOperationType, IEnumerable<UncertaintyEvaluationRecord> recordList)
        {
            UncertaintyExportConifgViewModel exportConfig = new UncertaintyExportConifgViewModel(excelOperationType);
            // Initialize must come before ShowDialog, because it sets NeedToShowView and loads the
            // data the view binds to.
            exportConfig.Initialize(recordList);
            return ShowDialog(uiVisualizer, owner, exportConfig);
        }
         
        /// <summary>
        /// 显示导出格式对话框.
        /// </summary>
        /// <param name="uiVisualizer">界面显示服务</param>
        /// <param name="owner">父容器.</param>
        /// <param name="exportConfig">导出配置模型.</param>
        /// <returns>导出配置模型<see cref="UncertaintyExportConifgViewModel"/></returns>
        private static UncertaintyExportConifgViewModel ShowDialog(IUIVisualizer uiVisualizer, object owner, UncertaintyExportConifgViewModel exportConfig)
        {
            bool? dialogResult = false;
            if (exportConfig.NeedToShowView)
            {
                // Dispatcher.Invoke runs synchronously on the UI thread, so the modal dialog can
                // be opened from another thread and its result is set when Invoke returns.
                System.Windows.Application.Current.Dispatcher.Invoke(
                     new Action(() =>
                     {
                         dialogResult = uiVisualizer.ShowDialog("Cal2ModuleCertificateExportConfigView", exportConfig, owner);
                     })
                     );
            }
            else
            {
                // Without a view, OK runs directly on the defaults chosen by Initialize and counts
                // as confirmed.
                exportConfig.OK();
                dialogResult = true;
            }
            // A null dialog result is recorded as false.
            exportConfig.DialogResult = dialogResult ?? false;
            return exportConfig;
        }
        #endregion
    }
}
