/*
 * Imports a certificate body template file through a cascading selection. Choosing a calibration
 * type fills the DUT type list, choosing a DUT type fills the norm list, and choosing a norm
 * reveals the business-type checklist that Initialize prepared. Each selection setter clears every
 * level below it when set to null, Empty or All, and each Show flag tracks whether its list is
 * null. Initialize must run first, since it builds the business-type backup and the calibration
 * list whose first item starts the cascade. OK checks the chosen file, then imports one
 * DocumentDataView record per examined file and ticked business type.
 */
namespace Cal2.Wpf.Business.Base.ViewModels
{
    using Cal2.Wpf.Business.Helper;
    using Cal2.Wpf.Business.ViewModels;
    using Cal2.Wpf.Business.Views;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.DataAccess.Config;
    using Cal2.DomainModel.TestConfiguration;
    using CalroLix.Examinations;
    using Cal2.SpreadSheet.Utils;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Forms;

    public class ImportCertificateBodyTemplateViewModel : ImportUserTemplateBaseViewModel
    {
        /// <summary>
        /// Built once per type: each supported extension key gets a "*" prefix and the keys are
        /// joined with semicolons, so keys ".a" and ".b" would give "*.a;*.b". OpenFolder uses it
        /// as both the label text and the pattern.
        /// </summary>
        private static string _SupportedCertificateFormatesFilter = string.Join(";", ExcelBuildingTool.SupportedCertificateExtensionExcelFormats.Keys.Select(e => "*" + e));
        private string _BusinessTypeErrorMessage;
        private ObservableCollection<TemplateTypeListItem> _CalibrationTypes;
        private TemplateTypeListItem _SelectedCalibrationType;
        private ObservableCollection<TemplateTypeListItem> _DUTTypes;
        private TemplateTypeListItem _SelectedDUTType;
        private ObservableCollection<TemplateTypeListItem> _NormTypes;
        private TemplateTypeListItem _SelectedNormType;
        private ObservableCollection<TemplateTypeListItem> _BusinessTypes;

        public ImportCertificateBodyTemplateViewModel()
        {
            this.BusinessTypeErrorMessage = string.Empty;
        }

        public override void Initialize(IEnumerable<TemplateTypeTreeviewNode> userTemplateTypeNodeList)
        {
            // The Common tag is dropped, so it can never be chosen as a business type for a body
            // template.
            var tags = TemplateTagBusiness.Tags.ToList();
            tags.Remove(TemplateTagBusiness.Common);
            // Stored in the backup rather than in BusinessTypes so the checklist stays hidden
            // until a norm is chosen. The same instance is shown again on every later norm
            // selection.
            this._BusinessTypesBackup = this.GenerateTemplateTypeItems(tags, t => t.NameString, t => t.Tag2, t => t.Tag2, false, false);
            // Every business type starts ticked, so the business-type check in EnableOK passes as
            // soon as the list appears.
            foreach (var item in this._BusinessTypesBackup)
            {
                item.IsCheckedItem = true;
            }

            var calibrationTags = TemplateTagCalibration.Tags.ToList();
            calibrationTags.Remove(TemplateTagCalibration.Common);
            // Only calibration tags whose UUTClassID resolves to a classification are offered.
            calibrationTags = calibrationTags.Where(t => UUTTypeHelper.GetUUTClassification(t.UUTClassID) != null).ToList();
            this.CalibrationTypes = this.GenerateTemplateTypeItems(calibrationTags, t => t.NameString, t =>
            {
                var templateTagManager = TemplateTagManager.FitTagForDBFields<TemplateTagCalibration>(t.UUTClassID);
                // A class ID with no matching tag manager still gets an item, with "UNKNOWN" as
                // that value.
                return templateTagManager != null ? templateTagManager.Tag3 : "UNKNOWN";
            }, t => t.UUTClassID.ToString(), false, false);
            // Selecting the first item starts the whole cascade. An empty list yields null, which
            // clears the DUT, norm and business lists.
            this.SelectedCalibrationType = this.CalibrationTypes.FirstOrDefault();
        }

        public string BusinessTypeErrorMessage
        {
            get
            {
                return this._BusinessTypeErrorMessage;
            }

            set
            {
                this.SetPropertyValue(ref this._BusinessTypeErrorMessage, value, () => this.BusinessTypeErrorMessage);
            }
        }

        public override bool EnableOK
        {
            get
            {
                // This getter also sets BusinessTypeErrorMessage as a side effect, so every time
                // the binding reads EnableOK the error text is refreshed. When no standard has
                // been selected, BusinessTypes is null and counts as having nothing ticked.
                if (this.BusinessTypes != null && this.BusinessTypes.Any(t => t.IsCheckedItem))
                {
                    this.BusinessTypeErrorMessage = string.Empty;
                }
                else
                {
                    this.BusinessTypeErrorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_IMPORTUSERTEMPLATE_PLEASESELECTATLEASTONEBUSINESSTYPE");
                }

                return string.IsNullOrEmpty(this.UserTemplateFileErrorMessage) && string.IsNullOrEmpty(BusinessTypeErrorMessage);
            }
        }

