/*
 * Drives the ISO17025 data-entry screen for a digital barometer calibration record. It builds the
 * record's DigitalBarometerInfo, JJG1084_2013_TestData and lookup lists, then reruns calculations
 * and chart data as the user edits. InitializeCalibrationRecord prepares a new record and
 * CreateByCalibrationRecord loads a stored one. FormLoad, bound to ActivateCommand, then
 * re-selects combo items, builds the test items and validates. Range, resolution and accuracy
 * edits go through RedoInitializeTestData, which regenerates test data only while IsNew is true.
 * Calculate, Degrade and CancelDegrade share the UUT info's OriginalAccuracy as the saved accuracy
 * from before a degrade, and the IsShowDegrade and IsShowCancelDegrade flags decide which of those
 * actions the screen offers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Uncertainty;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
using Cal2Chart.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ISO17025ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a separate instance for each import, so every open screen keeps
    /// its own CalRecord, flags and lookup lists. The export contract name is the key the view
    /// model is found by and is not derived from the class name.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ISO17025_DigitalBarometerViewModel")]
    public class ISO17025_QYJDataProgramViewModel :DataProgramViewModelBase
    {
        /// <summary>
        /// When MEF composes the instance, this import is set after the constructor has returned,
        /// so the constructor's null assignment does not keep the later dialog calls from getting a
        /// visualizer.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;
        string _View;
        /// <summary>
        /// Returns the view name fixed in the constructor. InitializeCalibrationRecord and
        /// CreateByCalibrationRecord pass it to the UUT, standard and lab-info menu command
        /// objects.
        /// </summary>
        public override string View
        {
            get { return _View; }
        }
        
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue<string>(ref _Title, value, "Title"); }
        }

        /// <summary>
        /// The four menu command objects take CalRecord, or this view model, in their constructors.
        /// Both InitializeCalibrationRecord and CreateByCalibrationRecord therefore build new ones
        /// after CalRecord is set up.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue<ManageUUTInfoCommandTM>(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }

        private ManageStandardCommandTM _ManageStandardCommand;
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue<ManageStandardCommandTM>(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue<ManageLabInfoCommandTM>(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        private ManageTestDataCommandTM _ManageTestDataCommand;
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue<ManageTestDataCommandTM>(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }

        /// <summary>
        /// Filled once in the constructor. Its first entry is the default medium for new records
        /// and also replaces a blank medium on a loaded record.
        /// </summary>
        ObservableCollection<String> _WorkMediumList;
        public ObservableCollection<String> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue<ObservableCollection<String>>(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        string[] _UUTRangeUnit;
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue<string[]>(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        /// <summary>
        /// Comes from the record's UUT configuration. FormLoad and AccuracySelectionChanged replace
        /// the UUT's selected type with the list entry that has the same TypeID, so the bound combo
        /// box finds it by reference.
        /// </summary>
        List<AccuracyType> _AccuracyTypeList;
        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue<List<AccuracyType>>(ref _AccuracyTypeList, value, "AccuracyTypeList"); }
        }

        /// <summary>
        /// Order matters: Degrade on a Grade accuracy moves the current grade to the entry right
        /// after it in this list.
        /// </summary>
        List<ASMEGradeType> _AccuracyGradeList;
        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return _AccuracyGradeList; }
            set { SetPropertyValue<List<ASMEGradeType>>(ref _AccuracyGradeList, value, "AccuracyGradeList"); }
        }

        /// <summary>
        /// Holds only PressureSensorType.A. Any stored sensor type is swapped for the matching
        /// entry here, and a type that is not A becomes the default value.
        /// </summary>
        List<PressureSensorType> _PressureSensorTypeList;
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue<List<PressureSensorType>>(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        /// <summary>
        /// Offers decade steps from 1 down to 0.00001. The chosen resolution sets the decimal
        /// digits of the test data in InitializeData.
        /// </summary>
        ObservableCollection<double> _ResolutionList;
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue<ObservableCollection<double>>(ref _ResolutionList, value, "ResolutionList"); }
        }

        /// <summary>
        /// Set only by NewCalibrationProfile, which turns it on when the accepted profile divides
        /// its points with the Symmetric method.
        /// </summary>
        bool _IsShowHysteresisError;
        public bool IsShowHysteresisError
        {
            get { return _IsShowHysteresisError; }
            set { SetPropertyValue<bool>(ref _IsShowHysteresisError, value, "IsShowHysteresisError"); }
        }

        /// <summary>
        /// AccuracyOne, AccuracyTwo and AccuracyThree work as a set. AccuracySelectionChanged shows
        /// One for FullSpan, Two for Grade and Three for Custom and collapses the other two. Any
        /// other type leaves all three as they were.
        /// </summary>
        private Visibility _AccuracyOne;
        public Visibility AccuracyOne
        {
            get
            {
                return _AccuracyOne;
            }
            set
            {
                SetPropertyValue<Visibility>(ref _AccuracyOne, value, "AccuracyOne");
            }
        }

        private Visibility _AccuracyTwo;
        public Visibility AccuracyTwo
        {
            get
            {
                return _AccuracyTwo;
            }
            set
            {
                SetPropertyValue<Visibility>(ref _AccuracyTwo, value, "AccuracyTwo");
            }
        }

        private Visibility _AccuracyThree;
        public Visibility AccuracyThree
        {
            get
            {
                return _AccuracyThree;
            }
            set
            {
                SetPropertyValue<Visibility>(ref _AccuracyThree, value, "AccuracyThree");
            }
        }
        /// <summary>
        /// Starts empty and is replaced by InitialTestItem with only the FirstCalibration items.
        /// The same instance goes to the calibration-item edit dialog.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get
            {
                return _CalibrationItemList;
            }
            set
            {
                SetPropertyValue<ObservableCollection<CalibrationItem>>(ref _CalibrationItemList, value, "CalibrationItemList");
            }
        }
        public IDelegateCommand ActivateCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Bound to ResolutionSelectionChanged, which rebuilds the test data without rebuilding the
        /// set points.
        /// </summary>
        public IDelegateCommand ResolutionTextChangedCommand
        {
            get;
            private set;
        }
        public IDelegateCommand RangeTextChangedCommand
        {
            get;
            private set;
        }
        public IDelegateCommand RangeUnitSelectionChangedCommand
        {
            get;
            private set;
        }
        public IDelegateCommand AccuracySelectionChangedCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CustomAccuracyCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// CanExecute follows IsEnableEdit, so the item editor is available only while the record
        /// is editable.
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand
        {
            get;
            private set;
        }
       
        /// <summary>
        /// Wires every command to its handler and fills the lookup lists the combo boxes bind to.
        /// The customer list is read from the data layer each time an instance is created.
        /// </summary>
        public ISO17025_QYJDataProgramViewModel()
        {
            _uiVisualizer = null;

            #region REGION_COMMAND
            _View = "Cal2DataProgram_ISO17025_DigitalBarometerView";
            ActivateCommand = new DelegateCommand(FormLoad);         
            ResolutionTextChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => this.IsEnableEdit);
            CustomAccuracyCommand = new DelegateCommand(CustomAccuracy);

            // UUTRange
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            // These decade values are the only resolutions the list offers. Digit counts for the
            // test data come from the value that is picked.
            ResolutionList = new System.Collections.ObjectModel.ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            WorkMediumList = WorkMediumHelper.GetAneroidBarometerData();
            PressureSensorTypeList = new List<PressureSensorType>() { PressureSensorType.A };
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
            CustomerList = DataAccess.DataClass.CustomerDAO.GetData().ToList();
            // The error graph button is always offered. The set-degrade-list action stays hidden
            // until AccuracySelectionChanged or CreateByCalibrationRecord meets a FullSpan
            // accuracy.
            IsShowErrorGraphButton = true;
            IsShowSetDegradeList = false;

            #endregion
        }

        
        /// <summary>
        /// 初始化校准记录
        /// </summary>
        public override void InitializeCalibrationRecord(DomainModel.Calibration.CalibrationRecord record)
        {
            // Runs before anything else in this method, because every later step reads or writes
            // CalRecord.
            base.InitializeCalibrationRecord(record);

            // 压力表校准信息
            CalRecord.UUTInfo = new DigitalBarometerInfo();

            // 被校指示器精度
            AccuracyTypeList = CalRecord.UUTConfiguration.GetAccuracyTypeList();

            // If no earlier calibration data is returned (the call yields false), the new UUT info
            // is given defaults: the first medium, a range of 10 to 1200 hPa, the first accuracy
            // type at 0.1 %FS and the first grade. The device list is also emptied.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                // 默认值
                var pti = CalRecord.UUTInfo as DigitalBarometerInfo;
                pti.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                pti.WorkMeidum = WorkMediumList.FirstOrDefault();
                pti.Range.Down.P = 10d;
                pti.Range.Down.Unit = PressureUnit.HPa;
                pti.Range.Up.P = 1200d;
                pti.Range.Up.Unit = PressureUnit.HPa;
                // Range.Unit always follows the lower bound's unit. CreateByCalibrationRecord and
                // RangeUnitSelectionChanged keep the same rule.
                pti.Range.Unit = pti.Range.Down.Unit;
                pti.Accuracy = new PressureAccuracy();
                pti.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
                pti.Accuracy.FSPercent = 0.1;
                pti.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
            }

            var bpi = CalRecord.UUTInfo as DigitalBarometerInfo;
            // Clearing the saved accuracy means a new record never starts in a degraded state.
            // CreateByCalibrationRecord offers cancel-degrade only when this field is non-null.
            bpi.OriginalAccuracy = null;
            // 行业规范
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            // Each industry norm of the UUT configuration is wrapped in a
            // SerializableIndustryNorm, in order. The first wrapped norm then supplies the
            // record's norm code and name.
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm ss = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(ss);
            }

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);

            // A new record starts without a certificate number.
            CalRecord.CalibrationInfo.CertificateNo = "";
            // The due date below is computed from CalIntervalValue and CalIntervalDateTypeObject,
            // so the interval has to be set up before that step.
            this.InitializeCalibrationInterval();
            // 校准日期
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // 到期日期
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate,
                CalRecord.CalibrationInfo.CalIntervalValue.Value,
                CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // 验证日期
            CalRecord.CalibrationInfo.VerificationDate = null;
            // The received date is copied from the UUT info rather than taken from the current
            // time, unlike the calibration date above.
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;

            // Fills the record's environment fields from the data layer.
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            // 校验员
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            // Audit and upload state is reset, so a new record starts unreviewed and not uploaded.
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            // 校准实验室
            CalRecord.CalibrationInfo.LabInfo = DataAccess.DataClass.LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // 校准项目
            CalRecord.CalibrationInfo.CalibrationItemConfig =
                new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            // 业务类型
            CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            // 费用
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;

            // QYJ测试信息
            CalRecord.AsFoundData = new JJG1084_2013_TestData(CalRecord.UUTInfo as DigitalBarometerInfo, CalRecord.TestConfiguration.Profile as DigitalBarometerCalibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

            // The type is set on this first object, but the next step passes it to InitializeData
            // with initialAllInfo true. That call builds a new JJG1084_2013_TestData and tags it
            // AsFound, because this object is not CalRecord.AsLeftData.
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            // 设置校准点
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            // 菜单命令
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            // All four command objects are created after AsFoundData exists, so they receive the
            // record in its final shape.
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            // Uses the "new record" title. CreateByCalibrationRecord uses the "edit" title.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWDIGITALBAROMETERCALRECORD");

            // Whatever accuracy was set above is replaced here by a new PressureAccuracy with the
            // first type and FSPercent 1. Sensor type and medium are set to the first entries of
            // their lists, each only if its list has entries.
            var uutInfo = CalRecord.UUTInfo as DigitalBarometerInfo;
            //精度类型，传压介质，精度等级                      
            if (AccuracyTypeList != null && AccuracyTypeList.Count > 0)
            {
                uutInfo.Accuracy = new PressureAccuracy() { Type = AccuracyTypeList[0], FSPercent = 1 };
            }
            if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
            {
                uutInfo.SensorType = PressureSensorTypeList[0];
            }
            if (WorkMediumList != null && WorkMediumList.Count > 0)
                uutInfo.WorkMeidum = WorkMediumList[0];
            // Recomputes the resolution from the UUT info. RangeTextChanged makes the same call
            // after a range edit.
            uutInfo.GetResolution();
        }

        /// <summary>
        /// 通过校准记录创建
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(DomainModel.Calibration.CalibrationRecord record)
        {
            // With IsNew false, RedoInitializeTestData does nothing, so range, resolution and
            // accuracy edits on a loaded record never regenerate its stored test data.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITDIGITALBAROMETERCALRECORD");
            // Rebuilds the accuracy type and grade lists from the loaded record's configuration
            // before the accuracy fields are matched against them.
            InitializeAccuracyList(record);

            //ISO17025特殊处理
            if (record.AsFoundData != null || record.AsFoundData is DialPressureGauge_TestData)
            {
                record.AsFoundData = TestDataToISODataTransferHelper.GetTransformTestData(record.AsFoundData);
            }
            if (record.AsLeftData != null || record.AsLeftData is DialPressureGauge_TestData)
            {
                record.AsLeftData = TestDataToISODataTransferHelper.GetTransformTestData(record.AsLeftData);
            }

            // CalRecord is assigned only after the test-data conversion above, so everything below
            // works on the converted data.
            CalRecord = record;
            var dbi = CalRecord.UUTInfo as DigitalBarometerInfo;
            // Unit objects are rebuilt from the stored SUnit strings of each bound, and the range
            // unit again follows the lower bound.
            dbi.Range.Down.Unit = Unit.GetUnit(dbi.Range.Down.SUnit);
            dbi.Range.Up.Unit = Unit.GetUnit(dbi.Range.Up.SUnit);
            dbi.Range.Unit = dbi.Range.Down.Unit;
            if (string.IsNullOrEmpty(dbi.WorkMeidum)) dbi.WorkMeidum = WorkMediumList[0];
            // A stored UnPass result brings back the degrade action, and a non-null
            // OriginalAccuracy shows that a degrade was kept, so cancel-degrade is offered.
            if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
            {
                IsShowDegrade = true;
            }
            if (dbi.OriginalAccuracy != null)
            {
                this.IsShowCancelDegrade = true;
            }
            // Only FullSpan accuracies use the degrade list, so only they show the
            // set-degrade-list action.
            if (dbi.Accuracy.Type == AccuracyType.FullSpan)
            {
                IsShowSetDegradeList = true;
            }
            // Swaps the stored sensor type for the list instance with the same TypeID so the combo
            // box selects it.
            dbi.SensorType = PressureSensorTypeList.Where(t => t.TypeID == dbi.SensorType.TypeID).FirstOrDefault();
            // 行业规范
            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // Each data set is attached to the loaded UUT info and recalculated, and its result is
            // copied to the record. As-left runs second, so when both sets exist the record keeps
            // the as-left result.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.AsFoundData.Calculate();

                CalRecord.CalibrationInfo.CalibrationResult = CalRecord.AsFoundData.TestResult;
            }

            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.AsLeftData.Calculate();

                CalRecord.CalibrationInfo.CalibrationResult = CalRecord.AsLeftData.TestResult;
            }

            // 菜单命令
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// Order: re-select combo items, flag and build the test items of each existing data set,
        /// apply the accuracy display without rebuilding data, run the base load, then validate. A
        /// failed check forces the result back to InCalibration.
        /// </summary>
        public override void FormLoad()
        {
            //因为Combobox的ItemsSource一般不会绑定相等的对象，所以当Combobox的ItemsSource被打乱后,Combobox的item会出现选不中item的情况，所以需要重新对item赋值。
            var pti = CalRecord.UUTInfo as DigitalBarometerInfo;
            if (pti != null)
            {
                // When the stored type has no match in the list, FirstOrDefault returns null. The
                // AccuracySelectionChanged(false) call below then sees a type the list does not
                // contain and falls back to the first entry.
                pti.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pti.Accuracy.Type.TypeID).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
            }
            if (CalRecord.AsFoundData == null)
                IsAsFoundDataHasValue = false;
            else
            {
                IsAsFoundDataHasValue = true;
                InitialTestItem(CalRecord.AsFoundData);
            }
            if (CalRecord.AsLeftData == null)
                IsAsLeftDataHasValue = false;
            else
            {
                IsAsLeftDataHasValue = true;
                InitialTestItem(CalRecord.AsLeftData);
            }

            // false sets visibility and normalizes the accuracy only. Loading a form must not
            // regenerate the test data.
            AccuracySelectionChanged(false);

            base.FormLoad();

            //强制更新校准数据的结果为“未校准”
            string errorMessage = string.Empty;
            // ValidBaseInfo runs only when ValidBeforeCalculation passes, because of the
            // short-circuit. Its error text is collected here but not shown.
            if (!ValidBeforeCalculation() || !ValidBaseInfo(ref errorMessage))
            {
                CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        /// <summary>
        /// For a Custom accuracy, the range bounds must equal the lowest RangeMin and highest
        /// RangeMax of the segment table. For example, a range of 10 to 1200 with segments 10–600
        /// and 600–1200 passes, but segments starting at 0 stop the calculation before the base
        /// runs. The segment list must not be empty, since Min and Max throw on an empty sequence.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            //校对或者新建被动大气压力指示器时，使用自定义误差时 专门要求压力上下限和自定义误差板的下限和上限必须相等
            DigitalBarometerInfo pressureGaugeInfo = (DigitalBarometerInfo)CalRecord.UUTInfo;
            if (pressureGaugeInfo.Accuracy.Type == AccuracyType.Custom)
            {
                if (pressureGaugeInfo.Range.Down.P != pressureGaugeInfo.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin)
                    || pressureGaugeInfo.Range.Up.P != pressureGaugeInfo.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax))
                {
                    if (isShowMessage) ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
                    return false;
                }
            }

            // The base result is returned unchanged. The code below only updates the degrade flag
            // from the data set's own pass check.
            var r = base.Calculate(isShowMessage);

            // For non-custom accuracies, the degrade action depends on the as-left data when it
            // exists and otherwise on the as-found data. Degrade reads IsShowDegrade after calling
            // Calculate(false) to learn whether a lowered accuracy passes.
            if (pressureGaugeInfo.Accuracy.Type != AccuracyType.Custom)
            {
                JJG1084_2013_TestData testData;
                if (CalRecord.AsLeftData != null)
                {
                    testData = CalRecord.AsLeftData as JJG1084_2013_TestData;
                }
                else
                {
                    testData = CalRecord.AsFoundData as JJG1084_2013_TestData;
                }
                IsShowDegrade = !testData.GetIsDataCalcPass();
            }
            return r;
        }

        /// <summary>
        /// Lowers the accuracy one step at a time, depending on type, and recalculates until the
        /// data passes. A pass asks the user to keep the result, and a No reverts it. Custom or any
        /// other type skips straight to the failure message. OriginalAccuracy is filled before the
        /// first change, so CancelDegradeNotSave can always restore it.
        /// </summary>
        public override void Degrade()
        {
            var pgi = CalRecord.UUTInfo as DigitalBarometerInfo;
            #region 降级
            if (pgi.Accuracy.Type == AccuracyType.Grade)
            {
                pgi.OriginalAccuracy = new PressureAccuracy();
                pgi.OriginalAccuracy.Grade = pgi.Accuracy.Grade;
                // The loop stops one entry short of the end, so a grade already at the last entry,
                // or not found in the list, is left unchanged. With grades at indices 0, 1, 2 and
                // the current grade at 1, the grade becomes the one at index 2.
                for (int i = 0; i < AccuracyGradeList.Count - 1; i++)
                {
                    if (pgi.Accuracy.Grade == AccuracyGradeList[i])
                    {
                        pgi.Accuracy.Grade = AccuracyGradeList[i + 1];
                        break;
                    }
                }
                // Calculate(false) shows no message boxes and refreshes IsShowDegrade, which is
                // false when the lowered grade passes.
                Calculate(false);
                if (!IsShowDegrade)
                {
                    // 降级成功
                    IsShowCancelDegrade = true;
                    // Answering anything but Yes restores the original grade through
                    // CancelDegradeNotSave. Yes keeps the lowered grade, hides the degrade action
                    // and runs the base CancelDegrade.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pgi.Accuracy)) != MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        IsShowDegrade = false;
                        base.CancelDegrade();
                    }
                    return;
                }
            }
            else if (pgi.Accuracy.Type == AccuracyType.FullSpan)
            {
                // The candidate FSPercent values come from a fresh YLJSetDegradeListViewModel. At
                // each index, a current value at or above the entry is replaced by the next entry,
                // and the data is recalculated each time. For a list 0.05, 0.1, 0.2 and a current
                // value of 0.1: index 0 sets 0.1, which fails, then index 1 sets 0.2 and
                // recalculates.
                YLJSetDegradeListViewModel m = new YLJSetDegradeListViewModel();
                pgi.OriginalAccuracy = new PressureAccuracy();
                pgi.OriginalAccuracy.FSPercent = pgi.Accuracy.FSPercent;
                for (int i = 0; i < m.DigitalAccuracyList.Count - 1; i++)
                {
                    if (pgi.Accuracy.FSPercent >= m.DigitalAccuracyList[i])
                    {
                        pgi.Accuracy.FSPercent = m.DigitalAccuracyList[i + 1];
                    }
                    Calculate(false);
                    if (!IsShowDegrade)
                    {
                        // 降级成功
                        IsShowCancelDegrade = true;
                        // The accuracy text is shown without its "±(" prefix and closing
                        // parenthesis. Yes and No are handled the same way as in the Grade branch.
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pgi.Accuracy.ToString().Replace("±(", "").Replace(")", ""))) != MessageBoxResult.Yes)
                        {
                            IsShowCancelDegrade = false;
                            CancelDegradeNotSave();
                        }
                        else
                        {
                            IsShowDegrade = false;
                            base.CancelDegrade();
                        }
                        return;
                    }
                }
            }
            #endregion

            // 降级不成功
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            // Reached when no step passed or the type is not Grade or FullSpan. The reverting call
            // also recalculates with the restored accuracy.
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 取消降级
        /// </summary>
        public override void CancelDegrade()
        {
            // Restores the accuracy and recalculates before the base cancel runs.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Restores only the field that belongs to the current type: FSPercent for FullSpan and
        /// Grade for Grade. For either type, OriginalAccuracy must be non-null here. The saved
        /// accuracy is then dropped, the cancel action hidden and the data recalculated.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            var bpi = CalRecord.UUTInfo as DigitalBarometerInfo;

            if (bpi.Accuracy.Type == AccuracyType.FullSpan)
            {
                bpi.Accuracy.FSPercent = bpi.OriginalAccuracy.FSPercent;
            }
            if (bpi.Accuracy.Type == AccuracyType.Grade)
            {
                bpi.Accuracy.Grade = bpi.OriginalAccuracy.Grade;
            }

            bpi.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// Opens the degrade-list dialog with a fresh YLJSetDegradeListViewModel.
        /// </summary>
        public override void SetDegradeList()
        {
            YLJSetDegradeListViewModel viewModel = new YLJSetDegradeListViewModel();
            var DialogResult = _uiVisualizer.ShowDialog("Cal2UI_PressureDataProgram_ISO17025_YLJDataProgramSetDegradeListView", viewModel);
        }


        /// <summary>
        /// 新校准
        /// </summary>
        public override void NewCalibration()
        {
            // Test items are rebuilt after the base reset, as-left before as-found. Both degrade
            // actions are hidden because the new run has no results yet.
            base.NewCalibration();
            InitialTestItem(CalRecord.AsLeftData);
            InitialTestItem(CalRecord.AsFoundData);

            IsShowDegrade = false;
            IsShowCancelDegrade = false;
        }

        /// <summary>
        /// 新校准配置
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Starts from a clone of the as-left profile, or the as-found profile when there is no
            // as-left data, so the dialog's edits don't touch the live data until accepted.
            CalibrationProfileBase pro = new DigitalBarometerCalibrationProfile();
            if (CalRecord.AsLeftData != null)
            {
                pro = CalRecord.AsLeftData.Profile.Clone() as DigitalBarometerCalibrationProfile;
            }
            else
            {
                pro = CalRecord.AsFoundData.Profile.Clone() as DigitalBarometerCalibrationProfile;
            }

            // Without UUT info there is no UUT to build the profile dialog for, so nothing
            // changes.
            if (CalRecord.UUTInfo == null) return;
            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();

            // The flag stays true unless the record already has a Pass or UnPass result, that is,
            // while the calibration has no final verdict.
            bool isUnpassCalibration = true;
            if (CalRecord.CalibrationInfo != null
                && (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass
                || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass))
            {
                isUnpassCalibration = false;
            }

            UUTCalProfileHelper helper = new Wpf.Business.Helper.UUTCalProfileHelper(uut, pro, true, isUnpassCalibration, this.MyViewWindow);
            // When the helper reports that it was not accepted, the current profiles and data stay
            // as they were.
            if (!helper.IsOK) return;

            pro = helper.Profile;

            // Marks the record as not calculated, since the set points are about to change.
            CalRecord.CalibrationInfo.IsCalculation = false;

            IsShowHysteresisError = pro.DivisionMethod == CalibrationPointDivisionMethod.Symmetric;

            // Both data sets receive the same profile instance, and their set points are rebuilt
            // from it. The chart is then refreshed to match.
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = pro;
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = pro;
                InitilizeProfile(CalRecord.AsFoundData);
            }
            RefreshErrorLineData();
        }

        /// <summary>
        /// 编辑校准项目配置
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            // The dialog gets the current item list and the edit flag. Only an OK result rebuilds
            // the test items of both data sets. InitialTestItem ignores a data set that is null.
            EditCalibrationItemListViewModel vm = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            var result = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", vm, MyViewWindow);
            if (result != null && result.Value == true)
            {
                InitialTestItem(CalRecord.AsLeftData);
                InitialTestItem(CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// 绑定检定或校准项
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <returns></returns>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            // Only the data type is checked: JJG1084_2013_TestData returns true, and null or any
            // other type returns false.
            JJG1084_2013_TestData testData = testDataBase as JJG1084_2013_TestData;
            if (testData == null)
            {// 没有测试数据不允许编辑
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reloads both accuracy lists for the given record so later matches by TypeID compare
        /// against current instances.
        /// </summary>
        private void InitializeAccuracyList(CalibrationRecord record)
        {
            AccuracyTypeList = record.UUTConfiguration.GetAccuracyTypeList();
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
        }

        /// <summary>
        /// The title depends on whether the UUT info is new. The current segment table is saved
        /// before the dialog opens, because the dialog is given the live UUT info.
        /// </summary>
        private void CustomAccuracy()
        {
            string title = string.Empty;
            if (CalRecord.UUTInfo.IsNew)
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");

            var oldSegmentAccuracy = (CalRecord.UUTInfo as DigitalBarometerInfo).Accuracy.SegmentAccuracy;
            NewCustomAccuracyViewModel vm = new NewCustomAccuracyViewModel(CalRecord.UUTInfo as DigitalBarometerInfo) { Title = title };
            var result = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", vm);
            // Cancelling the dialog keeps the segment table the record had before.
            if (result == null || result.Value == false)
            {
                (CalRecord.UUTInfo as DigitalBarometerInfo).Accuracy.SegmentAccuracy = oldSegmentAccuracy;
            }
            else
            {
                (CalRecord.UUTInfo as DigitalBarometerInfo).Accuracy.SegmentAccuracy = vm.UUT.Accuracy.SegmentAccuracy;
                // After an accepted edit, each existing data set is pointed at the UUT info again
                // so its calculation uses the new segments.
                if (CalRecord.AsFoundData != null) CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                if (CalRecord.AsLeftData != null) CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
            }
        }


        //QYJ校准项

        #region 初始化压力表校准数据
        /// <summary>
        /// 传递精度，层压校准，初始化压力数据
        /// </summary>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // The profile is derived from the current UUT info before any replacement, so a full
            // rebuild uses the current range.
            var pti = CalRecord.UUTInfo as DigitalBarometerInfo;
            var profile = this.InitializeProfile(pti);
            bool isAsLeft = data == CalRecord.AsLeftData;
            // With initialAllInfo true the passed object is discarded and a new
            // JJG1084_2013_TestData is built. With false, the same object keeps its points and
            // only gets the fields set below.
            if (initialAllInfo)
            {
                data = new JJG1084_2013_TestData(pti, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            }
            // This is a reference comparison, made before data may be replaced. The data is tagged
            // AsLeft only when the passed object is CalRecord.AsLeftData.
            if (isAsLeft)
            {
                data.DataType = TestDataType.AsLeft;
            }
            else
            {
                data.DataType = TestDataType.AsFound;
            }
            // Reference values always carry one more decimal digit than UUT values. For example,
            // if the resolution gives 2 digits, reference readings get 3.
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pti.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.AccuracyGrades = GlobalParam.Instance.DigitalPressureGauge.Accuracy;
            // Every rebuild resets the result to InCalibration, so old verdicts don't survive a
            // change.
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            if (initialAllInfo)
            {
                // Set points are regenerated from the profile only on a full rebuild.
                InitilizeProfile(data);
            }
            return data;
        }

        /// <summary>
        /// Builds a new data set of the requested type in the same way as a full InitializeData. It
        /// also builds the calibration items, so the result is ready to display. The accuracy
        /// grades come only from the constructor argument.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            var pti = CalRecord.UUTInfo as DigitalBarometerInfo;
            var profile = this.InitializeProfile(pti);
            TestDataBase data = new JJG1084_2013_TestData(pti, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pti.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.InitilizeProfile(data);
            this.InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// Fills CalibrationItemList with the FirstCalibration items from the record's config. When
        /// the config is missing, or yields no such items, the items come from the UUT
        /// configuration, and the record config is overwritten with a copy of them. The items then
        /// go to the test data together with IsNew.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null) return;

            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration)); 
                // A binary serialize and deserialize round trip stores a deep copy, so the
                // record's config and the displayed list hold separate item objects.
                CalRecord.CalibrationInfo.CalibrationItemConfig =(ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            else CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition==ServiceConditionType.FirstCalibration));

            if (CalibrationItemList == null || CalibrationItemList.Count < 1)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t=>t.ServiceCondition==ServiceConditionType.FirstCalibration));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            var qyjData = testdata as JJG1084_2013_TestData;
            if (qyjData != null)
            {
                qyjData.InitialCalibrationItems(IsNew,CalibrationItemList);
            }
        }
        #endregion


        #region 私有方法  初始化 数据

        /// <summary>
        /// 根据当前校准记录数据初始化校准配置文件
        /// </summary>
        /// <param name="pInfo"></param>
        private DigitalBarometerCalibrationProfile InitializeProfile(DigitalBarometerInfo pInfo)
        {
            // When the record's test data already has a digital barometer profile, that same
            // instance is reused and changed: it gets the current range and freshly divided
            // points. Otherwise a new Symmetric profile is built with the global set-point count
            // and no negative points.
            var profile = new DigitalBarometerCalibrationProfile();

            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is DigitalBarometerCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as DigitalBarometerCalibrationProfile;
                profile.Range = pInfo.Range;
                profile.Points = profile.AutoDivideSetPoints();
            }
            else
            {
                profile.Range = pInfo.Range;
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber;
                profile.NegativeSetPointNumber = 0;
                profile.Points = profile.AutoDivideSetPoints();
            }

            return profile;
        }

        /// <summary>
        /// A null data set does nothing. For JJG1084_2013_TestData the points are built first.
        /// Pressure binding then runs with the cast result, which is null for any other data type.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;
            var qyjData = data as JJG1084_2013_TestData;
            if (qyjData != null)
            {
                qyjData.InitilizeProfile(true);
            }
            this.InitialBindingPressureData(qyjData);
        }


        #endregion

        /// <summary>
        /// 重新生成校准记录中的检定的数据
        /// </summary>
        /// <param name="initialAllInfo"></param>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Loaded records are never regenerated. A new record rebuilds each existing data set,
            // passing initialAllInfo through.
            if (this.IsNew)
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

        #region 验证核心数据
        /// <summary>
        /// Starts from the base result and checks every field, so the message lists all problems at
        /// once, one CRLF-ended line each. Any failure, including the base check, makes the result
        /// false.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool r = true;
            r = base.ValidBaseInfo(ref errorMessage);

            // When the UUT info is not a PressureGaugeInfo, the check stops with a single message
            // and returns false.
            var pgi = CalRecord.UUTInfo as PressureGaugeInfo;
            if (pgi == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") +
                      LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") +
                      "\r\n";
                return false;
            }

            if (string.IsNullOrEmpty(pgi.UUTName))
            {
                r = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") +
                    "\r\n";
            }
            if (!pgi.Accuracy.IsValidAccuracy())
            {
                r = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") +
                    "\r\n";
            }
            // A range is incomplete when either bound is NaN or the lower bound has no unit. The
            // upper bound's unit isn't checked.
            if (double.IsNaN(pgi.Range.Down.P) || double.IsNaN(pgi.Range.Up.P) || pgi.Range.Down.Unit == null)
            {
                r = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") +
                    "\r\n";
            }
            // Resolution must be a positive number. NaN, 0 and negatives all fail.
            if (double.IsNaN(pgi.Resolution) || pgi.Resolution <= 0)
            {
                r = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") +
                    "\r\n";
            }

            if (string.IsNullOrEmpty(pgi.WorkMeidum))
            {
                r = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_WORKMEDIUM") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") +
                    "\r\n";
            }
            if (pgi.SensorType == PressureSensorType.Unknow)
            {
                r = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") +
                    "\r\n";
            }
            return r;
        }
        #endregion

        #region 界面交互事件

        /// <summary>
        /// A resolution change only alters digit counts, so the set points are kept (false).
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            RedoInitializeTestData(false);
        }
        /// <summary>
        /// A range change moves the set points, so the resolution is recomputed first and then the
        /// test data is fully rebuilt (true).
        /// </summary>
        private void RangeTextChanged()
        {
            var pti = CalRecord.UUTInfo as DigitalBarometerInfo;
            pti.GetResolution();
            RedoInitializeTestData(true);
        }

        private void RangeUnitSelectionChanged()
        {
            var pti = CalRecord.UUTInfo as DigitalBarometerInfo;
            //在界面上，默认显示表下限的压力单位，包括Resolution单位
            pti.Range.Unit = Unit.GetUnit(pti.Range.Down.SUnit);
            pti.Resolution = pti.Resolution;
        }


        /// <summary>
        /// The handler bound to the UI command always rebuilds the test data afterwards. FormLoad
        /// calls the overload with false instead.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            AccuracySelectionChanged(true);
        }

        /// <summary>
        /// Normalizes the selected accuracy type to a list instance, with Unknow or unlisted types
        /// falling back to the first entry. It refreshes the description and sets the visibility
        /// panels and degrade actions for the type, then stores the accuracy text. For example,
        /// picking Grade shows panel Two, hides the degrade list and normalizes the grade the same
        /// way.
        /// </summary>
        private void AccuracySelectionChanged(bool isReDoInitializeTestData)
        {
            var pti = CalRecord.UUTInfo as DigitalBarometerInfo;
            if (pti.Accuracy.Type == AccuracyType.Unknow || !AccuracyTypeList.Contains(pti.Accuracy.Type))
                pti.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
            else
                pti.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pti.Accuracy.Type.TypeID).FirstOrDefault();

            pti.Accuracy.Type = AccuracyType.RefereshDescription(pti.Accuracy.Type);
            if (pti.Accuracy.Type == AccuracyType.FullSpan)
            {
                AccuracyOne = Visibility.Visible;
                AccuracyThree = AccuracyTwo = Visibility.Collapsed;
                IsShowSetDegradeList = true;
            }
            else if (pti.Accuracy.Type == AccuracyType.Grade)
            {
                if (pti.Accuracy.Grade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(pti.Accuracy.Grade))
                    pti.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                else
                    pti.Accuracy.Grade = AccuracyGradeList.Where(t => t.TypeID == pti.Accuracy.Grade.TypeID).FirstOrDefault();

                AccuracyThree = AccuracyOne = Visibility.Collapsed;
                AccuracyTwo = Visibility.Visible;
                IsShowSetDegradeList = false;
            }
            else if (pti.Accuracy.Type == AccuracyType.Custom)
            {
                AccuracyTwo = AccuracyOne = Visibility.Collapsed;
                AccuracyThree = Visibility.Visible;
                IsShowSetDegradeList = false;
                // A custom accuracy has no degrade path, so the degrade action is hidden as well.
                IsShowDegrade = false;
            }


            // AccuracyStr is updated after every normalization so the displayed text matches the
            // final type and grade.
            pti.AccuracyStr = pti.Accuracy.ToString();
            if (isReDoInitializeTestData)
            {
                RedoInitializeTestData(false);
            }
        }

        #endregion

        #region 页面加载后的一些处理

        /// <summary>
        /// Sets up the reference accuracy, makes the data set current and refreshes the chart. Only
        /// for non-null data does it then round the profile's set points against the data's
        /// calibration points.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            this.InitReferenceAccuracy();
            this.SetAsFoundOrAsLeftTestData(testData);
            this.RefreshErrorLineData();

            if (testData == null) return;
            var jData = testData as JJG1084_2013_TestData;
            jData.Profile.RoundSetPoint(jData.SetPointResult.Select(t => t.CalibrationPoint).ToList(), jData);
        }

        /// <summary>
        /// Builds chart titles, points and axis ranges for the as-found and as-left data. A data
        /// set gets chart points only when its verdict is Pass or UnPass and at least one point has
        /// a nonzero tolerance. Otherwise its points are null. The vertical range is set from the
        /// largest absolute error percent of both sets.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            var pgi = CalRecord.UUTInfo as PressureGaugeInfo;
            // The horizontal axis follows the UUT range before either data set is examined.
            SetHorizontalByPressureGaugeRange(pgi);

            if (this.CalRecord.AsFoundData != null)
            {
                var jud = CalRecord.AsFoundData.IsPass();
                if (jud != CalibrationRecordTestItemStatus.Pass && jud != CalibrationRecordTestItemStatus.UnPass)
                {
                    this.AsFoundChartPoint = null;
                }
                else
                {
                    var d = CalRecord.AsFoundData as JJG1084_2013_TestData;
                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(d.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));

                    // Axis titles use the range unit, which follows the lower bound's unit.
                    string unit = ((d.UUTInfo as DigitalBarometerInfo).Range.Unit).ToString();
                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), unit);
                    AsFoundChartVerTitle = CombineVerticalHeader(unit);

                    var tData = JJG1084_2013_TestData.GetChartPointList(d);
                    // When every point has zero tolerance, no chart points are shown.
                    if (tData.All(p => p.Tolerance == 0))
                        this.AsFoundChartPoint = null;
                    else
                        this.AsFoundChartPoint = tData;
                }
            }
            else
            {
                this.AsFoundChartPoint = null;
            }

            if (this.CalRecord.AsLeftData != null)
            {
                var jud = CalRecord.AsLeftData.IsPass();
                if (jud != CalibrationRecordTestItemStatus.Pass && jud != CalibrationRecordTestItemStatus.UnPass)
                {
                    this.AsLeftChartPoint = null;
                }
                else
                {
                    var d = CalRecord.AsLeftData as JJG1084_2013_TestData;

                    AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                    LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(d.UUTInfo.UUTType.UUTTypeID).ResxName),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA"));

                    string unit = ((d.UUTInfo as DigitalBarometerInfo).Range.Unit).ToString();
                    AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), unit);
                    AsLeftChartVerTitle = CombineVerticalHeader(unit);

                    var tData = JJG1084_2013_TestData.GetChartPointList(d);
                    if (tData.All(p => p.Tolerance == 0))
                        this.AsLeftChartPoint = null;
                    else
                        this.AsLeftChartPoint = tData;
                }
            }
            else
            {
                this.AsLeftChartPoint = null;
            }

            //  设置 chart 的y轴的最大值
            double verticalMaxValue = 0.0;
            // The larger absolute ErrorPercent of the two sets sets the y-axis. For example, an
            // as-found maximum of -0.3 and an as-left maximum of 0.2 give 0.3. With no points it
            // stays 0.
            if (this.AsFoundChartPoint != null && this.AsFoundChartPoint.Count > 0)
            {
                verticalMaxValue = Math.Abs(this.AsFoundChartPoint.Max(i => Math.Abs(i.ErrorPercent)));
            }
            if (this.AsLeftChartPoint != null && this.AsLeftChartPoint.Count > 0)
            {
                double asLeftMax = Math.Abs(this.AsLeftChartPoint.Max(i => Math.Abs(i.ErrorPercent)));
                if (asLeftMax > verticalMaxValue)
                {
                    verticalMaxValue = asLeftMax;
                }
            }
            SetVerticalRangeByAccuracy(pgi,verticalMaxValue);
        }

        /// <summary>
        /// Prefills every reading of each set point with the set point value: reference strings
        /// rounded to ReferenceDecimalDigits, UUT strings to UUTDecimalDigits. Descending readings
        /// are filled only when hysteresis is checked. The foreach casts each entry, so every
        /// set-point result must be a DigitalBarometerSetPointFinalResult.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData == null) return;
            var td = testData as JJG1084_2013_TestData;
            if (td != null)
            {
                if (td.SetPointResult != null)
                {
                    foreach (DigitalBarometerSetPointFinalResult point in td.SetPointResult)
                    {
                        int i = 0;
                        for (i = 0; i < point.SetPointDataList.Count; i++)
                        {
                            point[i].AscRefValueString = DecimalDigitsRound.Round(point.SetPoint, point.TestData.ReferenceDecimalDigits);
                            point[i].AscUUTValueString = DecimalDigitsRound.Round(point.SetPoint, point.TestData.UUTDecimalDigits);
                            if (td.IsCheckHysteresisError)
                            {
                                point[i].DescRefValueString = DecimalDigitsRound.Round(point.SetPoint, point.TestData.ReferenceDecimalDigits);
                                point[i].DescUUTValueString = DecimalDigitsRound.Round(point.SetPoint, point.TestData.UUTDecimalDigits);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 显示不确定度评定报告
        /// <summary>
        /// Only the indication error item is evaluated, and it is added only when its record exists
        /// and has set points. The preview dialog opens only if InitializeEvaluationRecord produces
        /// an evaluation record.
        /// </summary>
        public override void ShowUncertianty(string title = "")
        {
            UncertaintyPreviewViewModel viewModel = new UncertaintyPreviewViewModel();

            //压力示值误差
            UncertaintyEvaluationRecord doubtModle_Error = TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(CalRecord, UncertaintyCalibrationItemType.IndicationError);
            if (doubtModle_Error != null && doubtModle_Error.Profile.SetPoints.Count > 0)
            {
                viewModel.CalItemTypeList.Add(UncertaintyCalibrationItemType.IndicationError);
                viewModel.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.IndicationError, doubtModle_Error);
            }

            viewModel.InitializeEvaluationRecord();

            if (viewModel.EvaluationRecord != null)
            {
                this._uiVisualizer.ShowDialog("CalUI_UncertaintyPreviewView", viewModel);
            }
        }
        #endregion

    }
}
