/*
 * Backs the data-entry screen of an ISO 17025 calibration record for a digital pressure gauge,
 * with every method working on the shared CalRecord and its UUT info cast to
 * DigitalPressureGaugeInfo. A new record goes through InitializeCalibrationRecord, which fills
 * defaults and builds As Found data. A saved record goes through CreateByCalibrationRecord, which
 * recalculates it. FormLoad, run by ActivateCommand, then re-matches list selections to the loaded
 * values and binds the grids. Test data is built in three steps: InitializeProfile reuses or
 * creates a profile, InitilizeProfile creates one row per cycle and set point, and
 * InitialBindingPressureData groups the rows and refreshes the error chart. Range, resolution and
 * accuracy edits rebuild that data only while IsNew holds, and Degrade lowers the accuracy while
 * keeping the old value in OriginalAccuracy until it is cancelled.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.Wpf.Modules.DataCenter.ISOSetDegradeList.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2Chart.Helper;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
#endregion

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ISO17025ViewModels
{
    /// <summary>
    /// NonShared gives each MEF import its own instance, so every opened record gets a separate
    /// view model and separate selection state; the export name is how the host locates this view
    /// model.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ISO17025_YLJDataProgramViewModel")]
    public class ISO17025_YLJDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// Set once in the constructor; View is passed into the three management commands so their
        /// dialogs know which view opened them.
        /// </summary>
        private string _View;
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Set to a localized "new" or "edit" caption by InitializeCalibrationRecord or
        /// CreateByCalibrationRecord respectively.
        /// </summary>
        private string _Title;
        /// <summary>
        /// 標題
        /// </summary>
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

        /// <summary>
        /// Rebuilt at the end of both initialization methods with the final CalRecord, so it must
        /// not be created before CalRecord is assigned.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        /// <summary>
        /// UUT信息組態菜單命令
        /// </summary>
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

        private ManageStandardCommandTM _ManageStandardCommand;
        /// <summary>
        /// 标准器命令
        /// </summary>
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

        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        /// <summary>
        /// 实验室组态菜单命令
        /// </summary>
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

        private ManageTestDataCommandTM _ManageTestDataCommand;
        /// <summary>
        /// 数据可视化命令集合
        /// </summary>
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

        /// <summary>
        /// Filled in the constructor; its first entry is the default work medium for new records
        /// and for loaded records whose medium is empty.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        /// <summary>
        /// 工作介质列表
        /// </summary>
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
        /// Holds every value from PressureUnit.GetPressureUnitValues, filled once in the
        /// constructor.
        /// </summary>
        private String[] _UUTRangeUnit;
        /// <summary>
        /// 數顯壓力表量程單位列表
        /// </summary>
        public String[] UUTRangeUnit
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
        /// Depends on the record's UUT configuration, so it is filled in
        /// InitializeCalibrationRecord or InitializeAccuracyList rather than in the constructor;
        /// FormLoad and AccuracySelectionChanged dereference it and need it set first.
        /// </summary>
        private List<AccuracyType> _AccuracyTypeList;
        /// <summary>
        /// 精度類型列表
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
        /// Order matters: Degrade moves a Grade accuracy from the matching entry to the entry after
        /// it, so the list must run from tighter to looser grades for a degrade to loosen the
        /// accuracy.
        /// </summary>
        private List<ASMEGradeType> _AccuracyGradeList;
        /// <summary>
        /// 精度等級列表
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
        /// Selections are matched against this list by TypeID, so the record's sensor type is
        /// replaced by the list's own instance and the bound selector can find it.
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// 敏感元差列表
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
        /// Fixed powers of ten from 1 down to 0.00001, set in the constructor.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        /// <summary>
        /// 分辨率列表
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

        /// <summary>
        /// True when the active profile divides points symmetrically; when both data sets exist,
        /// FormLoad lets the As Left profile decide.
        /// </summary>
        private Boolean _IsShowHysteresisError;
        /// <summary>
        /// 是否顯示回差
        /// </summary>
        public Boolean IsShowHysteresisError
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

        /// <summary>
        /// 精度为满量程百分比为百分比输入，其余两种选择的时候不显示这些输入框
        /// </summary>
        private Visibility _AccuracyOne;

        /// <summary>
        /// Set only by AccuracySelectionChanged; a type that is neither FullSpan, Grade nor Custom
        /// leaves all three visibilities unchanged. Hidden, unlike Collapsed, keeps the layout
        /// space of the hidden inputs.
        /// </summary>
        public Visibility AccuracyOne
        {
            get { return _AccuracyOne; }
            set { SetPropertyValue(ref _AccuracyOne, value, "AccuracyOne"); }
        }

        /// <summary>
        /// 精度为级别百分比为百分比输入，其余两种选择的时候不显示这些输入框
        /// </summary>
        private Visibility _AccuracyTwo;

        public Visibility AccuracyTwo
        {
            get { return _AccuracyTwo; }
            set { SetPropertyValue(ref _AccuracyTwo, value, "AccuracyTwo"); }
        }

        /// <summary>
        /// 精度为自定义百分比为百分比输入，其余两种选择的时候不显示这些输入框
        /// </summary>
        private Visibility _AccuracyThree;

        public Visibility AccuracyThree
        {
            get { return _AccuracyThree; }
            set { SetPropertyValue(ref _AccuracyThree, value, "AccuracyThree"); }
        }

        #region Delegate Command

        /// <summary>
        /// Bound commands are created once in the constructor and map one to one onto the private
        /// handlers below.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }
        /// <summary>
        /// Runs ResolutionSelectionChanged, which updates digit counts without rebuilding the test
        /// rows.
        /// </summary>
        public IDelegateCommand ResolutionTextChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        public IDelegateCommand CustomAccuracyCommand { get; private set; }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public ISO17025_YLJDataProgramViewModel()
		{
            // The [Import] field is filled by MEF composition only after the constructor returns,
            // so no dialog can be shown from here.
            _uiVisualizer = null;
            _View = "Cal2UI_PressureDataProgram_ISO17025_YLJDataProgramView";

            #region Delegate Command
            ActivateCommand = new DelegateCommand(FormLoad);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionTextChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            CustomAccuracyCommand = new DelegateCommand(CustomAccuracy);

            #endregion

            // The lookup lists are filled before any record is attached, because the
            // initialization methods take their default selections from them.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ResolutionList = new ObservableCollection<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 }; //分辨率
            WorkMediumList = WorkMediumHelper.GetDefaultData();               //工作介质
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();  //敏感元件
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();             //精度等级

            // Customers are loaded eagerly for every instance of the view model.
            CustomerList = CustomerDAO.GetData().ToList();
            // The error graph button is offered from the start; the set-degrade-list option stays
            // off until a FullSpan accuracy is selected.
            IsShowErrorGraphButton = true;
            IsShowSetDegradeList = false;
		}

        #region Private Variable

        /// <summary>
        /// Used for every dialog in this class, and it is null until MEF composes the instance.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;
        #endregion

        /// <summary>
        /// 初始化校准记录--新建校准记录
        /// </summary>
        /// <param name="record">校准记录</param>
	    public override void InitializeCalibrationRecord(CalibrationRecord record)
		{
            // Everything below reads CalRecord rather than the record argument.
            base.InitializeCalibrationRecord(record);

            //设置UUTInfo，生成一个数显压力表信息
            CalRecord.UUTInfo = new DigitalPressureGaugeInfo ();
			// This first As Found object is replaced at the end of the method by InitializeData,
			// which reuses its profile but builds fresh rows.
			CalRecord.AsFoundData = new DigitalPressureGauge_TestData(CalRecord.UUTInfo as DigitalPressureGaugeInfo,
                CalRecord.TestConfiguration.Profile as DomainModel.Calibration.Profiles.PressureCalibrationProfile,GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            // Must be filled here, before the default accuracy type below reads its first entry.
            AccuracyTypeList = CalRecord.UUTConfiguration.GetAccuracyTypeList();             //精度类型

			DigitalPressureGaugeInfo pti;
			// When the call returns false, the gauge gets defaults: an empty device list, the
			// current UUT type, the first work medium, a 0–100 kPa range, the first accuracy type
			// at 0.1 % of full scale and the first grade.
			if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
			{
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

                // Initial UUT Info
                pti = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
                pti.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                pti.WorkMeidum = WorkMediumList.FirstOrDefault();

                pti.Range.Down.P = 0;
                pti.Range.Down.Unit = PressureUnit.kPa;
                pti.Range.Up.P = 100;
                pti.Range.Up.Unit = PressureUnit.kPa;
                pti.Range.Unit = pti.Range.Down.Unit;
                pti.Accuracy = new PressureAccuracy();
                pti.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
                pti.Accuracy.FSPercent = 0.1;
                pti.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
			}
            // Whichever branch ran, a new record carries no stored degrade, so there is nothing
            // for CancelDegrade to restore.
            pti = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            pti.OriginalAccuracy = null;

            // Each configured norm is wrapped in a serializable copy. The first one supplies the
            // record's norm code and name; with zero norms the list stays empty and the code and
            // name are left as they were.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                var serializableIndustryNorm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
            }
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // Without the plugin rule, the record number comes from the serial-number table, and a
            // null serial result leaves an empty record number instead of failing.
            if (!UserPluginProfile.EnabledGetRecordNo)  //如果不采用担保自动生成证书号/记录号/报告号的规则
            {
                //生成记录号/报告号(此方法根据UUT配置的功能属性 LogReportFlag  CertificateFlag ConflictCheckFlag决定是否去获取编号,也决定获取是哪种编号序列)
                SerialNumber = SerialNumberDAO.GetUUTRecordNo(CalRecord.UUTConfiguration.CurrentUUTType.ClassID, CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, CalRecord.UUTInfo.UUTName, true);
                if (SerialNumber != null)
                    CalRecord.CalibrationInfo.RecordNo = SerialNumber.CurrentSerialNumberString;
                else
                    CalRecord.CalibrationInfo.RecordNo = string.Empty;
            }
            else
            {
                CalRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(CalRecord.UUTConfiguration.CurrentUUTType);
            }

            //证书号置空
            CalRecord.CalibrationInfo.CertificateNo = "";

            //初始化工作记录  
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            
            //设置校准间隔和有效日期
            CalRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DialPressureGauge.CalIntervalValue;
            // The due date is derived from today's calibration date plus the configured interval
            // in the configured date unit; CalIntervalValue must hold a value here because .Value
            // is read.
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            CalRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.DialPressureGauge.CalIntervalDateTypeID;
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate,CalRecord.CalibrationInfo.CalIntervalValue.Value,CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            //复校日期为可输入。默认为NULL，如果输入则取输入值
            CalRecord.CalibrationInfo.VerificationDate = null;

			CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;  // 默认为送修日期
            
            //不管初始创建状态如何，都需要重新取校准环境值,校准环境值统一获取
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);

			//设置校准员为当前用户全名
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;

            // Audit and upload state is cleared so that the new record starts unaudited and not
            // uploaded.
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;

			//实验室信息 取默认实验室
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

            //根据  Profile 并根据位数  初始化测试数据
            #region 初始化测试数据

            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            #endregion

            // The management commands are created only now, after CalRecord and its test data are
            // final.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_NEWDIGITALGAUGECALRECORD");

            #region Decimal point digits

            // These defaults run after the last-time branch too, so with non-empty lists a new
            // record ends up with the first accuracy type at 1 % of full scale, the first sensor
            // type and the first medium. The new PressureAccuracy does not carry over the Grade
            // chosen earlier.
            var pi = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            if (AccuracyTypeList != null && AccuracyTypeList.Count > 0)
            {
                pi.Accuracy = new PressureAccuracy()
                {
                    Type = AccuracyTypeList[0],
                    FSPercent = 1,
                };
            }
            if (PressureSensorTypeList != null && PressureSensorTypeList.Count >0)
            {
                pi.SensorType = PressureSensorTypeList[0];
            }
            if (WorkMediumList != null && WorkMediumList.Count > 0)
                pi.WorkMeidum = WorkMediumList[0];

           // Called after range and accuracy are set, as RangeTextChanged also does after a range
           // edit.
           pi.GetResolution();
            
            #endregion
        }

        /// <summary>
        /// 根据指定校准记录初始化
        /// </summary>
        /// <param name="record">指定校准记录</param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Clearing IsNew makes RedoInitializeTestData a no-op, so later field edits
            // recalculate the saved rows instead of replacing them.
            IsNew = false;
            
            //设置标题名称

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_EDITDIGITALGAUGECALRECORD");

            // Uses the record argument because CalRecord is assigned only on the next step.
            InitializeAccuracyList(record);

            CalRecord = record;

            DigitalPressureGaugeInfo pInfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;

            //读取单位信息id
            pInfo.Range.Down.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Range.Up.Unit = Unit.GetUnit(pInfo.Range.Up.SUnit);
            pInfo.Range.Unit = pInfo.Range.Down.Unit;

            //设置默认工作介质
            if (string.IsNullOrEmpty(pInfo.WorkMeidum))
                pInfo.WorkMeidum = WorkMediumList[0];

            // The degrade button is offered for a failed record, cancel-degrade only when an
            // earlier degrade left OriginalAccuracy set, and the degrade list only for FullSpan
            // accuracy.
            if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
            {
                IsShowDegrade = true;
            }

            if (pInfo.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }
            if (pInfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                IsShowSetDegradeList = true;
            }

            // Swaps the saved sensor type for the list instance with the same TypeID so the
            // selector shows it; with no match it becomes null.
            pInfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pInfo.SensorType.TypeID).FirstOrDefault();

            //取对应的行业法规类型 默认取创建的第一个 重编号生成行业法规文件名与行业法规编号
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            #region 初始化测试数据--->  主要是绑定数据
            
            // Both data sets are re-linked to the current UUT info and recalculated. As Left is
            // handled second, so when both exist the record result comes from As Left.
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

            #endregion

            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// 数据程序视图加载
        /// </summary>
        public override void FormLoad()
        {
            // Replaces the accuracy type and sensor type with the list instances of the same
            // TypeID, which makes the combo boxes show the saved values; a value with no match
            // becomes null.
            DigitalPressureGaugeInfo pti = CalRecord.UUTInfo as DigitalPressureGaugeInfo;

            if (pti != null)
            {
                pti.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pti.Accuracy.Type.TypeID).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
            }

            // Each call refreshes the error chart even when its data is null, and only non-null
            // data gets grouped rows.
            InitialBindingPressureData(CalRecord.AsFoundData as DigitalPressureGauge_TestData);
            InitialBindingPressureData(CalRecord.AsLeftData as DigitalPressureGauge_TestData);

            if (CalRecord.AsFoundData == null)
            {
                IsAsFoundDataHasValue = false;
            }
            else
            {
                IsAsFoundDataHasValue = true;
                // When both data sets exist, As Left is checked second, so its division method
                // decides whether hysteresis is shown.
                IsShowHysteresisError = ((CalRecord.AsFoundData as DigitalPressureGauge_TestData).Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric);
            }

            if (CalRecord.AsLeftData == null)
            {
                IsAsLeftDataHasValue = false;
            }
            else
            {
                IsAsLeftDataHasValue = true;
                IsShowHysteresisError = ((CalRecord.AsLeftData as DigitalPressureGauge_TestData).Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric);
            }
            // Passing false normalizes the accuracy type and input visibilities without rebuilding
            // the test rows of a loaded record.
            AccuracySelectionChanged(false);

            string errorMessage = string.Empty;

            //在进行计算时需要对信息也检查, 如果检查不通过，则将结果设置为校准中
            if (!ValidBeforeCalculation())
            {
                CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            }
            else if (!ValidBaseInfo(ref errorMessage))
            {
                CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        /// <summary>
        /// Returns the base calculation result unchanged; the checks here only block the
        /// calculation for a custom range mismatch and update IsShowDegrade.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            var pInfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;

            //判断点位列表覆盖范围是否超过用户自定义的范围
            if (pInfo.Accuracy.Type == AccuracyType.Custom)
            {
                // With custom accuracy, the segments must cover exactly the gauge range. The
                // lowest RangeMin must equal Range.Down.P and the highest RangeMax must equal
                // Range.Up.P, compared as exact doubles. Otherwise nothing is calculated and false
                // is returned. SegmentAccuracy stays null if the custom dialog is cancelled before
                // any segments exist, and an empty item list makes Min throw.
                if (pInfo.Range.Down.P != pInfo.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin)
                    || pInfo.Range.Up.P != pInfo.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax))
                {
                    if (isShowMessage)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
                    return false;
                }
            }
            // Runs only once the custom segment coverage check has passed or the accuracy type is
            // not Custom.
            bool isUnPass= base.Calculate(isShowMessage);

            //判断是否通过这里实现    是否显示使用期限不合格
            if (pInfo.Accuracy.Type != AccuracyType.Custom)
            {
                DigitalPressureGauge_TestData testData;
                if (CalRecord.AsLeftData != null)
                {
                    testData = CalRecord.AsLeftData as DigitalPressureGauge_TestData;
                }
                else
                {
                    testData = CalRecord.AsFoundData as DigitalPressureGauge_TestData;
                }
                IsShowDegrade = !testData.GetIsDataCalcPass();    //是否显示降级
            }
            return isUnPass;
        }
        /// <summary>
        /// Lowers the accuracy one step at a time until the data passes, asks the user to keep the
        /// result, and restores the original accuracy when no step passes or the user declines.
        /// </summary>
        public override void Degrade()
        {
            DigitalPressureGaugeInfo pti = CalRecord.UUTInfo as DigitalPressureGaugeInfo;

            if (pti.Accuracy.Type == AccuracyType.Grade)
            {
                // Saves the current grade so CancelDegradeNotSave can put it back.
                pti.OriginalAccuracy = new PressureAccuracy();
                pti.OriginalAccuracy.Grade = pti.Accuracy.Grade;

                // Steps through every grade except the last. When a grade matches, the accuracy
                // moves to the next grade in AccuracyGradeList. The loop then stops, so a single
                // Degrade call moves one step down.
                for (int i = 0; i < (AccuracyGradeList.Count - 1); i++)
                {
                    if (pti.Accuracy.Grade == AccuracyGradeList[i])
                    {
                        pti.Accuracy.Grade = AccuracyGradeList[i + 1];
                        break;
                    }
                }
                // Recalculates without a message box; IsShowDegrade false afterwards means the
                // lowered grade passes. If the grade was already the last entry, nothing changes
                // and the data is recalculated at the same grade.
                Calculate(false);
                if (IsShowDegrade == false)
                {
                    IsShowCancelDegrade = true;
                    // On Yes only the base CancelDegrade runs, not CancelDegradeNotSave, so the
                    // lowered grade stays in Accuracy and OriginalAccuracy keeps the old one. On
                    // any other answer the original grade is restored and recalculated.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pti.Accuracy)) != MessageBoxResult.Yes)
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
            else if (pti.Accuracy.Type == AccuracyType.FullSpan)
            {
                // The candidate full-scale percentages come from DigitalAccuracyList of a fresh
                // YLJSetDegradeListViewModel.
                YLJSetDegradeListViewModel ylj = new YLJSetDegradeListViewModel();
                pti.OriginalAccuracy = new PressureAccuracy();
                pti.OriginalAccuracy.FSPercent = pti.Accuracy.FSPercent;

                // Each pass may raise FSPercent to the next list value and then recalculates,
                // stopping at the first value that passes. For example, with a list of 0.05, 0.1,
                // 0.25, 0.5 and a current value of 0.1: i=0 sets 0.1 because 0.1 ≥ 0.05, i=1 sets
                // 0.25, and i=2 sets 0.5.
                for (int i = 0; i < (ylj.DigitalAccuracyList.Count - 1); i++)
                {
                    if (pti.Accuracy.FSPercent >= ylj.DigitalAccuracyList[i])
                    {
                        pti.Accuracy.FSPercent = ylj.DigitalAccuracyList[i + 1];

                    }

                    Calculate(false);
                    if (IsShowDegrade == false)
                    {
                        IsShowCancelDegrade = true;
                        // The accuracy text is shown without its "±(" prefix and closing
                        // parenthesis in the success question.
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pti.Accuracy.ToString().Replace("±(", "").Replace(")", ""))) != MessageBoxResult.Yes)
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
            // Reached when a Grade or FullSpan degrade never produced a passing result, or when
            // the type is neither of those; the original accuracy is then restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            
            CancelDegradeNotSave();       
        }
        /// <summary>
        /// Restores the saved accuracy first and then runs the base cancel.
        /// </summary>
        public override void CancelDegrade()
        {
           CancelDegradeNotSave();
           base.CancelDegrade();
           
        }

        /// <summary>
        /// Puts back the saved FSPercent or Grade for the current accuracy type. For those two
        /// types OriginalAccuracy must be non-null, and afterwards it is cleared and the data
        /// recalculated silently.
        /// </summary>
        void CancelDegradeNotSave()
        {
            DigitalPressureGaugeInfo pti = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            if (pti.Accuracy.Type == AccuracyType.FullSpan)
            {
                pti.Accuracy.FSPercent = pti.OriginalAccuracy.FSPercent;
            }
            if (pti.Accuracy.Type == AccuracyType.Grade)
            {
                pti.Accuracy.Grade = pti.OriginalAccuracy.Grade;
            }
            pti.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }
        /// <summary>
        /// 设置降级列表  
        /// </summary>
        public override void SetDegradeList()
        {
            // The dialog works on its own YLJSetDegradeListViewModel; Degrade creates a separate
            // instance and reads DigitalAccuracyList from that one.
            YLJSetDegradeListViewModel newDegradeList = new YLJSetDegradeListViewModel();
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_PressureDataProgram_ISO17025_YLJDataProgramSetDegradeListView", newDegradeList);
        }

        public override void NewCalibration()
        {
            base.NewCalibration();

            // A new calibration starts with neither degrade button shown.
            IsShowDegrade = false;
            IsShowCancelDegrade = false;
        }
		public override void NewCalibrationProfile()
		{
            // Copies the As Left profile when As Left data exists and the As Found profile
            // otherwise, so the editor starts from the current settings.
            CalibrationProfileBase newProfile = new PressureCalibrationProfile();

            //以左行程为基础产生新的方案，若没有左行程就使用Found的方案
            if (CalRecord.AsLeftData != null)
            {
                newProfile = CalRecord.AsLeftData.Profile.Clone() as PressureCalibrationProfile;
            }
            else
            {
                newProfile = CalRecord.AsFoundData.Profile.Clone() as PressureCalibrationProfile;
            }

            // Without UUT info there is nothing to convert, so the profile is left untouched.
            if (CalRecord.UUTInfo == null)
            {
                return;
            }
            
            DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();

            // When the helper reports IsOK false, the method returns and neither data set nor the
            // chart changes.
            var helper = new UUTCalProfileHelper(uut, newProfile, true);
            if (!helper.IsOK) return;
            newProfile = helper.Profile;

            // Marks the record as not calculated, because the rebuilt rows carry no readings yet.
            CalRecord.CalibrationInfo.IsCalculation = false;

            IsShowHysteresisError = (newProfile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric);

            // Both data sets receive the same profile object, so a later change to one data set's
            // profile is also seen by the other; each one's rows are rebuilt from it.
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = newProfile;

                InitilizeProfile(CalRecord.AsLeftData);   
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = newProfile;
           
                InitilizeProfile(CalRecord.AsFoundData); 
            }
            // The chart is refreshed because all rows were just replaced.
            RefreshErrorLineData();   //数据发生变化，刷新误差曲线
		}

        #region  Private Method

        /// <summary>
        /// Accuracy types come from the record's UUT configuration, while grades are the full fixed
        /// set.
        /// </summary>
        private void InitializeAccuracyList(CalibrationRecord record)
        {
            AccuracyTypeList = record.UUTConfiguration.GetAccuracyTypeList();             //精度类型

            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();             //精度等级
        }

        /// <summary>
        /// 自定义精度
        /// </summary>
        private void CustomAccuracy()
        {
            // The dialog caption depends on whether the UUT info is new.
            string title = string.Empty;

            if (CalRecord.UUTInfo.IsNew)
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");

            // The current segments are kept aside, because the dialog view model is handed the
            // live gauge info object.
            var oldSegmentAccuracy = (CalRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy;
            var vm = new NewCustomAccuracyViewModel(CalRecord.UUTInfo as DigitalPressureGaugeInfo);
            vm.Title = title;
            var result = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", vm);
            // A cancelled or closed dialog keeps the old custom segments.
            if (result == false || result == null)
            {
                (CalRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy = oldSegmentAccuracy;
            }
            else
            {
                (CalRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy = vm.UUT.Accuracy.SegmentAccuracy;

                // Reassigning UUTInfo on each data set makes it pick up the new segments.
                if (CalRecord.AsFoundData != null)
                    CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                if (CalRecord.AsLeftData != null)
                    CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
            }
        }
        #endregion
        /// <summary>
        /// Builds or refreshes one test data set from the current gauge info. With initialAllInfo
        /// true, a new object with fresh rows is returned; with false, the same object is returned
        /// with only its type, digit counts, accuracy grades and result reset, so data must then be
        /// non-null.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            DigitalPressureGaugeInfo pti = CalRecord.UUTInfo as DigitalPressureGaugeInfo;

            PressureCalibrationProfile profile = new PressureCalibrationProfile();
            // InitializeProfile returns the existing As Left or As Found profile object itself, so
            // its range and points are also changed on that data even when initialAllInfo is
            // false.
            profile = InitializeProfile(pti);
            
            bool isAsLeftData = data != null && data == CalRecord.AsLeftData;
            if (initialAllInfo)
            {
                data = new DigitalPressureGauge_TestData(pti, profile,GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            }
            // The data type is decided by reference identity, checked before data may be
            // replaced by a new object.
            if (isAsLeftData)
            {
                data.DataType = TestDataType.AsLeft;
            }
            else
            {
                data.DataType = TestDataType.AsFound;
            }

            // The reference value gets one more decimal than the gauge reading; for example, if
            // GetDataDigits returns 2 for a 0.01 resolution, references show 3 decimals.
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pti.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.AccuracyGrades = GlobalParam.Instance.DigitalPressureGauge.Accuracy;
            // Resetting the result to in calibration forces a fresh calculation before the record
            // can pass.
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            if (initialAllInfo)
            {
                InitilizeProfile(data);
            }

            return data;
        }

        /// <summary>
        /// 新建校准检测点数据
        /// </summary>
        /// <returns></returns>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            DigitalPressureGaugeInfo pti = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            PressureCalibrationProfile profile = InitializeProfile(pti);
            TestDataBase testData = new DigitalPressureGauge_TestData(pti, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            testData.DataType = dataType;
            testData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pti.Resolution);
            testData.ReferenceDecimalDigits = testData.UUTDecimalDigits + 1;
            testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            
            InitilizeProfile(testData);
            return testData;
        }

        /// <summary>
        /// Prefers the As Left profile, then the As Found one, and otherwise creates a round-trip
        /// profile with the configured number of set points and no negative points. In every case
        /// the range is set to the gauge's Range object itself, so later range edits are seen by
        /// the profile, and the points are divided again.
        /// </summary>
        private PressureCalibrationProfile InitializeProfile(DigitalPressureGaugeInfo pInfo)
        {
            var profile = new PressureCalibrationProfile();

            if (CalRecord.AsLeftData != null && CalRecord.AsLeftData.Profile != null)
            {
                profile = CalRecord.AsLeftData.Profile as PressureCalibrationProfile;
                profile.Range = pInfo.Range;
                profile.Points = profile.AutoDivideSetPoints();
            }
            else if (CalRecord.AsFoundData != null && CalRecord.AsFoundData.Profile != null)
            {
                profile = CalRecord.AsFoundData.Profile as PressureCalibrationProfile;
                profile.Range = pInfo.Range;
                profile.Points = profile.AutoDivideSetPoints();
            }
            else
            {
                profile.Range = pInfo.Range;
                profile.DivisionMethod = CalibrationPointDivisionMethod.RoundTrip;
                profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber;
                profile.NegativeSetPointNumber = 0;

                profile.Points = profile.AutoDivideSetPoints();
            }

            return profile;
        }

        /// <summary>
        /// Replaces all rows with one row per cycle per test point, in cycle order. For example, 2
        /// cycles of 6 points give 12 rows with SequenceNumber 1–6 in each and CycleIndex 1 or 2.
        /// The data must be DigitalPressureGauge_TestData.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            DigitalPressureGauge_TestData pti = (data as DigitalPressureGauge_TestData);
            pti.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            pti.SourcePressureData = new ObservableCollection<DigitalPressureGaugeSetPointData>();

            for (int i = 0; i < data.Profile.Cycles; i++)
            {
                for (int k = 0; k < data.Profile.TestProgramPoints.Count; k++)
                {
                    DigitalPressureGaugeSetPointData ppsd = new DigitalPressureGaugeSetPointData(pti, pti.Profile.TestProgramPoints[k]);
                    
                    ppsd.RefValue = pti.Profile.TestProgramPoints[k].SetPoint;
                    // The reference text is rounded to ReferenceDecimalDigits, so those digits
                    // must be set before the rows are built.
                    ppsd.RefValueString = DecimalDigitsRound.Round(ppsd.RefValue, pti.ReferenceDecimalDigits);

                    ppsd.SequenceNumber = k + 1;
                    ppsd.CycleIndex = i + 1;

                    pti.SourcePressureData.Add(ppsd);
                }
            }

            // Binds the new rows for grouped display and refreshes the chart.
            InitialBindingPressureData(pti);
        }



        /// <summary>
        /// Only an unsaved record is rebuilt; a loaded record keeps its measured rows whatever the
        /// user edits.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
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
        /// Collects every failing rule into errorMessage and returns false if any failed, including
        /// a failure in the base check. A missing gauge returns at once, because the other checks
        /// need it.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool isOk = true;

            isOk = base.ValidBaseInfo(ref errorMessage);

            var data = CalRecord.UUTInfo as PressureGaugeInfo;
            if (data == null)
            {
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                return false;
            }
            if (string.IsNullOrEmpty(data.UUTName))
            {
                isOk = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (!data.Accuracy.IsValidAccuracy())
            {
                isOk = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // The range fails when either bound is NaN, the unit is missing, or either bound is
            // positive while Down ≥ Up. So 0–0 and -100–0 pass, while 100–0 fails.
            if (double.IsNaN(data.Range.Down.P) || double.IsNaN(data.Range.Up.P) || data.Range.Down.Unit == null || ((data.Range.Down.P > 0 || data.Range.Up.P > 0) && data.Range.Down.P >= data.Range.Up.P))
            {
                isOk = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            // Resolution must be a positive number; NaN or zero fails.
            if (double.IsNaN(data.Resolution) || data.Resolution <= 0)
            {
                isOk = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (string.IsNullOrEmpty(data.WorkMeidum))
            {
                isOk = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_UUT_WORKMEDIUM") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (data.SensorType == PressureSensorType.Unknow)
            {
                isOk = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            return isOk;
        }

        private void PressureSensorTypeSelectionChanged()
        {
        }
        /// <summary>
        /// Passing false only updates digit counts and the result on the existing rows, so entered
        /// readings are kept.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            RedoInitializeTestData(false);
        }
        private void ServiceConditionSelectionChanged()
        {
        }

        /// <summary>
        /// 范围更改
        /// </summary>
        private void RangeTextChanged()
        {
            var pgi = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            pgi.GetResolution();
            RedoInitializeTestData(true);
        }
        private void RangeUnitSelectionChanged()
        {
            // The range unit follows the unit of the lower bound; no test data is rebuilt here.
            var pgi = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            pgi.Range.Unit = Unit.GetUnit(pgi.Range.Down.SUnit);
            pgi.Resolution = pgi.Resolution;   //重新更新分辨率的值  以便转化下的下的数据
        }
        /// <summary>
        /// Entry point for the bound command, which also refreshes the test data of a new record.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            AccuracySelectionChanged(true);
        }
        /// <summary>
        /// Normalizes the accuracy type to a list instance, sets which inputs are visible and
        /// refreshes the display text. The test data of a new record is updated only when the flag
        /// is true, as it is for user selections but not for FormLoad.
        /// </summary>
        private void AccuracySelectionChanged(bool isReDoInitializeTestData)
        {
            var pgi = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            // An unknown type, or one that is not in AccuracyTypeList, falls back to the first
            // entry; otherwise the list instance with the same TypeID replaces it.
            if (pgi.Accuracy.Type == AccuracyType.Unknow || AccuracyTypeList.Contains(pgi.Accuracy.Type) == false)
                pgi.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
            else
                pgi.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pgi.Accuracy.Type.TypeID).FirstOrDefault();    //合并重复的值

            pgi.Accuracy.Type = AccuracyType.RefereshDescription(pgi.Accuracy.Type);

            if (pgi.Accuracy.Type == AccuracyType.FullSpan)
            {
                AccuracyOne = Visibility.Visible;
                AccuracyTwo = AccuracyThree = Visibility.Hidden;
                IsShowSetDegradeList = true;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Grade)
            {                
                // Grade gets the same normalization as the type: unknown or unlisted grades fall
                // back to the first grade.
                if (pgi.Accuracy.Grade == ASMEGradeType.Unknow
                    || AccuracyGradeList.Contains(pgi.Accuracy.Grade) == false)
                    pgi.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                else
                    pgi.Accuracy.Grade = AccuracyGradeList.Where(t => t.TypeID == pgi.Accuracy.Grade.TypeID).FirstOrDefault();    //合并重复的值

                AccuracyOne = AccuracyThree = Visibility.Hidden;
                AccuracyTwo = Visibility.Visible;
                IsShowSetDegradeList = false;

            }
            else if (pgi.Accuracy.Type == AccuracyType.Custom)
            {
                AccuracyOne = AccuracyTwo = Visibility.Hidden;
                AccuracyThree = Visibility.Visible;
                IsShowSetDegradeList = false;
                // Custom accuracy never offers the degrade button.
                IsShowDegrade = false;
            }

            // AccuracyStr is refreshed after every change of type or grade so it matches the
            // current accuracy.
            pgi.AccuracyStr = pgi.Accuracy.ToString();

            if (isReDoInitializeTestData)
            {
                RedoInitializeTestData(false);
            }

        }

        /// <summary>
        /// 初始化绑定
        /// </summary>
        /// <param name="testData"></param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // The chart is refreshed before the null check, so clearing data also clears its
            // chart.
            RefreshErrorLineData();      //刷新误差曲线的数据
            if (testData == null) return;

            DigitalPressureGauge_TestData data = testData as DigitalPressureGauge_TestData;

            if (data != null && data.SourcePressureData != null)
            {

                // Grouping by CycleIndex makes the grid show one group per measurement cycle; a
                // new view is created on each call, so previous grouping state is dropped.
                data.GroupedTestDataList = new ListCollectionView(data.SourcePressureData);
                data.GroupedTestDataList.GroupDescriptions.Clear();
                data.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
            }
            // Rounds the set point of every row's calibration point through the profile.
            testData.Profile.RoundSetPoint(data.SourcePressureData.Select(t => t.CalibrationPoint));
        }

        /// <summary>
        /// 更新误差数据
        /// </summary>
        public override void RefreshErrorLineData()
        {
            if (CalRecord.AsFoundData != null)
            {
                CalibrationRecordTestItemStatus result = CalRecord.AsFoundData.IsPass();
                if (result != CalibrationRecordTestItemStatus.Pass && result != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsFoundChartPoint = null;
                }
                else
                {
                    ObservableCollection<ChartPoint> asFoundChartPoints = new ObservableCollection<ChartPoint>();
                    string unitString = string.Empty;
                    DigitalPressureGauge_TestData testData = CalRecord.AsFoundData as DigitalPressureGauge_TestData;
                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(testData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    unitString = ((testData.UUTInfo as DigitalPressureGaugeInfo).Range.Unit).ToString();
                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), unitString);
                    AsFoundChartVerTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), unitString);
                    // The number of rows in cycle 1 is taken as the number of set points per
                    // cycle.
                    int count = testData.SourcePressureData.Where(t => t.CycleIndex == 1).ToList().Count;                
                    for (int j = 1; j <= count; j++)
                    {
                        // For each sequence number, the rows of all cycles are compared, and the
                        // valid row with the largest absolute deviation is the one plotted.
                        List<DigitalPressureGaugeSetPointData> setPointList = testData.SourcePressureData.Where(t => t.SequenceNumber == j).ToList();
                        for (int i = 0; i < setPointList.Count; i++)
                        {
                            if (setPointList[i].ValidData())
                            {
                                ChartPoint chartPoint = new ChartPoint();
                                chartPoint.SetPoint = setPointList[i].CalibrationPoint.SetPoint;
                                chartPoint.Error = setPointList[i].Deviation;
                                chartPoint.Tolerance = setPointList[i].Tolerance;

                                if (testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                                {
                                    chartPoint.Stroke = Stroke.Up;
                                }
                                else if (testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric || testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.RoundTrip)
                                {
                                    // For round-trip and symmetric division, the first half of the
                                    // sequence is the upward stroke and the rest is downward; with
                                    // count 10, j 1–5 are Up and 6–10 are Down, and with 11, j 1–5
                                    // are Up and 6–11 are Down.
                                    if (j - 1 < count / 2)
                                    {
                                        chartPoint.Stroke = Stroke.Up;
                                    }
                                    else
                                    {
                                        chartPoint.Stroke = Stroke.Down;
                                    }
                                }
                                else
                                {
                                    chartPoint.Stroke = Stroke.NA;
                                }
                                // The first valid row of a sequence adds its point; later rows
                                // replace that point only when their absolute error is larger.
                                if (asFoundChartPoints.Count < j)
                                {
                                    asFoundChartPoints.Add(chartPoint);
                                }
                                else
                                {
                                    if (Math.Abs(chartPoint.Error) > Math.Abs(asFoundChartPoints[j - 1].Error))
                                        asFoundChartPoints[j - 1] = chartPoint;
                                }
                            }
                        }
                    }
                    if (asFoundChartPoints.All(p => p.Tolerance == 0))
                        AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = asFoundChartPoints;
                }
            }
            else
            {
                AsFoundChartPoint = null;
            }
            
            if (CalRecord.AsLeftData != null)
            {
                // This is the last block, so returning here clears only the As Left chart; the As
                // Found chart is already set.
                CalibrationRecordTestItemStatus result = CalRecord.AsLeftData.IsPass();
                if (result != CalibrationRecordTestItemStatus.Pass && result != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsLeftChartPoint = null;
                    return;
                }
                ObservableCollection<ChartPoint> asLeftChartPoints = new ObservableCollection<ChartPoint>();
                string unitString = string.Empty;

                DigitalPressureGauge_TestData testData = CalRecord.AsLeftData as DigitalPressureGauge_TestData;
                AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(testData.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA"));
                unitString = ((testData.UUTInfo as DigitalPressureGaugeInfo).Range.Unit).ToString(); 
                AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), unitString);
                AsLeftChartVerTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), unitString);
                // Same per-sequence worst-error selection as for As Found.
                int count = testData.SourcePressureData.Where(t => t.CycleIndex == 1).ToList().Count;                
                for (int j = 1; j <= count; j++)
                {
                    List<DigitalPressureGaugeSetPointData> setPointList = testData.SourcePressureData.Where(t => t.SequenceNumber == j).ToList();
                    for (int i = 0; i < setPointList.Count; i++)
                    {
                        if (setPointList[i].ValidData())
                        {
                            ChartPoint chartPoint = new ChartPoint();
                            chartPoint.SetPoint = setPointList[i].CalibrationPoint.SetPoint;
                            chartPoint.Error = setPointList[i].Deviation;
                            chartPoint.Tolerance = setPointList[i].Tolerance;

                            if (testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                            {
                                chartPoint.Stroke = Stroke.Up;
                            }
                            else if (testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric || testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.RoundTrip)
                            {
                                // The same half split decides the upward and downward strokes for
                                // As Left.
                                if (j - 1 < count / 2)
                                {
                                    chartPoint.Stroke = Stroke.Up;
                                }
                                else
                                {
                                    chartPoint.Stroke = Stroke.Down;
                                }
                            }
                            else
                            {
                                chartPoint.Stroke = Stroke.NA;
                            }
                            if (asLeftChartPoints.Count < j)
                            {
                                asLeftChartPoints.Add(chartPoint);
                            }
                            else
                            {
                                if (Math.Abs(chartPoint.Error) > Math.Abs(asLeftChartPoints[j - 1].Error))
                                    asLeftChartPoints[j - 1] = chartPoint;
                            }
                        }
                    }
                }

                // A chart where every tolerance is zero is dropped rather than drawn.
                if (asLeftChartPoints.All(p => p.Tolerance == 0))
                    AsLeftChartPoint = null;
                else
                    AsLeftChartPoint = asLeftChartPoints;

            }
            else
            {
                AsLeftChartPoint = null;
            }
        }
	}
}
