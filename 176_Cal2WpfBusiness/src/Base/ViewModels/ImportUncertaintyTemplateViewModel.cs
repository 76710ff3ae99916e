/*
 * A view model for a dialog that imports one uncertainty template (.xls) and files it under a
 * calibration type, DUT type and norm type chosen from cascading lists. Initialize fills the
 * calibration types and selects the first. Each selection setter then rebuilds the next list and
 * selects its first entry, so one assignment runs down the whole chain: calibration type fills DUT
 * types, and DUT type fills norm types and uncertainty models. OK turns the chosen calibration and
 * norm types into a DocumentDataView record, imports the picked file with it, and asks the dialog
 * to close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;
using System.Windows.Forms;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.DataAccess.DataClass;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    public class ImportUncertaintyTemplateViewModel : ImportUserTemplateBaseViewModel
    {
        #region Property

        #region 校准类型

        private ObservableCollection<TemplateTypeListItem> _CalibrationTypes;

        private TemplateTypeListItem _SelectedCalibrationType;

        private ObservableCollection<TemplateTypeListItem> _DUTTypes;

        private TemplateTypeListItem _SelectedDUTType;

        private ObservableCollection<TemplateTypeListItem> _NormTypes;

        private ObservableCollection<UncertaintyModel> _Models;

        private TemplateTypeListItem _SelectedNormType;

        private UncertaintyModel _SelectedModel;

        #endregion 校准类型

        #endregion Property

        #region Template types

        public override void Initialize(IEnumerable<TemplateTypeTreeviewNode> userTemplateTypeNodeList)
        {
            // Only Pressure and Temperature are offered, and of those only the tags whose
            // UUTClassID has a classification from UUTTypeHelper are kept.
            var calibrationTags = new List<TemplateTagCalibration>()
                                      {TemplateTagCalibration.Pressure, TemplateTagCalibration.Temperature};

            calibrationTags =
                calibrationTags.Where(t => UUTTypeHelper.GetUUTClassification(t.UUTClassID) != null)
                               .ToList();

            // Each item is labelled with the tag's NameString. It carries the Tag3 of the tag
            // fitted to its class ID, or "UNKNOWN" when no tag fits, plus the class ID as a
            // string.
            this.CalibrationTypes = GenerateTemplateTypeItems(calibrationTags, t => t.NameString,
                                                              t =>
                                                              {
                                                                  var tag = TemplateTagManager.FitTagForDBFields<TemplateTagCalibration>(t.UUTClassID);
                                                                  return tag != null ? tag.Tag3 : "UNKNOWN";
                                                              },
                                                              t => t.UUTClassID.ToString(), false);

            // Assigning here runs the setter's cascade. If no tag survived the filter,
            // FirstOrDefault gives null, and the setter clears the DUT list.
            this.SelectedCalibrationType = CalibrationTypes.FirstOrDefault();

        }

        public ObservableCollection<TemplateTypeListItem> CalibrationTypes
        {
            get { return _CalibrationTypes; }
            set { SetPropertyValue(ref _CalibrationTypes, value, () => this.CalibrationTypes); }
        }

        public TemplateTypeListItem SelectedCalibrationType
        {
            get { return _SelectedCalibrationType; }
            set
            {
                if (SetPropertyValue(ref _SelectedCalibrationType, value, () => this.SelectedCalibrationType))
                {
                    // Null, Empty and All all count as no concrete choice. Resetting
                    // SelectedDUTType to Empty then clears the norm types and models through that
                    // property's own setter.
                    if (!(SelectedCalibrationType != null &&
                        SelectedCalibrationType != TemplateTypeListItem.Empty) ||
                        SelectedCalibrationType == TemplateTypeListItem.All)
                    {
                        DUTTypes = null;
                        SelectedDUTType = TemplateTypeListItem.Empty;
                    }

                    else
                    {
                        // Keeps enabled configurations of the chosen class whose UUT type is not a
                        // lab-device temperature type, ordered by UUTTypeID so the lowest ID comes
                        // first.
                        var uutConfigurations = DocumentDataViewDAO.UUTConfigurations
                                                                          .Where(
                                                                              u => u.UUTClassID.ToString() ==
                                                                                   SelectedCalibrationType.TypeRelationValue &&
                                                                                   u.IsUserEnable
                                                                                   && !u.CurrentUUTType.
                                                                                          IsLabDeviceTemperatureUUTType())
                                                                              .OrderBy(u => u.UUTTypeID)
                                                                              .ToList();

                        // Keeps the first configuration for each UUT type name: an item stays only
                        // if the first match for its name is at its own index. For example, names
                        // [A, B, A] at indexes 0, 1, 2 give a match at 0 for index 2, so the
                        // result is [A, B]. A configuration with a null CurrentUUTType matches
                        // nothing (-1) and is dropped.
                        uutConfigurations =
                            uutConfigurations.Where((u, i) => uutConfigurations.FindIndex(f => (f.CurrentUUTType == null || u.CurrentUUTType == null) ? false : f.CurrentUUTType.Name == u.CurrentUUTType.Name) == i).ToList();

                        DUTTypes =
                            GenerateTemplateTypeItems(uutConfigurations,
                                                      u =>
                                                      u.CurrentUUTType.Name,
                                                      u => u.UUTTypeID.ToString(), u => u.UUTTypeID.ToString(), false);

                        // Selecting the first DUT type fills the norm types and models through the
                        // SelectedDUTType setter.
                        SelectedDUTType = DUTTypes.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// The view binds visibility to this value. The DUTTypes setter raises its change, because
        /// it has no field of its own.
        /// </summary>
        public bool ShowDUTType
        {
            get { return DUTTypes != null; }
        }

        public ObservableCollection<TemplateTypeListItem> DUTTypes
        {
            get { return _DUTTypes; }
            set
            {
                if (SetPropertyValue(ref _DUTTypes, value, () => this.DUTTypes))
                {
                    RaisePropertyChanged(() => this.ShowDUTType);
                }
            }
        }

        public TemplateTypeListItem SelectedDUTType
        {
            get { return _SelectedDUTType; }
            set
            {
                if (SetPropertyValue(ref _SelectedDUTType, value, () => this.SelectedDUTType))
                {
                    if (!(SelectedDUTType != null && SelectedDUTType != TemplateTypeListItem.Empty) ||
                        SelectedDUTType == TemplateTypeListItem.All)
                    {
                        NormTypes = null;
                        Models = null;
                        SelectedNormType = TemplateTypeListItem.Empty;
                    }
                    else
                    {
                        // Takes enabled configurations of the chosen UUT type, ordered by TypeID.
                        // Each becomes one norm type entry.
                        var uutConfigurations = DocumentDataViewDAO.UUTConfigurations
                                                                          .Where(
                                                                              u => u.UUTTypeID.ToString() ==
                                                                                   SelectedDUTType.TypeRelationValue &&
                                                                                   u.IsUserEnable)
                                                                              .OrderBy(u => u.TypeID)
                                                                              .ToList();
                        // Uncertainty models are looked up by the numeric UUT type ID parsed from
                        // the selected item's relation value.
                        Models = UncertaintyModelDAO.GetDataByUUTTypeID(Convert.ToInt32(SelectedDUTType.TypeRelationValue), false);
                        // Unlike the other lists, each norm item also carries the configuration's
                        // XlsTemplateFileName. Its ID is what OK later writes into the record's
                        // Encoding field.
                        NormTypes =
                            GenerateTemplateTypeItems(uutConfigurations,
                                                      u => u.Name,
                                                      u => u.ID, u => u.ID, u => u.XlsTemplateFileName, false);

                        SelectedNormType = NormTypes.FirstOrDefault();
                        SelectedModel = Models.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors ShowDUTType. The NormTypes setter raises its change.
        /// </summary>
        public bool ShowNormType
        {
            get { return NormTypes != null; }
        }

        public ObservableCollection<TemplateTypeListItem> NormTypes
        {
            get { return _NormTypes; }
            set
            {
                if (SetPropertyValue(ref _NormTypes, value, () => this.NormTypes))
                {
                    RaisePropertyChanged(() => this.ShowNormType);
                }
            }
        }

        public ObservableCollection<UncertaintyModel> Models
        {
            get { return _Models; }
            set { SetPropertyValue(ref _Models, value, () => this.Models); }
        }

        public TemplateTypeListItem SelectedNormType
        {
            get { return _SelectedNormType; }
            set { SetPropertyValue(ref _SelectedNormType, value, () => this.SelectedNormType); }
        }
        public UncertaintyModel SelectedModel
        {
            get { return _SelectedModel; }
            set { SetPropertyValue(ref _SelectedModel, value, () => this.SelectedModel); }
        }
        #endregion

        /// <summary>
        /// Lets the user pick one existing .xls file. If the dialog is cancelled,
        /// UserTemplateFilePath keeps its previous value.
        /// </summary>
        protected override void OpenFolder()
        {
            OpenFileDialog folderBrowserDialog = new OpenFileDialog();

            folderBrowserDialog.Filter = "Uncertainty Template(*.xls)|*.xls";
            folderBrowserDialog.DefaultExt = "*.xls";
            folderBrowserDialog.CheckFileExists = true;
            folderBrowserDialog.CheckPathExists = true;
            folderBrowserDialog.Multiselect = false;

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                UserTemplateFilePath = folderBrowserDialog.FileName;
            }
        }

        /// <summary>
        /// Both SelectedCalibrationType and SelectedNormType are dereferenced here, so a
        /// calibration type and a norm type must be chosen before OK runs.
        /// </summary>
        protected override void OK()
        {
            var fileNameList = new List<ImportTemplateFileInfo>();

            var dBFields = new DomainModel.TestConfiguration.DocumentDataView();

            // FileType comes from the Uncertainty certificate element, and Tag follows the current
            // culture tag.
            dBFields.FileType = TemplateTagCertificateElement.Uncertainty.FileType;
            dBFields.Tag = TemplateTagCulture.Current.Tag;
            dBFields.Tag2 =  "Uncertainty";
            // Tag3 is the calibration tag's Tag3 built in Initialize, or "UNKNOWN" if none fitted.
            dBFields.Tag3 = SelectedCalibrationType.DBValue;
            // OwnerID is resolved from file type, Tag2 and Tag3, so those three must be set before
            // this call.
            dBFields.OwnerID = DocumentDataViewDAO.MatchTreeNodeIDWithDocumentDataView(dBFields.FileType, dBFields.Tag2, dBFields.Tag3);
            dBFields.Encoding = SelectedNormType.DBValue;

            var fileNameInfo = new ImportTemplateFileInfo();

            fileNameInfo.FullFilePath = UserTemplateFilePath;

            fileNameInfo.DBFields = dBFields;

            fileNameList.Add(fileNameInfo);

            // Only one file is imported. The returned value is stored before the dialog is closed
            // with a true result.
            ImportSuccessfulFiles = TemplateTypeHelper.ImportTemplateFiles(fileNameList);

            RaiseCloseRequest(true);
        }
    }
}
