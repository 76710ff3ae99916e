/*
 * Backs the editor for calibration records of loop indicators. A new record is seeded from the
 * most recent calibration of the same UUT type, or from fixed defaults when there is none. An
 * existing record is re-linked to the view model's lookup lists so that selections bind. Both
 * paths end with CalRecord holding the UUT info, the calibration info and the test configuration.
 * The AsFound/AsLeft test data are rebuilt from that UUT info whenever the range, resolution,
 * accuracy or service condition changes. The class also handles accuracy degradation, picking
 * output-signal units and scaling the error chart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2Chart.Helper;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Unit = Selbera.Domain.Unit;
using PressureUnit = Selbera.Domain.Mechanics.PressureUnit;

namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
  /// <summary>
  /// NonShared creation gives each export request its own instance, so the lists and CalRecord
  /// built here belong to a single editor and are not shared.
  /// </summary>
  [PartCreationPolicy(CreationPolicy.NonShared)]
  [ExportViewModel("Cal2DataProgram_LOOPIndicatorsVM")]

  public class LOOPIndicatorsDataProgramViewModel : DataProgramViewModelBase
  {

    #region 字段
    /// <summary>
    /// Name of the view this model drives. It is set once in the constructor and passed to every
    /// Manage*CommandTM so that their dialogs are tied to this view.
    /// </summary>
    private string _View;
    private string _Title;

    /// <summary>
    /// UUT综合信息命令
    /// </summary>
    private ManageUUTInfoCommandTM _ManageUUTInfoCommand;

    /// <summary>
    /// 管理标准设备命令
    /// </summary>
    private ManageStandardCommandTM _ManageStandardCommand;

    /// <summary>
    /// 管理实验室命令
    /// </summary>
    private ManageLabInfoCommandTM _ManageLabInfoCommand;

    /// <summary>
    /// 管理测试数据命令
    /// </summary>
    private ManageTestDataCommandTM _ManageTestDataCommand;

    /// <summary>
    /// 使用条件集合
    /// </summary>
    private List<ServiceConditionType> _ServiceConditionList;

    /// <summary>
    /// Accuracy levels built from the global pressure-sensor accuracy settings, in the same order.
    /// Degrade walks this list forward, so the order sets which level counts as the next step down.
    /// </summary>
    private ObservableCollection<PressureAccuracy> _AccuracyList;
    /// <summary>
    /// Choices for UUT resolution, from 1 down to 0.00001 in decade steps.
    /// </summary>
    private ObservableCollection<double> _ResolutionList;
    private List<SignalType> _OutputSignalTypeList;

    /// <summary>
    /// Units offered for the output signal. SetOutputSignalUnits replaces it whenever the signal
    /// type is applied.
    /// </summary>
    private ObservableCollection<Unit> _OutputSignalUnits;

    private List<Unit> _TemperatureUnitList;

    /// <summary>
    /// RTD indicator signal types offered as sensor choices.
    /// </summary>
    private List<RTDSignalType> _LOOPSensorTypeList;

    #endregion
    #region 属性
    /// <summary>
    /// Read-only, because the value comes from _View and never changes after construction.
    /// </summary>
    public override string View { get { return _View; } }

    public string Title
    {
      get { return _Title; }
      // SetPropertyValue stores the value and raises change notification through the property
      // expression, so the bound window caption updates.
      set { SetPropertyValue(ref _Title, value, () => Title); }
    }


    /// <summary>
    /// 获取是否是JJG标准的表数据
    /// </summary>
    public override bool IsJJGStandardType { get { return CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG; } }

    /// <summary>
    /// 获取或设置UUT综合信息命令
    /// </summary>
    public ManageUUTInfoCommandTM ManageUUTInfoCommand
    {
      get { return _ManageUUTInfoCommand; }
      set { SetPropertyValue(ref _ManageUUTInfoCommand, value, () => ManageUUTInfoCommand); }
    }

    /// <summary>
    /// 获取或设置管理标准设备命令
    /// </summary>
    public ManageStandardCommandTM ManageStandardCommand
    {
      get { return _ManageStandardCommand; }
      set { SetPropertyValue(ref _ManageStandardCommand, value, () => ManageStandardCommand); }
    }

    /// <summary>
    /// 获取或设置管理实验室命令
    /// </summary>
    public ManageLabInfoCommandTM ManageLabInfoCommand
    {
      get { return _ManageLabInfoCommand; }
      set { SetPropertyValue(ref _ManageLabInfoCommand, value, () => ManageLabInfoCommand); }
    }

    /// <summary>
    /// 获取或设置管理测试数据命令
    /// </summary>
    public ManageTestDataCommandTM ManageTestDataCommand
    {
      get { return _ManageTestDataCommand; }
      set { SetPropertyValue(ref _ManageTestDataCommand, value, () => ManageTestDataCommand); }
    }

    /// <summary>
    /// 获取或设置使用条件集合
    /// </summary>
    public List<ServiceConditionType> ServiceConditionList
    {
      get { return _ServiceConditionList; }
      set { SetPropertyValue(ref _ServiceConditionList, value, () => ServiceConditionList); }
    }

    public ObservableCollection<PressureAccuracy> AccuracyList
    {
      get { return _AccuracyList; }
      set { SetPropertyValue(ref _AccuracyList, value, () => AccuracyList); }
    }

    public ObservableCollection<double> ResolutionList
    {
      get { return _ResolutionList; }
      set { SetPropertyValue(ref _ResolutionList, value, () => ResolutionList); }
    }

    public List<SignalType> OutputSignalTypeList
    {
      get { return _OutputSignalTypeList; }
      set { SetPropertyValue(ref _OutputSignalTypeList, value, () => OutputSignalTypeList); }
    }

    public ObservableCollection<Unit> OutputSignalUnits
    {
      get { return _OutputSignalUnits; }
      set { SetPropertyValue(ref _OutputSignalUnits, value, () => OutputSignalUnits); }
    }

    public List<Unit> TemperatureUnitList
    {
      get { return _TemperatureUnitList; }
      set { SetPropertyValue(ref _TemperatureUnitList, value, () => TemperatureUnitList); }
    }

    public List<RTDSignalType> LOOPSensorTypeList
    {
      get { return _LOOPSensorTypeList; }
      set { SetPropertyValue(ref _LOOPSensorTypeList, value, () => LOOPSensorTypeList); }
    }

    #endregion

    #region 命令

    /// <summary>
    /// Bound to the view's load event and runs FormLoad.
    /// </summary>
    public IDelegateCommand ActivateCommand { get; private set; }


    public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

    public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

    public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

    public IDelegateCommand RangeTextChangedCommand { get; private set; }

    public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

    public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

    public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }

    #endregion
    #region 构造
    /// <summary>
    /// 初始化
    /// </summary>
    public LOOPIndicatorsDataProgramViewModel()
    {
      // The field carries [Import], so composition fills it after construction. Every
      // Manage*CommandTM built later receives that composed visualizer.
      _uiVisualizer = null;
      _View = "Cal2UI_PressureDataProgram_LOOPIndicators_DataProgramView";
      // Commands are wired here so that they exist before the view binds to them. Each one
      // forwards to a private handler further down.
      ActivateCommand = new DelegateCommand(FormLoad);
      PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
      ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
      ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
      RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
      RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
      AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);

      // The lookup lists are filled in the constructor because InitializeUUTBaseInfo and
      // CreateByCalibrationRecord match UUT values against them by ID. Those methods run later and
      // need the lists to be populated.
      ServiceConditionList = ServiceConditionType.GetServiceConditionType();

      InitializeAccuracyList();

      OutputSignalTypeList = SignalType.GetLoopIndicatorSignalTypes();


      ServiceConditionList = ServiceConditionType.GetServiceConditionType();
      // The candidates are ordered from coarsest to finest, e.g. 1, 0.1, 0.01 …; the selected
      // value later sets the decimal digits of the test data.
      ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
      LOOPSensorTypeList = RTDSignalType.GetRTDIndicatorSignals();


      TemperatureUnitList = RTDSignalType.GetTemperatureList();
    }

    /// <summary>
    /// MEF field import. Its value is only valid once the part has been composed.
    /// </summary>
    [Import]
    private IUIVisualizer _uiVisualizer;
    #endregion

    #region 覆盖基元数据保存类方法

    /// <summary>
    /// 初始化记录
    /// </summary>
    /// <param name="record"></param>
    public override void InitializeCalibrationRecord(CalibrationRecord record)
    {
      #region 测试记录原始数据
      // The x_* objects are the working copies. When a previous calibration exists they get its
      // data; otherwise they keep the blank instances created here.
      var uutConfiguration = record.UUTConfiguration;
      var x_CalibrationInfo = new CalibrationInfo();
      x_CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
      var x_TestProgramConfiguration = new TestProgramConfiguration();
      UUTBaseInfo x_UUTBaseInfo = new LOOPIndicatorsGaugeInfo();
      var x_CalibrationProfile = new CalibrationProfileBase();
      bool IsExistLast = false;
      #endregion

      #region 最近一次的数据
      // Lookup of the latest calibration for this UUT type and configuration. Any exception is
      // handed to ExceptionHelper, and the record then starts from defaults, as if no previous
      // calibration existed.
      CalibrationRecord s_calibrationRecord = null;
      try
      {
        s_calibrationRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutConfiguration.UUTTypeID, uutConfiguration.ID);
      }
      catch (Exception ex) { ExceptionHelper.HandleException(ex); }

      // Copies UUT info, profile and device list from the previous record, resolves the UUT type
      // again by ID and stamps the current user and date. This way the new record reads as a fresh
      // calibration, not as a copy.
      if (s_calibrationRecord != null)
      {
        x_UUTBaseInfo = s_calibrationRecord.UUTInfo;
        x_UUTBaseInfo.UUTType = UUTTypeHelper.GetUUTType(s_calibrationRecord.UUTInfo.UUTType.UUTTypeID);
        x_CalibrationProfile = s_calibrationRecord.TestData.Profile;
        x_CalibrationProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
        x_CalibrationProfile.CalibrationDate = System.DateTime.Now;
        x_CalibrationInfo.CalibrationDeviceList = s_calibrationRecord.CalibrationInfo.CalibrationDeviceList;
        IsExistLast = true;
      }
      #endregion

      #region 初始化
      // The order matters. The UUT info must be finished first, because the test configuration and
      // the calibration info both read from it.
      x_UUTBaseInfo = InitializeUUTBaseInfo(x_UUTBaseInfo, uutConfiguration, IsExistLast);
      x_TestProgramConfiguration = InitializeTestProgramConfiguration(x_TestProgramConfiguration, record, uutConfiguration, x_UUTBaseInfo, x_CalibrationProfile);
      x_CalibrationInfo = InitializeCalibrationInfo(x_CalibrationInfo, uutConfiguration, x_UUTBaseInfo);
      #endregion 初始化

      #region 赋值
      // The finished pieces are attached to the incoming record, and that record becomes the
      // CalRecord the rest of the view model works on.
      CalRecord = record;
      CalRecord.JJGCalibrationMode = true;
      record.CalibrationInfo = new CalibrationInfo();
      record.CalibrationInfo = x_CalibrationInfo;
      CalRecord.TestConfiguration = new TestProgramConfiguration();
      CalRecord.TestConfiguration = x_TestProgramConfiguration;
      CalRecord.UUTInfo = new UUTBaseInfo();
      CalRecord.UUTInfo = x_UUTBaseInfo;
      #endregion

      // The commands are built only now, because their constructors receive CalRecord, which has
      // just been filled.
      ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
      ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
      ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
      ManageTestDataCommand = new ManageTestDataCommandTM(this);
      // InitializeData with true replaces this instance with one built from a fresh profile and
      // the global accuracy grades. Only its DataType is carried over.
      CalRecord.AsFoundData = new Process_LOOP_Indicators_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile,
        new AccuracyGradesSetting());
      CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
      CalRecord.AsLeftData = new Process_LOOP_Indicators_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile,
        new AccuracyGradesSetting());
      CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, true);
      // Both data sets are marked AsFoundAndAsLeft before AsLeftData is cleared, so a new record
      // starts with the AsFound set alone.
      CalRecord.AsFoundData.DataType = CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;

      ((Process_LOOP_Indicators_TestData)CalRecord.AsFoundData).IsAllValueCalculatedValid =
        ((Process_LOOP_Indicators_TestData)CalRecord.AsFoundData).IsAllValueCalculatedValid = false;
      CalRecord.AsLeftData = null;

      // When data came from a previous record, any existing TestData is pointed at the
      // configuration's profile, so both refer to the same profile object.
      if (IsExistLast)
      {
        if (CalRecord.TestData != null)
          CalRecord.TestData.Profile = CalRecord.TestConfiguration.Profile;
      }
      Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWLOOPINDICATORSCALRECORD");
    }

    /// <summary>
    /// 初始化校准信息
    /// </summary>
    private CalibrationInfo InitializeCalibrationInfo
      (CalibrationInfo x,
      UUTConfiguration uutTConfiguration,
      UUTBaseInfo uutBaseInfo)
    {
      // Uses the passed-in object when it is non-null and otherwise starts from an empty one. The
      // steps that follow overwrite the fields that depend on a calibration.
      var calibrationInfo = new CalibrationInfo();
      if (x != null)
      {
        calibrationInfo = x;
      }

      // The norm list is always rebuilt from the UUT configuration, one SerializableIndustryNorm
      // per configured norm, so norms from a previous record do not carry over.
      calibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
      if (uutTConfiguration.IndustryNorms != null)
      {
        for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
        {
          SerializableIndustryNorm sIndustryNorm = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
          calibrationInfo.IndustryNormList.Add(sIndustryNorm);
        }
      }
      // The first norm, if there is one, becomes the record's displayed norm code and name. With
      // no norms, both fields keep whatever value they had.
      if (calibrationInfo.IndustryNormList != null && calibrationInfo.IndustryNormList.Count > 0)
      {
        calibrationInfo.IndustryNormCode = calibrationInfo.IndustryNormList[0].Code;
        calibrationInfo.IndustryNormName = calibrationInfo.IndustryNormList[0].Name;
      }

      SetRecordNo(calibrationInfo, uutBaseInfo);

      // 证书编号置空
      calibrationInfo.CertificateNo = "";

      InitializeCalibrationInterval(calibrationInfo, uutBaseInfo);

      calibrationInfo.CalibrationDate = System.DateTime.Now;
      calibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
      // The due date is derived from today's calibration date, the interval value and the interval
      // type. CalIntervalValue is read with .Value, so InitializeCalibrationInterval must leave it
      // non-null.
      calibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationInfo.CalibrationDate, calibrationInfo.CalIntervalValue.Value,
          calibrationInfo.CalIntervalDateTypeObject);
      // Audit, upload and verification fields are reset so that the new record starts unaudited
      // and unuploaded. The verifier and the default lab come from the logged-in user.
      calibrationInfo.VerificationDate = null;
      calibrationInfo.ReceivedDate = uutBaseInfo.ReceivedDate;

      // 环境条件的默认值
      GlobalDAO.GetEnvironmentInfo(calibrationInfo);
      calibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
      calibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
      calibrationInfo.Auditor = null;
      calibrationInfo.AuditStatus = null;
      calibrationInfo.UploadStatus = null;
      calibrationInfo.UploadDate = null;
      calibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
      calibrationInfo.BusinessType = BusinessType.Calibration;
      return calibrationInfo;
    }

    /// <summary>
    /// 初始化检定配置
    /// </summary>
    /// <param name="uutConfiguration"></param>
    /// <param name="uutBaseInfo"></param>
    /// <returns></returns>
    private TestProgramConfiguration InitializeTestProgramConfiguration
      (TestProgramConfiguration x,
      CalibrationRecord calibrationRecord,
      UUTConfiguration uutConfiguration,
      UUTBaseInfo uutBaseInfo,
      CalibrationProfileBase profile)
    {
      // Same fallback pattern as InitializeCalibrationInfo. When the given profile is null, a
      // blank CalibrationProfileBase is used instead.
      var testProgramConfiguration = new TestProgramConfiguration();
      if (x != null)
      {
        testProgramConfiguration = x;
      }
      testProgramConfiguration.Profile = new CalibrationProfileBase();
      if (profile != null)
      {
        testProgramConfiguration.Profile = profile;
      }

      // The configuration refers back to the record being built and to its single UUT object, so
      // it always describes exactly one record and one UUT.
      testProgramConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
      testProgramConfiguration.Configuration = uutConfiguration;
      // The configured UUT type replaces the current one only when it is set; otherwise the
      // existing UUTType is kept.
      if (uutConfiguration.CurrentUUTType != null)
      {
        testProgramConfiguration.UUTType = uutConfiguration.CurrentUUTType;
      }
      // Marks this configuration as opened from the data center, not from a live test run.
      testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
      testProgramConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>() { uutBaseInfo };
      return testProgramConfiguration;
    }

    /// <summary>
    /// 初始化UUT
    /// </summary>
    /// <param name="uutBaseInfo"></param>
    /// <returns></returns>
    private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
    {
      // IsExistLast decides the path. Without a previous record, the passed-in info is discarded
      // and a blank loop-indicator info with empty name and factory number is used.
      var uutBaseInfo = new UUTBaseInfo();
      if (x != null)
      {
        uutBaseInfo = x;
      }

      if (!IsExistLast)
      {
        uutBaseInfo = new LOOPIndicatorsGaugeInfo();
        uutBaseInfo.UUTType = uutConfiguration.CurrentUUTType;
        uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
        uutBaseInfo.UUTName = string.Empty;
        uutBaseInfo.FactoryNo = string.Empty;
        var loopIndicatorInfo = uutBaseInfo as LOOPIndicatorsGaugeInfo;
        if (ServiceConditionList != null && ServiceConditionList.Count > 0)
        {
          loopIndicatorInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
        }
      }
      // The sub-type is always resolved again through UUTTypeHelper by its ID. When none is set, a
      // fixed default ID is used, so a sub-type is always present.
      if (uutBaseInfo.SubUUTType == null)
        uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(30002010);
      else
        uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(uutBaseInfo.SubUUTType.UUTTypeID);

      // The cast assumes the info is a LOOPIndicatorsGaugeInfo. This holds for the blank path, and
      // for the previous-record path only when that record stored the same type.
      var loopIndicatorInfo1 = uutBaseInfo as LOOPIndicatorsGaugeInfo;

      // The service condition always ends up as the global default, whatever was chosen above.
      loopIndicatorInfo1.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

      // The signal type is replaced with the matching entry of OutputSignalTypeList, found by ID,
      // so that the view's selection binds to an instance from that list. When none is set,
      // Temperature is the default.
      if (loopIndicatorInfo1.OutputSignalType == null)
      {
        loopIndicatorInfo1.OutputSignalType = OutputSignalTypeList.FirstOrDefault(t => t == SignalType.Temperature);
      }
      else
      {
        loopIndicatorInfo1.OutputSignalType = OutputSignalTypeList.FirstOrDefault(t => t.ID == loopIndicatorInfo1.OutputSignalType.ID);

      }

      return uutBaseInfo;
    }
    #endregion
    #region 初始化编辑记录
    #region 覆盖基元方法
    /// <summary>
    /// 根据记录创建新检测数据
    /// </summary>
    /// <param name="record"></param>
    public override void CreateByCalibrationRecord(CalibrationRecord record)
    {
      // Editing path. The record is loaded as it was saved, and only missing or unlinked pieces
      // are filled in.
      IsNew = false;
      Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITLOOPINDICATORSCALRECORD");
      CalRecord = record;

      // Older records may lack a test configuration. One is built around this record with a blank
      // profile, so that code reading TestConfiguration.Profile can run.
      if (CalRecord.TestConfiguration == null)
      {
        CalRecord.TestConfiguration = new TestProgramConfiguration();
        CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
        CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
        CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
        CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
      }


      // An unknown business type on an existing record is treated as Verification. New records are
      // set to Calibration instead.
      if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
        CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

      if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
      {
        CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
        CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
      }

      var pInfo = CalRecord.UUTInfo as LOOPIndicatorsGaugeInfo;

      // Swaps the saved service condition for the list entry with the same ID, so that the combo
      // box selection matches by reference. When no ID matches, the saved object stays.
      for (int i = 0; i < ServiceConditionList.Count; i++)
      {
        if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
        {
          pInfo.ServiceCondition = ServiceConditionList[i];
          break;
        }
      }
      // When the stored condition is Unknown, the global default is chosen from the list instead.
      // FirstOrDefault leaves null if that default is not in the list.
      if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
        pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();



      // Records without an output signal type are treated as electric-signal records. Their output
      // range and unit are copied from the input side; e.g. an input of 4–20 mA becomes an output
      // of 4–20 mA.
      if (pInfo.OutputSignalType == null)
      {
        pInfo.OutputSignalType = OutputSignalTypeList.FirstOrDefault(t => t == SignalType.ElectricSignal);//送检方式是电信号
        pInfo.OutputUpValue = pInfo.InputUpValue;
        pInfo.OutputDownValue = pInfo.InputDownValue;
        pInfo.OutputUnit = Unit.Parse(pInfo.InputUnitStr);
      }
      else
      {
        pInfo.OutputSignalType = OutputSignalTypeList.FirstOrDefault(t => t.ID == pInfo.OutputSignalType.ID);
      }

      // The selected transfer function is re-linked to the matching entry of TransferFunctionList
      // by ID, for the same binding reason as above.
      pInfo.TransferFunctionSeletedItem = pInfo.TransferFunctionList.FirstOrDefault(t => t.ID == pInfo.TransferFunctionSeletedItem.ID);


      // Existing data sets are pointed at the re-linked UUT info and flagged as needing
      // calculation, so that results are recomputed from the current values.
      if (CalRecord.AsFoundData != null)
      {
        CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
        CalRecord.CalibrationInfo.IsCalculation = true;
      }

      if (CalRecord.AsLeftData != null)
      {
        CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
        CalRecord.CalibrationInfo.IsCalculation = true;
      }

      ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
      ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
      ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
      ManageTestDataCommand = new ManageTestDataCommandTM(this);
    }

    /// <summary>
    /// Runs when the view activates. It stamps the global accuracy grades on each data set that
    /// exists and records which sets exist before the base load runs.
    /// </summary>
    public override void FormLoad()
    {
      if (CalRecord.AsFoundData != null)
      {
        CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
        IsAsFoundDataHasValue = true;
      }
      else
        IsAsFoundDataHasValue = false;

      if (CalRecord.AsLeftData != null)
      {
        CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
        IsAsLeftDataHasValue = true;
      }
      else
        IsAsLeftDataHasValue = false;

      base.FormLoad();

      // Calibration items are rebuilt after the base load, so that the item list reflects the
      // service condition currently set on the UUT.
      InitialTestItem(CalRecord.AsFoundData);
      InitialTestItem(CalRecord.AsLeftData);

      UpdateOutputSignalInfo();
    }

    /// <summary>
    /// 验证送检结果
    /// </summary>
    /// <returns></returns>
    public override bool Calculate(bool isShowMessage)
    {
      // The degrade flag is updated only when the base calculation succeeds. It is judged on
      // AsLeft data when that exists, otherwise on AsFound data.
      bool result = base.Calculate(isShowMessage);
      if (result)
      {
        Process_LOOP_Indicators_TestData currentData;
        if (CalRecord.AsLeftData != null)
        {
          currentData = CalRecord.AsLeftData as Process_LOOP_Indicators_TestData;
        }
        else
        {
          currentData = CalRecord.AsFoundData as Process_LOOP_Indicators_TestData;
        }

        // IsShowDegrade is true exactly when the current data fails its calculated check, which is
        // what offers the user a downgrade.
        IsShowDegrade = !currentData.GetIsDataCalcPass();
      }

      return result;
    }

    /// <summary>
    /// 降级
    /// </summary>
    public override void Degrade()
    {
      // The current accuracy is saved in OriginalAccuracy before any step, so that
      // CancelDegradeNotSave can restore it.
      var pInfo = CalRecord.UUTInfo as PressureSensorInfo;
      pInfo.OriginalAccuracy = pInfo.Accuracy;//备份准确度
      // Walks the accuracy list up to its second-to-last entry. When the current level equals
      // entry i, it moves to entry i+1, then recalculates. With levels [a, b, c] and a current
      // level of a, step 0 tries b and step 1 tries c. Calculate runs on every step, even when no
      // entry matched.
      for (int i = 0; i < AccuracyList.Count - 1; i++)
      {
        if (pInfo.Accuracy == AccuracyList[i])
        {
          pInfo.Accuracy = AccuracyList[i + 1];
        }

        Calculate(false);//计算一次误差

        // After Calculate, IsShowDegrade false means the data now passes. The user is asked to
        // confirm the new level; declining restores the saved accuracy.
        if (!IsShowDegrade)//校准结果，+1降级
        {
          IsShowCancelDegrade = true;
          if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pInfo.Accuracy)) == System.Windows.MessageBoxResult.Yes)
          {
            IsShowDegrade = false;
          }
          else
          {
            IsShowCancelDegrade = false;
            CancelDegradeNotSave();//恢复准确度级别
          }

          // Stops at the first level that passes, so the smallest downgrade that works is the one
          // offered.
          return;   //降级成功跳出
        }
        else            //校准结果，还为0,继续降
        {
          continue;
        }
      }

      //无法降级
      ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
      // Reached when no level in the list makes the data pass. The accuracy is restored and
      // recalculated.
      CancelDegradeNotSave();
    }

    /// <summary>
    /// 取消降级
    /// </summary>
    public override void CancelDegrade()
    {
      // The accuracy is restored and recalculated before the base cancel runs, so the base sees
      // the restored state.
      CancelDegradeNotSave();

      base.CancelDegrade();

    }

    /// <summary>
    /// Restores the accuracy from OriginalAccuracy, clears that backup and recalculates, without
    /// touching anything the base class saves.
    /// </summary>
    private void CancelDegradeNotSave()
    {
      var pInfo = CalRecord.UUTInfo as PressureSensorInfo;
      pInfo.Accuracy = pInfo.OriginalAccuracy;
      pInfo.OriginalAccuracy = null;
      IsShowCancelDegrade = false;
      Calculate(false);
    }


    /// <summary>
    /// 新建
    /// </summary>
    public override void NewCalibration()
    {
      base.NewCalibration();

    }

    /// <summary>
    /// 新建调整点
    /// </summary>
    public override void NewCalibrationProfile()
    {
      // Edits the adjustment points through a dialog. The profile is cloned first so that
      // cancelling leaves the record's profile unchanged.
      if (CalRecord.TestData == null)
        return;

      CalibrationProfileBase tprofile = CalRecord.TestData.Profile.Clone() as LOOPIndicatorsCalibrationProfile;

      if (CalRecord.UUTInfo == null)
        return;

      UUT uut = CalRecord.UUTInfo.ConvertToUUT();

      // When the record already has a Pass or UnPass result, the dialog is told to keep that
      // evaluation status; for any other result it is not.
      bool shouldBholdEvaluationStatus = true;
      if (CalRecord.CalibrationInfo != null && CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
      {
      }
      else
        shouldBholdEvaluationStatus = false;

      var uvm = new UUTCalProfileHelper(uut, tprofile, true, shouldBholdEvaluationStatus, MyViewWindow);

      // When the dialog is cancelled, nothing is changed.
      if (!uvm.IsOK)
        return;

      tprofile = uvm.Profile;
      // The edited profile is applied to each existing data set, and the record is marked as
      // needing recalculation.
      CalRecord.CalibrationInfo.IsCalculation = false;

      if (CalRecord.AsLeftData != null)
      {
        CalRecord.AsLeftData.Profile = tprofile;
        InitilizeProfile(CalRecord.AsLeftData);
      }

      if (CalRecord.AsFoundData != null)
      {
        CalRecord.AsFoundData.Profile = tprofile;
        InitilizeProfile(CalRecord.AsFoundData);
      }

    }

    /// <summary>
    /// Each accuracy value from the global settings is wrapped as a verification-level
    /// PressureAccuracy, keeping the configured order that Degrade depends on.
    /// </summary>
    private void InitializeAccuracyList()
    {
      AccuracyList = new ObservableCollection<PressureAccuracy>();
      var arr = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();
      for (int i = 0; i < arr.Length; i++)
      {
        var acc = new PressureAccuracy();
        acc.FSPercent = arr[i];
        acc.Type = AccuracyType.VerificationLevel;
        AccuracyList.Add(acc);
      }
    }

    /// <summary>
    /// 初始化测试数据
    /// </summary>
    /// <param name="data"></param>
    /// <param name="initialAllInfo"></param>
    /// <returns></returns>
    public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
    {
      // With initialAllInfo, the profile and the test data object are rebuilt from the UUT info.
      // Without it, only the digits, accuracy grades and result of the existing object are
      // refreshed.
      var dialInfo = CalRecord.UUTInfo as LOOPIndicatorsGaugeInfo;
      if (initialAllInfo)
        CalRecord.TestConfiguration.Profile = InitializeProfile(dialInfo);
      if (data != null)
      {
        // DataType is saved before the possible replacement and written back afterwards, so
        // rebuilding never changes whether the set is AsFound or AsLeft.
        TestDataType tDataType = data.DataType;
        if (initialAllInfo)
        {
          data = new Process_LOOP_Indicators_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
        }
        data.DataType = tDataType;

        // The decimal digits follow the resolution; e.g. a resolution of 0.01 gives the number of
        // digits that DecimalDigitsRound returns for it. Reference values here use the same number
        // of digits as the UUT.
        data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(dialInfo.Resolution);
        data.ReferenceDecimalDigits = data.UUTDecimalDigits;
        data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
        data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
        if (initialAllInfo)
        {
          InitilizeProfile(data);
          InitialTestItem(data);
        }
      }

      return data;
    }

    /// <summary>
    /// 新建数据
    /// </summary>
    /// <param name="dataType"></param>
    /// <returns></returns>
    public override TestDataBase NewTestData(TestDataType dataType)
    {
      // Builds a data set with a fresh profile. Unlike InitializeData, the reference values get
      // one more decimal digit than the UUT.
      var dialInfo = CalRecord.UUTInfo as LOOPIndicatorsGaugeInfo;
      CalRecord.TestConfiguration.Profile = InitializeProfile(dialInfo);
      var data = new Process_LOOP_Indicators_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
      data.DataType = dataType;
      data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
      data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
      data.Profile = CalRecord.TestConfiguration.Profile;
      InitilizeProfile(data);
      InitialTestItem(data);//初始化机构选项

      return data;
    }

    /// <summary>
    /// Calibration items are filtered to those configured for the UUT's current service condition.
    /// When no item configuration exists, an empty one is created and no items are passed.
    /// </summary>
    private void InitialTestItem(TestDataBase testdata)
    {
      if (testdata == null)
        return;
      var dialInfo = CalRecord.UUTInfo as LOOPIndicatorsGaugeInfo;
      var citems = new ObservableCollection<CalibrationItem>();
      if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
        CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(citems);
      else citems = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));


      Process_LOOP_Indicators_TestData data = testdata as Process_LOOP_Indicators_TestData;
      if (data != null)
      {
        data.InitialCalibrationItems(citems);
      }
    }

    /// <summary>
    /// Reuses the existing TestData profile when it is a loop-indicator profile and changes it in
    /// place; otherwise it starts from a new one.
    /// </summary>
    private LOOPIndicatorsCalibrationProfile InitializeProfile(LOOPIndicatorsGaugeInfo pInfo)
    {
      var profile = new LOOPIndicatorsCalibrationProfile();
      if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is LOOPIndicatorsCalibrationProfile)
      {
        profile = CalRecord.TestData.Profile as LOOPIndicatorsCalibrationProfile;
      }
      // The profile spans the output range with one cycle and five symmetric points.
      // AutoDivideSetPoints then places the points over that span, using the UUT configuration.
      profile.UpValue = pInfo.OutputUpValue;
      profile.DownValue = pInfo.OutputDownValue;

      profile.ValueUnit = pInfo.OutputUnitStr;
      profile.Cycles = 1;
      profile.SetPointNumber = 5;
      profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
      profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
      return profile;
    }

    /// <summary>
    /// Lets the test data rebuild its profile, then makes that profile the test configuration's, so
    /// both refer to the same object.
    /// </summary>
    protected override void InitilizeProfile(TestDataBase data)
    {
      if (data == null)
        return;
      Process_LOOP_Indicators_TestData pressureData = data as Process_LOOP_Indicators_TestData;
      if (pressureData != null)
      {
        pressureData.InitilizeProfile(true);
      }
      CalRecord.TestConfiguration.Profile = pressureData.Profile;
    }

    /// <summary>
    /// Reinitializes only the data sets that exist. A null AsLeftData, which is the normal state
    /// for a new record, stays null.
    /// </summary>
    private void RedoInitializeTestData(bool initialAllInfo)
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

    /// <summary>
    /// 基本信息是否有效
    /// </summary>
    /// <param name="uutInfo"></param>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    public override bool ValidBaseInfo(ref string errorMessage)
    {
      // The base checks run first. The checks below add to the same error message, one line per
      // failed rule, and any failure makes the result false.
      bool isValid = true;
      isValid = base.ValidBaseInfo(ref errorMessage);
      var pInfo = CalRecord.UUTInfo as LOOPIndicatorsGaugeInfo;
      if (string.IsNullOrEmpty(pInfo.UUTName))
      {
        isValid = false;
        errorMessage =
            errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
      }
      if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
      {
        isValid = false;
        errorMessage =
            errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
      }
      // The range is checked only when both ends and the unit are present. It fails when both ends
      // are at or below zero, or when the lower end is not below the upper one. For example, 0 to
      // 0 fails, -50 to 0 fails, and -50 to 50 passes.
      if (!(double.IsNaN(pInfo.InputDownValue) || double.IsNaN(pInfo.InputUpValue) || pInfo.InputUnitStr == null)
        && ((pInfo.InputDownValue <= 0 && pInfo.InputUpValue <= 0) || pInfo.InputDownValue >= pInfo.InputUpValue))
      {
        isValid = false;
        errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE")
            + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTYORWRONGFORMAT") + "\r\n";
      }
      // The resolution must be a positive number, because NaN or zero gives no usable decimal
      // digits.
      if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
      {
        isValid = false;
        errorMessage =
            errorMessage + LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
      }

      return isValid;
    }
    #endregion

    /// <summary>
    /// 初始化强制绑定的数据格式
    /// </summary>
    /// <param name="testData"></param>
    public override void InitialBindingPressureData(TestDataBase testData)
    {

    }

    /// <summary>
    /// 设置默认值
    /// </summary>
    /// <param name="testData"></param>
    public override void SetDefaultValue(TestDataBase testData)
    {
      // Only loop-indicator data is padded; any other data type is left unchanged.
      Process_LOOP_Indicators_TestData data = testData as Process_LOOP_Indicators_TestData;
      if (data != null)
      {

        data.PaddingTestData();
      }
    }
    #endregion

    #region 命令行为 Command

    /// <summary>
    /// A changed sensor type can change which calibration items apply, so both sets are rebuilt.
    /// </summary>
    private void PressureSensorTypeSelectionChanged()
    {
      InitialTestItem(CalRecord.AsFoundData);
      InitialTestItem(CalRecord.AsLeftData);

    }

    /// <summary>
    /// A changed resolution only needs the digits refreshed, so the test data is not rebuilt.
    /// </summary>
    private void ResolutionSelectionChanged()
    {
      if (CalRecord.UUTInfo == null)
        return;

      RedoInitializeTestData(false);
    }

    private void ServiceConditionSelectionChanged()
    {
      InitialTestItem(CalRecord.AsFoundData);
      InitialTestItem(CalRecord.AsLeftData);
    }

    /// <summary>
    /// While typing in a new record, each change rebuilds the profile and data from scratch. In an
    /// existing record, typing leaves the measured data as it is.
    /// </summary>
    private void RangeTextChanged()//打字时触发
    {
      if (IsNew)
      {
        RedoInitializeTestData(true);

      }
    }

    private void RangeUnitSelectionChanged()//切换排列项目时触发
    {
      // The range unit is taken from the unit string of the lower range value, and the data is
      // then refreshed without rebuilding.
      var pInfo = CalRecord.UUTInfo as PressureSensorInfo;
      pInfo.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(pInfo.Range.Down.SUnit);
      RedoInitializeTestData(false);

    }

    private void AccuracySelectionChanged()
    {
      RedoInitializeTestData(false);

    }
    #endregion


    #region 图表一些操作
    /// <summary>
    /// Scales the chart axes from the output range and the full-scale accuracy. Each series is
    /// drawn only when its data has a final Pass or UnPass result.
    /// </summary>
    public override void RefreshErrorLineData()
    {
      base.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
      var pInfo = CalRecord.UUTInfo as LOOPIndicatorsGaugeInfo;
      SetHorizontalByRange(pInfo.OutputUpValue, pInfo.OutputDownValue);
      SetVerticalRangeByAccuracy(pInfo.OutputUpValue, pInfo.OutputDownValue, pInfo.FullScaleAccuracy);

      if (CalRecord.AsFoundData != null)
      {
        var testStatus = CalRecord.AsFoundData.IsPass();
        if (testStatus != CalibrationRecordTestItemStatus.Pass && testStatus != CalibrationRecordTestItemStatus.UnPass)
        {
          AsFoundChartPoint = null;//强制删除图表上已有的数据
        }
        else
        {
          var data = CalRecord.AsFoundData as Process_LOOP_Indicators_TestData;
          AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(data.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));

          string itemUnitString = "";
          var resolution = "";
          AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), itemUnitString);
          AsFoundChartVerTitle = CombineVerticalHeader(resolution);

          // When every point has zero tolerance there is nothing to plot against, so the series is
          // cleared.
          var ls = Process_LOOP_Indicators_TestData.GetChartPointList(data);
          if (ls.All(p => p.Tolerance == 0))
            AsFoundChartPoint = null;//强制删除图表上已有的数据
          else
            AsFoundChartPoint = ls;
        }
      }
      else
      {
        AsFoundChartPoint = null;//强制删除图表上已有的数据
      }

      if (CalRecord.AsLeftData != null)
      {
        var testStatus = CalRecord.AsLeftData.IsPass();
        if (testStatus != CalibrationRecordTestItemStatus.Pass && testStatus != CalibrationRecordTestItemStatus.UnPass)
        {
          AsLeftChartPoint = null;//强制删除图表上已有的数据
        }
        else
        {
          var data = CalRecord.AsLeftData as Process_LOOP_Indicators_TestData;
          AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(data.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));

          string itemUnitString = "";
          var resolution = "";
          AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), itemUnitString);
          AsLeftChartVerTitle = CombineVerticalHeader(resolution);

          var ls = Process_LOOP_Indicators_TestData.GetChartPointList(data);
          if (ls.All(p => p.Tolerance == 0))
            AsLeftChartPoint = null;//强制删除图表上已有的数据
          else
            AsLeftChartPoint = ls;

        }
      }
      else
      {
        AsLeftChartPoint = null;//强制删除图表上已有的数据
      }
    }

    /// <summary>
    /// The vertical axis is the accuracy band in percent, widened 2.2 times. For up 100, down 0 and
    /// accuracy 0.5: value 0.5, pertg 0.5, so the axis runs from -1.1 to 1.1. When up equals down
    /// the division is 0/0 and gives NaN.
    /// </summary>
    public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
    {
      var value = Math.Abs(up - down) * resolution * 0.01;
      var pertg = Math.Abs(value / (up - down)) * 100;
      var validRange = new Range<double>(-pertg, pertg);

      base.VerticalRange = new Range<double>(validRange.Min * 2.2, validRange.Max * 2.2);
      base.MinVerticalRange = new Range<double>(validRange.Min * 2.2, validRange.Max * 2.2);
      base.MaxVerticalRange = new Range<double>(validRange.Min * 2.2, validRange.Max * 2.2);
    }

    /// <summary>
    /// Reapplies the unit list for the signal type currently set on the UUT info.
    /// </summary>
    public void UpdateOutputSignalInfo()
    {

      SetOutputSignalUnits((CalRecord.UUTInfo as LOOPIndicatorsGaugeInfo).OutputSignalType);
    }

    /// <summary>
    /// Temperature and pressure offer their full unit sets. Any other signal type offers current,
    /// resistance and voltage units.
    /// </summary>
    public void SetOutputSignalUnits(SignalType signalType)
    {
      var loopIndicatorInfo = CalRecord.UUTInfo as LOOPIndicatorsGaugeInfo;
      if (signalType == SignalType.Temperature)
      {
        OutputSignalUnits = new ObservableCollection<Unit>(TemperatureUnitCollection.Units.SystemUnitsArray);

      }
      else if (signalType == SignalType.Pressure)
      {
        OutputSignalUnits = new ObservableCollection<Unit>(PressureUnitCollection.Units.SystemUnitsArray);

      }
      else
      {
        OutputSignalUnits = new ObservableCollection<Unit>
                           {
                            CurrentUnit.mA,
                            CurrentUnit.uA,
                            CurrentUnit.A,

                            ResistanceUnit.Ohm,
                            ResistanceUnit.kOhm,
                            ResistanceUnit.GOhm,
                            VoltageUnit.V,
                            VoltageUnit.mV,
                            VoltageUnit.uV,

                           };
      }

      // The current unit is kept when the new list has a unit with the same Value, and it is
      // swapped for that list instance. Otherwise it falls back to °C, kPa or mA, depending on the
      // signal type.
      if (OutputSignalUnits.Any(t => t.Value == loopIndicatorInfo.OutputUnit.Value))
      {
        loopIndicatorInfo.OutputUnit = OutputSignalUnits.FirstOrDefault(t => t.Value == loopIndicatorInfo.OutputUnit.Value);
      }
      else
      {
        if (signalType == SignalType.Temperature)
        {
          loopIndicatorInfo.OutputUnit = OutputSignalUnits.FirstOrDefault(t => t.Value == TemperatureUnit.C.Value);
        }
        else if (signalType == SignalType.Pressure)
        {
          loopIndicatorInfo.OutputUnit = OutputSignalUnits.FirstOrDefault(t => t.Value == PressureUnit.kPa.Value);
        }
        else
        {
          loopIndicatorInfo.OutputUnit = OutputSignalUnits.FirstOrDefault(t => t.Value == CurrentUnit.mA.Value);
        }

      }
    }


    #endregion
  }
}
