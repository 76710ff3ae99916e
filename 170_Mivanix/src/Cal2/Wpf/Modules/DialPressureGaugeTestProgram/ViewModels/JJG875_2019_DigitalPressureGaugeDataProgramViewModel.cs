/*
 * Builds, reloads, recalculates and saves digital pressure gauge calibration records, each with
 * optional as-found and as-left test data of type JJG875_2019_TestData. A new record goes through
 * InitializeCalibrationRecord and an existing one through CreateByCalibrationRecord; FormLoad then
 * matches the UUT's service condition, accuracy and sensor type to instances in the lookup lists
 * and copies stored zero readings into editable text holders. Range, resolution, accuracy and
 * service-condition commands rebuild the profile, test data or test items through InitializeData,
 * InitializeProfile and InitialTestItem. Calculate(bool) first parses the text zero readings back
 * into the test data, and Degrade steps down the accuracy list, recalculating until a grade
 * passes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Selbera.Domain;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.Controls;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.PressureDataProgram.DataStruct;
using Cal2.Wpf.Modules.PressureDataProgram.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Unit = Cal2.MetrologyBase.Unit;



namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// JJG875-2019-数字压力计
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Pressure_JJG875_2019_DigitalPressureGaugeDataProgram")]
    public class JJG875_2019_DigitalPressureGaugeDataProgramViewModel : PressureDataProgramViewModel
    {
        #region 属性

        /// <summary>
        /// Unit names offered for the measuring range; filled once in the constructor and not
        /// changed afterwards.
        /// </summary>
        private string[] _UUTRangeUnit;
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, () => UUTRangeUnit); }
        }

        /// <summary>
        /// Service condition choices. CreateByCalibrationRecord and FormLoad replace the UUT's
        /// service condition with the entry here that has the same ID, so the selected value is one
        /// of these instances.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, () => ServiceConditionList); }
        }

        /// <summary>
        /// Accuracy grades rebuilt by InitializeAccuracyList from the global digital gauge
        /// settings. Order matters: new records default to the first entry, and Degrade moves to
        /// the entry after the current one.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, () => AccuracyList); }
        }
        /// <summary>
        /// Work medium names; the first entry is used whenever the UUT's WorkMeidum is empty, both
        /// for new and for loaded records.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, () => WorkMediumList); }
        }
        /// <summary>
        /// Sensor type choices; new records take the first entry and loaded records are matched to
        /// an entry by TypeID.
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, () => PressureSensorTypeList); }
        }
        /// <summary>
        /// Fixed resolution choices from 1 down to 0.00001, one decade apart.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, () => ResolutionList); }
        }

        /// <summary>
        /// Calibration items of the current service condition, rebuilt by InitialTestItem from
        /// either the record's saved item configuration or the UUT configuration, and handed to the
        /// item editor dialog.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value, () => CalibrationItemList); }
        }

        /// <summary>
        /// Shows the no-pass text; set when a loaded record has no-pass content and after each
        /// successful calculation.
        /// </summary>
        private bool _IsShowNoPassContent;
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, () => IsShowNoPassContent); }
        }

        /// <summary>
        /// Shows the no-pass expander; Calculate sets it from the no-pass text or the user-edit
        /// flag, while InitilizeProfile and NewCalibration hide it again.
        /// </summary>
        private bool _IsShowNoPassExpander;
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, () => IsShowNoPassExpander); }
        }

        /// <summary>
        /// Text of the three as-found static pressure zero readings. InitialZeroData fills it from
        /// the test data, and SetDataToStaticPressureZeroValue parses it back before each
        /// calculation.
        /// </summary>
        private JJG875_2005StaticPressureZeroItemData _AsFoundStaticPressureZeroValues = new JJG875_2005StaticPressureZeroItemData();
        public Cal2.Wpf.Modules.PressureDataProgram.DataStruct.JJG875_2005StaticPressureZeroItemData AsFoundStaticPressureZeroValues
        {
            get { return _AsFoundStaticPressureZeroValues; }
            set { SetPropertyValue(ref _AsFoundStaticPressureZeroValues, value, () => AsFoundStaticPressureZeroValues); }
        }

        /// <summary>
        /// As-left counterpart of the static pressure zero text, filled and parsed by the same
        /// methods.
        /// </summary>
        private JJG875_2005StaticPressureZeroItemData _AsLeftStaticPressureZeroValues = new JJG875_2005StaticPressureZeroItemData();
        public Cal2.Wpf.Modules.PressureDataProgram.DataStruct.JJG875_2005StaticPressureZeroItemData AsLeftStaticPressureZeroValues
        {
            get { return _AsLeftStaticPressureZeroValues; }
            set { SetPropertyValue(ref _AsLeftStaticPressureZeroValues, value, () => AsLeftStaticPressureZeroValues); }
        }

        /// <summary>
        /// Text of the five as-found zero shift readings, filled by InitialZeroData and parsed back
        /// by SetDataToZeroShiftValue.
        /// </summary>
        private JJG875_2005ZeroShiftItemData _AsFoundZeroShiftValues = new JJG875_2005ZeroShiftItemData();
        public Cal2.Wpf.Modules.PressureDataProgram.DataStruct.JJG875_2005ZeroShiftItemData AsFoundZeroShiftValues
        {
            get { return _AsFoundZeroShiftValues; }
            set { SetPropertyValue(ref _AsFoundZeroShiftValues, value, () => AsFoundZeroShiftValues); }
        }

        /// <summary>
        /// As-left counterpart of the zero shift text.
        /// </summary>
        private JJG875_2005ZeroShiftItemData _AsLeftZeroShiftValues = new JJG875_2005ZeroShiftItemData();
        public Cal2.Wpf.Modules.PressureDataProgram.DataStruct.JJG875_2005ZeroShiftItemData AsLeftZeroShiftValues
        {
            get { return _AsLeftZeroShiftValues; }
            set { SetPropertyValue(ref _AsLeftZeroShiftValues, value, () => AsLeftZeroShiftValues); }
        }

        /// <summary>
        /// Set true only around the ServiceConditionSelectionChanged call in
        /// EditCalibrationItemsProfile, so that InitialTestItem reapplies items even to test data
        /// that already has an ID.
        /// </summary>
        private bool IsManualInitialTestItem;
        /// <summary>
        /// Row last selected in the as-found grid; PrepareAsFoundShowReadingImage reads its image
        /// IDs, and it stays null until a row is selected.
        /// </summary>
        private RoundTripDigitalPressureGaugeSetPointData selectedAsFoundSpData;
        /// <summary>
        /// Row last selected in the as-left grid, used the same way by
        /// PrepareAsLeftShowReadingImage.
        /// </summary>
        private RoundTripDigitalPressureGaugeSetPointData selectedAsLeftSpData;
        #endregion

        #region 命令

        /// <summary>
        /// Bound to the view's activation and runs FormLoad.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        public IDelegateCommand StaticPressureUnitChangedCommand { get; private set; }

        /// <summary>
        /// Opens a dialog to pick an earlier record whose data seeds the current test data.
        /// </summary>
        public IDelegateCommand GetCalibrationDataLastTimeCommand { get; private set; }
        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }

        public IDelegateCommand OnAsFoundDataGridSelectionChangedCommand { get; set; }
        public IDelegateCommand OnAsLeftDataGridSelectionChangedCommand { get; set; }

        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }

        #endregion

        #region 构造函数

        public JJG875_2019_DigitalPressureGaugeDataProgramViewModel()
        {
            IsManualInitialTestItem = false;
            selectedAsFoundSpData = null;
            selectedAsLeftSpData = null;

            //view
            _View = "Cal2UI_PressureDataProgram_JJG875_2019_DigitalPressureGauge";

            //初始化命令
            ActivateCommand = new DelegateCommand(FormLoad);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(AccuracySelectionChanged);
            StaticPressureUnitChangedCommand = new DelegateCommand(StaticPressureUnitChanged);
            GetCalibrationDataLastTimeCommand = new DelegateCommand(GetCalibrationDataLastTime);
            // NewAltitudeDifferenceCorrection takes the command parameter, so it is wrapped as an
            // Action<object>.
            AltitudeDifferenceCorrectionCommand = new DelegateCommand(new Action<object>(NewAltitudeDifferenceCorrection));
            OnAsFoundDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsFoundDataGridSelectionChanged);
            OnAsLeftDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsLeftDataGridSelectionChanged);
            // The second delegate is the can-execute check, so item editing is available only
            // while IsEnableEdit is true.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);

            // The lookup lists are filled here, before any record is loaded, because the
            // initialization methods pick defaults and match UUT values against them.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Resolutions from 1 to 0.00001 in decade steps.
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // Builds a first accuracy list; InitializeCalibrationRecord rebuilds it again after
            // the record is set up.
            InitializeAccuracyList();
        }

        #endregion 构造函数

        #region 公有方法

        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base initialization runs before this method replaces the UUT info and profile
            // with digital gauge objects.
            base.InitializeCalibrationRecord(record);

            //检定记录
            CalRecord.UUTInfo = new DigitalPressureGaugeInfo();
            // When GetLastTimeCalibrationData returns false, the block below fills the fresh UUT
            // info with defaults; when it returns true, that block is skipped.
            CalRecord.TestConfiguration.Profile = new DigitalPressureGaugeCalibrationProfile();
            //如果不取上次时间检定数据，则使用默认数据
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                //检定设备列表
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

                //被检设备信息
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.UUTInfo.UUTName = string.Empty;
                CalRecord.UUTInfo.FactoryNo = string.Empty;
                var pti = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
                // Default service condition is the list entry whose ID equals the global default;
                // FirstOrDefault gives null when there is none.
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                // Accuracy, work medium and sensor type default to the first entry of each list,
                // and each is skipped when its list is null or empty.
                if (AccuracyList != null && AccuracyList.Count > 0)
                {
                    pti.Accuracy = AccuracyList[0];
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    pti.WorkMeidum = WorkMediumList[0];
                }
                if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
                {
                    pti.SensorType = PressureSensorTypeList[0];
                }
                // Default range is 0 to 100 kPa, and the range unit follows the lower bound's
                // unit.
                pti.Range.Down.P = 0;
                pti.Range.Down.Unit = PressureUnit.kPa;
                pti.Range.Up.P = 100;
                pti.Range.Up.Unit = PressureUnit.kPa;
                pti.Range.Unit = pti.Range.Down.Unit;

                //标准器列表
                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            }

            //准确度等级
            DigitalPressureGaugeInfo digital = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            // A new record starts with no saved pre-degrade accuracy; CreateByCalibrationRecord
            // shows the cancel-degrade button only when this is non-null.
            digital.OriginalAccuracy = null;

            //行业规范
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            // Each industry norm of the UUT configuration is wrapped in a serializable copy;
            // afterwards the first one gives the record its norm code and name.
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; ++i)
            {
                SerializableIndustryNorm norm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(norm);
            }
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            //根据不同的记录类型进行检定
            var pressureuut = CalRecord.UUTInfo as DigitalPressureGaugeInfo;

            //Ver1.5.24 //修改证书更新后压力计准确度等级为累计
            InitializeAccuracyList();

            // An empty work medium falls back to the first list entry; this also covers UUT info
            // taken from an earlier record.
            if (string.IsNullOrEmpty(pressureuut.WorkMeidum))
                pressureuut.WorkMeidum = WorkMediumList[0];
            // The UUT's accuracy is swapped for the list entry with the same FSPercent. Example:
            // stored 0.05 with list {0.02, 0.05, 0.1} gives the list's 0.05 object; stored 0.03
            // finds nothing, yields null, and the next block then picks 0.02.
            if (pressureuut.Accuracy != null)
            {
                //账面准确度等级
                pressureuut.Accuracy = (AccuracyList != null && AccuracyList.Count > 0) ? AccuracyList.Where(t => t.FSPercent == pressureuut.Accuracy.FSPercent).FirstOrDefault() : AccuracyList[0];
            }
            if (pressureuut.Accuracy == null)
            {
                // A missing accuracy becomes the first list entry; with an empty list it stays
                // null.
                pressureuut.Accuracy = (AccuracyList != null && AccuracyList.Count > 0) ? AccuracyList[0] : pressureuut.Accuracy;
            }
            // The resolution is worked out by the UUT info only after range and accuracy are
            // settled.
            pressureuut.GetResolution();
            //Ver1.5.64
            pressureuut.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            //记录号
            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
            //证书编号
            CalRecord.CalibrationInfo.CertificateNo = "";

            //校准信息
            InitializeCalibrationInterval();

            // The calibration date is now; the due date adds the interval value and interval type
            // to it. CalIntervalValue.Value is read directly, so InitializeCalibrationInterval
            // must leave it with a value.
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            CalRecord.CalibrationInfo.VerificationDate = null;
            // The received date is taken from the UUT info.
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;

            //环境信息
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            //证书校准使用语
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.DigitalPressureGauge.WordsOfCertificate;


            // The logged-in user becomes the verifier, and the audit and upload states are
            // cleared.
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;

            // The laboratory is the default one for the logged-in user.
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // The record gets its own copy of the item configuration; InitialTestItem later
            // filters it by service condition.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);

            //业务类型
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;

            //检定费用
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;
            //检定结果数据
            CalRecord.AsFoundData = new JJG875_2019_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            // The management commands capture CalRecord, so they are created here once the record
            // is in place.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

            // The title is the localized text for a new digital gauge record.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWDIGITALGAUGECALRECORD");
        }

        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // An existing record is edited, which makes IsNew false; RedoInitializeTestData and
            // InitialTestItem behave differently once this is set.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITDIGITALGAUGECALRECORD");
            CalRecord = record;
            // A record without test configuration gets one that lists this record, points to its
            // UUT configuration and type, and holds a base profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase() { };
            }

            // An unknown business type is treated as verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
            {
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            }

            // The norm code and name are taken from the first stored industry norm, if there is
            // one.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            //被检设备信息

            DigitalPressureGaugeInfo digital = CalRecord.UUTInfo as DigitalPressureGaugeInfo;

            // A stored accuracy not in the global grade list is appended as a verification-level
            // entry so it can still be selected. Example: stored 0.03 with {0.02, 0.05, 0.1}
            // appends 0.03 as the last entry, which leaves Degrade no next grade.
            if (!GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.Contains(digital.Accuracy.FSPercent))
            {
                PressureAccuracy temp = new PressureAccuracy();
                temp.FSPercent = digital.Accuracy.FSPercent;
                temp.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(temp);
            }

            // Unit objects are rebuilt from the stored unit strings (SUnit), and the range unit
            // follows the lower bound.
            digital.Range.Down.Unit = Unit.GetUnit(digital.Range.Down.SUnit);
            digital.Range.Up.Unit = Unit.GetUnit(digital.Range.Up.SUnit);
            digital.Range.Unit = digital.Range.Down.Unit;

            // The loaded accuracy object is replaced by the list entry with the same FSPercent;
            // when none matches, the loaded object stays.
            for (int i = 0; i < AccuracyList.Count; ++i)
            {
                if (digital.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    digital.Accuracy = AccuracyList[i];
                    break;
                }
            }

            // The same is done for the service condition, matched by ID.
            for (int i = 0; i < ServiceConditionList.Count; ++i)
            {
                if (digital.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    digital.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }

            // An Unknown service condition is replaced by the entry matching the global default
            // ID, which may be null.
            if (digital.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
            {
                digital.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            }

            if (string.IsNullOrEmpty(digital.WorkMeidum))
                digital.WorkMeidum = WorkMediumList[0];
            // A saved pre-degrade accuracy means the record was degraded, so the cancel-degrade
            // button is offered.
            if (digital.OriginalAccuracy != null)
            {
                //降级按钮 启用
                IsShowCancelDegrade = true;
            }

            // The sensor type is matched to a list entry by TypeID.
            for (int i = 0; i < PressureSensorTypeList.Count; ++i)
            {
                if (digital.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    digital.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }

            //检定结果数据
            String stringCheck = null;
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                // The provider transforms the stored as-found data; IsCalculation is then marked
                // true for the record.
                CalRecord.AsFoundData = TransformTestDataProvider.Instance.JJG875_2005_TransformTestData(CalRecord.AsFoundData, CalRecord.UUTConfiguration, out stringCheck);
                CalRecord.CalibrationInfo.IsCalculation = true;
                var jjg875testdata = CalRecord.AsFoundData as JJG875_2019_TestData;
                if (jjg875testdata.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.NotCalibration ||
                    jjg875testdata.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.Unknown)
                {
                    // Only when exactly three static zero values are present are they copied to
                    // the text holders, and NaN is shown as empty text. Example: [0.01, NaN,
                    // -0.02] gives "0.01", "" and "-0.02".
                    if (jjg875testdata.StaticPressureZeroValueList != null && jjg875testdata.StaticPressureZeroValueList.Count == 3)
                    {
                        if (double.IsNaN(jjg875testdata.StaticPressureZeroValueList[0]))
                            AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue = "";
                        else
                            AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue = jjg875testdata.StaticPressureZeroValueList[0].ToString();
                        if (double.IsNaN(jjg875testdata.StaticPressureZeroValueList[1]))
                            AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue = "";
                        else
                            AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue = jjg875testdata.StaticPressureZeroValueList[1].ToString();
                        if (double.IsNaN(jjg875testdata.StaticPressureZeroValueList[2]))
                            AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue = "";
                        else
                            AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue = jjg875testdata.StaticPressureZeroValueList[2].ToString();
                    }
                }
                if (jjg875testdata.TestItemOfZeroShift != CalibrationRecordTestItemStatus.NotCalibration ||
                    jjg875testdata.TestItemOfZeroShift != CalibrationRecordTestItemStatus.Unknown)
                {
                    // The five zero shift values are copied the same way, and only when the list
                    // has exactly five entries.
                    if (jjg875testdata.ZeroShiftValueList != null && jjg875testdata.ZeroShiftValueList.Count == 5)
                    {
                        if (double.IsNaN(jjg875testdata.ZeroShiftValueList[0]))
                            AsFoundZeroShiftValues.FirstZeroShiftValue = "";
                        else
                            AsFoundZeroShiftValues.FirstZeroShiftValue = jjg875testdata.ZeroShiftValueList[0].ToString();
                        if (double.IsNaN(jjg875testdata.ZeroShiftValueList[1]))
                            AsFoundZeroShiftValues.SecondZeroShiftValue = "";
                        else
                            AsFoundZeroShiftValues.SecondZeroShiftValue = jjg875testdata.ZeroShiftValueList[1].ToString();
                        if (double.IsNaN(jjg875testdata.ZeroShiftValueList[2]))
                            AsFoundZeroShiftValues.ThirdZeroShiftValue = "";
                        else
                            AsFoundZeroShiftValues.ThirdZeroShiftValue = jjg875testdata.ZeroShiftValueList[2].ToString();
                        if (double.IsNaN(jjg875testdata.ZeroShiftValueList[3]))
                            AsFoundZeroShiftValues.FourthZeroShiftValue = "";
                        else
                            AsFoundZeroShiftValues.FourthZeroShiftValue = jjg875testdata.ZeroShiftValueList[3].ToString();
                        if (double.IsNaN(jjg875testdata.ZeroShiftValueList[4]))
                            AsFoundZeroShiftValues.FifthZeroShiftValue = "";
                        else
                            AsFoundZeroShiftValues.FifthZeroShiftValue = jjg875testdata.ZeroShiftValueList[4].ToString();
                    }
                }
            }

            String asLeftStringCheck = null;
            // As-left data goes through the same transform and copy steps into the as-left
            // holders.
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.AsLeftData = TransformTestDataProvider.Instance.JJG875_2005_TransformTestData(CalRecord.AsLeftData, CalRecord.UUTConfiguration, out asLeftStringCheck);
                CalRecord.CalibrationInfo.IsCalculation = true;
                var jjg875testdata = CalRecord.AsLeftData as JJG875_2019_TestData;
                if (jjg875testdata.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.NotCalibration ||
                    jjg875testdata.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.Unknown)
                {
                    if (jjg875testdata.StaticPressureZeroValueList != null && jjg875testdata.StaticPressureZeroValueList.Count == 3)
                    {
                        if (double.IsNaN(jjg875testdata.StaticPressureZeroValueList[0]))
                            AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue = "";
                        else
                            AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue = jjg875testdata.StaticPressureZeroValueList[0].ToString();
                        if (double.IsNaN(jjg875testdata.StaticPressureZeroValueList[1]))
                            AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue = "";
                        else
                            AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue = jjg875testdata.StaticPressureZeroValueList[1].ToString();
                        if (double.IsNaN(jjg875testdata.StaticPressureZeroValueList[2]))
                            AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue = "";
                        else
                            AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue = jjg875testdata.StaticPressureZeroValueList[2].ToString();
                    }
                }
                if (jjg875testdata.TestItemOfZeroShift != CalibrationRecordTestItemStatus.NotCalibration ||
                    jjg875testdata.TestItemOfZeroShift != CalibrationRecordTestItemStatus.Unknown)
                {
                    if (jjg875testdata.ZeroShiftValueList != null && jjg875testdata.ZeroShiftValueList.Count == 5)
                    {
                        if (double.IsNaN(jjg875testdata.ZeroShiftValueList[0]))
                            AsLeftZeroShiftValues.FirstZeroShiftValue = "";
                        else
                            AsLeftZeroShiftValues.FirstZeroShiftValue = jjg875testdata.ZeroShiftValueList[0].ToString();
                        if (double.IsNaN(jjg875testdata.ZeroShiftValueList[1]))
                            AsLeftZeroShiftValues.SecondZeroShiftValue = "";
                        else
                            AsLeftZeroShiftValues.SecondZeroShiftValue = jjg875testdata.ZeroShiftValueList[1].ToString();
                        if (double.IsNaN(jjg875testdata.ZeroShiftValueList[2]))
                            AsLeftZeroShiftValues.ThirdZeroShiftValue = "";
                        else
                            AsLeftZeroShiftValues.ThirdZeroShiftValue = jjg875testdata.ZeroShiftValueList[2].ToString();
                        if (double.IsNaN(jjg875testdata.ZeroShiftValueList[3]))
                            AsLeftZeroShiftValues.FourthZeroShiftValue = "";
                        else
                            AsLeftZeroShiftValues.FourthZeroShiftValue = jjg875testdata.ZeroShiftValueList[3].ToString();
                        if (double.IsNaN(jjg875testdata.ZeroShiftValueList[4]))
                            AsLeftZeroShiftValues.FifthZeroShiftValue = "";
                        else
                            AsLeftZeroShiftValues.FifthZeroShiftValue = jjg875testdata.ZeroShiftValueList[4].ToString();
                    }
                }
            }

            // Saved no-pass text makes the no-pass content visible.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;

            // The commands are created again because they capture the record just assigned.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

                // Export-image flags are true when any pressure row of that data passes HasImage;
                // the feedback area is shown when either flag is set.
                var testData = CalRecord.AsFoundData as JJG875_2019_TestData;
                if(testData != null)
                    IsShowAsFoundExportReadingImage = testData == null ? false : testData.PressureData.Any(t => HasImage(t));

                var testData2 = CalRecord.AsLeftData as JJG875_2019_TestData;
                if (testData2 != null)
                    IsShowAsLeftExportReadingImage = testData2 == null ? false : testData2.PressureData.Any(t => HasImage(t));

            //是否展示导出照片
            IsShowRecordDataFeedback = IsShowAsFoundExportReadingImage || IsShowAsLeftExportReadingImage;
        }

        public override void FormLoad()
        {
            // The UUT info may not be a digital gauge; in that case the selection matching below
            // is skipped.
            var pti = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            // Each present data set gets the global accuracy grades again, and the has-value flags
            // follow whether each set exists.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.DigitalPressureGauge.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
            {
                IsAsFoundDataHasValue = false;
            }
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.DigitalPressureGauge.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
            {
                IsAsLeftDataHasValue = false;
            }
            if (pti != null)
            {
                // Selections are replaced by list instances with the same key; FirstOrDefault
                // leaves null when the list has no match.
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                pti.Accuracy = AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
            }
            (CalRecord.AsFoundData as JJG875_2019_TestData)?.SynchronizeStabilitySetPointData();
            (CalRecord.AsLeftData as JJG875_2019_TestData)?.SynchronizeStabilitySetPointData();
            base.FormLoad();
            // After the base load, test items and zero text holders are filled for both data sets.
            // InitialTestItem returns at once for null data, and InitialZeroData reads list
            // indexes 0–2 and 0–4, so those lists need at least three and five entries.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
            InitialZeroData(CalRecord.AsFoundData, AsFoundStaticPressureZeroValues, AsFoundZeroShiftValues);
            InitialZeroData(CalRecord.AsLeftData, AsLeftStaticPressureZeroValues, AsLeftZeroShiftValues);
        }

        protected override void Calculate()
        {
            // The global calculation method is copied into the test data before the base
            // calculation reads it.
            RefreshCalculationMethod();
            base.Calculate();
        }

        public override  bool Calculate(bool isShowMessage)
        {
            // The text zero readings are parsed into the test data before the base calculation;
            // the boolean results of these two calls are not used here.
            SetDataToStaticPressureZeroValue();
            SetDataToZeroShiftValue();

            var result = base.Calculate(isShowMessage);
            if (result)
            {
                // The expander shows when there is no-pass text or the user edited that text, and
                // the content visibility follows it.
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;

                //计算不合格判断是否是降级数据
                JJG875_2019_TestData testData;
                // The degrade decision uses the as-left data when present, otherwise as-found;
                // IsShowDegrade is true when that data's GetIsDataCalcPass reports false.
                if(CalRecord.AsLeftData != null)
                {
                    testData = CalRecord.AsLeftData as JJG875_2019_TestData;
                }
                else
                {
                    testData = CalRecord.AsFoundData as JJG875_2019_TestData;
                }
                IsShowDegrade = !testData.GetIsDataCalcPass();
            }
            return result;
        }

        protected override void OnSaving()
        {
            // After the base save steps, numerical symbol settings are applied to each present
            // data set.
            base.OnSaving();

            if (CalRecord.AsFoundData != null)
            {
                var asfounddata = CalRecord.AsFoundData as JJG875_2019_TestData;
                asfounddata.ApplyNumericalSymbolSettings();
            }
            if (CalRecord.AsLeftData != null)
            {
                var asleftdata = CalRecord.AsLeftData as JJG875_2019_TestData;
                asleftdata.ApplyNumericalSymbolSettings();
            }

            // The insulation resistance value saved with each data set is copied from the Value of
            // its coded test item.
            var asFoundData = CalRecord.AsFoundData as JJG875_2019_TestData;
            if(asFoundData != null)
            {
                asFoundData.InsulationResistanceValue = asFoundData.TestItemOfInsulationResistanceWithCode.Value;
            }
            var asLeftData = CalRecord.AsLeftData as JJG875_2019_TestData;
            if (asLeftData != null)
            {
                asLeftData.InsulationResistanceValue = asLeftData.TestItemOfInsulationResistanceWithCode.Value;
            }
        }

        private void RefreshCalculationMethod()
        {
            // Each present JJG875_2019 data set gets the calculation method from the global
            // digital gauge settings; data of other types is left as it is.
            if (CalRecord.AsLeftData != null)
            {
                var jjg875testdata = CalRecord.AsLeftData as JJG875_2019_TestData;
                if (jjg875testdata != null)
                    jjg875testdata.CalculationMethod = GlobalParam.Instance.DigitalPressureGauge.CalculationMethod;
            }
            if (CalRecord.AsFoundData != null)
            {
                var jjg875testdata = CalRecord.AsFoundData as JJG875_2019_TestData;
                if (jjg875testdata != null)
                    jjg875testdata.CalculationMethod = GlobalParam.Instance.DigitalPressureGauge.CalculationMethod;
            }
        }

        //降级
        public override void Degrade()
        {
            // The current grade is kept as OriginalAccuracy, then the loop walks the list, moving
            // to entry i+1 when the current grade is entry i (matched by reference) and
            // recalculating quietly each time. Example: {0.02, 0.05, 0.1} with 0.05: i=0
            // recalculates at 0.05, and i=1 moves to 0.1 and recalculates.
            DigitalPressureGaugeInfo digital = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            digital.OriginalAccuracy = digital.Accuracy;
            //开始降级
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                //找到账面准确度等级
                if (digital.Accuracy == AccuracyList[i])
                {
                    digital.Accuracy = AccuracyList[i + 1];
                }

                //重新计算
                Calculate(false);
                // The first passing result stops the loop: Yes keeps the new grade and hides the
                // degrade button; No restores the original grade and recalculates.
                if (!IsShowDegrade)  //计算合格
                {
                    IsShowCancelDegrade = true;
                    if (
                           ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), digital.Accuracy)) == MessageBoxResult.Yes
                        ) // Yes
                    {
                        IsShowDegrade = false;
                    }
                    else // No
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    return;
                }
            }
            // When no later grade passes, the user is told so and the original grade is restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        public override void CancelDegrade()
        {
            // The grade is restored and recalculated before the base cancel logic runs.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        private void CancelDegradeNotSave()
        {
            //取消降级
            DigitalPressureGaugeInfo digital = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            // The grade comes back from OriginalAccuracy, which Degrade sets; OriginalAccuracy is
            // then cleared, the cancel button hidden, and the record recalculated without
            // messages.
            digital.Accuracy = digital.OriginalAccuracy;
            digital.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            //重新计算
            Calculate(false);
        }

        public override void NewCalibration()
        {
            // After the base starts a new calibration, the no-pass expander is hidden and the
            // calibration mode comes from the global setting.
            base.NewCalibration();

            IsShowNoPassExpander = false;

            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        public override void NewCalibrationProfile()
        {
            // Nothing happens without test data or UUT info; the profile is edited as a clone, so
            // a cancelled dialog leaves the record's profile unchanged.
            if (CalRecord.TestData == null)
                return;
            var profile = CalRecord.TestData.Profile.Clone() as DigitalPressureGaugeCalibrationProfile;
            if (CalRecord.UUTInfo == null)
                return;
            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            //校准结果合格不合格，或者计算过中，只读，保证证书不改变
            bool isEnableEdit = true;
            // The editor opens read-only once the record is calculated with a Pass or UnPass
            // result.
            if (CalRecord.CalibrationInfo != null &&
                (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass) &&
                CalRecord.CalibrationInfo.IsCalculation)
                isEnableEdit = false;

            //外部弹窗编辑profile
            var handler = new Wpf.Business.Helper.UUTCalProfileHelper(uut, profile, true, isEnableEdit, MyViewWindow);
            // Only an OK from the dialog goes on to apply the edited profile.
            if (!handler.IsOK)
            {
                return;
            }
            // The edited profile marks the record as not calculated, and the same profile object
            // is given to both data sets, each then reinitialized and given its test items again.
            profile = handler.Profile as DigitalPressureGaugeCalibrationProfile;
            //重新计算
            CalRecord.CalibrationInfo.IsCalculation = false;
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = profile;
                InitilizeProfile(CalRecord.AsLeftData);
                InitialTestItem(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = profile;
                InitilizeProfile(CalRecord.AsFoundData);
                InitialTestItem(CalRecord.AsFoundData);
            }
        }

        //设置检定项目
        public void EditCalibrationItemsProfile()
        {
            // The dialog edits CalibrationItemList. On OK, the service-condition handler rebuilds
            // items from the record's item configuration, and the flag makes InitialTestItem apply
            // them even to saved data.
            EditCalibrationItemListViewModel viewModel = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", viewModel, MyViewWindow);
            if (result == true)
            {
                IsManualInitialTestItem = true;
                ServiceConditionSelectionChanged();
                IsManualInitialTestItem = false;
            }
        }

        public void GetCalibrationDataLastTime()
        {
            // The dialog is seeded with the UUT info and current profile; on OK the chosen earlier
            // record is loaded in full and its test data seeds each present data set.
            GetLastTimePressureDataViewModel expandSetPointViewModel = new GetLastTimePressureDataViewModel(CalRecord.UUTInfo, CalRecord.TestData.Profile);
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_GetLastTimePressureData", expandSetPointViewModel);
            if (dialogResult != null && dialogResult == true)
            {
                CalibrationRecord calRecord = CalibrationDataDAO.CreateCalibrationRecord(CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(expandSetPointViewModel.CalibrationDataView));
                if (CalRecord.AsFoundData != null)
                    (CalRecord.AsFoundData as JJG875_2019_TestData).InitialCalibrationDataLastTime(calRecord.TestData);
                if (CalRecord.AsLeftData != null)
                    (CalRecord.AsLeftData as JJG875_2019_TestData).InitialCalibrationDataLastTime(calRecord.TestData);
            }
        }
        #endregion

        #region 私有方法
        private void InitializeAccuracyList()
        {
            // A new collection is created on each call, holding one verification-level entry per
            // global FSPercent in source order. Objects taken from an older list are no longer
            // members, so the UUT accuracy has to be matched again by FSPercent.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            var accuracySource = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < accuracySource.Length; ++i)
            {
                PressureAccuracy temp = new PressureAccuracy();
                temp.FSPercent = accuracySource[i];
                temp.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(temp);
            }
        }

        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo) 
        {
            // The profile is rebuilt from the UUT info on every call, even when data is null.
            DigitalPressureGaugeInfo pti = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pti);//初始化循环系别或循环点
            if (data != null)
            {
                TestDataType dataType = data.DataType;
                if (initialAllInfo)
                {
                    // With initialAllInfo, a fresh test data object replaces the passed one and
                    // keeps only its DataType; otherwise the same object is updated in place.
                    data = new JJG875_2019_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                }
                data.DataType = dataType;
                // Reference values carry one more decimal than UUT values. Example: if
                // GetDataDigits gives 3 for the resolution, the reference uses 4.
                data.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(pti.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.DigitalPressureGauge.Accuracy;
                // The result is reset to in-calibration because the data has changed.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                if (initialAllInfo)
                {
                    if (data == CalRecord.AsFoundData)
                    {
                        AsFoundStaticPressureZeroValues.Clear();
                        AsFoundZeroShiftValues.Clear();
                    }
                    else
                    {
                        AsLeftStaticPressureZeroValues.Clear();
                        AsLeftZeroShiftValues.Clear();
                    }
                    // On a full rebuild the profile and test items are set up again on the new
                    // data.
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        public override TestDataBase NewTestData(TestDataType dataType)
        {
            DigitalPressureGaugeInfo pti = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            // Always builds a fresh data object on a freshly rebuilt profile, unlike
            // InitializeData; the zero text holders are not cleared here.
            CalRecord.TestConfiguration.Profile = InitializeProfile(pti);//初始化循环系别或循环点

            TestDataBase data = new JJG875_2019_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(pti.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        private void InitialTestItem(TestDataBase testdata)
        {
            // Null data is ignored, so callers may pass an absent as-found or as-left set.
            if (testdata == null)
                return;
            DigitalPressureGaugeInfo dialInfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;

            // Without a saved item configuration, items of the UUT configuration for the current
            // service condition are used, and a binary serialize/deserialize round trip stores an
            // independent copy in the record.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            else
            {
                // With a saved configuration, its items for the current service condition are
                // used.
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            }
            // An empty filtered set falls back to the UUT configuration, and the record's
            // configuration is overwritten with a copy.
            if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }

            var temp = testdata as JJG875_2019_TestData;
            // Items are applied only for new records, data with no ID yet, or when
            // EditCalibrationItemsProfile set the manual flag; other saved data keeps its items.
            if (temp != null && (IsNew || string.IsNullOrEmpty(temp.ID) || IsManualInitialTestItem))
            {
                temp.InitialCalibrationItems(IsNew, CalibrationItemList);
            }
        }

        //初始化循环之类 配置 检定点
        private PressureCalibrationProfile InitializeProfile(DigitalPressureGaugeInfo pInfo)
        {
            // The current digital-gauge profile is reused and changed in place; otherwise a new
            // one is made. Range comes from the UUT and negative points are fixed at 3. FSPercent
            // of 0.1 or more uses one global set-point count, and below 0.1 the other; cycles come
            // from globals only for one Company value.
            var tempProfile = new DigitalPressureGaugeCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is DigitalPressureGaugeCalibrationProfile)
            {
                tempProfile = CalRecord.TestData.Profile as DigitalPressureGaugeCalibrationProfile;
            }
            tempProfile.Range = pInfo.Range;
            tempProfile.NegativeSetPointNumber = 3;
            //协作单位特殊检定点数和循环数 start
            var tempCycles = tempProfile.Cycles;
            if (pInfo.Accuracy.FSPercent >= 0.1)
            {
                tempProfile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber;
                if (ACalProductInfo.Company == CompanyName.DorteniaCompany)
                {
                    tempProfile.Cycles = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracyCycles;
                }
            }
            else
            {
                tempProfile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber;
                if (ACalProductInfo.Company == CompanyName.DorteniaCompany)
                {
                    tempProfile.Cycles = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracyCycles;
                }
            }
            //协作单位特殊检定点数和循环数 end

            if (tempProfile.Cycles != tempCycles || (tempProfile.Points?.Count != tempProfile.SetPointNumber))
            {
                // Points are cleared when the cycle count changed or their count differs from the
                // set-point number; with null Points the comparison is true and the Clear is
                // skipped.
                tempProfile.Points?.Clear();
            }

            tempProfile.UUTConfiguration = CalRecord.UUTConfiguration;
            // The profile view model produces the final profile; the cast yields null when it
            // returns another profile type.
            PressureCalibrationProfileViewModel pViewModel = new PressureCalibrationProfileViewModel(tempProfile);
            tempProfile = pViewModel.GetCalibrationProfile() as DigitalPressureGaugeCalibrationProfile;
            return tempProfile;
        }

        protected override void InitilizeProfile(TestDataBase data)
        {
            // Null data is ignored.
            if (data == null)
                return;

            //检定结果数据
            var temp = data as JJG875_2019_TestData;
            if (temp != null)
            {
                // The data initializes its own profile, and then the grouped binding data is
                // built.
                temp.InitilizeProfile(true);
            }

            InitialBindingPressureData(temp);
            // The no-pass expander is hidden until the next calculation sets it again.
            IsShowNoPassExpander = false;
        }

        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only new records are reinitialized; edits to range, resolution or accuracy leave the
            // data of saved records as they are.
            if (IsNew)
            {
                if (CalRecord.AsFoundData != null)
                {
                    CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, initialAllInfo);
                }
                if (CalRecord.AsLeftData != null)
                {
                    CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
                }
            }
        }

        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;

            // The base result is kept, and each failed check below sets false and appends a
            // localized "field must not be empty" line ending in CRLF.
            result = base.ValidBaseInfo(ref errorMessage);

            //Ver2.7.1 2019-10-28 检查常规被检设备信息
            PressureGaugeInfo UUTInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            // The UUT info is read as PressureGaugeInfo; name, service condition, accuracy, range
            // values and lower unit, a positive resolution and a known sensor type are required.
            if (string.IsNullOrEmpty(UUTInfo.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if(UUTInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            //Ver1.5.49 检查被检设备的 准确度等级、测量范围、分辨力、压力类型不能为空
            if (!UUTInfo.Accuracy.IsValidAccuracy())
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (double.IsNaN(UUTInfo.Range.Down.P) || double.IsNaN(UUTInfo.Range.Up.P) || UUTInfo.Range.Down.Unit == null)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (double.IsNaN(UUTInfo.Resolution) || UUTInfo.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (UUTInfo.SensorType == PressureSensorType.Unknow)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return result;
        }

        private bool SetDataToStaticPressureZeroValue()
        {
            bool result = true;
            if (CalRecord.TestData != null)
            {
                var testdata = CalRecord.TestData as JJG875_2019_TestData;
                // Nothing is parsed when the current test data does not check static pressure
                // zero; true is returned.
                if (!testdata.IsCheckStaticPressureZero)
                    return result;
            }
            double tempValue = double.NaN;
            if (CalRecord.AsFoundData != null)
            {
                var asFound = CalRecord.AsFoundData as JJG875_2019_TestData;
                // A new list is built on each call. Each text that parses is rounded to
                // UUTDecimalDigits, stored in the list and data, and written back to the text
                // holder as rounded text; text that does not parse adds 0. Example: "" adds 0.
                asFound.StaticPressureZeroValueList = new ObservableCollection<double>();
                if (double.TryParse(AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue, out tempValue))
                {
                    asFound.StaticPressureZeroValueList.Add(tempValue.RoundDouble45(asFound.UUTDecimalDigits));
                    asFound.FirstStaticPressureZeroValue = tempValue.Round45(asFound.UUTDecimalDigits);
                    AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue = tempValue.Round45(asFound.UUTDecimalDigits);
                }
                else
                    asFound.StaticPressureZeroValueList.Add(0);

                if (double.TryParse(AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue, out tempValue))
                {
                    asFound.StaticPressureZeroValueList.Add(tempValue.RoundDouble45(asFound.UUTDecimalDigits));
                    asFound.SecondStaticPressureZeroValue = tempValue.Round45(asFound.UUTDecimalDigits);
                    AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue = tempValue.Round45(asFound.UUTDecimalDigits);
                }
                else
                    asFound.StaticPressureZeroValueList.Add(0);

                if (double.TryParse(AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue, out tempValue))
                {
                    asFound.StaticPressureZeroValueList.Add(tempValue.RoundDouble45(asFound.UUTDecimalDigits));
                    asFound.ThirdStaticPressureZeroValue = tempValue.Round45(asFound.UUTDecimalDigits);
                    AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue = tempValue.Round45(asFound.UUTDecimalDigits);
                }
                else
                    asFound.StaticPressureZeroValueList.Add(0);

                // False is returned when a parsed value is NaN, which TryParse can return for text
                // that reads as not-a-number.
                if (asFound.StaticPressureZeroValueList.Contains(double.NaN))
                    result = false;
            }

            if (CalRecord.AsLeftData != null)
            {
                var asLeft = CalRecord.AsLeftData as JJG875_2019_TestData;
                // The as-left list is rebuilt the same way; for text that does not parse, the
                // data's reading text is also set to zero rounded to the UUT digits.
                asLeft.StaticPressureZeroValueList = new ObservableCollection<double>();
                if (double.TryParse(AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue, out tempValue))
                {
                    asLeft.StaticPressureZeroValueList.Add(tempValue.RoundDouble45(asLeft.UUTDecimalDigits));
                    asLeft.FirstStaticPressureZeroValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                    AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                }
                else
                {
                    asLeft.StaticPressureZeroValueList.Add(0);
                    asLeft.FirstStaticPressureZeroValue = 0d.Round45(asLeft.UUTDecimalDigits);
                }

                if (double.TryParse(AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue, out tempValue))
                {
                    asLeft.StaticPressureZeroValueList.Add(tempValue.RoundDouble45(asLeft.UUTDecimalDigits));
                    asLeft.SecondStaticPressureZeroValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                    AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                }
                else
                {
                    asLeft.StaticPressureZeroValueList.Add(0);
                    asLeft.SecondStaticPressureZeroValue = 0d.Round45(asLeft.UUTDecimalDigits);
                }

                if (double.TryParse(AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue, out tempValue))
                {
                    asLeft.StaticPressureZeroValueList.Add(tempValue.RoundDouble45(asLeft.UUTDecimalDigits));
                    asLeft.ThirdStaticPressureZeroValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                    AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                }
                else
                {
                    asLeft.StaticPressureZeroValueList.Add(0);
                    asLeft.ThirdStaticPressureZeroValue = 0d.Round45(asLeft.UUTDecimalDigits);
                }

                if (asLeft.StaticPressureZeroValueList.Contains(double.NaN))
                    result = false;
            }
            return result;
        }

        private bool SetDataToZeroShiftValue()
        {
            bool result = true;
            if (CalRecord.TestData != null)
            {
                var testdata = CalRecord.TestData as JJG875_2019_TestData;
                // Nothing is parsed when the current test data does not check zero shift; true is
                // returned.
                if (!testdata.IsCheckZeroShift)
                    return result;
            }
            double tempValue = double.NaN;
            if (CalRecord.AsFoundData != null)
            {
                var asFound = CalRecord.AsFoundData as JJG875_2019_TestData;
                // Each of the five zero shift texts is parsed, rounded to UUTDecimalDigits and
                // stored; text that does not parse gives 0 in the list and zero rounded to the UUT
                // digits in the data.
                asFound.ZeroShiftValueList = new ObservableCollection<double>();
                if (double.TryParse(AsFoundZeroShiftValues.FirstZeroShiftValue, out tempValue))
                {
                    asFound.ZeroShiftValueList.Add(tempValue.RoundDouble45(asFound.UUTDecimalDigits));
                    asFound.FirstZeroShiftValue = tempValue.Round45(asFound.UUTDecimalDigits);
                    AsFoundZeroShiftValues.FirstZeroShiftValue = tempValue.Round45(asFound.UUTDecimalDigits);
                }
                else
                {
                    asFound.ZeroShiftValueList.Add(0);
                    asFound.FirstZeroShiftValue = 0d.Round45(asFound.UUTDecimalDigits);
                }

                if (double.TryParse(AsFoundZeroShiftValues.SecondZeroShiftValue, out tempValue))
                {
                    asFound.ZeroShiftValueList.Add(tempValue.RoundDouble45(asFound.UUTDecimalDigits));
                    asFound.SecondZeroShiftValue = tempValue.Round45(asFound.UUTDecimalDigits);
                    AsFoundZeroShiftValues.SecondZeroShiftValue = tempValue.Round45(asFound.UUTDecimalDigits);
                }
                else
                {
                    asFound.ZeroShiftValueList.Add(0);
                    asFound.SecondZeroShiftValue = 0d.Round45(asFound.UUTDecimalDigits);
                }

                if (double.TryParse(AsFoundZeroShiftValues.ThirdZeroShiftValue, out tempValue))
                {
                    asFound.ZeroShiftValueList.Add(tempValue.RoundDouble45(asFound.UUTDecimalDigits));
                    asFound.ThirdZeroShiftValue = tempValue.Round45(asFound.UUTDecimalDigits);
                    AsFoundZeroShiftValues.ThirdZeroShiftValue = tempValue.Round45(asFound.UUTDecimalDigits);
                }
                else
                {
                    asFound.ZeroShiftValueList.Add(0);
                    asFound.ThirdZeroShiftValue = 0d.Round45(asFound.UUTDecimalDigits);
                }

                if (double.TryParse(AsFoundZeroShiftValues.FourthZeroShiftValue, out tempValue))
                {
                    asFound.ZeroShiftValueList.Add(tempValue.RoundDouble45(asFound.UUTDecimalDigits));
                    asFound.FourthZeroShiftValue = tempValue.Round45(asFound.UUTDecimalDigits);
                    AsFoundZeroShiftValues.FourthZeroShiftValue = tempValue.Round45(asFound.UUTDecimalDigits);
                }
                else
                {
                    asFound.ZeroShiftValueList.Add(0);
                    asFound.FourthZeroShiftValue = 0d.Round45(asFound.UUTDecimalDigits);
                }

                if (double.TryParse(AsFoundZeroShiftValues.FifthZeroShiftValue, out tempValue))
                {
                    asFound.ZeroShiftValueList.Add(tempValue.RoundDouble45(asFound.UUTDecimalDigits));
                    asFound.FifthZeroShiftValue = tempValue.Round45(asFound.UUTDecimalDigits);
                    AsFoundZeroShiftValues.FifthZeroShiftValue = tempValue.Round45(asFound.UUTDecimalDigits);
                }
                else
                {
                    asFound.ZeroShiftValueList.Add(0);
                    asFound.FifthZeroShiftValue = 0d.Round45(asFound.UUTDecimalDigits);
                }

                // A NaN among the parsed values makes the method return false.
                if (asFound.ZeroShiftValueList.Contains(double.NaN))
                    result = false;
            }

            if (CalRecord.AsLeftData != null)
            {
                var asLeft = CalRecord.AsLeftData as JJG875_2019_TestData;
                // The five as-left zero shift texts are handled the same way into the as-left
                // list.
                asLeft.ZeroShiftValueList = new ObservableCollection<double>();
                if (double.TryParse(AsLeftZeroShiftValues.FirstZeroShiftValue, out tempValue))
                {
                    asLeft.ZeroShiftValueList.Add(tempValue.RoundDouble45(asLeft.UUTDecimalDigits));
                    asLeft.FirstZeroShiftValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                    AsLeftZeroShiftValues.FirstZeroShiftValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                }
                else
                {
                    asLeft.ZeroShiftValueList.Add(0);
                    asLeft.FirstZeroShiftValue = 0d.Round45(asLeft.UUTDecimalDigits);
                }

                if (double.TryParse(AsLeftZeroShiftValues.SecondZeroShiftValue, out tempValue))
                {
                    asLeft.ZeroShiftValueList.Add(tempValue.RoundDouble45(asLeft.UUTDecimalDigits));
                    asLeft.SecondZeroShiftValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                    AsLeftZeroShiftValues.SecondZeroShiftValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                }
                else
                {
                    asLeft.ZeroShiftValueList.Add(0);
                    asLeft.SecondZeroShiftValue = 0d.Round45(asLeft.UUTDecimalDigits);
                }

                if (double.TryParse(AsLeftZeroShiftValues.ThirdZeroShiftValue, out tempValue))
                {
                    asLeft.ZeroShiftValueList.Add(tempValue.RoundDouble45(asLeft.UUTDecimalDigits));
                    asLeft.ThirdZeroShiftValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                    AsLeftZeroShiftValues.ThirdZeroShiftValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                }
                else
                {
                    asLeft.ZeroShiftValueList.Add(0);
                    asLeft.ThirdZeroShiftValue = 0d.Round45(asLeft.UUTDecimalDigits);
                }

                if (double.TryParse(AsLeftZeroShiftValues.FourthZeroShiftValue, out tempValue))
                {
                    asLeft.ZeroShiftValueList.Add(tempValue.RoundDouble45(asLeft.UUTDecimalDigits));
                    asLeft.FourthZeroShiftValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                    AsLeftZeroShiftValues.FourthZeroShiftValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                }
                else
                {
                    asLeft.ZeroShiftValueList.Add(0);
                    asLeft.FourthZeroShiftValue = 0d.Round45(asLeft.UUTDecimalDigits);
                }

                if (double.TryParse(AsLeftZeroShiftValues.FifthZeroShiftValue, out tempValue))
                {
                    asLeft.ZeroShiftValueList.Add(tempValue.RoundDouble45(asLeft.UUTDecimalDigits));
                    asLeft.FifthZeroShiftValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                    AsLeftZeroShiftValues.FifthZeroShiftValue = tempValue.Round45(asLeft.UUTDecimalDigits);
                }
                else
                {
                    asLeft.ZeroShiftValueList.Add(0);
                    asLeft.FifthZeroShiftValue = 0d.Round45(asLeft.UUTDecimalDigits);
                }
                if (asLeft.ZeroShiftValueList.Contains(double.NaN))
                    result = false;
            }
            return result;
        }

        private bool InitialZeroData(TestDataBase data, JJG875_2005StaticPressureZeroItemData staticZeroData, JJG875_2005ZeroShiftItemData zeroShiftData)
        {
            bool result = true;

            // Returns false only for data that is not JJG875_2019_TestData; otherwise all eight
            // text fields are filled with values rounded to the UUT digits.
            var testdata = data as JJG875_2019_TestData;
            if (testdata == null)
                return false;
            if (staticZeroData == null)
                staticZeroData = new JJG875_2005StaticPressureZeroItemData();
            // Indexes 0–2 and 0–4 are read directly, so the static zero list needs at least three
            // values and the zero shift list at least five.
            staticZeroData.FirstStaticPressureZeroValue = testdata.StaticPressureZeroValueList[0].Round45(testdata.UUTDecimalDigits);
            staticZeroData.SecondStaticPressureZeroValue = testdata.StaticPressureZeroValueList[1].Round45(testdata.UUTDecimalDigits);
            staticZeroData.ThirdStaticPressureZeroValue = testdata.StaticPressureZeroValueList[2].Round45(testdata.UUTDecimalDigits);

            if (zeroShiftData == null)
                zeroShiftData = new JJG875_2005ZeroShiftItemData();
            zeroShiftData.FirstZeroShiftValue = testdata.ZeroShiftValueList[0].Round45(testdata.UUTDecimalDigits);
            zeroShiftData.SecondZeroShiftValue = testdata.ZeroShiftValueList[1].Round45(testdata.UUTDecimalDigits);
            zeroShiftData.ThirdZeroShiftValue = testdata.ZeroShiftValueList[2].Round45(testdata.UUTDecimalDigits);
            zeroShiftData.FourthZeroShiftValue = testdata.ZeroShiftValueList[3].Round45(testdata.UUTDecimalDigits);
            zeroShiftData.FifthZeroShiftValue = testdata.ZeroShiftValueList[4].Round45(testdata.UUTDecimalDigits);
            return result;
        }

        /// <summary>
        /// 初始化绑定数据
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // Null data is ignored; the grouped data list is built only when pressure data exists.
            if (testData == null)
                return;
            JJG875_2019_TestData temp = testData as JJG875_2019_TestData;
            if (temp != null && temp.PressureData != null)
            {
                temp.InitilizeGroupedTestDataList();
            }

            //试验方法特殊数据处理
            testData.Profile.RoundSetPoint(temp.PressureData.Select(t => t.CalibrationPoint), testData);
        }

        /// <summary>
        /// 绑定检定项目
        /// </summary>
        /// <returns></returns>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            // Other data types are not bound and give false.
            var testData = testDataBase as JJG875_2019_TestData;
            if (testData == null)
            {
                return false;
            }
            // Links each coded test item's status to the appearance check or insulation resistance
            // status of the same data.
            testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfAppearanceCheck);
            testData.TestItemOfInsulationResistanceWithCode.TestItemStatusBinding(() => testData.TestItemOfInsulationResistance);
            return true;
        }

        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            var testData = testDataBase as JJG875_2019_TestData;
            // Removes the two status bindings that BindingTestItemWithCode set up.
            if (testData != null)
            {
                testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
                testData.TestItemOfInsulationResistanceWithCode.TestItemStatusUnBinding();
            }
        }

        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData == null)
            {
                return;
            }
            var data = testData as JJG875_2019_TestData;
            if (data != null)
            {
                if (data.PressureData != null)
                {
                    // Each pressure row takes its reference readings as UUT readings for both the
                    // ascending and the descending stroke.
                    foreach (var item in data.PressureData)
                    {
                        item.AscUUTValue = item.AscRefValue;
                        item.DescUUTValue = item.DescRefValue;
                    }
                }
                if (data.StabilitySetPointDataList != null)
                {
                    // Stability rows get the same copy of reference readings into UUT readings.
                    foreach (var item in data.StabilitySetPointDataList)
                    {
                        item.AscUUTValue = item.AscRefValue;
                        item.DescUUTValue = item.DescRefValue;
                    }
                }

                // The zero text holders matching the data type are refreshed from the data's zero
                // lists.
                if (data.DataType == TestDataType.AsFound)
                {
                    InitialZeroData(data, AsFoundStaticPressureZeroValues, AsFoundZeroShiftValues);
                }
                else if (data.DataType == TestDataType.AsLeft)
                {
                    InitialZeroData(data, AsLeftStaticPressureZeroValues, AsLeftZeroShiftValues);
                }
          }
        }

        private void PressureSensorTypeSelectionChanged()
        {
            // A sensor type change rebuilds the test items of both data sets.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        private void ResolutionSelectionChanged()
        {
            // For a new record, a resolution change refreshes both data sets in place (digits and
            // profile) without replacing them.
            DigitalPressureGaugeInfo pti = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            if (pti == null)
                return;
            RedoInitializeTestData(false);
        }

        private void ServiceConditionSelectionChanged()
        {
            // Rebuilds the test items of both data sets for the newly selected service condition;
            // EditCalibrationItemsProfile also calls it.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        private void RangeTextChanged()
        {
            // A range change derives the resolution again from the new range first, then
            // rebuilds all points.
            DigitalPressureGaugeInfo pti = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            pti.GetResolution();
            RedoInitializeTestData(true);
        }


        private void RangeUnitSelectionChanged()
        {
            DigitalPressureGaugeInfo pti = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            // The range unit follows the lower bound's unit string, and Resolution is assigned its
            // own value so its setter runs again.
            pti.Range.Unit = Unit.GetUnit(pti.Range.Down.SUnit);
            pti.Resolution = pti.Resolution;
        }

        private void AccuracySelectionChanged(SelectionChangedEventArgs e)
        {
            PressureAccuracy oldValue = null;
            PressureAccuracy newValue = null;
            bool initialAllInfo = false;
            // A full rebuild happens only when the text lengths of the old and new FSPercent
            // differ. Example: 0.05 to 0.1 ("0.05" has 4 characters, "0.1" has 3) rebuilds all;
            // 0.02 to 0.05 only refreshes. Without both a removed and an added item, no full
            // rebuild happens.
            if (e.RemovedItems?.Count > 0 && e.AddedItems?.Count > 0 && (oldValue = e.RemovedItems[0] as PressureAccuracy) != null && (newValue = e.AddedItems[0] as PressureAccuracy) != null)
            {
                initialAllInfo = oldValue.FSPercent.ToString().Length != newValue.FSPercent.ToString().Length;
            }
            RedoInitializeTestData(initialAllInfo);
        }

        private void StaticPressureUnitChanged()
        {
            var data = CalRecord.TestData as JJG875_2019_TestData;
            if(data != null && data.StaticPressure != null)
            {
                // The unit object is rebuilt from its string, and the same StaticPressure object
                // is then assigned to both data sets, which share it afterwards.
                data.StaticPressure.Unit = Unit.GetUnit((CalRecord.TestData as JJG875_2019_TestData).StaticPressure.SUnit);
                // AsFound
                if(CalRecord.AsFoundData != null)
                    (CalRecord.AsFoundData as JJG875_2019_TestData).StaticPressure = data.StaticPressure;
               // AsLeft
               if (CalRecord.AsLeftData != null)
                    (CalRecord.AsLeftData as JJG875_2019_TestData).StaticPressure = data.StaticPressure;
            }
        }

        private void NewAltitudeDifferenceCorrection(object obj)
        {
            if (CalRecord.TestData == null)
                return;
            // The clone is edited so a cancelled dialog changes nothing; on OK both data sets
            // receive the same clone and are recalculated without messages.
            var profile = CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;
            AltitudeDifferenceCorrectionViewModel viewModel = new AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection, profile.DeltaH, profile.GravityAcceleration, profile.MediumDensity, profile.RelativeMolecularMass, profile.IsGasMediume, true);
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", viewModel);
            if (dialogResult == true)
            {
                profile.IsEnableAltitudeCorrection = viewModel.IsEnableAltitudeCorrection;
                profile.DeltaH = viewModel.DeltaH;
                profile.GravityAcceleration = viewModel.GravityAcceleration;
                profile.MediumDensity = viewModel.MediumDensity;
                profile.IsGasMediume = viewModel.IsGasMediume;
                profile.RelativeMolecularMass = viewModel.RelativeMolecularMass;
                if (CalRecord.AsLeftData != null)
                {
                    CalRecord.AsLeftData.Profile = profile;
                }
                if (CalRecord.AsFoundData != null)
                {
                    CalRecord.AsFoundData.Profile = profile;
                }
                Calculate(false);
            }
        }

        private void OnAsFoundDataGridSelectionChanged(SelectionChangedEventArgs e)
        {
            // A deselection with no added item keeps the previous selection; a row of another type
            // becomes null, which turns the image flag off.
            if (e.AddedItems.Count == 0)
                return;
            selectedAsFoundSpData = e.AddedItems[0] as RoundTripDigitalPressureGaugeSetPointData;
            IsShowAsFoundReadingImage = HasImage(selectedAsFoundSpData);
        }

        private void OnAsLeftDataGridSelectionChanged(SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;
            // Same handling for the as-left grid.
            selectedAsLeftSpData = e.AddedItems[0] as RoundTripDigitalPressureGaugeSetPointData;
            IsShowAsLeftReadingImage = HasImage(selectedAsLeftSpData);
        }

        private bool HasImage(RoundTripDigitalPressureGaugeSetPointData setPointData)
        {
            // True only when recognition images are enabled globally, the row exists, and it has
            // an image ID for at least one stroke.
            return GlobalParam.Instance.IsShowRecognizeImage 
                && setPointData != null 
                && (!string.IsNullOrEmpty(setPointData.AscImageFileID) || !string.IsNullOrEmpty(setPointData.DescImageFileID));
        }

        public override List<ImageOfReading> PrepareAsFoundShowReadingImage()
        {
            // Uses the last selected as-found row.
            return PrepareShowReadingImage(CalRecord, selectedAsFoundSpData);
        }

        public override List<ImageOfReading> PrepareAsLeftShowReadingImage()
        {
            // Uses the last selected as-left row.
            return PrepareShowReadingImage(CalRecord, selectedAsLeftSpData);
        }

        public List<ImageOfReading> PrepareShowReadingImage(CalibrationRecord record, RoundTripDigitalPressureGaugeSetPointData setPointData)
        {
            List<ImageOfReading> rv = new List<ImageOfReading>();
            // Requires a non-null row; gives up to two images, ascending first, each with its UUT
            // reading text and stroke.
            if (!string.IsNullOrEmpty(setPointData.AscImageFileID))
            {
                rv.Add(new ImageOfReading(record, setPointData.AscImageFileID, setPointData.AscUUTValueString, TestStroke.Asc));
            }
            if (!string.IsNullOrEmpty(setPointData.DescImageFileID))
            {
                rv.Add(new ImageOfReading(record, setPointData.DescImageFileID, setPointData.DescUUTValueString, TestStroke.Desc));
            }

            return rv;
        }
        
        protected override bool DoExportReadingImage(string dataSaveFolder, TestDataBase testDataBase)
        {
            bool result = false;

            var testData = testDataBase as JJG875_2019_TestData;
            if (testData != null)
            {
                // Each row exports an ascending and a descending image, named by binding set
                // point, stroke and UUT value, such as "10_Asc_10.002"; the result comes from the
                // last export call, and is false when there are no rows.
                foreach (var t in testData.PressureData)
                {
                    result = ImageOfReading.Export(CalRecord, t.AscImageFileID, dataSaveFolder, $"{t.CalibrationPoint.BindingSetPoint}_Asc_{t.AscUUTValue}");
                    result = ImageOfReading.Export(CalRecord, t.DescImageFileID, dataSaveFolder, $"{t.CalibrationPoint.BindingSetPoint}_Desc_{t.DescUUTValue}");
                }
            }
            return result;
        }

        #endregion
    }

}
