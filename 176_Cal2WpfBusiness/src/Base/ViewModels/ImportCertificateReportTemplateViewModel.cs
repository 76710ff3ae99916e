/*
 * Drives the dialog that imports one Excel certificate report template. Initialize fills a
 * calibration type list and a report type list, and the user picks one of each plus an .xls file.
 * OK turns those choices into a single DocumentDataView record and hands it to
 * TemplateTypeHelper.ImportTemplateFiles. The full report list is kept in _ReportTypesBackup and
 * is shown or hidden through ReportTypes as the calibration selection changes. Selecting a report
 * type copies its valid template file name into the base class property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Forms;
using Cal2.Wpf.Business.Helper;
using Cal2.DataAccess.Config;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    public class ImportCertificateReportTemplateViewModel : ImportUserTemplateBaseViewModel
    {
        public override void Initialize(IEnumerable<TemplateTypeTreeviewNode> userTemplateTypeNodeList)
        {
            // calibration types
            List<TemplateTagCalibration> calibratingTypesDataContext = TemplateTagCalibration.Tags.ToList();
            // Common is removed first, then only tags whose UUTClassID resolves to a UUT
            // classification are kept, and DPCProcess is removed last; for example Common,
            // DPCProcess and A, where only DPCProcess and A resolve, end as just A.
            calibratingTypesDataContext.Remove(TemplateTagCalibration.Common);

            // 获取所有声明了UUTTypes的UUTClassID
            calibratingTypesDataContext = calibratingTypesDataContext.Where(t => UUTTypeHelper.GetUUTClassification(t.UUTClassID) != null).ToList();

            calibratingTypesDataContext.Remove(TemplateTagCalibration.DPCProcess);

            // The display text is NameString and the selection key (saved as the document's Tag3)
            // is the tag's Tag3. TypeRelationValue is
            // Tag3 of the matching database tag, or "UNKNOWN" when there is none. No Empty or All
            // entries are inserted.
            this.CalibrationTypes = GenerateTemplateTypeItems(calibratingTypesDataContext,
                 t => t.NameString,
                 t => t.Tag3,
                 t => { var temp = TemplateTagManager.FitTagForDBFields<TemplateTagCalibration>(new object[] { t.UUTClassID }); return temp != null ? temp.Tag3 : "UNKNOWN"; },
                 t => t.UUTClassID.ToString(),
                 false,
                 false);

            // The UUTClassID string passed above fills each calibration item's
            // ValidTemplateFileName. _ReportTypesBackup is still null at this point, so when the
            // first calibration item is a real entry its setter sets ReportTypes to null. It does
            // not read a first report item, because SelectedReportType is still null rather than
            // Empty. The report list is restored below.
            this.SelectedCalibrationType = this.CalibrationTypes.FirstOrDefault();
            

            // report types
            List<TemplateTagSubType> reportTypesDataContext = TemplateTagSubType.ReportTags.ToList();
            // Each report item uses the tag's Encoding as both its stored value and its relation
            // value, and carries the tag's ValidTemplateFileName.
            this._ReportTypesBackup = GenerateTemplateTypeItems(reportTypesDataContext,
                 t => t.NameString,
                 t => t.Encoding,
                 t => t.Encoding,
                 t => t.ValidTemplateFileName,
                 false,
                 false);

            // Assigning through ReportTypes rather than its field also raises ShowReportType, so
            // the report selector appears.
            this.ReportTypes = _ReportTypesBackup;
            this.SelectedReportType = this.ReportTypes.FirstOrDefault();
           
        }

        #region Calibration Type

        private ObservableCollection<TemplateTypeListItem> _CalibrationTypes; 
        public ObservableCollection<TemplateTypeListItem> CalibrationTypes
        {
            get { return _CalibrationTypes; }
            set
            {
                SetPropertyValue(ref _CalibrationTypes, value, () => CalibrationTypes);
            }
        }

        private TemplateTypeListItem _SelectedCalibrationType;
        public TemplateTypeListItem SelectedCalibrationType
        {
            get { return _SelectedCalibrationType; }
            set
            {
                // Reacts only to a real change. A null, Empty or All calibration hides the report
                // list and resets the report selection to Empty. A real calibration brings back
                // the full backup list and picks the first report only if the selection had been
                // reset to Empty, so an existing report choice is kept.
                if (SetPropertyValue(ref _SelectedCalibrationType, value, () => SelectedCalibrationType))
                {
                    //在 SelectedCalibrationType 发生改变以后， 重新设置ReportType
                    if (SelectedCalibrationType == null || SelectedCalibrationType == TemplateTypeListItem.Empty || SelectedCalibrationType == TemplateTypeListItem.All)
                    {
                        ReportTypes = null;
                        SelectedReportType = TemplateTypeListItem.Empty;
                    }
                    else
                    {
                        ReportTypes = _ReportTypesBackup;

                        if (SelectedReportType == TemplateTypeListItem.Empty)
                        {
                            SelectedReportType = ReportTypes.FirstOrDefault();
                        }
                    }
                }
            }
        }
        #endregion

        #region Report Type

        /// <summary>
        /// Derived from ReportTypes with no field of its own, so the ReportTypes setter has to
        /// raise its change.
        /// </summary>
        public bool ShowReportType
        {
            get { return ReportTypes != null; }
        }


        private ObservableCollection<TemplateTypeListItem> _ReportTypes;
        public ObservableCollection<TemplateTypeListItem> ReportTypes
        {
            get { return _ReportTypes; }
            set
            {
                if (SetPropertyValue(ref _ReportTypes, value, () => ReportTypes))
                {
                    RaisePropertyChanged(() => ShowReportType);
                }
            }
        }

        /// <summary>
        /// Full report list, built once in Initialize; ReportTypes points either to it or to null,
        /// so hiding the list never loses the items.
        /// </summary>
        private ObservableCollection<TemplateTypeListItem> _ReportTypesBackup { get; set; }


        private TemplateTypeListItem _SelectedReportType;
        public TemplateTypeListItem SelectedReportType
        {
            get { return _SelectedReportType; }
            set
            {
                // Null, Empty and All leave ValidTemplateFileName at its last value; only a real
                // report item overwrites it.
                if (SetPropertyValue(ref _SelectedReportType, value, () => SelectedReportType))
                {
                    if (SelectedReportType == null || SelectedReportType == TemplateTypeListItem.Empty || SelectedReportType == TemplateTypeListItem.All)
                    {
                        
                    }
                    else
                    {
                        ValidTemplateFileName = SelectedReportType.ValidTemplateFileName;
                    }
                }
            }
        }

        #endregion

        protected override void OpenFolder()
        {

            // Accepts a single .xls file that must exist. Cancelling leaves UserTemplateFilePath
            // as it was. Setting the path re-evaluates the error message that gates OK.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Certificate Report Template(*.xls)|*.xls";
            openFileDialog.DefaultExt = "*.xls";
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.Multiselect = false;


            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                UserTemplateFilePath = openFileDialog.FileName;
            }

        }

        protected override void OK()
        {
            var validItems = new List<ImportTemplateFileInfo>();

            // 合法性仅检查report类型，因为report类型是至强制性的
            if (this.SelectedReportType != null && this.SelectedReportType != TemplateTypeListItem.Empty)
            {
                // Tag2 is fixed to UNKNOWN. Tag3 is the chosen calibration's key, which is the
                // tag's Tag3 as built in Initialize.
                var dbFields = new DocumentDataView
                {
                    FileType = TemplateTagCertificateElement.Report.FileType,
                    Tag = TemplateTagCulture.Current.Tag, // 系统语言环境               
                    Tag2 = "UNKNOWN", 
                    Tag3 = SelectedCalibrationType.DBValue, // 根据校准项分类
                    
                };
                // The OwnerID lookup reads FileType, Tag2 and Tag3, so those must be set before
                // this call; Encoding is the chosen report's Encoding.
                dbFields.OwnerID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(dbFields.FileType, dbFields.Tag2, dbFields.Tag3);
                dbFields.Encoding = SelectedReportType.DBValue;
                validItems.Add(new ImportTemplateFileInfo { FullFilePath = UserTemplateFilePath, DBFields = dbFields });
            }

            // With no report selected the list is empty, but the import is still called and the
            // dialog still closes with true.
            ImportSuccessfulFiles = TemplateTypeHelper.ImportTemplateFiles(validItems);

            RaiseCloseRequest(true);
        }
    }
}
