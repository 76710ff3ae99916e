/*
 * Builds and edits digital multimeter calibration records that use JJF1587_2016 test data,
 * together with the UUT model, calibration info and reading images that belong to each record. A
 * new record goes through InitializeCalibrationRecord, which fills UUT and calibration info and
 * then picks a multimeter model. Picking a model runs SelectedModelChanged, which can load a
 * calibration profile and then rebuilds the as-found test data in InitTestData. An existing record
 * goes through CreateByCalibrationRecord instead, and IsNew is false there, so its test data is
 * never rebuilt. FormLoad then runs the calculation to decide whether editing is allowed and
 * downloads the reading images. The export methods write those images into folders per indicator
 * item and range.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DomainModel.Calibration.SetPointData.Electrical;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Electrical;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Electrical;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.ElectricalDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a new instance for every import, so each open record gets its own
    /// view model and its own isFirstInitTestData flag.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF1587_2016_DigitalMultimeterDataProgramViewModel")]
    public class JJF1587_2016_DigitalMultimeterDataProgramViewModel : ElectricalDataProgramViewModel {
        public override string View
        {
            get
            {
                return "Cal2UI_JJF1587_2016_DigitalMultimeterDataProgramView";
            }
        }

        /// <summary>
        /// Recomputed by SetIsShowEditCalibrationProfileButton after test data is built and after
        /// each successful save.
        /// </summary>
        private bool _IsShowEditCalibrationProfileButton;
        public bool IsShowEditCalibrationProfileButton
        {
            get { return _IsShowEditCalibrationProfileButton; }
            set { SetPropertyValue(ref _IsShowEditCalibrationProfileButton, value, () => this.IsShowEditCalibrationProfileButton); }
        }

        /// <summary>
        /// Set from the UUT type ID on both the new-record and the edit path, and used there to
        /// choose the window title.
        /// </summary>
        private bool _IsBenchtopMultimeter = false;
        public bool IsBenchtopMultimeter
        {
            get
            {
                return _IsBenchtopMultimeter;
            }
            set
            {
                SetPropertyValue(ref _IsBenchtopMultimeter, value, () => IsBenchtopMultimeter);
            }
        }

        /// <summary>
        /// The setter runs SelectedModelChanged only when SetPropertyValue returns true, so
        /// assigning the same model again does not reload the profile or the test data.
        /// </summary>
        private UUTView _SelectedMultimeterModel;
        public UUTView SelectedMultimeterModel
        {
            get
            {
                return _SelectedMultimeterModel;
            }
            set
            {
                if (SetPropertyValue(ref _SelectedMultimeterModel, value, () => SelectedMultimeterModel))
                {
                    SelectedModelChanged();
                }
            }
        }

        /// <summary>
        /// Filled once in the constructor; the record's service condition is replaced by the entry
        /// with the same ID so the selected value comes from this list.
        /// </summary>
        private ObservableCollection<ServiceConditionType> _ServiceConditionList;
        public ObservableCollection<ServiceConditionType> ServiceConditionList
        {
            get
            {
                return _ServiceConditionList;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<ServiceConditionType>>(ref this._ServiceConditionList, value, "ServiceConditionList");
            }
        }

        /// <summary>
        /// Lets the first real model selection keep a profile the record already carries; every
        /// later selection reloads the profile from the chosen model.
        /// </summary>
        private bool isFirstInitTestData = true;

        /// <summary>
        /// Null when there is no test configuration or the profile is not a
        /// DigitalMultimeterCalibrationProfile.
        /// </summary>
        public MultimeterModel MultimeterModel
        {
            get
            {
                return (base.CalRecord?.TestConfiguration?.Profile as DigitalMultimeterCalibrationProfile)?.Model;
            }
        }

        /// <summary>
        /// This getter and the four after it read the matching indicator item from
        /// CalRecord.TestData and give null unless it is JJF1587_2016TestData; InitTestData raises
        /// all property changes so the view reads them again after the data is replaced.
        /// </summary>
        public MultimeterIndicatorTestDataItem DCVoltIndicatorItem
        {
            get
            {
                return (base.CalRecord?.TestData as JJF1587_2016TestData)
                    ?.IndicatorItemOfDCVolt;
            }
        }

        public MultimeterIndicatorTestDataItem ACVoltIndicatorItem
        {
            get
            {
                return (base.CalRecord?.TestData as JJF1587_2016TestData)
                    ?.IndicatorItemOfACVolt;
            }
        }

        public MultimeterIndicatorTestDataItem DCAmpIndicatorItem
        {
            get
            {
                return (base.CalRecord?.TestData as JJF1587_2016TestData)
                      ?.IndicatorItemOfDCAmp;
            }
        }
        public MultimeterIndicatorTestDataItem ACAmpIndicatorItem
        {
            get
            {
                return (base.CalRecord?.TestData as JJF1587_2016TestData)
                      ?.IndicatorItemOfACAmp;
            }
        }

        public MultimeterIndicatorTestDataItem OhmIndicatorItem
        {
            get
            {
                return (base.CalRecord?.TestData as JJF1587_2016TestData)
                     ?.IndicatorItemOfOhm;
            }
        }

        /// <summary>
        /// Comes from the same JJF1587_2016TestData cast as the indicator items, so it is null for
        /// any other test data type.
        /// </summary>
        public TestResultItemWithBool AppearanceCheckItem
        {
            get
            {
                return (base.CalRecord?.TestData as JJF1587_2016TestData)
                    ?.TestItemOfAppearanceCheck;
            }
        }

        public JJF1587_2016_DigitalMultimeterDataProgramViewModel()
        {
            ServiceConditionList = new ObservableCollection<ServiceConditionType>(ServiceConditionType.GetServiceConditionType());
        }

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The following lines read CalRecord rather than the record argument, so they depend
            // on the state the base call leaves behind.
            base.InitializeCalibrationRecord(record);
            // Handheld and benchtop types each get their own UUT info class; any other type ID
            // keeps the UUTInfo it already has.
            if (CalRecord.UUTConfiguration.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD)
                CalRecord.UUTInfo = new DigitalMultimeterInfo();
            if (CalRecord.UUTConfiguration.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP)
                CalRecord.UUTInfo = new BenchtopDigitalMultimeterInfo();
            IsBenchtopMultimeter = CalRecord.UUTConfiguration.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP;

            // When no earlier calibration data is found, the device list, UUT info and measurement
            // standard list start empty; when data is found, these are left as the call set them.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<DomainModel.TestConfiguration.LabDevice>();
                if (CalRecord.UUTConfiguration.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD)
                    CalRecord.UUTInfo = new DigitalMultimeterInfo();
                if (CalRecord.UUTConfiguration.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP)
                    CalRecord.UUTInfo = new BenchtopDigitalMultimeterInfo();
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
                
            }
            // Matches by ID against ServiceConditionList; if no entry matches, FirstOrDefault
            // gives the default value and that replaces the stored condition.
            ServiceConditionType scType = CalRecord.UUTInfo.ServiceCondition;
            ServiceConditionType s = ServiceConditionList.Where(t => t.ID == scType.ID).FirstOrDefault();
            CalRecord.UUTInfo.ServiceCondition = s;
            // Rebuilt from the UUT configuration on every new record; the first norm supplies the
            // code and name, and with no norms both are left as they were.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                var industryNorm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
            }
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
            // The certificate number is cleared so a new record never inherits one.
            CalRecord.CalibrationInfo.CertificateNo = "";

            // Must run before DueDate is computed, because the due date is derived from the
            // interval value and interval type set here, added to the calibration date taken on
            // the next line.
            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            CalRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Verification, audit and upload fields are reset so the new record starts as not
            // verified, not audited and not uploaded.
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;

            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.DialPressureGauge.WordsOfCertificate;
            // The verifier is the logged-in user, and that user's ID also selects the default
            // laboratory a few lines below.
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            CalRecord.CalibrationInfo.LabInfo = DataAccess.DataClass.LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            CalRecord.CalibrationInfo.BusinessType = CalRecord.UUTConfiguration.BusinessType;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;



            // Chooses the model whose UUTID equals the profile's model ID, otherwise the first
            // model in the list; each assignment can start SelectedModelChanged.
            ObservableCollection<UUTView> multimeterModels = MultimeterModelHelper.GetMultimeterModels(CalRecord.UUTConfiguration.UUTTypeID, false);
            if (MultimeterModel != null)
                SelectedMultimeterModel = multimeterModels.Where(t => t.UUTID == MultimeterModel?.ID).FirstOrDefault();
            if (SelectedMultimeterModel == null)
                SelectedMultimeterModel = multimeterModels.FirstOrDefault();

            // Called directly as well, so the test data is built even when the setter did not
            // report a change, for example when the model list is empty and the selection stays
            // null.
            InitTestData();

            if (this.IsBenchtopMultimeter)
                this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_DIGITALMULTIMETER_RECORD_BENCHTOP");
            else
                this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_DIGITALMULTIMETER_RECORD");

        }

        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // With IsNew false, InitTestData returns at once, so an existing record's test data is
            // kept as loaded.
            IsNew = false;
            CalRecord = record;
            // Records without a test configuration get one built around themselves; the profile
            // comes from the test data, and a base profile is used when the test data has none.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                if (CalRecord?.TestData?.Profile != null)
                {
                    // The as-cast gives null when the stored profile is not a
                    // DigitalMultimeterCalibrationProfile, and MultimeterModel is then null.
                    CalRecord.TestConfiguration.Profile = CalRecord.TestData.Profile as DigitalMultimeterCalibrationProfile;
                }
                else
                {
                    CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
                }

                
               
            }

            IsBenchtopMultimeter = CalRecord.UUTConfiguration.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP;
            // Records stored with an Unknow business type are shown as Calibration.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
            {
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            }

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // The service condition is matched to a list entry only when the record has one.
            ServiceConditionType? scType = CalRecord.UUTInfo.ServiceCondition;
            if (scType != null)
            {
                ServiceConditionType s = ServiceConditionList.Where(t => t.ID == scType.Value.ID).FirstOrDefault();
                CalRecord.UUTInfo.ServiceCondition = s;
            }

            // Unlike the new-record path, this looks up the model list through CurrentUUTType.
            ObservableCollection<UUTView> multimeterModels = MultimeterModelHelper.GetMultimeterModels(CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, false);
            SelectedMultimeterModel = multimeterModels.Where(t => t.UUTID == MultimeterModel?.ID).FirstOrDefault();
            // With no matching model, a placeholder carrying only the model name is shown; its
            // UUTID is empty, so SelectedModelChanged ignores it.
            if (SelectedMultimeterModel == null)
            {
                SelectedMultimeterModel = new UUTView();
                SelectedMultimeterModel.Name = MultimeterModel?.Name;
            }

            // Decides whether the export-reading-image action is shown, based on the as-found data
            // only.
            IsShowAsFoundExportReadingImage = HasImage(CalRecord.AsFoundData);

            if (this.IsBenchtopMultimeter)
                this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_DIGITALMULTIMETER_RECORD_BENCHTOP");
            else
                this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_DIGITALMULTIMETER_RECORD");
        }

        public override void FormLoad()
        {
            base.FormLoad();
            InitOthersCommand();
            // Editing is enabled only when Calculate(false) returns false; a true result leaves
            // the form read-only.
            if (!Calculate(false))
            {
                IsEnableEdit = true;
            }
            else
            {
                IsEnableEdit = false;
            }
            LoadImages();
            // Set last, after the images are loaded.
            IsFormLoaded = true;
        }

        /// <summary>
        /// 根据型号表数据初始化测试数据
        /// 仅在新建记录时执行
        /// </summary>
        private void InitTestData()
        {
            // Only new records get generated test data, so edits, model changes and profile
            // changes never overwrite saved readings.
            if (CalRecord == null || !IsNew) return;

            // Fresh as-found data is built from the current UUT info and profile, then replaced by
            // whatever InitializeData returns.
            CalRecord.AsFoundData = new JJF1587_2016TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            this.SetIsShowEditCalibrationProfileButton();
            this.RaiseAllPropertiesChanged();
        }

        protected override bool Save(bool isShowMessage)
        {
            // The button state is refreshed only after a successful save, because saving can
            // change the calibration result and the calculation flag.
            bool result = base.Save(isShowMessage);

            if (result)
            {
                this.SetIsShowEditCalibrationProfileButton();
            }

            return result;
        }

        protected override void SetDefaultValue()
        {
            // Default values are applied only when the test data is JJF1587_2016TestData; any
            // other type is left unchanged.
            if (CalRecord != null && CalRecord.TestData != null)
            {
                JJF1587_2016TestData testData = CalRecord.TestData as JJF1587_2016TestData;
                if (testData != null)
                {
                    (CalRecord.TestData as JJF1587_2016TestData).SetDefaultValue();
                }

            }
        }

        public override void NewCalibrationProfile()
        {
            var profile = CalRecord?.TestConfiguration?.Profile as DigitalMultimeterCalibrationProfile;

            // The profile dialog opens only when the record already has a multimeter profile with
            // a model.
            if (profile != null && profile.Model != null)
            {
                OperatorMultimeterModelViewModel viewModel = new OperatorMultimeterModelViewModel(profile.Model, CalRecord.UUTInfo.UUTType.UUTTypeID);
                bool? isOk = _uiVisualizer.ShowDialog(viewModel.View, viewModel, this);
                if (isOk != null && isOk.Value)
                {
                    // The edited model's stored profile bytes are deserialized; a result that is
                    // not a DigitalMultimeterCalibrationProfile is ignored, and the record keeps
                    // its current profile.
                    var result = Util.SerializerFactory.BinaryDeserialize(viewModel.UUT.CalProfileData);
                    var digitalMultimeterCalibrationProfile = result as DigitalMultimeterCalibrationProfile;
                    if (digitalMultimeterCalibrationProfile != null)
                    {
                        CalRecord.TestConfiguration.Profile = digitalMultimeterCalibrationProfile;
                        CalRecord.UUTInfo.Manufacturer = digitalMultimeterCalibrationProfile.Model.Manufacturer;
                        CalRecord.UUTInfo.Model = digitalMultimeterCalibrationProfile.Model.DeviceModel;
                        // Rebuilds the test data for the new profile, but only for new records
                        // because of the guard in InitTestData.
                        InitTestData();
                    }
                }
            }
        }
        /// <summary>
        /// 是否显示编辑型号表的按钮
        /// </summary>
        private void SetIsShowEditCalibrationProfileButton()
        {
            // The button is hidden only when the result is Pass, UnPass or Completed and
            // IsCalculation is set; for example, a Pass result with IsCalculation false still
            // shows it, and a null CalibrationInfo shows it too.
            if (CalRecord.CalibrationInfo != null &&
              (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass ||
                CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Completed) &&
                CalRecord.CalibrationInfo.IsCalculation)
            {
                IsShowEditCalibrationProfileButton = false;
            }
            else
            {
                IsShowEditCalibrationProfileButton = true;
            }
        }

        /// <summary>
        /// 下载测试数据对应的读数识别图片
        /// </summary>
        private void LoadImages()
        {
            // Only records that already have a RecordID are downloaded; the as-found and as-left
            // images each go to a cache path keyed by their data ID.
            if (!string.IsNullOrEmpty(CalRecord?.RecordID))
            {
                if (!string.IsNullOrEmpty(CalRecord.AsFoundData?.ID))
                    ImageOfReading.DownLoadImages(CalRecord.SourceCalData, ImageOfReading.GetImageCachePath(CalRecord.AsFoundData.ID));
                if (!string.IsNullOrEmpty(CalRecord.AsLeftData?.ID))
                    ImageOfReading.DownLoadImages(CalRecord.SourceCalData, ImageOfReading.GetImageCachePath(CalRecord.AsLeftData.ID));
            }
        }

        /// <summary>
        /// 导出读数图片
        /// </summary>
        protected override bool DoExportReadingImage(string dataSaveFolder, TestDataBase testDataBase)
        {
            // The && chain runs in the order DC volt, DC amp, AC volt, AC amp, ohm and stops at
            // the first item that returns false; for test data of any other type the method
            // returns false.
            JJF1587_2016TestData jjf1587TestData = testDataBase as JJF1587_2016TestData;
            if (jjf1587TestData != null)
            {
                //要按照指示项的名字来创建目录
                return ExportIndicatorItemImage(jjf1587TestData.IndicatorItemOfDCVolt, dataSaveFolder)
                && ExportIndicatorItemImage(jjf1587TestData.IndicatorItemOfDCAmp, dataSaveFolder)
                && ExportIndicatorItemImage(jjf1587TestData.IndicatorItemOfACVolt, dataSaveFolder)
                && ExportIndicatorItemImage(jjf1587TestData.IndicatorItemOfACAmp, dataSaveFolder)
                && ExportIndicatorItemImage(jjf1587TestData.IndicatorItemOfOhm, dataSaveFolder);
            }
            return false;
        }

        /// <summary>
        /// 导出数显测试数据的读数图片
        /// </summary>
        private bool ExportIndicatorItemImage(MultimeterIndicatorTestDataItem indicatorTestDataItem, string dataSaveFolder)
        {
            // Returns false when the item or its range data is null, which also stops the items
            // after it in DoExportReadingImage's chain.
            bool result = false;
            if (indicatorTestDataItem != null && indicatorTestDataItem.RangeDatas != null)
            {
                //要按量程来放文件
                //要按测量点来放文件
                foreach (MultimeterRangeFinalResult multimeterRange in indicatorTestDataItem.RangeDatas)
                {
                    // Files are grouped as folder, then test item name, then range description;
                    // Directory.CreateDirectory also creates any missing parent folders.
                    string path = System.IO.Path.Combine(dataSaveFolder, indicatorTestDataItem.TestItem.Name, multimeterRange.Description);
                    if (!System.IO.Directory.Exists(path))
                    {
                        System.IO.Directory.CreateDirectory(path);
                    }

                    if (multimeterRange.SetPointDatas != null)
                    {
                        foreach (MultimeterSetPointData setpintData in multimeterRange.SetPointDatas)
                        {
                            // Each image is named with the set point and the UUT reading joined by
                            // an underscore, e.g. set point 10 and reading 10.002 give 10_10.002;
                            // the Export return value is not checked.
                            ImageOfReading.Export(CalRecord, setpintData.UUTValueImageID, path, setpintData.CalibrationPoint.BindingSetPoint + "_" + setpintData.UUTValueString);
                        }
                    }
                }
                // True once every range has been visited, whatever happened to the individual
                // exports.
                result = true;
            }

            return result;
        }


        private bool HasImage(TestDataBase testData)
        {
            // Always false when the global IsShowRecognizeImage setting is off; otherwise true if
            // any range of any of the five indicator items has a set point with an image ID.
            if (GlobalParam.Instance.IsShowRecognizeImage && testData is JJF1587_2016TestData data)
            {
                // Comparing with true turns a null from any ?. step into false, so a missing item
                // or range list counts as having no image.
                bool hasImage = data.IndicatorItemOfDCVolt?.RangeDatas?.Any(t => HasImage(t)) == true
                               || data.IndicatorItemOfDCAmp?.RangeDatas?.Any(t => HasImage(t)) == true
                               || data.IndicatorItemOfACVolt?.RangeDatas?.Any(t => HasImage(t)) == true
                               || data.IndicatorItemOfACAmp?.RangeDatas?.Any(t => HasImage(t)) == true
                               || data.IndicatorItemOfOhm?.RangeDatas?.Any(t => HasImage(t)) == true;
                return hasImage;
            }
            return false;
        }

        private bool HasImage(MultimeterRangeFinalResult multimeterRange)
        {
            // A null range or set point list counts as having no image.
            return multimeterRange?.SetPointDatas?.Any(t => !string.IsNullOrEmpty(t.UUTValueImageID)) == true;
        }

        #region private method

        /// <summary>
        /// 型号选择改变时
        /// </summary>
        private void SelectedModelChanged()
        {
            // Null selections and placeholders with no UUTID, such as the one made in
            // CreateByCalibrationRecord, are ignored.
            if (SelectedMultimeterModel == null || string.IsNullOrEmpty(SelectedMultimeterModel.UUTID))
                return;

            // On the first real selection, the profile is loaded only if the record has no model
            // yet, so a profile carried by the record survives; every later selection loads the
            // chosen model's profile.
            if (isFirstInitTestData)
            {
                isFirstInitTestData = false;
                if (this.MultimeterModel == null)
                {
                    //当初始化时，如果没有型号表数据，那么就是第一次，需要初始化型号表，后续的按这里的执行做
                    SetRecordTestConfigurationProfile(SelectedMultimeterModel.UUTID);
                }

            }
            else
            {
                SetRecordTestConfigurationProfile(SelectedMultimeterModel.UUTID);
            }

            // Runs after the profile may have changed, so new records get test data built from the
            // selected model.
            InitTestData();
        }

        private void SetRecordTestConfigurationProfile(string uutid)
        {
            // The UUT is looked up first by the regular lookup and then by the system lookup when
            // the first finds nothing.
            DomainModel.UUT uutInfo = UUTDAO.GetDataByUUTID(uutid);
            if (uutInfo == null)
                uutInfo = UUTDAO.GetSysDataByUUTID(uutid);

            DigitalMultimeterCalibrationProfile profile = null;

            // Stored profile data that is not a multimeter profile gives null, and nothing is
            // assigned; a UUT with no profile data, or no UUT at all, gets an empty new profile.
            if (uutInfo?.CalProfileData != null)
                profile = CalibrationProfileBase.GetUUTCalibrationProfile(uutInfo.CalProfileData) as DigitalMultimeterCalibrationProfile;
            else
                profile = new DigitalMultimeterCalibrationProfile();

            // The profile, manufacturer and model are written only while the record has no
            // RecordID, so a saved record keeps its own profile.
            if (profile != null && string.IsNullOrEmpty(CalRecord?.RecordID))
            {
                CalRecord.TestConfiguration.Profile = profile;
                CalRecord.UUTInfo.Manufacturer = profile.Model?.Manufacturer;
                CalRecord.UUTInfo.Model = profile.Model?.DeviceModel;
            }
        }

        #endregion private method
    }
}
