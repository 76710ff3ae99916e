/*
 * Drives the editing screen for a calibration record of a pressure regulator with a high pressure
 * gauge, an optional low pressure gauge and one or two flowmeters. A new record is set up by
 * InitializeCalibrationRecord and a stored one by CreateByCalibrationRecord. Both leave
 * CalRecord.UUTInfo as a PressureRegulatorWithFlowmeterInfo whose Accuracy and Accuracy2 point at
 * entries of AccuracyList, and FormLoad later rebinds them by FSPercent. Profiles are built from
 * the UUT's ranges by InitializeProfile and handed to every part of the as-found and as-left data;
 * InitilizeProfile, InitialBindingPressureData and InitialTestItem then prepare that data for
 * entry. UI commands route range, unit, grade and condition changes into RangeHighChange,
 * RedoInitializeTestData and InitialTestItem, while Calculate, Degrade and the two correction
 * dialogs recompute results.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using System.Windows;

using Cal2.DomainModel;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.VolFlow;
using Cal2.MetrologyBase.VolFlow.Flowmeter;
using Cal2.Util;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Selbera.Domain;
#endregion

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// Exported under a fixed view model name with CreationPolicy.NonShared, so each MEF import
    /// gets its own instance and no record state is shared between screens.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared), ExportViewModel("Cal2DataProgram_JJF1328_2011_LLJQTJYQDataProgramViewModel")]
    public class JJF1328_2011_LLJQTJYQDataProgramViewModel : PressureDataProgramViewModel
    {
        #region Property

        /// <summary>
        /// Pressure unit names for the range unit pickers, filled once in the constructor from
        /// PressureUnit.GetPressureUnitValues.
        /// </summary>
        private string[] _UUTRangeUnit;
        /// <summary>
        /// 量程单位
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue<string[]>(ref _UUTRangeUnit, value, () => this.UUTRangeUnit); }
        }

       //获取信号类型
        private List<Selbera.Domain.Unit> _FlowmeterUUTRangeUnit;
        /// <summary>
        /// 信号单位
        /// </summary>
        public List<Selbera.Domain.Unit> FlowmeterUUTRangeUnit
        {
            // Filled in the constructor from
            // FlowMeterSignalType.GetFlowInstantaneousOutputSignalList;
            // InitializeCalibrationRecord takes index 0 of the same call as the default signal
            // unit for both flowmeters.
            get { return _FlowmeterUUTRangeUnit; }
            set { SetPropertyValue<List<Selbera.Domain.Unit>>(ref _FlowmeterUUTRangeUnit, value, () => this.FlowmeterUUTRangeUnit); }
        }

        /// <summary>
        /// Service condition choices. InitializeCalibrationRecord, CreateByCalibrationRecord and
        /// FormLoad replace UUT.ServiceCondition with the entry here that has the same ID, so the
        /// UUT holds an instance taken from this list.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// 使用条件下拉列表
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue<List<ServiceConditionType>>(ref _ServiceConditionList, value, () => this.ServiceConditionList); }
        }

        /// <summary>
        /// Rebuilt with fresh PressureAccuracy objects by InitializeAccuracyList, and extended by
        /// CreateByCalibrationRecord when a stored grade is missing from the global list. Degrade
        /// and Degrade2 walk it by index, so its order is the order in which grades are stepped
        /// down.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        /// <summary>
        /// 工作无差别准确度等级下拉列表
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue<ObservableCollection<PressureAccuracy>>(ref _AccuracyList, value, () => this.AccuracyList); }
        }

        /// <summary>
        /// Working medium choices; a UUT with no medium takes index 0.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        /// <summary>
        /// 工作介质
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _WorkMediumList, value, () => this.WorkMediumList); }
        }

        /// <summary>
        /// Pressure sensor type choices; a new UUT with default values takes index 0.
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// 压力敏感元件下拉列表
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue<List<PressureSensorType>>(ref _PressureSensorTypeList, value, () => this.PressureSensorTypeList); }
        }

        /// <summary>
        /// Items for the UUT's current service condition; InitialTestItem refills it and
        /// EditCalibrationItemsProfile hands it to the item editor.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue<ObservableCollection<CalibrationItem>>(ref _CalibrationItemList, value, () => this.CalibrationItemList); }
        }

        /// <summary>
        /// 流量计准确度等级下拉列表
        /// </summary>
        private ObservableCollection<double> _AccuracyGradeCNFlowmeter;
        /// <summary>
        /// InitializeAccuracyList assigns the global flowmeter grade collection itself here, not a
        /// copy.
        /// </summary>
        public ObservableCollection<double> AccuracyGradeCNFlowmeter
        {
            get { return _AccuracyGradeCNFlowmeter; }
            set { SetPropertyValue<ObservableCollection<double>>(ref _AccuracyGradeCNFlowmeter, value, () => this.AccuracyGradeCNFlowmeter); }
        }

        /// <summary>
        /// 传递介质密度单位下拉列表
        /// </summary>
        private ObservableCollection<FlowTransferMediumDensity> _MediumDensityListList;
        /// <summary>
        /// Densities from global parameters. Every flowmeter and the profile's SMDensity are set to
        /// an entry of this list, either the first one or the one with the same MolecularFormula;
        /// FirstOrDefault gives null when the list has no entries.
        /// </summary>
        public ObservableCollection<FlowTransferMediumDensity> MediumDensityListList
        {
            get { return _MediumDensityListList; }
            set { SetPropertyValue<ObservableCollection<FlowTransferMediumDensity>>(ref _MediumDensityListList, value, () => this.MediumDensityListList); }
        }

        #region 是否手动触发计量项目


        /// <summary>
        /// When true, InitialTestItem reinitializes items even for saved test data;
        /// EditCalibrationItemsProfile sets it only around its ServiceConditionSelectionChanged
        /// call.
        /// </summary>
        private bool IsManualInitialTestItem = false;
        #endregion

        #region 不合格项目
        /// <summary>
        /// Set together with IsShowNoPassExpander when the record has NoPassContent or after a
        /// successful Calculate; InitilizeProfile and NewCalibration clear the expander flag.
        /// </summary>
        private bool _IsShowNoPassContent;
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue<bool>(ref _IsShowNoPassContent, value, () => this.IsShowNoPassContent); }
        }

        private bool _IsShowNoPassExpander;
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue<bool>(ref _IsShowNoPassExpander, value, () => this.IsShowNoPassExpander); }
        }
        #endregion


        #region 安全阀
        /// <summary>
        /// InitializeCalibrationRecord sets this to true unconditionally; CreateByCalibrationRecord
        /// sets it only when the stored SafeValve has a value.
        /// </summary>
        private bool _IsShowSafeValve = false;
        public bool IsShowSafeValve
        {
            get { return _IsShowSafeValve; }
            set { SetPropertyValue<bool>(ref _IsShowSafeValve, value, () => this.IsShowSafeValve); }
        }
        #endregion

        #endregion

        #region Command

        /// <summary>
        /// 初始化Command
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// 传感器类型的选择项改变
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 高压精度等级改变
        /// </summary>
        public IDelegateCommand ResolutionTextChangedCommand { get; private set; }

        /// <summary>
        /// 更改使用条件
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Runs RangeTextChanged, which recomputes resolutions and, for new records only, fully
        /// rebuilds the test data.
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        /// <summary>
        /// 高压量程单位下拉框
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 低压量程单位下拉框
        /// </summary>
        public IDelegateCommand Range2UnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 精确度等级选择修改
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        /// <summary>
        /// 调整类型修改
        /// </summary>
        public IDelegateCommand AdjustTypeChangedCommand { get; private set; }

        /// <summary>
        /// 高度差修正
        /// </summary>
        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }

        /// <summary>
        /// 流量计修正
        /// </summary>
        public IDelegateCommand FlowmeterCorrectionCommand { get; private set; }

        /// <summary>
        /// 安全值更改
        /// </summary>
        public IDelegateCommand SafeValueChangedCommand { get; private set; }

        /// <summary>
        /// Runs EditCalibrationItemsProfile; its can-execute delegate reads IsEnableEdit, so the
        /// command is disabled while editing is off.
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }
        #endregion

        #region constructor

        /// <summary>
        /// 构造函数
        /// </summary>
        public JJF1328_2011_LLJQTJYQDataProgramViewModel()
        {
            // Starts false so that, until the item editor raises it, InitialTestItem decides only
            // from IsNew and the data's ID.
            this.IsManualInitialTestItem = false;
            // Name of the view resolved for this view model.
            this._View = "Cal2UI_PressureDataProgram_JJF1328_2011_LLJQTJYQDataProgramView";

            #region 
            // FormLoad runs on activation; it reads ServiceConditionList and AccuracyList, which
            // are filled further down in this constructor.
            this.ActivateCommand = new DelegateCommand(this.FormLoad);

            this.ResolutionTextChangedCommand = new DelegateCommand(ResolutionTextChanged);
                
            this.ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);

            this.RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            this.RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            this.Range2UnitSelectionChangedCommand = new DelegateCommand(Range2UnitSelectionChanged);

            this.AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
             
            // Both correction handlers take an object parameter, so they are wrapped as
            // Action<object>; neither handler reads the parameter.
            this.AltitudeDifferenceCorrectionCommand = new DelegateCommand(new Action<object>(this.NewAltitudeDifferenceCorrection));

            this.FlowmeterCorrectionCommand = new DelegateCommand(new Action<object>(this.FlowmeterCorrection));

            this.SafeValueChangedCommand = new DelegateCommand(SafeValueChanged);

            // The second delegate is the can-execute check, reading IsEnableEdit each time the
            // command is queried.
            this.EditCalibrationItemsProfileCommand = new DelegateCommand(this.EditCalibrationItemsProfile, () => this.IsEnableEdit);
            #endregion

            // All picker lists are filled here, before any record method runs, because record
            // setup takes index 0 of these lists or matches IDs in them.
            this.UUTRangeUnit = PressureUnit.GetPressureUnitValues();

            this.FlowmeterUUTRangeUnit = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();

            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();

            //工作介质
            this.WorkMediumList = WorkMediumHelper.GetPressureRegulatorData();

            //压力敏感元件类型
            this.PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();

            // References the global density collection directly; if it is empty, every
            // FirstOrDefault over it below yields a null density.
            this.MediumDensityListList = GlobalParam.Instance.PressureRegulatorWithFlowmeter.FlowMediumDensity.MediumDensityList;

            //高、低压等级列表
            this.InitializeAccuracyList();
        }
        #endregion        


        #region Function

        /// <summary>
        /// Sets up a brand-new record. It fills UUT defaults unless earlier data was found, builds
        /// a profile from the UUT ranges, copies industry norms, resets certificate, dates, audit
        /// and upload fields, and creates the as-found data. Order matters: grades are rebound
        /// after InitializeAccuracyList recreates the list, the due date needs CalIntervalValue
        /// from InitializeCalibrationInterval, and InitializeData reads the UUT and profile set
        /// earlier.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);           
            // A blank info object is put in place first so that the defaults and the checks after
            // the if have a PressureRegulatorWithFlowmeterInfo to work on.
            CalRecord.UUTInfo = new PressureRegulatorWithFlowmeterInfo();
            PressureRegulatorWithFlowmeterInfo UUT;

            // Defaults are written only when GetLastTimeCalibrationData returns false for this UUT
            // type and configuration ID; otherwise the UUT info as it stands after that call is
            // kept.
            if (!base.GetLastTimeCalibrationData(base.CalRecord.UUTConfiguration.UUTTypeID, base.CalRecord.UUTConfiguration.ID))
            {
                this.CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                this.CalRecord.UUTInfo.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                this.CalRecord.UUTInfo.UUTName = string.Empty;
                this.CalRecord.UUTInfo.FactoryNo = string.Empty;

                #region 当校验记录为新建的时候,初始化UUT信息 
                UUT = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;
                if (this.ServiceConditionList != null && this.ServiceConditionList.Count > 0)
                {
                    // Picks the entry whose ID equals the global default condition's ID; null if
                    // none matches.
                    UUT.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault<ServiceConditionType>();
                }

                if (this.AccuracyList != null && this.AccuracyList.Count > 0)
                {
                    // Both gauges start at the first grade in AccuracyList.
                    UUT.Accuracy = this.AccuracyList[0];
                    UUT.Accuracy2 = this.AccuracyList[0];
                }

                if (this.WorkMediumList != null && this.WorkMediumList.Count > 0)
                {
                    UUT.WorkMeidum = this.WorkMediumList[0];
                }


                if (this.PressureSensorTypeList != null && this.PressureSensorTypeList.Count > 0)
                {
                    UUT.SensorType = this.PressureSensorTypeList[0];
                }

                // The default high range is 0 to 25 MPa and the low range 0 to 2.5 MPa; each
                // range-level Unit follows a lower bound's unit.
                UUT.Range.Down.P = 0;
                UUT.Range.Down.Unit = PressureUnit.MPa;
                UUT.Range.Up.P = 25;
                UUT.Range.Up.Unit = PressureUnit.MPa;
                UUT.Range.Unit = UUT.Range.Down.Unit;

                UUT.Range2.Down.P = 0;
                UUT.Range2.Down.Unit = PressureUnit.MPa;
                UUT.Range2.Up.P = 2.5;
                UUT.Range2.Up.Unit = PressureUnit.MPa;
                // Range2.Unit is taken from Range.Down.Unit; both are MPa here, so the result is
                // the same as using Range2's own bound.
                UUT.Range2.Unit = UUT.Range.Down.Unit;

                // Derives the resolutions from the default ranges and grades just set.
                UUT.GetResolution();

                UUT.EstimatedAccuracy = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy;
                UUT.EstimatedAccuracy2 = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy;

                UUT.ExtendInfo = new PressureRegulatorWithFlowmeterExtendInfo();
                // Each flowmeter starts with an input signal of 0 to 15 in the first
                // instantaneous-output signal unit, tolerance selection 1 and the first listed
                // medium density; the second flowmeter is switched on by default.
                UUT.ExtendInfo.Flowmeter1Info.InputSignalL = 0;//信号下限
                UUT.ExtendInfo.Flowmeter1Info.InputSignalU = 15;//信号上限
                UUT.ExtendInfo.Flowmeter1Info.InputSignalUnitObject = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList()[0];//信号单位
                UUT.ExtendInfo.Flowmeter1Info.ToleranceLevelSelectedItem = 1;//误差限选择
                UUT.ExtendInfo.Flowmeter1Info.Density = MediumDensityListList.FirstOrDefault<MetrologyBase.FlowTransferMediumDensity>();//传递介质的密度

                UUT.ExtendInfo.IsIncludeFlowmeter2 = true;//是否包含第二个流量计

                UUT.ExtendInfo.Flowmeter2Info.InputSignalL = 0;//信号下限
                UUT.ExtendInfo.Flowmeter2Info.InputSignalU = 15;//信号上限
                UUT.ExtendInfo.Flowmeter2Info.InputSignalUnitObject = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList()[0];//信号单位
                UUT.ExtendInfo.Flowmeter2Info.ToleranceLevelSelectedItem = 1;//误差限选择
                UUT.ExtendInfo.Flowmeter2Info.Density = MediumDensityListList.FirstOrDefault<MetrologyBase.FlowTransferMediumDensity>();//传递介质的密度

                UUT.FlowmeterEstimatedAccuracy = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultFlowmeterEstimatedAccuracy;

                this.CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
                #endregion
            }

            // Read again after the if so that one path serves both the default case and the case
            // where earlier data was kept.
            UUT = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            // A UUT with no SafeValve value gets true, and the safe valve panel is shown for every
            // new record.
            if (UUT != null && !UUT.SafeValve.HasValue)
                UUT.SafeValve = true;

            IsShowSafeValve = true;

            // Clears any carried-over degrade state, so a new record starts from its chosen grades
            // with no cancel-degrade option.
            UUT.OriginalAccuracy = UUT.OriginalAccuracy2 = null;
            // Empty ranges are the fallback; each is replaced from the UUT below, and set points
            // are divided only for ranges that end up non-empty.
            PressureRange UUT_HighRange = PressureRange.Empty;
            PressureRange UUT_LowRange = PressureRange.Empty;
            VolFlowRange flowRange1 = VolFlowRange.Empty;
            VolFlowRange flowRange2 = VolFlowRange.Empty;
            if (UUT != null)
            {
                UUT_HighRange = UUT.Range;
                if (UUT.Range2 == null)
                {
                    UUT.Range2 = PressureRange.Empty;
                }
                UUT_LowRange = UUT.Range2;
                // Null signal bounds become 0 through GetValueOrDefault, so a flowmeter without
                // bounds gets a 0 to 0 range.
                double flowL1 = UUT.ExtendInfo.Flowmeter1Info.InputSignalL.GetValueOrDefault();
                double flowU1 = UUT.ExtendInfo.Flowmeter1Info.InputSignalU.GetValueOrDefault();
               flowRange1 = new VolFlowRange(flowL1,flowU1,UUT.ExtendInfo.Flowmeter1Info.InputSignalUnitObject);

                double flowL2 = UUT.ExtendInfo.Flowmeter2Info.InputSignalL.GetValueOrDefault();
                double flowU2 = UUT.ExtendInfo.Flowmeter2Info.InputSignalU.GetValueOrDefault();
                 flowRange2 = new VolFlowRange(flowL2, flowU2, UUT.ExtendInfo.Flowmeter2Info.InputSignalUnitObject);
            }
           
            // One cycle and the global set point count for every part. InitializeData later
            // replaces CalRecord.TestConfiguration.Profile with the result of InitializeProfile.
            CalRecord.TestConfiguration.Profile = new PressureRegulatorWithFlowmeterCalibrationProfile
            {
                Cycles = 1,
                SetPointNumber = GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumber,
                Range = UUT_HighRange,
                DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,

                Cycles2 = 1,
                SetPointNumber2 = GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumber,
                Range2 = UUT_LowRange,
                IsIgnoreLowPressureGauge = UUT.IgnoreLowPressureGauge(),

                CyclesFlowmeter1 = 1,
                SetPointNumberFlowmeter1 = GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumber,
                FlowRange1 = flowRange1,

                CyclesFlowmeter2 = 1,
                SetPointNumberFlowmeter2 = GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumber,
                FlowRange2 = flowRange2
            };

            // The low gauge and flowmeter divisions belong to the regulator profile type, hence
            // the casts. The flowmeter calls pass null where InitializeProfile passes the UUT
            // configuration.
            if (!UUT_HighRange.IsEmpty())
                CalRecord.TestConfiguration.Profile.AutoDivideSetPoints(); 

            if (!UUT_LowRange.IsEmpty())
            {
                (CalRecord.TestConfiguration.Profile as PressureRegulatorWithFlowmeterCalibrationProfile).AutoDivideLowPressureGaugeSetPoints();
            }

          
            if (!flowRange1.IsEmpty())
            {
                (CalRecord.TestConfiguration.Profile as PressureRegulatorWithFlowmeterCalibrationProfile).AutoDivideFlowmeter1SetPoints(null);
            }

            if (!flowRange2.IsEmpty())
            {
                (CalRecord.TestConfiguration.Profile as PressureRegulatorWithFlowmeterCalibrationProfile).AutoDivideFlowmeter2SetPoints(null);
            }

            // Densities are reset to the first list entry even when earlier data was kept, and the
            // profile's SMDensity starts from the same entry.
            UUT.ExtendInfo.Flowmeter1Info.Density = MediumDensityListList.FirstOrDefault<MetrologyBase.FlowTransferMediumDensity>();
            UUT.ExtendInfo.Flowmeter2Info.Density = MediumDensityListList.FirstOrDefault<MetrologyBase.FlowTransferMediumDensity>();
            
            (CalRecord.TestConfiguration.Profile as PressureRegulatorWithFlowmeterCalibrationProfile).SMDensity = MediumDensityListList.FirstOrDefault<MetrologyBase.FlowTransferMediumDensity>();

            #region 校验规范

            // Norms are rebuilt from the UUT configuration each time; the first norm supplies the
            // code and name stored on the record.
            this.CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

            for (int i = 0; i < this.CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm tIndustryNorm = new SerializableIndustryNorm(this.CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                this.CalRecord.CalibrationInfo.IndustryNormList.Add(tIndustryNorm);//校验依据
            }

            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            #endregion

            #region 校准记录信息
            // t_UUT and UUT refer to the same object. InitializeAccuracyList then creates new
            // PressureAccuracy objects, so the grades below are rebound to entries with an equal
            // FSPercent.
            PressureRegulatorWithFlowmeterInfo t_UUT = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            //压力等级信息初始化
            this.InitializeAccuracyList();

            //工作介质
            if (string.IsNullOrEmpty(t_UUT.WorkMeidum))
                t_UUT.WorkMeidum = WorkMediumList[0];

            //准确度等级
            if (UUT.Accuracy != null)
            {
                // A stored grade whose FSPercent is not in the list becomes null here. The null
                // checks that follow then set it to the first entry; for example, a grade of 0.6
                // against a list without 0.6 ends as AccuracyList[0].
                UUT.Accuracy = (this.AccuracyList != null && this.AccuracyList.Count > 0) ?
                    this.AccuracyList.Where(t => t.FSPercent == t_UUT.Accuracy.FSPercent).FirstOrDefault<PressureAccuracy>() :
                    this.AccuracyList[0];
            }

            if (t_UUT.Accuracy2 != null)
            {
                t_UUT.Accuracy2 = (this.AccuracyList != null && this.AccuracyList.Count > 0) ?
                    this.AccuracyList.Where(t => t.FSPercent == t_UUT.Accuracy2.FSPercent).FirstOrDefault<PressureAccuracy>() :
                    this.AccuracyList[0];
            }


            if (t_UUT.Accuracy == null)
            {
                t_UUT.Accuracy = (this.AccuracyList != null && this.AccuracyList.Count > 0) ?
                                       this.AccuracyList[0] : t_UUT.Accuracy;
            }

            if (t_UUT.Accuracy2 == null)
            {
                t_UUT.Accuracy2 = (this.AccuracyList != null && this.AccuracyList.Count > 0) ?
                                       this.AccuracyList[0] : t_UUT.Accuracy;
            }
            //使用条件
            t_UUT.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            //分度值
            t_UUT.GetResolution();

            // The record number is derived from the calibration and UUT info. The certificate
            // number is cleared so the new record does not reuse one.
            SetRecordNo(this.CalRecord.CalibrationInfo, this.CalRecord.UUTInfo);

            this.CalRecord.CalibrationInfo.CertificateNo = "";

            // Must run before the due date line, which reads CalIntervalValue.Value.
            this.InitializeCalibrationInterval();

            this.CalRecord.CalibrationInfo.CalibrationDate = System.DateTime.Now;

            this.CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();

            // The due date is computed from the current time, the interval value and its date
            // type.
            this.CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(this.CalRecord.CalibrationInfo.CalibrationDate, this.CalRecord.CalibrationInfo.CalIntervalValue.Value, this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject);

            this.CalRecord.CalibrationInfo.VerificationDate = null;

            this.CalRecord.CalibrationInfo.ReceivedDate = this.CalRecord.UUTInfo.ReceivedDate;

            // Fills the environment fields of the calibration info.
            GlobalDAO.GetEnvironmentInfo(this.CalRecord.CalibrationInfo);

            this.CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureRegulatorWithFlowmeter.WordsOfCertificate;

            // The verifier is the logged-in user. Audit and upload fields are cleared, so a record
            // built from earlier data starts unaudited and not uploaded.
            this.CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            this.CalRecord.CalibrationInfo.Auditor = null;
            this.CalRecord.CalibrationInfo.AuditStatus = null;
            this.CalRecord.CalibrationInfo.UploadStatus = null;
            this.CalRecord.CalibrationInfo.UploadDate = null;
            // The laboratory defaults from the user's NewUserID.
            this.CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            //校准项目配置
            this.CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList);

            //业务类型
            this.CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

            // The fee comes from the UUT info.
            this.CalRecord.CalibrationInfo.CalFee = this.CalRecord.UUTInfo.CalFee;
   
            #endregion

            #region 校准数据

            //压力校准
            this.CalRecord.AsFoundData = new JJF1328_2011_WithFlowmeter_TestData(
                this.CalRecord.UUTInfo,
                this.CalRecord.TestConfiguration.Profile,
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy);

            //校准类型
            this.CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            // With true, InitializeData builds a new test data object and keeps only the DataType
            // of the one passed in, so the object created above serves to carry
            // TestDataType.AsFound. The same call divides the profile and initializes every part
            // and the calibration items.
            this.CalRecord.AsFoundData = this.InitializeData(this.CalRecord.AsFoundData, true);
            #endregion

            #region 注册业务逻辑

            // The handlers are created after the record is prepared and hold this CalRecord and
            // View.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, View);

            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, this.CalRecord, View);
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, this.CalRecord, View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);

            base.ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, this.CalRecord, View,this.CalRecord.UUTConfiguration.UUTTypeID);
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWPRESSUREREGULATORWITHFLOWMETERCALRECORD");
            #endregion
        }

        /// <summary>
        /// Loads a stored record for editing. It repairs a missing test configuration, business
        /// type and norm fields, rebuilds unit objects from stored unit names, and points grades,
        /// densities and service condition at instances from this view model's lists. Existing test
        /// data is kept; it only gets the current UUT info and is marked as calculated.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            base.IsNew = false;
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITPRESSUREREGULATORWITHFLOWMETERCALRECORD");
            this.CalRecord = record;

            // A record stored without a test configuration gets a bare one linked back to itself,
            // with a base profile.
            if (this.CalRecord.TestConfiguration == null)
            {
                this.CalRecord.TestConfiguration = new Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
                this.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { this.CalRecord };
                this.CalRecord.TestConfiguration.Configuration = this.CalRecord.UUTConfiguration;
                this.CalRecord.TestConfiguration.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                this.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }


            // An Unknow business type falls back to Calibration.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            PressureRegulatorWithFlowmeterInfo pinfo = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;

            // A stored grade missing from the global list gets its own entry appended to
            // AccuracyList, so the loop below can bind to it. If both gauges share the same
            // missing FSPercent, it is appended twice.
            if (!GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy.AccuracyList.Contains(pinfo.Accuracy.FSPercent))
            {
                PressureAccuracy tAccuracy = new PressureAccuracy();
                tAccuracy.FSPercent = pinfo.Accuracy.FSPercent;

                tAccuracy.Type = AccuracyType.VerificationLevel;
                this.AccuracyList.Add(tAccuracy);
            }

            if (!GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy.AccuracyList.Contains(pinfo.Accuracy2.FSPercent))
            {
                PressureAccuracy tAccuracy = new PressureAccuracy();
                tAccuracy.FSPercent = pinfo.Accuracy2.FSPercent;

                tAccuracy.Type = AccuracyType.VerificationLevel;
                this.AccuracyList.Add(tAccuracy);
            }


            // Unit objects are rebuilt from the stored SUnit strings, and the range-level Unit
            // follows the lower bound.
            pinfo.Range.Down.Unit = MetrologyBase.Unit.GetUnit(pinfo.Range.Down.SUnit);
            pinfo.Range.Up.Unit = MetrologyBase.Unit.GetUnit(pinfo.Range.Up.SUnit);
            pinfo.Range.Unit = pinfo.Range.Down.Unit;

            // The low range is rebuilt only when the low gauge is not ignored; a null
            // IsIgnoreLowPressureGauge counts as not ignored.
            if (!pinfo.IsIgnoreLowPressureGauge.GetValueOrDefault())
            {
                pinfo.Range2.Down.Unit = MetrologyBase.Unit.GetUnit(pinfo.Range2.Down.SUnit);
                pinfo.Range2.Up.Unit = MetrologyBase.Unit.GetUnit(pinfo.Range2.Up.SUnit);
                pinfo.Range2.Unit = pinfo.Range2.Down.Unit;
            }

            // Later matches overwrite earlier ones, so when FSPercent values repeat, the last
            // matching entry wins.
            for (int i = 0; i < this.AccuracyList.Count; i++)
            {
                if (pinfo.Accuracy.FSPercent == this.AccuracyList[i].FSPercent)
                {
                    pinfo.Accuracy = this.AccuracyList[i];
                }
                if (pinfo.Accuracy2.FSPercent == this.AccuracyList[i].FSPercent)
                {
                    pinfo.Accuracy2= this.AccuracyList[i];
                }
            }

            // Densities are matched on MolecularFormula; with no match the density becomes null.
            pinfo.ExtendInfo.Flowmeter1Info.Density = MediumDensityListList
                .FirstOrDefault<MetrologyBase.FlowTransferMediumDensity>(e => e.MolecularFormula.Equals(pinfo.ExtendInfo.Flowmeter1Info.Density.MolecularFormula));
            pinfo.ExtendInfo.Flowmeter2Info.Density = MediumDensityListList
                .FirstOrDefault<MetrologyBase.FlowTransferMediumDensity>(e => e.MolecularFormula.Equals(pinfo.ExtendInfo.Flowmeter2Info.Density.MolecularFormula));

            // The first entry with the same ID wins.
            for (int i = 0; i < this.ServiceConditionList.Count; i++)
            {
                if (pinfo.ServiceCondition.ID == this.ServiceConditionList[i].ID)
                {
                    pinfo.ServiceCondition = this.ServiceConditionList[i];
                    break;
                }
            }


            // A condition still Unknown falls back to the entry for the global default condition.
            if (pinfo.ServiceCondition == ServiceConditionType.Unknown && this.ServiceConditionList != null)
                pinfo.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault<ServiceConditionType>();

            if (string.IsNullOrEmpty(pinfo.WorkMeidum))
                pinfo.WorkMeidum = WorkMediumList[0];

            //工作精确度等级是否降一级
            if (pinfo.OriginalAccuracy != null)
            {
                // A stored original grade means the gauge was degraded, so the cancel option is
                // shown; the low gauge is handled the same way below.
                IsShowCancelDegrade = true;
            }

            //工作精确度等级是否降一级
            if (pinfo.OriginalAccuracy2 != null)
            {
                IsShowCancelDegrade2 = true;
            }

            //标题
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITPRESSUREREGULATORWITHFLOWMETERCALRECORD");

            //安全阀
            IsShowSafeValve = pinfo != null && pinfo.SafeValve.HasValue;

            // Each existing dataset gets the current UUT info, and IsCalculation records that
            // results exist.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.CalibrationInfo.IsCalculation = true;
            }

            // Stored no-pass text opens the no-pass panel.
            if (!string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent))
            {
                IsShowNoPassExpander = true;
                IsShowNoPassContent = true;
            }

            #region 注册业务逻辑

            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, View);
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, this.CalRecord, View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, this.CalRecord, View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);

            base.ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, this.CalRecord, View,this.CalRecord.UUTConfiguration.UUTTypeID);

            #endregion
        }

        /// <summary>
        /// Runs on view activation. It rebinds service condition and both grades to list entries by
        /// ID and FSPercent (null when none match), hands the global grades to each dataset and
        /// records which datasets exist. Only after base.FormLoad does it initialize calibration
        /// items for both datasets.
        /// </summary>
        public override void FormLoad()
        {
            PressureRegulatorWithFlowmeterInfo t_UUT = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            if (t_UUT != null)
            {
                t_UUT.ServiceCondition = ServiceConditionList.Where(t => t.ID == t_UUT.ServiceCondition.ID).FirstOrDefault<ServiceConditionType>();

                t_UUT.Accuracy = AccuracyList.Where(t => t.FSPercent == t_UUT.Accuracy.FSPercent).FirstOrDefault<PressureAccuracy>();
                t_UUT.Accuracy2 = AccuracyList.Where(t => t.FSPercent == t_UUT.Accuracy2.FSPercent).FirstOrDefault<PressureAccuracy>();
            }

            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;

            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;


            base.FormLoad();

            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// The calculation method is copied from global parameters right before each calculation.
        /// </summary>
        protected override void Calculate()
        {
            //显示、重绘之前刷新，重新设置计算方式
            RefreshCalculationMethod();

            base.Calculate();
        }

        /// <summary>
        /// After a successful base calculation, this updates the no-pass panel and the degrade
        /// options. As-left data decides when present, otherwise as-found.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool result = base.Calculate(isShowMessage);

            if (result)
            {
                // The panel opens when there is no-pass text or the user edited it, and the
                // content flag follows the expander.
                IsShowNoPassExpander = !string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent) || this.CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;

                JJF1328_2011_WithFlowmeter_TestData tData;
                if (this.CalRecord.AsLeftData != null)
                {
                    tData = this.CalRecord.AsLeftData as JJF1328_2011_WithFlowmeter_TestData;
                }
                else
                {
                    tData = this.CalRecord.AsFoundData as JJF1328_2011_WithFlowmeter_TestData;
                }

                // Each degrade option shows when its gauge's part exists and fails; for example, a
                // failing high part and passing low part give IsShowDegrade true and
                // IsShowDegrade2 false.
                IsShowDegrade = tData.HighTestData != null && !tData.HighTestData.GetIsDataCalcPass();
                IsShowDegrade2 = tData.LowTestData != null && !tData.LowTestData.GetIsDataCalcPass();
            }


            return result;
        }

        /// <summary>
        /// After base saving, each existing part of both datasets applies its numerical symbol
        /// settings.
        /// </summary>
        protected override void OnSaving()
        {
            base.OnSaving();

            if (this.CalRecord.AsFoundData != null)
            {
                JJF1328_2011_WithFlowmeter_TestData t_Data = this.CalRecord.AsFoundData as JJF1328_2011_WithFlowmeter_TestData;
                if (t_Data.HighTestData != null)
                    t_Data.HighTestData.ApplyNumericalSymbolSettings();

                if (t_Data.LowTestData != null)
                    t_Data.LowTestData.ApplyNumericalSymbolSettings();

                if (t_Data.Flowmeter1TestData != null)
                    t_Data.Flowmeter1TestData.ApplyNumericalSymbolSettings();

                if (t_Data.Flowmeter2TestData != null)
                    t_Data.Flowmeter2TestData.ApplyNumericalSymbolSettings();
            }

            if (this.CalRecord.AsLeftData != null)
            {
                JJF1328_2011_WithFlowmeter_TestData t_Data = this.CalRecord.AsLeftData as JJF1328_2011_WithFlowmeter_TestData;
                if (t_Data.HighTestData != null)
                    t_Data.HighTestData.ApplyNumericalSymbolSettings();

                if (t_Data.LowTestData != null)
                    t_Data.LowTestData.ApplyNumericalSymbolSettings();

                if (t_Data.Flowmeter1TestData != null)
                    t_Data.Flowmeter1TestData.ApplyNumericalSymbolSettings();

                if (t_Data.Flowmeter2TestData != null)
                    t_Data.Flowmeter2TestData.ApplyNumericalSymbolSettings();
            }
        }
        #region 数据计算，各类改变刷新数据显示业务逻辑

        #region 重新设置计量方式
        /// <summary>
        /// Copies the global calculation method onto each part, and the not-tapped method onto
        /// pressure parts only. Null datasets and other data types are skipped by the is pattern.
        /// </summary>
        private void RefreshCalculationMethod()
        {
            var dataList = new List<TestDataBase>() { this.CalRecord.AsLeftData, this.CalRecord.AsFoundData };

            foreach (var item in dataList)
            {
                if (item is JJF1328_2011_WithFlowmeter_TestData uutData)
                {
                    if (uutData.LowTestData != null)
                    {
                        uutData.LowTestData.CalculationMethod = GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethod;
                        uutData.LowTestData.CalculationMethodAboutNotTappedValue = GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethodAboutNotTappedValue;
                    }

                    if (uutData.HighTestData != null)
                    {
                        uutData.HighTestData.CalculationMethod = GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethod;
                        uutData.HighTestData.CalculationMethodAboutNotTappedValue = GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethodAboutNotTappedValue;
                    }

                    if (uutData.Flowmeter1TestData != null)
                    {
                        uutData.Flowmeter1TestData.CalculationMethod = GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethod;
                    }

                    if (uutData.Flowmeter2TestData != null)
                    {
                        uutData.Flowmeter2TestData.CalculationMethod = GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethod;
                    }
                }
            }
        }
        #endregion
        #region 降级

        /// <summary>
        /// Steps the high gauge down through AccuracyList until a calculation passes. The original
        /// grade is saved first; at each index where Accuracy equals the entry, it moves to the
        /// next entry and recalculates. With grades a, b, c and Accuracy a, i=0 sets b; if b still
        /// fails, i=1 sets c; if c fails, the loop ends and the failure path restores a. Starting
        /// at the last entry, the loop only recalculates and ends in failure.
        /// </summary>
        public override void Degrade()
        {
            PressureRegulatorWithFlowmeterInfo t_UUT = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            t_UUT.OriginalAccuracy = t_UUT.Accuracy;
            
            for (int i = 0; i < this.AccuracyList.Count - 1; i++)
            {
                if (t_UUT.Accuracy == this.AccuracyList[i])
                {
                    t_UUT.Accuracy = this.AccuracyList[i + 1];
                }

                this.Calculate(false);

                // Calculate(false) recomputes IsShowDegrade, so false means the current grade now
                // passes.
                if (!this.IsShowDegrade)
                {
                    this.IsShowCancelDegrade = true;
                    // On Yes, base.CancelDegrade is called instead of this class's override,
                    // because the override would restore the original grade through
                    // CancelDegradeNotSave. On any other answer, the grade is restored.
                    if (Cal2.Wpf.ModuleBase.ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), t_UUT.Accuracy)) != MessageBoxResult.Yes)
                    {
                        this.IsShowCancelDegrade = false;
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
            
            Cal2.Wpf.ModuleBase.ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));

            CancelDegradeNotSave();
        }

        /// <summary>
        /// Restores the original grade and recalculates, then runs the base handling.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();

            base.CancelDegrade();
        }

        /// <summary>
        /// Restores Accuracy from OriginalAccuracy and clears it; a null original leaves Accuracy
        /// null. Recalculates afterwards.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            PressureRegulatorWithFlowmeterInfo t_UUT = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            t_UUT.Accuracy = t_UUT.OriginalAccuracy;
            t_UUT.OriginalAccuracy = null;

            this.IsShowCancelDegrade = false;

            this.Calculate(false);
        }

        /// <summary>
        /// Same stepping as Degrade, for the low gauge through Accuracy2, OriginalAccuracy2 and
        /// IsShowDegrade2.
        /// </summary>
        public override void Degrade2()
        {
            PressureRegulatorWithFlowmeterInfo t_UUT = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            t_UUT.OriginalAccuracy2 = t_UUT.Accuracy2;

            for (int i = 0; i < this.AccuracyList.Count - 1; i++)
            {
                if (t_UUT.Accuracy2 == this.AccuracyList[i])
                {
                    t_UUT.Accuracy2 = this.AccuracyList[i + 1];
                }

                this.Calculate(false);

                if (!this.IsShowDegrade2)
                {
                    this.IsShowCancelDegrade2 = true;
                    if (Cal2.Wpf.ModuleBase.ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), t_UUT.Accuracy2)) != MessageBoxResult.Yes)
                    {
                        this.IsShowCancelDegrade2 = false;
                        CancelDegradeNotSave2();
                    }
                    else
                    {
                        IsShowDegrade2 = false;
                        base.CancelDegrade2();
                    }

                    return;
                }
            }

            Cal2.Wpf.ModuleBase.ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));

            CancelDegradeNotSave2();
        }

        public override void CancelDegrade2()
        {
            CancelDegradeNotSave2();

            base.CancelDegrade2();
        }

        /// <summary>
        /// Low gauge counterpart of CancelDegradeNotSave.
        /// </summary>
        private void CancelDegradeNotSave2()
        {
            PressureRegulatorWithFlowmeterInfo t_UUT = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            t_UUT.Accuracy2 = t_UUT.OriginalAccuracy2;
            t_UUT.OriginalAccuracy2 = null;

            this.IsShowCancelDegrade2 = false;
            this.Calculate(false);
        }
        #endregion

        #region New校准
        /// <summary>
        /// After the base work, hides the no-pass panel and copies the global calibration mode flag
        /// onto the record.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
            IsShowNoPassExpander = false;

            this.CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }
        #endregion

        #region New校准项目

        /// <summary>
        /// Lets the user edit set points on a clone of the current profile through
        /// UUTCalProfileHelper. On confirmation, the clone becomes the profile of every part of
        /// both datasets, which are then reinitialized. Cancelling, or having no test data or UUT
        /// info, leaves the current profile untouched.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (this.CalRecord.TestData == null)
                return;

            PressureRegulatorWithFlowmeterInfo tinfo = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;

            CalibrationProfileBase newProfile = this.CalRecord.TestData.Profile.Clone() as PressureRegulatorWithFlowmeterCalibrationProfile;

            if (this.CalRecord.UUTInfo == null)
            {
                return;
            }

            var uut = this.CalRecord.UUTInfo.ConvertToUUT();
            var isInitProfile = true;
            // A record already calculated with a pass or fail result opens the helper with
            // isInitProfile false.
            if (CalRecord.CalibrationInfo != null && (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass) && CalRecord.CalibrationInfo.IsCalculation)
            {
                isInitProfile = false;
            }
            var uutProe = new UUTCalProfileHelper(uut, newProfile, true, isInitProfile, MyViewWindow, "");
            if (!uutProe.IsOK)
            {
                return;
            }
            newProfile = uutProe.Profile;
            // IsCalculate is true, so a TappedChanges item, when present, is set to
            // JoinCalibration. Each pressure part below gets InCalibration and
            // IsCheckTappedChanges true.
            var IsCalculate = true;
            CalibrationItem item = this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").FirstOrDefault();
            if (IsCalculate && item != null)
             item.SelectedStatus = CalibrationItemConfig.JoinCalibration;
            else if (item != null)
                item.SelectedStatus = CalibrationItemConfig.NeverCalibration;
            // Clearing IsCalculation makes later checks, including the one above, treat the record
            // as not calculated.
            this.CalRecord.CalibrationInfo.IsCalculation = false;

            if (this.CalRecord.AsLeftData != null)
            {
                // The same profile object is assigned to the dataset and each of its parts.
                this.CalRecord.AsLeftData.Profile = newProfile;

                //压力部分
                JJF1328_2011_WithFlowmeter_TestData t_Data = this.CalRecord.AsLeftData as JJF1328_2011_WithFlowmeter_TestData;

                if (t_Data.HighTestData != null)
                {
                    t_Data.HighTestData.Profile = newProfile;
                    t_Data.HighTestData.TestItemOfTappedChanges = IsCalculate ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                    t_Data.HighTestData.IsCheckTappedChanges = IsCalculate;
                }

                if (t_Data.LowTestData != null)
                {
                    t_Data.LowTestData.Profile = newProfile;
                    t_Data.LowTestData.TestItemOfTappedChanges = IsCalculate ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                    t_Data.LowTestData.IsCheckTappedChanges = IsCalculate;
                }

                //流量部分
                if (t_Data.Flowmeter1TestData != null)
                {
                    t_Data.Flowmeter1TestData.Profile = newProfile;
                }

                if (t_Data.Flowmeter2TestData != null)
                {
                    t_Data.Flowmeter2TestData.Profile = newProfile;
                }


                // Reinitializes the parts, rebinds their data and makes this profile the record's
                // profile.
                InitilizeProfile(this.CalRecord.AsLeftData);
            }

            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.Profile = newProfile;

                //压力部分
                JJF1328_2011_WithFlowmeter_TestData t_Data = this.CalRecord.AsFoundData as JJF1328_2011_WithFlowmeter_TestData;

                if (t_Data.HighTestData != null)
                {
                    t_Data.HighTestData.Profile = newProfile;
                    t_Data.HighTestData.TestItemOfTappedChanges = IsCalculate ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                    t_Data.HighTestData.IsCheckTappedChanges = IsCalculate;
                }

                if (t_Data.LowTestData != null)
                {
                    t_Data.LowTestData.Profile = newProfile;
                    t_Data.LowTestData.TestItemOfTappedChanges = IsCalculate ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                    t_Data.LowTestData.IsCheckTappedChanges = IsCalculate;
                }

                //流量部分
                if (t_Data.Flowmeter1TestData != null)
                {
                    t_Data.Flowmeter1TestData.Profile = newProfile;
                }

                if (t_Data.Flowmeter2TestData != null)
                {
                    t_Data.Flowmeter2TestData.Profile = newProfile;
                }

                InitilizeProfile(this.CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// Opens the item settings dialog on CalibrationItemList. On OK, the flag makes
        /// InitialTestItem reapply items even to saved data, and it is cleared right afterwards.
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            // The dialog gets the list together with the current IsEnableEdit; InitialTestItem
            // explains which item objects the list holds.
            EditCalibrationItemListViewModel t_EditDeviceViewModel = new EditCalibrationItemListViewModel(this.CalibrationItemList, this.IsEnableEdit);
            bool? Isok = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", t_EditDeviceViewModel, this.MyViewWindow);
            if (Isok == true)
            {
                IsManualInitialTestItem = true;
                this.ServiceConditionSelectionChanged();
                IsManualInitialTestItem = false;
            }
        }
        #endregion

        /// <summary>
        /// Recreates AccuracyList with one VerificationLevel entry per global grade, in global
        /// order. Earlier objects are dropped, so anything holding an old entry must be rebound by
        /// FSPercent, as the record setup methods do.
        /// </summary>
        private void InitializeAccuracyList()
        {


            this.AccuracyList = new ObservableCollection<PressureAccuracy>();
            var accuracyList = GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < accuracyList.Length; i++)
            {
                PressureAccuracy tAccuracy = new PressureAccuracy();
                tAccuracy.FSPercent = accuracyList[i];
                tAccuracy.Type = AccuracyType.VerificationLevel;
                this.AccuracyList.Add(tAccuracy);
            }

            this.AccuracyGradeCNFlowmeter = GlobalParam.Instance.PressureRegulatorWithFlowmeter.AccuracyFlowmeter.AccuracyList;
        }
        #endregion




        #region 初始化 数据，测量项目，压力修改，初始化压力数据；

        /// <summary>
        /// Rebuilds the record profile from the UUT. It then either replaces data with a new object
        /// (initialAllInfo true) or keeps it, and in both cases resets decimal digits and results.
        /// Only a full rebuild initializes the profile and calibration items of the data.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            PressureRegulatorWithFlowmeterInfo t_uutinfo = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;

            // TestConfiguration.Profile is replaced here; with initialAllInfo false, the data
            // keeps its own Profile.
            this.CalRecord.TestConfiguration.Profile = this.InitializeProfile(t_uutinfo);

            // DataType is read before any replacement, so the new object keeps it.
            TestDataType type = data.DataType;
            if (data != null)
            {
                if (initialAllInfo)
                {
                    data = new JJF1328_2011_WithFlowmeter_TestData(
                        this.CalRecord.UUTInfo,
                        this.CalRecord.TestConfiguration.Profile,
                        GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy);
                }

                JJF1328_2011_WithFlowmeter_TestData t_data = data as JJF1328_2011_WithFlowmeter_TestData;
                data.DataType = type;
                data.AccuracyGrades = GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                if (t_data.HighTestData != null)
                {
                    // Digits come from resolution times the default estimated accuracy, rounded to
                    // 7 places before GetDataDigits; for example, 0.1 times 0.3 gives
                    // 0.030000000000000002, which becomes 0.03. Reference digits are one more than
                    // UUT digits, such as 2 and 3.
                    t_data.HighTestData.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(System.Math.Round((t_uutinfo.Resolution * GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy), 7));
                    t_data.HighTestData.ReferenceDecimalDigits = t_data.HighTestData.UUTDecimalDigits + 1;

                    t_data.HighTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                }

                if (t_data.LowTestData != null)
                {
                    // The low gauge uses Resolution2.
                    t_data.LowTestData.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(System.Math.Round((t_uutinfo.Resolution2 * GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy), 7));
                    t_data.LowTestData.ReferenceDecimalDigits = t_data.LowTestData.UUTDecimalDigits + 1;

                    t_data.LowTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                }

                if (t_data.Flowmeter1TestData != null)
                {
                    // Here the flowmeter parts also use Resolution2.
                    t_data.Flowmeter1TestData.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(System.Math.Round((t_uutinfo.Resolution2 * GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy), 7));
                    t_data.Flowmeter1TestData.ReferenceDecimalDigits = t_data.Flowmeter1TestData.UUTDecimalDigits + 1;

                    t_data.Flowmeter1TestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                }

                if (t_data.Flowmeter2TestData != null)
                {
                    t_data.Flowmeter2TestData.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(System.Math.Round((t_uutinfo.Resolution2 * GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy), 7));
                    t_data.Flowmeter2TestData.ReferenceDecimalDigits = t_data.Flowmeter2TestData.UUTDecimalDigits + 1;

                    t_data.Flowmeter2TestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                }

                // Only the full rebuild reinitializes the parts, their data binding and the
                // calibration items.
                if (initialAllInfo)
                {
                    this.InitilizeProfile(data);
                    this.InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// Makes a new test data object of the given type on a freshly built profile. Unlike
        /// InitializeData, the flowmeter parts here take their digits from the high pressure
        /// gauge's resolution.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            
            PressureRegulatorWithFlowmeterInfo t_uutinfo = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;

            // Same profile rebuild as in InitializeData; it may update the current test data's
            // profile in place.
            this.CalRecord.TestConfiguration.Profile = this.InitializeProfile(t_uutinfo);

            TestDataBase data = new JJF1328_2011_WithFlowmeter_TestData(
                this.CalRecord.UUTInfo,
                this.CalRecord.TestConfiguration.Profile,
                GlobalParam.Instance.PressureRegulatorWithFlowmeter.Accuracy);

            JJF1328_2011_WithFlowmeter_TestData t_data = data as JJF1328_2011_WithFlowmeter_TestData;

            data.DataType = dataType;

            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            if (t_data.HighTestData != null)
            {
                t_data.HighTestData.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(System.Math.Round((t_uutinfo.Resolution * GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy), 7));
                t_data.HighTestData.ReferenceDecimalDigits = t_data.HighTestData.UUTDecimalDigits + 1;

                t_data.HighTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            }

            if (t_data.LowTestData != null)
            {
                t_data.LowTestData.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(System.Math.Round((t_uutinfo.Resolution2 * GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy), 7));
                t_data.LowTestData.ReferenceDecimalDigits = t_data.LowTestData.UUTDecimalDigits + 1;

                t_data.LowTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            }

            if (t_data.Flowmeter1TestData != null)
            {
                t_data.Flowmeter1TestData.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(System.Math.Round((t_uutinfo.Resolution * GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy), 7));
                t_data.Flowmeter1TestData.ReferenceDecimalDigits = t_data.Flowmeter1TestData.UUTDecimalDigits + 1;

                t_data.Flowmeter1TestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            }

            if (t_data.Flowmeter2TestData != null)
            {
                t_data.Flowmeter2TestData.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(System.Math.Round((t_uutinfo.Resolution * GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy), 7));
                t_data.Flowmeter2TestData.ReferenceDecimalDigits = t_data.Flowmeter2TestData.UUTDecimalDigits + 1;

                t_data.Flowmeter2TestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            }

            // The data takes the freshly built profile before InitilizeProfile copies it back to
            // the record.
            data.Profile = this.CalRecord.TestConfiguration.Profile;

            InitilizeProfile(data);

            InitialTestItem(data);

            return data;
        }

        /// <summary>
        /// Only new records are rebuilt; for stored records, the handlers that call this leave test
        /// data unchanged.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            if (base.IsNew)
            {
                if (this.CalRecord.AsFoundData != null)
                {
                    this.CalRecord.AsFoundData = this.InitializeData(this.CalRecord.AsFoundData, initialAllInfo);
                }
                if (this.CalRecord.AsLeftData != null)
                {
                    this.CalRecord.AsLeftData = this.InitializeData(this.CalRecord.AsLeftData, initialAllInfo);
                }
            }
        }

        /// <summary>
        /// Fills CalibrationItemList with items for the UUT's service condition. It initializes the
        /// data's items when the record is new, the data has no ID yet, or the item editor asked
        /// for it. Null data is skipped.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {            
            if (testdata == null)
                return;
            PressureRegulatorWithFlowmeterInfo prInfo = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            if (this.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                // With no record config, the list holds the UUT configuration's items, and the
                // record keeps a binary serialize and deserialize copy, so the record's items are
                // separate objects from those in the list.
                this.CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == prInfo.ServiceCondition));
                this.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)Cal2.Util.SerializerFactory.BinaryDeserialize(null, Cal2.Util.SerializerFactory.BinarySerialize(this.CalibrationItemList).GetBuffer());
            }
            else
            {
                 // With a record config, the list holds the config's own item objects.
                 this.CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == prInfo.ServiceCondition));
            }

            // If no item matches the condition, both the list and the record config are rebuilt
            // from the UUT configuration, replacing the stored config.
            if (this.CalibrationItemList == null || this.CalibrationItemList.Count <= 0)
            {
                this.CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == prInfo.ServiceCondition));
                this.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)Cal2.Util.SerializerFactory.BinaryDeserialize(null, Cal2.Util.SerializerFactory.BinarySerialize(this.CalibrationItemList).GetBuffer());
            }

            var t_TestData = testdata as JJF1328_2011_WithFlowmeter_TestData;
            // A non-regulator data object skips item initialization.
            if (t_TestData != null && (this.IsNew == true || string.IsNullOrEmpty(t_TestData.ID) || this.IsManualInitialTestItem))
            {
                t_TestData.InitialCalibrationItems(this.CalibrationItemList);
            }
        }

        //验证UUT的基本信息
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // Errors are appended to errorMessage, one per line. isok starts from the base result,
            // and any failed check here sets it false.
            bool isok = true;
            isok = base.ValidBaseInfo(ref errorMessage);
            PressureRegulatorWithFlowmeterInfo tInfo = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;

            // Info of another type stops validation at once with a single message.
            if (tInfo == null)
            {
                errorMessage +=
                    LanguageHelper.Instance.GetString("LANG_UUT_GAUGE")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY")
                     + "\r\n";

                return false;
            }

            if (string.IsNullOrEmpty(tInfo.UUTName))
            {
                isok = false;
                errorMessage +=
                    LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY")
                     + "\r\n";
            }

            // An Unknown service condition counts as missing.
            if (tInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                isok = false;
                errorMessage +=
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY")
                     + "\r\n";
            }

            //编号
            if (string.IsNullOrEmpty(tInfo.InnerModule1SN))
            {
                isok = false;
                errorMessage +=
                          LanguageHelper.Instance.GetString("LANG_LABDEVICEQRTYPE_LABDEVICENO_HIGH")
                         + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY")
                         + "\r\n";
            }

            //准确度等级
            if (!tInfo.Accuracy.IsValidAccuracy())
            {
                isok = false;
                errorMessage +=
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE")
                    + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY")
                    + "\r\n";
            }

            //压力范围
            if (double.IsNaN(tInfo.Range.Down.P)
                || double.IsNaN(tInfo.Range.Up.P)
                || tInfo.Range.Unit == null)
            {
                // The high range is checked only for NaN bounds and a missing unit.
                isok = false;
                errorMessage +=
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE")
                    + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY")
                    + "\r\n";
            }

            //分度值
            if (double.IsNaN(tInfo.Resolution) || tInfo.Resolution <= 0)
            {
                isok = false;
                errorMessage +=
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE")
                    + LanguageHelper.Instance.GetString("LANG_UUT_DIVISION")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY")
                    + "\r\n";
            }
           //低压压力协准器
            if (!tInfo.IgnoreLowPressureGauge())
            {
                //编号
                if (string.IsNullOrEmpty(tInfo.InnerModule2SN))
                {
                    // The low gauge is checked only when it is not ignored.
                    isok = false;
                    errorMessage +=
                              LanguageHelper.Instance.GetString("LANG_LABDEVICEQRTYPE_LABDEVICENO_LOW")
                             + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY")
                             + "\r\n";
                }

                //准确度等级
                if (!tInfo.Accuracy2.IsValidAccuracy())
                {
                    isok = false;
                    errorMessage +=
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE")
                        + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY")
                        + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY")
                        + "\r\n";
                }

                // The low range also fails when either bound is positive and the lower bound is
                // not below the upper. So 0 to 0 and 0 to 2.5 pass, while 2.5 to 1 and 1 to 1
                // fail.
                if (double.IsNaN(tInfo.Range2.Down.P)
                    || double.IsNaN(tInfo.Range2.Up.P)
                    || tInfo.Range2.Unit == null
                    || (tInfo.Range2.Down.P > 0 || tInfo.Range2.Up.P > 0) && tInfo.Range2.Down.P >= tInfo.Range2.Up.P)
                {
                    isok = false;
                    errorMessage +=
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE")
                        + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE")
                        + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY")
                        + "\r\n";
                }

                //分度值
                if (double.IsNaN(tInfo.Resolution2) || tInfo.Resolution2 <= 0)
                {
                    isok = false;
                    errorMessage +=
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE")
                        + LanguageHelper.Instance.GetString("LANG_UUT_DIVISION")
                        + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY")
                        + "\r\n";
                }
            }

            return isok;
        }

        /// <summary>
        /// When the current test data already has a regulator profile, that same object is updated
        /// in place: ranges, rated pressures and set points divided with the UUT configuration,
        /// with points trimmed to the rated pressures. Otherwise a new profile is built with
        /// symmetric division, the global set point counts and 3 negative set points per gauge. In
        /// both cases the low gauge is set only when not ignored, and the second flowmeter only
        /// when included.
        /// </summary>
        private PressureRegulatorWithFlowmeterCalibrationProfile InitializeProfile(PressureRegulatorWithFlowmeterInfo pInfo)
        {
            PressureRegulatorWithFlowmeterInfo pri = pInfo;

            // IsTapping applies only when this new object is kept; the reuse branch replaces it.
            PressureRegulatorWithFlowmeterCalibrationProfile tProfile = new PressureRegulatorWithFlowmeterCalibrationProfile { IsTapping = true };

            if (this.CalRecord.TestData != null && this.CalRecord.TestData.Profile != null && this.CalRecord.TestData.Profile is PressureRegulatorWithFlowmeterCalibrationProfile)
            {
                tProfile = this.CalRecord.TestData.Profile as PressureRegulatorWithFlowmeterCalibrationProfile;

                tProfile.Range = pri.Range;
                tProfile.RatedInletPressure = pri.GetRatedInletPressure();
                tProfile.AutoDivideSetPoints(this.CalRecord.UUTConfiguration);
                // Trims set points above the rated inlet pressure and adds it as a point when
                // missing, in the high range's unit name.
                this.ApplyRatedPressureConstraintToPoints(tProfile.Points, tProfile.RatedInletPressure, tProfile.Range?.Unit?.Name);

                tProfile.IsIgnoreLowPressureGauge = pri.IgnoreLowPressureGauge();
                if (!tProfile.IsIgnoreLowPressureGauge)
                {
                    tProfile.Range2 = pri.Range2;
                    tProfile.RatedOutletPressure = pri.GetRatedOutletPressure();
                    tProfile.AutoDivideLowPressureGaugeSetPoints(this.CalRecord.UUTConfiguration);
                    this.ApplyRatedPressureConstraintToPoints(tProfile.Points2, tProfile.RatedOutletPressure, tProfile.Range2?.Unit?.Name);
                }

                //流量信息

                tProfile.FlowRange1 = pri.ExtendInfo.Flowmeter1Info.GetFlowRange();
                // The flow range comes from the first flowmeter's signal info, and set points are
                // redivided without resetting the set point count.
                tProfile.AutoDivideFlowmeter1SetPoints(this.CalRecord.UUTConfiguration);

                tProfile.IsIncludeFlowmeter2 = pri.ExtendInfo.IsIncludeFlowmeter2;
                if (tProfile.IsIncludeFlowmeter2)
                {
                    tProfile.FlowRange2 = pri.ExtendInfo.Flowmeter2Info.GetFlowRange();
                    tProfile.AutoDivideFlowmeter2SetPoints(this.CalRecord.UUTConfiguration);
                }
            }
            else
            {
                tProfile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;

                tProfile.Range = pri.Range;
                tProfile.RatedInletPressure = pri.GetRatedInletPressure();
                tProfile.SetPointNumber = GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumber;
                tProfile.NegativeSetPointNumber = 3;
                tProfile.AutoDivideSetPoints(this.CalRecord.UUTConfiguration);

                tProfile.IsIgnoreLowPressureGauge = pri.IgnoreLowPressureGauge();
                if (!tProfile.IsIgnoreLowPressureGauge)
                {
                    tProfile.Range2 = pri.Range2;
                    tProfile.RatedOutletPressure = pri.GetRatedOutletPressure();
                    tProfile.SetPointNumber2 = GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumber;
                    tProfile.NegativeSetPointNumber2 = 3;
                    tProfile.AutoDivideLowPressureGaugeSetPoints(this.CalRecord.UUTConfiguration);
                }

                //流量信息
                tProfile.FlowRange1 = pri.ExtendInfo.Flowmeter1Info.GetFlowRange();
                tProfile.SetPointNumberFlowmeter1 = GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumberFlowmeter;
                tProfile.AutoDivideFlowmeter1SetPoints(this.CalRecord.UUTConfiguration);

                tProfile.IsIncludeFlowmeter2 = pri.ExtendInfo.IsIncludeFlowmeter2;
                if (tProfile.IsIncludeFlowmeter2)
                {
                    tProfile.FlowRange2 = pri.ExtendInfo.Flowmeter2Info.GetFlowRange();
                    tProfile.SetPointNumberFlowmeter2 = GlobalParam.Instance.PressureRegulatorWithFlowmeter.SetPointNumberFlowmeter;
                    tProfile.AutoDivideFlowmeter2SetPoints(this.CalRecord.UUTConfiguration);
                }
            }

            return tProfile;
        }

        /// <summary>
        /// Trims set points above the rated pressure, adds the rated pressure as a point when none
        /// equals it, then renumbers. With points 0, 5, 10, 15, 20, 25 MPa and a rating of 18, it
        /// removes 20 and 25, appends 18 after 15, and numbers them 1 to 5 in collection order. A
        /// NaN rating or a null or empty list leaves points as they are.
        /// </summary>
        private void ApplyRatedPressureConstraintToPoints(ObservableCollection<CalibrationPointInfo> points, double ratedPressure, string pointUnit)
        {
            if (points == null || points.Count == 0 || double.IsNaN(ratedPressure))
                return;

            var removePoints = points.Where(p => p != null && p.SetPoint > ratedPressure).ToList();
            foreach (var p in removePoints)
            {
                points.Remove(p);
            }

            if (!points.Any(p => p != null && p.SetPoint == ratedPressure))
            {
                // Without a range unit name, the first point carrying a unit supplies it; if none
                // does, no rated point is added, but renumbering still runs.
                var finalUnit = pointUnit;
                if (string.IsNullOrWhiteSpace(finalUnit))
                {
                    finalUnit = points.FirstOrDefault(p => p != null && !string.IsNullOrWhiteSpace(p.Unit))?.Unit;
                }

                if (!string.IsNullOrWhiteSpace(finalUnit))
                {
                    var ratedPoint = new CalibrationPointInfo(ratedPressure, finalUnit);
                    var currentMaxSeq = points.OrderBy(p => p.SequenceNumber).LastOrDefault()?.SequenceNumber ?? 0;
                    ratedPoint.SequenceNumber = currentMaxSeq + 1;
                    points.Add(ratedPoint);
                }
            }

            // Renumbers from 1 in collection order, skipping null entries, and raises the sequence
            // change for each point.
            int seq = 1;
            foreach (var point in points)
            {
                if (point == null)
                    continue;

                point.SequenceNumber = seq++;
                point.RaiseSequenceNumberPropertyChanged(); // 号改变
            }
        }

        /// <summary>
        /// Resets results, reinitializes each part's profile, makes data.Profile the record
        /// profile, rebuilds grouped data and hides the no-pass panel. The low part is skipped when
        /// its gauge is ignored, and the second flowmeter when it is not included.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;

            JJF1328_2011_WithFlowmeter_TestData testData = data as JJF1328_2011_WithFlowmeter_TestData;
            PressureRegulatorWithFlowmeterInfo uut = testData.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            if (testData != null && testData.HighTestData != null)
            {
                testData.HighTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                testData.HighTestData.InitilizeProfile(true);
            }

            if (testData != null && testData.LowTestData != null && !uut.IgnoreLowPressureGauge())
            {
                testData.LowTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                testData.LowTestData.InitilizeProfile(true);
            }

            if (testData != null && testData.Flowmeter1TestData != null)
            {
                testData.Flowmeter1TestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                testData.Flowmeter1TestData.InitilizeProfile(true);
            }

            if (testData != null && testData.Flowmeter2TestData != null && uut.ExtendInfo.IsIncludeFlowmeter2)
            {
                testData.Flowmeter2TestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                testData.Flowmeter2TestData.InitilizeProfile(true);
            }

            // The record's profile now follows the data's.
            CalRecord.TestConfiguration.Profile = data.Profile;

            this.InitialBindingPressureData(testData);

            IsShowNoPassExpander = false;//new、repeat

        }


        /// <summary>
        /// 高压压力量程改变
        /// 是否调整等级，重新初始化数据
        /// </summary>
        public void RangeHighChange()
        {
            // Returns when the high range is missing or empty or its upper bound is not positive.
            PressureRegulatorWithFlowmeterInfo t_HighInfo = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;

            if (t_HighInfo.Range == null || t_HighInfo.Range.IsEmpty() || t_HighInfo.Range.Up.P <= 0 ||
            t_HighInfo.Range == null || t_HighInfo.Range.IsEmpty() || t_HighInfo.Range.Up.P <= 0)
            {
                return;
            }

            // While either degrade option is showing, resolutions are left unchanged.
            if (!this.IsShowDegrade && !this.IsShowDegrade2)
            {
                if (t_HighInfo.Accuracy != null && !double.IsNaN(t_HighInfo.Accuracy.FSPercent) && t_HighInfo.Accuracy.FSPercent != 0)
                {
                    // The span is the absolute range width; for example, 0 to 25 MPa gives 25. A
                    // NaN result keeps the old resolution, and a null, NaN or zero grade skips the
                    // gauge.
                    double resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(t_HighInfo.Range.Up.P - t_HighInfo.Range.Down.P), t_HighInfo.Accuracy.FSPercent);

                    if (!double.IsNaN(resolution))
                        t_HighInfo.Resolution = resolution;
                }


               if (t_HighInfo.Accuracy2 != null && !double.IsNaN(t_HighInfo.Accuracy2.FSPercent) && t_HighInfo.Accuracy2.FSPercent != 0 && t_HighInfo.Range2 != null)
                 {
                    double resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(t_HighInfo.Range2.Up.P - t_HighInfo.Range2.Down.P), t_HighInfo.Accuracy2.FSPercent);

                    if (!double.IsNaN(resolution))
                        t_HighInfo.Resolution2 = resolution;
                }
            }
        }

        //初始化压力绑定数据
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // Groups each part's rows by CycleNumber and rounds their set points through the
            // data's profile; parts without data are skipped.
            if (testData == null) return;
            var t_testdata = testData as JJF1328_2011_WithFlowmeter_TestData;
            if (t_testdata != null && t_testdata.HighTestData != null && t_testdata.HighTestData.PressureData != null)
            {

                t_testdata.HighTestData.GroupedTestDataList
                    = TestDataBase.CreateGroupedTestDataList(t_testdata.HighTestData.PressureData, "CycleNumber");
                t_testdata.Profile.RoundSetPoint(t_testdata.HighTestData.PressureData.Select(t => t.CalibrationPoint), t_testdata.HighTestData);
            }

            if (t_testdata != null && t_testdata.LowTestData != null && t_testdata.LowTestData.PressureData != null)
            {
                t_testdata.LowTestData.GroupedTestDataList
                    = TestDataBase.CreateGroupedTestDataList(t_testdata.LowTestData.PressureData, "CycleNumber");
                t_testdata.Profile.RoundSetPoint(t_testdata.LowTestData.PressureData.Select(t => t.CalibrationPoint), t_testdata.LowTestData);
            }

            if (t_testdata != null && t_testdata.Flowmeter1TestData != null && t_testdata.Flowmeter1TestData.FlowData != null)
            {
                t_testdata.Flowmeter1TestData.GroupedTestDataList
                    = TestDataBase.CreateGroupedTestDataList(t_testdata.Flowmeter1TestData.FlowData, "CycleNumber");

                t_testdata.Profile.RoundSetPoint(t_testdata.Flowmeter1TestData.FlowData.Select(t => t.CalibrationPoint), t_testdata.Flowmeter1TestData);
            }

            if (t_testdata != null && t_testdata.Flowmeter2TestData != null && t_testdata.Flowmeter2TestData.FlowData != null)
            {
                t_testdata.Flowmeter2TestData.GroupedTestDataList
                    = TestDataBase.CreateGroupedTestDataList(t_testdata.Flowmeter2TestData.FlowData, "CycleNumber");
                t_testdata.Profile.RoundSetPoint(t_testdata.Flowmeter2TestData.FlowData.Select(t => t.CalibrationPoint), t_testdata.Flowmeter2TestData);
            }
        }
        /// <summary>
        /// 设置四舍五入的结果
        /// </summary>
        /// <param name="testData"></param>
        public override void SetDefaultValue(TestDataBase testData)
        {
            // Pressure parts copy each reference reading into both the tapped and not-tapped
            // readings, ascending and descending.
            if (testData == null)
                return;
            JJF1328_2011_WithFlowmeter_TestData testdata = testData as JJF1328_2011_WithFlowmeter_TestData;
            if (testdata != null && testdata.HighTestData != null && testdata.HighTestData.PressureData != null)
            {
                foreach (var t in testdata.HighTestData.PressureData)
                {
                    double vol;
                    t.AscTappedValue = t.AscNotTappedValue = vol = t.AscRefValue;
                    t.DescTappedValue = t.DescNotTappedValue = vol = t.DescRefValue;
                }
            }

            if (testdata != null && testdata.LowTestData != null && testdata.LowTestData.PressureData != null)
            {
                foreach (var t in testdata.LowTestData.PressureData)
                {
                    double vol;
                    t.AscTappedValue = t.AscNotTappedValue = vol = t.AscRefValue;
                    t.DescTappedValue = t.DescNotTappedValue = vol = t.DescRefValue;
                }
            }

            if (testdata != null && testdata.Flowmeter1TestData != null && testdata.Flowmeter1TestData.FlowData != null)
            {
                foreach (var t in testdata.Flowmeter1TestData.FlowData)
                {
                    // Flowmeter parts go the other way, copying tapped readings into the reference
                    // and not-corrected reference values.
                    t.AscNotCorrectRefValue = t.AscTappedValue;
                    t.AscRefValue = t.AscTappedValue;
                    t.DescNotCorrectRefValue = t.DescTappedValue;
                    t.DescRefValue = t.DescTappedValue;
                }
            }

            if (testdata != null && testdata.Flowmeter2TestData != null && testdata.Flowmeter2TestData.FlowData != null)
            {
                foreach (var t in testdata.Flowmeter2TestData.FlowData)
                {
                    t.AscNotCorrectRefValue = t.AscTappedValue;
                    t.AscRefValue = t.AscTappedValue;
                    t.DescNotCorrectRefValue = t.DescTappedValue;
                    t.DescRefValue = t.DescTappedValue;
                }

            }
        }
        #endregion

        /// <summary>
        /// Resets the estimated accuracy to the global default and refreshes digits without
        /// rebuilding the data objects.
        /// </summary>
        private void ResolutionTextChanged()
        {
            //点击这个按钮，重新设置估读分度值，
            PressureRegulatorWithFlowmeterInfo temp = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            if (temp == null)
                return;
            temp.EstimatedAccuracy = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultEstimatedAccuracy;

            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Re-filters items for both datasets, as-left first.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            this.InitialTestItem(this.CalRecord.AsLeftData);
            this.InitialTestItem(this.CalRecord.AsFoundData);
        }

        /// <summary>
        /// Resolution is updated before the full rebuild so that the new digits use it.
        /// </summary>
        private void RangeTextChanged()
        {
            this.RangeHighChange();
            this.RedoInitializeTestData(true);
        }

        /// <summary>
        /// Rebuilds the range unit from the lower bound's unit name and reassigns Resolution its
        /// own value, so its setter runs again after the unit change.
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            PressureRegulatorWithFlowmeterInfo tinfo = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            tinfo.Range.Unit = MetrologyBase.Unit.GetUnit(tinfo.Range.Down.SUnit);
            tinfo.Resolution = tinfo.Resolution;
        }

        private void Range2UnitSelectionChanged()
        {
            PressureRegulatorWithFlowmeterInfo tinfo = this.CalRecord.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            tinfo.Range2.Unit = MetrologyBase.Unit.GetUnit(tinfo.Range2.Down.SUnit);
            tinfo.Resolution2 = tinfo.Resolution2;
        }

        /// <summary>
        /// After a grade change, resolutions are recomputed first and then digits are refreshed on
        /// the existing data.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            RangeHighChange();
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// A safe valve change forces a full rebuild for new records.
        /// </summary>
        private void SafeValueChanged()
        {
            RedoInitializeTestData(true);
        }

        #region 高度差修正
        /// <summary>
        /// Edits altitude-correction parameters on a clone of the current profile. On OK, the clone
        /// takes the values and is shared by every part of both datasets before recalculation.
        /// Cancelling leaves the current profile unchanged.
        /// </summary>
        private void NewAltitudeDifferenceCorrection(object obj)
        {
            if (this.CalRecord.TestData == null)
                return;

            PressureCalibrationProfile clonedProfile = this.CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;

            AltitudeDifferenceCorrectionViewModel tpara = new AltitudeDifferenceCorrectionViewModel(
                clonedProfile.IsEnableAltitudeCorrection,
                clonedProfile.DeltaH,
                clonedProfile.GravityAcceleration,
                clonedProfile.MediumDensity,
                clonedProfile.RelativeMolecularMass,
                clonedProfile.IsGasMediume,
                true);

            bool? Isok = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", tpara);
            if (Isok == true)
            {
                clonedProfile.IsEnableAltitudeCorrection = tpara.IsEnableAltitudeCorrection;
                clonedProfile.DeltaH = tpara.DeltaH;
                clonedProfile.GravityAcceleration = tpara.GravityAcceleration;
                clonedProfile.MediumDensity = tpara.MediumDensity;
                clonedProfile.IsGasMediume = tpara.IsGasMediume;
                clonedProfile.RelativeMolecularMass = tpara.RelativeMolecularMass;

                if (this.CalRecord.AsLeftData != null)
                {
                    this.CalRecord.AsLeftData.Profile = clonedProfile;

                    //压力部分
                    JJF1328_2011_WithFlowmeter_TestData t_Data = this.CalRecord.AsLeftData as JJF1328_2011_WithFlowmeter_TestData;

                    if (t_Data.HighTestData != null)
                    {
                        t_Data.HighTestData.Profile = clonedProfile;
                    }

                    if (t_Data.LowTestData != null)
                    {
                        t_Data.LowTestData.Profile = clonedProfile;
                    }

                    //流量部分
                    if (t_Data.Flowmeter1TestData != null)
                    {
                        t_Data.Flowmeter1TestData.Profile = clonedProfile;
                    }

                    if (t_Data.Flowmeter2TestData != null)
                    {
                        t_Data.Flowmeter2TestData.Profile = clonedProfile;
                    }
                }

                if (this.CalRecord.AsFoundData != null)
                {
                    this.CalRecord.AsFoundData.Profile = clonedProfile;

                    //压力部分
                    JJF1328_2011_WithFlowmeter_TestData t_Data = this.CalRecord.AsFoundData as JJF1328_2011_WithFlowmeter_TestData;

                    if (t_Data.HighTestData != null)
                    {
                        t_Data.HighTestData.Profile = clonedProfile;
                    }

                    if (t_Data.LowTestData != null)
                    {
                        t_Data.LowTestData.Profile = clonedProfile;
                    }

                    //流量部分
                    if (t_Data.Flowmeter1TestData != null)
                    {
                        t_Data.Flowmeter1TestData.Profile = clonedProfile;
                    }

                    if (t_Data.Flowmeter2TestData != null)
                    {
                        t_Data.Flowmeter2TestData.Profile = clonedProfile;
                    }
                }

                this.Calculate(false);
            }
        }
        #endregion

        #region 流量计修正
        /// <summary>
        /// Same pattern as the altitude correction, for the standard medium density SMDensity on a
        /// regulator profile clone.
        /// </summary>
        private void FlowmeterCorrection(object obj)
        {
            if (this.CalRecord.TestData == null)
                return;

            PressureRegulatorWithFlowmeterCalibrationProfile clonedProfile = this.CalRecord.TestData.Profile.Clone() as PressureRegulatorWithFlowmeterCalibrationProfile;

            FlowmeterCorrectionViewModel tpara = new FlowmeterCorrectionViewModel(
                    clonedProfile.SMDensity
                    );

            bool? Isok = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_FlowmeterCorrectionView", tpara);
            if (Isok == true)
            {
                clonedProfile.SMDensity = tpara.SelectSMMediumDensity;

                if (this.CalRecord.AsLeftData != null)
                {
                    this.CalRecord.AsLeftData.Profile = clonedProfile;

                    //压力部分
                    JJF1328_2011_WithFlowmeter_TestData t_Data = this.CalRecord.AsLeftData as JJF1328_2011_WithFlowmeter_TestData;

                    if (t_Data.HighTestData != null)
                    {
                        t_Data.HighTestData.Profile = clonedProfile;
                    }

                    if (t_Data.LowTestData != null)
                    {
                        t_Data.LowTestData.Profile = clonedProfile;
                    }

                    //流量部分
                    if (t_Data.Flowmeter1TestData != null)
                    {
                        t_Data.Flowmeter1TestData.Profile = clonedProfile;
                    }

                    if (t_Data.Flowmeter2TestData != null)
                    {
                        t_Data.Flowmeter2TestData.Profile = clonedProfile;
                    }
                }

                if (this.CalRecord.AsFoundData != null)
                {
                    this.CalRecord.AsFoundData.Profile = clonedProfile;

                    //压力部分
                    JJF1328_2011_WithFlowmeter_TestData t_Data = this.CalRecord.AsFoundData as JJF1328_2011_WithFlowmeter_TestData;

                    if (t_Data.HighTestData != null)
                    {
                        t_Data.HighTestData.Profile = clonedProfile;
                    }

                    if (t_Data.LowTestData != null)
                    {
                        t_Data.LowTestData.Profile = clonedProfile;
                    }

                    //流量部分
                    if (t_Data.Flowmeter1TestData != null)
                    {
                        t_Data.Flowmeter1TestData.Profile = clonedProfile;
                    }

                    if (t_Data.Flowmeter2TestData != null)
                    {
                        t_Data.Flowmeter2TestData.Profile = clonedProfile;
                    }
                }

                // Recalculates with the chosen density now on every part.
                this.Calculate(false);
            }
        }
        #endregion
        #endregion
    }
}
