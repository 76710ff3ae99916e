/*
 * Runs the editing screen for a pressure transmitter calibration record that stores its results in
 * JJG882_2019_TestData. The constructor fills the option lists that the selectors bind to. After
 * that, either InitializeCalibrationRecord builds a new record with defaults, or
 * CreateByCalibrationRecord reloads a saved record and maps its stored choices onto entries of
 * those lists. FormLoad then reconnects everything, and the change handlers wired to the view's
 * commands keep the UUT info, the calibration profile and the as-found and as-left data objects in
 * step. Most rebuilds go through RedoInitializeTestData, which acts only on new, non-copied
 * records. Calculation, degrade and cancel-degrade all change the same UUT info accuracy and then
 * recalculate.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Common;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DataAccess;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Util;
using System.Windows.Controls;
using Cal2.Metro;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// The class is exported under a fixed view-model contract name with NonShared creation. MEF
    /// therefore creates a separate instance for each import, and the fields below belong to one
    /// open record.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG882_2019_TransmitterDataProgramViewModel")]
    public class JJG882_2019_TransmitterDataProgramViewModel : PressureDataProgramViewModel
    {
        #region 属性

        /// <summary>
        /// Pressure unit names for the range unit selector. They are filled once in the constructor
        /// from PressureUnit.
        /// </summary>
        public String[] UUTRangeUnit { get { return _UUTRangeUnit; } set { SetPropertyValue(ref _UUTRangeUnit, value); } }
        private String[] _UUTRangeUnit;

        /// <summary>
        /// Service conditions shown to the user. InitializeCalibrationRecord,
        /// CreateByCalibrationRecord and FormLoad each replace the UUT info's condition with the
        /// entry of this list that has the same ID, so the selector shows one of its own items.
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList { get { return _ServiceConditionList; } set { SetPropertyValue(ref _ServiceConditionList, value); } }
        private List<ServiceConditionType> _ServiceConditionList;

        /// <summary>
        /// Accuracy grades built by InitializeAccuracyList from the global pressure transmitter
        /// settings. CreateByCalibrationRecord may append the grade of an older record. Degrade
        /// moves through this list by index, so the order of entries decides which grade is tried
        /// next.
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList { get { return _AccuracyList; } set { SetPropertyValue(ref _AccuracyList, value); } }
        private ObservableCollection<PressureAccuracy> _AccuracyList;

        /// <summary>
        /// Names of the working medium. The first entry is the fallback whenever the UUT info has
        /// no medium, so the code that reads WorkMediumList[0] expects this list to be non-empty.
        /// </summary>
        public ObservableCollection<String> WorkMediumList { get { return _WorkMediumList; } set { SetPropertyValue(ref _WorkMediumList, value); } }
        private ObservableCollection<String> _WorkMediumList;

        /// <summary>
        /// Sensor types offered to the user. Stored sensor types are matched to these entries by
        /// TypeID when a record is loaded.
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList { get { return _PressureSensorTypeList; } set { SetPropertyValue(ref _PressureSensorTypeList, value); } }
        private List<PressureSensorType> _PressureSensorTypeList;

        /// <summary>
        /// Sub-types of the pressure transmitter UUT type. The selected entry's UUTTypeID decides
        /// which branch TransmitterTypeSelectionChanged takes, and that branch in turn sets the
        /// common, HART and electric visibility flags.
        /// </summary>
        public ObservableCollection<UUTType> TransmitterTypeList { get { return _TransmitterTypeList; } set { SetPropertyValue(ref _TransmitterTypeList, value); } }
        private ObservableCollection<UUTType> _TransmitterTypeList;

        /// <summary>
        /// Output signal types for a general pressure transmitter. The first entry is the default
        /// for a new record, and stored types are matched to these entries by ID.
        /// </summary>
        public List<SignalType> SignalTypeList { get { return _SignalTypeList; } set { SetPropertyValue(ref _SignalTypeList, value); } }
        private List<SignalType> _SignalTypeList;

        /// <summary>
        /// Electric output units. Only their names are bound to the view, through
        /// ElectricSingalUnitStrList.
        /// </summary>
        public List<ElectricSignalUnit> ElectricSingalUnitList { get { return _ElectricSingalUnitList; } set { SetPropertyValue(ref _ElectricSingalUnitList, value); } }
        private List<ElectricSignalUnit> _ElectricSingalUnitList;

        /// <summary>
        /// The names of ElectricSingalUnitList, in the same order, built in the constructor.
        /// InitializeCalibrationRecord uses the first name as the default output unit.
        /// </summary>
        public List<String> ElectricSingalUnitStrList { get { return _ElectricSingalUnitStrList; } set { SetPropertyValue(ref _ElectricSingalUnitStrList, value); } }
        private List<String> _ElectricSingalUnitStrList;

        /// <summary>
        /// Transfer functions offered to the user. The first entry is the default for a new record,
        /// and CreateByCalibrationRecord falls back to Linear when a stored function has no entry
        /// with the same ID.
        /// </summary>
        public List<TransferFunction> TransferFunctionList { get { return _TransferFunctionList; } set { SetPropertyValue(ref _TransferFunctionList, value); } }
        private List<TransferFunction> _TransferFunctionList;

        /// <summary>
        /// HART process types. FormLoad matches the UUT info's HART item against this list by ID.
        /// </summary>
        public ObservableCollection<HART> HARTProcessItemList { get { return _HARTProcessItemList; } set { SetPropertyValue(ref _HARTProcessItemList, value); } }
        private ObservableCollection<HART> _HARTProcessItemList;

        /// <summary>
        /// The constructor sets this to the first HART process type. When a saved record is
        /// reopened, it is overwritten from the SelectedHARTProcessItem of the saved test data.
        /// </summary>
        public HART HARTProcessItem { get { return _HARTProcessItem; } set { SetPropertyValue(ref _HARTProcessItem, value); } }
        private HART _HARTProcessItem;

        /// <summary>
        /// 分辨力
        /// </summary>
        public ObservableCollection<Double> ResolutionList { get { return _ResolutionList; } set { SetPropertyValue(ref _ResolutionList, value); } }
        /// <summary>
        /// Fixed resolution choices from 1 down to 0.00001, one decade apart.
        /// </summary>
        private ObservableCollection<Double> _ResolutionList;

        /// <summary>
        /// Orders of static pressure change, filled from the lower-value list of
        /// StaticPressureType.
        /// </summary>
        public List<StaticPressureType> StaticPressureTypeList { get { return _StaticPressureTypeList; } set { SetPropertyValue(ref _StaticPressureTypeList, value); } }
        private List<StaticPressureType> _StaticPressureTypeList;

        /// <summary>
        /// Power supply types that can be chosen. OutputSignalUnitSelectionChanged replaces this
        /// list depending on the output unit, and FormLoad and
        /// EditPressureTransimitterPowerSupplyType pick from whatever list is current.
        /// </summary>
        public List<PressureTransmitterSupplyType> SupplyTypeList { get { return _SupplyTypeList; } set { SetPropertyValue(ref _SupplyTypeList, value); } }
        private List<PressureTransmitterSupplyType> _SupplyTypeList;

        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value); }
        }
        /// <summary>
        /// Calibration items for the current service condition. InitialTestItem rebuilds this
        /// collection from the record's item config, and the item settings dialog edits this
        /// collection directly.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();

        /// <summary>
        /// Set when the record already has non-pass text, and after each successful calculation it
        /// follows IsShowNoPassExpander.
        /// </summary>
        public Boolean IsShowNoPassContent { get { return _IsShowNoPassContent; } set { SetPropertyValue(ref _IsShowNoPassContent, value); } }
        private Boolean _IsShowNoPassContent;
        /// <summary>
        /// 不合格描述栏是否可用
        /// </summary>
        public Boolean IsShowNoPassExpander { get { return _IsShowNoPassExpander; } set { SetPropertyValue(ref _IsShowNoPassExpander, value); } }
        /// <summary>
        /// After a successful Calculate this is true when the record has non-pass text or the user
        /// has edited it. NewCalibration and InitilizeProfile reset it to false.
        /// </summary>
        private Boolean _IsShowNoPassExpander;

        /// <summary>
        /// Starts true. It is recomputed from the signal type, the transmitter type or the HART
        /// process item whenever one of them changes.
        /// </summary>
        public Boolean IsElectricSingal { get { return _IsElectricSingal; } set { SetPropertyValue(ref _IsElectricSingal, value); } }
        private Boolean _IsElectricSingal = true;

        /// <summary>
        /// Set by TransmitterTypeSelectionChanged. It is true only in the branch for the first type
        /// ID.
        /// </summary>
        public Boolean IsCommonTransmitter { get { return _IsCommonTransmitter; } set { SetPropertyValue(ref _IsCommonTransmitter, value); } }
        private Boolean _IsCommonTransmitter = true;

        /// <summary>
        /// Set by TransmitterTypeSelectionChanged. HARTProcessItemSelectionChanged does nothing
        /// unless this is true.
        /// </summary>
        public Boolean IsHARTDevice { get { return _IsHARTDevice; } set { SetPropertyValue(ref _IsHARTDevice, value); } }
        private Boolean _IsHARTDevice;

        /// <summary>
        /// True when the as-found static pressure change type is RangeValueChange.
        /// </summary>
        public Boolean IsShowAsFoundUpperRangeValue { get { return _IsShowAsFoundUpperRangeValue; } set { SetPropertyValue(ref _IsShowAsFoundUpperRangeValue, value); } }
        private Boolean _IsShowAsFoundUpperRangeValue;

        /// <summary>
        /// True when the as-left static pressure change type is RangeValueChange.
        /// </summary>
        public Boolean IsShowAsLeftUpperRangeValue { get { return _IsShowAsLeftUpperRangeValue; } set { SetPropertyValue(ref _IsShowAsLeftUpperRangeValue, value); } }
        private Boolean _IsShowAsLeftUpperRangeValue;

        /// <summary>
        /// True only when the power supply type is neither of the two two-wire types handled in
        /// PressureTransimitterPowerSupplyTypeChanged; those two types fix the supply value.
        /// </summary>
        public Boolean IsEnabledChangePowerValue { get { return _IsEnabledChangePowerValue; } set { SetPropertyValue(ref _IsEnabledChangePowerValue, value); } }
        private Boolean _IsEnabledChangePowerValue;

        #endregion

        //基本信息暂存
        private StaticPressureSetPointData TempStaticPressureData = new StaticPressureSetPointData { StaticPressureValueChangeType=StaticPressureType.LowerValueChange};
        /// <summary>
        /// The two template fields are copied into every test data object by InitilizeProfile. The
        /// data gets a new StaticPressureSetPointData that takes only the change type (lower value
        /// first by default), and StaticPressure is assigned this 1 MPa value. The static pressure
        /// handlers write a data object's values back here only while these fields are null.
        /// </summary>
        private Pressure TempStaticPressure = new Pressure(1, "MPa");

        /// <summary>
        /// The last row selected in the as-found grid. It is set by
        /// OnAsFoundDataGridSelectionChanged, stays null until a row is picked, and is passed to
        /// PrepareShowReadingImage.
        /// </summary>
        private RoundTripPressureTransmitterSetPointData selectedAsFoundSpData = null;
        /// <summary>
        /// The last row selected in the as-left grid. It is set by OnAsLeftDataGridSelectionChanged
        /// and is used the same way as the as-found row.
        /// </summary>
        private RoundTripPressureTransmitterSetPointData selectedAsLeftSpData = null;

        #region 命令
        /// <summary>
        /// Runs FormLoad when the view is activated.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand SignalTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand TransmitterTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        public IDelegateCommand HARTProcessItemSelectionChangedCommand { get; private set; }


        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        public IDelegateCommand OutputSignalTextChangedCommand { get; private set; }

        public IDelegateCommand OutputSignalUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AsFoundStaticPressureTypeSelectedChangedCommand { get; private set; }
        public IDelegateCommand AsFoundStaticPressureTextChangedCommand { get; private set; }

        public IDelegateCommand AsLeftStaticPressureTypeSelectedChangedCommand { get; private set; }
        public IDelegateCommand AsLeftStaticPressureTextChangedCommand { get; private set; }

        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }

        public IDelegateCommand AsFoundCalculateStaticPressureToleranceCommand { get; private set; }
        public IDelegateCommand AsLeftCalculateStaticPressureToleranceCommand { get; private set; }

        /// <summary>
        /// 配置检定项目命令
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }

        /// <summary>
        /// These two commands take the grid's SelectionChangedEventArgs as their parameter. Unlike
        /// the other commands, they have public setters.
        /// </summary>
        public IDelegateCommand OnAsFoundDataGridSelectionChangedCommand { get; set; }
        public IDelegateCommand OnAsLeftDataGridSelectionChangedCommand { get; set; }

        /// <summary>
        /// 选取压力变送器电源类型
        /// </summary>
        public IDelegateCommand EditPressureTransimitterPowerSupplyTypeCommand { get; private set; }

        #endregion

        /// <summary>
        /// Sets the view name, wires every command to its handler and fills every option list. The
        /// lists must exist before either initialization path or FormLoad matches stored references
        /// against them. CalRecord is not assigned here, so handlers that read it must not run
        /// until a record is initialized.
        /// </summary>
        public JJG882_2019_TransmitterDataProgramViewModel()
        {
            _View = @"Cal2UI_PressureDataProgram_JJG882_2019_TransmitterDataProgramView";

            ActivateCommand = new DelegateCommand(FormLoad);
            SignalTypeSelectionChangedCommand = new DelegateCommand(SignalTypeSelectionChanged);
            TransmitterTypeSelectionChangedCommand = new DelegateCommand(TransmitterTypeSelectionChanged);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            HARTProcessItemSelectionChangedCommand = new DelegateCommand(HARTProcessItemSelectionChanged);

            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            OutputSignalTextChangedCommand = new DelegateCommand(OutputSignalTextChanged);
            OutputSignalUnitSelectionChangedCommand = new DelegateCommand(OutputSignalUnitSelectionChanged);
            AsFoundStaticPressureTypeSelectedChangedCommand = new DelegateCommand(AsFoundStaticPressureTypeSelectedChanged);
            AsFoundStaticPressureTextChangedCommand = new DelegateCommand(AsFoundStaticPressureTextChanged);
            AsLeftStaticPressureTypeSelectedChangedCommand = new DelegateCommand(AsLeftStaticPressureTypeSelectedChanged);
            AsLeftStaticPressureTextChangedCommand = new DelegateCommand(AsLeftStaticPressureTextChanged);

            // This handler takes the command parameter as an object, so it is wrapped in an
            // Action<object>. The other handlers take no parameter.
            AltitudeDifferenceCorrectionCommand = new DelegateCommand(new Action<object>(NewAltitudeDifferenceCorrection));
            AsFoundCalculateStaticPressureToleranceCommand = new DelegateCommand(AsFoundCalculateStaticPressureTolerance);
            AsLeftCalculateStaticPressureToleranceCommand = new DelegateCommand(AsLeftCalculateStaticPressureTolerance);

            EditPressureTransimitterPowerSupplyTypeCommand = new DelegateCommand(EditPressureTransimitterPowerSupplyType);

            // The command can run only while IsEnableEdit is true. DelegateCommand evaluates this
            // predicate when it checks whether the command can execute.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);
            OnAsFoundDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsFoundDataGridSelectionChanged);
            OnAsLeftDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsLeftDataGridSelectionChanged);


            // All of these lists are loaded once here and are not reloaded later, except
            // AccuracyList, which InitializeCalibrationRecord rebuilds, and SupplyTypeList, which
            // is filled later.
            this.UUTRangeUnit = PressureUnit.GetPressureUnitValues(); //压力表量程单位 
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType(); //使用条件集合
            // 设置分辨力可选范围
            this.ResolutionList = new ObservableCollection<Double> { 1.0, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            // 介质类型列表
            this.WorkMediumList = Cal2.DomainModel.WorkMediumHelper.GetDefaultData(); //介质类型集合
            this.PressureSensorTypeList = PressureSensorType.GetAllSensorTypes(); //压力敏感元件集合
            this.StaticPressureTypeList = StaticPressureType.GetLowerStaticPressureTypeItem(); //静压次序集合
            // TransmitterTypeList holds the sub-types of the pressure transmitter UUT type taken
            // from UUTTypeHelper.
            this.TransmitterTypeList = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_TRANSMITTER).SubUUTTypeList; //类型集合

            //加载压力变送器输出信号Item
            this.SignalTypeList = SignalType.GetGeneralPressureTransmitterSignalTypes();

            //加载压力变送器输出信号单位数据
            this.ElectricSingalUnitList = ElectricSignalUnit.GetUnits();

            // Builds the unit names at the same index as each unit. For example, if the second
            // unit in ElectricSingalUnitList is named mA, the second string in this list is also
            // mA.
            this.ElectricSingalUnitStrList = new List<String>();
            for (int i = 0; i < this.ElectricSingalUnitList.Count; i++)
            {
                this.ElectricSingalUnitStrList.Add(this.ElectricSingalUnitList[i].Name);
            }

            //加载压力变送器输出信号转换类型
            this.TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            //加载HART通讯数据
            this.HARTProcessItemList = HART.GetHARTProcessTypeItems();
            // Only a list that is not empty gives a default HART item; otherwise HARTProcessItem
            // stays null.
            if (HARTProcessItemList != null && HARTProcessItemList.Count > 0)
            {
                this.HARTProcessItem = this.HARTProcessItemList[0];
            }

            //加载检定规程精度等级数据
            InitializeAccuracyList();
        }


        //获取记录亲求数据
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // 初始化基础数据
            base.InitializeCalibrationRecord(record);

            // The UUT info and the profile are replaced with pressure transmitter types before the
            // earlier-data lookup. This means the default-filling branch, which casts UUTInfo to
            // PressureTransmitterInfo, works on the new object.
            this.CalRecord.UUTInfo = new PressureTransmitterInfo();
            this.CalRecord.TestConfiguration.Profile = new PressureTransmitterCalibrationProfile();

            // When no earlier calibration is found for this UUT type and configuration, the record
            // is seeded with defaults: the first entry of most lists, a 4 to 20 output signal in
            // the first electric unit, and a 0 to 100 kPa range.
            if (!this.GetLastTimeCalibrationData(this.CalRecord.UUTConfiguration.UUTTypeID, this.CalRecord.UUTConfiguration.ID))
            {
                // 设备校准记录信息
                this.CalRecord.CalibrationInfo.CalibrationDeviceList = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.TestConfiguration.LabDevice>();

                // 获取基础数据
                this.CalRecord.UUTInfo.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                var pInfo = this.CalRecord.UUTInfo as PressureTransmitterInfo;
                this.CalRecord.UUTInfo.UUTName = string.Empty;
                this.CalRecord.UUTInfo.FactoryNo = string.Empty;
                if (this.ServiceConditionList != null && this.ServiceConditionList.Count > 0)
                {
                    // Picks the entry whose ID equals the global default service condition. If
                    // none matches, the result is null.
                    pInfo.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (this.AccuracyList != null && this.AccuracyList.Count > 0)
                {
                    pInfo.Accuracy = this.AccuracyList[0];
                }
                if (this.WorkMediumList != null && this.WorkMediumList.Count > 0)
                {
                    pInfo.WorkMeidum = WorkMediumList[0];
                }
                if (this.TransferFunctionList != null && this.TransferFunctionList.Count > 0)
                {
                    pInfo.TransferFunction = this.TransferFunctionList[0];
                }
                if (this.SignalTypeList != null && this.SignalTypeList.Count > 0)
                {
                    pInfo.OutputSignal = new Signal();
                    pInfo.OutputSignal.Type = this.SignalTypeList[0];
                    // The 4 and 20 bounds are set whatever the first signal type is.
                    // SignalTypeSelectionChanged changes them later if the type is not electric.
                    pInfo.OutputSignal.LRV = 4;
                    pInfo.OutputSignal.URV = 20;
                    if (this.ElectricSingalUnitStrList != null && this.ElectricSingalUnitStrList.Count > 0)
                        pInfo.OutputSignal.Unit = this.ElectricSingalUnitStrList[0];
                }
                if (this.PressureSensorTypeList != null && this.PressureSensorTypeList.Count > 0)
                {
                    pInfo.SensorType = this.PressureSensorTypeList[0];
                }
                if (this.TransmitterTypeList != null && this.TransmitterTypeList.Count > 0)
                {
                    pInfo.TransmitterType = this.TransmitterTypeList[0];
                }

                // The default range is 0 to 100 kPa. Range.Unit copies the lower bound's unit, as
                // it does everywhere else in this class.
                pInfo.Range.Down.P = 0.0;
                pInfo.Range.Down.Unit = PressureUnit.kPa;
                pInfo.Range.Up.P = 100.0;
                pInfo.Range.Up.Unit = PressureUnit.kPa;
                pInfo.Range.Unit = pInfo.Range.Down.Unit;
                // 测量标准器设备信息
                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            }

            // The steps from here run for both a new record and one seeded from earlier data.
            // OriginalAccuracy is cleared so the record does not start in a degraded state.
            PressureTransmitterInfo pInfo1 = this.CalRecord.UUTInfo as PressureTransmitterInfo;
            pInfo1.OriginalAccuracy = null;
            // 工业计量标准数据
            this.CalRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();
            // Each industry norm of the UUT configuration is wrapped in a
            // SerializableIndustryNorm. ToList is called on every pass, and the index follows the
            // order in which IndustryNorms enumerates.
            for (int i = 0; i < this.CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm industrynorm = new SerializableIndustryNorm(this.CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);

                this.CalRecord.CalibrationInfo.IndustryNormList.Add(industrynorm);
            }
            // The first norm supplies the code and name shown on the record. With no norms, both
            // keep their previous values.
            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            PressureTransmitterInfo info = this.CalRecord.UUTInfo as PressureTransmitterInfo;
            // Rebuilding AccuracyList drops any grade appended earlier. The lookup that follows
            // then maps the stored accuracy onto a fresh list entry.
            InitializeAccuracyList();
            if (string.IsNullOrEmpty(info.WorkMeidum))
                info.WorkMeidum = WorkMediumList[0];
            if (info.Accuracy != null)
            {
                // Replaces the accuracy with the list entry that has the same FSPercent; for
                // example, a stored 0.2 becomes the list's 0.2 object. If no entry has that value,
                // the result is null, and the next block replaces the null with the first grade.
                info.Accuracy = (AccuracyList != null && AccuracyList.Count > 0) ? AccuracyList.Where(t => t.FSPercent == info.Accuracy.FSPercent).FirstOrDefault() : AccuracyList[0];
            }
            if (info.Accuracy == null)
            {
                //如果计划选择的准确度是null，则应该重置为第一项
                info.Accuracy = ((AccuracyList != null && AccuracyList.Count > 0) ? AccuracyList[0] : info.Accuracy);
            }
            // The resolution is derived from the UUT info once the accuracy is settled. The
            // service condition is then set to the global default, even if earlier data held a
            // different one.
            info.GetResolution();
            info.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // The record number is assigned from the calibration and UUT info, and the certificate
            // number is cleared so the new record does not reuse the old one.
            SetRecordNo(this.CalRecord.CalibrationInfo, this.CalRecord.UUTInfo);
            this.CalRecord.CalibrationInfo.CertificateNo = "";
            this.InitializeCalibrationInterval();
            this.CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            this.CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is derived from today's calibration date, the interval value and its
            // interval type object, so InitializeCalibrationInterval must run first. Reading
            // CalIntervalValue.Value requires that the interval has a value.
            this.CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(this.CalRecord.CalibrationInfo.CalibrationDate, this.CalRecord.CalibrationInfo.CalIntervalValue.Value, this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            this.CalRecord.CalibrationInfo.VerificationDate = default(DateTime?);

            // The received date comes from the UUT info, the environment values come from
            // GlobalDAO, and the certificate wording comes from the global pressure transmitter
            // settings.
            this.CalRecord.CalibrationInfo.ReceivedDate = this.CalRecord.UUTInfo.ReceivedDate;
            GlobalDAO.GetEnvironmentInfo(this.CalRecord.CalibrationInfo);
            this.CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureTransmitter.WordsOfCertificate;

            // The logged-in user becomes the verifier. Audit and upload fields are reset so the
            // new record starts unaudited and not uploaded, and the laboratory is looked up from
            // the verifier's user ID.
            this.CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            this.CalRecord.CalibrationInfo.Auditor = null;
            this.CalRecord.CalibrationInfo.AuditStatus = null;
            this.CalRecord.CalibrationInfo.UploadStatus = null;
            this.CalRecord.CalibrationInfo.UploadDate = null;
            this.CalRecord.CalibrationInfo.LabInfo = Cal2.DataAccess.DataClass.LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // This is a new collection over the configuration's items. Adding or removing entries
            // in it leaves the configuration's list unchanged, although each item is the same
            // object.
            this.CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList);
            // When JJGCalibrationMode is true the business type is Calibration; otherwise it is
            // Verification.
            this.CalRecord.CalibrationInfo.BusinessType = this.CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            this.CalRecord.CalibrationInfo.CalFee = this.CalRecord.UUTInfo.CalFee;

            //加载全新的 检定数据
            this.CalRecord.AsFoundData = new JJG882_2019_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, (AccuracyGradesSetting)GlobalParam.Instance.PressureTransmitter.Accuracy);///构造一个测试数据对象，传入 构造器中
            this.CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            this.CalRecord.AsFoundData = this.InitializeData(this.CalRecord.AsFoundData, true);

            // 初始化命令
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, View, null);
            // The manage commands are created after the test data is ready, so they capture the
            // finished CalRecord. ManageTestDataCommandTM works against this view model.
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            //基础数据页面修改依据数据初始化之后的
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
            // The window title uses the text for a new transmitter record.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWTRANSMITTERGAUGECALRECORD");

        }

        /// <summary>
        /// 通过已有的记录书数据 和 虚拟凭证 初始化ViewModel，返回记录书信息
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            //为从此方法加载的模型为查看已有记录书

            IsNew = false;

            // This path loads an existing record. With IsNew false, RedoInitializeTestData leaves
            // the saved data alone, and InitialTestItem re-applies items only to data without an
            // ID or when forced manually.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITTRANSMITTERGAUGECALRECORD");
            CalRecord = record;
            // A record with no test configuration gets one built around itself. The record is
            // added to its own list, the UUT configuration and type are linked, and a base profile
            // is set.
            if (this.CalRecord.TestConfiguration == null)
            {
                // 兼容以前记录数据
                this.CalRecord.TestConfiguration = new TestProgramConfiguration();
                this.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>();
                this.CalRecord.TestConfiguration.CalibrationRecords.Add(this.CalRecord);
                this.CalRecord.TestConfiguration.Configuration = this.CalRecord.UUTConfiguration;
                this.CalRecord.TestConfiguration.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                this.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            // An unknown business type is treated as Verification.
            if (this.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                this.CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            PressureTransmitterInfo pInfo = this.CalRecord.UUTInfo as PressureTransmitterInfo;
            // A stored OriginalAccuracy means the record was saved while degraded, so the
            // cancel-degrade action is offered.
            if (pInfo.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }
            //根据量程单位获取量程单位对象
            pInfo.Range.Down.Unit = Cal2.MetrologyBase.Unit.GetUnit(pInfo.Range.Down.SUnit);
            // Unit objects for both bounds are rebuilt from the stored unit strings in SUnit, and
            // Range.Unit follows the lower bound.
            pInfo.Range.Up.Unit = Cal2.MetrologyBase.Unit.GetUnit(pInfo.Range.Up.SUnit);
            pInfo.Range.Unit = pInfo.Range.Down.Unit;

            //选择数据对象
            if (!((AccuracyGradesSetting)GlobalParam.Instance.PressureTransmitter.Accuracy).AccuracyList.Contains(pInfo.Accuracy.FSPercent))
            {
                // The record's grade is not in the global settings, so a VerificationLevel grade
                // with the same FSPercent is appended. This keeps an old grade, for example 0.075,
                // selectable, and the loop below can match it.
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = pInfo.Accuracy.FSPercent;
                accuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy);
            }
            // These loops swap each stored reference for the list entry with the same key, so the
            // bound selectors show the stored choice. If nothing matches, the stored object is
            // kept.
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

            // A stored condition equal to Unknown is replaced with the global default, matched by
            // ID.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && this.ServiceConditionList != null)
                pInfo.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            if (string.IsNullOrEmpty(pInfo.WorkMeidum))
                pInfo.WorkMeidum = WorkMediumList[0];
            // The transfer function is matched by ID. If no entry matches, the default value is
            // returned and replaced with Linear.
            var transferFunotion = TransferFunctionList.FirstOrDefault(t => t.ID == pInfo.TransferFunction.ID);
            pInfo.TransferFunction = transferFunotion == default(TransferFunction) ? TransferFunction.Linear : transferFunotion;

            for (int i = 0; i < SignalTypeList.Count; i++)
            {
                if (pInfo.OutputSignal.Type.ID == SignalTypeList[i].ID)
                {
                    pInfo.OutputSignal.Type = SignalTypeList[i];
                    break;
                }
            }
            for (int i = 0; i < this.PressureSensorTypeList.Count; i++)
            {
                if (pInfo.SensorType.TypeID == this.PressureSensorTypeList[i].TypeID)
                {
                    pInfo.SensorType = this.PressureSensorTypeList[i];
                    break;
                }
            }
            for (int i = 0; i < this.TransmitterTypeList.Count; i++)
            {
                if (pInfo.TransmitterType.UUTTypeID == this.TransmitterTypeList[i].UUTTypeID)
                {
                    pInfo.TransmitterType = this.TransmitterTypeList[i];
                    break;
                }
            }

            // Saved as-found data is linked to the current UUT info and passed through the
            // JJG882_2019 transform with the UUT configuration. The impact message is not used.
            // IsCalculation is set, and the HART selection is taken from the transformed data.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.UUTInfo = this.CalRecord.UUTInfo;
                string impactMessage = null;
                this.CalRecord.AsFoundData = TransformTestDataProvider.Instance.JJG882_2019_TransformTestData(
                    this.CalRecord.AsFoundData, this.CalRecord.UUTConfiguration, out impactMessage);
                this.CalRecord.CalibrationInfo.IsCalculation = true;
                var obj = this.CalRecord.AsFoundData as JJG882_2019_TestData;
                this.HARTProcessItem = obj.SelectedHARTProcessItem;
            }

            // As-left data is handled the same way. When both exist, the as-left HART item wins
            // because it is read last.
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.UUTInfo = this.CalRecord.UUTInfo;
                string impactMessage = null;
                this.CalRecord.AsLeftData = TransformTestDataProvider.Instance.JJG882_2019_TransformTestData(
                    this.CalRecord.AsLeftData, this.CalRecord.UUTConfiguration, out impactMessage);
                this.CalRecord.CalibrationInfo.IsCalculation = true;
                JJG882_2019_TestData obj = this.CalRecord.AsLeftData as JJG882_2019_TestData;
                this.HARTProcessItem = obj.SelectedHARTProcessItem;
            }

            // Existing non-pass text opens the non-pass area.
            if (!string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;

            // 初始化命令
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            //基础数据页面修改依据数据初始化之后的
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

            // The export-image buttons show when at least one point of the data has a reading
            // image, as judged by HasImage.
            JJG882_2019_TestData found = this.CalRecord.AsFoundData as JJG882_2019_TestData;
            if (found != null)
            {
                IsShowAsFoundExportReadingImage = found.PressureData.Any(item => HasImage(item));
            }

            JJG882_2019_TestData left = this.CalRecord.AsLeftData as JJG882_2019_TestData;
            if (left != null)
            {
                IsShowAsLeftExportReadingImage = left.PressureData.Any(item => HasImage(item));
            }
        }

        /// <summary>
        /// Runs on view activation, after a record has been initialized. It re-links the UUT info
        /// to the list entries, restores the visibility flags and supply types, and applies
        /// calculation items to both data objects.
        /// </summary>
        public override void FormLoad()
        {
            base.FormLoad();

            PressureTransmitterInfo pti = this.CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pti != null)
            {
                // Each reference is replaced with the list entry that has the same key. An
                // unmatched key leaves the property null. Every lookup dereferences the current
                // value first, so each of these properties must already be set.
                pti.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                pti.Accuracy = AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
                pti.TransferFunction = TransferFunctionList.Where(t => t.ID == pti.TransferFunction.ID).FirstOrDefault();
                pti.TransmitterType = TransmitterTypeList.Where(t => t.UUTTypeID == pti.TransmitterType.UUTTypeID).FirstOrDefault();

                pti.HARTProcessItem = HARTProcessItemList.Where(t => t.ID == pti.HARTProcessItem.ID).FirstOrDefault();

                pti.OutputSignal.Type = SignalTypeList.Where(t => t.ID == pti.OutputSignal.Type.ID).FirstOrDefault();
            }

            // Both data objects get the current global accuracy grades. The HasValue flags record
            // whether each data object exists, and the static pressure checks below rely on them.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.AccuracyGrades = (AccuracyGradesSetting)GlobalParam.Instance.PressureTransmitter.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;

            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.AccuracyGrades = (AccuracyGradesSetting)GlobalParam.Instance.PressureTransmitter.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;

            // Called here to restore IsCommonTransmitter, IsHARTDevice and IsElectricSingal from
            // the loaded type. For new records it also rebuilds both data objects before the items
            // are applied.
            TransmitterTypeSelectionChanged();

            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
            if (string.IsNullOrEmpty((this.CalRecord.UUTInfo as PressureTransmitterInfo).WorkMeidum))
                (this.CalRecord.UUTInfo as PressureTransmitterInfo).WorkMeidum = WorkMediumList[0];
            //如果数据显示出来之后，去重新加载静压值类型
            if (IsAsFoundDataHasValue && (this.CalRecord.AsFoundData as JJG882_2019_TestData).StaticPressureValue != null)
                IsShowAsFoundUpperRangeValue = (this.CalRecord.AsFoundData as JJG882_2019_TestData).StaticPressureValue.StaticPressureValueChangeType == StaticPressureType.RangeValueChange; 
            // The upper range fields show only when the data's static pressure change type is
            // RangeValueChange.
            if (IsAsLeftDataHasValue && (this.CalRecord.AsLeftData as JJG882_2019_TestData).StaticPressureValue!=null)
                IsShowAsLeftUpperRangeValue = (this.CalRecord.AsLeftData as JJG882_2019_TestData).StaticPressureValue.StaticPressureValueChangeType == StaticPressureType.RangeValueChange;
            //加载依据输出信号中的单位加载电源供应类型
            this.OutputSignalUnitSelectionChanged();
            // OutputSignalUnitSelectionChanged has just refreshed SupplyTypeList for the current
            // output unit. The stored supply type is matched to it by ID; with no stored type, or
            // no match, the first entry of the list is used.
            if (pti.PressureTransimitterPowerSupplyType == null)
                pti.PressureTransimitterPowerSupplyType = SupplyTypeList.FirstOrDefault();
            else
            {
                pti.PressureTransimitterPowerSupplyType = SupplyTypeList.FirstOrDefault(t => t.ID == pti.PressureTransimitterPowerSupplyType.ID);
                if (pti.PressureTransimitterPowerSupplyType == null)
                {
                    pti.PressureTransimitterPowerSupplyType = SupplyTypeList.FirstOrDefault();
                }
            }
        }
        /// <summary>
        /// 计算
        /// </summary>
        protected override void Calculate()
        {
            // The global calculation method is copied into both data objects before the base
            // calculation runs, so a change in settings takes effect on the next calculation.
            this.RefreshCalculationMethod();
            base.Calculate();
        }

        /// <summary>
        /// 计算
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            // Post-processing happens only when the base calculation succeeds; the same result is
            // returned either way.
            bool b = base.Calculate(isShowMessage);

            if (b)
            {
                // The non-pass area shows when there is non-pass text or the user has edited it,
                // and the content follows the same value.
                IsShowNoPassExpander = !string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent) || this.CalRecord.CalibrationInfo.IsUserEditNoPassContent;

                IsShowNoPassContent = IsShowNoPassExpander;

                TestDataBase dataBase;
                // Degrade is judged on as-left data when it exists, otherwise on as-found data.
                // IsShowDegrade becomes true when GetIsDataCalcPass reports a failure.
                if (this.CalRecord.AsLeftData != null)
                {
                    dataBase = CalRecord.AsLeftData as JJG882_2019_TestData;
                }
                else
                {
                    dataBase = this.CalRecord.AsFoundData as JJG882_2019_TestData;
                }

                IsShowDegrade = !dataBase.GetIsDataCalcPass();
            }

            return b;
        }

        protected override void OnSaving()
        {
            // After the base save steps, each existing data object applies its numerical symbol
            // settings before it is stored.
            base.OnSaving();

            if (this.CalRecord.AsFoundData != null)
            {
                var t = this.CalRecord.AsFoundData as JJG882_2019_TestData;
                t.ApplyNumericalSymbolSettings();
            }
            if (this.CalRecord.AsLeftData != null)
            {
                var t = this.CalRecord.AsLeftData as JJG882_2019_TestData;
                t.ApplyNumericalSymbolSettings();
            }
        }

        /// <summary>
        /// Copies the global calculation method into whichever data objects exist. Objects of
        /// another type are skipped by the null check after the cast.
        /// </summary>
        private void RefreshCalculationMethod()
        {
            if (this.CalRecord.AsLeftData != null)
            {
                JJG882_2019_TestData leftData = this.CalRecord.AsLeftData as JJG882_2019_TestData;
                if (leftData != null)
                    leftData.CalculationMethod = GlobalParam.Instance.PressureTransmitter.CalculationMethod;
            }
            if (this.CalRecord.AsFoundData != null)
            {
                JJG882_2019_TestData data = this.CalRecord.AsFoundData as JJG882_2019_TestData;
                if (data != null)
                    data.CalculationMethod = GlobalParam.Instance.PressureTransmitter.CalculationMethod;
            }
        }

        /// <summary>
        /// 降级
        /// </summary>
        public override void Degrade()
        {
            // The current grade is saved first so that CancelDegradeNotSave can restore it when no
            // lower grade passes or the user declines.
            PressureTransmitterInfo info = this.CalRecord.UUTInfo as PressureTransmitterInfo;
            info.OriginalAccuracy = info.Accuracy;

            // Each pass moves the accuracy one entry forward, starting from the current one, and
            // recalculates. With grades [0.1, 0.2, 0.5] and a current 0.1: i=0 moves to 0.2; if
            // that fails, i=1 moves to 0.5; if that also fails, the loop ends at Count-1.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (info.Accuracy == AccuracyList[i])
                {
                    info.Accuracy = AccuracyList[i + 1];
                }

                // 有不合格
                this.Calculate(false);
                // IsShowDegrade false after the calculation means the data now passes at this
                // grade. The user either keeps it, or declines and the original grade is restored.
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    if (MessageBoxResult.Yes == ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), info.Accuracy)))
                    {
                        IsShowDegrade = false;
                    }
                    else
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }

                    return;
                }
            }

            // Reached when no grade tried in the loop passes. The user is told, and the original
            // grade is restored and recalculated.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 取消降级
        /// </summary>
        public override void CancelDegrade()
        {
            // The grade is restored and recalculated before the base cancel logic runs.
            CancelDegradeNotSave();

            base.CancelDegrade();
        }

        /// <summary>
        /// Restores OriginalAccuracy and clears it, hides cancel-degrade and recalculates without
        /// messages. Nothing is saved here.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            PressureTransmitterInfo info = this.CalRecord.UUTInfo as PressureTransmitterInfo;
            info.Accuracy = info.OriginalAccuracy;
            info.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            this.Calculate(false);
        }

        /// <summary>
        /// 新建记录
        /// </summary>
        public override void NewCalibration()
        {
            // Starts a new record through the base class, hides the non-pass area and takes the
            // calibration mode from the global setting.
            base.NewCalibration();

            this.IsShowNoPassExpander = false;

            this.CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// 编辑校准程序
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Works on a clone of the test data profile, so cancelling the dialog leaves the
            // record unchanged. The clone is cast to PressureTransmitterCalibrationProfile; a
            // clone of another type gives null.
            if (this.CalRecord.TestData == null) return;
            CalibrationProfileBase profile = this.CalRecord.TestData.Profile.Clone() as PressureTransmitterCalibrationProfile;

            if (this.CalRecord.UUTInfo == null) return;
            Cal2.DomainModel.UUT uut = this.CalRecord.UUTInfo.ConvertToUUT();
            bool isEnableEdit = true;
            if (this.CalRecord.CalibrationInfo != null)
            {
                // A record with a Pass or UnPass result that has already been calculated opens the
                // dialog read-only.
                if (this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    if (this.CalRecord.CalibrationInfo.IsCalculation)
                        isEnableEdit = false;
                }
            }

            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, isEnableEdit, this.MyViewWindow, "");
            if (!helper.IsOK) return;

            profile = helper.Profile;
            // After the user confirms, IsCalculation is cleared so the results must be
            // recalculated. Both data objects receive the same returned profile object and are
            // re-initialized from it.
            this.CalRecord.CalibrationInfo.IsCalculation = false;
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.Profile = profile;
                this.InitilizeProfile(this.CalRecord.AsLeftData);
            }
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.Profile = profile;
                this.InitilizeProfile(this.CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// 编辑校准项目
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            // The dialog edits CalibrationItemList in place, and the result is applied only when
            // the user confirms.
            EditCalibrationItemListViewModel model = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            bool? ret = _uiVisualizer.ShowDialog(@"Cal2UI_CalibrationItemSettingsView", model, this.MyViewWindow);
            if (ret.HasValue && ret.Value)
            {
                // The flag makes InitialTestItem re-apply the items even to saved data that
                // already has an ID. It is cleared right after, so later changes behave normally.
                this.IsManualInitialTestItem = true;
                this.ServiceConditionSelectionChanged();
                this.IsManualInitialTestItem = false;
            }
        }

        #region 数据对象初始化

        /// <summary>
        /// 初始化准确度列表
        /// </summary>
        private void InitializeAccuracyList()
        {
            // Creates a new collection, replacing the previous one and anything appended to it. It
            // holds one VerificationLevel grade for each FSPercent in the global settings, in
            // their order.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            var accuracylist =((AccuracyGradesSetting)GlobalParam.Instance.PressureTransmitter.Accuracy).AccuracyList.ToArray();
            for (int i = 0; i < accuracylist.Length; i++)
            {
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = accuracylist[i];
                accuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy);
            }
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        /// <param name="data"></param>
        /// <param name="initialAllInfo"></param>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            PressureTransmitterInfo pInfo = this.CalRecord.UUTInfo as PressureTransmitterInfo;

            // The record-level profile is rebuilt from the UUT info first, so the data built below
            // uses the current range, accuracy and set point count.
            this.CalRecord.TestConfiguration.Profile = this.InitializeProfile(pInfo);

            if (data != null)
            {
                // The data type is saved because a rebuilt object would otherwise lose its
                // as-found or as-left marking.
                var t = data.DataType;
                if (initialAllInfo)
                {
                    data = new JJG882_2019_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, (AccuracyGradesSetting)GlobalParam.Instance.PressureTransmitter.Accuracy);///构造一个测试数据对象，传入 构造器中
                }

                data.DataType = t;
                // UUT digits come from the resolution. The reference digits are the larger of the
                // range digits and, for a pressure output only, the UUT digits plus one.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
                List<Int32> integerDigits = new List<Int32>();

                // Example: if the range gives 2 digits and the UUT has 3, a pressure output gives
                // the candidates {2, 4} and ReferenceDecimalDigits becomes 4. An electric output
                // uses only the range's 2.
                int integerInRange = pInfo.Range.GetRoundDigits(6);
                integerDigits.Add(integerInRange);
                if (pInfo.OutputSignal.Type == SignalType.Pressure)
                {
                    int integerInOutput = data.UUTDecimalDigits + 1;
                    integerDigits.Add(integerInOutput);
                }

                data.ReferenceDecimalDigits = integerDigits.Max();
                data.AccuracyGrades = (AccuracyGradesSetting)GlobalParam.Instance.PressureTransmitter.Accuracy;

                // Only a full rebuild re-initializes the profile and the calculation items. A
                // partial call, such as one after an accuracy change, keeps the existing points.
                if (initialAllInfo)
                {
                    InitilizeProfile(data);

                    InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// Follows the same digit rules as InitializeData, but always creates a new object. That
        /// object is marked InCalibration, and its profile is set explicitly before profile and
        /// item initialization.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            PressureTransmitterInfo pInfo = this.CalRecord.UUTInfo as PressureTransmitterInfo;
            this.CalRecord.TestConfiguration.Profile = this.InitializeProfile(pInfo);

            TestDataBase data = new JJG882_2019_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, (AccuracyGradesSetting)GlobalParam.Instance.PressureTransmitter.Accuracy);///构造一个测试数据对象，传入 构造器中
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            List<Int32> integerDigits = new List<Int32>();

            int integerInRange = pInfo.Range.GetRoundDigits(6);
            integerDigits.Add(integerInRange);
            if (pInfo.OutputSignal.Type == SignalType.Pressure)
            {
                int integerInOutput = data.UUTDecimalDigits + 1;
                integerDigits.Add(integerInOutput);
            }

            data.ReferenceDecimalDigits = integerDigits.Max();
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = this.CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);

            InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// 基础数据变更时调用，初始化数据对象
        /// </summary>
        /// <param name="pInfo"></param>
        /// <returns></returns>
        private PressureCalibrationProfile InitializeProfile(PressureTransmitterInfo pInfo)
        {
            PressureCalibrationProfile profile = new PressureCalibrationProfile();

            // When the current test data already has a PressureCalibrationProfile, that object is
            // reused and changed in place instead of the new one.
            if (this.CalRecord.TestData != null && this.CalRecord.TestData.Profile != null
                && this.CalRecord.TestData.Profile is PressureCalibrationProfile)
            {
                profile = this.CalRecord.TestData.Profile as PressureCalibrationProfile;
            }
            profile.Range = pInfo.Range;
            // Negative set points are fixed at 3. The number of positive set points depends on the
            // accuracy.
            profile.NegativeSetPointNumber = 3;

            // Example: an accuracy of 0.075 or 0.1 uses the 0.1-class set point count from the
            // global settings; 0.2 or 0.5 uses the 0.2-class count.
            if (pInfo.Accuracy.FSPercent <= 0.1)
            {
                profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
            }
            else
            {
                profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
            }
            profile.UUTConfiguration = this.CalRecord.UUTConfiguration;

            // 转换至富模型
            PressureCalibrationProfileViewModel pcpVm = new PressureCalibrationProfileViewModel(profile);
            // The profile passes through PressureCalibrationProfileViewModel, and what
            // GetCalibrationProfile returns is cast back to PressureCalibrationProfile. A result
            // of another type becomes null.
            profile = pcpVm.GetCalibrationProfile() as PressureCalibrationProfile;

            return profile;
        }

        /// <summary>
        /// Prepares a data object after its profile changes: the profile's set points, grouped rows
        /// and set point rounding are applied, and then the static pressure values are taken from
        /// the templates.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;

            JJG882_2019_TestData stdata = data as JJG882_2019_TestData;
            if (stdata != null)
            {
                // The data's own profile initialization runs before the grouping, because the
                // grouping and rounding step reads the resulting PressureData.
                stdata.InitilizeProfile(true);
            }
            this.InitialBindingPressureData(stdata);
            // Each data object gets a new set point record that copies only the template's change
            // type, so later edits to it do not change the template.
            stdata.StaticPressureValue = new StaticPressureSetPointData { StaticPressureValueChangeType = TempStaticPressureData.StaticPressureValueChangeType };
            stdata.StaticPressure = TempStaticPressure;
            
            // A rebuilt data object has no result yet, so the non-pass area is hidden.
            IsShowNoPassExpander = false;
        }
        #endregion

        #region 初始化检定项目
        /// <summary>
        /// Set only by EditCalibrationItemsProfile, around its call that re-applies items. When
        /// true, InitialTestItem updates saved data as well.
        /// </summary>
        private bool IsManualInitialTestItem = false;
        /// <summary>
        /// Picks the calibration items that match the UUT's service condition and, under the rules
        /// below, pushes them into the test data.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null) return;
            PressureTransmitterInfo dialInfo = this.CalRecord.UUTInfo as PressureTransmitterInfo;

            // Without a stored item config, the items come from the UUT configuration, and the
            // record stores a copy made by binary serialize and deserialize. With a stored config,
            // the items are filtered from it.
            if (this.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                this.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)Cal2.Util.SerializerFactory.BinaryDeserialize(null, Cal2.Util.SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            else
                CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            // When the filter finds nothing for this service condition, the configuration's items
            // are used again and the stored config is overwritten with a fresh copy.
            if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                this.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)Cal2.Util.SerializerFactory.BinaryDeserialize(null, Cal2.Util.SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            var td = testdata as JJG882_2019_TestData;
            // Items are applied to a new record, to data not yet saved (empty ID), or when the
            // manual flag is set. Other saved data keeps its items.
            if (td != null && ((IsNew || string.IsNullOrEmpty(td.ID)) || IsManualInitialTestItem))
            {
                td.UUTInfo = dialInfo;
                td.InitialCalibrationItems(this.IsNew, CalibrationItemList);
            }
        }

        /// <summary>
        /// 重新初始化测试数据
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only a new record that is not a copy is rebuilt. Existing and copied records keep
            // their measured data when base info changes.
            if (IsNew && !IsCopy)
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
        #endregion

        #region 数据验证
        public override Boolean ValidBaseInfo(ref string errorMessage)
        {
            bool b = true;
            // The base result starts the check, and each failed rule below can only turn it to
            // false. Every failure appends one localized line ending in a CRLF.
            b = base.ValidBaseInfo(ref errorMessage);

            PressureTransmitterInfo info = this.CalRecord.UUTInfo as PressureTransmitterInfo;
            if (String.IsNullOrEmpty(info.UUTName))
            {
                b = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (info.ServiceCondition == ServiceConditionType.Unknown)
            {
                b = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";

            }
            if (!info.Accuracy.IsValidAccuracy())
            {
                b = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // A NaN bound or a missing lower-bound unit counts as an empty range.
            if (double.IsNaN(info.Range.Down.P) || double.IsNaN(info.Range.Up.P) || info.Range.Down.Unit == null)
            {
                b = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The resolution must be a positive number; a resolution of 0 or NaN fails.
            if (double.IsNaN(info.Resolution) || info.Resolution <= 0)
            {
                b = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (info.SensorType == PressureSensorType.Unknow)
            {
                b = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (info.TransmitterType == null)
            {
                b = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_PROFILE_TRANSMITTERTYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (info.TransferFunction == TransferFunction.Unknow)
            {
                b = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_TRANSFERFUNCTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (info.OutputSignal == null)
            {
                b = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return b;
        }
        #endregion

        #region 值改变事件
        /// <summary>
        /// Sets the output range for the chosen signal type. For an electric signal,
        /// IsElectricSingal is set as well.
        /// </summary>
        private void SignalTypeSelectionChanged()
        {
            PressureTransmitterInfo pInfo = this.CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo == null) return;
            if (pInfo.OutputSignal.Type == null) return;
            // An electric signal resets the output to 4 to 20 mA. Any other type copies the range;
            // for example, a range of 0 to 100 kPa gives an output of 0 to 100 with the unit kPa.
            if (pInfo.OutputSignal.Type.ID == SignalType.ElectricSignal.ID)
            {
                IsElectricSingal = true;
                pInfo.OutputSignal.LRV = 4.0;
                pInfo.OutputSignal.URV = 20.0;
                pInfo.OutputSignal.Unit = "mA";
            }
            else
            {
                IsElectricSingal = false;
                pInfo.OutputSignal.LRV = pInfo.Range.Down.P;
                pInfo.OutputSignal.URV = pInfo.Range.Up.P;
                pInfo.OutputSignal.Unit = pInfo.Range.Unit.ToString();

            }
        }

        /// <summary>
        /// 选择变送器类型以及当类型为压力变送器的时候初始化输出信号类型，压力变送器表的传输函数类型，压力变送器输出信号类型，HART通讯输出类型并重新初始化数据对象
        /// </summary>
        private void TransmitterTypeSelectionChanged()
        {
            if (this.CalRecord == null) return;
            var pInfo = this.CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo == null) return;
            if (pInfo.TransmitterType == null) return;
            // The type is re-linked to the list entry with the same UUTTypeID. If there is no
            // match, it becomes null.
            pInfo.TransmitterType = this.TransmitterTypeList.Where(t => t.UUTTypeID == pInfo.TransmitterType.UUTTypeID).FirstOrDefault();

            // There are three branches on UUTTypeID. The first keeps the output type or defaults
            // it to electric and shows the common fields. The second shows the HART fields,
            // ensures a transfer function, and treats the output as non-electric when the HART
            // item is PV. Any other type is forced to a pressure output.
            if (pInfo.TransmitterType.UUTTypeID == 10030010)
            {
                if (pInfo.OutputSignal.Type == null)
                {
                    pInfo.OutputSignal.Type = SignalType.ElectricSignal;
                }
                IsCommonTransmitter = true;
                IsHARTDevice = false;
                IsElectricSingal = pInfo.OutputSignal.Type == SignalType.ElectricSignal;
            }
            else if (pInfo.TransmitterType.UUTTypeID == 10030020)
            {
                pInfo.HARTProcessItem = pInfo.HARTProcessItem;
                if (pInfo.TransferFunction == TransferFunction.Unknow)
                    pInfo.TransferFunction = TransferFunction.Linear;
                IsCommonTransmitter = false;
                IsHARTDevice = true;
                if (pInfo.HARTProcessItem == HART.PV)
                    IsElectricSingal = false;
                else
                    IsElectricSingal = true;
            }
            else
            {
                pInfo.OutputSignal.Type = SignalType.Pressure;
                if (pInfo.TransferFunction == TransferFunction.Unknow)
                    pInfo.TransferFunction = TransferFunction.Linear;
                IsCommonTransmitter = false;
                IsHARTDevice = false;
                IsElectricSingal = false;
            }
            // Both data objects are rebuilt for new records, because the type can change the
            // signal and therefore the digits.
            RedoInitializeTestData(true);
        }

        private void PressureSensorTypeSelectionChanged()
        {
            // Re-applies the calculation items to both data objects under InitialTestItem's rules.
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }
        private void ResolutionSelectionChanged()
        {
            // Rebuilds both data objects for new records, so the UUT digits follow the new
            // resolution.
            PressureTransmitterInfo pInfo = this.CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo == null) return;
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// 量程改变触发
        /// </summary>
        private void RangeTextChanged()
        {
            PressureTransmitterInfo info = this.CalRecord.UUTInfo as PressureTransmitterInfo;
            // The resolution is derived before the data is rebuilt, so the rebuilt data's digits
            // come from the new resolution.
            info.GetResolution();
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// 量程单位下拉框选择LRV或URV时触发
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            var info = this.CalRecord.UUTInfo as PressureTransmitterInfo;
            // The range unit follows the lower bound's unit string. For a non-electric output, the
            // output unit then takes the same text.
            info.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(info.Range.Down.SUnit);
            info.Resolution = info.Resolution;
            if (!info.IsElectricSignalData)
            {
                info.OutputSignal.Unit = info.Range.Unit.ToString();
            }
        }
        /// <summary>
        /// 准确度下拉框选择改变时触发
        /// </summary>
        private void AccuracySelectionChanged()
        {
            // false keeps the data objects but refreshes the profile, digits and accuracy grades,
            // so the set point count can change with the accuracy.
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 变送器输出信号的范围改变时触发，如LRV、URV
        /// </summary>
        private void OutputSignalTextChanged()
        {
            // New output bounds can change the digits and points, so new records are fully
            // rebuilt.
            RedoInitializeTestData(true);
        }
        /// <summary>
        /// 选择变送器输出信号的单位时触发，如mA、MPa、kPa等
        /// </summary>
        private void OutputSignalUnitSelectionChanged()
        {
            // Reads the UUT info through TestData and does nothing until both the record and its
            // test data exist.
            if ((this.CalRecord == null) || (this.CalRecord.TestData == null)) return;
            var dialInfo = this.CalRecord.TestData.UUTInfo as PressureTransmitterInfo;
            // Only the exact unit string mA gets the full supply list. Any other unit gets the
            // list without the loop type.
            if (dialInfo.OutputSignal.Unit == "mA")
            {
                SupplyTypeList = PressureTransmitterSupplyType.GetAllType();
            }
            else
            {
                SupplyTypeList = PressureTransmitterSupplyType.GetAllTypeWithoutLoop();
                // For a non-mA output, a missing supply type or TwoWithPowerSuppluy is replaced
                // with the first entry of the reduced list.
                if (dialInfo.PressureTransimitterPowerSupplyType == null || dialInfo.PressureTransimitterPowerSupplyType == PressureTransmitterSupplyType.TwoWithPowerSuppluy)
                {
                    dialInfo.PressureTransimitterPowerSupplyType = SupplyTypeList.FirstOrDefault();
                }
            }

        }


        /// <summary>
        /// 使用条件下拉框选择改变时触发
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            // A new service condition selects a different item subset, which is re-applied to both
            // data objects.
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }
        private void HARTProcessItemSelectionChanged()
        {
            // Ignored unless the transmitter is HART. A PV item means a non-electric output.
            if (!IsHARTDevice) return;
            PressureTransmitterInfo pInfo = this.CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo.HARTProcessItem == HART.PV)
                IsElectricSingal = false;
            else
                IsElectricSingal = true;
            RedoInitializeTestData(true);
            // The HART item is written after the rebuild, because the rebuild can replace both
            // data objects and the new objects would otherwise lose it.
            if (this.CalRecord.AsFoundData != null)
            {
                JJG882_2019_TestData data = this.CalRecord.AsFoundData as JJG882_2019_TestData;
                data.SelectedHARTProcessItem = pInfo.HARTProcessItem;
            }
            if (this.CalRecord.AsLeftData != null)
            {
                JJG882_2019_TestData data = this.CalRecord.AsLeftData as JJG882_2019_TestData;
                data.SelectedHARTProcessItem = pInfo.HARTProcessItem;
            }
        }
        private void AsFoundStaticPressureTypeSelectedChanged()
        {
            //压力压差变送器是根据静压类型来有不同的信息的录入，
            if (CalRecord.TestData != null && (CalRecord.TestData as JJG882_2019_TestData).TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration && (this.CalRecord.TestData.UUTInfo as PressureTransmitterInfo).SensorType == PressureSensorType.D)
            {
                // Reached only when the current test data calibrates static pressure and the
                // sensor type is D.
                if (this.CalRecord.AsFoundData != null)
                    StaticPressureTypeSelectionChanged(this.CalRecord.AsFoundData as JJG882_2019_TestData);
                // After the change, the upper range fields follow whether the change type is
                // RangeValueChange.
                IsShowAsFoundUpperRangeValue = (this.CalRecord.AsFoundData as JJG882_2019_TestData).StaticPressureValue.StaticPressureValueChangeType == StaticPressureType.RangeValueChange;
            }
        }
        /// <summary>
        /// Gives the data a lower-value-first set point record if it has none, and copies it into
        /// the template only while the template is null.
        /// </summary>
        private void StaticPressureTypeSelectionChanged(JJG882_2019_TestData data)
        {
            if (data.StaticPressureValue == null)
                data.StaticPressureValue = new StaticPressureSetPointData { StaticPressureValueChangeType=StaticPressureType.LowerValueChange};
            if (TempStaticPressureData == null)
                TempStaticPressureData = data.StaticPressureValue;
        }
        private void AsLeftStaticPressureTypeSelectedChanged()
        {
            // Mirrors the as-found handler for the as-left data, under the same static pressure
            // and sensor type D conditions.
            if ((CalRecord.TestData as JJG882_2019_TestData).TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration && (this.CalRecord.TestData.UUTInfo as PressureTransmitterInfo).SensorType == PressureSensorType.D)
            {
                if (this.CalRecord.AsLeftData != null)
                    StaticPressureTypeSelectionChanged(this.CalRecord.AsLeftData as JJG882_2019_TestData);
                IsShowAsLeftUpperRangeValue = (this.CalRecord.AsLeftData as JJG882_2019_TestData).StaticPressureValue.StaticPressureValueChangeType == StaticPressureType.RangeValueChange;
            }
        }
        private void AsFoundStaticPressureTextChanged()
        {
            // Acts only when static pressure is calibrated and the sensor type is D.
            if ((CalRecord.TestData as JJG882_2019_TestData).TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration && (this.CalRecord.TestData.UUTInfo as PressureTransmitterInfo).SensorType == PressureSensorType.D)
            {
                if (this.CalRecord.AsFoundData != null)
                    StaticPressureTextChanged(this.CalRecord.AsFoundData as JJG882_2019_TestData);
            }
        }
        private void AsLeftStaticPressureTextChanged()
        {
            if ((CalRecord.TestData as JJG882_2019_TestData).TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration && (this.CalRecord.TestData.UUTInfo as PressureTransmitterInfo).SensorType == PressureSensorType.D)
            {
                if (this.CalRecord.AsLeftData != null)
                    StaticPressureTextChanged(this.CalRecord.AsLeftData as JJG882_2019_TestData);
            }
        }
        private void StaticPressureTextChanged(JJG882_2019_TestData data)
        {
            // A missing static pressure defaults to 1 MPa. The result becomes the template only
            // while the template is null.
            if (data.StaticPressure == null)
            {
                data.StaticPressure = new Pressure(1, "MPa");
            }
            else
            {
                data.StaticPressure = data.StaticPressure;
            }
            if (TempStaticPressure == null)
                TempStaticPressure = data.StaticPressure;
        }

        /// <summary>
        /// 选取压力变送器电源类型
        /// </summary>
        private void EditPressureTransimitterPowerSupplyType()
        {
            // Opens the supply dialog with the current type and the list for the current output
            // unit. The result is applied only when the user confirms.
            var pInfo = CalRecord.TestData.UUTInfo as PressureTransmitterInfo;
            PressureTransimitterPowerSupplySelectionViewModel model = new PressureTransimitterPowerSupplySelectionViewModel(pInfo.PressureTransimitterPowerSupplyType, SupplyTypeList);
            bool? ret = _uiVisualizer.ShowDialog("Cal2UI_PowerSupplySelectionView", model);
            if (ret.HasValue && ret.Value)
            {
                pInfo.PressureTransimitterPowerSupplyType = model.SelectedSupplyType;
                // The supply value and its edit state are refreshed for the new type.
                PressureTransimitterPowerSupplyTypeChanged();
            }
        }
        public void PressureTransimitterPowerSupplyTypeChanged()
        {
            if (CalRecord == null || CalRecord.TestData == null) return;
            var pInfo = CalRecord.TestData.UUTInfo as PressureTransmitterInfo;

            // Two-wire without a supply gives 0 V and locks the value. Two-wire with a supply
            // gives 24 V and locks it. Any other type starts at 24 V and can be edited.
            if (pInfo.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.TwoWithoutPowerSupply.ID)
            {
                pInfo.PowerSupplyValue = 0.0;
                IsEnabledChangePowerValue = false;
            }
            else if (pInfo.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.TwoWithPowerSuppluy.ID)
            {
                pInfo.PowerSupplyValue = 24.0;
                IsEnabledChangePowerValue = false;
            }
            else
            {
                pInfo.PowerSupplyValue = 24.0;
                IsEnabledChangePowerValue = true;
            }
        }
        /// <summary>
        /// 计算单个静压对应的静压误差
        /// </summary>
        public void AsFoundCalculateStaticPressureTolerance()
        {
            // Calculates the static pressure error only when static pressure is calibrated and the
            // sensor type is D.
            if ((CalRecord.TestData as JJG882_2019_TestData).TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration && (this.CalRecord.TestData.UUTInfo as PressureTransmitterInfo).SensorType == PressureSensorType.D)
            {
                if (this.CalRecord.AsFoundData != null)
                    (this.CalRecord.AsFoundData as JJG882_2019_TestData).CalculateStaticPressureTolerance(true);
            }
        }
        public void AsLeftCalculateStaticPressureTolerance()
        {
            // Does the same as the as-found version, for the as-left data.
            if ((CalRecord.TestData as JJG882_2019_TestData).TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration && (this.CalRecord.TestData.UUTInfo as PressureTransmitterInfo).SensorType == PressureSensorType.D)
            {
                if (this.CalRecord.AsLeftData != null)
                    (this.CalRecord.AsLeftData as JJG882_2019_TestData).CalculateStaticPressureTolerance(true);
            }
        }
        #endregion
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // Groups the pressure rows when they exist, then rounds each row's calibration point
            // through the data's profile.
            if (testData == null) return;
            JJG882_2019_TestData data = testData as JJG882_2019_TestData;
            if (data != null)
            {
                if (data.PressureData != null)
                {
                    data.InitilizeGroupedTestDataList();
                }
            }

            data.Profile.RoundSetPoint(data.PressureData.Select(t => t.CalibrationPoint), data);
        }

        #region TestItem绑定
        /// <summary>
        /// 将TestItem和TestItemCode校准结果进行绑定
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <returns></returns>
        public override Boolean BindingTestItemWithCode(TestDataBase testDataBase)
        {
            // Binds the four coded items (appearance, tightness, insulation resistance and
            // insulation strength) to the data's matching statuses. Returns false for data of
            // another type.
            var testData = testDataBase as JJG882_2019_TestData;
            if (testData == null)
            {
                return false;
            }
            else
            {
                testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfAppearanceCheck);
                testData.TestItemOfTightnessWithCode.TestItemStatusBinding(() => testData.TestItemOfTightness);
                testData.TestItemOfInsulationResistanceWithCode.TestItemStatusBinding(() => testData.TestItemOfInsulationResistance);
                testData.TestItemOfInsulationStrengthWithCode.TestItemStatusBinding(() => testData.TestItemOfInsulationStrength);
                return true;
            }
        }

        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            // Unbinds the same four coded items that BindingTestItemWithCode binds.
            var testData = testDataBase as JJG882_2019_TestData;
            if (testData != null)
            {
                testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
                testData.TestItemOfTightnessWithCode.TestItemStatusUnBinding();
                testData.TestItemOfInsulationResistanceWithCode.TestItemStatusUnBinding();
                testData.TestItemOfInsulationStrengthWithCode.TestItemStatusUnBinding();
            }
        }
        #endregion
        #region 设置默认值
        public override void SetDefaultValue(TestDataBase testData)
        {
            // For each round-trip row, the UUT readings in both strokes are set to the reference
            // EMF values of that stroke.
            if (testData == null) return;

            JJG882_2019_TestData data = testData as JJG882_2019_TestData;
            if (data != null)
            {
                if (data.PressureData != null)
                {
                    foreach (RoundTripPressureTransmitterSetPointData item in data.PressureData)
                    {
                        item.AscUUTValue = item.AscRefEMF;
                        item.DescUUTValue = item.DescRefEMF;
                    }
                }
            }
        }
        #endregion

        #region 高度差修正
        private void NewAltitudeDifferenceCorrection(object obj)
        {
            if (this.CalRecord.TestData == null) return;
            // Edits a clone of the profile so that cancelling leaves the data unchanged. The clone
            // is cast to PressureCalibrationProfile.
            PressureCalibrationProfile profile = this.CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;
            AltitudeDifferenceCorrectionViewModel model = new AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection, profile.DeltaH, profile.GravityAcceleration, profile.MediumDensity,
                profile.RelativeMolecularMass, profile.IsGasMediume, true);
            bool? ret = _uiVisualizer.ShowDialog(@"Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", model);
            if (ret.HasValue && ret.Value)
            {
                // 高度差修正
                profile.IsEnableAltitudeCorrection = model.IsEnableAltitudeCorrection;
                profile.DeltaH = model.DeltaH;
                profile.GravityAcceleration = model.GravityAcceleration;
                profile.MediumDensity = model.MediumDensity;
                profile.IsGasMediume = model.IsGasMediume;
                profile.RelativeMolecularMass = model.RelativeMolecularMass;

                // Both data objects receive the same edited profile object, and the data is then
                // recalculated without messages.
                if (this.CalRecord.AsLeftData != null)
                {
                    this.CalRecord.AsLeftData.Profile = profile;
                }
                if (this.CalRecord.AsFoundData != null)
                {
                    this.CalRecord.AsFoundData.Profile = profile;
                }

                this.Calculate(false);
            }
        }
        #endregion

        #region 数据表格选中项改变的Command
        /// <summary>
        /// AsFound 数据表格选中项改变
        /// </summary>
        /// <param name="e"></param>
        private void OnAsFoundDataGridSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A change that only removes rows does not touch the selection. Otherwise the first
            // added row becomes the selected as-found row.
            if (e.AddedItems.Count == 0) return;
            selectedAsFoundSpData = e.AddedItems[0] as RoundTripPressureTransmitterSetPointData;
            IsShowAsFoundReadingImage = HasImage(selectedAsFoundSpData);
        }

        /// <summary>
        /// AsLeft 数据表格选中项改变
        /// </summary>
        /// <param name="e"></param>
        private void OnAsLeftDataGridSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Works the same way for the as-left grid.
            if (e.AddedItems.Count == 0) return;
            selectedAsLeftSpData = e.AddedItems[0] as RoundTripPressureTransmitterSetPointData;
            IsShowAsLeftReadingImage = HasImage(selectedAsLeftSpData);
        }
        #endregion

        #region 读示数图像
        private bool HasImage(RoundTripPressureTransmitterSetPointData setPointData)
        {
            // True only when recognition images are enabled globally, the row exists, and it has
            // an up-stroke or down-stroke image ID.
            return GlobalParam.Instance.IsShowRecognizeImage && setPointData != null
                && (!string.IsNullOrEmpty(setPointData.AscImageFileID) || !string.IsNullOrEmpty(setPointData.DescImageFileID));
        }

        public override List<Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading> PrepareAsFoundShowReadingImage()
        {
            // Builds the images for the row last selected in the as-found grid.
            return PrepareShowReadingImage(this.CalRecord, selectedAsFoundSpData);
        }

        public override List<Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading> PrepareAsLeftShowReadingImage()
        {
            // Builds the images for the row last selected in the as-left grid.
            return PrepareShowReadingImage(this.CalRecord, selectedAsLeftSpData);
        }

        public List<Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading> PrepareShowReadingImage(CalibrationRecord record, RoundTripPressureTransmitterSetPointData setPointData)
        {
            List<Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading> images = new List<Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading>();
            // Adds up to two images: the up-stroke image with its up reading, then the down-stroke
            // image with its down reading. With no IDs, the list is empty.
            if (!string.IsNullOrEmpty(setPointData.AscImageFileID))
            {
                images.Add(new ImageOfReading(record, setPointData.AscImageFileID, setPointData.AscUUTValueString, TestStroke.Up));
            }
            if (!string.IsNullOrEmpty(setPointData.DescImageFileID))
            {
                images.Add(new ImageOfReading(record, setPointData.DescImageFileID, setPointData.DescUUTValueString, TestStroke.Down));
            }
            return images;
        }

        protected override bool DoExportReadingImage(string dataSaveFolder, TestDataBase testDataBase)
        {
            // Exports both strokes for every row. Example names: a set point of 10 with an up
            // reading of 10.02 gives 10_Asc_10.02.
            bool sign = false;
            var testData = testDataBase as JJG882_2019_TestData;
            if (testData != null)
            {
                foreach (RoundTripPressureTransmitterSetPointData spData in testData.PressureData)
                {
                    sign = ImageOfReading.Export(CalRecord, spData.AscImageFileID, dataSaveFolder, string.Format("{0}_Asc_{1}", spData.CalibrationPoint.BindingSetPoint, spData.AscUUTValue));
                    sign = ImageOfReading.Export(CalRecord, spData.DescImageFileID, dataSaveFolder, string.Format("{0}_Desc_{1}", spData.CalibrationPoint.BindingSetPoint, spData.DescUUTValue));
                }
            }
            // Returns the result of the last Export call. It returns false when there are no rows
            // or when the data is not JJG882_2019_TestData.
            return sign;
        }
        #endregion
    }
}
