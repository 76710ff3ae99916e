/*
 * Lets the user choose a certificate body template for each group of calibration records and, for
 * exports, a target file or folder and a save format. Callers use one of the static ShowDialog
 * overloads. Each one builds the view model, runs the matching public Initialize overload, and
 * then either shows the view or calls OK directly when NeedToShowView is false. Initialize groups
 * the records by template, reads the last path and format from the settings INI file, and adjusts
 * the file extension. OK writes the chosen path and format back to the INI and sets each record's
 * CertificateTemplateFilePath from its matching template.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Localization = Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Cal2.Wpf.Business.Enums;
using Cal2.Wpf.Business.Helper;
using System.Windows.Forms;

namespace Cal2.Wpf.Business.ViewModels
{
    public class CertificateExportConfigViewModel :
        ModuleViewModel
    {
        /// <summary>
        /// Maps each default template shown in the list to the custom templates its record group
        /// offers. The value list may be null or empty when the group has none.
        /// SelectDefaultUsingTemplates fills it, and InitializeNeedToShowView reads it to count the
        /// choices.
        /// </summary>
        private Dictionary<DocumentDataView, List<DocumentDataView>> _UserTemplateInfos = null;
        private string _Title;
        private string _SavePathTitle;
        private ObservableCollection<DocumentDataView> _UsingUserTemplateList;

        private DocumentDataView _SelectedDocumentDataView;
        private string _UserTemplateFilePath;
        private bool _IsBatchExport;
        /// <summary>
        /// Set only by the record-list Initialize, and only when exactly one record is passed and
        /// that record carries the flag. OK clears it again after assigning template paths.
        /// </summary>
        private bool _JustToShowCalculationProcess = false;
        private ObservableCollection<SaveFormatType> _ExportFormatList;
        private SaveFormatType _SelectedExportFormat;
        private bool _IsShowBusinessType = true;
        private bool _IsShowSaveAsPanel;

        public IDelegateCommand SelectCertBodyTemplateCommand { get; private set; }
        public IDelegateCommand ShowCertBodyTemplateCommand { get; private set; }
        public IDelegateCommand OpenFolderCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Unlike the other settable properties here, this one raises no change notification.
        /// </summary>
        public bool JustToShowCalculationProcess
        {
            get { return this._JustToShowCalculationProcess; }
            set { this._JustToShowCalculationProcess = value; }
        }

        public string Title
        {
            get { return this._Title; }
            set
            {
                this.SetPropertyValue(ref this._Title, value, () => this.Title);
            }
        }

        public string SavePathTitle
        {
            get { return this._SavePathTitle; }
            set
            {
                this.SetPropertyValue(ref this._SavePathTitle, value, () => this.SavePathTitle);
            }
        }

        public ObservableCollection<DocumentDataView> UsingUserTemplateList
        {
            get { return this._UsingUserTemplateList; }
            set
            {
                this.SetPropertyValue(ref this._UsingUserTemplateList, value, () => this.UsingUserTemplateList);
            }
        }

        public IEnumerable<CalibrationRecord> ExportingCalibrationRecordList { get; private set; }
        public IEnumerable<Certificate> ExportingCertificateList { get; private set; }

        public DocumentDataView SelectedDocumentDataView
        {
            get { return this._SelectedDocumentDataView; }
            set
            {
                this.SetPropertyValue(ref this._SelectedDocumentDataView, value, () => this.SelectedDocumentDataView);
            }
        }

        /// <summary>
        /// CanExecute source for the select-template and preview-template commands, so both stay
        /// disabled until a template row is selected.
        /// </summary>
        public bool CanSelectDocumentDataView
        {
            get { return this.SelectedDocumentDataView != null; }
        }

        public string UserTemplateFilePath
        {
            get { return this._UserTemplateFilePath; }
            set
            {
                // The error message is derived from this path, so its notification is raised along
                // with the path's whenever the setter reports a change.
                if (this.SetPropertyValue(ref this._UserTemplateFilePath, value, () => this.UserTemplateFilePath))
                {
                    this.RaisePropertyChanged(() => this.UserTemplateFilePathErrorMessage);
                }
            }
        }

        /// <summary>
        /// Only the directory part is checked; the file name is not. For example, "D:\Out\a.xls"
        /// checks "D:\Out", and if that folder is missing the localized message is returned. In
        /// batch mode the path is itself a folder, so "D:\Out" checks its parent "D:\". A null path
        /// gives a null directory, which Directory.Exists reports as missing. An empty result means
        /// valid, which is what CanOK tests for.
        /// </summary>
        public string UserTemplateFilePathErrorMessage
        {
            get
            {
                string message = string.Empty;
                string directory = Path.GetDirectoryName(this.UserTemplateFilePath);
                bool isDirectoryExist = Directory.Exists(directory);
                if (!isDirectoryExist)
                {
                    message = Localization.LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_EXPORT_INVALIDDIRECTORYORFILENAME");
                }
                return message;
            }
        }

        public bool IsShowBusinessType
        {
            get { return this._IsShowBusinessType; }
            set
            {
                this.SetPropertyValue(ref this._IsShowBusinessType, value, () => this.IsShowBusinessType);
            }
        }

        /// <summary>
        /// Set by Initialize when more than one record is exported. It switches
        /// UserTemplateFilePath from a full file path to a folder and selects which INI keys are
        /// read and written.
        /// </summary>
        public bool IsBatchExport
        {
            get { return this._IsBatchExport; }
            set
            {
                if (this.SetPropertyValue(ref this._IsBatchExport, value, () => this.IsBatchExport))
                {
                }
            }
        }

        /// <summary>
        /// Records which Initialize overload ran. LoadTemplateExportConfig compares by ID to choose
        /// whether the default file name comes from the first record or the first certificate.
        /// </summary>
        public SheetType ExportType { get; private set; }

        public ObservableCollection<SaveFormatType> ExportFormatList
        {
            get { return this._ExportFormatList; ; }
            set { this.SetPropertyValue(ref this._ExportFormatList, value, () => this.ExportFormatList); }
        }

        public SaveFormatType SelectedExportFormat
        {
            get { return this._SelectedExportFormat; }
            set { this.SetPropertyValue(ref this._SelectedExportFormat, value, () => this.SelectedExportFormat); }
        }

        public bool IsShowSaveAsPanel
        {
            get { return this._IsShowSaveAsPanel; }
            set
            {
                this.SetPropertyValue(ref this._IsShowSaveAsPanel, value, () => this.IsShowSaveAsPanel);
            }
        }

        public ExcelOperationType OperationType { get; set; }

        public bool DialogResult { get; set; }

        /// <summary>
        /// Starts true. InitializeNeedToShowView may clear it, in which case the static ShowDialog
        /// runs OK without any UI.
        /// </summary>
        public bool NeedToShowView { get; private set; } = true;

        /// <summary>
        /// Supplied through MEF import and used only for the nested template-selection dialog. The
        /// static ShowDialog methods use the visualizer passed in by the caller instead.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Only ExcelOperationType.Export shows the save-as panel and the export title. Any other
        /// operation type is titled as template selection, and in that mode CanOK performs no path
        /// validation.
        /// </summary>
        public CertificateExportConfigViewModel(ExcelOperationType operationType)
        {
            this.SelectCertBodyTemplateCommand = new DelegateCommand(this.SelectCertBodyTemplate, () => { return this.CanSelectDocumentDataView; });
            this.ShowCertBodyTemplateCommand = new DelegateCommand(this.ShowCertBodyTemplate, () => { return this.CanSelectDocumentDataView; });
            this.OpenFolderCommand = new DelegateCommand(this.SelectExportPath);
            this.OKCommand = new DelegateCommand(this.OK, this.CanOK);
            this.OperationType = operationType;
            this.IsShowSaveAsPanel = operationType == ExcelOperationType.Export;
            this.Title = IsShowSaveAsPanel ? Localization.LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_CERTIFICATEEXPORTCONFIG_EXPORTCONFIG") : Localization.LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_CERTIFICATEEXPORTCONFIG_SELECTTEMPLATE");
        }

        /// <summary>
        /// 外部调用
        /// </summary>
        /// <param name="calibrationDataViewList"></param>
        public void Initialize(IEnumerable<CalibrationRecord> calibrationDataViewList)
        {
            // Count() and First() enumerate the sequence separately, so a lazy sequence is walked
            // more than once. The calculation-process flag is taken only from a single-record
            // export.
            this.ExportingCalibrationRecordList = calibrationDataViewList;
            if (this.ExportingCalibrationRecordList.Count() == 1 && this.ExportingCalibrationRecordList.First().JustToShowCalculationProcess)
            {
                this.JustToShowCalculationProcess = true;
            }
            this.ExportType = SheetType.Record;
            this.Initialize();
        }

        /// <summary>
        /// 外部调用
        /// </summary>
        /// <param name="certList"></param>
        public void Initialize(IEnumerable<Certificate> certList)
        {
            this.ExportingCertificateList = certList;
            // Each certificate's CalRecord is projected into a materialized list so the rest of
            // the code works on records alone. The certificate list is kept for building the
            // default file name.
            this.ExportingCalibrationRecordList = this.ExportingCertificateList.Select(t => t.CalRecord).ToList();
            this.ExportType = SheetType.Certificate;
            this.Initialize();
        }

        /// <summary>
        /// The order of steps matters. IsBatchExport must come first because the title, the INI
        /// keys and extension handling depend on it. ExportFormatList must be filled before
        /// LoadTemplateExportConfig checks the saved format against it. A template must be selected
        /// before its file extension is applied to the path.
        /// </summary>
        private void Initialize()
        {
            this.IsBatchExport = this.ExportingCalibrationRecordList.Count() > 1;
            this.SavePathTitle = this.IsBatchExport ? Localization.LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_CERTIFICATEEXPORTCONFIG_SAVEPATH") : Localization.LanguageHelper.Instance.GetString("LANG_MODULE_FILENAME");
            this.UsingUserTemplateList = this.SelectDefaultUsingTemplates(this.ExportingCalibrationRecordList);
            if (this.UsingUserTemplateList != null && this.UsingUserTemplateList.Count > 0) this.SelectedDocumentDataView = this.UsingUserTemplateList[0];
            if (GlobalParam.Instance.IsOnlyExporPDF)
            {
                this.ExportFormatList = new ObservableCollection<SaveFormatType>() { SaveFormatType.PDF };
            }
            else
            {
                this.ExportFormatList = new ObservableCollection<SaveFormatType>() { SaveFormatType.Excel, SaveFormatType.PDF };
            }
            this.LoadTemplateExportConfig();
            // For a single export, the path takes the selected template's extension, e.g.
            // "D:\Out\C001.xls" with template "Body.xlsx" becomes "D:\Out\C001.xlsx". A batch
            // folder path is left unchanged.
            this.UserTemplateFilePath = this.RefreshUserTemplateFilePathExtension(this.UserTemplateFilePath, Path.GetExtension(this.SelectedDocumentDataView.FileName));
            if (!this.IsBatchExport)
            {
                // The format's Extension may list several extensions separated by ';'. If the
                // path's extension is not among them, the first listed one replaces it. For
                // example, if Extension were ".xls;.xlsx" and the path ended in ".pdf", the path
                // would switch to ".xls".
                string exportExtensionName = Path.GetExtension(this.UserTemplateFilePath);
                if (!this.SelectedExportFormat.Extension.Contains(exportExtensionName))
                {
                    string[] extensions = this.SelectedExportFormat.Extension.Split(';');
                    if (extensions != null && extensions.Length>0)
                    {
                        this.UserTemplateFilePath = Path.ChangeExtension(this.UserTemplateFilePath, extensions[0]);
                    }
                   
                }
                
            }
            // Decided last, because it reads _UserTemplateInfos, which is filled by
            // SelectDefaultUsingTemplates above.
            this.InitializeNeedToShowView();
        }

        /// <summary>
        /// The DAO returns one entry per distinct template group of the records. For each group,
        /// the default row is a clone of the group's key labelled as a system template when no
        /// custom templates exist; otherwise it is the first custom template, labelled as custom.
        /// The returned list is built from the new dictionary's keys. Dictionary.Add throws if two
        /// groups produce equal default views.
        /// </summary>
        private ObservableCollection<DocumentDataView> SelectDefaultUsingTemplates(IEnumerable<CalibrationRecord> exportingCalibrationRecordList)
        {
            this.IsShowBusinessType = false;
            Dictionary<DocumentDataView, List<DocumentDataView>> userTemplateInfos = DocumentDataViewDAO.GetRecordsDistinctUserTemplateLists(exportingCalibrationRecordList);
            this._UserTemplateInfos = new Dictionary<DocumentDataView, List<DocumentDataView>>();
            foreach (var item in userTemplateInfos)
            {
                DocumentDataView defualtDataView = null;
                DocumentDataView cloneDataView = item.Key;  //无论有无自定义模板，都要用此记录
                List<DocumentDataView> templates = item.Value;
                if (templates == null || templates.Count == 0)  //如果不存在自定义模板
                {
                    // The clone keeps the label change off the DAO's key object. The custom branch
                    // below instead relabels the first list element itself, which is the same
                    // object still held in the stored list.
                    defualtDataView = cloneDataView.Clone();
                    defualtDataView.TemplateTypeName = Localization.LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_TEMPLATETYPE_SYSTEM");
                }
                else //如果存在自定义模板
                {
                    defualtDataView = templates.FirstOrDefault();
                    defualtDataView.TemplateTypeName = Localization.LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_TEMPLATETYPE_CUSTOM");
                }
                this._UserTemplateInfos.Add(defualtDataView, templates);
            }
            ObservableCollection<DocumentDataView> result = new ObservableCollection<DocumentDataView>(this._UserTemplateInfos.Keys);
            return result;
        }

        /// <summary>
        /// Exports always show the dialog. Other operations follow the global template mode. Under
        /// Intelligent, groups with 0, 1 and 1 custom templates skip the dialog, while any group
        /// with 2 shows it. Unknown leaves the current value, which is true unless set earlier.
        /// </summary>
        private void InitializeNeedToShowView()
        {
            if (OperationType == ExcelOperationType.Export)
            {
                NeedToShowView = true;
            }
            else
            {
                SelectTemplateMode mode = GlobalParam.Instance.SelectCertificateTemplateMode;
                switch (mode)
                {
                    case SelectTemplateMode.Intelligent:
                        // Under Intelligent the dialog is skipped when no group has more than
                        // one custom template to choose from.
                        if (this._UserTemplateInfos.Values.All(t => t == null || t.Count <= 1))
                        { NeedToShowView = false; }
                        else { NeedToShowView = true; }
                        break;
                    case SelectTemplateMode.Multitemplate:
                        NeedToShowView = true;
                        break;
                    case SelectTemplateMode.Singletemplate:
                        NeedToShowView = false;
                        break;
                    case SelectTemplateMode.Unknown:
                        break;
                }
            }
        }

        /// <summary>
        /// Template-selection mode is always confirmable. Export mode needs at least one template
        /// row and an existing target directory.
        /// </summary>
        private bool CanOK()
        {
            if (!this.IsShowSaveAsPanel) return true;
            else return this.UsingUserTemplateList != null && this.UsingUserTemplateList.Count > 0
                 && string.IsNullOrEmpty(this.UserTemplateFilePathErrorMessage);
        }

        #region CertBody Templates



        /// <summary>
        /// The row index is remembered so the replacement lands in the same position. The owning
        /// record is found by matching the UUT configuration ID to Encoding and the business type's
        /// template name to Tag2.
        /// </summary>
        private void SelectCertBodyTemplate()
        {
            int location = this.UsingUserTemplateList.IndexOf(this.SelectedDocumentDataView);
            CalibrationRecord cr = this.ExportingCalibrationRecordList.FirstOrDefault(t => t.UUTConfiguration.ID == this.SelectedDocumentDataView.Encoding && t.CalibrationInfo.BusinessType.GetTemplateTypeName() == this.SelectedDocumentDataView.Tag2);
            SelectUsingTemplateViewModel suvvm = new SelectUsingTemplateViewModel(cr);
            // Changes apply only on a true dialog result. A false or null result, or a null
            // selected template, leaves the list unchanged.
            bool? result = this._uiVisualizer.ShowDialog("Cal2ModuleSelectUsingTemplateView", suvvm, owner: this.MyViewWindow);
            if (result.HasValue && result.Value)
            {
                DocumentDataView newUserTemplate = suvvm.SelectedUserTemplate;
                if (newUserTemplate == null) return;
                this.UsingUserTemplateList.Remove(this.SelectedDocumentDataView);
                this.UsingUserTemplateList.Insert(location, newUserTemplate);
                var uut = cr.UUTConfiguration;
                string modelName = "";
                // ISO17025 configurations show only the type name. Others show "Name(TypeName)",
                // e.g. configuration "Meter" with type "M1" gives "Meter(M1)".
                if (uut.StandardType == IndustryStandardType.ISO17025)
                {
                    modelName = uut.CurrentUUTType.Name;
                }
                else
                {
                    modelName = uut.Name + "(" + uut.CurrentUUTType.Name + ")";
                }
                newUserTemplate.DescriptionInfo = modelName;
                newUserTemplate.TemplateTypeName = Localization.LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_TEMPLATETYPE_CUSTOM");
                newUserTemplate.FileTypeName = cr.CalibrationInfo.BusinessType.ToString();
                this.SelectedDocumentDataView = newUserTemplate;
                // The new template may have a different file type, so the export path's extension
                // is derived again from it.
                this.UserTemplateFilePath = this.RefreshUserTemplateFilePathExtension(this.UserTemplateFilePath, Path.GetExtension(this.SelectedDocumentDataView.FileName));
            }
        }

        /// <summary>
        /// Batch paths are folders and are returned unchanged. Otherwise only the extension is
        /// swapped, and Path.ChangeExtension returns null for a null path.
        /// </summary>
        private string RefreshUserTemplateFilePathExtension(string path, string extension)
        {
            string tempPath = path;
            if (!this.IsBatchExport) tempPath = Path.ChangeExtension(path, extension);
            return tempPath;
        }

        private void ShowCertBodyTemplate()
        {
            TemplateTypeHelper.PreviewUserTemplate(this.SelectedDocumentDataView);
        }

        /// <summary>
        /// Does nothing when there are no records. Batch mode browses for a folder seeded with the
        /// current path. A single export uses a save dialog opened at the current file's directory.
        /// </summary>
        private void SelectExportPath()
        {
            if (this.ExportingCalibrationRecordList != null && this.ExportingCalibrationRecordList.Count() > 0)
            {
                if (this.IsBatchExport)
                {
                    FolderBrowserDialog dialog = new FolderBrowserDialog();
                    dialog.SelectedPath = this.UserTemplateFilePath;
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) this.UserTemplateFilePath = dialog.SelectedPath;
                }
                else
                {

                    string directory = Path.GetDirectoryName(this.UserTemplateFilePath);
                    // Builds "Name|pattern" pairs joined by '|'. For example, formats A and B give
                    // "A|dA|B|dB", one filter entry per format in list order.
                    string filter = string.Join("|", this.ExportFormatList.Select(f => f.ToString() + "|" + f.DisplayExtension));
                    SaveFileDialog dialog = new SaveFileDialog();
                    dialog.CheckPathExists = true;
                    dialog.AddExtension = true;
                    dialog.Filter = filter;
                    // FilterIndex is 1-based while the list is 0-based, hence the +1 here and the
                    // -1 when reading the choice back. For example, list index 1 is filter 2.
                    dialog.FilterIndex = this.ExportFormatList.IndexOf(this.SelectedExportFormat) + 1;
                    dialog.InitialDirectory = directory;
                    dialog.FileName = this.UserTemplateFilePath;
                    
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        this.UserTemplateFilePath = dialog.FileName;
                        int extensionIndex = dialog.FilterIndex - 1;
                        this.SelectedExportFormat = this.ExportFormatList.ElementAt(extensionIndex);
                    }
                }

            }
        }
        #endregion

        /// <summary>
        /// Reads the batch or single-export key pair from the Templates section. If the saved
        /// format is not offered, for example Excel while only PDF is allowed, the first offered
        /// format is used. An empty saved path falls back to the desktop.
        /// </summary>
        private void LoadTemplateExportConfig()
        {
            string directory = null;
            string savePath = null;
            SaveFormatType saveFormat = null;
            if (this.IsBatchExport)
            {
                savePath = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Templates", "BatchExportPath");
                string formatText = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Templates", "BatchExportFormat");
                saveFormat = SaveFormatType.Parse(formatText);
            }
            else
            {
                savePath = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Templates", "ExportPath");
                string formatText = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Templates", "ExportFormat");
                saveFormat = SaveFormatType.Parse(formatText);
            }
            if (!ExportFormatList.Contains(saveFormat))
            {
                saveFormat = ExportFormatList.FirstOrDefault();
            }
            if (string.IsNullOrEmpty(savePath))
            {
                directory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            else
            {
                //这里包括2种情况，一种是目录，一种是文件
                if (Directory.Exists(savePath))
                {
                    directory = savePath; //第一种情况成立
                }
                else
                {
                    directory = Path.GetDirectoryName(savePath); //第二种情况成立
                }
            }
            string path = directory;
            if (!IsBatchExport)
            {
                // The saved extension is reused, with XLS as the fallback. Initialize later
                // corrects it against the template and the selected format. For example, saved
                // "D:\Out\old.pdf" with builder name "C001" gives "D:\Out\C001.pdf".
                string extension = Path.GetExtension(savePath);
                if (String.IsNullOrEmpty(extension))
                {
                    extension = SaveFormatType.XLS.Extension;
                }
                string fileNameWithoutExtension = string.Empty;
                if (this.ExportType.ID == SheetType.Record.ID)
                {
                    CalibrationRecord cr = this.ExportingCalibrationRecordList.FirstOrDefault();
                    fileNameWithoutExtension = CertificateFileHelper.BuildCertificateFileNameBySettings(SheetType.Record, cr);
                }
                else if (this.ExportType.ID == SheetType.Certificate.ID)
                {
                    Certificate cert = this.ExportingCertificateList.FirstOrDefault();
                    fileNameWithoutExtension = CertificateFileHelper.BuildCertificateFileNameBySettings(SheetType.Certificate, cert.CalRecord);
                }
                if (String.IsNullOrEmpty(fileNameWithoutExtension))
                {
                    // When the settings yield no name, a timestamp such as 20240101093000 is used,
                    // so the default path always has a file name.
                    fileNameWithoutExtension = DateTime.Now.ToString("yyyyMMddHHmmss");
                }
                string fileName = fileNameWithoutExtension + extension;
                path = Path.Combine(directory, fileName);
            }
            this.UserTemplateFilePath = path;
            // The format is assigned after the path; Initialize reads both immediately afterward.
            this.SelectedExportFormat = saveFormat;
        }

        /// <summary>
        /// Stores the format as its Extension text, which LoadTemplateExportConfig turns back into
        /// a format through SaveFormatType.Parse. Single exports store the full file path, which
        /// the loader splits into directory and extension again.
        /// </summary>
        private void SaveTemplateExportConfig()
        {
            if (this.IsBatchExport)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Templates", "BatchExportPath", this.UserTemplateFilePath);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Templates", "BatchExportFormat", this.SelectedExportFormat.Extension);
            }
            else
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Templates", "ExportPath", this.UserTemplateFilePath);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Templates", "ExportFormat", this.SelectedExportFormat.Extension);
            }
        }

        /// <summary>
        /// Persists the dialog choices first, then gives every record a template path. The template
        /// match needs Encoding equal to the UUT configuration ID, Tag equal to the current
        /// culture, and Tag2 equal to the business type's template name. Records are updated in
        /// place, so callers read the results from their own objects.
        /// </summary>
        private void OK()
        {
            this.SaveTemplateExportConfig();
            foreach (CalibrationRecord cdv in this.ExportingCalibrationRecordList)
            {
                DocumentDataView usingUserTemplate = this.UsingUserTemplateList.FirstOrDefault(t => t.Encoding == cdv.UUTConfiguration.ID && t.Tag == Localization.LanguageHelper.Instance.CurrentCulture && t.Tag2 == cdv.CalibrationInfo.BusinessType.GetTemplateTypeName());
                if (cdv.JustToShowCalculationProcess)
                {
                    // Calculation-process records get their path from the whole record list rather
                    // than from a selected template row.
                    cdv.CertificateTemplateFilePath = TemplateTypeHelper.GetTemplatePath(this.ExportingCalibrationRecordList, cdv.JustToShowCalculationProcess);
                }
                else
                {
                    cdv.CertificateTemplateFilePath = TemplateTypeHelper.GetTemplatePath(usingUserTemplate);
                }
            }
            TemplateTypeHelper.RefreshLocalUserTemplates();
            JustToShowCalculationProcess = false;
            // Raises a close request with true; the flag is cleared beforehand so the view model
            // does not keep it.
            this.RaiseCloseRequest(new bool?(true));
        }

        /// <summary>
        /// Public entry for record exports: builds the view model, initializes it with the records,
        /// and shows or skips the dialog.
        /// </summary>
        public static CertificateExportConfigViewModel ShowDialog(IUIVisualizer uiVisualizer, object owner, ExcelOperationType excelOperationType, IEnumerable<CalibrationRecord> calibrationRecordList)
        {
            CertificateExportConfigViewModel certificateExportConfigViewModel = new CertificateExportConfigViewModel(excelOperationType);
            certificateExportConfigViewModel.Initialize(calibrationRecordList);
            return ShowDialog(uiVisualizer, owner, certificateExportConfigViewModel);
        }

        /// <summary>
        /// Same flow for certificates, whose CalRecord objects receive the template paths.
        /// </summary>
        public static CertificateExportConfigViewModel ShowDialog(IUIVisualizer uiVisualizer, object owner, ExcelOperationType excelOperationType, IEnumerable<Certificate> certificateList)
        {
            CertificateExportConfigViewModel certificateExportConfigViewModel = new CertificateExportConfigViewModel(excelOperationType);
            certificateExportConfigViewModel.Initialize(certificateList);
            return ShowDialog(uiVisualizer, owner, certificateExportConfigViewModel);
        }

        /// <summary>
        /// The view is shown through the application dispatcher's Invoke so it runs on the UI
        /// thread even when the caller is on a worker thread. A skipped view runs OK directly and
        /// counts as accepted. A closed or cancelled view leaves DialogResult false.
        /// </summary>
        private static CertificateExportConfigViewModel ShowDialog(IUIVisualizer uiVisualizer, object owner, CertificateExportConfigViewModel certificateExportConfigViewModel)
        {
            bool? dialogResult = false;
            if (certificateExportConfigViewModel.NeedToShowView)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    dialogResult = uiVisualizer.ShowDialog("Cal2ModuleCertificateExportConfigView", certificateExportConfigViewModel, owner);
                }));
            }
            else
            {
                certificateExportConfigViewModel.OK();
                dialogResult = true;
            }
            certificateExportConfigViewModel.DialogResult = dialogResult.HasValue && dialogResult.Value;
            return certificateExportConfigViewModel;
        }
    }
}
