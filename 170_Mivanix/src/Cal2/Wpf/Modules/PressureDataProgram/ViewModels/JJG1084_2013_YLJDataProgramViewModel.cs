/*
 * Drives the data-entry screen for one calibration or verification record of a digital barometer
 * under JJG1084-2013, built on the shared pressure data-program base view model. A record enters
 * through InitializeCalibrationRecord, which fills defaults and as-found data, or through
 * CreateByCalibrationRecord, which rebinds a loaded record. Both then pass through FormLoad, which
 * swaps the UUT info's accuracy, service condition and sensor type for the matching instances of
 * the lookup lists built in the constructor. UI commands rebuild test items, profiles or test data
 * as the range, resolution, accuracy or service condition change. Calculate, Degrade and
 * CancelDegrade move the record's accuracy grade and recalculate against the current test data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.DataProgramBase.Controls;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a fresh instance for every import, so each open record gets its
    /// own lookup lists, flags and CalRecord. The export name is the key under which this view
    /// model is exported.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG1084_2013_DigitalBarometerVM")]
    public class JJG1084_2013_YLJDataProgramViewModel : PressureDataProgramViewModel
    {
        #region Property

        private string[] _UUTRangeUnit;
        /// <summary>
        /// 被检表量程单位
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// 衡器等级
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        private ObservableCollection<PressureAccuracy> _AccuracyList = null;
        /// <summary>
        /// 精度等级集合
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, "AccuracyList"); }
        }

        private ObservableCollection<string> _WorkMediumList;
        /// <summary>
        /// 工作介质集合
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// 压力传感器类型集合
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        private ObservableCollection<double> _ResolutionList;
        /// <summary>
        /// 分辨率
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        /// <summary>
        /// Holds the test items filtered for the current service condition; InitialTestItem
        /// replaces this collection each time it runs, and EditCalibrationItemsProfile hands it to
        /// the item settings dialog.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();
        /// <summary>
        /// 试验项目列表
        /// </summary>
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList"); }
        }

        /// <summary>
        /// Set to true only while EditCalibrationItemsProfile re-runs the item setup after its
        /// dialog returns OK, so InitialTestItem rebuilds the items of saved data as well; it is
        /// reset to false straight afterwards.
        /// </summary>
        private bool IsManualInitialTestItem = false;

        /// <summary>
        /// 是否显示“不合格说明”Expander 事件绑定
        /// </summary>
        private bool _IsShowNoPassContent;
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        /// <summary>
        /// 是否显示“不合格说明”Expander
        /// </summary>
        private bool _IsShowNoPassExpander;

        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }
        #endregion

        #region Command

        /// <summary>
        /// 初始化ViewModel
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// 分辨率发生变化
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 衡器等级发生变化
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 量程发生变化
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        
        /// <summary>
        /// 被检表量程单位发生变化
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 测试标准发生变化
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        /// <summary>
        /// 调取上次检定/校准数据
        /// </summary>
        public IDelegateCommand GetCalibrationDataLastTimeCommand { get; private set; }

        /// <summary>
        /// 校准环境温度发生变化
        /// </summary>
        public IDelegateCommand TemperatureChangedCommand { get; private set; }

        /// <summary>
        /// 新建高度差修正
        /// </summary>
        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }

        /// <summary>
        /// 试验项目设置
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }  
        #endregion

        public JJG1084_2013_YLJDataProgramViewModel()
        {
            IsManualInitialTestItem = false;

            _View = "Cal2UI_PressureDataProgram_JJG1084_2013_DigitalBarometerDataProgramView";

            #region CommandBind

            ActivateCommand = new DelegateCommand(FormLoad);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            GetCalibrationDataLastTimeCommand = new DelegateCommand(GetCalibrationDataLastTime);
            TemperatureChangedCommand = new DelegateCommand(TemperatureChanged);
            AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);
            // The item settings command can only execute while IsEnableEdit is true.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);
            #endregion

            // Lookup lists are filled here, before any record is loaded, because the record
            // methods below match the record's values against these lists.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Selectable resolutions run from 1 down to 0.00001, one decade per step.
            ResolutionList = new ObservableCollection<double>()
            {
                1d,
                0.1,
                0.01,
                0.001,
                0.0001,
                0.00001
            };
            WorkMediumList = WorkMediumHelper.GetAneroidBarometerData();
            // Only sensor type A is offered, so the sensor-type matching in
            // CreateByCalibrationRecord and FormLoad can only settle on A.
            PressureSensorTypeList = new List<PressureSensorType>() 
            {
                PressureSensorType.A
            };
            // Builds AccuracyList from the global digital barometer accuracy settings; the same
            // method is called again when a record is initialized.
            InitializeAccuracyList();
        }

        #region Override
        /// <summary>
        /// 初始化检定数据
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base call runs first; the lines below then overwrite UUTInfo and most of
            // CalibrationInfo for the new record.
            base.InitializeCalibrationRecord(record);

            // UUTInfo is replaced with a digital barometer info object before anything below casts
            // it to DigitalBarometerInfo.
            CalRecord.UUTInfo = new DigitalBarometerInfo();

            // Defaults are filled only when GetLastTimeCalibrationData returns false; otherwise
            // the values it set are kept.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                //检定设备
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.UUTInfo.UUTName = string.Empty;
                CalRecord.UUTInfo.FactoryNo = string.Empty;

                DigitalBarometerInfo dial = CalRecord.UUTInfo as DigitalBarometerInfo;
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // FirstOrDefault leaves ServiceCondition null when the global default's ID is
                    // not in the list.
                    dial.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (AccuracyList != null && AccuracyList.Count > 0)
                {
                    dial.Accuracy = AccuracyList[0];
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    dial.WorkMeidum = WorkMediumList[0];
                }
                
                if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
                {
                    dial.SensorType = PressureSensorTypeList[0];
                }
                // A new record starts with a range of 10 to 1200 hPa, and Range.Unit is taken from
                // the lower bound's unit.
                dial.Range.Down.P = 10d;
                dial.Range.Down.Unit = PressureUnit.HPa;
                dial.Range.Up.P = 1200d;
                dial.Range.Up.Unit = PressureUnit.HPa;
                dial.Range.Unit = dial.Range.Down.Unit;

                //标准器
                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();      
            }

            DigitalBarometerInfo uutInfo = CalRecord.UUTInfo as DigitalBarometerInfo;
            // Clearing OriginalAccuracy means the new record starts with no pending degrade to
            // cancel.
            uutInfo.OriginalAccuracy = null;

            //行业规范
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            // Each industry norm of the UUT configuration is copied into a serializable form, and
            // the first one supplies the record's norm code and name.
            for (var i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                var industryNorm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
            }
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            DigitalBarometerInfo tempInfo = CalRecord.UUTInfo as DigitalBarometerInfo;

            InitializeAccuracyList();   // 为了载入外部精度等级
            // Fills an empty work medium with the first list entry, so WorkMediumList needs at
            // least one entry here.
            if (string.IsNullOrEmpty(tempInfo.WorkMeidum))
                tempInfo.WorkMeidum = WorkMediumList[0];
            // InitializeAccuracyList has just created new PressureAccuracy objects, so the stored
            // accuracy is swapped for the list entry with the same FSPercent; for example a stored
            // 0.05 becomes the new 0.05 entry, and a value with no match leaves null.
            if (tempInfo.Accuracy != null)
            {
                tempInfo.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ?
                    AccuracyList.Where(t => t.FSPercent == tempInfo.Accuracy.FSPercent).FirstOrDefault() : tempInfo.Accuracy;
            }
            // A null accuracy, whether unset or unmatched above, falls back to the first list
            // entry when the list has any.
            if (tempInfo.Accuracy == null)
                tempInfo.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ?
                    AccuracyList[0] : tempInfo.Accuracy;
            // Resolution is derived only after the range and accuracy are settled, and
            // InitializeData later turns it into decimal digits.
            tempInfo.GetResolution();

            // The global default service condition is applied here on both paths, overriding any
            // value set or loaded above.
            tempInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
            CalRecord.CalibrationInfo.CertificateNo = "";

            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is worked out from the calibration date just set, the interval value
            // and the interval date type.
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, (int)CalRecord.CalibrationInfo.CalIntervalValue, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.DigitalBarometer.WordsOfCertificate;
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            // The business type follows the record's JJGCalibrationMode: calibration when true,
            // verification when false.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;

            #region  As-Found Data

            // The as-found data built here is replaced by InitializeData with initialAllInfo true,
            // which keeps only its DataType and builds a new JJG1084_2013_TestData with the fresh
            // profile, digits and test items.
            CalRecord.AsFoundData = new JJG1084_2013_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.DigitalBarometer.Accuracy);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            #endregion

			#region Command

            // The management commands receive the CalRecord as it stands now, so they are created
            // only after the record is filled; CreateByCalibrationRecord creates them again for a
            // loaded record.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
			ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

            #endregion

			Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWDIGITALBAROMETERCALRECORD");
        }
        
        /// <summary>
        /// 通过检定数据构造ViewModel
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // A loaded record is not new, which turns off the rebuilds in RedoInitializeTestData
            // and the IsNew path in InitialTestItem.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITDIGITALBAROMETERCALRECORD");
            CalRecord = record;
            // Records without a test configuration get a minimal one that holds only this record,
            // the UUT configuration and type, and an empty base profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // A business type left as Unknow is treated as verification.
            if (CalRecord.CalibrationInfo != null && CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            //行业规范
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            DigitalBarometerInfo dial = CalRecord.UUTInfo as DigitalBarometerInfo;

            // A stored accuracy missing from the global grade list is appended to AccuracyList as
            // an extra verification level. For example, with global grades 0.05 and 0.1 and a
            // stored 0.2, the list becomes 0.05, 0.1, 0.2, so the record's value can still be
            // selected.
            if (!GlobalParam.Instance.DigitalBarometer.Accuracy.AccuracyList.Contains(dial.Accuracy.FSPercent))
            {
                PressureAccuracy acc = new PressureAccuracy();
                acc.FSPercent = dial.Accuracy.FSPercent;
                acc.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(acc);
            }

            //被检表单位
            dial.Range.Down.Unit = Unit.GetUnit(dial.Range.Down.SUnit);
            dial.Range.Up.Unit = Unit.GetUnit(dial.Range.Up.SUnit);
            // Both range bounds get their unit objects back from the stored unit strings, and
            // Range.Unit follows the lower bound.
            dial.Range.Unit = dial.Range.Down.Unit;

            //精度
            for (var i = 0; i < AccuracyList.Count; i++)
            {
                // The loaded accuracy is swapped for the list entry with equal FSPercent, so it is
                // the same object as an item in AccuracyList; Degrade compares by reference and
                // relies on this.
                if (dial.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    dial.Accuracy = AccuracyList[i];
                    break;
                }
            }

            //衡器等级
            for (var i = 0; i < ServiceConditionList.Count; i++)
            {
                // The service condition is matched by ID and swapped for the list instance in the
                // same way.
                if (dial.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    dial.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // An Unknown service condition is replaced by the global default found in the list, or
            // null if that default is not in it.
            if (dial.ServiceCondition == ServiceConditionType.Unknown)
            {
                if(ServiceConditionList!=null)
                    dial.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            }

            //工作介质
            if (string.IsNullOrEmpty(dial.WorkMeidum))
                dial.WorkMeidum = WorkMediumList[0];

            // A stored OriginalAccuracy means a degrade was kept when the record was saved, so the
            // cancel-degrade option is shown again.
            if (dial.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }

            //压力传感器类型
            for (var i = 0; i < PressureSensorTypeList.Count; i++)
            {
                // The sensor type is matched by TypeID against the lookup list and replaced with
                // the list instance.
                if (dial.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    dial.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }

            if (CalRecord.AsFoundData != null)
            {
                // Both data sets are pointed at the record's UUTInfo, so later edits to the UUT
                // info reach them, and IsCalculation is set so the record counts as already
                // calculated.
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }

            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }

            // A record saved with a failure note opens with that note shown.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent)) IsShowNoPassContent = true;

            #region Command

            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
			ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

            #endregion
        }

        public override void FormLoad()
        {
            var Info = CalRecord.UUTInfo as DigitalBarometerInfo;

            // Each data set that exists gets the global accuracy grades and sets its flag; a
            // missing data set clears the flag instead.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.DigitalBarometer.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;

            //As-Left Data
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.DigitalBarometer.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;

            if (Info != null)
            {
                // These three lookups use FirstOrDefault, so a value with no matching list entry
                // becomes null.
                Info.ServiceCondition = ServiceConditionList.Where(t => t.ID == Info.ServiceCondition.ID).FirstOrDefault();
                Info.Accuracy = AccuracyList.Where(t => t.FSPercent == Info.Accuracy.FSPercent).FirstOrDefault();
                Info.SensorType = PressureSensorTypeList.Where(t => t.TypeID == Info.SensorType.TypeID).FirstOrDefault();
                
                // An Unknow sensor type falls back to type A before the base form load runs.
                if (Info.SensorType == PressureSensorType.Unknow)
                {
                    Info.SensorType = PressureSensorType.A;
                }
            }

            // The base FormLoad runs last, after the UUT info values point at the lookup-list
            // instances.
            base.FormLoad();
        }

        protected override void Calculate()
        {
            base.Calculate();
        }

        public override bool Calculate(bool isShowMessage)
        {
            // The ambient temperature and its unit from the record are copied into each existing
            // data set's profile, so the base calculation uses the current environment.
            if (CalRecord != null && CalRecord.CalibrationInfo != null)
            {
                if (CalRecord.AsFoundData != null && CalRecord.AsFoundData.Profile != null)
                {
                    CalRecord.AsFoundData.Profile.Temperature = CalRecord.CalibrationInfo.Temperature;
                    CalRecord.AsFoundData.Profile.TemperatureUnit = CalRecord.CalibrationInfo.TemperatureUnit;
                }
                if (CalRecord.AsLeftData != null && CalRecord.AsLeftData.Profile != null)
                {
                    CalRecord.AsLeftData.Profile.Temperature = CalRecord.CalibrationInfo.Temperature;
                    CalRecord.AsLeftData.Profile.TemperatureUnit = CalRecord.CalibrationInfo.TemperatureUnit;
                }
            }

            // The extra flags below are updated only when the base calculation reports success; on
            // failure they keep their old values.
            bool isCaculationSuc = base.Calculate(isShowMessage);
            if (isCaculationSuc)
            {
                // The failure-note expander is shown when there is failure text or the user has
                // edited it, and the note content follows the expander.
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;

                IsShowNoPassContent = IsShowNoPassExpander;

                //因为现在是显示的最新数据，所以数据往往是AsLeft，如果AsLeft没有数据，那么就是AsFound
                JJG1084_2013_TestData data;
                if (CalRecord.AsLeftData != null)
                {
                    data = CalRecord.AsLeftData as JJG1084_2013_TestData;
                }
                else
                {
                    data = CalRecord.AsFoundData as JJG1084_2013_TestData;
                }

                // IsShowDegrade is true when the chosen data set fails its calculation; Degrade
                // reads this flag after each recalculation.
                IsShowDegrade = !data.GetIsDataCalcPass();
            }
            return isCaculationSuc;
        }

        public override void Degrade()
        {
            // Saves the current accuracy first so CancelDegradeNotSave can restore it.
            DigitalBarometerInfo Info = CalRecord.UUTInfo as DigitalBarometerInfo;
            Info.OriginalAccuracy = Info.Accuracy;
            // Moves through AccuracyList one entry at a time and recalculates after each step,
            // stopping at the first grade that passes. With entries A0, A1, A2 and current A0: at
            // i=0 it moves to A1 and recalculates; if that still fails, at i=1 it moves to A2. The
            // last entry has no successor, so the loop stops before it. An accuracy that is not
            // the same object as an entry never moves, but it is still recalculated each time.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (Info.Accuracy == AccuracyList[i])
                {
                    Info.Accuracy = AccuracyList[i + 1];
                }
                Calculate(false);
                // A pass makes the user confirm the new grade; any answer but Yes restores the
                // original grade and recalculates.
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(
                        LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), Info.Accuracy)
                        ) != MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                        IsShowDegrade = false;
                    // Returns after the first passing grade, whether the user kept it or not, so
                    // the failure message below appears only when no grade in the list passed.
                    return;
                }
            }
            // No grade passed, so the user is told and the original accuracy is restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        public override void CancelDegrade()
        {
            // The accuracy is restored and recalculated before the base cancel runs.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        private void CancelDegradeNotSave()
        {
            // Restores the saved accuracy, clears the saved value so no degrade stays pending,
            // hides the cancel option and recalculates with the restored grade.
            DigitalBarometerInfo Info = CalRecord.UUTInfo as DigitalBarometerInfo;
            Info.Accuracy = Info.OriginalAccuracy;
            Info.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        public override void NewCalibration()
        {
            // After the base creates the new record, the expander is hidden and the calibration
            // mode is taken from the global setting.
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// 新建校准计量特性
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (CalRecord.TestData == null)
                return;

            // Edits go to a clone of the profile, so the live profile stays unchanged unless the
            // helper dialog returns OK.
            DigitalBarometerCalibrationProfile model = CalRecord.TestData.Profile.Clone() as DigitalBarometerCalibrationProfile;

            if (CalRecord.UUTInfo == null)
                return;

            var o = CalRecord.UUTInfo.ConvertToUUT();

            // Data is treated as kept unless the record already holds a calculated Pass or UnPass
            // result.
            bool IsKeepCalData = true;
            if (CalRecord.CalibrationInfo != null)
            {
                if ((CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass
                    || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                    && CalRecord.CalibrationInfo.IsCalculation)
                    IsKeepCalData = false;
            }

            UUTCalProfileHelper helper = new UUTCalProfileHelper(o, model, true, IsKeepCalData, MyViewWindow, "");
            // A cancelled dialog leaves the record untouched.
            if (!helper.IsOK) return;
            model = helper.Profile as DigitalBarometerCalibrationProfile;
            // After a profile change the record counts as not calculated.
            CalRecord.CalibrationInfo.IsCalculation = false;
            // The same profile object is given to both data sets, and InitilizeProfile re-reads it
            // only when IsKeepCalData is true.
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = model;
                if (IsKeepCalData)
                    InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = model;
                if (IsKeepCalData)
                    InitilizeProfile(CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// 试验项目设置
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            // An empty item list is filled for the current service condition before the dialog
            // opens.
            if (CalibrationItemList == null || !(CalibrationItemList.Count > 0))
            {
                ServiceConditionSelectionChanged();
            }

            EditCalibrationItemListViewModel vm = new EditCalibrationItemListViewModel(
                CalibrationItemList, IsEnableEdit);
            bool? b = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", vm, MyViewWindow);
            // After OK, the item setup runs again with the manual flag set, so test data that
            // already has an ID gets its items rebuilt too.
            if (b.HasValue && b.Value)
            {
                IsManualInitialTestItem = true;
                {
                    ServiceConditionSelectionChanged();
                }
                IsManualInitialTestItem = false;
            }
        }

        /// <summary>
        /// 新建高度差校正
        /// </summary>
        public void NewAltitudeDifferenceCorrection()
        {
            if (CalRecord.TestData == null)
                return;
            // The dialog works on a clone of the current profile, which is written back only on
            // OK.
            DigitalBarometerCalibrationProfile model = CalRecord.TestData.Profile.Clone() as DigitalBarometerCalibrationProfile;

            var o = CalRecord.UUTInfo.ConvertToUUT();

            // Unlike NewCalibrationProfile, this check looks only at a Pass or UnPass result and
            // not at IsCalculation.
            bool IsKeepCalData = true;
            if (CalRecord.CalibrationInfo != null)
            {
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass
                    || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass
                    )
                    IsKeepCalData = false;
            }

            // The dialog starts from the clone's altitude-correction switch, height difference,
            // gravity acceleration and relative molecular mass.
            AltitudeDifferenceCorrectionViewModel vm = new AltitudeDifferenceCorrectionViewModel(model.IsEnableAltitudeCorrection,
                                                                                             model.DeltaH,
                                                                                             model.GravityAcceleration,
                                                                                             model.RelativeMolecularMass, true);
            bool? b = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm);
            if (b.HasValue && b.Value)
            {
                //更改数值就重新计算
                {
                    // On OK the four values are copied into the clone, the clone is given to both
                    // data sets, and a silent recalculation follows.
                    model.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
                    model.DeltaH = vm.DeltaH;
                    model.GravityAcceleration = vm.GravityAcceleration;
                    model.RelativeMolecularMass = vm.RelativeMolecularMass;
                    if (CalRecord.AsLeftData != null)
                    {
                        CalRecord.AsLeftData.Profile = model;
                        if (IsKeepCalData)
                            InitilizeProfile(CalRecord.AsLeftData);
                    }
                    if (CalRecord.AsFoundData != null)
                    {
                        CalRecord.AsFoundData.Profile = model;
                        if (IsKeepCalData)
                            InitilizeProfile(CalRecord.AsFoundData);
                    }

                    Calculate(false);
                }
            }
        }
        /// <summary>
        /// 调取上次检定/校准数据
        /// </summary>
        public void GetCalibrationDataLastTime()
        {
           // The dialog receives the current UUT info and profile to pick an earlier record, so
           // CalRecord.TestData must not be null here.
           var vm = new GetLastTimePressureDataViewModel(CalRecord.UUTInfo,CalRecord.TestData.Profile);
           bool? b = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_GetLastTimePressureData", vm);
           if (b.HasValue && b.Value)
           {
               // The chosen record is loaded through the data access layer, and its test data is
               // passed to each existing data set to take over the earlier values.
               var lastRecord = CalibrationDataDAO.CreateCalibrationRecord(CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(vm.CalibrationDataView));

               var data = lastRecord.TestData as JJG1084_2013_TestData;

               //As-Found Data
               if (CalRecord.AsFoundData != null)
                   (CalRecord.AsFoundData as JJG1084_2013_TestData).InitialCalibrationDataLastTime(data);

               //As-Left Data
               if (CalRecord.AsLeftData != null)
                   (CalRecord.AsLeftData as JJG1084_2013_TestData).InitialCalibrationDataLastTime(data);
           }
        }

        #endregion

        #region Private

        /// <summary>
        /// 初始化精度等级
        /// </summary>
        private void InitializeAccuracyList()
        {
            // Each call makes a new list of new PressureAccuracy objects, one per global grade and
            // all verification levels, so any accuracy held by the UUT info must be matched again
            // by FSPercent afterwards.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] tempValue = GlobalParam.Instance.DigitalBarometer.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < tempValue.Length; i++)
            {
                var acc = new PressureAccuracy();
                acc.FSPercent = tempValue[i];
                acc.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(acc);
            }
        }

        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // The profile is rebuilt from the UUT info and stored in the test configuration before
            // the data is touched.
            DigitalBarometerInfo uutInfo = CalRecord.UUTInfo as DigitalBarometerInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(uutInfo);

            if (data != null)
            {
                // DataType is saved first because a full initialization swaps in a new data
                // object.
                TestDataType temp = data.DataType;
                if (initialAllInfo)
                {
                    data = new JJG1084_2013_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile,
                                                     GlobalParam.Instance.DigitalBarometer.Accuracy);
                }
                data.DataType = temp;
                // Reference values use one more decimal digit than the UUT digits derived from the
                // resolution; for example 2 UUT digits give 3 reference digits.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.DigitalBarometer.Accuracy;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                // Profile reading and item setup run only on full initialization; a partial call,
                // as from a resolution or accuracy change, updates only digits, grades and status
                // on the existing data.
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Always builds a new data set of the requested type, with the same profile, digits,
            // status and item setup as a full InitializeData.
            DigitalBarometerInfo uutInfo = CalRecord.UUTInfo as DigitalBarometerInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(uutInfo);
            TestDataBase data = new JJG1084_2013_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile,
                                                          GlobalParam.Instance.DigitalBarometer.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// 初始化检定项目
        /// </summary>
        /// <param name="testdata"></param>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;
            // Items are filtered by the UUT's service condition; the record's own item
            // configuration takes precedence over the UUT configuration.
            DigitalBarometerInfo dialInfo = CalRecord.UUTInfo as DigitalBarometerInfo;
            //先检查检定记录中有没有检定项目的东西，没有的话，去加载默认配置里面的
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem> 
                    (CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                // A serialize and deserialize round trip gives the record its own copy, so later
                // changes to CalibrationItemList items do not alter the stored configuration.
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            else
                CalibrationItemList = new ObservableCollection<CalibrationItem>
                    (CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));

            // If no item matches the service condition, the items come from the UUT configuration
            // again, and the record's item configuration is overwritten with a copy of them.
            if (CalibrationItemList == null || !(CalibrationItemList.Count > 0))
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>
                    (CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                //由于是新建的记录(初始检定)，所以如果CalibrationItemList有，那么就是将配置中的内容复制到当前的检定记录中
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            var data = testdata as JJG1084_2013_TestData;
            // Items are rebuilt only for unsaved data with an empty ID, for a new record, or
            // during a manual item edit, so loaded results are not reset.
            if (data != null && (string.IsNullOrEmpty(data.ID) || IsNew || IsManualInitialTestItem))
            {
                data.InitialCalibrationItems(IsNew, CalibrationItemList);
            }
        }

        /// <summary>
        /// 初始化计量特性
        /// </summary>
        private DigitalBarometerCalibrationProfile InitializeProfile(DigitalBarometerInfo pInfo)
        {
            //计量特性设定功能已经开始支持自动保存
            //所以不需要管是行业规范还是衡器等级变化而改变计量特性
            DigitalBarometerCalibrationProfile profile = new DigitalBarometerCalibrationProfile();
            // An existing digital barometer profile is reused and changed in place, so its other
            // settings stay; otherwise a new profile is created.
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null
                && CalRecord.TestData.Profile is DigitalBarometerCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as DigitalBarometerCalibrationProfile;
            }

            profile.Range = pInfo.Range;
            profile.NegativeSetPointNumber = 3;//JJG1084-2011 对于非负压 无效
            // The set point count comes from the global digital barometer settings, and the range
            // is the UUT's range object itself.
            profile.SetPointNumber = GlobalParam.Instance.DigitalBarometer.SetPointNumber;
            profile.UUTConfiguration = CalRecord.UUTConfiguration;

            PressureCalibrationProfileViewModel vm = new PressureCalibrationProfileViewModel(profile);
            // The returned profile is whatever the pressure profile view model produces from the
            // filled one.
            profile = vm.GetCalibrationProfile() as DigitalBarometerCalibrationProfile;

            return profile;
        }

        //对计量特性进行读取，状态初始化（调取检定项目）
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;

            // The test configuration is pointed at this data's profile before the data reads it.
            JJG1084_2013_TestData digital = data as JJG1084_2013_TestData;
            if (digital != null)
            {
                CalRecord.TestConfiguration.Profile = digital.Profile;
                digital.InitilizeProfile(true);
            }

            // The cast result is passed on, so data of another type ends at the null check in
            // InitialBindingPressureData.
            InitialBindingPressureData(digital);
            // Re-reading the profile hides the failure-note expander until the next successful
            // calculation.
            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// 重新初始化检定数据
        /// </summary>
        /// <param name="initialAllInfo"></param>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only new records are rebuilt; for a loaded record, range, resolution and accuracy
            // changes leave the test data as it is.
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

        /// <summary>
        /// 检查基本信息的有效性
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            // The base result replaces the initial true, and each check below can only turn it
            // false, adding one line to the message.
            result = base.ValidBaseInfo(ref errorMessage);

            DigitalBarometerInfo info = CalRecord.UUTInfo as DigitalBarometerInfo;

            if (String.IsNullOrEmpty(info.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            
            if (info.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (!info.Accuracy.IsValidAccuracy())
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (double.IsNaN(info.Range.Down.P) || double.IsNaN(info.Range.Up.P) || info.Range.Down.Unit == null)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (double.IsNaN(info.Resolution) || info.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // An Unknow sensor type is not reported as an error; it is silently set to type A.
            if (info.SensorType == PressureSensorType.Unknow)
            {
                info.SensorType = PressureSensorType.A;
            }
            

            return result;
        }

        /// <summary>
        /// 初始化检定数据填充工具的有效测量点
        /// </summary>
        /// <param name="testData"></param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (testData == null) return;
            var data = testData as JJG1084_2013_TestData;
            // Rounds the profile's set points using the calibration point of each set point
            // result.
            data.Profile.RoundSetPoint(
                data.SetPointResult.Select(t => t.CalibrationPoint),
                testData);
        }

        /// <summary>
        /// 测试项目和检定结论界面绑定
        /// </summary>
        /// <returns></returns>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            var testData = testDataBase as JJG1084_2013_TestData;
            if (testData == null)
                return false;

			// Links the coded appearance-check and function-check items to the plain status
			// properties; UnBindingTestItemStatus undoes the same two links.
			testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding<CalibrationRecordTestItemStatus>(() => testData.TestItemOfAppearanceCheck);
			testData.TestItemOfFunctionWithCode.TestItemStatusBinding<CalibrationRecordTestItemStatus>(() => testData.TestItemOfFunction);
            return true;
        }

        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            var testData = testDataBase as JJG1084_2013_TestData;
            if (testData != null)
            {
                testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
                testData.TestItemOfFunctionWithCode.TestItemStatusUnBinding();
            }
        }

        /// <summary>
        /// 给检定数据填充默认值
        /// </summary>
        /// <param name="testData"></param>
        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData == null)
            { return; }
            var data = testData as JJG1084_2013_TestData;
            //初始化表示值,参考值和修约值
            if (data != null)
            {
                if (data.SetPointResult != null && data.SetPointResult != null)
                {
                    // For every reading of every set point, both ascending and descending
                    // reference strings get the set point rounded to ReferenceDecimalDigits, and
                    // both UUT strings get it rounded to UUTDecimalDigits.
                    foreach (var setPointData in data.SetPointResult)
                    {
                        for (int i = 0; i < setPointData.SetPointDataList.Count; i++)
                        {
                            setPointData[i].DescRefValueString =
                                setPointData[i].AscRefValueString = DecimalDigitsRound.Round(setPointData.SetPoint,
                                                                                             setPointData.TestData.
                                                                                                 ReferenceDecimalDigits);
                            setPointData[i].DescUUTValueString =
                                setPointData[i].AscUUTValueString = DecimalDigitsRound.Round(setPointData.SetPoint,
                                                                                             setPointData.TestData.
                                                                                                 UUTDecimalDigits);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 分辨力改变
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            var DigitalBarometer = CalRecord.UUTInfo as DigitalBarometerInfo;
            if (DigitalBarometer == null) return;
            // A resolution change does a partial rebuild, which refreshes the decimal digits of
            // existing data for new records only.
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 衡器等级发生变化
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            // Both data sets are passed; InitialTestItem returns at once for one that is null.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }
        
        /// <summary>
        /// 量程发改变
        /// </summary>
        private void RangeTextChanged()
        {
            // A range change re-derives the resolution from the new range first, then rebuilds
            // all test data and set points.
            //量程改变重新需要计算分辨率
            var uutInfo = CalRecord.UUTInfo as DigitalBarometerInfo;
            uutInfo.GetResolution();
            // The full rebuild only happens for a new record; for a loaded record only the
            // resolution is recomputed.
            RedoInitializeTestData(true);
        }


        /// <summary>
        /// 量程单位发生变化
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            var uutInfo = CalRecord.UUTInfo as DigitalBarometerInfo;
            // Range.Unit follows the lower bound's unit string, and Resolution is assigned its own
            // value again so its setter runs with the new unit in place.
            uutInfo.Range.Unit = Unit.GetUnit(uutInfo.Range.Down.SUnit);
            uutInfo.Resolution = uutInfo.Resolution;
        }

        /// <summary>
        /// 测试标准发生变化
        /// </summary>
        private void AccuracySelectionChanged()
        {
            // An accuracy change does the same partial rebuild as a resolution change.
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 校准环境温度发生变化
        /// </summary>
        private void TemperatureChanged()
        {

        }
        #endregion
    }
}