        public ObservableCollection<TemplateTypeListItem> CalibrationTypes
        {
            get
            {
                return this._CalibrationTypes;
            }

            set
            {
                this.SetPropertyValue(ref this._CalibrationTypes, value, () => this.CalibrationTypes);
            }
        }

        public TemplateTypeListItem SelectedCalibrationType
        {
            get
            {
                return this._SelectedCalibrationType;
            }

            set
            {
                // The cascade below runs only when SetPropertyValue returns true, so assigning the
                // current item again does not rebuild the lower lists.
                if (this.SetPropertyValue(ref this._SelectedCalibrationType, value, () => this.SelectedCalibrationType))
                {
                    // Setting SelectedDUTType to Empty goes through its own setter, which in turn
                    // clears the norms and the business types.
                    if (this.SelectedCalibrationType == null || this.SelectedCalibrationType == TemplateTypeListItem.Empty || this.SelectedCalibrationType == TemplateTypeListItem.All)
                    {
                        this.DUTTypes = null;
                        this.SelectedDUTType = TemplateTypeListItem.Empty;
                    }
                    else
                    {
                        // Only user-enabled configurations of the chosen class are kept, ordered
                        // by UUTTypeID so the dedup below keeps the lowest type ID for each name.
                        var uutConfigurations = UUTProfileDAO.UUTConfigurationsCache.Where(u => u.UUTClassID.ToString() == this.SelectedCalibrationType.TypeRelationValue && u.IsUserEnable).OrderBy(u => u.UUTTypeID).ToList();
                        // An entry is kept only if it is the first one whose CurrentUUTType has
                        // the same name. With names A, B, A at indices 0, 1, 2, index 2 finds
                        // index 0 and is dropped. An entry with a null CurrentUUTType never
                        // matches, so FindIndex returns -1 and it is dropped too. This protects
                        // the name selector on the next line. The search is quadratic in the list
                        // size.
                        uutConfigurations = uutConfigurations.Where((u, i) => uutConfigurations.FindIndex(f => f.CurrentUUTType != null && u.CurrentUUTType != null ? f.CurrentUUTType.Name == u.CurrentUUTType.Name : false) == i).ToList();
                        this.DUTTypes = this.GenerateTemplateTypeItems(uutConfigurations, u => u.CurrentUUTType.Name, u => u.UUTTypeID.ToString(), u => u.UUTTypeID.ToString(), false, false);
                        this.SelectedDUTType = this.DUTTypes.FirstOrDefault();
                    }
                }
            }
        }

        public bool ShowDUTType
        {
            get
            {
                return this.DUTTypes != null;
            }
        }

        public ObservableCollection<TemplateTypeListItem> DUTTypes
        {
            get
            {
                return this._DUTTypes;
            }

            set
            {
                if (this.SetPropertyValue(ref this._DUTTypes, value, () => this.DUTTypes))
                {
                    // ShowDUTType is computed from DUTTypes, so its change must be raised by hand.
                    this.RaisePropertyChanged(() => this.ShowDUTType);
                }
            }
        }

        public TemplateTypeListItem SelectedDUTType
        {
            get
            {
                return this._SelectedDUTType;
            }

            set
            {
                if (this.SetPropertyValue(ref this._SelectedDUTType, value, () => this.SelectedDUTType))
                {
                    if (this.SelectedDUTType == null || this.SelectedDUTType == TemplateTypeListItem.Empty || this.SelectedDUTType == TemplateTypeListItem.All)
                    {
                        this.NormTypes = null;
                        this.SelectedNormType = TemplateTypeListItem.Empty;
                    }
                    else
                    {
                        // Entries are grouped by TypeID. Within a group, ordering is descending on
                        // the first industry norm's release date, and an entry without norms
                        // contributes a null key.
                        var uutConfigurations = UUTProfileDAO.UUTConfigurationsCache.Where(u => u.UUTTypeID.ToString() == this.SelectedDUTType.TypeRelationValue && u.IsUserEnable).OrderBy(u => u.TypeID).ThenByDescending((UUTConfiguration c) =>
                        {
                            return c.IndustryNorms.FirstOrDefault()?.ReleaseDate;
                        }).ToList();
                        // This overload also takes XlsTemplateFileName. The norm setter later
                        // copies the item's ValidTemplateFileName into the base view model.
                        this.NormTypes = this.GenerateTemplateTypeItems(uutConfigurations, u => u.Name, u => u.ID, u => u.ID, u => u.XlsTemplateFileName, false, false);
                        // Selecting the first norm is what makes the business-type checklist
                        // appear.
                        this.SelectedNormType = this.NormTypes.FirstOrDefault();
                    }
                }
            }
        }

        public bool ShowNormType
        {
            get
            {
                return this.NormTypes != null;
            }
        }

        public ObservableCollection<TemplateTypeListItem> NormTypes
        {
            get
            {
                return this._NormTypes;
            }

            set
            {
                if (this.SetPropertyValue(ref this._NormTypes, value, () => this.NormTypes))
                {
                    this.RaisePropertyChanged(() => this.ShowNormType);
                }
            }
        }

