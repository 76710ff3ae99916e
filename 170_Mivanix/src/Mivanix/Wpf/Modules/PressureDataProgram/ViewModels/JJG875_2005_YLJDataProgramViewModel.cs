/*
 * Runs the data-entry page for digital pressure gauges that use the JJG875_2005 test data types.
 * It builds a new CalibrationRecord or reloads a saved one, fills the lists the view binds to, and
 * keeps the AsFound and AsLeft test data in step with the gauge's accuracy, range, resolution and
 * service condition. A new record goes through InitializeCalibrationRecord and a saved one through
 * CreateByCalibrationRecord; FormLoad then points the gauge fields back at the list instances and
 * copies the stored zero readings into four text caches. The caches hold the typed static-pressure
 * zero values (three) and zero-shift values (five). Calculate(bool) parses them back into the test
 * data before the base calculation runs, while selection-change handlers rebuild test items or
 * whole test data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows.Controls;

using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.PressureDataProgram.DataStruct;
using Cal2.Wpf.Modules.PressureDataProgram.Views;
using Cal2.Wpf.Modules.DataProgramBase.Controls;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// [中华人民共和国国家计量检定规程 JJG 875-2005]检定/校准数据页的视图模型
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG875_2005_YLJDataProgramViewModel")]
    public class JJG875_2005_YLJDataProgramViewModel : PressureDataProgramViewModel
    {

        #region 属性成员

        /// <summary>
        /// 示值单位数组
        /// </summary>
        string[] _UUTRangeUnit;
        /// <summary>
        /// Pressure unit names from PressureUnit.GetPressureUnitValues, filled once in the
        /// constructor and offered for the range unit selection.
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        /// <summary>
        /// 使用条件
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// Filled once in the constructor. The gauge's ServiceCondition is repointed to the entry
        /// with the same ID, both when a record is created or opened and again in FormLoad, so the
        /// bound field refers to an instance held in this list.
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        /// <summary>
        /// 准确度等级
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        /// <summary>
        /// Rebuilt with new PressureAccuracy instances by every InitializeAccuracyList call. After
        /// each rebuild, callers must look up the gauge's accuracy again by FSPercent.
        /// CreateByCalibrationRecord may append one extra entry for a stored FSPercent that the
        /// global accuracy list lacks.
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, "AccuracyList"); }
        }

        /// <summary>
        /// 工作介质
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        /// <summary>
        /// Default work media from WorkMediumHelper. The first entry becomes the work medium
        /// whenever a record has none, so code that indexes [0] expects this list to be non-empty.
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        /// <summary>
        /// 传感器类型
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// Sensor types from PressureSensorType.GetAllSensorTypes. The gauge's SensorType is
        /// matched back to the entry with the same TypeID so both refer to one instance.
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        /// <summary>
        /// 分辨力
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        /// <summary>
        /// Fixed choices from 1.0 down to 0.00001, each a tenth of the one before. A change of
        /// selection only refreshes digit settings on the existing test data.
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        /// <summary>
        /// 检定项目
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();
        /// <summary>
        /// Test items for the current service condition, rebuilt by InitialTestItem from the
        /// record's CalibrationItemConfig or from the UUT configuration, and handed to each test
        /// data's InitialCalibrationItems.
        /// </summary>
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList"); }
        }

        /// <summary>
        /// 0点数据缓存对象（AsFound）
        /// </summary>
        JJG875_2005StaticPressureZeroItemData _AsFoundStaticPressureZeroValues = new JJG875_2005StaticPressureZeroItemData();
        /// <summary>
        /// Text cache behind the three AsFound static-pressure zero boxes.
        /// SetDataToStaticPressureZeroValue reads it. CreateByCalibrationRecord, InitialZeroData
        /// and SetDefaultValue write it, and InitializeData clears it.
        /// </summary>
        public JJG875_2005StaticPressureZeroItemData AsFoundStaticPressureZeroValues
        {
            get { return _AsFoundStaticPressureZeroValues; }
            set { SetPropertyValue(ref _AsFoundStaticPressureZeroValues, value, "AsFoundStaticPressureZeroValues"); }
        }

        /// <summary>
        /// 0点数据缓存对象（AsLeft）
        /// </summary>
        JJG875_2005StaticPressureZeroItemData _AsLeftStaticPressureZeroValues = new JJG875_2005StaticPressureZeroItemData();
        /// <summary>
        /// AsLeft counterpart of the static-pressure zero cache. InitialBindingPressureData also
        /// overwrites it with a copy of the AsFound text.
        /// </summary>
        public JJG875_2005StaticPressureZeroItemData AsLeftStaticPressureZeroValues
        {
            get { return _AsLeftStaticPressureZeroValues; }
            set { SetPropertyValue(ref _AsLeftStaticPressureZeroValues, value, "AsLeftStaticPressureZeroValues"); }
        }

        /// <summary>
        /// 零位偏移数据缓存对象（AsFound）
        /// </summary>
        JJG875_2005ZeroShiftItemData _AsFoundZeroShiftValues = new JJG875_2005ZeroShiftItemData();
        /// <summary>
        /// Text cache behind the five AsFound zero-shift boxes, read by SetDataToZeroShiftValue and
        /// refreshed from the stored ZeroShiftValueList by InitialZeroData.
        /// </summary>
        public JJG875_2005ZeroShiftItemData AsFoundZeroShiftValues
        {
            get { return _AsFoundZeroShiftValues; }
            set { SetPropertyValue(ref _AsFoundZeroShiftValues, value, "AsFoundZeroShiftValues"); }
        }

        /// <summary>
        /// 零位偏移数据缓存对象（AsLeft）
        /// </summary>
        JJG875_2005ZeroShiftItemData _AsLeftZeroShiftValues = new JJG875_2005ZeroShiftItemData();
        /// <summary>
        /// AsLeft counterpart of the zero-shift cache. Like the static-pressure cache,
        /// InitialBindingPressureData refills it from the AsFound values.
        /// </summary>
        public JJG875_2005ZeroShiftItemData AsLeftZeroShiftValues
        {
            get { return _AsLeftZeroShiftValues; }
            set { SetPropertyValue(ref _AsLeftZeroShiftValues, value, "AsLeftZeroShiftValues"); }
        }

        /// <summary>
        /// Each command property below is assigned once in the constructor and forwards to a single
        /// handler in this class. ActivateCommand forwards to FormLoad.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        public IDelegateCommand StaticPressureUnitChangedCommand { get; private set; }

        public IDelegateCommand GetCalibrationDataLastTimeCommand { get; private set; }

        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }

        /// <summary>
        /// asFoud数据表SelectionChangedCommand
        /// </summary>
        public IDelegateCommand OnAsFoundDataGridSelectionChangedCommand
        {
            get;
            set;
        }

        /// <summary>
        /// asLeft数据表SelectionChangedCommand
        /// </summary>
        public IDelegateCommand OnAsLeftDataGridSelectionChangedCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 编辑校准项目
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand
        {
            get;
            private set;
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// The lists are filled here, before either record entry point runs, because both
        /// InitializeCalibrationRecord and CreateByCalibrationRecord match gauge fields against
        /// them by ID, FSPercent or TypeID.
        /// </summary>
        public JJG875_2005_YLJDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG875_2005_YLJDataProgramView";

            ActivateCommand = new DelegateCommand(FormLoad);

            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);

            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);

            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);

            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);

            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);

            // Typed with SelectionChangedEventArgs because the handler compares the removed and
            // added accuracy items to decide how much test data to rebuild.
            AccuracySelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(AccuracySelectionChanged);

            StaticPressureUnitChangedCommand = new DelegateCommand(StaticPressureUnitChanged);

            GetCalibrationDataLastTimeCommand = new DelegateCommand(GetCalibrationDataLastTime);

            AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);

            // The grid commands also take the event args, so the handler can remember the newly
            // selected set-point row for the reading-image dialogs.
            OnAsFoundDataGridSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(OnAsFoundDataGridSelectionChanged);

            OnAsLeftDataGridSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(OnAsLeftDataGridSelectionChanged);

            // The second delegate is the can-execute check, so the edit-items command is only
            // enabled while IsEnableEdit is true.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);

            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Six resolution steps, each a factor of ten smaller than the previous one.
            ResolutionList = new ObservableCollection<double> { 1.0, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // Builds AccuracyList from the global digital-gauge accuracy levels. This must happen
            // before any record is loaded, because the loaders index and search this list.
            InitializeAccuracyList();
        }


        #endregion

        #region 方法
        #region 新建记录/编辑记录

        /// <summary>
        /// 新建
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            //为该类型仪器创建校准记录
            base.InitializeCalibrationRecord(record);
            // The base initialisation runs first. The UUT info and profile are then replaced with
            // digital-gauge types, so every later cast of UUTInfo to DigitalPressureGaugeInfo
            // relies on these two lines.
            base.CalRecord.UUTInfo = new DigitalPressureGaugeInfo();
            base.CalRecord.TestConfiguration.Profile = new DigitalPressureGaugeCalibrationProfile();

            // The base lookup tries to reuse the previous record for this UUT type and
            // configuration. Only a false result leads into the defaults below, which give a blank
            // name and factory number, first-list choices and a 0 to 100 kPa range.
            if (!base.GetLastTimeCalibrationData(base.CalRecord.UUTConfiguration.UUTTypeID, base.CalRecord.UUTConfiguration.ID))
            {
                base.CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                base.CalRecord.UUTInfo.UUTType = base.CalRecord.UUTConfiguration.CurrentUUTType;
                base.CalRecord.UUTInfo.UUTName = string.Empty;
                base.CalRecord.UUTInfo.FactoryNo = string.Empty;
                DigitalPressureGaugeInfo accInfo = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;

                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // Picks the list instance whose ID equals the global default's ID rather than
                    // the global object itself. If no ID matches, the result is null.
                    accInfo.ServiceCondition = (from t
                                                in ServiceConditionList
                                                where t.ID == GlobalParam.Instance.DefaultServiceCondition.ID
                                                select t).FirstOrDefault();
                }
                if (AccuracyList != null && AccuracyList.Count > 0)
                {
                    accInfo.Accuracy = AccuracyList[0];
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    accInfo.WorkMeidum = WorkMediumList[0];
                }
                if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
                {
                    accInfo.SensorType = PressureSensorTypeList[0];
                }

                // The default range runs from 0 kPa to 100 kPa. Range.Unit is then copied from the
                // lower bound, the same rule CreateByCalibrationRecord and
                // RangeUnitSelectionChanged follow.
                accInfo.Range.Down.P = 0.0;
                accInfo.Range.Down.Unit = PressureUnit.kPa;
                accInfo.Range.Up.P = 100.0;
                accInfo.Range.Up.Unit = PressureUnit.kPa;
                accInfo.Range.Unit = accInfo.Range.Down.Unit;

                base.CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            }


            DigitalPressureGaugeInfo p = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;

            // Clearing OriginalAccuracy means a new record never starts in the degraded state.
            // CreateByCalibrationRecord shows the cancel-degrade option only when this field is
            // non-null.
            p.OriginalAccuracy = null;

            // The norm list is rebuilt from the UUT configuration on every new record. When the
            // list is non-empty, its first norm supplies the record's norm code and name; an empty
            // list leaves both fields as they were.
            base.CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < base.CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm industyNormInfo = new SerializableIndustryNorm(base.CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                base.CalRecord.CalibrationInfo.IndustryNormList.Add(industyNormInfo);
            }
            if (base.CalRecord.CalibrationInfo.IndustryNormList != null && base.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                base.CalRecord.CalibrationInfo.IndustryNormCode = base.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                base.CalRecord.CalibrationInfo.IndustryNormName = base.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            DigitalPressureGaugeInfo psi = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;

            // The list is rebuilt here, so a reused accuracy object from an earlier record is no
            // longer one of its entries. The lines below therefore match it again by FSPercent.
            InitializeAccuracyList();

            // WorkMediumList[0] assumes the default medium list has at least one entry.
            if (string.IsNullOrEmpty(psi.WorkMeidum)) psi.WorkMeidum = WorkMediumList[0];

            if (psi.Accuracy != null)
            {
                // The accuracy is matched by value. For example, a stored FSPercent of 0.05 picks
                // the list's 0.05 entry. A value missing from the list gives null, which the next
                // check replaces with the first list entry.
                psi.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? (from t in AccuracyList where t.FSPercent == psi.Accuracy.FSPercent select t).FirstOrDefault() : AccuracyList[0];
            }
            if (psi.Accuracy == null)
            {
                psi.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList[0] : psi.Accuracy;
            }
            // GetResolution is called once accuracy and range are settled; RangeTextChanged calls
            // it again after a range edit.
            psi.GetResolution();

            // This overwrites the service condition chosen above with the global default object
            // itself. FormLoad later swaps it for the list entry with the same ID.
            psi.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            //如果是新建立的记录，要重新获取记录编号；否则需要保存原来的编号信息；
            SetRecordNo(base.CalRecord.CalibrationInfo, base.CalRecord.UUTInfo);

            // Certificate number, verification date, auditor, audit status and upload fields are
            // reset so that nothing carries over from a reused previous record.
            base.CalRecord.CalibrationInfo.CertificateNo = "";

            base.InitializeCalibrationInterval();

            base.CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            base.CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is derived from the calibration date just set and the record's interval
            // value and interval type, so this line must stay after the date assignment above.
            base.CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(base.CalRecord.CalibrationInfo.CalibrationDate, base.CalRecord.CalibrationInfo.CalIntervalValue.Value, base.CalRecord.CalibrationInfo.CalIntervalDateTypeObject);

            base.CalRecord.CalibrationInfo.VerificationDate = null;

            // The received date comes from the UUT info, and GlobalDAO fills the environment
            // fields of CalibrationInfo.
            base.CalRecord.CalibrationInfo.ReceivedDate = base.CalRecord.UUTInfo.ReceivedDate;
            GlobalDAO.GetEnvironmentInfo(base.CalRecord.CalibrationInfo);

            base.CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.DigitalPressureGauge.WordsOfCertificate;

            base.CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;

            base.CalRecord.CalibrationInfo.Auditor = null;

            base.CalRecord.CalibrationInfo.AuditStatus = null;

            base.CalRecord.CalibrationInfo.UploadStatus = null;
            base.CalRecord.CalibrationInfo.UploadDate = null;

            // The laboratory is the default one looked up for the logged-in user's ID.
            base.CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // The configured calibration items are copied into a new collection. InitialTestItem
            // filters them by service condition and, when no item matches, replaces them with a
            // deep copy.
            base.CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(base.CalRecord.UUTConfiguration.CalibrationItemList);

            // A true JJGCalibrationMode makes the record a Calibration; otherwise it is a
            // Verification.
            base.CalRecord.CalibrationInfo.BusinessType = base.CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;

            base.CalRecord.CalibrationInfo.CalFee = base.CalRecord.UUTInfo.CalFee;


            // This first AsFound instance mainly carries the DataType. InitializeData reads that
            // type, builds a fresh instance from the current profile and copies the type onto it.
            base.CalRecord.AsFoundData = new JJG875_2005_TestData(base.CalRecord.UUTInfo,
                                                              base.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

            base.CalRecord.AsFoundData.DataType = TestDataType.AsFound;

            base.CalRecord.AsFoundData = InitializeData(base.CalRecord.AsFoundData, true);

            // The management commands capture the current CalRecord. Both record entry points
            // therefore create them again after CalRecord is set.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageTestDataCommand = new JJG875_2005ManageTestDataCommandTM(this);

            ManageMeasurementStandarInfoCommand = new Cal2.Wpf.Modules.DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(_uiVisualizer, base.CalRecord, View, base.CalRecord.UUTConfiguration.UUTTypeID);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWDIGITALGAUGECALRECORD");
        }

        /// <summary>
        /// 编辑记录
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Marking the record as not new stops RedoInitializeTestData from rebuilding its
            // stored readings. The flag is also passed to InitialCalibrationItems.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITDIGITALGAUGECALRECORD");

            base.CalRecord = record;

            // Records saved without a test configuration get one that points back at this record
            // and its UUT configuration, with a plain CalibrationProfileBase as the profile.
            if (base.CalRecord.TestConfiguration == null)
            {
                base.CalRecord.TestConfiguration = new TestProgramConfiguration();
                base.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { base.CalRecord };
                base.CalRecord.TestConfiguration.Configuration = base.CalRecord.UUTConfiguration;
                base.CalRecord.TestConfiguration.UUTType = base.CalRecord.UUTConfiguration.CurrentUUTType;
                base.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();

            }

            // An Unknow business type is treated as Verification.
            if (base.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                base.CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;


            // When the record has norms, the code and name are taken from the first one, as for a
            // new record.
            if (base.CalRecord.CalibrationInfo.IndustryNormList != null && base.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                base.CalRecord.CalibrationInfo.IndustryNormCode = base.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                base.CalRecord.CalibrationInfo.IndustryNormName = base.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            DigitalPressureGaugeInfo accInfo = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            //如果从数据库读出的等级不存在于绑定的下拉框中，添加进去
            if (!GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.Contains(accInfo.Accuracy.FSPercent))
            {
                // Appended with the VerificationLevel type, so the loop below always finds a
                // matching entry for the stored FSPercent.
                PressureAccuracy acc = new PressureAccuracy();
                acc.FSPercent = accInfo.Accuracy.FSPercent;
                acc.Type = AccuracyType.VerificationLevel;
                this.AccuracyList.Add(acc);
            }

            // Stored units are restored from their string form (SUnit), and Range.Unit follows the
            // lower bound's unit.
            accInfo.Range.Down.Unit = Unit.GetUnit(accInfo.Range.Down.SUnit);
            accInfo.Range.Up.Unit = Unit.GetUnit(accInfo.Range.Up.SUnit);
            accInfo.Range.Unit = accInfo.Range.Down.Unit;
            // The loop stops at the first entry whose FSPercent equals the stored one and puts
            // that list instance in place of the deserialised accuracy object.
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if ((accInfo.Accuracy.FSPercent == AccuracyList[i].FSPercent))
                {
                    accInfo.Accuracy = AccuracyList[i];
                    break;
                }
            }

            // The service condition is swapped for the list entry with the same ID. If no ID
            // matches, the stored object stays.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (accInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    accInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            if (accInfo.ServiceCondition == null && ServiceConditionList != null)
                accInfo.ServiceCondition = (from t
                                            in ServiceConditionList
                                            where t.ID == GlobalParam.Instance.DefaultServiceCondition.ID
                                            select t).FirstOrDefault();

            // Records saved without a work medium get the first default medium.
            if (string.IsNullOrEmpty(accInfo.WorkMeidum)) accInfo.WorkMeidum = WorkMediumList[0];

            //修约过的数据才修改等级
            if (accInfo.OriginalAccuracy != null)
            {
                base.IsShowCancelDegrade = true;
            }

            // The sensor type is replaced by the list entry with the same TypeID. Without a match,
            // the stored object is kept.
            for (int i = 0; i < PressureSensorTypeList.Count; i++)
            {
                if ((accInfo.SensorType.TypeID == PressureSensorTypeList[i].TypeID))
                {
                    accInfo.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }

            //修正历史数据
            string message;

            if (base.CalRecord.AsFoundData != null)
            {
                base.CalRecord.AsFoundData.UUTInfo = base.CalRecord.UUTInfo;

                // TransformTestDataProvider converts the stored AsFound data to the current
                // JJG875_2005 form. The returned message is not used, and IsCalculation is set so
                // the record counts as calculated.
                base.CalRecord.AsFoundData = TransformTestDataProvider.Instance.JJG875_2005_TransformTestData(base.CalRecord.AsFoundData, base.CalRecord.UUTConfiguration, out message);
                base.CalRecord.CalibrationInfo.IsCalculation = true;

                JJG875_2005_TestData jJG875_2005_TestData = base.CalRecord.AsFoundData as JJG875_2005_TestData;
                if (jJG875_2005_TestData.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.NotCalibration ||
                    jJG875_2005_TestData.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.Unknown)
                {
                    // Only a list of exactly three values is copied into the cache. NaN entries
                    // become empty strings, and other entries use plain ToString without rounding.
                    // FormLoad then overwrites the cache with rounded text through
                    // InitialZeroData.
                    if (jJG875_2005_TestData.StaticPressureZeroValueList != null && jJG875_2005_TestData.StaticPressureZeroValueList.Count == 3)
                    {
                        if (double.IsNaN(jJG875_2005_TestData.StaticPressureZeroValueList[0]))
                            AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue = "";
                        else
                            AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue = jJG875_2005_TestData.StaticPressureZeroValueList[0].ToString();
                        if (double.IsNaN(jJG875_2005_TestData.StaticPressureZeroValueList[1]))
                            AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue = "";
                        else
                            AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue = jJG875_2005_TestData.StaticPressureZeroValueList[1].ToString();
                        if (double.IsNaN(jJG875_2005_TestData.StaticPressureZeroValueList[2]))
                            AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue = "";
                        else
                            AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue = jJG875_2005_TestData.StaticPressureZeroValueList[2].ToString();
                    }
                }
                if (jJG875_2005_TestData.TestItemOfZeroShift != CalibrationRecordTestItemStatus.NotCalibration ||
                    jJG875_2005_TestData.TestItemOfZeroShift != CalibrationRecordTestItemStatus.Unknown)
                {
                    // Zero shift needs exactly five stored values. Any other count leaves the
                    // cache unchanged, and NaN entries show as blank text.
                    if (jJG875_2005_TestData.ZeroShiftValueList != null && jJG875_2005_TestData.ZeroShiftValueList.Count == 5)
                    {
                        if (double.IsNaN(jJG875_2005_TestData.ZeroShiftValueList[0]))
                            AsFoundZeroShiftValues.FirstZeroShiftValue = "";
                        else
                            AsFoundZeroShiftValues.FirstZeroShiftValue = jJG875_2005_TestData.ZeroShiftValueList[0].ToString();
                        if (double.IsNaN(jJG875_2005_TestData.ZeroShiftValueList[1]))
                            AsFoundZeroShiftValues.SecondZeroShiftValue = "";
                        else
                            AsFoundZeroShiftValues.SecondZeroShiftValue = jJG875_2005_TestData.ZeroShiftValueList[1].ToString();
                        if (double.IsNaN(jJG875_2005_TestData.ZeroShiftValueList[2]))
                            AsFoundZeroShiftValues.ThirdZeroShiftValue = "";
                        else
                            AsFoundZeroShiftValues.ThirdZeroShiftValue = jJG875_2005_TestData.ZeroShiftValueList[2].ToString();
                        if (double.IsNaN(jJG875_2005_TestData.ZeroShiftValueList[3]))
                            AsFoundZeroShiftValues.FourthZeroShiftValue = "";
                        else
                            AsFoundZeroShiftValues.FourthZeroShiftValue = jJG875_2005_TestData.ZeroShiftValueList[3].ToString();
                        if (double.IsNaN(jJG875_2005_TestData.ZeroShiftValueList[4]))
                            AsFoundZeroShiftValues.FifthZeroShiftValue = "";
                        else
                            AsFoundZeroShiftValues.FifthZeroShiftValue = jJG875_2005_TestData.ZeroShiftValueList[4].ToString();
                    }
                }
            }
            if (base.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData.UUTInfo = base.CalRecord.UUTInfo;

                // The AsLeft data goes through the same conversion and cache filling as AsFound,
                // into the AsLeft caches.
                base.CalRecord.AsLeftData = TransformTestDataProvider.Instance.JJG875_2005_TransformTestData(base.CalRecord.AsLeftData, base.CalRecord.UUTConfiguration, out message);
                base.CalRecord.CalibrationInfo.IsCalculation = true;
                JJG875_2005_TestData jJG875_2005_TestData = base.CalRecord.AsLeftData as JJG875_2005_TestData;
                if (jJG875_2005_TestData.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.NotCalibration ||
                    jJG875_2005_TestData.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.Unknown)
                {
                    if (jJG875_2005_TestData.StaticPressureZeroValueList != null && jJG875_2005_TestData.StaticPressureZeroValueList.Count == 3)
                    {
                        if (double.IsNaN(jJG875_2005_TestData.StaticPressureZeroValueList[0]))
                            AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue = "";
                        else
                            AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue = jJG875_2005_TestData.StaticPressureZeroValueList[0].ToString();
                        if (double.IsNaN(jJG875_2005_TestData.StaticPressureZeroValueList[1]))
                            AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue = "";
                        else
                            AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue = jJG875_2005_TestData.StaticPressureZeroValueList[1].ToString();
                        if (double.IsNaN(jJG875_2005_TestData.StaticPressureZeroValueList[2]))
                            AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue = "";
                        else
                            AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue = jJG875_2005_TestData.StaticPressureZeroValueList[2].ToString();
                    }
                }
                if (jJG875_2005_TestData.TestItemOfZeroShift != CalibrationRecordTestItemStatus.NotCalibration ||
                    jJG875_2005_TestData.TestItemOfZeroShift != CalibrationRecordTestItemStatus.Unknown)
                {
                    if (jJG875_2005_TestData.ZeroShiftValueList != null && jJG875_2005_TestData.ZeroShiftValueList.Count == 5)
                    {
                        if (double.IsNaN(jJG875_2005_TestData.ZeroShiftValueList[0]))
                            AsLeftZeroShiftValues.FirstZeroShiftValue = "";
                        else
                            AsLeftZeroShiftValues.FirstZeroShiftValue = jJG875_2005_TestData.ZeroShiftValueList[0].ToString();
                        if (double.IsNaN(jJG875_2005_TestData.ZeroShiftValueList[1]))
                            AsLeftZeroShiftValues.SecondZeroShiftValue = "";
                        else
                            AsLeftZeroShiftValues.SecondZeroShiftValue = jJG875_2005_TestData.ZeroShiftValueList[1].ToString();
                        if (double.IsNaN(jJG875_2005_TestData.ZeroShiftValueList[2]))
                            AsLeftZeroShiftValues.ThirdZeroShiftValue = "";
                        else
                            AsLeftZeroShiftValues.ThirdZeroShiftValue = jJG875_2005_TestData.ZeroShiftValueList[2].ToString();
                        if (double.IsNaN(jJG875_2005_TestData.ZeroShiftValueList[3]))
                            AsLeftZeroShiftValues.FourthZeroShiftValue = "";
                        else
                            AsLeftZeroShiftValues.FourthZeroShiftValue = jJG875_2005_TestData.ZeroShiftValueList[3].ToString();
                        if (double.IsNaN(jJG875_2005_TestData.ZeroShiftValueList[4]))
                            AsLeftZeroShiftValues.FifthZeroShiftValue = "";
                        else
                            AsLeftZeroShiftValues.FifthZeroShiftValue = jJG875_2005_TestData.ZeroShiftValueList[4].ToString();
                    }
                }
            }


            // Saved failure text is shown again when the record is opened.
            if (!string.IsNullOrEmpty(base.CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;

            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageTestDataCommand = new JJG875_2005ManageTestDataCommandTM(this);

            ManageMeasurementStandarInfoCommand = new Cal2.Wpf.Modules.DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(_uiVisualizer, base.CalRecord, View, base.CalRecord.UUTConfiguration.UUTTypeID);

            var asFundData = base.CalRecord.AsFoundData as JJG875_2005_TestData;
            if (asFundData != null)
            {
                // The export-image option is offered when at least one pressure row has an
                // ascending or descending image ID and the global image display flag is on.
                // HasImage applies both rules.
                base.IsShowAsFoundExportReadingImage = asFundData != null
                               && asFundData.PressureData.Any(t => HasImage(t));
            }
            var asLeftData = base.CalRecord.AsLeftData as JJG875_2005_TestData;
            if (asLeftData != null)
            {
                base.IsShowAsLeftExportReadingImage = asLeftData != null
                               && asLeftData.PressureData.Any(t => HasImage(t));
            }
        }



        /// <summary>
        /// 窗体加载时的操作 
        /// </summary>
        public override void FormLoad()
        {
            //检定数据
            //是否完成了检定
            DigitalPressureGaugeInfo pti = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            // Both datasets get the global digital-gauge accuracy grades. The two HasValue flags
            // tell the base page which tabs hold data.
            if (base.CalRecord.AsFoundData != null)
            {
                base.CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.DigitalPressureGauge.Accuracy;
                base.IsAsFoundDataHasValue = true;
            }
            else
                base.IsAsFoundDataHasValue = false;

            if (base.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.DigitalPressureGauge.Accuracy;
                base.IsAsLeftDataHasValue = true;
            }
            else
                base.IsAsLeftDataHasValue = false;

            //保持LastRecord的使用条件、准确度等级对象的引用一致性
            if (pti != null)
            {
                // Each field is re-linked to the list entry with the same ID, FSPercent or TypeID.
                // An empty list keeps the field unchanged, and a value absent from a non-empty
                // list becomes null.
                pti.ServiceCondition = ServiceConditionList != null && ServiceConditionList.Count > 0 ? (from t in ServiceConditionList where t.ID == pti.ServiceCondition.ID select t).FirstOrDefault() : pti.ServiceCondition;
                pti.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? (from t in AccuracyList where t.FSPercent == pti.Accuracy.FSPercent select t).FirstOrDefault() : pti.Accuracy;
                pti.SensorType = PressureSensorTypeList != null && PressureSensorTypeList.Count > 0 ? (from t in PressureSensorTypeList where t.TypeID == pti.SensorType.TypeID select t).FirstOrDefault() : pti.SensorType;
            }

            (base.CalRecord.AsFoundData as JJG875_2005_TestData)?.SynchronizeStabilitySetPointData();

            (base.CalRecord.AsLeftData as JJG875_2005_TestData)?.SynchronizeStabilitySetPointData();
            // Base loading runs after the re-linking and the stability set-point synchronisation.
            // The test items and zero caches are set up after it.
            base.FormLoad();

            #region 检定项目判断
            // InitialTestItem returns at once for a null dataset, so a record with only AsFound
            // data is handled without extra checks.
            InitialTestItem(base.CalRecord.AsFoundData);
            InitialTestItem(base.CalRecord.AsLeftData);
            #endregion

            // This fills the caches with text rounded to UUTDecimalDigits. InitialZeroData indexes
            // [0..2] and [0..4], so the stored lists must hold at least three and five values.
            InitialZeroData(base.CalRecord.AsFoundData, AsFoundStaticPressureZeroValues, AsFoundZeroShiftValues);
            InitialZeroData(base.CalRecord.AsLeftData, AsLeftStaticPressureZeroValues, AsLeftZeroShiftValues);
        }

        /// <summary>
        /// 自动计算
        /// </summary>
        void RefreshCalculationMethod()
        {
            // Copies the global calculation method onto each dataset just before calculating, so a
            // changed setting applies to the next calculation.
            if (base.CalRecord.AsLeftData != null)
            {
                JJG875_2005_TestData asleftData = base.CalRecord.AsLeftData as JJG875_2005_TestData;
                if (asleftData != null) asleftData.CalculationMethod = GlobalParam.Instance.DigitalPressureGauge.CalculationMethod;
            }
            if (base.CalRecord.AsFoundData != null)
            {
                JJG875_2005_TestData asfoundData = base.CalRecord.AsFoundData as JJG875_2005_TestData;
                if (asfoundData != null) asfoundData.CalculationMethod = GlobalParam.Instance.DigitalPressureGauge.CalculationMethod;
            }
        }

        /// <summary>
        /// The parameterless calculation refreshes the calculation method first and then runs the
        /// base calculation.
        /// </summary>
        protected override void Calculate()
        {
            RefreshCalculationMethod();
            base.Calculate();
        }

        /// <summary>
        /// The zero caches are parsed into both datasets first, so the base calculation uses the
        /// values typed on the page.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            SetDataToStaticPressureZeroValue();
            SetDataToZeroShiftValue();
            bool result = base.Calculate(isShowMessage);
            if (result)
            {
                // The failure section opens when the calculation produced failure text or the user
                // has edited it. Content visibility follows the expander.
                this.IsShowNoPassExpander = !string.IsNullOrEmpty(base.CalRecord.CalibrationInfo.NoPassContent) || base.CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                this.IsShowNoPassContent = this.IsShowNoPassExpander;

                //是否修约了
                JJG875_2005_TestData testData;
                // The AsLeft data decides the degrade option when it exists, otherwise the AsFound
                // data does. A dataset whose calculated data does not pass enables Degrade.
                if (base.CalRecord.AsLeftData != null)
                {
                    testData = base.CalRecord.AsLeftData as JJG875_2005_TestData;
                }
                else
                {
                    testData = base.CalRecord.AsFoundData as JJG875_2005_TestData;
                }

                base.IsShowDegrade = !testData.GetIsDataCalcPass();
            }
            return result;
        }

        /// <summary>
        /// 修约
        /// </summary>
        public override void Degrade()
        {
            // The current accuracy is saved first, so CancelDegradeNotSave can always restore it.
            // The loop then tries later AccuracyList entries and recalculates after each step. For
            // example, with entries [a, b, c] and current a, index 0 moves to b and calculates; if
            // b fails, index 1 moves to c. The first passing result asks the user to keep it.
            DigitalPressureGaugeInfo pti = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            pti.OriginalAccuracy = pti.Accuracy;

            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pti.Accuracy == AccuracyList[i])
                {
                    pti.Accuracy = AccuracyList[i + 1];
                }
                this.Calculate(false);

                if (base.IsShowDegrade == false)
                {
                    base.IsShowCancelDegrade = true;
                    // Yes keeps the new accuracy and hides the degrade option; any other answer
                    // restores the original accuracy and recalculates.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pti.Accuracy)) != System.Windows.MessageBoxResult.Yes)
                    {
                        base.IsShowCancelDegrade = false;
                        this.CancelDegradeNotSave();
                    }
                    else
                    {
                        base.IsShowDegrade = false;
                    }

                    return;
                }

            }
            // Reached when no later entry gives a passing result. The user is told so and the
            // original accuracy is restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 取消修约
        /// </summary>
        public override void CancelDegrade()
        {
            // The accuracy is restored and recalculated before the base cancel step runs.
            this.CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Restores the accuracy saved by Degrade, clears OriginalAccuracy and recalculates. If
        /// nothing was saved, Accuracy becomes null.
        /// </summary>
        void CancelDegradeNotSave()
        {
            DigitalPressureGaugeInfo pti = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            pti.Accuracy = pti.OriginalAccuracy;
            pti.OriginalAccuracy = null;
            base.IsShowCancelDegrade = false;
            this.Calculate(false);
        }

        /// <summary>
        /// 新建记录
        /// </summary>
        public override void NewCalibration()
        {
            // After the base reset, the failure section is hidden and the calibration mode is
            // taken from the global setting.
            base.NewCalibration();

            IsShowNoPassExpander = false;
            base.CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// 定制检定规范
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // The profile is cloned so the dialog edits a copy. The current profile stays
            // unchanged unless the dialog returns OK.
            if (base.CalRecord.TestData == null) return;
            DigitalPressureGaugeCalibrationProfile profile = base.CalRecord.TestData.Profile.Clone() as DigitalPressureGaugeCalibrationProfile;
            if (base.CalRecord.UUTInfo == null) return;
            Cal2.DomainModel.UUT uut = base.CalRecord.UUTInfo.ConvertToUUT();
            bool isChangeSetPointCount = true;
            // Set-point counts may only change while the record has no calculated Pass or UnPass
            // result; a calculated result locks the count in the helper dialog.
            if ((base.CalRecord.CalibrationInfo != null) && ((base.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                base.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass) && base.CalRecord.CalibrationInfo.IsCalculation)) isChangeSetPointCount = false;
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, isChangeSetPointCount, MyViewWindow);
            if (!helper.IsOK) return;
            profile = helper.Profile as DigitalPressureGaugeCalibrationProfile;
            // After an accepted change the record counts as uncalculated. Both datasets get the
            // same new profile instance and are reinitialised from it.
            base.CalRecord.CalibrationInfo.IsCalculation = false;
            if (base.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData.Profile = profile;

                InitilizeProfile(base.CalRecord.AsLeftData);
            }
            if (base.CalRecord.AsFoundData != null)
            {
                base.CalRecord.AsFoundData.Profile = profile;
                InitilizeProfile(base.CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// 编辑校准项目
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            // The dialog receives CalibrationItemList and the edit flag. Only an OK result reruns
            // the service-condition handler, which rebuilds the test items of both datasets; a
            // null or false result changes nothing.
            var vm = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", vm, MyViewWindow);

            if (result != null)
            {
                if (result.Value)
                {
                    this.ServiceConditionSelectionChanged();
                }
            }
        }

        /// <summary>
        /// 获取最近一次的校准数据
        /// </summary>
        public void GetCalibrationDataLastTime()
        {
            // The dialog offers earlier calibrations for this UUT and profile. On OK, the chosen
            // record is loaded through CalibrationDataDAO and its TestData is passed to each
            // existing dataset's InitialCalibrationDataLastTime.
            GetLastTimePressureDataViewModel vm = new GetLastTimePressureDataViewModel(base.CalRecord.UUTInfo, base.CalRecord.TestData.Profile);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_GetLastTimePressureData", vm);

            if (result != null && (bool)result)
            {
                CalibrationRecord calRecord = CalibrationDataDAO.CreateCalibrationRecord(CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(vm.CalibrationDataView));

                if (base.CalRecord.AsFoundData != null)
                    (base.CalRecord.AsFoundData as JJG875_2005_TestData).InitialCalibrationDataLastTime(calRecord.TestData);
                if (base.CalRecord.AsLeftData != null)
                    (base.CalRecord.AsLeftData as JJG875_2005_TestData).InitialCalibrationDataLastTime(calRecord.TestData);
            }
        }

        /// <summary>
        /// 此准确度等级来源于产品数据库，代码内不可以增减！
        /// </summary>
        private void InitializeAccuracyList()
        {
            // A new collection is created on every call, keeping the order of the global levels.
            // Each entry gets the VerificationLevel type.
            AccuracyList = new ObservableCollection<PressureAccuracy>();

            double[] level = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.ToArray();

            for (int i = 0; i < level.Length; i++)
            {
                PressureAccuracy item = new PressureAccuracy();
                item.FSPercent = level[i];
                item.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(item);
            }
        }

        /// <summary>
        /// The record profile is rebuilt from the gauge info even when data is null. A true
        /// initialAllInfo creates a new test data instance and resets the caches and items. A false
        /// value keeps the instance and its readings and only refreshes digits, grades and result.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            DigitalPressureGaugeInfo pti = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            base.CalRecord.TestConfiguration.Profile = InitializeProfile(pti);
            if (data != null)
            {
                TestDataType type = data.DataType;
                if (initialAllInfo)
                {
                    data = new JJG875_2005_TestData(base.CalRecord.UUTInfo,
                                              base.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                }
                data.DataType = type;
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pti.Resolution);

                // Reference readings always carry one more decimal digit than the UUT readings;
                // for example, 3 UUT digits give 4 reference digits.
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;

                data.AccuracyGrades = GlobalParam.Instance.DigitalPressureGauge.Accuracy;

                // Every re-initialised dataset goes back to InCalibration until the next
                // calculation.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                if (initialAllInfo)
                {
                    if (data == base.CalRecord.AsFoundData)
                    {
                        this.AsFoundStaticPressureZeroValues.Clear();
                        this.AsFoundZeroShiftValues.Clear();
                    }
                    else
                    {
                        this.AsLeftStaticPressureZeroValues.Clear();
                        this.AsLeftZeroShiftValues.Clear();
                    }
                    // A full rebuild also reapplies the profile, which rebinds the pressure rows,
                    // and rebuilds the test items.
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// 新建检定数据
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Always builds a new dataset of the requested type from a freshly prepared profile.
            // Digits, result and profile are set as in InitializeData, then the profile and test
            // items are applied.
            DigitalPressureGaugeInfo pti = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            base.CalRecord.TestConfiguration.Profile = InitializeProfile(pti);


            TestDataBase data = new JJG875_2005_TestData(base.CalRecord.UUTInfo,
                                              base.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pti.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = base.CalRecord.TestConfiguration.Profile;

            InitilizeProfile(data);

            //检定项目判定
            InitialTestItem(data);
            return data;

        }

        /// <summary>
        /// 根据被检仪器判断需要检定的项目
        /// </summary>
        /// <param name="testdata">检定数据</param>
        void InitialTestItem(TestDataBase testdata)
        {
            // Null datasets are skipped. Items are filtered by reference equality against the
            // gauge's current ServiceCondition. That is one reason the service condition must
            // point to a list instance.
            if (testdata == null) return;
            DigitalPressureGaugeInfo dialInfo = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            if (base.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(base.CalRecord.UUTConfiguration.CalibrationItemList.Where
                                (t => t.ServiceCondition == dialInfo.ServiceCondition));
                // The serialize/deserialize round trip stores a deep copy in CalibrationInfo, so
                // the record's item config shares no item objects with CalibrationItemList.
                base.CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer()) as ObservableCollection<CalibrationItem>;
            }
            else CalibrationItemList = new ObservableCollection<CalibrationItem>(base.CalRecord.CalibrationInfo.CalibrationItemConfig.Where
                                (t => t.ServiceCondition == dialInfo.ServiceCondition));

            // If the stored config has no items for the current condition, the list falls back to
            // the UUT configuration and the stored config is overwritten with a copy. For example,
            // switching to a condition the saved record never used replaces its config.
            if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(base.CalRecord.UUTConfiguration.CalibrationItemList.Where
                                (t => t.ServiceCondition == dialInfo.ServiceCondition));
                base.CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer()) as ObservableCollection<CalibrationItem>;
            }

            JJG875_2005_TestData jjg875_2005_testdata = testdata as JJG875_2005_TestData;
            if (jjg875_2005_testdata != null)
            {
                // The test data receives the filtered items together with IsNew and decides which
                // checks apply.
                jjg875_2005_testdata.InitialCalibrationItems(IsNew, CalibrationItemList);
            }
        }

        /// <summary>
        /// 根据被检仪器判断需要加载的校准规范
        /// </summary>
        /// <param name="pInfo">仪器信息</param>
        PressureCalibrationProfile InitializeProfile(DigitalPressureGaugeInfo pInfo)
        {
            // The existing digital-gauge profile of the current test data is reused and changed in
            // place; otherwise a new one is created. Range and three negative set points are
            // always applied.
            DigitalPressureGaugeCalibrationProfile profile = new DigitalPressureGaugeCalibrationProfile();
            if (base.CalRecord.TestData != null && base.CalRecord.TestData.Profile != null && base.CalRecord.TestData.Profile is DigitalPressureGaugeCalibrationProfile)
            {
                profile = base.CalRecord.TestData.Profile as DigitalPressureGaugeCalibrationProfile;
            }
            profile.Range = pInfo.Range;
            profile.NegativeSetPointNumber = 3;
            // The cycle count is captured before any override so the check below can tell whether
            // it changed.
            int cycle = profile.Cycles;
            // FSPercent 0.1 and above uses one set-point count from global settings, and lower
            // values use the other; for example 0.05 takes the second branch. Cycles are only
            // overridden for one CompanyName value of ACalProductInfo.
            if (pInfo.Accuracy.FSPercent >= 0.1)
            {
                //0.1级规程要求的校准点数和循环次数
                profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber;
                //特定客户要求的循环次数
                if (ACalProductInfo.Company == CompanyName.IxraVel)
                {
                    profile.Cycles = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracyCycles;
                }
            }
            else
            {
                //0.05级规程要求的校准点数和循环次数
                profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber;
                //特定客户要求的循环次数
                if (ACalProductInfo.Company == CompanyName.IxraVel)
                {
                    profile.Cycles = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracyCycles;
                }
            }

            // Existing points are kept only when the cycle count is unchanged and the point count
            // already equals SetPointNumber. For example, 5 points with SetPointNumber 6 are
            // cleared. A null Points list compares as unequal and the clear is skipped.
            if (!(profile.Cycles == cycle && (profile.Points?.Count == profile.SetPointNumber)))
            {
                profile.Points?.Clear();
            }

            profile.UUTConfiguration = base.CalRecord.UUTConfiguration;

            PressureCalibrationProfileViewModel pcvm = new PressureCalibrationProfileViewModel(profile);
            // The profile that is returned comes from the PressureCalibrationProfileViewModel, not
            // directly from the object prepared above.
            profile = pcvm.GetCalibrationProfile() as DigitalPressureGaugeCalibrationProfile;
            return profile;
        }

        /// <summary>
        /// This is a different method from InitializeProfile, despite the similar name. It applies
        /// the profile to one test data and rebinds the pressure rows, while InitializeProfile
        /// builds the profile itself. The failure expander is hidden because earlier results no
        /// longer match.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;

            JJG875_2005_TestData testData = data as JJG875_2005_TestData;
            if (testData != null)
            {
                testData.InitilizeProfile(true);
            }
            InitialBindingPressureData(testData);
            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// 修改准确等级的时候重新初始化检定数据数组
        /// </summary>
        void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only new records are rebuilt. Saved records keep their stored test data whatever
            // accuracy, range or resolution is selected.
            if (IsNew)
            {
                if (base.CalRecord.AsFoundData != null)
                {
                    base.CalRecord.AsFoundData = InitializeData(base.CalRecord.AsFoundData, initialAllInfo);
                }
                if (base.CalRecord.AsLeftData != null)
                {
                    base.CalRecord.AsLeftData = InitializeData(base.CalRecord.AsLeftData, initialAllInfo);
                }
            }
        }

        /// <summary>
        /// 校验被检仪器基本信息
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // All checks run even after the first failure. Each failing field appends its label,
            // the not-empty text and a line break, so errorMessage lists every problem at once.
            bool result = base.ValidBaseInfo(ref errorMessage);
            PressureGaugeInfo pgi = base.CalRecord.UUTInfo as PressureGaugeInfo;
            string notEmpty = LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY");

            if (string.IsNullOrEmpty(pgi.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + notEmpty + "\r\n";
            }
            if (pgi.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + notEmpty + "\r\n";
            }
            if (!pgi.Accuracy.IsValidAccuracy())
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + notEmpty + "\r\n";
            }
            // The range is rejected when either bound is NaN or the lower bound has no unit.
            if (double.IsNaN(pgi.Range.Down.P) || double.IsNaN(pgi.Range.Up.P) || pgi.Range.Down.Unit == null)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + notEmpty + "\r\n";
            }
            // A resolution of NaN, zero or a negative value fails, so 0.0 is reported as empty.
            if (double.IsNaN(pgi.Resolution) || pgi.Resolution <= 0.0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + notEmpty + "\r\n";
            }
            if (pgi.SensorType == PressureSensorType.Unknow)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + notEmpty + "\r\n";
            }
            return result;
        }

        /// <summary>
        /// 将输入值加入零位数据列表，无法解析时按0处理
        /// </summary>
        /// <returns>输入值是否可以解析</returns>
        static bool AddZeroValue(ObservableCollection<double> valueList, string input, int digits, out string roundedValue)
        {
            // A parsed input is added to the list rounded to the given digits, and its rounded
            // text comes back through the out value. Unparseable input, such as an empty box, adds
            // 0.0 and returns a rounded zero string with false.
            double value;
            if (double.TryParse(input, out value))
            {
                valueList.Add(DecimalDigitsRound.RoundDouble45(value, digits));
                roundedValue = DecimalDigitsRound.Round45(value, digits);
                return true;
            }
            valueList.Add(0.0);
            roundedValue = DecimalDigitsRound.Round45(0.0, digits);
            return false;
        }

        /// <summary>
        /// 将界面输入的静压零位数据写入检定数据
        /// </summary>
        private bool SetDataToStaticPressureZeroValue()
        {
            // When the current dataset does not check static-pressure zero, nothing is written and
            // true is returned. Otherwise each dataset gets a new list filled in First, Second,
            // Third order. Index 0 to 2 must keep this order, because InitialZeroData and
            // CreateByCalibrationRecord read it back that way.
            bool result = true;
            if (base.CalRecord.TestData != null)
            {
                JJG875_2005_TestData currentData = base.CalRecord.TestData as JJG875_2005_TestData;
                if (!currentData.IsCheckStaticPressureZero) return result;
            }

            string rounded;
            bool parsed;
            if (base.CalRecord.AsFoundData != null)
            {
                JJG875_2005_TestData asFoundData = base.CalRecord.AsFoundData as JJG875_2005_TestData;
                int digits = asFoundData.UUTDecimalDigits;
                asFoundData.StaticPressureZeroValueList = new ObservableCollection<double>();

                // The test data always gets the rounded text. The page text is replaced only when
                // parsing succeeded, so unparseable input stays visible while the data holds a
                // rounded zero.
                parsed = AddZeroValue(asFoundData.StaticPressureZeroValueList, AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue, digits, out rounded);
                asFoundData.FirstStaticPressureZeroValue = rounded;
                if (parsed) AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue = rounded;

                parsed = AddZeroValue(asFoundData.StaticPressureZeroValueList, AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue, digits, out rounded);
                asFoundData.SecondStaticPressureZeroValue = rounded;
                if (parsed) AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue = rounded;

                parsed = AddZeroValue(asFoundData.StaticPressureZeroValueList, AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue, digits, out rounded);
                asFoundData.ThirdStaticPressureZeroValue = rounded;
                if (parsed) AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue = rounded;

                // A NaN in the rebuilt list makes the method return false, and the values are
                // still written.
                if (asFoundData.StaticPressureZeroValueList.Contains(double.NaN)) result = false;
            }
            if (base.CalRecord.AsLeftData != null)
            {
                JJG875_2005_TestData asLeftData = base.CalRecord.AsLeftData as JJG875_2005_TestData;
                int digits = asLeftData.UUTDecimalDigits;
                asLeftData.StaticPressureZeroValueList = new ObservableCollection<double>();

                parsed = AddZeroValue(asLeftData.StaticPressureZeroValueList, AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue, digits, out rounded);
                asLeftData.FirstStaticPressureZeroValue = rounded;
                if (parsed) AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue = rounded;

                parsed = AddZeroValue(asLeftData.StaticPressureZeroValueList, AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue, digits, out rounded);
                asLeftData.SecondStaticPressureZeroValue = rounded;
                if (parsed) AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue = rounded;

                parsed = AddZeroValue(asLeftData.StaticPressureZeroValueList, AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue, digits, out rounded);
                asLeftData.ThirdStaticPressureZeroValue = rounded;
                if (parsed) AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue = rounded;

                if (asLeftData.StaticPressureZeroValueList.Contains(double.NaN)) result = false;
            }
            return result;
        }

        /// <summary>
        /// 将界面输入的零位偏移数据写入检定数据
        /// </summary>
        private bool SetDataToZeroShiftValue()
        {
            // Same flow as the static-pressure method, with five zero-shift values in First to
            // Fifth order, and skipped when the current dataset does not check zero shift.
            bool result = true;
            if (base.CalRecord.TestData != null)
            {
                JJG875_2005_TestData currentData = base.CalRecord.TestData as JJG875_2005_TestData;
                if (!currentData.IsCheckZeroShift) return result;
            }

            string rounded;
            bool parsed;
            if (base.CalRecord.AsFoundData != null)
            {
                JJG875_2005_TestData asFoundData = base.CalRecord.AsFoundData as JJG875_2005_TestData;
                int digits = asFoundData.UUTDecimalDigits;
                asFoundData.ZeroShiftValueList = new ObservableCollection<double>();

                parsed = AddZeroValue(asFoundData.ZeroShiftValueList, AsFoundZeroShiftValues.FirstZeroShiftValue, digits, out rounded);
                asFoundData.FirstZeroShiftValue = rounded;
                if (parsed) AsFoundZeroShiftValues.FirstZeroShiftValue = rounded;

                parsed = AddZeroValue(asFoundData.ZeroShiftValueList, AsFoundZeroShiftValues.SecondZeroShiftValue, digits, out rounded);
                asFoundData.SecondZeroShiftValue = rounded;
                if (parsed) AsFoundZeroShiftValues.SecondZeroShiftValue = rounded;

                parsed = AddZeroValue(asFoundData.ZeroShiftValueList, AsFoundZeroShiftValues.ThirdZeroShiftValue, digits, out rounded);
                asFoundData.ThirdZeroShiftValue = rounded;
                if (parsed) AsFoundZeroShiftValues.ThirdZeroShiftValue = rounded;

                parsed = AddZeroValue(asFoundData.ZeroShiftValueList, AsFoundZeroShiftValues.FourthZeroShiftValue, digits, out rounded);
                asFoundData.FourthZeroShiftValue = rounded;
                if (parsed) AsFoundZeroShiftValues.FourthZeroShiftValue = rounded;

                parsed = AddZeroValue(asFoundData.ZeroShiftValueList, AsFoundZeroShiftValues.FifthZeroShiftValue, digits, out rounded);
                asFoundData.FifthZeroShiftValue = rounded;
                if (parsed) AsFoundZeroShiftValues.FifthZeroShiftValue = rounded;

                if (asFoundData.ZeroShiftValueList.Contains(double.NaN)) result = false;
            }
            if (base.CalRecord.AsLeftData != null)
            {
                JJG875_2005_TestData asLeftData = base.CalRecord.AsLeftData as JJG875_2005_TestData;
                int digits = asLeftData.UUTDecimalDigits;
                asLeftData.ZeroShiftValueList = new ObservableCollection<double>();

                parsed = AddZeroValue(asLeftData.ZeroShiftValueList, AsLeftZeroShiftValues.FirstZeroShiftValue, digits, out rounded);
                asLeftData.FirstZeroShiftValue = rounded;
                if (parsed) AsLeftZeroShiftValues.FirstZeroShiftValue = rounded;

                parsed = AddZeroValue(asLeftData.ZeroShiftValueList, AsLeftZeroShiftValues.SecondZeroShiftValue, digits, out rounded);
                asLeftData.SecondZeroShiftValue = rounded;
                if (parsed) AsLeftZeroShiftValues.SecondZeroShiftValue = rounded;

                parsed = AddZeroValue(asLeftData.ZeroShiftValueList, AsLeftZeroShiftValues.ThirdZeroShiftValue, digits, out rounded);
                asLeftData.ThirdZeroShiftValue = rounded;
                if (parsed) AsLeftZeroShiftValues.ThirdZeroShiftValue = rounded;

                parsed = AddZeroValue(asLeftData.ZeroShiftValueList, AsLeftZeroShiftValues.FourthZeroShiftValue, digits, out rounded);
                asLeftData.FourthZeroShiftValue = rounded;
                if (parsed) AsLeftZeroShiftValues.FourthZeroShiftValue = rounded;

                parsed = AddZeroValue(asLeftData.ZeroShiftValueList, AsLeftZeroShiftValues.FifthZeroShiftValue, digits, out rounded);
                asLeftData.FifthZeroShiftValue = rounded;
                if (parsed) AsLeftZeroShiftValues.FifthZeroShiftValue = rounded;

                if (asLeftData.ZeroShiftValueList.Contains(double.NaN)) result = false;
            }
            return result;
        }

        /// <summary>
        /// 将检定数据中的零位数据显示到界面
        /// </summary>
        private bool InitialZeroData(TestDataBase data, JJG875_2005StaticPressureZeroItemData staticZeroData, JJG875_2005ZeroShiftItemData zeroShiftData)
        {
            // Returns false for non-JJG875_2005 data. Otherwise the stored lists are formatted
            // with Round45 to UUTDecimalDigits, so, for example, the text follows the UUT digit
            // count rather than the raw stored value.
            JJG875_2005_TestData testData = data as JJG875_2005_TestData;
            if (testData == null) return false;

            int digits = testData.UUTDecimalDigits;
            if (staticZeroData == null) staticZeroData = new JJG875_2005StaticPressureZeroItemData();
            staticZeroData.FirstStaticPressureZeroValue = DecimalDigitsRound.Round45(testData.StaticPressureZeroValueList[0], digits);
            staticZeroData.SecondStaticPressureZeroValue = DecimalDigitsRound.Round45(testData.StaticPressureZeroValueList[1], digits);
            staticZeroData.ThirdStaticPressureZeroValue = DecimalDigitsRound.Round45(testData.StaticPressureZeroValueList[2], digits);

            if (zeroShiftData == null) zeroShiftData = new JJG875_2005ZeroShiftItemData();
            zeroShiftData.FirstZeroShiftValue = DecimalDigitsRound.Round45(testData.ZeroShiftValueList[0], digits);
            zeroShiftData.SecondZeroShiftValue = DecimalDigitsRound.Round45(testData.ZeroShiftValueList[1], digits);
            zeroShiftData.ThirdZeroShiftValue = DecimalDigitsRound.Round45(testData.ZeroShiftValueList[2], digits);
            zeroShiftData.FourthZeroShiftValue = DecimalDigitsRound.Round45(testData.ZeroShiftValueList[3], digits);
            zeroShiftData.FifthZeroShiftValue = DecimalDigitsRound.Round45(testData.ZeroShiftValueList[4], digits);
            return true;
        }

        /// <summary>
        /// 初始化绑定的压力数据
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // Grouped rows are rebuilt when pressure data exists. Then every row's calibration
            // point is passed, together with the data, to the profile's RoundSetPoint.
            if (testData == null) return;

            JJG875_2005_TestData data = testData as JJG875_2005_TestData;
            if (data != null && data.PressureData != null)
            {
                data.InitilizeGroupedTestDataList();
            }
            data.Profile.RoundSetPoint(data.PressureData.Select(t => t.CalibrationPoint), data);

            // After any profile application, the AsLeft zero caches are cleared and refilled from
            // the AsFound caches. The AsLeft boxes therefore start from the AsFound text.
            if (AsLeftZeroShiftValues != null)
            {
                AsLeftZeroShiftValues.Clear();
                AsLeftZeroShiftValues.FirstZeroShiftValue = AsFoundZeroShiftValues.FirstZeroShiftValue;
                AsLeftZeroShiftValues.SecondZeroShiftValue = AsFoundZeroShiftValues.SecondZeroShiftValue;
                AsLeftZeroShiftValues.ThirdZeroShiftValue = AsFoundZeroShiftValues.ThirdZeroShiftValue;
                AsLeftZeroShiftValues.FourthZeroShiftValue = AsFoundZeroShiftValues.FourthZeroShiftValue;
                AsLeftZeroShiftValues.FifthZeroShiftValue = AsFoundZeroShiftValues.FifthZeroShiftValue;
            }
            if (AsLeftStaticPressureZeroValues != null)
            {
                AsLeftStaticPressureZeroValues.Clear();
                AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue = AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue;
                AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue = AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue;
                AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue = AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue;
            }
        }

        /// <summary>
        /// 绑定带编码的检定项目状态
        /// </summary>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            // Links the status of each coded test item to the plain status property through a
            // lambda. Non-JJG875_2005 data returns false without binding.
            JJG875_2005_TestData testData = testDataBase as JJG875_2005_TestData;
            if (testData == null) return false;

            testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfAppearanceCheck);
            testData.TestItemOfInsulationResistanceWithCode.TestItemStatusBinding(() => testData.TestItemOfInsulationResistance);
            return true;
        }

        /// <summary>
        /// 解除带编码的检定项目状态绑定
        /// </summary>
        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            // Undoes the two bindings made in BindingTestItemWithCode, so both methods must cover
            // the same items.
            JJG875_2005_TestData testData = testDataBase as JJG875_2005_TestData;
            if (testData != null)
            {
                testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
                testData.TestItemOfInsulationResistanceWithCode.TestItemStatusUnBinding();
            }
        }

        /// <summary>
        /// Copies every reference reading into the UUT reading for both strokes, for the main
        /// pressure rows and the stability rows. The explicit foreach cast requires each element to
        /// be a RoundTripDigitalPressureGaugeSetPointData.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData == null) return;

            JJG875_2005_TestData jjg875_2005_TestData = testData as JJG875_2005_TestData;

            if (jjg875_2005_TestData != null)
            {
                if (jjg875_2005_TestData.PressureData != null)
                {
                    foreach (RoundTripDigitalPressureGaugeSetPointData pressureData in jjg875_2005_TestData.PressureData)
                    {
                        pressureData.AscUUTValue = pressureData.AscRefValue;
                        pressureData.DescUUTValue = pressureData.DescRefValue;
                    }
                }

                if (jjg875_2005_TestData.StabilitySetPointDataList != null)
                {
                    foreach (RoundTripDigitalPressureGaugeSetPointData pressureData in jjg875_2005_TestData.StabilitySetPointDataList)
                    {
                        pressureData.AscUUTValue = pressureData.AscRefValue;
                        pressureData.DescUUTValue = pressureData.DescRefValue;
                    }
                }

                // The matching caches are refreshed from the stored zero lists. Data that is
                // neither AsFound nor AsLeft leaves the caches alone.
                if (jjg875_2005_TestData.DataType == TestDataType.AsFound)
                {
                    InitialZeroData(jjg875_2005_TestData, AsFoundStaticPressureZeroValues, AsFoundZeroShiftValues);
                }
                else if (jjg875_2005_TestData.DataType == TestDataType.AsLeft)
                {
                    InitialZeroData(jjg875_2005_TestData, AsLeftStaticPressureZeroValues, AsLeftZeroShiftValues);
                }
            }
        }

        /// <summary>
        /// 传感器类型发生变化
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            //检定项目判定
            InitialTestItem(base.CalRecord.AsFoundData);
            // A sensor-type change only rebuilds the test items of both datasets; the readings and
            // the profile are kept.
            InitialTestItem(base.CalRecord.AsLeftData);
        }

        /// <summary>
        /// 分辨力发生变化
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            // Does nothing without digital-gauge info. A resolution change keeps the test data
            // instances and refreshes their decimal digits.
            DigitalPressureGaugeInfo pti = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            if (pti == null) return;
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 使用条件发生变化，重新加载检定项目
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            //检定数据改变
            InitialTestItem(base.CalRecord.AsFoundData);
            // The test items are rebuilt, filtered by the newly selected condition.
            InitialTestItem(base.CalRecord.AsLeftData);
        }

        /// <summary>
        /// 量程文本框发生改变
        /// </summary>
        private void RangeTextChanged()
        {
            // A range edit rebuilds both datasets of a new record in full, because
            // InitializeProfile copies the range into the profile. GetResolution runs after the
            // rebuild.
            DigitalPressureGaugeInfo pti = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            RedoInitializeTestData(true);

            pti.GetResolution();
        }

        /// <summary>
        /// 量程单位发生变化
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            // Range.Unit is taken from the lower bound's string unit. Resolution is then assigned
            // to itself, which runs its setter again.
            DigitalPressureGaugeInfo pti = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            pti.Range.Unit = Unit.GetUnit(pti.Range.Down.SUnit);
            pti.Resolution = pti.Resolution;
        }

        /// <summary>
        /// 准确度改变
        /// </summary>
        private void AccuracySelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Test data is rebuilt in full when the text of the old and new FSPercent differs in
            // length. isEqualLength ends up true in that case. For example, 0.05 to 0.1 compares
            // lengths 4 and 3 and rebuilds with the set-point count for FSPercent of 0.1 or above,
            // while 0.1 to 0.2 only refreshes digits.
            PressureAccuracy t1 = default(PressureAccuracy), t2 = default(PressureAccuracy);
            var isEqualLength = false;
            if (e.RemovedItems?.Count > 0)
                if (e.AddedItems?.Count > 0)
                    if ((t1 = e.RemovedItems[0] as PressureAccuracy) != null && (t2 = e.AddedItems[0] as PressureAccuracy) != null)
                    {
                        if (t1.FSPercent.ToString().Length == t2.FSPercent.ToString().Length)
                            isEqualLength = false;
                        else
                            isEqualLength = true;
                    }

            // Without both a removed and an added accuracy item, the refresh keeps the existing
            // test data instances.
            RedoInitializeTestData(isEqualLength);
        }



        /// <summary>
        /// The unit is rebuilt from the current dataset's SUnit, and that same StaticPressure
        /// object is then assigned to both datasets, so AsFound and AsLeft share one instance.
        /// </summary>
        private void StaticPressureUnitChanged()
        {
            JJG875_2005_TestData jjg875_testdata = base.CalRecord.TestData as JJG875_2005_TestData;
            if (jjg875_testdata == null || jjg875_testdata.StaticPressure == null) return;
            jjg875_testdata.StaticPressure.Unit = Unit.GetUnit((base.CalRecord.TestData as JJG875_2005_TestData).StaticPressure.SUnit);
            if (base.CalRecord.AsFoundData != null)
                (base.CalRecord.AsFoundData as JJG875_2005_TestData).StaticPressure = jjg875_testdata.StaticPressure;
            if (base.CalRecord.AsLeftData != null)
                (base.CalRecord.AsLeftData as JJG875_2005_TestData).StaticPressure = jjg875_testdata.StaticPressure;
        }

        /// <summary>
        /// 高度差修正
        /// </summary>
        private void NewAltitudeDifferenceCorrection(object obj)
        {
            // The profile is cloned, so cancelling the dialog leaves the current profile
            // untouched. On OK, the six altitude-correction values are copied back, both datasets
            // get the same new profile, and the results are recalculated.
            if (base.CalRecord.TestData == null)
            {
                return;
            }

            PressureCalibrationProfile newProfile = base.CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;

            AltitudeDifferenceCorrectionViewModel altitudeCorrecotionViewModel = new AltitudeDifferenceCorrectionViewModel(
                        newProfile.IsEnableAltitudeCorrection,
                        newProfile.DeltaH,
                        newProfile.GravityAcceleration,
                        newProfile.MediumDensity,
                        newProfile.RelativeMolecularMass,
                        newProfile.IsGasMediume,
                        true
                        );

            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", altitudeCorrecotionViewModel);
            if (result != null && (bool)result)
            {
                newProfile.IsEnableAltitudeCorrection = altitudeCorrecotionViewModel.IsEnableAltitudeCorrection;
                newProfile.DeltaH = altitudeCorrecotionViewModel.DeltaH;
                newProfile.GravityAcceleration = altitudeCorrecotionViewModel.GravityAcceleration;
                newProfile.MediumDensity = altitudeCorrecotionViewModel.MediumDensity;
                newProfile.IsGasMediume = altitudeCorrecotionViewModel.IsGasMediume;
                newProfile.RelativeMolecularMass = altitudeCorrecotionViewModel.RelativeMolecularMass;

                if (base.CalRecord.AsLeftData != null)
                {
                    base.CalRecord.AsLeftData.Profile = newProfile;
                }

                if (base.CalRecord.AsFoundData != null)
                {
                    base.CalRecord.AsFoundData.Profile = newProfile;
                }

                this.Calculate(false);
            }
        }

        #region 特殊需求:输入图象
        /// <summary>
        /// The last row selected in each grid. Clearing a selection keeps the previous row, because
        /// the handlers return early when no item is added.
        /// </summary>
        RoundTripDigitalPressureGaugeSetPointData selectedAsFoundSpData;
        RoundTripDigitalPressureGaugeSetPointData selectedAsLeftSpData;

        /// <summary>
        /// asFoud数据表SelectionChangedCommand
        /// </summary>
        /// <param name="e"></param>
        void OnAsFoundDataGridSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Returns early when nothing was newly selected. A selected item that is not a
            // set-point row gives null, which makes HasImage false.
            if (e.AddedItems.Count == 0) return;
            selectedAsFoundSpData = e.AddedItems[0] as RoundTripDigitalPressureGaugeSetPointData;
            IsShowAsFoundReadingImage = HasImage(selectedAsFoundSpData);
        }


        /// <summary>
        /// asLeft数据表SelectionChangedCommand
        /// </summary>
        /// <param name="e"></param>
        void OnAsLeftDataGridSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;
            selectedAsLeftSpData = e.AddedItems[0] as RoundTripDigitalPressureGaugeSetPointData;
            IsShowAsLeftReadingImage = HasImage(selectedAsLeftSpData);
        }





        /// <summary>
        /// 是否为显示图象
        /// </summary>
        /// <param name="setPointData"></param>
        /// <returns></returns>
        bool HasImage(RoundTripDigitalPressureGaugeSetPointData setPointData)
        {
            // True only when image display is enabled globally, the row exists and at least one of
            // its ascending or descending image IDs is non-empty.
            return GlobalParam.Instance.IsShowRecognizeImage && setPointData != null
                                     && (!string.IsNullOrEmpty(setPointData.AscImageFileID)
                                     || !string.IsNullOrEmpty(setPointData.DescImageFileID));
        }

        /// <summary>
        /// 准备AsFound读数对话框的数据
        /// </summary>
        public override List<Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading> PrepareAsFoundShowReadingImage()
        {
            // Uses the row remembered by the AsFound grid handler.
            return PrepareShowReadingImage(CalRecord, selectedAsFoundSpData);
        }

        /// <summary>
        /// 准备AsLeft 读数对话框的数据
        /// </summary>
        public override List<Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading> PrepareAsLeftShowReadingImage()
        {
            // Uses the row remembered by the AsLeft grid handler.
            return PrepareShowReadingImage(CalRecord, selectedAsLeftSpData);
        }

        /// <summary>
        /// 准备asFound,asLeft 读数对话框的数据
        /// </summary>
        public List<Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading> PrepareShowReadingImage(CalibrationRecord record, RoundTripDigitalPressureGaugeSetPointData setPointData)
        {
            // Builds at most two images, ascending first, then descending, each with the displayed
            // UUT reading and stroke. A row without image IDs gives an empty list.
            List<Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading> Images = new List<Business.Base.InstrumentRecognizer.ImageOfReading>();
            if (!string.IsNullOrEmpty(setPointData.AscImageFileID))
            {
                Images.Add(new ImageOfReading(record, setPointData.AscImageFileID,
                    setPointData.AscUUTValueString, TestStroke.Asc));
            }
            if (!string.IsNullOrEmpty(setPointData.DescImageFileID))
            {
                Images.Add(new ImageOfReading(record, setPointData.DescImageFileID,
                    setPointData.DescUUTValueString, TestStroke.Desc));
            }
            return Images;
        }

        /// <summary>
        /// 导出图象
        /// </summary>
        protected override bool DoExportReadingImage(string dataSaveFolder, TestDataBase testDataBase)
        {
            // Each row's images are exported with names made of the bound set point, the stroke
            // (Asc or Desc) and the UUT reading. Data of another type returns false at once.
            bool hasExport = false;
            JJG875_2005_TestData data = testDataBase as JJG875_2005_TestData;
            if (data == null) return hasExport;

            foreach (var t in data.PressureData)
            {
                hasExport = ImageOfReading.Export(CalRecord, t.AscImageFileID, dataSaveFolder,
                    string.Format("{0}_Asc_{1}", t.CalibrationPoint.BindingSetPoint, t.AscUUTValue));
                hasExport = ImageOfReading.Export(CalRecord, t.DescImageFileID, dataSaveFolder,
                    string.Format("{0}_Desc_{1}", t.CalibrationPoint.BindingSetPoint, t.DescUUTValue));
            }
            return hasExport;
        }
        #endregion

        #endregion

        #endregion

        #region 绑定的数据


        /// <summary>
        /// Set when an opened record has failure text, and set to follow the expander after each
        /// successful Calculate(bool).
        /// </summary>
        private bool _IsShowNoPassContent;
        /// <summary>
        /// 是否显示不合格项目
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        /// <summary>
        /// Hidden by NewCalibration and whenever a profile is applied, and shown after a
        /// calculation that leaves failure text or user-edited failure text.
        /// </summary>
        bool _IsShowNoPassExpander;
        /// <summary>
        /// 是否显示不合格项目控制展开
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }

        #endregion
    }
}
