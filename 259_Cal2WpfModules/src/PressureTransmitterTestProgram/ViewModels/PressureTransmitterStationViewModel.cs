/*
 * Station view model for a pressure transmitter under test. It builds pick lists for resolution,
 * transfer function, output signal type, electric unit and HART process item, fills defaults on
 * the UUT, and keeps the output signal range and unit in step with the chosen subtype and HART
 * item. Data from a query or scan reaches this.UUT through UpdateUUTInfo, ReplaceHiddenFields or
 * SetScanUUTToStation, each of which also hands it to the base class. Unit and range edits go
 * through OutRangeTextChanged, which flags a feature change and clears the panel's working
 * multimeter before the test program reassigns multimeters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Core.Extensions;
using Cal2.Device.Interfaces.Base;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels
{
    /// <summary>
    /// 压力变送器试验站界面视图模型类
    /// </summary>
    public class PressureTransmitterStationViewModel : PressureTestProgramStationViewModel
    {
        #region 公共属性
        /// <summary>
        /// Bound to the output range text; it runs OutRangeTextChanged, the same routine the unit
        /// setter calls after a real change.
        /// </summary>
        public IDelegateCommand OutRangeTextChangedCommand { get; private set; }

        public string StationConfigFilePath
        {
            // Rebuilt on every read from the user station-config folder plus a fixed file name.
            get { return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "DigitalPressureGaugeStationConfig.ini"; }
        }

        /// <summary>
        /// 分辨力列表
        /// </summary>
        private List<double> _ResolutionList;
        /// <summary>
        /// Candidate resolutions, one per decimal place; OnRangeTextChanged picks the entry whose
        /// decimal count matches the reader's raw value.
        /// </summary>
        public List<double> ResolutionList
        {
            get { return this._ResolutionList; }
            set { SetPropertyValue(ref this._ResolutionList, value, "ResolutionList"); }
        }

        /// <summary>
        /// 特征函数列表
        /// </summary>
        private List<TransferFunction> _TransferFunctionList;
        public List<TransferFunction> TransferFunctionList
        {
            get { return this._TransferFunctionList; }
            set { SetPropertyValue(ref this._TransferFunctionList, value, "TransferFunctionList"); }
        }

        /// <summary>
        /// 压力变送器输出信号类别－－通用类型
        /// </summary>
        private List<SignalType> _GeneralPressureTransmitterTypeList;
        public List<SignalType> GeneralPressureTransmitterTypeList
        {
            get { return this._GeneralPressureTransmitterTypeList; }
            set { SetPropertyValue(ref this._GeneralPressureTransmitterTypeList, value, "GeneralPressureTransmitterTypeList"); }
        }

        private List<ElectricSignalUnit> _OutputSignalUnitList;
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return this._OutputSignalUnitList; }
            set { SetPropertyValue(ref this._OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }

        private ElectricSignalUnit _OutputSignalUnitSelectedItem;
        public ElectricSignalUnit OutputSignalUnitSelectedItem
        {
            get { return this._OutputSignalUnitSelectedItem; }
            set
            {
                // The UUT is written only when SetPropertyValue returns true, so re-selecting the
                // same item neither touches the UUT nor re-runs OutRangeTextChanged.
                if (SetPropertyValue(ref this._OutputSignalUnitSelectedItem, value, "OutputSignalUnitSelectedItem"))
                {
                    // A null selection sets both unit fields to an empty string instead of keeping
                    // the old name.
                    this.UUT.OutputSignalUnit = this.UUT.OutputSignalUnitString =
                        value != null ? value.Name : string.Empty;
                    // Re-runs the change handling so the panel's working multimeter is cleared and
                    // the test program reassigns multimeters for the new unit.
                    OutRangeTextChanged();
                }
            }
        }

        /// <summary>
        /// 压力变送器输出信号类别－－HART类型
        /// </summary>
        private List<HART> _HARTItemsList;
        public List<HART> HARTItemsList
        {
            get { return this._HARTItemsList; }
            set { SetPropertyValue(ref this._HARTItemsList, value, "HARTItemsList"); }
        }

        /// <summary>
        /// Set only by UUTSubTypeSelectionChanged; HARTProcessItemChanged does nothing while it is
        /// false.
        /// </summary>
        private bool _IsHartTransmitter;
        public bool IsHartTransmitter
        {
            get { return this._IsHartTransmitter; }
            set { SetPropertyValue(ref this._IsHartTransmitter, value, "IsHartTransmitter"); }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 压力变送器试验站界面视图模型类
        /// </summary>
        public PressureTransmitterStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram)
            : this(pressureTestProgram, null)
        {

        }

        /// <summary>
        /// 压力变送器试验站界面视图模型类
        /// </summary>
        public PressureTransmitterStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram,
                                                   AutoReaderViewModel autoReader)
            : base(pressureTestProgram, autoReader)
        {
            // Wires the range-text command to the same handler the unit setter uses.
            this.OutRangeTextChangedCommand = new DelegateCommand(OutRangeTextChanged);

            //精度等级
            this.AccuracyGradeCN = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList;
                
            // Six entries from 1 down to 0.00001, covering zero to five decimal places.
            this.ResolutionList = new List<double> { 1.0, 0.1, 0.01, 0.001, 0.0001, 0.00001 };

            // These lists are read by InitializeUUTDefaultValue and UUTSubTypeSelectionChanged,
            // e.g. the first transfer function becomes the default for a UUT whose transfer
            // function is Unknow.
            this.TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            this.GeneralPressureTransmitterTypeList = SignalType.GetGeneralPressureTransmitterSignalTypes();
            this.OutputSignalUnitList = ElectricSignalUnit.GetUnits();
            this.HARTItemsList = HART.GetHARTProcessTypeItems().ToList();
        }

        #endregion

        /// <summary>
        /// Fills unset UUT fields in a fixed order: transfer function, output signal type, electric
        /// range and unit, selected unit item, resolution, then subtype-driven adjustments.
        /// </summary>
        protected override void InitializeUUTDefaultValue(Cal2.DomainModel.UUT uut)
        {
            // Runs before the checks below, so they only fill what is still unset after the base
            // defaults.
            base.InitializeUUTDefaultValue(uut);
            if(uut.TransferFunctionObject == TransferFunction.Unknow)
            {
                uut.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
            }
            if (!uut.OutputSignalTypeID.HasValue)
            {
                // With the instrument recognizer enabled the last general signal type is the
                // default, otherwise the first; an empty list yields null.
                if (this.TestProgramViewModel.EnabledInstrumentReconginer)
                    uut.PressureTransimitterOutputSignalTypeObject = GeneralPressureTransmitterTypeList.LastOrDefault();
                else
                    uut.PressureTransimitterOutputSignalTypeObject = GeneralPressureTransmitterTypeList.FirstOrDefault();
            }

            // Applies only to an electric output: if either range end is missing or the unit
            // matches no list entry, the whole range is reset, even an end that was already set.
            // Example: LRV 0, URV null, unit "mA" becomes 4, 20, "mA".
            if ((!uut.OutputSignalLRV.HasValue || !uut.OutputSignalURV.HasValue || OutputSignalUnitList.FindAll(t=>t.Name == uut.OutputSignalUnit).Count == 0) && uut.OutputSignalTypeID == SignalType.ElectricSignal.ID)
            {
                uut.OutputSignalLRV = 4;
                uut.OutputSignalURV = 20;
                uut.OutputSignalUnit = "mA";
            }

            // A non-empty unit on the UUT selects the matching item, or "mA" when none matches,
            // and the setter writes that name back into OutputSignalUnit and OutputSignalUnitString.
            if (!string.IsNullOrEmpty(uut.OutputSignalUnit))
            {
                OutputSignalUnitSelectedItem =
                    OutputSignalUnitList.Where(t => t.Name == uut.OutputSignalUnit).FirstOrDefault()
                    ?? OutputSignalUnitList.Where(t => t.Name == "mA").FirstOrDefault();
            }
            // NaN counts as unset, so a stored NaN is replaced by 0.0001.
            if (!uut.Resolution.HasValue || double.IsNaN(uut.Resolution.Value))
            {
                // The default is written through UUTResolution while the check above reads
                // Resolution.
                uut.UUTResolution = 0.0001;
            }

            // Runs last so subtype rules can override the defaults above, e.g. the HART branch
            // forces ElectricSignal and a 4 to 20 range.
            UUTSubTypeSelectionChanged();
        }

        /// <summary>
        /// After the base replacement, the transmitter fields are copied from the query result as
        /// they are, including null or Unknow values.
        /// </summary>
        protected override void ReplaceHiddenFields(Cal2.DomainModel.UUT queryUUT)
        {
            base.ReplaceHiddenFields(queryUUT);
            this.UUT.PressureSensorType = queryUUT.PressureSensorType;
            this.UUT.UUTSubType = queryUUT.UUTSubType;
            this.UUT.UUTSubTypeID = queryUUT.UUTSubTypeID;
            this.UUT.PressureTransimitterOutputSignalTypeObject = queryUUT.PressureTransimitterOutputSignalTypeObject;
            this.UUT.OutputSignalLRV = queryUUT.OutputSignalLRV;
            this.UUT.OutputSignalURV = queryUUT.OutputSignalURV;
            this.UUT.TransferFunctionObject = queryUUT.TransferFunctionObject;
            this.UUT.HARTProcessItem = queryUUT.HARTProcessItem;
        }

        /// <summary>
        /// With checkDutInfo the transmitter fields are merged, each copied only when it holds a
        /// value other than null, Unknow or empty; without it they are overwritten as a group, and
        /// only that path copies UUTResolution. Nothing here is copied unless copyOtherInfo is
        /// true, and the base call runs in every case, also for a null uut.
        /// </summary>
        public override void UpdateUUTInfo(Cal2.DomainModel.UUT uut, bool checkDutInfo, bool copyOtherInfo, bool isAutoGenerateModel = true, bool isVerifyFieldAllowCopy = false)
        {
            if(uut != null)
            {
                if (checkDutInfo)
                {
                    if (copyOtherInfo)
                    {
                        var q = uut.PressureSensorType;//j让编译器不执行if外侧的统一判断，理由是有些值允许过滤掉
                        // An incoming Unknow keeps the current sensor type instead of erasing it.
                        if (uut.PressureSensorType != PressureSensorType.Unknow)
                            this.UUT.PressureSensorType = uut.PressureSensorType;               
             
                        if (uut.UUTSubType != null)
                            this.UUT.UUTSubType = uut.UUTSubType;
                        if (uut.UUTSubTypeID != null)
                            this.UUT.UUTSubTypeID = uut.UUTSubTypeID;
                        // Both null and Unknow leave the current output signal type in place.
                        if (uut.PressureTransimitterOutputSignalTypeObject != null && uut.PressureTransimitterOutputSignalTypeObject != SignalType.Unknow)
                            this.UUT.PressureTransimitterOutputSignalTypeObject = uut.PressureTransimitterOutputSignalTypeObject;

                        if (uut.OutputSignalLRV.HasValue)
                            this.UUT.OutputSignalLRV = uut.OutputSignalLRV;
                        if (uut.OutputSignalURV.HasValue)
                            this.UUT.OutputSignalURV = uut.OutputSignalURV;

                        var q2 = uut.TransferFunctionObject;//j让编译器不执行if外侧的统一判断，理由是有些值允许过滤掉
                        if (uut.TransferFunctionObject != TransferFunction.Unknow)
                            this.UUT.TransferFunctionObject = uut.TransferFunctionObject;

                        var q3 = uut.HARTProcessItem;//j让编译器不执行if外侧的统一判断，理由是有些值允许过滤掉
                        if (uut.HARTProcessItem != HART.UnKnown)
                            this.UUT.HARTProcessItem = uut.HARTProcessItem;
                    }
                }
                else
                {
                    if (copyOtherInfo)
                    {
                        this.UUT.PressureSensorType = uut.PressureSensorType;
                        this.UUT.UUTSubType = uut.UUTSubType;
                        this.UUT.UUTSubTypeID = uut.UUTSubTypeID;
                        this.UUT.PressureTransimitterOutputSignalTypeObject = uut.PressureTransimitterOutputSignalTypeObject;
                        this.UUT.OutputSignalLRV = uut.OutputSignalLRV;
                        this.UUT.OutputSignalURV = uut.OutputSignalURV;
                        this.UUT.TransferFunctionObject = uut.TransferFunctionObject;
                        this.UUT.HARTProcessItem = uut.HARTProcessItem;
                        this.UUT.UUTResolution = uut.UUTResolution;
                    }
                }
            } 
            // Runs after the transmitter fields are set, so the base update sees the merged
            // values.
            base.UpdateUUTInfo(uut, checkDutInfo, copyOtherInfo, isAutoGenerateModel, isVerifyFieldAllowCopy);
        }

        protected override bool IsUUTFeatureChanged(PressureTestProgramStationViewModel station, Cal2.DomainModel.UUT newUUT)
        {
            // A differing pressure sensor type alone counts as a feature change, in addition to
            // whatever the base compares.
            return base.IsUUTFeatureChanged(station, newUUT) || station.UUT.PressureSensorType != this.UUT.PressureSensorType;
        }

        /// <summary>
        /// Matches resolution to the reader's raw value, syncs the output unit for pressure
        /// outputs, runs the base handling, then refreshes the panel once the range is usable.
        /// </summary>
        protected override void OnRangeTextChanged()
        {
            // The one-argument constructor passes a null AutoReader, so the ?. guard skips
            // resolution matching when no reader exists or it has no raw value.
            if(this.UUT != null && !string.IsNullOrEmpty(this.AutoReader?.OriginalReadingValue))
            {
                // The reading's decimal count is compared with the same count computed on each
                // ResolutionList entry formatted by DoubleToICString; the first match wins, and a
                // negative count or no match leaves Resolution unchanged.
                var count = DataConverter.GetPointPlaces(this.AutoReader.OriginalReadingValue);
                if(count >= 0)
                {
                    var resolution = this.ResolutionList.Where(t => DataConverter.GetPointPlaces(DataConverter.DoubleToICString(t)) == count);
                    if(resolution != null && resolution.Count() > 0)
                    {
                        this.UUT.Resolution = resolution.FirstOrDefault();
                        // Raised for the whole UUT so bindings to its resolution refresh.
                        RaisePropertyChanged("UUT");
                    }
                }
            }
            // For a pressure output the output unit follows the input unit, set before the base
            // handler runs.
            if (this.UUT.PressureTransimitterOutputSignalTypeObject == SignalType.Pressure)
                this.UUT.OutputSignalUnit = this.UUT.OutputSignalUnitString = this.UUT.InputSignalUnit;
            base.OnRangeTextChanged();
            
            // The panel refresh happens only when the range is valid and no calibration profile
            // data exists yet.
            if(this.UUT.IsValialRange() && this.UUT.CalProfileData == null)
            {
                //仅执行此方法。否则会导致无法显示最大等待迟滞滞回，游侠兼容视图时有此类故障
                UpdateUUTPanel(null, true, true);
            }
        }

        #region 扫描UUT

        /// <summary>
        /// Adds the working multimeter of an A11-type panel when it is online, opens the scan
        /// dialog in station mode, and on OK applies the chosen device.
        /// </summary>
        protected override void ScanUUT()
        {
            List<ISolutionDevice> uutMetroDevices = new List<ISolutionDevice>();

            var uut = this.UUTPanel as PressureTransmitterTestPanelViewModelBase;
            if (uut != null && uut.TransmitterCommType == PressureTransmitterCommType.A11)
            {
                // Any exception while reading the multimeter is caught and ignored, so the dialog
                // still opens, just without that meter.
                try
                {
                    if(uut.WorkingMultimeter.CommInstance.Online)
                    {
                        if (!uutMetroDevices.Contains(uut.WorkingMultimeter.CommInstance))
                            uutMetroDevices.Add(uut.WorkingMultimeter.CommInstance);
                    }
                }
                catch
                {
                }
            }
            var viewModel = new ScanPressureTransmitterViewModel(this.TestProgramViewModel.UsingSolutionDevices, this.TestProgramViewModel.AllMultimeters,
                                                                 this.TestProgramViewModel.TestConfiguration.Configuration, uutMetroDevices, true, 
                                                                 TestProgramViewModel.EnabledPressureMultiplexSwitch, TestProgramViewModel.AllPressureMultiplexSwitchs,
                                                                 this.TestProgramViewModel.TDAPComponentHelper);
            viewModel.IsStationMode = true;
            ClearDutInfoFieldReplaceInfos();
            bool? result = ModuleManager.Instance.ShowView(this._uiVisualizer,
                                                           "Cal2UI_TestProgram_ScanPressureTransmitterView",
                                                           viewModel,
                                                           this.TestProgramViewModel.View,
                                                           this.TestProgramViewModel.MyWindow);
            // A null or false dialog result leaves the station unchanged.
            if (result.HasValue && result.Value)
            {
                // SelectedScanedDevice takes precedence over the first checked entry; if neither
                // exists, null is passed and SetScanUUTToStation returns false.
                ScanedDevice scanedDevice = viewModel.SelectedScanedDevice ?? viewModel.ScanedDeviceList.FirstOrDefault(t => t.IsChecked);
                SetScanUUTToStation(scanedDevice);
            }
        }

        /// <summary>
        /// Overrides the base close step with no action.
        /// </summary>
        protected override void CloseScanUUTDevice()
        {
        }

        #endregion

        #region 公共方法
        /// <summary>
        /// 清除未开启字段上的数据
        /// </summary>
        public override void ClearDataWhenFieldHidden()
        {
            // In DUT association mode no field is cleared.
            if (this.DUTAssociationMode)
                return;
            // Numbered fields are cleared when hidden in the field settings or when their global
            // setting is off; the fields further down depend on visibility alone.
            if (!DUTFiledSetting.Instance.ConsignationNoVisibility || !GlobalParam.Instance.ConsignationNoSetting.IsUsing)
            {
                this.UUT.ConsignationNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.SampleNoVisibility || !GlobalParam.Instance.SampleNoSetting.IsUsing)
            {
                this.UUT.SampleNo = string.Empty;
            }

            if (!DUTFiledSetting.Instance.DUTNoVisibility || !GlobalParam.Instance.DUTNoSetting.IsUsing)
            {
                this.UUT.DUTNo = string.Empty;
            }

            if (!DUTFiledSetting.Instance.ReserveNoOneVisibility || !GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
            {
                this.UUT.ReserveNoOne = string.Empty;
            }

            if (!DUTFiledSetting.Instance.ReserveNoTwoVisibility || !GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
            {
                this.UUT.ReserveNoTwo = string.Empty;
            }

            if (!DUTFiledSetting.Instance.CustomerVisibility)
            {
                this.UUT.CustomerText = string.Empty;
                // Both the typed customer text and the customer object are cleared.
                this.UUT.Customer = null;
            }

            if (!DUTFiledSetting.Instance.DUTNameVisibility)
            {
                this.UUT.Name = string.Empty;
            }

            if (!DUTFiledSetting.Instance.ManufacturerVisibility)
            {
                this.UUT.ManufacturerName = string.Empty;
            }

            if (!DUTFiledSetting.Instance.DUTModelVisibility)
            {
                this.UUT.Model = string.Empty;
            }

            if (!DUTFiledSetting.Instance.CalFeeVisibility)
            {
                this.UUT.CalFee = string.Empty;
            }

            if (!DUTFiledSetting.Instance.DUTInstallLocationVisibility)
            {
                this.UUT.InstallLocation = string.Empty;
            }

            if (!DUTFiledSetting.Instance.DUTInstallModeVisibility)
            {
                this.UUT.InstallMode = string.Empty;
            }

            if (!DUTFiledSetting.Instance.ConnectionTypeVisibility)
            {
                this.UUT.ConnectionType = string.Empty;
            }

            if (!DUTFiledSetting.Instance.OtherInformationVisibility)
            {
                this.UUT.OtherInformation = string.Empty;
            }
        }

        /// <summary>
        /// 扫描的信息作用在界面上
        /// </summary>
        /// <param name="scanedDevice">扫描的Dut设备的信息</param>
        public bool SetScanUUTToStation(ScanedDevice scanedDevice)
        {
            try
            {
                // Only a PressureTransmitterInfo result is applied; a null device or any other
                // info type falls through to false.
                if (scanedDevice?.UUTInfo is PressureTransmitterInfo pressureTransmitterInfo)
                {
                    // The clone, not the converted object, is what gets applied to the station.
                    Cal2.DomainModel.UUT uut = pressureTransmitterInfo.ConvertToUUT().Clone();
                    ApplyQueryDutInfo(uut, this.TestProgramViewModel.GetQueryFieldSettings(),false);
                    // Order: apply the query fields, flag the feature change, then update TDAP
                    // info from the scanned info object.
                    UUTFeatureInfoChanged(true);
                    this.UpdateTDAPInfo(pressureTransmitterInfo);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// Flags a UUT feature change, drops the panel's working multimeter, and asks the test
        /// program to reassign multimeters.
        /// </summary>
        private void OutRangeTextChanged()
        {
            this.UUTFeatureInfoChanged(true);

            // Only these two panel types have their meter cleared; a panel of any other type keeps
            // its meter, but SetUUTMultimeters still runs.
            var uut = this.UUTPanel as PressureTransmitterTestPanelViewModelBase;

            if (uut != null)
            {
                uut.WorkingMultimeter = null;
            }
            else
            {
                var isoUUT = this.UUTPanel as ISO17025_PressureTransmitterTestPanelViewModel;
                if (isoUUT != null)
                {
                    isoUUT.WorkingMultimeter = null;
                }              
            }
            this.TestProgramViewModel.SetUUTMultimeters();

        }

        /// <summary>
        /// Adjusts the output signal type, range, unit and IsHartTransmitter to the selected
        /// subtype; unknown subtype IDs change nothing.
        /// </summary>
        public void UUTSubTypeSelectionChanged()
        {
            var old = this.UUT.PressureTransimitterOutputSignalTypeObject;
            // Without a subtype nothing is adjusted.
            if (this.UUT.UUTSubType == null)
                return;
            // A pressure output mirrors the input range and unit; otherwise missing range ends
            // default to 4 and 20 and the first unit item is selected when none is.
            if (this.UUT.UUTSubType.UUTTypeID == 10030010)//模拟量
            {
                this.IsHartTransmitter = false;
                if (this.UUT.PressureTransimitterOutputSignalTypeObject == SignalType.Pressure)
                {
                    this.UUT.OutputSignalLRV = this.UUT.InputSignalLRV;
                    this.UUT.OutputSignalURV = this.UUT.InputSignalURV;
                    this.UUT.OutputSignalUnitString = this.UUT.InputSignalUnit;
                }
                else
                {
                    // Setting the item goes through its setter, which writes the unit name to the
                    // UUT and runs OutRangeTextChanged.
                    if(this.OutputSignalUnitSelectedItem == null)
                        this.OutputSignalUnitSelectedItem = this.OutputSignalUnitList.Count >0? this.OutputSignalUnitList[0] : null;
                    if(this.OutputSignalUnitSelectedItem != null)
                        this.UUT.OutputSignalUnitString = this.OutputSignalUnitSelectedItem.Name;
                    if (!this.UUT.OutputSignalLRV.HasValue)
                        this.UUT.OutputSignalLRV = 4;
                    if (!this.UUT.OutputSignalURV.HasValue)
                        this.UUT.OutputSignalURV = 20;
                }
            }
            else if (this.UUT.UUTSubType.UUTTypeID == 10030020)
            {
                // This subtype forces an electric 4 to 20 output and the first unit item, then
                // derives the shown unit from the HART process item the same way
                // HARTProcessItemChanged does.
                this.IsHartTransmitter = true;
                this.UUT.PressureTransimitterOutputSignalTypeObject = SignalType.ElectricSignal;
                this.UUT.OutputSignalLRV = 4;
                this.UUT.OutputSignalURV = 20;
                this.OutputSignalUnitSelectedItem = this.OutputSignalUnitList.Count > 0 ? this.OutputSignalUnitList[0] : null;
                if(this.UUT.HARTProcessItem.ID == HART.PV.ID)
                    this.UUT.OutputSignalUnitString = this.UUT.InputSignalUnit;
                else if(this.UUT.HARTProcessItem.ID == HART.Percent.ID)
                    this.UUT.OutputSignalUnitString = "%";
                else
                    this.UUT.OutputSignalUnitString = this.OutputSignalUnitSelectedItem.Name;
            }
            else if (this.UUT.UUTSubType.UUTTypeID == 10030040 || this.UUT.UUTSubType.UUTTypeID == 10030030)
            {
                this.IsHartTransmitter = false;
                this.UUT.PressureTransimitterOutputSignalTypeObject = SignalType.Pressure;
                this.UUT.OutputSignalUnitString = this.UUT.InputSignalUnit;
            }
        }

        /// <summary>
        /// Acts only when IsHartTransmitter is true: PV shows the input unit, Percent shows "%",
        /// and any other item shows the selected electric unit's name.
        /// </summary>
        public void HARTProcessItemChanged()
        {
            if(IsHartTransmitter)
            {
                if(this.UUT.HARTProcessItem.ID == HART.PV.ID)//主变量
                {
                    this.UUT.OutputSignalUnitString = this.UUT.InputSignalUnit;
                }
                else if(this.UUT.HARTProcessItem.ID == HART.Percent.ID)//百分比
                {
                    this.UUT.OutputSignalUnitString = "%";
                }
                else
                {
                    this.UUT.OutputSignalUnitString = this.OutputSignalUnitSelectedItem.Name;
                }
            }
        }
        #endregion
    }
}