        public TemplateTypeListItem SelectedNormType
        {
            get
            {
                return this._SelectedNormType;
            }

            set
            {
                if (this.SetPropertyValue(ref this._SelectedNormType, value, () => this.SelectedNormType))
                {
                    if (this.SelectedNormType == null || this.SelectedNormType == TemplateTypeListItem.Empty || this.SelectedNormType == TemplateTypeListItem.All)
                    {
                        // With BusinessTypes null, EnableOK shows the select-a-business-type error
                        // and returns false.
                        this.BusinessTypes = null;
                    }
                    else
                    {
                        this.ValidTemplateFileName = this.SelectedNormType.ValidTemplateFileName;
                        // Ticks set earlier are kept, because the backup collection is the same
                        // instance each time.
                        this.BusinessTypes = this._BusinessTypesBackup;
                    }
                }
            }
        }

        public bool ShowBusinessType
        {
            get
            {
                return this.BusinessTypes != null;
            }
        }

        public ObservableCollection<TemplateTypeListItem> BusinessTypes
        {
            get
            {
                return this._BusinessTypes;
            }

            set
            {
                if (this.SetPropertyValue(ref this._BusinessTypes, value, () => this.BusinessTypes))
                {
                    this.RaisePropertyChanged(() => this.ShowBusinessType);
                }
            }
        }

        /// <summary>
        /// Holds the full business-type list built once in Initialize. BusinessTypes points at it
        /// only while a real norm is selected.
        /// </summary>
        private ObservableCollection<TemplateTypeListItem> _BusinessTypesBackup { get; set; }

        public bool IsTelveria
        {
            get
            {
                // Compares the product's configured company with one CompanyName value.
                return ACalProductInfo.Company == CompanyName.Telveria;
            }
        }

        protected override void OpenFolder()
        {
            // Uses the Windows Forms dialog. If the user cancels, UserTemplateFilePath is left
            // unchanged.
            var ofd = new OpenFileDialog();
            ofd.Filter = "Certificate Body Template(" + _SupportedCertificateFormatesFilter + ")|" + _SupportedCertificateFormatesFilter;
            ofd.DefaultExt = "*.xls";
            ofd.CheckFileExists = true;
            ofd.CheckPathExists = true;
            ofd.Multiselect = false;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                this.UserTemplateFilePath = ofd.FileName;
            }
        }

        protected override void OK()
        {
            try
            {
                // The checklist runs against the single chosen file.
                CertificateTemplateChecklistViewModel vm = new CertificateTemplateChecklistViewModel();
                vm.TemplateFilePaths = new List<string>() { this.UserTemplateFilePath };
                vm.CheckAll();
                // When any check fails, the checklist window is shown as a dialog. A false result
                // aborts the import, and accepting it lets the import go on despite the failures.
                if (!vm.IsAllPassed())
                {
                    CertificateTemplateChecklistView certificateTemplateChecklistView = new CertificateTemplateChecklistView();
                    certificateTemplateChecklistView.DataContext = vm;
                    vm.MyViewWindow = certificateTemplateChecklistView;
                    if (!certificateTemplateChecklistView.ShowDialog().Value)
                        return;
                }
                // base.OK runs only after the checklist step has passed or been accepted.
                base.OK();
                List<ImportTemplateFileInfo> uploadTemplateFiles = new List<ImportTemplateFileInfo>();
                // File paths come from the checklist's examinations rather than directly from
                // UserTemplateFilePath. One examined file with two ticked business types yields
                // two import records.
                foreach (NpoiExamination npoiExamination in vm.NpoiExaminations)
                {
                    string fullFilePath = npoiExamination.NpoiExcel.WorkbookFilePath;
                    // EnableOK is false while BusinessTypes is null or has nothing ticked.
                    foreach (var businessType in this.BusinessTypes)
                    {
                        if (businessType.IsCheckedItem)
                        {
                            var dbFields = new DocumentDataView();
                            // Record fields: Tag is the current culture, Tag2 is the business
                            // type, Tag3 is the calibration type and Encoding carries the norm's
                            // DB value. OwnerID is looked up from the file type and the two tags.
                            dbFields.FileType = TemplateTagCertificateElement.Body.FileType;
                            dbFields.Tag = TemplateTagCulture.Current.Tag;
                            dbFields.Tag2 = businessType.DBValue;
                            dbFields.Tag3 = this.SelectedCalibrationType.DBValue;
                            dbFields.OwnerID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(dbFields.FileType, dbFields.Tag2, dbFields.Tag3);
                            dbFields.Encoding = SelectedNormType.DBValue;
                            uploadTemplateFiles.Add(new ImportTemplateFileInfo() { FullFilePath = fullFilePath, DBFields = dbFields, });
                        }
                    }
                }

                // The import result is kept on the view model before the dialog is asked to close
                // with a true result.
                this.ImportSuccessfulFiles = TemplateTypeHelper.ImportTemplateFiles(uploadTemplateFiles);
                this.RaiseCloseRequest(true);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                ACalMessageBox.ShowResxError("LANG_MODULE_USERTEMPLATECENTER_IMPORTUSERTEMPLATE_FAILURE");
            }
        }
    }
}
