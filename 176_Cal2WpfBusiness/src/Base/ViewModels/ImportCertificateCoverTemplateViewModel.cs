/*
 * Drives a cascade of selection lists for importing a certificate cover template: business type,
 * then calibration type, then DUT type, then norm type. Each selection setter rebuilds or clears
 * the lists below it, so setting one selection re-runs the setters beneath it. The chosen norm
 * sets the expected template file name, which feeds the error message and the file-picker
 * watermark. OK runs the template checklist, may ask the user to confirm failures, then builds one
 * database record per examined workbook from the current selections and imports them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Forms;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Business.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;
using Cal2.Wpf.ModuleBase.Localization;
using CalroLix;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    public class ImportCertificateCoverTemplateViewModel : ImportUserTemplateBaseViewModel
    {
        #region Properties

        /// <summary>
        /// Holds the last computed message; the getter below recomputes it on every read from the
        /// chosen path and the expected name.
        /// </summary>
        string _UserTemplateFileErrorMessage;
        public override string UserTemplateFileErrorMessage
        {
            get
            {
                var result = string.Empty;
                // Example: with no path chosen and an expected name of "Cover.xls", the result is
                // the localized select-file text followed by "Cover.xls" in quotes.
                if (string.IsNullOrEmpty(UserTemplateFilePath))
                {
                    _UserTemplateFileErrorMessage = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_TEMPLATESETTING_SELECTTEMPLATEFILE");
                    result = string.Format("{0} \"{1}\"", _UserTemplateFileErrorMessage, ValidTemplateFileName);
                }
                else
                {
                    // Only the file name is compared, so the folder does not matter.
                    var fileName = Path.GetFileName(UserTemplateFilePath);
                    // The .xlsx form of the expected name is also accepted: "Cover.xls" becomes
                    // "Cover.xlsx". string.Equals compares ordinally, so "cover.xls" would fail.
                    var xlsxTemplateFileName = Path.ChangeExtension(ValidTemplateFileName, ".xlsx");
                    if (!fileName.Equals(ValidTemplateFileName) && !fileName.Equals(xlsxTemplateFileName))
                    {
                        _UserTemplateFileErrorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_IMPORTUSERTEMPLATE_INVALIDTEMPLATEFILENAME");
                        result = string.Format("{0} \"{1}\"", _UserTemplateFileErrorMessage, ValidTemplateFileName);
                    }
                    else
                        result = _UserTemplateFileErrorMessage = string.Empty;
                }
                return result;
            }
        }

        string _ValidTemplateFileName;
        public override string ValidTemplateFileName
        {
            get
            {
                return _ValidTemplateFileName;
            }
            set
            {
                // The block below runs only when SetPropertyValue returns true.
                if (SetPropertyValue(ref _ValidTemplateFileName, value, () => ValidTemplateFileName))
                {
                    // The error message is built from the expected name, so bindings must re-read
                    // it whenever the name changes.
                    RaisePropertyChanged(() => UserTemplateFileErrorMessage);
                    if (string.IsNullOrEmpty(ValidTemplateFileName))
                    {
                        SelectFileWaterMark = LanguageHelper.Instance.GetString("LANG_MODULE_SELECTFILE");
                    }
                    else
                    {
                        string text = string.Format("{0}: \"{1}\""
                            , LanguageHelper.Instance.GetString("LANG_MODULE_SELECTFILE"), ValidTemplateFileName);
                        SelectFileWaterMark = text;
                    }
                }
            }
        }

        public override void Initialize(IEnumerable<TemplateTypeTreeviewNode> userTemplateTypeNodeList)
        {
            // The Common tag is left out of the choices; OK falls back to the Common tags whenever
            // no specific item is selected.
            List<TemplateTagBusiness> listTagBusiness = TemplateTagBusiness.Tags.ToList();
            listTagBusiness.Remove(TemplateTagBusiness.Common);
            BusinessTypes = GenerateTemplateTypeItems(listTagBusiness, t => t.NameString, t => t.Tag2, t => t.Tag2, false, true);//generate item list for GUI

            List<TemplateTagCalibration> listCali = TemplateTagCalibration.Tags.ToList();
            listCali.Remove(TemplateTagCalibration.Common);
            // Keeps only calibration tags whose UUT class resolves to a classification, and then
            // also drops DPCProcess.
            listCali = listCali
                .Where(t => UUTTypeHelper.GetUUTClassification(t.UUTClassID) != null)
                .ToList();
            listCali.Remove(TemplateTagCalibration.DPCProcess);

            // Kept as a backup and not shown until a specific business type is chosen. The display
            // text is the fitted tag's Tag3, or "UNKNOWN" if no tag fits. The UUT class ID string
            // becomes the relation value that the calibration setter matches against the cache.
            _CalibrationTypesBackup = GenerateTemplateTypeItems(listCali, t => t.NameString
                , t =>
                {
                    TemplateTagCalibration tag = TemplateTagManager.FitTagForDBFields<TemplateTagCalibration>(new object[] { t.UUTClassID });
                    return tag != null ? tag.Tag3 : "UNKNOWN";
                }
                , t => t.UUTClassID.ToString(), false, true);//generate item list for GUI

            // Setting SelectedBusinessType here starts the whole cascade. Under this company
            // check, calibration is first reset to Empty and the last business type is picked;
            // otherwise the first is picked.
            if (ACalProductInfo.Company == CompanyName.Telveria)
            {
                SelectedCalibrationType = TemplateTypeListItem.Empty;
                SelectedBusinessType = BusinessTypes.LastOrDefault();
            }
            else
                SelectedBusinessType = BusinessTypes.FirstOrDefault();
        }

        /// <summary>
        /// Visibility follows whether the list is null. The CalibrationTypes setter raises the
        /// change so the view updates.
        /// </summary>
        public bool ShowCalibrationType
        {
            get
            {
                return CalibrationTypes != null;
            }
        }

        ObservableCollection<TemplateTypeListItem> _CalibrationTypes;
        public ObservableCollection<TemplateTypeListItem> CalibrationTypes
        {
            get
            {
                return _CalibrationTypes;
            }
            set
            {
                if (SetPropertyValue(ref _CalibrationTypes, value, () => CalibrationTypes))
                {
                    RaisePropertyChanged(() => ShowCalibrationType);
                }
            }
        }

        /// <summary>
        /// The full calibration list. The same collection instance is assigned to CalibrationTypes
        /// each time a specific business type is chosen.
        /// </summary>
        ObservableCollection<TemplateTypeListItem> _CalibrationTypesBackup { get; set; }

        TemplateTypeListItem _SelectedCalibrationType;
        public TemplateTypeListItem SelectedCalibrationType
        {
            get
            {
                return _SelectedCalibrationType;
            }
            set
            {
                if (SetPropertyValue(ref _SelectedCalibrationType, value, () => SelectedCalibrationType))
                {
                    // Choosing All resets the expected file name and encoding to the common cover
                    // values.
                    if (SelectedCalibrationType == TemplateTypeListItem.All)
                    {
                        ValidTemplateFileName = TemplateTagSubType.CoverCommon.ValidTemplateFileName;
                        UserTemplateEncoding = TemplateTagSubType.CoverCommon.Encoding;
                    }
                    // Null, Empty or All clears the DUT list. Setting SelectedDUTType to Empty
                    // then clears the norm list in turn.
                    if (SelectedCalibrationType == null || SelectedCalibrationType == TemplateTypeListItem.Empty || SelectedCalibrationType == TemplateTypeListItem.All)
                    {
                        DUTTypes = null;
                        SelectedDUTType = TemplateTypeListItem.Empty;
                    }
                    else
                    {
                        // Enabled configurations whose UUT class ID string equals the selected
                        // item's relation value, ordered by UUT type ID.
                        var uutConfigurations = UUTProfileDAO.UUTConfigurationsCache
                            .Where(u => u.UUTClassID.ToString() == SelectedCalibrationType.TypeRelationValue && u.IsUserEnable)
                            .OrderBy(u => u.UUTTypeID)
                            .ToList();
                        // Keeps only the first configuration for each UUT type name. For example,
                        // if types A, A, B sit at indexes 0, 1, 2, FindIndex returns 0, 0, 2, so
                        // index 1 is dropped. An entry with a null CurrentUUTType never matches,
                        // gets -1, and is also dropped.
                        uutConfigurations = uutConfigurations.Where((u, i) => uutConfigurations.FindIndex(f => f.CurrentUUTType != null && u.CurrentUUTType != null ? f.CurrentUUTType.Name == u.CurrentUUTType.Name : false) == i).ToList();
                        DUTTypes = GenerateTemplateTypeItems(uutConfigurations, u => u.CurrentUUTType.Name, u => u.UUTTypeID.ToString(), u => u.UUTTypeID.ToString(), false, true);
                        // Picking the first DUT type fills the norm list through the DUT setter.
                        // If the list is empty, FirstOrDefault gives null, which clears it.
                        SelectedDUTType = DUTTypes.FirstOrDefault();
                    }
                }
            }
        }

        public bool ShowBusinessType
        {
            get
            {
                return BusinessTypes != null;
            }
        }

        ObservableCollection<TemplateTypeListItem> _BusinessTypes;
        public ObservableCollection<TemplateTypeListItem> BusinessTypes
        {
            get
            {
                return _BusinessTypes;
            }
            set
            {
                if (SetPropertyValue(ref _BusinessTypes, value, () => BusinessTypes))
                {
                    RaisePropertyChanged(() => ShowBusinessType);
                }
            }
        }

        TemplateTypeListItem _SelectedBusinessType;
        public TemplateTypeListItem SelectedBusinessType
        {
            get
            {
                return _SelectedBusinessType;
            }
            set
            {
                if (SetPropertyValue(ref _SelectedBusinessType, value, () => SelectedBusinessType))
                {
                    if (SelectedBusinessType == TemplateTypeListItem.All)
                    {
                        ValidTemplateFileName = TemplateTagSubType.CoverCommon.ValidTemplateFileName;
                        UserTemplateEncoding = TemplateTagSubType.CoverCommon.Encoding;
                    }
                    // Null, Empty or All hides the calibration list, and setting calibration to
                    // Empty clears the lists below it.
                    if (SelectedBusinessType == null || SelectedBusinessType == TemplateTypeListItem.Empty || SelectedBusinessType == TemplateTypeListItem.All)
                    {
                        CalibrationTypes = null;
                        SelectedCalibrationType = TemplateTypeListItem.Empty;
                    }
                    else
                    {
                        // Reuses the prebuilt list rather than rebuilding it.
                        CalibrationTypes = _CalibrationTypesBackup;
                        // An existing calibration choice is kept when switching between business
                        // types; the first item is picked only when none is chosen.
                        if (SelectedCalibrationType == TemplateTypeListItem.Empty)
                            SelectedCalibrationType = CalibrationTypes.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Exposes the same company check used in Initialize so the view can bind to it.
        /// </summary>
        public bool IsTelveria { get { return ACalProductInfo.Company == CompanyName.Telveria; } }

        public bool ShowDUTType
        {
            get
            {
                return DUTTypes != null;
            }
        }

        ObservableCollection<TemplateTypeListItem> _DUTTypes;
        public ObservableCollection<TemplateTypeListItem> DUTTypes
        {
            get
            {
                return _DUTTypes;
            }
            set
            {
                if (SetPropertyValue(ref _DUTTypes, value, () => DUTTypes))
                {
                    RaisePropertyChanged(() => ShowDUTType);
                }
            }
        }

        TemplateTypeListItem _SelectedDUTType;
        public TemplateTypeListItem SelectedDUTType
        {
            get
            {
                return _SelectedDUTType;
            }
            set
            {
                if (SetPropertyValue(ref _SelectedDUTType, value, () => SelectedDUTType))
                {
                    if (SelectedDUTType == TemplateTypeListItem.All)
                    {
                        ValidTemplateFileName = TemplateTagSubType.CoverCommon.ValidTemplateFileName;
                        UserTemplateEncoding = TemplateTagSubType.CoverCommon.Encoding;
                    }
                    if (SelectedDUTType == null || SelectedDUTType == TemplateTypeListItem.Empty || SelectedDUTType == TemplateTypeListItem.All)
                    {
                        NormTypes = null;
                        SelectedNormType = TemplateTypeListItem.Empty;
                    }
                    else
                    {
                        // Enabled configurations for the selected UUT type, ordered by TypeID,
                        // then by the first norm's release date with the newest first. The
                        // null-conditional keeps configurations without norms, with a null date.
                        var uutConfigurations = UUTProfileDAO.UUTConfigurationsCache
                            .Where(u => u.UUTTypeID.ToString() == SelectedDUTType.TypeRelationValue && u.IsUserEnable)
                            .OrderBy(u => u.TypeID)
                            .ThenByDescending(c => c.IndustryNorms.FirstOrDefault()?.ReleaseDate)
                            .ToList();
                        // Unlike the other lists, each item also carries an expected file name,
                        // combined from the configuration's template file name and the common
                        // cover name. The norm setter copies this into ValidTemplateFileName.
                        NormTypes = GenerateTemplateTypeItems(uutConfigurations, u => u.Name, u => u.ID, u => u.ID, u => TemplateTypeCertificateCover.CombineCoverFileName(u.XlsTemplateFileName, TemplateTagSubType.CoverCommon.ValidTemplateFileName), false, false);
                        SelectedNormType = NormTypes.FirstOrDefault();
                    }
                }
            }
        }

        public bool ShowNormType
        {
            get
            {
                return NormTypes != null;
            }
        }

        ObservableCollection<TemplateTypeListItem> _NormTypes;
        public ObservableCollection<TemplateTypeListItem> NormTypes
        {
            get
            {
                return _NormTypes;
            }
            set
            {
                if (SetPropertyValue(ref _NormTypes, value, () => NormTypes))
                {
                    RaisePropertyChanged(() => ShowNormType);
                }
            }
        }

        TemplateTypeListItem _SelectedNormType;
        public TemplateTypeListItem SelectedNormType
        {
            get
            {
                return _SelectedNormType;
            }
            set
            {
                if (SetPropertyValue(ref _SelectedNormType, value, () => SelectedNormType))
                {
                    // Null, Empty or All leaves the expected file name as it was.
                    if (SelectedNormType == null || SelectedNormType == TemplateTypeListItem.Empty || SelectedNormType == TemplateTypeListItem.All)
                    {
                    }
                    else
                    {
                        // Changing the expected name also refreshes the error message and the
                        // watermark through the ValidTemplateFileName setter.
                        ValidTemplateFileName = SelectedNormType.ValidTemplateFileName;
                    }
                }
            }
        }

        #endregion Properties

        #region Method

        protected override void OpenFolder()
        {
            OpenFileDialog FileDialog = new OpenFileDialog();
            // The dialog offers only .xls files, although the error message also accepts the .xlsx
            // form of the expected name.
            FileDialog.Filter = "Certificate Cover Template(*.xls)|*.xls";
            FileDialog.DefaultExt = "*.xls";
            FileDialog.CheckFileExists = true;
            FileDialog.CheckPathExists = true;
            FileDialog.Multiselect = false;
            if (FileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Nothing changes if the dialog is cancelled.
                UserTemplateFilePath = FileDialog.FileName;
            }
        }

        protected override void OK()
        {
            // The checklist runs over just the one chosen path.
            CertificateTemplateChecklistViewModel vm = new CertificateTemplateChecklistViewModel();
            vm.TemplateFilePaths = new List<string>() { UserTemplateFilePath };
            vm.CheckAll();
            // The checklist window appears only when a check fails. It is modal, and if it returns
            // false, OK exits before anything is imported.
            if (!vm.IsAllPassed())
            {
                CertificateTemplateChecklistView certificateTemplateChecklistView = new CertificateTemplateChecklistView();
                certificateTemplateChecklistView.DataContext = vm;
                vm.MyViewWindow = certificateTemplateChecklistView;
                // .Value assumes ShowDialog returned a non-null result.
                if (!certificateTemplateChecklistView.ShowDialog().Value)
                {
                    return;
                }
            }
            // Runs after the checklist has been accepted and before the import records are built.
            base.OK();
            List<ImportTemplateFileInfo> files = new List<ImportTemplateFileInfo>();
            // Records are built from the checklist's examined workbooks, each with its own
            // workbook path, not from UserTemplateFilePath directly.
            foreach (var item in vm.NpoiExaminations)
            {
                var path = item.NpoiExcel.WorkbookFilePath;
                // Starts from the Common business and calibration tags, the current culture tag
                // and the chosen encoding. Specific selections below replace these defaults.
                var dataView = new DocumentDataView()
                {
                    FileType = TemplateTagCertificateElement.Cover.FileType,
                    Tag = TemplateTagCulture.Current.Tag,
                    Tag2 = TemplateTagBusiness.Common.Tag2,
                    Tag3 = TemplateTagCalibration.Common.Tag3,
                    Encoding = UserTemplateEncoding
                };
                // Null, Empty and All all count as no selection here, so the Common default stays.
                if (SelectedBusinessType != null && SelectedBusinessType != TemplateTypeListItem.Empty && SelectedBusinessType != TemplateTypeListItem.All)
                {
                    dataView.Tag2 = SelectedBusinessType.DBValue;
                }
                if (SelectedCalibrationType != null && SelectedCalibrationType != TemplateTypeListItem.Empty && SelectedCalibrationType != TemplateTypeListItem.All)
                {
                    dataView.Tag3 = SelectedCalibrationType.DBValue;
                }
                // A specific norm replaces the Encoding field with its DBValue.
                if (SelectedNormType != null && SelectedNormType != TemplateTypeListItem.Empty && SelectedNormType != TemplateTypeListItem.All)
                {
                    dataView.Encoding = SelectedNormType.DBValue;
                }

                // Must come after the overrides, because the owner node is matched using the final
                // file type, Tag2 and Tag3.
                dataView.OwnerID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(dataView.FileType, dataView.Tag2, dataView.Tag3);

                ImportTemplateFileInfo info = new ImportTemplateFileInfo() { FullFilePath = path, DBFields = dataView };
                files.Add(info);
            }
            // Stores the result of importing the whole batch in ImportSuccessfulFiles.
            ImportSuccessfulFiles = TemplateTypeHelper.ImportTemplateFiles(files);

            // Asks the view to close, passing true.
            RaiseCloseRequest(true);
        }
        #endregion Method
    }
}
