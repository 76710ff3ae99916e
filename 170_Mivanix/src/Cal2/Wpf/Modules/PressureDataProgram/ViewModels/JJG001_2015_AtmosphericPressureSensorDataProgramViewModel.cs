/*
 * Builds and edits a calibration record for an atmospheric pressure sensor, with each measurement
 * set held as JJG001_2015_TestData. InitializeCalibrationRecord fills in a new record and
 * CreateByCalibrationRecord attaches a saved one. FormLoad then swaps the sensor info's selected
 * values for the matching combo-box list instances and builds test items for the as-found and
 * as-left data. Edits to range, resolution, accuracy or output signal arrive as commands. Those
 * that call RedoInitializeTestData rebuild the data through InitializeData and InitializeProfile,
 * but only for new, non-copied records. Calculation, saving, degrade cancelling and altitude
 * correction all act on CalRecord's AsFoundData and AsLeftData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.PressureDataProgram.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
	/// <summary>
	/// NonShared makes MEF create a separate instance for each import, so the combo lists,
	/// CalibrationItemList and the flags below belong to one open record.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG001_2015_AtmosphericPressureSensorDataProgramViewModel")]
	public class JJG001_2015_AtmosphericPressureSensorDataProgramViewModel : PressureDataProgramViewModel
	{

		/// <summary>
		/// Calibration items for the sensor's current service condition. InitialTestItem rebuilds
		/// this list, and EditCalibrationItemsProfile passes it to the item settings dialog.
		/// </summary>
		private ObservableCollection<CalibrationItem> _CalibrationItemList;

		/// <summary>
		/// Raised only around the ServiceConditionSelectionChanged call in
		/// EditCalibrationItemsProfile, so that InitialTestItem rebuilds items even for saved data.
		/// It is lowered again right after.
		/// </summary>
		private bool IsManualInitialTestItem;

        #region 属性
        /// <summary>
        /// Starts true; InitialOutputType overwrites it from the sensor's output signal type during
        /// FormLoad.
        /// </summary>
        private bool _IsElectricSingal = true;
        private string[] _UUTRangeUnit = null;
        private List<ServiceConditionType> _ServiceConditionList = null;
        private ObservableCollection<PressureAccuracy> _AccuracyList = null;
        private ObservableCollection<string> _WorkMediumList = null;

        private List<SignalType> _SignalTypeList = null;
        private List<ElectricSignalUnit> _ElectricSingalUnitList;
        /// <summary>
        /// Holds the Name of each entry of ElectricSingalUnitList, in the same order; filled once
        /// in the constructor.
        /// </summary>
        private List<string> _ElectricSingalUnitStrList;
        private List<TransferFunction> _TransferFunctionList = null;

        private ObservableCollection<double> _ResolutionList;

        private bool _IsShowNoPassContent = false;

        private bool _IsShowNoPassExpander = false;
        /// <summary>
        /// 测量范围单位集合
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set 
            {
                SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); 
            }
        }
        /// <summary>
        /// 使用条件集合
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set 
            {
                SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList");
            }
        }
        /// <summary>
        /// 准确度等级集合
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set 
            {
                SetPropertyValue(ref _AccuracyList, value, "AccuracyList");
            }
        }
        /// <summary>
        /// 工作介质集合
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set
            {
                SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList");
            }
        }
        /// <summary>
        /// 输出信号类型集合
        /// </summary>
        public List<SignalType> SignalTypeList
        {
            get { return _SignalTypeList; }
            set 
            {
                SetPropertyValue(ref _SignalTypeList, value, "SignalTypeList");
            }
        }
        /// <summary>
        /// 电信号单位集合实体类
        /// </summary>
        public List<ElectricSignalUnit> ElectricSingalUnitList
        {
            get { return _ElectricSingalUnitList; }
            set 
            {
                SetPropertyValue(ref _ElectricSingalUnitList, value, "ElectricSingalUnitList");
            }
        }
        /// <summary>
        /// 仅包含Name的字符串类型集合
        /// </summary>
        public List<string> ElectricSingalUnitStrList
        {
            get { return _ElectricSingalUnitStrList; }
            set 
            {
                SetPropertyValue(ref _ElectricSingalUnitStrList, value, "ElectricSingalUnitStrList"); 
            }
        }
        /// <summary>
        /// 传递函数集合
        /// </summary>
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set 
            {
                SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList");
            }
        }
        /// <summary>
        /// 分辨力值集合
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set 
            {
                SetPropertyValue(ref _ResolutionList, value, "ResolutionList");
            }
        }
        /// <summary>
        /// 校准项目集合
        /// </summary>
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set 
            {
                SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList");
            }
        }

        /// <summary>
        /// 是否显示不合格项目明细
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set 
            {
                SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); 
            }
        }

        /// <summary>
        /// 是否显示不合格项目明细分组条
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set 
            {
                SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); 
            }
        }
        /// <summary>
        /// 是否输出信号类型为电信号
        /// </summary>
        public bool IsElectricSingal
        {
            get { return _IsElectricSingal; }
            set 
            {
                SetPropertyValue(ref _IsElectricSingal, value, "IsElectricSingal");
            }
        } 
        #endregion

        #region 命令
        /// <summary>
        /// Runs FormLoad, so the view can trigger loading after its bindings are in place.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        /// <summary>
        /// 分辨力值改变时
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 使用条件发生改变时 
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 量程范围改变时
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        /// <summary>
        /// 量程单位改变时
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 准确度等级改变时
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        /// <summary>
        /// 输出信号上下限改变
        /// </summary>
        public IDelegateCommand OutputSignalTextChangedCommand { get; private set; }
        /// <summary>
        /// 地方修正
        /// </summary>
        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }
        /// <summary>
        /// 设置校准项目配置文件
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; } 
        #endregion
		#region 构造
		/// <summary>
		/// The combo lists are built here because InitializeCalibrationRecord,
		/// CreateByCalibrationRecord and FormLoad index into them and search them. If one of those
		/// ran before this, it would find no lists.
		/// </summary>
		public JJG001_2015_AtmosphericPressureSensorDataProgramViewModel()
		{
			CalibrationItemList = new ObservableCollection<CalibrationItem>();

			IsManualInitialTestItem = false;

			_View = "Cal2UI_PressureDataProgram_JJG001_2015_AtmosphericPressureSensorDataProgramView";

			ActivateCommand = new DelegateCommand(this.FormLoad);

			ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
			ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
			RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
			RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
			AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
			OutputSignalTextChangedCommand = new DelegateCommand(OutputSignalTextChanged);

			AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);
			// The second delegate makes this command executable only while IsEnableEdit is true.
			EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);
            
            #region 创建下拉框集合
			UUTRangeUnit = PressureUnit.GetPressureUnitValues();
			ServiceConditionList = ServiceConditionType.GetServiceConditionType();
			// Six resolution choices from 1 down to 0.00001, each one tenth of the one before.
			ResolutionList = new ObservableCollection<double> { 1.0d, 0.1d, 0.01d, 0.001d, 0.0001d, 0.00001d };
			WorkMediumList = WorkMediumHelper.GetDefaultData();
			SignalTypeList = SignalType.GetAtmosphericPressureSensorSignalTypes();
			ElectricSingalUnitList = ElectricSignalUnit.GetUnits();
			ElectricSingalUnitStrList = new List<string>();
			// Copies each unit's Name across, so index i in both lists refers to the same unit.
			for (int i = 0; i < ElectricSingalUnitList.Count; i++)
			{
				ElectricSingalUnitStrList.Add(ElectricSingalUnitList[i].Name);
			}
			TransferFunctionList = TransferFunction.GetTransferFunctiontItems(); 
			#endregion

			// Fills AccuracyList from the global accuracy settings. InitializeCalibrationRecord
			// calls it again, which replaces the collection.
			InitializeAccuracyList(); 
		}
		#endregion

		#region 计量记录初始化及新建
		/// <summary>
		/// Sets up a new record. The base call creates CalRecord, then the sensor info and profile
		/// are replaced. Defaults are filled in only when no last-time data is loaded. Industry
		/// norms, accuracy, dates, staff, lab, as-found data and the management commands are then
		/// set in that order.
		/// </summary>
		public override void InitializeCalibrationRecord(CalibrationRecord record)
		{
			// 实例化CalRecord
			base.InitializeCalibrationRecord(record);

			// 初始化气压传感器属性信息
			CalRecord.UUTInfo = new AtmosphericPressureSensorInfo();
			CalRecord.TestConfiguration.Profile = new PressureCalibrationProfile();

			// When GetLastTimeCalibrationData returns true, the whole defaults block below is
			// skipped.
			if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
			{
				// 设置计量器具编号列表
				CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

				// 设置用户设置的器具类型
				CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;

				AtmosphericPressureSensorInfo sensorInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
				// 设置默认额定值
				CalRecord.UUTInfo.UUTName = string.Empty; // 气压传感器名称
				CalRecord.UUTInfo.FactoryNo = string.Empty; // 出厂编号

				if (ServiceConditionList != null && ServiceConditionList.Count > 0)
				{
					// Takes the list entry whose ID equals the global default service condition;
					// with no match, FirstOrDefault leaves null.
					sensorInfo.ServiceCondition = ServiceConditionList.Where(t =>
						t.ID == GlobalParam.Instance.DefaultServiceCondition.ID
						).FirstOrDefault(); // 使用条件
				}


				if (AccuracyList != null && AccuracyList.Count > 0)
				{
					sensorInfo.Accuracy = AccuracyList[0]; // 准确度等级
				}

				if (WorkMediumList != null && WorkMediumList.Count > 0)
				{
					sensorInfo.WorkMeidum = WorkMediumList[0]; // 工作介质
				}

				if (TransferFunctionList != null && TransferFunctionList.Count > 0)
				{
					sensorInfo.TransferFunction = TransferFunctionList[0]; // 传递函数
				}

				if (SignalTypeList != null && SignalTypeList.Count > 0)
				{
					// Default output signal is 1 to 5 with the first signal type. Volts is set as
					// the unit only when the unit name list has entries.
					sensorInfo.OutputSignal = new Signal();
					sensorInfo.OutputSignal.Type = SignalTypeList[0]; // 输出讯号类型
					sensorInfo.OutputSignal.LRV = 1.000000;
					sensorInfo.OutputSignal.URV = 5.000000; // 输出信号默认讯号

					if (ElectricSingalUnitStrList != null && ElectricSingalUnitStrList.Count > 0)
						sensorInfo.OutputSignal.Unit = ElectricSignalUnit.Volts.Name;
				}
				sensorInfo.Resolution = 0.001d; // 分辨力
				sensorInfo.SensorType = PressureSensorType.A;// 压力传感器类型

				// Default range is 500 to 1100 hPa, and Range.Unit follows the lower bound's unit.
				sensorInfo.Range.Down.P = 500;
				sensorInfo.Range.Down.Unit = PressureUnit.HPa;
				sensorInfo.Range.Up.P = 1100;
				sensorInfo.Range.Up.Unit = PressureUnit.HPa;
				sensorInfo.Range.Unit = sensorInfo.Range.Down.Unit; // 量程


				CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
			}
			var pDialInfo = this.CalRecord.UUTInfo as AtmosphericPressureSensorInfo;

			// Cleared so a new record has nothing to restore. CreateByCalibrationRecord offers
			// cancel-degrade only when this value is set.
			pDialInfo.OriginalAccuracy = null;
            
			CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
			// Wraps each industry norm of the UUT configuration; the first one then becomes the
			// record's current norm code and name.
			for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
			{
				SerializableIndustryNorm norm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
				CalRecord.CalibrationInfo.IndustryNormList.Add(norm);
			}

			if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
			{
				CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
				CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
			}

			var pInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
			// AccuracyList is rebuilt here with new instances, so the accuracy below must be
			// matched by FSPercent and not by reference.
			InitializeAccuracyList();

			if (string.IsNullOrEmpty(pInfo.WorkMeidum))
				pInfo.WorkMeidum = WorkMediumList[0];

			if (pInfo.Accuracy != null)//----不为空时判断一下准确度等级是否在ComboBox数据源中，不在则添加进去
			{
				// Replaces the accuracy with the list entry of equal FSPercent so the combo box
				// selects it. If no entry matches, FirstOrDefault gives null. For example, a saved
				// 0.2 against a list of 0.1 and 0.5 gives null, and the block below then takes
				// AccuracyList[0].
				pInfo.Accuracy =
					AccuracyList != null && AccuracyList.Count > 0 ?
					AccuracyList.Where(t => t.FSPercent == pInfo.Accuracy.FSPercent).FirstOrDefault()
					: pInfo.Accuracy;
			}

			// Reached with null either from a record with no accuracy or from the failed lookup
			// above; the list's first entry is used when the list has any.
			if (pInfo.Accuracy == null)//----为空时判断准确度等级是否在ComboBox数据源中，不在则添加数据源中的第一个
			{
				pInfo.Accuracy =
					AccuracyList != null && AccuracyList.Count > 0
					? AccuracyList[0]
					: pInfo.Accuracy;
			}

            pInfo.GetResolution();
            // Overrides any earlier choice with the global default object itself. FormLoad later
            // swaps it for the list entry with the same ID.
            pInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
			// 自动编号

			// 设置证书编号
			CalRecord.CalibrationInfo.CertificateNo = "";

			base.InitializeCalibrationInterval();

			CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
			CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
			CalRecord.CalibrationInfo.DueDate =
				CalibrationIntervalDateType.GetCalRecordDueDatetime(
				CalRecord.CalibrationInfo.CalibrationDate,
				CalRecord.CalibrationInfo.CalIntervalValue.Value,
				CalRecord.CalibrationInfo.CalIntervalDateTypeObject);

			CalRecord.CalibrationInfo.VerificationDate = null;
			CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;

            //设置环境条件
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);

			CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.AtmosphericPressureSensor.WordsOfCertificate;

			CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName; // 校准员姓名
			CalRecord.CalibrationInfo.Auditor = null; // 核验员姓名
			CalRecord.CalibrationInfo.AuditStatus = null; // 核验状态
			CalRecord.CalibrationInfo.UploadStatus = null;
			CalRecord.CalibrationInfo.UploadDate = null;

			CalRecord.CalibrationInfo.LabInfo = Cal2.DataAccess.DataClass.LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            
			CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);

			// JJGCalibrationMode true maps to Calibration and false to Verification.
			CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;

            //校准费用
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;


			// InitializeData is called with initialAllInfo true, so it constructs a second
			// JJG001_2015_TestData. Only the DataType of this first instance carries over.
			CalRecord.AsFoundData = new JJG001_2015_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.AtmosphericPressureSensor.Accuracy);
			CalRecord.AsFoundData.DataType = TestDataType.AsFound;

			// 重置数据
			CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
			//设置命令

			ManageUUTInfoCommand = new DataProgramBase.DataStruct.ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
			// These commands take CalRecord when they are constructed, so they are built only
			// after the record is fully filled in.
			ManageLabInfoCommand = new DataProgramBase.DataStruct.ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
			ManageStandardCommand = new DataProgramBase.DataStruct.ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
			ManageTestDataCommand = new DataProgramBase.DataStruct.ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
            
			//设置标题
			Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWATMSENSORCALRECORD");
		}
		#endregion
        
		#region 计量器具初始化

		/// <summary>
		/// Attaches a saved record. It creates a test configuration if one is missing, turns an
		/// Unknow business type into Verification, and rebuilds range units from their stored
		/// strings. It then points the sensor's accuracy, service condition, transfer function and
		/// signal type at the list instances with the same key.
		/// </summary>
		public override void CreateByCalibrationRecord(CalibrationRecord record)
		{
			IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITATMSENSORCALRECORD");
			this.CalRecord = record;

			if (CalRecord.TestConfiguration == null)
			{
				CalRecord.TestConfiguration = new Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
				CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>
				{
					CalRecord
				};

				CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
				CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
				CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
			}

			if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
			{
				CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
			}

			if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
			{
				CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
				CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
			}


			var pInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;

			// A saved accuracy that is not among the global values is appended to AccuracyList, so
			// the matching loop below still finds it. For example, a saved 0.3 with settings 0.1
			// and 0.2 adds an entry of 0.3.
			if (!GlobalParam.Instance.AtmosphericPressureSensor.Accuracy.AccuracyList.Contains(pInfo.Accuracy.FSPercent))
			{
				var acc = new PressureAccuracy();
				acc.FSPercent = pInfo.Accuracy.FSPercent;
				acc.Type = AccuracyType.VerificationLevel;

				this.AccuracyList.Add(acc);
			}

			if (pInfo.OriginalAccuracy != null)
				IsShowCancelDegrade = true;
            
			// The Unit objects are rebuilt from the SUnit strings stored on each bound, and the
			// range's Unit follows the lower bound.
			pInfo.Range.Down.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
			pInfo.Range.Up.Unit = Unit.GetUnit(pInfo.Range.Up.SUnit);
			pInfo.Range.Unit = pInfo.Range.Down.Unit;

			for (int i = 0; i < AccuracyList.Count; i++)
			{
				if (pInfo.Accuracy.FSPercent == AccuracyList[i].FSPercent)
				{
					pInfo.Accuracy = AccuracyList[i];
					break;
				}
			}

			for (int i = 0; i < ServiceConditionList.Count; i++)
			{
				if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
				{
					pInfo.ServiceCondition = ServiceConditionList[i];
					break;
				}
			}
			// If no ID matched and the condition is still Unknown, the entry matching the global
			// default is used instead.
			if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
				pInfo.ServiceCondition = ServiceConditionList.Where(t =>
						t.ID == GlobalParam.Instance.DefaultServiceCondition.ID
						).FirstOrDefault(); // 使用条件

			if (string.IsNullOrEmpty(pInfo.WorkMeidum))
				pInfo.WorkMeidum = WorkMediumList[0];

			// An ID with no match gives the default value, which is replaced by
			// TransferFunction.Linear.
			var findTransferFunction = TransferFunctionList.FirstOrDefault(t => t.ID == pInfo.TransferFunction.ID);

			pInfo.TransferFunction = findTransferFunction == default(TransferFunction) ? TransferFunction.Linear : findTransferFunction;

			// A signal type whose ID is not in SignalTypeList keeps its own instance.
			for (int i = 0; i < SignalTypeList.Count; i++)
			{
				if (pInfo.OutputSignal.Type.ID == SignalTypeList[i].ID)
				{
					pInfo.OutputSignal.Type = SignalTypeList[i];
					break;
				}
			}

			ManageUUTInfoCommand = new DataProgramBase.DataStruct.ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View, null);
			ManageLabInfoCommand = new DataProgramBase.DataStruct.ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
			ManageStandardCommand = new DataProgramBase.DataStruct.ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
			ManageTestDataCommand = new DataProgramBase.DataStruct.ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
        }

		#endregion

        #region 流程控制

        /// <summary>
		/// 记录页调用，使用UpdateTarget更新值后，初始化数据检定项目
		/// </summary>
		public override void FormLoad()
		{
			// The base load runs first; the rebinding below then matches the sensor's values to
			// the list instances by key.
			base.FormLoad();

			// Here a key with no match in a list leaves null, while the loops in
			// CreateByCalibrationRecord keep the old instance.
			var pInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
			if (pInfo != null)
			{
				// 更新绑定
				pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == pInfo.ServiceCondition.ID).FirstOrDefault();
				pInfo.Accuracy = AccuracyList.Where(t => t.FSPercent == pInfo.Accuracy.FSPercent).FirstOrDefault();
				pInfo.TransferFunction = TransferFunctionList.Where(t => t.ID == pInfo.TransferFunction.ID).FirstOrDefault();
				pInfo.OutputSignal.Type = SignalTypeList.Where(t => t.ID == pInfo.OutputSignal.Type.ID).FirstOrDefault();
			}

			// Each existing data set takes its accuracy grades from the global settings, and the
			// HasValue flags track which sets exist.
			if (CalRecord.AsFoundData != null)
			{
				// 为准确度复制
				CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.AtmosphericPressureSensor.Accuracy;
				IsAsFoundDataHasValue = true;
			}
			else
			{
				IsAsFoundDataHasValue = false;
			}

			if (CalRecord.AsLeftData != null)
			{
				CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.AtmosphericPressureSensor.Accuracy;
				IsAsLeftDataHasValue = true;
			}
			else
			{
				IsAsLeftDataHasValue = false;
			}

			// Must run before the InitialTestItem calls: for a new record it rebuilds both data
			// sets, and the items are then built on the rebuilt objects.
			InitialOutputType();


			InitialTestItem(CalRecord.AsFoundData);
			InitialTestItem(CalRecord.AsLeftData);

			if (string.IsNullOrEmpty(((CalRecord.UUTInfo as AtmosphericPressureSensorInfo).WorkMeidum)))
                (CalRecord.UUTInfo as AtmosphericPressureSensorInfo).WorkMeidum = WorkMediumList[0];
		}

		/// <summary>
		/// The calculation method is copied from global settings before the base calculation uses
		/// it.
		/// </summary>
		protected override void Calculate()
		{
			RefreshCalculationMethod();
			base.Calculate();
		}

		/// <summary>
		/// Runs after the base result. On success, the not-pass section is shown when NoPassContent
		/// has text or the user edited it. Degrade is offered when the as-left data, or the
		/// as-found data if there is no as-left, fails GetIsDataCalcPass.
		/// </summary>
		public override bool Calculate(bool isShowMessage)
		{
			bool result = base.Calculate(isShowMessage);

			if (result)
			{
				IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;

				IsShowNoPassContent = IsShowNoPassExpander;

				JJG001_2015_TestData td;
				if (this.CalRecord.AsLeftData != null)
				{
					td = this.CalRecord.AsLeftData as JJG001_2015_TestData;
				}
				else
				{
					td = this.CalRecord.AsFoundData as JJG001_2015_TestData;
				}

				IsShowDegrade = !td.GetIsDataCalcPass();
			}

			return result;
		}
		/// <summary>
		/// 保存前按数据配置文件设置修约尾部
		/// </summary>
		protected override void OnSaving()
		{
			// After the base save work, each existing data set applies its numerical symbol
			// settings, so the rounding tails are written before storage.
			base.OnSaving();

			//根据数据修约区域的设置来修约尾部
			if (this.CalRecord.AsFoundData != null)
			{
				JJG001_2015_TestData asFoundData = this.CalRecord.AsFoundData as JJG001_2015_TestData;
				asFoundData.ApplyNumericalSymbolSettings();
			}

			if (this.CalRecord.AsLeftData != null)
			{
				JJG001_2015_TestData asLeftData = this.CalRecord.AsLeftData as JJG001_2015_TestData;
				asLeftData.ApplyNumericalSymbolSettings();
			}
		}

		#endregion
		/// <summary>
		/// 刷新检定点数据的误差计算方式
		/// </summary>
		private void RefreshCalculationMethod()
		{
			// Data sets that are not JJG001_2015_TestData fail the as cast and are left unchanged.
			if (this.CalRecord.AsLeftData != null)
			{
				JJG001_2015_TestData jjgData = this.CalRecord.AsLeftData as JJG001_2015_TestData;
				if (jjgData != null)
					jjgData.CalculationMethod = GlobalParam.Instance.AtmosphericPressureSensor.CalculationMethod;
			}

			if (this.CalRecord.AsFoundData != null)
			{
				JJG001_2015_TestData asFoundData = this.CalRecord.AsFoundData as JJG001_2015_TestData;
				if (asFoundData != null)
					asFoundData.CalculationMethod = GlobalParam.Instance.AtmosphericPressureSensor.CalculationMethod;
			}
		}

		#region 命令处理

		/// <summary>
		/// Accuracy is restored and recalculated before the base cancel runs.
		/// </summary>
		public override void CancelDegrade()
		{
			CancelDegradeNotSave();

			base.CancelDegrade();
		}
		/// <summary>
		/// Puts OriginalAccuracy back as the current accuracy, clears it and hides the cancel
		/// option. It then recalculates without a message, so the results use the restored
		/// accuracy.
		/// </summary>
		private void CancelDegradeNotSave()
		{
			// 以最后一次为准
			AtmosphericPressureSensorInfo info;
			info = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;

			info.Accuracy = info.OriginalAccuracy;
			
			info.OriginalAccuracy = null;

			IsShowCancelDegrade = false;

			Calculate(false);
		}
        
		/// <summary>
		/// After the base creates the new calibration, the not-pass section is hidden and the
		/// calibration mode is taken from global settings.
		/// </summary>
		public override void NewCalibration()
		{
			base.NewCalibration();
			IsShowNoPassExpander = false;

			CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
		}


		/// <summary>
		/// 新建校准项目
		/// </summary>
		public override void NewCalibrationProfile()
		{
			// Nothing happens without test data or UUT info. Editing is allowed unless the record
			// was calculated and its result is Pass or UnPass.
			if (CalRecord.TestData == null)
				return;

			// The dialog works on a clone, so cancelling leaves the data's own profile untouched.
			CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;
			if (CalRecord.UUTInfo == null)
				return;

			var u = CalRecord.UUTInfo.ConvertToUUT();

			bool isEdit = true;
			if (CalRecord.CalibrationInfo != null &&
				(CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass
				|| CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
				&& CalRecord.CalibrationInfo.IsCalculation)
			{
				isEdit = false;
			}

			// On OK, the calculation flag is cleared. The same edited profile object is then
			// assigned to both data sets, and each one is re-initialised.
			var vm = new UUTCalProfileHelper(u, profile, true, isEdit, MyViewWindow, "");
			if (!vm.IsOK)
				return;

			profile = vm.Profile;

			// 取消之前计算
			CalRecord.CalibrationInfo.IsCalculation = false; // 取消计算

			if (this.CalRecord.AsLeftData != null)
			{
				CalRecord.AsLeftData.Profile = profile;
				InitilizeProfile(this.CalRecord.AsLeftData);
			}

			if (CalRecord.AsFoundData != null)
			{
				CalRecord.AsFoundData.Profile = profile;
				InitilizeProfile(CalRecord.AsFoundData);
			}
		}

		/// <summary>
		/// 设置校准项目配置文件
		/// </summary>
		public void EditCalibrationItemsProfile()
		{
			// On OK, the manual flag is raised, so InitialTestItem rebuilds the items of both data
			// sets even for a saved record; it is lowered right after.
			EditCalibrationItemListViewModel vm = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);

			var r = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", vm, MyViewWindow);

			if (r.HasValue && r.Value)
			{
				IsManualInitialTestItem = true;
				ServiceConditionSelectionChanged();
				IsManualInitialTestItem = false;
			}
		} 
		#endregion

		#region 属性改变通知

		/// <summary>
		/// 加载准确度
		/// </summary>
		private void InitializeAccuracyList()
		{
			// Creates a new collection on each call, with one VerificationLevel entry per global
			// accuracy value. Assigning it through the property raises its change notice.
			AccuracyList = new ObservableCollection<PressureAccuracy>();

			var accuracyArray = GlobalParam.Instance.AtmosphericPressureSensor.Accuracy.AccuracyList.ToArray();
			for (int i = 0; i < accuracyArray.Length; i++)
			{
				PressureAccuracy acc = new PressureAccuracy();
				acc.FSPercent = accuracyArray[i];
				acc.Type = AccuracyType.VerificationLevel;

				AccuracyList.Add(acc);
			}
		}
		/// <summary>
		/// 重置试验数据
		/// </summary>
		/// <param name="data"></param>
		/// <param name="initialAllInfo"></param>
		/// <returns></returns>
		public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
		{
			// Rebuilds the profile from the sensor info. When initialAllInfo is true, it replaces
			// the data with a new object that keeps only its DataType. Digit counts and accuracy
			// grades are refreshed in both cases. Callers must store the returned object.
			AtmosphericPressureSensorInfo pressureGaugeInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;

			CalRecord.TestConfiguration.Profile = InitializeProfile(pressureGaugeInfo);

			if (data != null)
			{
				var dataType = data.DataType;
				if (initialAllInfo)
				{
					data = new JJG001_2015_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.AtmosphericPressureSensor.Accuracy);
				}
				data.DataType = dataType;

				(data as JJG001_2015_TestData).UUTEMFDecimalDigits = DecimalDigitsRound.GetDataDigits(pressureGaugeInfo.Resolution);

				if (pressureGaugeInfo.OutputSignal.Type == SignalType.Pressure)
					data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pressureGaugeInfo.Resolution);
				else
					data.UUTDecimalDigits = pressureGaugeInfo.Range.GetRoundDigits(6);

				// The reference digit count is the largest of the range digits and, for pressure
				// output, the UUT digits plus one. For example, range digits 2 and UUT digits 3
				// give max(2, 4) = 4.
				List<int> list = new List<int>();

				var rangeDigits = pressureGaugeInfo.Range.GetRoundDigits(6);
				list.Add(rangeDigits);

				if (pressureGaugeInfo.OutputSignal.Type == SignalType.Pressure)
				{
					var add = data.UUTDecimalDigits + 1;
					list.Add(add);
				}

				data.ReferenceDecimalDigits = list.Max();

				data.AccuracyGrades = GlobalParam.Instance.AtmosphericPressureSensor.Accuracy;

				// The profile and test items are rebuilt only with initialAllInfo;
				// AccuracySelectionChanged passes false, so only digits and grades change.
				if (initialAllInfo)
				{
					InitilizeProfile(data);
					InitialTestItem(data);
				}
			}
			return data;
		}

		/// <summary>
		/// 新建检定数据
		/// </summary>
		/// <param name="dataType"></param>
		/// <returns></returns>
		public override TestDataBase NewTestData(TestDataType dataType)
		{
			// Uses the same digit rules as InitializeData, but always returns a new object marked
			// InCalibration with the rebuilt profile, its test items already built.
			AtmosphericPressureSensorInfo pressureGaugeInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;

			CalRecord.TestConfiguration.Profile = InitializeProfile(pressureGaugeInfo);

            TestDataBase data = new JJG001_2015_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.AtmosphericPressureSensor.Accuracy);
			data.DataType = dataType;

			(data as JJG001_2015_TestData).UUTEMFDecimalDigits = DecimalDigitsRound.GetDataDigits(pressureGaugeInfo.Resolution);

			if (pressureGaugeInfo.OutputSignal.Type == SignalType.Pressure)
				data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pressureGaugeInfo.Resolution);
			else
				data.UUTDecimalDigits = pressureGaugeInfo.Range.GetRoundDigits(6);

			List<int> list = new List<int>();

			var rangeDigits = pressureGaugeInfo.Range.GetRoundDigits(6);
			list.Add(rangeDigits);

			if (pressureGaugeInfo.OutputSignal.Type == SignalType.Pressure)
			{
				var add = data.UUTDecimalDigits + 1;
				list.Add(add);
			}

			data.ReferenceDecimalDigits = list.Max();

			data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
			data.Profile = CalRecord.TestConfiguration.Profile;
			InitilizeProfile(data);
			InitialTestItem(data);

			return data;
		}

		/// <summary>
		/// Sets the range from the sensor info, 3 negative set points and the global set point
		/// count. The profile is then passed through
		/// PressureCalibrationProfileViewModel.GetCalibrationProfile; the as cast gives null if
		/// that returns a different profile type.
		/// </summary>
		private PressureCalibrationProfile InitializeProfile(AtmosphericPressureSensorInfo pInfo)
		{
			PressureCalibrationProfile result = new AtmosphericPressureSensorCalibrationProfile();

			// When the current test data already carries an atmospheric pressure sensor profile,
			// that object is reused and changed in place instead of the fresh one built above, so
			// range and set point counts are written onto the existing profile.
			if (CalRecord.TestData != null && CalRecord.TestData.Profile != null & CalRecord.TestData.Profile is AtmosphericPressureSensorCalibrationProfile)
			{
				result = CalRecord.TestData.Profile as AtmosphericPressureSensorCalibrationProfile;
			}

			result.Range = pInfo.Range;
			result.NegativeSetPointNumber = 3;

			// Both branches take the same global count, so FSPercent does not change the number of
			// set points.
			if (pInfo.Accuracy.FSPercent <= 0.1)
			{
				result.SetPointNumber = GlobalParam.Instance.AtmosphericPressureSensor.SetPointNumber;
			}
			else
			{
				result.SetPointNumber = GlobalParam.Instance.AtmosphericPressureSensor.SetPointNumber;
			}

            result.UUTConfiguration = this.CalRecord.UUTConfiguration;
			PressureCalibrationProfileViewModel profileVM = new PressureCalibrationProfileViewModel(result);
			result = profileVM.GetCalibrationProfile() as AtmosphericPressureSensorCalibrationProfile;

			return result;
		}

		/// <summary>
		/// Null data is ignored. Otherwise the data initialises its own profile, the pressure data
		/// is regrouped and rounded, and the not-pass section is hidden.
		/// </summary>
		protected override void InitilizeProfile(TestDataBase data)
		{
			if (data == null)
				return;

			var spg = data as JJG001_2015_TestData;
			if (spg != null)
			{
				spg.InitilizeProfile(true);
			}

			InitialBindingPressureData(spg);
			IsShowNoPassExpander = false;
		}

		#endregion

		#region 初始化

		/// <summary>
		/// 根据使用前检定/使用后检定初始化校准项目
		/// </summary>
		private void InitialTestItem(TestDataBase testdata)
		{
			// Takes the items from the record's saved CalibrationItemConfig, filtered to the
			// sensor's service condition. When no config is saved, or the filter leaves nothing,
			// it takes them from the UUT configuration instead and stores that as the config.
			if (testdata == null)
				return;

			AtmosphericPressureSensorInfo dialInfo = this.CalRecord.UUTInfo as AtmosphericPressureSensorInfo;

            if (this.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                this.CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                // The binary serialize and deserialize round trip gives the record its own copy of
                // the items, separate from CalibrationItemList.
                this.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            else
                this.CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));

            // This fallback replaces the whole saved config with only this condition's items from
            // the UUT configuration.
            if (!CalibrationItemList.Any())
            {
                this.CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                this.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }


            // Saved data with an ID keeps its items unless the record is new or the manual flag is
            // raised.
            JJG001_2015_TestData ts = testdata as JJG001_2015_TestData;
            // 初始化检定项目只在新数据时进行
            if (ts != null && (this.IsNew || string.IsNullOrEmpty(ts.ID) || IsManualInitialTestItem))
            {
                ts.UUTInfo = dialInfo;
				ts.InitialCalibrationItems(this.IsNew, this.CalibrationItemList);
			}
		}

		/// <summary>
		/// 如果是新记录，重置测试数据
		/// </summary>
		/// <param name="initialAllInfo"></param>
		private void RedoInitializeTestData(bool initialAllInfo)
		{
			// 更改试验点、分辨力之后，如果是新记录，重置所有
			if (this.IsNew && !this.IsCopy)
			{
				// 为真重置所有计量实验数据
				if (this.CalRecord.AsFoundData != null)
				{
					// InitializeData may return a new object, so its result is stored back. Copied
					// and saved records are never rebuilt here.
					this.CalRecord.AsFoundData = InitializeData(this.CalRecord.AsFoundData, initialAllInfo);
				}

				if (this.CalRecord.AsLeftData != null)
				{
					this.CalRecord.AsLeftData = InitializeData(this.CalRecord.AsLeftData, initialAllInfo);
				}
			}
		} 
		#endregion
		#region 保存数据校验
		/// <summary>
		/// 加载记录完成，校验数据
		/// </summary>
		public override bool ValidBaseInfo(ref string errorMessage)
		{
			// Every check runs even after one fails, so errorMessage lists each problem. Each line
			// is a localized field name plus a not-empty notice, ending with CRLF.
			bool result = true;

			result = base.ValidBaseInfo(ref errorMessage);

			var info = this.CalRecord.UUTInfo as AtmosphericPressureSensorInfo;
			if (string.IsNullOrEmpty(info.UUTName))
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
			// The range fails when either bound is NaN or the lower bound has no unit.
			if (double.IsNaN(info.Range.Down.P) || double.IsNaN(info.Range.Up.P) || info.Range.Down.Unit == null)
			{
				result = false;
				errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}

			// Resolution must be a positive number; NaN, 0 and negative values all fail.
			if (double.IsNaN(info.Resolution) || info.Resolution <= 0)
			{
				result = false;
				errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}

			if (info.SensorType == PressureSensorType.Unknow)
			{
				result = false;
				errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}

			if (info.TransferFunction == TransferFunction.Unknow)
			{
				result = false;
				errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_TRANSFERFUNCTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}
			if (info.OutputSignal == null)
			{
				result = false;
				errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
			}

			return result;
		} 
		#endregion
        
		#region 属性改变通知
		private void InitialOutputType()
		{
			if (CalRecord == null)
				return;

			var dInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;

			if (dInfo == null)
				return;

			// A missing signal type defaults to ElectricSignal before the flag is set from it.
			if (dInfo.OutputSignal.Type == null)
			{
				dInfo.OutputSignal.Type = SignalType.ElectricSignal;
			}

			IsElectricSingal = dInfo.OutputSignal.Type == SignalType.ElectricSignal;

			// A full rebuild, but only for new, non-copied records.
			RedoInitializeTestData(true);
		}
		private void ResolutionSelectionChanged()
		{
			var dInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;

			if (dInfo == null)
				return;
			RedoInitializeTestData(true);
		}
		/// <summary>
		/// GetResolution runs on the sensor before the data is rebuilt, so the rebuilt data uses
		/// the resolution it sets.
		/// </summary>
		private void RangeTextChanged()
		{
			AtmosphericPressureSensorInfo info = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;

			info.GetResolution();

			RedoInitializeTestData(true);
		}

		/// <summary>
		/// Does not rebuild test data. The range unit is reloaded from the lower bound's SUnit, and
		/// for non-electric data the output signal unit follows the range unit.
		/// </summary>
		private void RangeUnitSelectionChanged()
		{
			var abInfo = CalRecord.UUTInfo as AtmosphericPressureSensorInfo;

			abInfo.Range.Unit = Unit.GetUnit(abInfo.Range.Down.SUnit);

			abInfo.Resolution = abInfo.Resolution;

			if (!abInfo.IsElectricSignalData)
			{
				abInfo.OutputSignal.Unit = abInfo.Range.Unit.ToString();
			}
		}
		/// <summary>
		/// Passes false: the data objects and their items are kept, and only digits and accuracy
		/// grades are refreshed.
		/// </summary>
		private void AccuracySelectionChanged()
		{
			RedoInitializeTestData(false);
		}
		private void OutputSignalTextChanged()
		{
			RedoInitializeTestData(true);
		}
		/// <summary>
		/// Rebuilds the item list for the new condition, applying the same IsNew, ID and manual
		/// flag rule to both data sets.
		/// </summary>
		private void ServiceConditionSelectionChanged()
		{
			InitialTestItem(this.CalRecord.AsFoundData);
			InitialTestItem(this.CalRecord.AsLeftData);
		}

		#endregion
        
		#region 压力数据
		/// <summary>
		/// 重新绑定压力数据
		/// </summary>
		/// <param name="testData"></param>
		public override void InitialBindingPressureData(TestDataBase testData)
		{
			// Regroups the pressure data, then has the profile round the calibration point of
			// every pressure data entry.
			if (testData == null)
				return;

			var jjgData = testData as JJG001_2015_TestData;

			if (jjgData != null)
			{
				if (jjgData.PressureData != null)
				{
					jjgData.InitilizeGroupedTestDataList();
				}
			}

			jjgData.Profile.RoundSetPoint(jjgData.PressureData.Select(t => t.CalibrationPoint), jjgData);
		}


		/// <summary>
		/// 个性化绑定检定项目
		/// </summary>
		/// <param name="testDataBase"></param>
		/// <returns></returns>
		public override bool BindingTestItemWithCode(TestDataBase testDataBase)
		{
			// Ties the status of the coded appearance check item to the plain appearance check
			// item; any other data type returns false without binding.
			var testData = testDataBase as JJG001_2015_TestData;
			if (testData == null)
				return false;

			testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfAppearanceCheck);
			return true;
		}

		/// <summary>
		/// Undoes the binding made in BindingTestItemWithCode for JJG001_2015_TestData; other types
		/// are ignored.
		/// </summary>
		protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
		{
			var testData = testDataBase as JJG001_2015_TestData;
			if (testData != null)
			{
				testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
			}
		}


		/// <summary>
		/// 设置示值默认值
		/// </summary>
		/// <param name="testData"></param>
		public override void SetDefaultValue(TestDataBase testData)
		{
			if (testData == null)
				return;

			// Copies the reference EMF into the UUT value in both directions for each point. For
			// example, an AscRefEMF of 3.2 sets AscUUTValue to 3.2.
			var pg_td = testData as JJG001_2015_TestData;
			if (pg_td != null)
			{
				if (pg_td.PressureData != null)
				{
					foreach (var item in pg_td.PressureData)
					{
						item.AscUUTValue = item.AscRefEMF;
						item.DescUUTValue = item.DescRefEMF;
					}
				}
			}
		}

		#endregion

		#region 地方修正
		/// <summary>
		/// 编辑或新建 已有地方修正参数
		/// </summary>
		private void NewAltitudeDifferenceCorrection(object obj)
		{
			// The dialog edits a clone of the test data's profile and is opened with its
			// correction flag, height difference, gravity and molecular mass.
			if (this.CalRecord.TestData == null)
				return;

			var profile = this.CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;

			AltitudeDifferenceCorrectionViewModel vm = new AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection, profile.DeltaH,
				profile.GravityAcceleration, profile.RelativeMolecularMass, true);

			var r = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm);

			// On OK, six values, including MediumDensity and IsGasMediume, are copied into the
			// clone. The same profile object is then assigned to both data sets, and the record is
			// recalculated without a message.
			if (r.HasValue && r.Value)
			{
				profile.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
				profile.DeltaH = vm.DeltaH;
				profile.GravityAcceleration = vm.GravityAcceleration;
				profile.MediumDensity = vm.MediumDensity;
				profile.IsGasMediume = vm.IsGasMediume;
				profile.RelativeMolecularMass = vm.RelativeMolecularMass;

				if (this.CalRecord.AsLeftData != null)
				{
					this.CalRecord.AsLeftData.Profile = profile;
				}

				if (this.CalRecord.AsFoundData != null)
				{
					this.CalRecord.AsFoundData.Profile = profile;
				}

				Calculate(false);
			}
		} 
		#endregion

	}
}
