/*
 * Backs the editor for an ISO 17025 digital pressure gauge calibration record. For a new record it
 * builds the calibration info and an As Found test data set, using default gauge info (0–100 kPa
 * range, first work medium and accuracy type) when no earlier calibration data is found; for a
 * saved record it recalculates the As Found and As Left data and derives the degrade and
 * reading-image flags. ActivateCommand runs FormLoad, which points the gauge's accuracy and sensor
 * types at the instances held by the combo-box lists, applies calibration items and validates.
 * Range, resolution and accuracy edits rebuild test data through RedoInitializeTestData,
 * InitializeData, InitilizeProfile and InitialBindingPressureData, but only while the record is
 * new. Degrade lowers the accuracy until Calculate passes, keeping the old value in
 * OriginalAccuracy so that CancelDegradeNotSave can restore it; every method works on the shared
 * base.CalRecord.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Business.Uncertainty;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
using Cal2Chart.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureDataProgram.ISO17025ViewModels
{
    /// <summary>
    /// 压力数据处理ViewModel
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ISO17025_YLJDataProgramViewModel")]
    public class ISO17025_YLJDataProgramViewModel : DataProgramViewModelBase
    {
        #region Variables

        /// <summary>
        /// View name fixed in the constructor; besides being returned by View, it is handed to the
        /// UUT, standard and lab info command objects each time they are created.
        /// </summary>
        private string _View;
        private string _Title;
        /// <summary>
        /// The command objects take base.CalRecord when they are built, so both
        /// InitializeCalibrationRecord and CreateByCalibrationRecord rebuild them after the record
        /// they should work on is in place.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;
        /// <summary>
        /// Its first entry is the fallback work medium for new records and for saved records with
        /// an empty medium.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        private string[] _UUTRangeUnit;
        /// <summary>
        /// Filled from the UUT configuration of the current record; FormLoad and
        /// AccuracySelectionChanged replace the gauge's accuracy type with the entry of this list
        /// that has the same TypeID, so the combo box finds its selection among its own items.
        /// </summary>
        private List<AccuracyType> _AccuracyTypeList;
        /// <summary>
        /// The order of this list is the degrade order: Degrade moves a Grade accuracy to the entry
        /// after the current one.
        /// </summary>
        private List<ASMEGradeType> _AccuracyGradeList;
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// Resolution choices offered to the user, from 1 down to 0.00001 in steps of ten.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;

        /// <summary>
        /// True only when the profile chosen in NewCalibrationProfile uses the Symmetric division
        /// method.
        /// </summary>
        private bool _IsShowHysteresisError;
        /// <summary>
        /// AccuracyOne, AccuracyTwo and AccuracyThree are set together in AccuracySelectionChanged:
        /// exactly one is Visible, for FullSpan, Grade and Custom accuracy respectively.
        /// </summary>
        private Visibility _AccuracyOne;
        private Visibility _AccuracyTwo;
        private Visibility _AccuracyThree;
        /// <summary>
        /// Holds the FirstCalibration items that InitialTestItem applies to the test data; it is
        /// replaced on every InitialTestItem call and handed to the item editor dialog.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();
        /// <summary>
        /// Supplied by composition; every dialog and the three info command objects use it, so it
        /// must be set before those calls run.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// Raised only while EditCalibrationItemsProfile re-applies items, so that InitialTestItem
        /// also rewrites data that was already saved.
        /// </summary>
        private bool IsManualInitialTestItem = false;

        /// <summary>
        /// Last row picked in the As Found and As Left grids; a selection event that only removes
        /// rows leaves them unchanged, so the reading-image methods keep working on the previous
        /// row.
        /// </summary>
        private RoundTripDigitalPressureGaugeSetPointData selectedAsFoundSpData = null;
        private RoundTripDigitalPressureGaugeSetPointData selectedAsLeftSpData = null;
        #endregion

        #region Properties

        public override string View
        {
            get
            {
                return _View;
            }
        }


        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetPropertyValue(ref _Title, value, "Title");
            }
        }

        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get
            {
                return _ManageUUTInfoCommand;
            }
            set
            {
                SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand");
            }
        }

        public ManageStandardCommandTM ManageStandardCommand
        {
            get
            {
                return _ManageStandardCommand;
            }
            set
            {
                SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand");
            }
        }

        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get
            {
                return _ManageLabInfoCommand;
            }
            set
            {
                SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand");
            }
        }

        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get
            {
                return _ManageTestDataCommand;
            }
            set
            {
                SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand");
            }
        }

        public ObservableCollection<string> WorkMediumList
        {
            get
            {
                return _WorkMediumList;
            }
            set
            {
                SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList");
            }
        }

        /// <summary>
        /// 量程单位
        /// </summary>
        public string[] UUTRangeUnit
        {
            get
            {
                return _UUTRangeUnit;
            }
            set
            {
                SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit");
            }
        }

        /// <summary>
        /// 精度等级列表
        /// </summary>
        public List<AccuracyType> AccuracyTypeList
        {
            get
            {
                return _AccuracyTypeList;
            }
            set
            {
                SetPropertyValue(ref _AccuracyTypeList, value, "AccuracyTypeList");
            }
        }

        /// <summary>
        /// 等级精度等级列表
        /// </summary>
        public List<ASMEGradeType> AccuracyGradeList
        {
            get
            {
                return _AccuracyGradeList;
            }
            set
            {
                SetPropertyValue(ref _AccuracyGradeList, value, "AccuracyGradeList");
            }
        }

        /// <summary>
        /// 压力传感器类型
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get
            {
                return _PressureSensorTypeList;
            }
            set
            {
                SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList");
            }
        }

        /// <summary>
        /// 分幅值
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get
            {
                return _ResolutionList;
            }
            set
            {
                SetPropertyValue(ref _ResolutionList, value, "ResolutionList");
            }
        }

        public bool IsShowHysteresisError
        {
            get
            {
                return _IsShowHysteresisError;
            }
            set
            {
                SetPropertyValue(ref _IsShowHysteresisError, value, "IsShowHysteresisError");
            }
        }

        public Visibility AccuracyOne
        {
            get
            {
                return this._AccuracyOne;
            }
            set
            {
                this.SetPropertyValue<Visibility>(ref this._AccuracyOne, value, "AccuracyOne");
            }
        }

        public Visibility AccuracyTwo
        {
            get
            {
                return this._AccuracyTwo;
            }
            set
            {
                this.SetPropertyValue<Visibility>(ref this._AccuracyTwo, value, "AccuracyTwo");
            }
        }

        public Visibility AccuracyThree
        {
            get
            {
                return this._AccuracyThree;
            }
            set
            {
                this.SetPropertyValue<Visibility>(ref this._AccuracyThree, value, "AccuracyThree");
            }
        }

        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get
            {
                return _CalibrationItemList;
            }
            set
            {
                SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList");
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Bound to the view's activation; runs FormLoad.
        /// </summary>
        public IDelegateCommand ActivateCommand
        {
            get;
            private set;
        }

        public IDelegateCommand PressureSensorTypeSelectionChangedCommand
        {
            get;
            private set;
        }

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

        /// <summary>
        /// NewCustomAccuracyView Command
        /// </summary>
        public IDelegateCommand CustomAccuracyCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Both grid commands take the SelectionChangedEventArgs of the grid, read in the handlers
        /// through AddedItems.
        /// </summary>
        public IDelegateCommand OnAsFoundDataGridSelectionChangedCommand
        {
            get;
            set;
        }

        public IDelegateCommand OnAsLeftDataGridSelectionChangedCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Enabled only while IsEnableEdit is true, through the can-execute delegate given in the
        /// constructor.
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// 初始化ISO17025_YLJDataProgramViewModel对象
        /// </summary>
        public ISO17025_YLJDataProgramViewModel()
        {
            this._View = "Cal2UI_PressureDataProgram_ISO17025_YLJDataProgramView";
            // Each command is a thin wrapper; the handlers below hold the logic.
            ActivateCommand = new DelegateCommand(this.FormLoad);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            // Resolution edits only reset digits and results on the existing data objects; range
            // edits rebuild them.
            ResolutionTextChangedCommand = new DelegateCommand(ResolutionSelectionChanged);

            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            // The parameterless handler calls AccuracySelectionChanged(true), so a user's change
            // rebuilds new-record data, while FormLoad calls the overload with false.
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            CustomAccuracyCommand = new DelegateCommand(CustomAccuracy);
            OnAsFoundDataGridSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(OnAsFoundDataGridSelectionChanged);
            OnAsLeftDataGridSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(OnAsLeftDataGridSelectionChanged);
            // The lambda is read when the command asks whether it can run, so it follows
            // IsEnableEdit without being recreated.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);

            // Lookup lists are loaded once per instance; the NonShared creation policy gives each
            // import its own instance and so its own lists.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
            // Customer list is read from the data access layer while the view model is being
            // constructed.
            CustomerList = CustomerDAO.GetData().ToList();
            IsShowErrorGraphButton = true;
            IsShowSetDegradeList = false;
        }

        /// <summary>
        /// 创建新的校准记录
        /// 
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Everything after the base call works on base.CalRecord rather than on the record
            // parameter.
            base.InitializeCalibrationRecord(record);

            //初始化仪器信息对象
            base.CalRecord.UUTInfo = new DigitalPressureGaugeInfo();
            // Loaded before the defaults below, which take the first accuracy type from it.
            AccuracyTypeList = base.CalRecord.UUTConfiguration.GetAccuracyTypeList();
            // When earlier calibration data exists for this UUT type and configuration, the
            // defaults below are skipped and the gauge info is left as that call left it;
            // otherwise the standard list is emptied and the gauge gets type, first medium, 0–100
            // kPa range and 0.1 % FS with the first grade.
            if (!base.GetLastTimeCalibrationData(base.CalRecord.UUTConfiguration.UUTTypeID, base.CalRecord.UUTConfiguration.ID))
            {
                //校准器具信息
                base.CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                //仪器基本信息
                DigitalPressureGaugeInfo pInfo = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
                pInfo.UUTType = base.CalRecord.UUTConfiguration.CurrentUUTType;
                pInfo.WorkMeidum = WorkMediumList.FirstOrDefault();
                pInfo.Range.Down.P = 0d;
                pInfo.Range.Down.Unit = PressureUnit.kPa;
                pInfo.Range.Up.P = 100d;
                pInfo.Range.Up.Unit = PressureUnit.kPa;
                // The range unit always follows the lower bound's unit.
                pInfo.Range.Unit = pInfo.Range.Down.Unit;
                pInfo.Accuracy = new PressureAccuracy();
                pInfo.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
                pInfo.Accuracy.FSPercent = 0.1d;
                pInfo.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();

            }
            // OriginalAccuracy is cleared so a new record never starts out degraded;
            // CreateByCalibrationRecord shows the cancel-degrade button only when this value is
            // set.
            DigitalPressureGaugeInfo pInfo1 = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            pInfo1.OriginalAccuracy = null;

            // Each industry norm of the configuration is wrapped in a serializable copy; when at
            // least one exists, the first supplies the default code and name, e.g. with three
            // norms the record shows the first one's code.
            base.CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < base.CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm sin = new SerializableIndustryNorm(base.CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                base.CalRecord.CalibrationInfo.IndustryNormList.Add(sin);
            }
            if (base.CalRecord.CalibrationInfo.IndustryNormList != null && base.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                base.CalRecord.CalibrationInfo.IndustryNormCode = base.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                base.CalRecord.CalibrationInfo.IndustryNormName = base.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // The record number is derived from the calibration and UUT info; the certificate
            // number starts empty.
            SetRecordNo(base.CalRecord.CalibrationInfo, base.CalRecord.UUTInfo);
            base.CalRecord.CalibrationInfo.CertificateNo = "";
            // The due date is computed from the calibration date, the interval value and its date
            // type, so the interval and the date must be set before it.
            base.InitializeCalibrationInterval();
            base.CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            base.CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            base.CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(base.CalRecord.CalibrationInfo.CalibrationDate, base.CalRecord.CalibrationInfo.CalIntervalValue.Value, base.CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            base.CalRecord.CalibrationInfo.VerificationDate = null;
            base.CalRecord.CalibrationInfo.ReceivedDate = base.CalRecord.UUTInfo.ReceivedDate;


            // Environment data is filled into the calibration info, the logged-in user becomes the
            // verifier, and audit and upload state start empty.
            GlobalDAO.GetEnvironmentInfo(base.CalRecord.CalibrationInfo);
            base.CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            base.CalRecord.CalibrationInfo.Auditor = null;
            base.CalRecord.CalibrationInfo.AuditStatus = null;
            base.CalRecord.CalibrationInfo.UploadStatus = null;
            base.CalRecord.CalibrationInfo.UploadDate = null;
            base.CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // The item configuration is a new collection over the configuration's item list;
            // InitialTestItem later reads it to build CalibrationItemList.
            base.CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(base.CalRecord.UUTConfiguration.CalibrationItemList);
            base.CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            base.CalRecord.CalibrationInfo.CalFee = base.CalRecord.UUTInfo.CalFee;

            //初始化压力校准数据
            base.CalRecord.AsFoundData = new ISO17025_DigitalPressureGauge_TestData(base.CalRecord.UUTInfo as DigitalPressureGaugeInfo, base.CalRecord.TestConfiguration.Profile as PressureCalibrationProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            base.CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            base.CalRecord.AsFoundData = InitializeData(base.CalRecord.AsFoundData, true);

            //初始化命令
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, base.CalRecord, this.View,null);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, base.CalRecord, this.View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, base.CalRecord, this.View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_NEWDIGITALGAUGECALRECORD");


            // This last block overrides the accuracy set among the defaults above with a new
            // object of the first accuracy type at 1 % FS, when the list is not empty, and sets
            // the first sensor type and work medium.
            DigitalPressureGaugeInfo newPInfo = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            if (AccuracyTypeList != null && AccuracyTypeList.Count > 0)
            {
                newPInfo.Accuracy = new PressureAccuracy()
                {
                    Type = AccuracyTypeList[0],
                    FSPercent = 1d,
                };
            }
            if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
            {
                newPInfo.SensorType = PressureSensorTypeList[0];
            }
            if (WorkMediumList != null && WorkMediumList.Count > 0)
                newPInfo.WorkMeidum = WorkMediumList[0];

            // Refreshes the resolution once range and accuracy are final; RangeTextChanged calls
            // it in the same way after a range edit.
            newPInfo.GetResolution();
        }

        /// <summary>
        /// 创建最终页面的Title和实体
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // With IsNew false, RedoInitializeTestData leaves the saved data alone and
            // InitialTestItem skips data that already has an ID; the accuracy lists are reloaded
            // from this record's configuration before anything below reads them.
            base.IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_EDITDIGITALGAUGECALRECORD");
            //加载外部资源
            InitializeAccuracyList(record);

            #region 现存在DialPressureGauge类型的校准数据，出错时进行转换

            if (record.AsFoundData != null || record.AsFoundData is DialPressureGauge_TestData)
            {
                record.AsFoundData = TestDataToISODataTransferHelper.GetTransformTestData(record.AsFoundData);
            }
            if (record.AsLeftData != null || record.AsLeftData is DialPressureGauge_TestData)
            {
                record.AsLeftData = TestDataToISODataTransferHelper.GetTransformTestData(record.AsLeftData);
            }
            #endregion

            // The record is stored only after its test data has gone through the transfer helper,
            // so the base class holds the transformed data.
            base.CalRecord = record;

            DigitalPressureGaugeInfo pInfo = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            // Unit objects are rebuilt from the stored unit names of both bounds, and the range
            // unit again follows the lower bound.
            pInfo.Range.Down.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Range.Up.Unit = Unit.GetUnit(pInfo.Range.Up.SUnit);
            pInfo.Range.Unit = pInfo.Range.Down.Unit;
            if (string.IsNullOrEmpty(pInfo.WorkMeidum))
                pInfo.WorkMeidum = WorkMediumList[0];

            //新增需求，判定不合格后，需要显示降级按键
            if (base.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
            {
                // Shown for a record whose stored result is UnPass; Calculate later refreshes it
                // for non-custom accuracy.
                IsShowDegrade = true;
            }
            //如果原始精度存在，则显示取消Degrade按键
            if (pInfo.OriginalAccuracy != null)
            {
                // A stored OriginalAccuracy means the record was saved while degraded, so
                // cancelling must stay possible.
                IsShowCancelDegrade = true;
            }

            if (pInfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                // The degrade list editor is offered only for full-span accuracy.
                IsShowSetDegradeList = true;
            }
            // Swaps in the list instance with the same TypeID so the combo box can select it; with
            // no match the sensor type becomes null.
            pInfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pInfo.SensorType.TypeID).FirstOrDefault();

            if (base.CalRecord.CalibrationInfo.IndustryNormList != null && base.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                base.CalRecord.CalibrationInfo.IndustryNormCode = base.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                base.CalRecord.CalibrationInfo.IndustryNormName = base.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // Each data set is pointed at the loaded UUT info and recalculated, and its result
            // becomes the record's result; As Left is handled second, so when both exist the
            // record ends with the As Left result, e.g. As Found UnPass and As Left Pass gives
            // Pass.
            if (base.CalRecord.AsFoundData != null)
            {
                base.CalRecord.AsFoundData.UUTInfo = base.CalRecord.UUTInfo;
                base.CalRecord.AsFoundData.Calculate();
                base.CalRecord.CalibrationInfo.CalibrationResult = base.CalRecord.AsFoundData.TestResult;
            }
            if (base.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData.UUTInfo = base.CalRecord.UUTInfo;
                base.CalRecord.AsLeftData.Calculate();
                base.CalRecord.CalibrationInfo.CalibrationResult = base.CalRecord.AsLeftData.TestResult;
            }

            //命令集合
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, base.CalRecord, this.View,null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, base.CalRecord, this.View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, base.CalRecord, this.View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            /* 验证数据中是否具有读数照片 */
            var asFoundData = base.CalRecord.AsFoundData as ISO17025_DigitalPressureGauge_TestData;
            if (asFoundData != null)
            {
                IsShowAsFoundExportReadingImage = asFoundData != null
                    ? asFoundData.PressureData.Any(t => HasImage(t))
                    : false;
            }

            var asLeftData = base.CalRecord.AsLeftData as ISO17025_DigitalPressureGauge_TestData;
            if (asLeftData != null)
            {
                IsShowAsLeftExportReadingImage = asLeftData != null
                    ? asLeftData.PressureData.Any(t => HasImage(t))
                    : false;

            }
            IsShowRecordDataFeedback = IsShowAsFoundExportReadingImage || IsShowAsLeftExportReadingImage;
        }

        #region 公共方法
        /// <summary>
        /// 模块加载时触发的操作
        /// </summary>
        public override void FormLoad()
        {
            // Points the accuracy and sensor types at the instances held by the combo-box lists; a
            // type with no matching TypeID becomes null.
            DigitalPressureGaugeInfo pInfo = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            if (pInfo != null)
            {
                pInfo.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pInfo.Accuracy.Type.TypeID).FirstOrDefault();
                pInfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pInfo.SensorType.TypeID).FirstOrDefault();
            }
            // The presence flags drive the base view, and each existing data set gets its
            // calibration items through InitialTestItem.
            if (base.CalRecord.AsFoundData == null)
            {
                base.IsAsFoundDataHasValue = false;
            }
            else
            {
                base.IsAsFoundDataHasValue = true;
                InitialTestItem(base.CalRecord.AsFoundData);
            }

            if (base.CalRecord.AsLeftData == null)
            {
                base.IsAsLeftDataHasValue = false;
            }
            else
            {
                base.IsAsLeftDataHasValue = true;
                InitialTestItem(base.CalRecord.AsLeftData);
            }
            // Updates panel visibility and accuracy text without rebuilding any test data.
            AccuracySelectionChanged(false);

            // The base load runs after this class has set up the data and flags it reads.
            base.FormLoad();
            string errormessage = string.Empty;
            // If either the base checks or ValidBaseInfo fail, the record's result is forced back
            // to InCalibration; the error text is not shown here.
            if (!base.ValidBeforeCalculation() || !ValidBaseInfo(ref errormessage))
            {
                base.CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        /// <summary>
        /// For custom accuracy the segments must cover exactly the gauge range before any
        /// calculation: with a 0–100 range, segments 0–50 and 50–100 pass, while 0–50 and 50–80
        /// stop here with false and an optional message.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            DigitalPressureGaugeInfo pInfo = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            if (pInfo.Accuracy.Type == AccuracyType.Custom)
            {
                if (pInfo.Range.Down.P != pInfo.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin) ||
                    pInfo.Range.Up.P != pInfo.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax))
                {
                    if(isShowMessage)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
                    return false;
                }
            }

            // After the base calculation, for non-custom accuracy the degrade button is shown when
            // the newest data (As Left if present, otherwise As Found) fails GetIsDataCalcPass;
            // Degrade reads IsShowDegrade right after calling this.
            bool isSuccessful = base.Calculate(isShowMessage);
            if (pInfo.Accuracy.Type != AccuracyType.Custom)
            {
                ISO17025_DigitalPressureGauge_TestData testdata;
                if(base.CalRecord.AsLeftData != null)
                    testdata = base.CalRecord.AsLeftData as ISO17025_DigitalPressureGauge_TestData;
                else
                    testdata = base.CalRecord.AsFoundData as ISO17025_DigitalPressureGauge_TestData;
                base.IsShowDegrade = !testdata.GetIsDataCalcPass();
            }
            // Returns the base result; the degrade flag is updated even when that result is false.
            return isSuccessful;
        }

        /// <summary>
        /// Degrade
        /// </summary>
        public override void Degrade()
        {
            // Degrade needs IsShowDegrade from Calculate to tell whether the lowered accuracy
            // passes; for Custom accuracy neither branch runs and the failure path below is taken
            // at once.
            var pInfo = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            //判断降级类型
            if (pInfo.Accuracy.Type == AccuracyType.Grade)
            {
                #region 根据Grade等级降级
                // Only the grade is saved before stepping to the next entry; with grades A, B, C a
                // gauge at B moves to C, while one at C has no next entry and keeps C.
                pInfo.OriginalAccuracy = new PressureAccuracy();
                pInfo.OriginalAccuracy.Grade = pInfo.Accuracy.Grade;
                for (int i = 0; i < AccuracyGradeList.Count - 1; i++)
                {
                    if (pInfo.Accuracy.Grade == AccuracyGradeList[i])
                    {
                        pInfo.Accuracy.Grade = AccuracyGradeList[i + 1];
                        break;
                    }
                }
                // One step is tried; if it passes, the user confirms it.
                Calculate(false);
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    // Answering anything but Yes restores the old grade; Yes hides the degrade
                    // button and calls the base class CancelDegrade directly, so this class's
                    // override does not run and the lowered grade and OriginalAccuracy stay in
                    // place.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pInfo.Accuracy)) != MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        IsShowDegrade = false;
                        base.CancelDegrade();
                    }
                    
                    // A successful step ends here; a failing one falls through to the failure
                    // message and restore below.
                    return;
                }
                #endregion
            }
            else if (pInfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                #region 根据FS百分比降级
                // A fresh degrade list view model supplies the FS percentages to step through.
                YLJSetDegradeListViewModel newFSViewModel = new YLJSetDegradeListViewModel();

                pInfo.OriginalAccuracy = new PressureAccuracy();
                pInfo.OriginalAccuracy.FSPercent = pInfo.Accuracy.FSPercent;
                // For each index the FS percent moves to the next list value when it is at or
                // above the current one, then the data is recalculated; with a list 0.1, 0.2, 0.5
                // and a gauge at 0.1 %, the first pass tries 0.2 and, if that fails, the second
                // tries 0.5.
                for (int i = 0; i < newFSViewModel.DigitalAccuracyList.Count - 1; i++)
                {
                    if (pInfo.Accuracy.FSPercent >= newFSViewModel.DigitalAccuracyList[i])
                    {
                        pInfo.Accuracy.FSPercent = newFSViewModel.DigitalAccuracyList[i + 1];
                    }
                    Calculate(false);
                    if (!IsShowDegrade)
                    {
                        IsShowCancelDegrade = true;
                        // The success message shows the accuracy text without the surrounding "±("
                        // and ")".
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pInfo.Accuracy.ToString().Replace("±(", "").Replace(")", ""))) != MessageBoxResult.Yes)
                        {
                            IsShowCancelDegrade = false;
                            CancelDegradeNotSave();
                        }
                        else
                        {
                            IsShowDegrade = false;
                            base.CancelDegrade();
                        }

                        // Stops at the first percentage that passes, after the user's answer has
                        // been applied.
                        return;
                    }
                }
                #endregion
            }
            // Reached when no step passed or the type is neither Grade nor FullSpan; the user is
            // told and the original accuracy is put back.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// User-triggered cancel: restores the accuracy, then lets the base class do its own cancel
        /// handling.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Restores only the field that belongs to the current type, FS percent for FullSpan and
        /// grade for Grade, so OriginalAccuracy must be set for those types; it then clears
        /// OriginalAccuracy, hides the cancel button and recalculates without messages, which
        /// refreshes IsShowDegrade.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            var pInfo = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            if (pInfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                pInfo.Accuracy.FSPercent = pInfo.OriginalAccuracy.FSPercent;
            }
            if (pInfo.Accuracy.Type == AccuracyType.Grade)
            {
                pInfo.Accuracy.Grade = pInfo.OriginalAccuracy.Grade;
            }
            pInfo.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// Opens the degrade list editor with a new view model; the dialog result is not used here.
        /// </summary>
        public override void SetDegradeList()
        {
            var viewModel = new YLJSetDegradeListViewModel();
            var uiResult = _uiVisualizer.ShowDialog("Cal2UI_PressureDataProgram_ISO17025_YLJDataProgramSetDegradeListView", viewModel);
        }

        /// <summary>
        /// 初始化数据，整个校准记录从开始的新建状态，进入计算环节
        /// </summary>
        public override void NewCalibration()
        {
            // After the base reset, calibration items are applied again to both data sets and both
            // degrade buttons are hidden.
            base.NewCalibration();

            //重置计算结果
            InitialTestItem(base.CalRecord.AsLeftData);
            InitialTestItem(base.CalRecord.AsFoundData);
            IsShowDegrade = false;
            IsShowCancelDegrade = false;
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// Lets the user edit calibration points on the profile of the As Left data when there is
        /// any, otherwise the As Found data, which must then exist; the chosen profile is then
        /// given to both data sets.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            //获取校准点信息
            CalibrationProfileBase profile = new PressureCalibrationProfile();
            // Both data sets below receive the profile the helper returns, so after this call they
            // share one profile object.
            if (base.CalRecord.AsLeftData != null)
            {
                profile = base.CalRecord.AsLeftData.Profile.Clone() as PressureCalibrationProfile;
            }
            else
            {
                profile = base.CalRecord.AsFoundData.Profile.Clone() as PressureCalibrationProfile;
            }
            #region
            if (base.CalRecord.UUTInfo == null)
                return;

            Cal2.DomainModel.UUT uut = base.CalRecord.UUTInfo.ConvertToUUT();
            // Range points can be saved only while the record has no final result; once it is Pass
            // or UnPass they are locked.
            bool isCanSaveRangePoint = true;
            if (base.CalRecord.CalibrationInfo != null)
            {
                if (base.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || base.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    isCanSaveRangePoint = false;
                }
            }

            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, isCanSaveRangePoint, MyViewWindow);
            // A cancelled or rejected edit leaves profiles and data untouched.
            if (!helper.IsOK)
                return;

            //根据record中的校准点信息
            profile = helper.Profile;

            // Marks the record as not calculated, since its set points have changed.
            base.CalRecord.CalibrationInfo.IsCalculation = false;

            // Hysteresis error is shown only for symmetric points, which give each set point both
            // a rising and a falling reading.
            IsShowHysteresisError = profile.DivisionMethod == Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;

            //初始化数据
            if (base.CalRecord.AsLeftData != null)
            {
                // The new profile is set first so InitilizeProfile rebuilds each data set's points
                // from it.
                base.CalRecord.AsLeftData.Profile = profile;
                InitilizeProfile(base.CalRecord.AsLeftData);
            }
            if (base.CalRecord.AsFoundData != null)
            {
                base.CalRecord.AsFoundData.Profile = profile;
                InitilizeProfile(base.CalRecord.AsFoundData);
            }

            // The chart is redrawn from the rebuilt data.
            this.RefreshErrorLineData();
            #endregion
        }

        /// <summary>
        /// Opens the item editor on CalibrationItemList; on OK both data sets get the items again,
        /// with the manual flag forcing this even for saved data, and the flag is reset right
        /// after.
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            var calItemListViewModel = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            bool? bol = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", calItemListViewModel, MyViewWindow);
            if (bol.HasValue && bol.Value)
            {
                IsManualInitialTestItem = true;
                InitialTestItem(base.CalRecord.AsLeftData);
                InitialTestItem(base.CalRecord.AsFoundData);
                IsManualInitialTestItem = false;
            }
        }

        /// <summary>
        /// 判定测试数据是否为ISO17025数字压力表数据
        /// </summary>
        /// <param name="testDataBase"></param>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            // Only ISO 17025 digital pressure gauge test data is accepted; any other type, or
            // null, gives false.
            ISO17025_DigitalPressureGauge_TestData d = testDataBase as ISO17025_DigitalPressureGauge_TestData;
            if (d == null)
                return false;

            return true;
        }
        /// <summary>
        /// 初始化精度列表
        /// </summary>
        private void InitializeAccuracyList(CalibrationRecord record)
        {
            // Reloaded from the given record, which at this point is not yet stored in
            // base.CalRecord.
            AccuracyTypeList = record.UUTConfiguration.GetAccuracyTypeList();
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
        }

        /// <summary>
        /// Opens the custom accuracy editor on the gauge info, titled for a new or an existing UUT.
        /// </summary>
        private void CustomAccuracy()
        {
            var title = string.Empty;
            if (base.CalRecord.UUTInfo.IsNew)
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");
            // Kept so that a cancelled dialog can put the segments back even if the editor changed
            // them on the shared gauge info.
            var oldSegmentAccuracy = (base.CalRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy;
            var newCustomVM = new NewCustomAccuracyViewModel(base.CalRecord.UUTInfo as DigitalPressureGaugeInfo)
            {
                Title = title
            };

            var result = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", newCustomVM);
            // A cancelled dialog keeps the old segment accuracy.
            if (!result.HasValue || !result.Value)
            {
                (base.CalRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy = oldSegmentAccuracy;
                return;
            }
            (base.CalRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy = newCustomVM.UUT.Accuracy.SegmentAccuracy;

            // Both data sets are pointed back at the record's UUT info so their calculations use
            // the new segments.
            if(base.CalRecord.AsFoundData != null)
                base.CalRecord.AsFoundData.UUTInfo = base.CalRecord.UUTInfo;

            if(base.CalRecord.AsLeftData != null)
                base.CalRecord.AsLeftData.UUTInfo = base.CalRecord.UUTInfo;
        }
        
        /// <summary>
        /// Prepares one data set for calculation: with initialAllInfo true the data is replaced by
        /// a new object built from the current profile, with false the existing object keeps its
        /// profile and only its type, digits, accuracy grades and result are reset.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            var pressureInfo = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            PressureCalibrationProfile profile = InitializeProfile(pressureInfo);
            bool isAsLeftData = data == base.CalRecord.AsLeftData;

            if (initialAllInfo)
            {
                data = new ISO17025_DigitalPressureGauge_TestData(pressureInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            }
            // The type is decided by reference to AsLeftData, checked before data may be replaced
            // by a new object.
            if (isAsLeftData)
            {
                data.DataType = TestDataType.AsLeft;
            }
            else
            {
                data.DataType = TestDataType.AsFound;
            }
            // The reference values always carry one more decimal digit than the UUT readings
            // derived from the resolution.
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pressureInfo.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.AccuracyGrades = GlobalParam.Instance.DigitalPressureGauge.Accuracy;
            // Every prepared data set starts as InCalibration until it is calculated again.
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // Only new objects need their profile built and bound; a reused object keeps its
            // points.
            if (initialAllInfo)
            {
                InitilizeProfile(data);
            }

            return data;
        }

        /// <summary>
        /// 初始化新的校准数据对象
        /// </summary>
        /// <returns></returns>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Like InitializeData with initialAllInfo true, but the type is passed in and
            // calibration items are applied at once through InitialTestItem.
            var pressureInfo = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            PressureCalibrationProfile profile = InitializeProfile(pressureInfo);

            var data = new ISO17025_DigitalPressureGauge_TestData(pressureInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pressureInfo.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;

            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            //初始化数据
            InitilizeProfile(data);

            InitialTestItem(data);

            return data;
        }

        /// <summary>
        /// Reuses the record's current test data profile when it is a pressure profile, giving it
        /// the gauge range and re-dividing its points; that profile object is changed in place.
        /// Otherwise a new symmetric profile is built with the configured set point count and no
        /// negative points.
        /// </summary>
        private PressureCalibrationProfile InitializeProfile(DigitalPressureGaugeInfo pInfo)
        {
            var profile = new PressureCalibrationProfile();
            if (base.CalRecord.TestData != null && base.CalRecord.TestData.Profile != null && base.CalRecord.TestData.Profile is PressureCalibrationProfile)
            {
                profile = base.CalRecord.TestData.Profile as PressureCalibrationProfile;
                profile.Range = pInfo.Range;
                profile.Points = profile.AutoDivideSetPoints();//此处必须这样计算，要不然升降序列会混乱掉或者出现升序列无数据
            }
            else
            {
                profile.Range = pInfo.Range;
                profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber;
                profile.NegativeSetPointNumber = 0;
                profile.Points = profile.AutoDivideSetPoints();//此处必须这样计算，要不然升降序列会混乱掉或者出现升序列无数据                
            }
            return profile;
        }

        /// <summary>
        /// Null data is ignored; ISO data builds its own points, and the result is then bound for
        /// the chart, which InitialBindingPressureData accepts even when the cast gives null.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;
            var actualPressureData = data as ISO17025_DigitalPressureGauge_TestData;
            if (actualPressureData != null)
            {
                actualPressureData.InitilizeProfile(true);
            }
            InitialBindingPressureData(actualPressureData);
        }

        /// <summary>
        /// Runs only for new records, so UI edits never rebuild the data of a saved record; each
        /// existing data set is replaced by the result of InitializeData.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            if (base.IsNew)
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
        /// Resolves the item list and applies it to one data set; null data is skipped.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;

            var pInfo = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            // With no stored configuration, the FirstCalibration items of the UUT configuration
            // are used, and a copy made by serializing and deserializing them is stored, so the
            // record's stored items and CalibrationItemList are different objects.
            if (base.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(base.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                base.CalRecord.CalibrationInfo.CalibrationItemConfig =
                    SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer()) as ObservableCollection<CalibrationItem>;

            }
            else
                CalibrationItemList = new ObservableCollection<CalibrationItem>(base.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
            // If the stored configuration has no FirstCalibration items, the UUT configuration is
            // used and stored again in the same way.
            if (CalibrationItemList == null || !(CalibrationItemList.Count > 0))
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(base.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                base.CalRecord.CalibrationInfo.CalibrationItemConfig =
                    SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer()) as ObservableCollection<CalibrationItem>;
            }

            var isoData = testdata as ISO17025_DigitalPressureGauge_TestData;
            // Items are applied when the record is new or the data has no ID yet, or during a
            // manual re-apply; e.g. a saved record whose As Found data has an ID is left alone
            // unless EditCalibrationItemsProfile asked for it.
            if (isoData != null && (!(!base.IsNew && !string.IsNullOrEmpty(isoData.ID)) || IsManualInitialTestItem))
            {
                isoData.InitialCalibrationItems(CalibrationItemList);
            }
        }
        #endregion


        #region 校验数据是否合规

        /// <summary>
        /// Runs the base checks first, then adds one line per failing gauge field; every check
        /// runs, so the message lists all problems, and a base failure keeps the result false.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            result = base.ValidBaseInfo(ref errorMessage);

            PressureGaugeInfo pInfo = base.CalRecord.UUTInfo as PressureGaugeInfo;
            // Without pressure gauge info no field can be checked, so this returns at once.
            if (pInfo == null)
            {
                errorMessage += (LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n");
                return false;
            }
            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                result = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n");
            }
            if (!pInfo.Accuracy.IsValidAccuracy())
            {
                result = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n");
            }

            // The range needs both bounds as numbers and a unit on the lower bound.
            if ((double.IsNaN(pInfo.Range.Down.P) || double.IsNaN(pInfo.Range.Up.P)) || (pInfo.Range.Down.Unit == null))
            {
                result = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n");
            }
            // Resolution must be a positive number; NaN, zero or a negative value fails.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                result = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n");
            }
            if (string.IsNullOrEmpty(pInfo.WorkMeidum))
            {
                result = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_MODULE_UUT_WORKMEDIUM") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n");
            }
            if (pInfo.SensorType == PressureSensorType.Unknow)
            {
                result = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n");
            }

            return result;
        }
        #endregion

        /// <summary>
        /// 模拟压力Combo选择改变
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
        }

        /// <summary>
        /// 模拟压力Combo选择改变
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            // Only resets digits and results on the existing data objects of a new record.
            RedoInitializeTestData(false);
        }

        private void ServiceConditionSelectionChanged()
        {
        }

        /// <summary>
        /// 模拟压力Combo选择改变
        /// </summary>
        private void RangeTextChanged()
        {
            // The resolution is refreshed from the new range and the data objects are rebuilt,
            // since the set points depend on the range.
            var pInfo = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            pInfo.GetResolution();
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// The range unit follows the unit name stored on the lower bound.
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            var pInfo = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            pInfo.Range.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Resolution = pInfo.Resolution;
        }

        #region 精度选择改变

        /// <summary>
        /// 精度选择改变 需要谨慎控制用户体验
        /// 1，如果选择了计算时，就要加载数据，并进行计算
        /// 2，如果只是加载数据时，就要进行参数的加载
        /// </summary>
        private void AccuracySelectionChanged()
        {
            AccuracySelectionChanged(true);
        }

        /// <summary>
        /// Normalises the accuracy type: Unknow or a type not in the list becomes the first entry,
        /// any other is swapped for the list entry with the same TypeID; the panel for that type is
        /// shown and the accuracy text refreshed. Data is rebuilt only when the flag is true.
        /// </summary>
        private void AccuracySelectionChanged(bool isReDoInitializeTestData)
        {
            DigitalPressureGaugeInfo pgi = base.CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            var accuracyType = pgi.Accuracy.Type;
            if (pgi.Accuracy.Type == AccuracyType.Unknow || !AccuracyTypeList.Contains(pgi.Accuracy.Type))
                pgi.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
            else
                pgi.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pgi.Accuracy.Type.TypeID).FirstOrDefault();
            // The type's description is refreshed before the text shown in AccuracyStr is built
            // from it.
            pgi.Accuracy.Type = AccuracyType.RefereshDescription(pgi.Accuracy.Type);
            if (pgi.Accuracy.Type == AccuracyType.FullSpan)
            {
                AccuracyOne = Visibility.Visible;
                AccuracyTwo = AccuracyThree = Visibility.Collapsed;
                // Full-span accuracy is the only one whose degrade list can be edited.
                base.IsShowSetDegradeList = true;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Grade)
            {
                // The grade is normalised the same way as the type, falling back to the first
                // grade.
                if (pgi.Accuracy.Grade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(pgi.Accuracy.Grade))
                    pgi.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                else
                    pgi.Accuracy.Grade = AccuracyGradeList.Where(t => t.TypeID == pgi.Accuracy.Grade.TypeID).FirstOrDefault();
                AccuracyOne = AccuracyThree = Visibility.Collapsed;
                AccuracyTwo = Visibility.Visible;
                base.IsShowSetDegradeList = false;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Custom)
            {
                // Custom accuracy cannot be degraded, so the degrade button is hidden as well.
                AccuracyOne = AccuracyTwo = Visibility.Collapsed;
                AccuracyThree = Visibility.Visible;
                base.IsShowSetDegradeList = false;
                base.IsShowDegrade = false;
            }
            // Rebuilt after type and grade are final, so the stored accuracy text matches them.
            pgi.AccuracyStr = pgi.Accuracy.ToString();

            if (isReDoInitializeTestData)
            {
                RedoInitializeTestData(false);
            }
        }
        #endregion 精度选择改变

        /// <summary>
        /// 绑定图表压力数据，并根据数据计算基准精度
        /// </summary>
        /// <param name="testData"></param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // Reference accuracy and the base's current data are set and the chart is refreshed
            // before the null check, so a null data set still clears its chart.
            base.InitReferenceAccuracy();
            base.SetAsFoundOrAsLeftTestData(testData);
            RefreshErrorLineData();
            if (testData == null)
                return;
            if (testData is ISO17025_DigitalPressureGauge_TestData)
            {
                ((ISO17025_DigitalPressureGauge_TestData)testData).InitilizeGroupedTestDataList();
            }
            // Set points are rounded against the calibration points of the pressure data, after
            // the grouped list has been built.
            testData.Profile.RoundSetPoint(((ISO17025_DigitalPressureGauge_TestData)testData).PressureData.Select(t => t.CalibrationPoint));
        }

        /// <summary>
        /// 绑定图表数据
        /// </summary>
        public override void RefreshErrorLineData()
        {
            // Each data set gets a chart only when IsPass reports Pass or UnPass; any other state,
            // or no data, clears its chart.
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            var pInfo = base.CalRecord.UUTInfo as PressureGaugeInfo;
            // The horizontal axis follows the gauge range.
            SetHorizontalByPressureGaugeRange(pInfo);
            if (base.CalRecord.AsFoundData != null)
            {
                var result = base.CalRecord.AsFoundData.IsPass();
                if (result != CalibrationRecordTestItemStatus.Pass && result != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsFoundChartPoint = null;
                }
                else
                {
                    ISO17025_DigitalPressureGauge_TestData testData = base.CalRecord.AsFoundData as ISO17025_DigitalPressureGauge_TestData;
                    base.AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(testData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    var u1 = (testData.UUTInfo as DigitalPressureGaugeInfo).Range.Unit.ToString();
                    base.AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), u1);

                    base.AsFoundChartVerTitle = CombineVerticalHeader(u1);
                    var chartPoinList = ISO17025_DigitalPressureGauge_TestData.GetChartPointList(testData);
                    // When every point has zero tolerance there is nothing to plot against, so the
                    // chart is cleared.
                    if (chartPoinList.All(p => p.Tolerance == 0))
                        base.AsFoundChartPoint = null;
                    else
                        base.AsFoundChartPoint = chartPoinList;

                }
            }
            else
            {
                base.AsFoundChartPoint = null;
            }

            if (base.CalRecord.AsLeftData != null)
            {
                var result = base.CalRecord.AsLeftData.IsPass();
                if (result != CalibrationRecordTestItemStatus.Pass && result != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsLeftChartPoint = null;
                }
                else
                {
                    ISO17025_DigitalPressureGauge_TestData testData = base.CalRecord.AsLeftData as ISO17025_DigitalPressureGauge_TestData;
                    base.AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(testData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA"));

                    // Axis titles use the As Left gauge's range unit.
                    var u2 = (testData.UUTInfo as DigitalPressureGaugeInfo).Range.Unit.ToString();
                    base.AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), u2);

                    base.AsLeftChartVerTitle = CombineVerticalHeader(u2);
                    var chartPoinList = ISO17025_DigitalPressureGauge_TestData.GetChartPointList(testData);
                    // Same rule as for As Found: all-zero tolerances clear the chart.
                    if (chartPoinList.All(p => p.Tolerance == 0))
                        base.AsLeftChartPoint = null;
                    else
                        base.AsLeftChartPoint = chartPoinList;
                }
            }
            else
            {
                base.AsLeftChartPoint = null;
            }

            // The vertical range is scaled to the largest absolute error percent over both charts;
            // e.g. As Found with −0.3 and As Left with 0.2 gives 0.3, and with no chart points it
            // stays 0.
            double max = 0;
            if (base.AsFoundChartPoint != null && base.AsFoundChartPoint.Count > 0)
            {
                max = Math.Abs(base.AsFoundChartPoint.Max(i => Math.Abs(i.ErrorPercent)));
            }
            if (base.AsLeftChartPoint != null && base.AsLeftChartPoint.Count > 0)
            {
                var maxAsc = Math.Abs(base.AsLeftChartPoint.Max(i => Math.Abs(i.ErrorPercent)));
                if (maxAsc > max)
                {
                    max = maxAsc;
                }
            }
            SetVerticalRangeByAccuracy(pInfo, max);
        }

        /// <summary>
        /// 设置测试数据的默认值
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            // Fills every set point's UUT readings, rising and falling, with its reference values;
            // null data or data of another type is left unchanged.
            if (testData == null)
                return;

            var pressureTestData = testData as ISO17025_DigitalPressureGauge_TestData;
            if (pressureTestData != null)
            {
                if (pressureTestData.PressureData != null)
                {
                    foreach (var spd in pressureTestData.PressureData)
                    {
                        spd.AscUUTValue = spd.AscRefValue;
                        spd.DescUUTValue = spd.DescRefValue;
                    }
                }
            }
        }

        private void OnAsFoundDataGridSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Events that only remove rows are ignored, so the last selected row stays in use.
            if (e.AddedItems.Count == 0)
                return;
            selectedAsFoundSpData = e.AddedItems[0] as RoundTripDigitalPressureGaugeSetPointData;
            // The show-image button follows whether the newly selected row has an image.
            base.IsShowAsFoundReadingImage = HasImage(selectedAsFoundSpData);
        }


        private void OnAsLeftDataGridSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Same handling as the As Found grid, for the As Left rows.
            if (e.AddedItems.Count == 0)
                return;
            selectedAsLeftSpData = e.AddedItems[0] as RoundTripDigitalPressureGaugeSetPointData;
            base.IsShowAsLeftReadingImage = HasImage(selectedAsLeftSpData);
        }

        /// <summary>
        /// 判定是否具有照片
        /// </summary>
        /// <param name="setPointData"></param>
        /// <returns></returns>
        private bool HasImage(RoundTripDigitalPressureGaugeSetPointData setPointData)
        {
            // A row has an image only when image display is switched on globally and the row
            // carries a rising or a falling image ID.
            return GlobalParam.Instance.IsShowRecognizeImage
                && setPointData != null
                && (!string.IsNullOrEmpty(setPointData.AscImageFileID) || !string.IsNullOrEmpty(setPointData.DescImageFileID));
        }

        /// <summary>
        /// As Found数据生成读数组图这条命令是客户在有疑问情况下在UUT InfoView的main中的"Export recogition image"便捷生成的读数组图命令。
        /// 以便于进行回溯。根据SetPontData数据从Cal2IO中生成读数组图的数据。在cs视图中
        /// </summary>
        /// <returns></returns>
        public override List<ImageOfReading> PrepareAsFoundShowReadingImage()
        {
            // Uses the row last picked in the As Found grid.
            return PrepareShowReadingImage(base.CalRecord, selectedAsFoundSpData);
        }

        /// <summary>
        /// Uses the row last picked in the As Left grid.
        /// </summary>
        public override List<ImageOfReading> PrepareAsLeftShowReadingImage()
        {
            return PrepareShowReadingImage(base.CalRecord, selectedAsLeftSpData);
        }

        /// <summary>
        /// 生成所有的读数组图照片。弹出SingleImageView视图窗口
        /// </summary>
        /// <returns></returns>
        public List<ImageOfReading> PrepareShowReadingImage(CalibrationRecord record, RoundTripDigitalPressureGaugeSetPointData setPointData)
        {
            // Gives up to two images, rising first and then falling, each only when its image ID
            // is set; with neither set the list is empty.
            List<ImageOfReading> readingImages = new List<ImageOfReading>();
            if (!string.IsNullOrEmpty(setPointData.AscImageFileID))
            {
                readingImages.Add(new ImageOfReading(record, setPointData.AscImageFileID,
                    setPointData.AscUUTValueString, TestStroke.Asc));
            }
            if (!string.IsNullOrEmpty(setPointData.DescImageFileID))
            {
                readingImages.Add(new ImageOfReading(record, setPointData.DescImageFileID, 
                    setPointData.DescUUTValueString, TestStroke.Desc));
            }
            return readingImages;
        }

        /// <summary>
        /// Exports the rising and falling image of every set point, naming each file from set
        /// point, stroke and reading, e.g. set point 10 with reading 10.02 gives "10_Asc_10.02";
        /// other data types export nothing and return false.
        /// </summary>
        protected override bool DoExportReadingImage(string dataSaveFolder, TestDataBase testDataBase)
        {
            bool isExport = false;
            var pressureTestData = testDataBase as ISO17025_DigitalPressureGauge_TestData;
            if (pressureTestData != null)
            {
                foreach (var spData in pressureTestData.PressureData)
                {
                    isExport = ImageOfReading.Export(base.CalRecord, 
                        spData.AscImageFileID, dataSaveFolder, string.Format("{0}_Asc_{1}", spData.CalibrationPoint.BindingSetPoint, spData.AscUUTValue));
                    isExport = ImageOfReading.Export(base.CalRecord,
                        spData.DescImageFileID, dataSaveFolder, string.Format("{0}_Desc_{1}", spData.CalibrationPoint.BindingSetPoint, spData.DescUUTValue));
                }
            }
            return isExport;
        }

        /// <summary>
        /// 显示不确定度
        /// </summary>
        public override void ShowUncertianty(string title = "")
        {
            // Only the indication error item is offered, and only when its evaluation record has
            // set points.
            var viewModel = new UncertaintyPreviewViewModel();

            UncertaintyEvaluationRecord record = TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(CalRecord, UncertaintyCalibrationItemType.IndicationError);
            if (record != null && record.Profile.SetPoints.Count > 0)
            {
                viewModel.CalItemTypeList.Add(UncertaintyCalibrationItemType.IndicationError);
                viewModel.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.IndicationError, record);
            }

            viewModel.InitializeEvaluationRecord();
            // No dialog is shown when the preview ends up without an evaluation record.
            if (viewModel.EvaluationRecord == null)
                return;

            _uiVisualizer.ShowDialog("CalUI_UncertaintyPreviewView", viewModel);
        }
    }
}
