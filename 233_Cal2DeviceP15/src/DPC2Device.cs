/*
 * Drives a USB-connected handheld process calibrator and presents it to the application through
 * many capability interfaces. These cover multimeter and source functions, pressure reading, a
 * single temperature acquisition channel, HART, PROFIBUS PA and Foundation Fieldbus transmitters,
 * calibration tasks stored on the instrument, and 24 V loop power. Nearly every member turns one
 * interface call into one or more requests on DeviceCommInstance and reports success from the
 * reply's IsCorrect flag. The methods share several pieces of state: the recorded measuring gear,
 * the switch transition tracker, the cached source type, the acquisition rate and the task folder
 * ID. Many methods hold the private locker so that a sequence of requests from one caller does not
 * interleave with another's. Some calls depend on others made first: SetPresentRate governs the
 * waits used while acquiring, and SelectFolderBeforeCreateTasks supplies the folder that task
 * downloads use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Device.Base;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.Hart;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using System.Threading;
using Cal2.Device.Interfaces.Base;
using Cal2.Core.Services;
using Cal2.Windows.Interfaces;
using Selbera.Drivers.DriverInstaller;
using Cal2.Device.Interfaces.Extends;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPC2;
using Cal2.DomainModel.CalibratorTask;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using OhmWires = Selbera.Comm.Data.Common.OhmWires;
using OpenCloseState = Selbera.Comm.Data.Common.OpenCloseState;
using ValueAndUnit = Selbera.Comm.Data.Common.ValueAndUnit;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

namespace Cal2.Device.P15
{
    /// <summary>
    /// The attribute ties the class to the configuration key given in it. Most capabilities are
    /// implemented explicitly, so callers reach those members only through a reference of the
    /// matching interface type. The protected ChangeToMeasure_* and GetMeasureValue_* members
    /// override P15Base instead.
    /// </summary>
    [ConfigurableDeviceAttribute("6560")]
    public class DPC2Device : P15Base
        , IInstallDriver
        , ISolutionDevice
        , IPressureGauge
        , IMultimeter
        , IMultiSource
        , IMultiZero
        , IMultimeterAccuracyInfo
        , IMultiChannelTemperatureCollector
        , ITemperatureMultiSource
        , IGetDataAcquisitionChannelProfile
        , ISetDataAcquisitionChannelProfile
        , IReadingMultiChannelData
        , IDataAcquisitionRate
        , IInnerColdJunctionCompensator
        , ISharingDevice
        , IAutoMeasuringWire3RTD
        , ICurrentCommutation
        , IPulse
        , IHARTTransmitter
        , IFieldbusTransmitter
        , IProfibusTransmitter
        , IFFTransmitter
        , IFieldbusTransmitterWithTransmission
        , IHartTransmitterRemoteComm
        , ICalibratorTask
        , ICalibrationTaskCapability
        , I24VPower
        , IPressureTransmitterAdditionalPowerSupply
    {
        #region 构造函数和初始化操作
        /// <summary>
        /// Backing field for the lazily built installer below; it stays null until DriverInstaller
        /// is first read.
        /// </summary>
        private USBDriverInstaller _DriverInstaller;
        /// <summary>
        /// Cache for GetSupportUUTTaskTypes; null means the list has not been built yet, and once
        /// built it is returned as is on every later call.
        /// </summary>
        private List<UUTType> SupportUUTTaskTypes { get; set; }
        /// <summary>
        /// Creates the installer for the "DPC2" driver name on first access and returns the same
        /// instance afterwards; every IInstallDriver member at the end of the class goes through
        /// it.
        /// </summary>
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                if (_DriverInstaller == null)
                    _DriverInstaller = new USBDriverInstaller("DPC2");
                return _DriverInstaller;
            }
        }

        /// <summary>
        /// Always Null because the instrument exposes no current direction here; the
        /// ICurrentCommutation members further down either return constants or throw.
        /// </summary>
        public DirectionOfCurrent CurrentDirection
        {
            get
            {
                return DirectionOfCurrent.Null;
            }
        }


        #endregion
        //操作同步锁
        private readonly object locker = new object();

        //支持通过版本号判断设备型号的最低版本
        private string supplyIDNWithProductKeyVersion = "1.0.1.3";
        private string supplyFieldbusTranWithTransmissionVersion = "1.0.0.12";
        /// <summary>
        /// Minimum firmware for HART remote communication; SupplyRemoteMode compares the reported
        /// version against it in the same numeric, part-by-part way.
        /// </summary>
        private string supplyRemoteModeVersion = "1.0.0.11";

        /// <summary>
        /// Fills the base class's gear list that IMultimeter.SupportMeasureingGearList hands out:
        /// voltage, resistance and current ranges plus auto ranges for frequency, switch and pulse.
        /// </summary>
        public DPC2Device()
        {
            SupportMeasureingGearList = new List<MeasuringGearBase>() { 
                VoltageMeasuringGear.AutoRange,
                VoltageMeasuringGear.U100mV,
                VoltageMeasuringGear.U1V,
                VoltageMeasuringGear.U10V,
                VoltageMeasuringGear.U100V,
                ResistanceMeasuringGear.AutoRange,
                ResistanceMeasuringGear.R100ohm,
                ResistanceMeasuringGear.R1Kohm,
                ResistanceMeasuringGear.R10Kohm,
                CurrentMeasuringGear.AutoRange,
                CurrentMeasuringGear.I10mA,
                CurrentMeasuringGear.I100mA,
                FrequencyMeasuringGear.AutoRange,
                SwitchMeasuringGear.AutoRange,
                PluseMeasuringGear.AutoRange
            };
        }

        /// <summary>
        /// Fixed identifier returned to the base class for this device kind.
        /// </summary>
        protected override string CurrentDeviceID
        {
            get { return "DPC2Device"; }
        }

        /// <summary>
        /// Names the communication type for this device; the explicit casts of DeviceCommInstance
        /// throughout the class target this same type to reach its calibrator-specific requests.
        /// </summary>
        protected override Type DeviceCommInstanceType
        {
            get { return typeof(Selbera.Comm.Devices.DPC2Device); }
        }


        readonly Dictionary<int, string> TASK_TYPE_DICTIONARY = new Dictionary<int, string>();
        /// <summary>
        /// Query filter passed unchanged to the task count and task header requests; callers set it
        /// before calling GetTaskCount or GetTasks.
        /// </summary>
        public Dictionary<int, string> ConditionList { get; set; }
        /// <summary>
        /// Device folder that downloaded tasks are stored under. SelectFolderBeforeCreateTasks sets
        /// it from the node picked in the dialog, and SendTask copies it into the import helper
        /// before each conversion.
        /// </summary>
        public string FolderID { get; set; }

        /// <summary>
        /// 判断设备是否存在
        /// </summary>
        /// <returns>设备存在则返回true</returns>
        bool ISolutionDevice.IsExist()
        {
            // The whole presence check runs under the lock because it sends several requests in
            // sequence: the USB lookup, the version query, and then either a model query or a type
            // query.
            lock (locker)
            {
                //用查找USB的方式来判断是否存在设备
                if (this.DeviceCommInstance.IsExist())
                {
                    //根据设备版本判断是否支持获取设备型号
                    bool supplyDeviceModel = false;
                    string devVer = ((ISolutionDevice)this).GetDeviceVersion();
                    if (!string.IsNullOrEmpty(devVer))
                    {
                        var versionAndNo = devVer.ToUpper().Split(' ');
                        if (versionAndNo.Length == 2)
                        {
                            var versionSupply = new Version(supplyIDNWithProductKeyVersion);
                            var versionActual = new Version(versionAndNo[1]);
                            supplyDeviceModel = versionActual.CompareTo(versionSupply) >= 0;
                        }
                    }

                    // On firmware that reports its model, only the two listed models count as
                    // present. A failed model reply or any other model falls through to the final
                    // false.
                    if (supplyDeviceModel)
                    {
                        var deviceModelResp = this.DeviceCommInstance.GetDeviceModel();
                        if (deviceModelResp.IsCorrect && (deviceModelResp.Result == DeviceModel.DPC2 || deviceModelResp.Result == DeviceModel.DPC2_24V))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // On older firmware the type query is the only filter: the one listed type
                        // string is rejected, and anything else, including an empty answer, counts
                        // as present.
                        string devType = this.DeviceCommInstance.GetDevType().Result;
                        if (!string.IsNullOrEmpty(devType) && devType == "ConST285")
                        {
                            return false;
                        }
                        return true;
                    }
                }
                // Reached when the USB lookup finds nothing, or when the model query rejected the
                // instrument.
                return false;
            }
        }

        #region IMultimeter,IMultiSource,IMultiZero 接口实现

        #region IMultimeter 接口实现

        /// <summary>
        /// The 100 mV gear selects the millivolt function; every other voltage gear, AutoRange
        /// included, selects the volt function. PresentMeasuringGear changes only after a correct
        /// reply, so after a failed switch it still names the previous gear.
        /// </summary>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse resp = new iResponse<bool>();
                if (gear == VoltageMeasuringGear.U100mV)
                {
                    resp = this.DeviceCommInstance.ChangeToMeasure_mV();
                }
                else
                {
                    resp = this.DeviceCommInstance.ChangeToMeasure_V();
                }
                if (resp.IsCorrect)
                {
                    PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Reading the value adds nothing device-specific here and defers to the base
        /// implementation; the current and resistance readers below do the same.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_V()
        {
            return base.GetMeasureValue_V();
        }

        /// <summary>
        /// The gear argument is only recorded. The wiring sent to the instrument comes from the
        /// device info's OhmMeasureWires setting, cast to the driver's wire enum, and the wireType
        /// argument plays no part in it.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            iResponse resp = new iResponse<bool>();
            var wire = (OhmWires)ISolutionDeviceInterface.DeviceInfo.OhmMeasureWires;
            resp = this.DeviceCommInstance.ChangeToMeasure_OHM(wire);
            if (resp.IsCorrect)
            {
                PresentMeasuringGear = gear;
                return true;
            }
            return false;
        }
        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            return base.GetMeasureValue_OHM();
        }

        /// <summary>
        /// Any CurrentMeasuringGear, whatever its range, selects the single milliampere function.
        /// Any other gear type returns false without contacting the instrument and leaves the
        /// recorded gear unchanged.
        /// </summary>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse resp = new iResponse<bool>();
                if (gear is CurrentMeasuringGear)
                {
                    resp = this.DeviceCommInstance.ChangeToMeasure_mA();
                }
                else
                {
                    return false;
                }
                if (resp.IsCorrect)
                {
                    PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Same pattern for HART: only a HARTMeasuringGear switches the calibrator into its HART
        /// measure function, and the gear is recorded only after a correct reply.
        /// </summary>
        protected override bool ChangeToMeasure_Hart(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse resp = new iResponse<bool>();
                if (gear is HARTMeasuringGear)
                {
                    resp = this.DeviceCommInstance.ChangeToMeasure_HART();
                }
                else
                {
                    return false;
                }
                if (resp.IsCorrect)
                {
                    PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// PROFIBUS PA counterpart of the HART switch above; any gear that is not a PAMeasuringGear
        /// is rejected locally.
        /// </summary>
        protected override bool ChangeToMeasure_PA(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse resp = new iResponse<bool>();
                if (gear is PAMeasuringGear)
                {
                    resp = this.DeviceCommInstance.ChangeToMeasure_PA();
                }
                else
                {
                    return false;
                }
                if (resp.IsCorrect)
                {
                    PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Foundation Fieldbus counterpart; only an FFMeasuringGear is forwarded to the instrument.
        /// </summary>
        protected override bool ChangeToMeasure_FF(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse resp = new iResponse<bool>();
                if (gear is FFMeasuringGear)
                {
                    resp = this.DeviceCommInstance.ChangeToMeasure_FF();
                }
                else
                {
                    return false;
                }
                if (resp.IsCorrect)
                {
                    PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_A()
        {
            return base.GetMeasureValue_A();
        }

        /// <summary>
        /// Only a SwitchMeasuringGear selects the switch (contact) measure function.
        /// </summary>
        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse resp = new iResponse<bool>();
                if (gear is SwitchMeasuringGear)
                {
                    resp = this.DeviceCommInstance.ChangeToMeasure_Switch();
                }
                else
                {
                    return false;
                }
                if (resp.IsCorrect)
                {
                    PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Tracks switch transitions in the shared SwitchValue. Status2 holds the last state seen
        /// and Status1 the one before it. Each state is paired with the pressure read at that
        /// moment. Example: the first read is Open, so both statuses become Off with the same
        /// pressure. A later Close read shifts Off into Status1 and stores On with the pressure at
        /// which the contact changed.
        /// </summary>
        protected override SwitchValue GetMeasureValue_Switch()
        {
            lock (locker)
            {
                var resp = this.DeviceCommInstance.GetMeasureValue_Switch();
                if (resp.IsCorrect)
                {
                    if (SwitchValue == null)
                    {
                        SwitchValue = new SwitchValue();
                    }
                    // An Unknown contact state returns null, but only after the tracker object has
                    // been created, so the history survives the unreadable sample.
                    if (resp.Result == OpenCloseState.Unknown)
                        return null;
                    SwitchStatus s = resp.Result == OpenCloseState.Close ? SwitchStatus.On : SwitchStatus.Off;
                    if (SwitchValue.Status2 == SwitchStatus.Unknown)
                    {
                        SwitchValue.Status1 = SwitchValue.Status2 = s;
                        // The pressure comes through the device's own IPressureGauge view, which
                        // takes the same locker again; a C# lock is re-entrant on the same thread,
                        // so this nested request does not block.
                        SwitchValue.ActionPressure1 = SwitchValue.ActionPressure2 = ((ISolutionDeviceInterface as IPressureGauge).GetPressure());
                    }
                    else if (s != SwitchValue.Status2)
                    {
                        SwitchValue.Status1 = SwitchValue.Status2;
                        SwitchValue.ActionPressure1 = SwitchValue.ActionPressure2;
                        SwitchValue.Status2 = s;
                        SwitchValue.ActionPressure2 = ((ISolutionDeviceInterface as IPressureGauge).GetPressure());
                    }
                    SwitchValue.CurrentStatus = s;
                    return SwitchValue;
                }
                return null;
            }
        }

        #endregion

        #region IPressureChannelSwitchController 成员

        /// <summary>
        /// Only stores the channel in the base property; no request is sent to the instrument.
        /// </summary>
        void IPressureGauge.SetPressureChannel(Cal2.Device.Base.PressureChannelType channelType)
        {
            PressureChannelType = channelType;
        }

        #endregion

        #region IPressureGauge 成员

        /// <summary>
        /// Returns Pressure.Empty unless the calibrator's current measure function is pressure or
        /// differential pressure. A reading taken while the calibrator measures something else is
        /// therefore never returned as a pressure.
        /// </summary>
        Pressure IPressureGauge.GetPressure()
        {
            lock (locker)
            {
                var pressure = Pressure.Empty;
                var resp = this.DeviceCommInstance.GetCalibratorMeasureValue();

                //MeasureChannelType.Pressure => 压力测量  MeasureChannelType.DifferenceOfPressure => 差压测量
                if (resp.IsCorrect && (resp.Result.MeasureChannelType == MeasureChannelType.Pressure
                    || resp.Result.MeasureChannelType == MeasureChannelType.DifferenceOfPressure))
                {
                    pressure = new Pressure(resp.Result.ValueAndUnit.Value, resp.Result.ValueAndUnit.Unit);
                }

                return pressure;
            }
        }

        /// <summary>
        /// The range reply's unit is converted to text and re-parsed as an application pressure
        /// unit. If that text is not recognised, the result is PressureRange.Empty even though the
        /// instrument answered.
        /// </summary>
        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (locker)
            {
                var resp = this.DeviceCommInstance.GetPressureRange_EPM();
                if (resp.IsCorrect)
                {
                    Unit pu = Unit.Empty;
                    if (PressureUnit.TryParse(resp.Result.Unit.ToString(), out pu))
                    {
                        return new PressureRange(resp.Result.LowerValue, resp.Result.UpperValue, pu);
                    }
                }
                return PressureRange.Empty;
            }
        }

        /// <summary>
        /// Success simply mirrors the reply's IsCorrect flag.
        /// </summary>
        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (locker)
            {
                var suc = false;
                // Selbera.Domain.Unit.Parse is given the caller's unit text as is. Text it cannot
                // parse is handled by that library, not here.
                var resp = this.DeviceCommInstance.SetCalibrationMeasurePressureUnit(Selbera.Domain.Unit.Parse(unit));
                if (resp.IsCorrect)
                {
                    suc = resp.IsCorrect;
                }
                return suc;
            }
        }

        /// <summary>
        /// Zeroing the gauge sends the calibrator's pressure zero command; the result is that
        /// reply's IsCorrect flag.
        /// </summary>
        bool IPressureGauge.Zero()
        {
            lock (locker)
            {
                var resp = this.DeviceCommInstance.SetCalibratorOutputPressureZero();
                return resp.IsCorrect;
            }
        }
        /// <summary>
        /// No accuracy data is provided, so callers receive null rather than an object.
        /// </summary>
        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }

        #endregion

        #region IMultimeter 成员

        /// <summary>
        /// Exposes the list built in the constructor.
        /// </summary>
        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            get { return SupportMeasureingGearList; }
        }

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return PresentMeasuringGear; }
        }

        /// <summary>
        /// The single-argument form assumes 4-wire connection.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear)
        {
            return ((IMultimeter)this).SetMeasureGear(gear, RTDWireType.Wire4);
        }

        /// <summary>
        /// Unlike the ChangeToMeasure_* overrides, this selects driver functions directly and adds
        /// frequency (Hz). Only current, voltage, switch and frequency gears are handled. Any other
        /// gear, resistance included, leaves ok false and the recorded gear untouched.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            bool ok = false;
            if (gear is CurrentMeasuringGear)
            {
                ok = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).ChangeToMeasure_mA().IsCorrect;
            }
            else if (gear is VoltageMeasuringGear)
            {
                if (gear.ID == VoltageMeasuringGear.U100mV.ID)
                    ok = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).ChangeToMeasure_mV().IsCorrect;
                else
                    ok = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).ChangeToMeasure_V().IsCorrect;
            }
            else if (gear is SwitchMeasuringGear)
            {
                ok = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).ChangeToMeasure_Switch().IsCorrect;
            }
            else if (gear is FrequencyMeasuringGear)
            {
                ok = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).ChangeToMeasure_Hz().IsCorrect;
            }
            if (ok)
            {
                PresentMeasuringGear = gear;
            }
            return ok;
        }

        /// <summary>
        /// Reads whatever the calibrator is currently measuring and builds a quantity from the
        /// reply's value and unit text. A failed reply gives PhysicalQuantity.Empty.
        /// </summary>
        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (locker)
            {
                var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetCalibratorMeasureValue();
                if (resp.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(resp.Result.ValueAndUnit.Value, resp.Result.ValueAndUnit.Unit);
                }
                return PhysicalQuantity.Empty;
            }
        }


        /// <summary>
        /// Same transition bookkeeping as GetMeasureValue_Switch and the same shared SwitchValue
        /// object, but no pressure is read, so both action pressures are always Empty. Mixing the
        /// two readers continues one common history.
        /// </summary>
        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (locker)
            {
                var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetMeasureValue_Switch();
                if (resp.IsCorrect)
                {
                    if (SwitchValue == null)
                        SwitchValue = new SwitchValue();
                    if (resp.Result == OpenCloseState.Unknown)
                        return null;
                    SwitchStatus s = resp.Result == OpenCloseState.Close ? SwitchStatus.On : SwitchStatus.Off;
                    if (SwitchValue.Status2 == SwitchStatus.Unknown)
                    {
                        SwitchValue.Status1 = SwitchValue.Status2 = s;
                        SwitchValue.ActionPressure1 = SwitchValue.ActionPressure2 = (Pressure.Empty);
                    }
                    else if (s != SwitchValue.Status2)
                    {
                        SwitchValue.Status1 = SwitchValue.Status2;
                        SwitchValue.ActionPressure1 = SwitchValue.ActionPressure2;
                        SwitchValue.Status2 = s;
                        SwitchValue.ActionPressure2 = (Pressure.Empty);
                    }
                    SwitchValue.CurrentStatus = s;
                    return SwitchValue;
                }
                return null;
            }
        }

        /// <summary>
        /// Never contacts the instrument and always reports true. It either creates the tracker or
        /// asks the existing one to clear itself, so the next switch read starts a fresh history.
        /// </summary>
        bool IMultimeter.ClearSwitchStatus()
        {
            lock (locker)
            {
                if (SwitchValue == null)
                    SwitchValue = new SwitchValue();
                else
                    SwitchValue.ClearStatus();
                return true;
            }
        }
        #endregion

        #region IMultiSource 成员

        /// <summary>
        /// The seven source kinds advertised to callers. IsContainSourceType answers for the same
        /// set, but SetSourceType has no branch for Voltage24.
        /// </summary>
        List<SourceType> _SupportSourceTypes = new List<SourceType>() { SourceType.Frequency, SourceType.MilliAmpere, SourceType.MillVolt, SourceType.Pluse, SourceType.Resistance, SourceType.Voltage, SourceType.Voltage24 };
        List<SourceType> IMultiSource.SupportSourceTypes
        {
            get { return _SupportSourceTypes; }
        }

        /// <summary>
        /// Cached output type, starting as Unknown. Only GetSourceType writes it, and only after a
        /// correct reply.
        /// </summary>
        SourceType _CurrentSourceType = SourceType.Unknown;
        SourceType IMultiSource.CurrentSourceType
        {
            get { return _CurrentSourceType; }
        }

        /// <summary>
        /// Answers from fixed checks rather than by asking the instrument; the true cases match the
        /// advertised list.
        /// </summary>
        bool IMultiSource.IsContainSourceType(SourceType type)
        {
            if (type == SourceType.Frequency)
                return true;
            else if (type == SourceType.MilliAmpere)
                return true;
            else if (type == SourceType.MillVolt)
                return true;
            else if (type == SourceType.Pluse)
                return true;
            else if (type == SourceType.Resistance)
                return true;
            else if (type == SourceType.Voltage)
                return true;
            else if (type == SourceType.MillVolt)
                return true;
            else if (type == SourceType.Voltage24)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Maps the requested type to one driver switch call. Resistance uses the kΩ source when
        /// the device info flag Is4000ohmSourceRanges is set, and the Ω source otherwise. Types
        /// without a branch, Voltage24 among them, return false before any request is sent.
        /// </summary>
        bool IMultiSource.SetSourceType(SourceType type)
        {
            lock (locker)
            {
                Selbera.Comm.Devices.iResponse resp = null;
                if (type == SourceType.Frequency)
                {
                    resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).ChangeToSource_Hz();
                }
                else if (type == SourceType.MilliAmpere)
                {
                    resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).ChangeToSource_mA();
                }
                else if (type == SourceType.Voltage)
                {
                    resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).ChangeToSource_V();
                }
                else if (type == SourceType.MillVolt)
                {
                    resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).ChangeToSource_mV();
                }
                else if (type == SourceType.Pluse)
                {
                    // The pulse source is switched without a configuration object;
                    // IPulse.SetPluseSourceValue sends the amplitude and frequency separately.
                    resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).ChangeToSource_Pulse(null);
                }
                else if (type == SourceType.Resistance)
                {
                    if (ISolutionDeviceInterface.DeviceInfo.Is4000ohmSourceRanges)
                    {
                        resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).ChangeToSource_KOHM();
                    }
                    else
                    {
                        resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).ChangeToSource_OHM();
                    }
                }
                else
                {
                    return false;
                }
                if (resp.IsCorrect)
                {
                    // Re-reads the output function so that _CurrentSourceType reflects what the
                    // instrument now reports. The returned value itself is ignored.
                    GetSourceType();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Sets an output value in three steps. First it range-checks volts, then it switches the
        /// output function to match the unit, and finally it sends the bare number. The order
        /// matters because the set-value request carries no unit; the instrument reads the number
        /// in whatever function is active.
        /// </summary>
        bool IMultiSource.SetSourceValue(PhysicalQuantity value)
        {
            lock (locker)
            {
                // Only plain volts are limited here: 20 V or -16 V returns false with nothing
                // sent, while mV, mA and other units pass this check unchanged.
                if (value.Unit.Display.ToUpper() == "V")
                {
                    if (value.Value > 15 || value.Value < -15)
                        return false;
                }

                if (!ChangeSourceType(value.Unit.Display))
                {
                    return false;
                }
                // If the instrument still reports a volt function after a millivolt request, the
                // number is converted to volts, so 250 mV is sent as 0.25.
                if (GetSourceType() == SourceType.Voltage && value.Unit.Display.ToUpper() == "MV")
                {
                    value.Value = value.Value / 1000;
                }
                //这里加上延时是因为，直接设置源后再检测，响应会空数据，有时候会有上次的返回结果
                Thread.Sleep(500);
                var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibratorOutputValue(value.Value);
                if (resp.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Switches the instrument to calibrator mode before reading the output value; that
        /// switch's reply is not checked. A failed read returns null, whereas GetSourceValues
        /// returns a list holding Empty.
        /// </summary>
        PhysicalQuantity IMultiSource.GetSourceValue()
        {
            lock (locker)
            {
                DeviceCommInstance.SetCalibratorMode(true);
                var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetCalibratorOutputValue();
                if (resp.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(resp.Result.ValueAndUnit.Value, resp.Result.ValueAndUnit.Unit);
                }
            }
            return null;
        }

        /// <summary>
        /// The list always holds exactly one element: the output reading, or PhysicalQuantity.Empty
        /// when the reply fails. It is never empty.
        /// </summary>
        List<PhysicalQuantity> IMultiSource.GetSourceValues()
        {
            lock (locker)
            {
                DeviceCommInstance.SetCalibratorMode(true);
                var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetCalibratorOutputValue();
                if (resp.IsCorrect)
                {
                    var list = new List<PhysicalQuantity>();
                    list.Add(PhysicalQuantity.CreateRightInstance(resp.Result.ValueAndUnit.Value, resp.Result.ValueAndUnit.Unit));
                    return list;
                }
            }
            return new List<PhysicalQuantity>() { PhysicalQuantity.Empty };
        }

        /// <summary>
        /// Setting a source together with a frequency is not offered; the call reports false and
        /// sends nothing.
        /// </summary>
        bool IMultiSource.SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency)
        {
            return false;
        }

        /// <summary>
        /// Reports no standby support, yet Standby below still works by driving the output to zero.
        /// </summary>
        bool IMultiSource.SupportStandbyFunction
        {
            get { return false; }
        }

        /// <summary>
        /// Standby is done by setting the output value to 0 in whatever function is active.
        /// </summary>
        bool IMultiSource.Standby()
        {
            lock (locker)
            {
                var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibratorOutputValue(0);
                if (resp.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Zero does not need to be closed after opening, so callers may skip CloseZero.
        /// </summary>
        bool IMultiZero.IsNeedCloseZero
        {
            get { return false; }
        }

        /// <summary>
        /// Both zero calls send a single request without taking the locker and return that reply's
        /// IsCorrect flag.
        /// </summary>
        bool IMultiZero.OpenZero()
        {
            return (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibrationMeasureZero().IsCorrect;
        }

        bool IMultiZero.CloseZero()
        {

            return (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibrationMeasureCZERo().IsCorrect;
        }

        /// <summary>
        /// Fixed text, not read from the instrument. Each line pairs by position with the same line
        /// of GetAccuracyInfo: for example, the first line, (-300~300)V, goes with
        /// 0.005%RD+0.005%FS. Both lists must keep the same order and length.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            var sb = new StringBuilder();
            sb.AppendLine("(-300~300)V");
            sb.AppendLine("(-30~30)mV");
            sb.AppendLine("(-30~30)mA");
            sb.AppendLine("(0~400)Ω");
            sb.AppendLine("(0~4000)Ω");
            return sb.ToString();
        }

        /// <summary>
        /// Accuracy lines in the same order as the ranges above; the second one belongs to
        /// (-30~30)mV.
        /// </summary>
        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            var sb = new StringBuilder();
            sb.AppendLine("0.005%RD+0.005%FS");
            sb.AppendLine("0.005%RD+0.005%FS");
            sb.AppendLine("0.01%RD+0.005%FS");
            sb.AppendLine("0.005%RD+0.005%FS");
            sb.AppendLine("0.01%RD+0.005%FS");
            return sb.ToString();
        }
        #endregion

        #region IMultiChannelTemperatureCollector 温度采集通道
        /// <summary>
        /// The profile below is fixed, so callers cannot reshape it.
        /// </summary>
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Builds the single-board, single-channel profile. The board is a standalone board named
        /// "APC2" and is described by its board-type name. Channel 1 lists every gear the
        /// acquisition path accepts, from current and voltage through thermocouple, RTD and
        /// thermistor to the three fieldbus protocols.
        /// </summary>
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            List<DataAcquisitionBoardInfo> boardInfoList = new List<DataAcquisitionBoardInfo>();
            DataAcquisitionBoardInfo board = new DataAcquisitionBoardInfo(null, "APC2"
                , DataAcquisitionBoardType.Standalone);
            boardInfoList.Add(board);
            board.Channels = new System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfo>();
            board.Describtion = board.BoardType.Name;
            DataAcquisitionChannelInfo channelInfo = new DataAcquisitionChannelInfo(board, 1);
            // Auto cold-junction compensation is declared here; ChangeToMeasure_TC maps InnerCJC
            // to the instrument's automatic CJC.
            channelInfo.HasAutoColdJunctionCompensation = true;
            channelInfo.MeasuringCapabilitys = new List<MeasuringGearBase>();
            channelInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.I100mA);
            channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U100mV);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R1Kohm);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R10Kohm);
            channelInfo.MeasuringCapabilitys.Add(SwitchMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(HARTMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(PAMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(FFMeasuringGear.AutoRange);

            // 2-, 3- and 4-wire resistance connections are offered; GetChannelData adds a
            // lead-resistance pass for 3-wire channels.
            channelInfo.WireCapabilitys = new List<RTDWireType>();
            channelInfo.WireCapabilitys.Add(RTDWireType.Wire2);
            channelInfo.WireCapabilitys.Add(RTDWireType.Wire3);
            channelInfo.WireCapabilitys.Add(RTDWireType.Wire4);

            board.Channels.Add(channelInfo);

            return boardInfoList;
        }


        /// <summary>
        /// Returns false for a null or empty list. Otherwise the first item that matches any branch
        /// decides the outcome, because every branch returns; items that match nothing are skipped.
        /// Every item must be a DataAcquisitionChannelInfo, or the foreach cast throws.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.SetChannelProfile(List<DataAcquisitionChannelInfoBase> channelProfiles, bool isCloseOtherChannel)
        {
            if (channelProfiles == null || channelProfiles.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (DataAcquisitionChannelInfo item in channelProfiles)
                {
                    // Temperature sensors are matched by MeasuringItem before the plain electrical
                    // gears are matched by Gear. Thermistors share the RTD path because both are
                    // read as resistance, and the integer wire setting is cast straight to the
                    // driver's wire enum.
                    if (item.MeasuringItem is RTDMeasuringGear)
                    {
                        return ChangeToMeasure_RTD(item, (OhmWires)(item.RTDWireType));
                    }
                    else if (item.MeasuringItem is ThermistorMeasuringGear)
                    {
                        return ChangeToMeasure_RTD(item, (OhmWires)(item.RTDWireType));
                    }
                    else if (item.MeasuringItem is TCMeasuringGear)
                    {
                        return ChangeToMeasure_TC(item);
                    }
                    else if (item.Gear is CurrentMeasuringGear)
                    {
                        return ChangeToMeasure_A(item.Gear);
                    }
                    else if (item.Gear is VoltageMeasuringGear)
                    {
                        return ChangeToMeasure_V(item.Gear);
                    }
                    else if (item.Gear is SwitchMeasuringGear)
                    {
                        return ChangeToMeasure_Switch(item.Gear);
                    }
                    else if (item.Gear is HARTMeasuringGear)
                    {
                        return ChangeToMeasure_Hart(item.Gear);
                    }
                    else if (item.Gear is PAMeasuringGear)
                    {
                        return ChangeToMeasure_PA(item.Gear);
                    }
                    else if (item.Gear is FFMeasuringGear)
                    {
                        return ChangeToMeasure_FF(item.Gear);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Chooses between the Ω and kΩ measure functions from the highest resistance the attached
        /// sensor can show. The value comes from the sensor or UUT info when one of the listed
        /// types is attached, and defaults to 400. Example: a maximum of 390 stays on Ω, exactly
        /// 400 also stays on Ω, and 1500 switches to kΩ.
        /// </summary>
        private bool ChangeToMeasure_RTD(DataAcquisitionChannelInfoBase channel, OhmWires wireType)
        {
            lock (locker)
            {
                iResponse resp = new iResponse<bool>();

                double upper = 400d;
                if (channel.Instrument is Cal2.Device.Base.TemperatureSensorInfo)
                {
                    upper = (channel.Instrument as Cal2.Device.Base.TemperatureSensorInfo).GetRTDSensorMaxEValue();
                }
                else if (channel.Instrument is Cal2.DomainModel.Calibration.UUTInfo.RTDInfo)
                {
                    upper = (channel.Instrument as Cal2.DomainModel.Calibration.UUTInfo.RTDInfo).GetSensorMaxEValue();
                }
                else if (channel.Instrument is Cal2.DomainModel.Calibration.UUTInfo.SPRTInfo)
                {
                    upper = (channel.Instrument as Cal2.DomainModel.Calibration.UUTInfo.SPRTInfo).GetSensorMaxEValue();
                }
                else if (channel.Instrument is Cal2.DomainModel.Calibration.UUTInfo.ThermistorThermometerInfo)
                {
                    upper = channel.DUTResistanceUpperValue;
                }

                if (upper <= 400d)
                {
                    resp = this.DeviceCommInstance.ChangeToMeasure_OHM(wireType);
                }
                else
                {
                    resp = this.DeviceCommInstance.ChangeToMeasure_KOHM(wireType);
                }

                if (resp.IsCorrect)
                {
                    PresentMeasuringGear = channel.Gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The thermocouple type is parsed case-insensitively from InstrumentInfo3; unreadable text
        /// falls back to type L. The configuration always asks for 3 decimals in °C. CJC kinds
        /// other than the three mapped ones keep the config's default. The fixed CJC value is
        /// copied even when fixed compensation is not chosen.
        /// </summary>
        private bool ChangeToMeasure_TC(DataAcquisitionChannelInfoBase channel)
        {
            lock (locker)
            {
                iResponse resp = new iResponse<bool>();
                TCSensorType sensorType;
                if (!Enum.TryParse<TCSensorType>(channel.InstrumentInfo3, true, out sensorType))
                {
                    sensorType = TCSensorType.L;
                }
                var config = new TCConfig();
                config.TCSensorType = sensorType;
                config.Resolution = 3;
                config.TCUnit = Selbera.Domain.Unit.Parse("°C");
                switch (channel.CJCType)
                {
                    case Selbera.Comm.Data.Common.CJCType.None:
                        config.CJCType = CJCType.No;
                        break;
                    case Selbera.Comm.Data.Common.CJCType.InnerCJC:
                        config.CJCType = Selbera.Comm.Devices.DPC2.CJCType.AutoCJC;
                        break;
                    case Selbera.Comm.Data.Common.CJCType.FixCJC:
                        config.CJCType = Selbera.Comm.Devices.DPC2.CJCType.FixedCJC;
                        break;
                }
                config.CJCValue = channel.CJCFixedValue;
                resp = this.DeviceCommInstance.ChangeToMeasure_TC(config);

                if (resp.IsCorrect)
                {
                    PresentMeasuringGear = channel.Gear;
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Callers do not need to lock the device around profile changes; the methods take the
        /// internal locker themselves.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.IsNeedLockDevice
        {
            get { return false; }
        }

        /// <summary>
        /// Scanning is a no-op success because the instrument has a single channel and no
        /// multiplexer to step through.
        /// </summary>
        CommResponse IReadingMultiChannelData.ScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            return new CommResponse(true);
        }

        CommResponse IReadingMultiChannelData.ReScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            return new CommResponse(true);
        }

        /// <summary>
        /// Delays before a read so that a fresh value is available. Temperature switches wait 500
        /// ms. Other channels wait by rate: Slow 2000 ms, MediumUnableFilter 1000 ms, and Fast or
        /// any other rate 100 ms. These waits differ from the integration times reported by
        /// GetIntegrationTimeMilliseconds.
        /// </summary>
        void IReadingMultiChannelData.WaitingForDataReady(DataAcquisitionChannelInfoBase channel)
        {
            if (channel.Instrument is Cal2.DomainModel.Calibration.UUTInfo.TemperatureSwitchInfo)
            {
                Thread.Sleep(500);
            }
            else
            {
                if (_PresentRate == DataAcquisitionRate.Slow)
                {
                    Thread.Sleep(2000);//慢(滤波)
                }
                else if (_PresentRate == DataAcquisitionRate.MediumUnableFilter)
                {
                    Thread.Sleep(1000);//中(不滤波)
                }
                else
                {
                    Thread.Sleep(100); //快
                }
            }
        }

        /// <summary>
        /// Collects channel.Times samples and filters them into one value. For 3-wire RTDs it can
        /// also derive lead resistance, and for thermocouples it collects cold-junction readings.
        /// It returns null after four failed reads in a row, on a non-finite result, or on any
        /// exception, which is logged.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetChannelData(DataAcquisitionChannelInfoBase channel, out DataAcquistionChannelDataAnalysis analysis)
        {
            lock (locker)
            {
                analysis = new DataAcquistionChannelDataAnalysis();
                try
                {
                    // A profile that is not a DataAcquisitionChannelInfo leaves info null; the
                    // first MeasuringItem access then throws, and the catch below turns that into
                    // a logged null result.
                    DataAcquisitionChannelInfo info = channel as DataAcquisitionChannelInfo;   //没有设置通道信息
                    var result = new DataAcquisitionChannelData() { ChannelInfo = info };

                    Selbera.Domain.Unit measureUnit = Selbera.Domain.Unit.unknown;

                    var values = new List<double>();
                    var r = new List<double>();     //校温炉的工艺要求用RTD需要测量R,后面用来计算A,B
                    (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).RetryCount = 3;  //重试3次
                    // Counts consecutive failed reads and is reset by each success. Example with
                    // Times 3: ok, fail, ok, ok gives three values. Four failures in a row return
                    // null. Because this is a do-while, at least one read is always attempted,
                    // even when Times is 0.
                    int r_try_count = 0;
                    do
                    {
                        // Each RTD sample waits for the rate delay first, so one call takes about
                        // Times multiplied by that delay.
                        if (info.MeasuringItem is RTDMeasuringGear)
                        {
                            (this as IReadingMultiChannelData)
                                .WaitingForDataReady(channel);//为了确保能读取最新的测量值,是否再发送一次改变测量模式CHMEA

                            var rtdRadixRespResp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetRTDMeasureValue();
                            if (!rtdRadixRespResp.IsCorrect)
                            {
                                r_try_count++;
                                if (r_try_count > 3)
                                    return null;
                                continue;
                            }

                            r_try_count = 0;
                            measureUnit = rtdRadixRespResp.Result.ElectricUnit;
                            values.Add(rtdRadixRespResp.Result.ElectricValue);

                            // While the channel's lead resistance r is still unknown (NaN) on a
                            // 3-wire channel, every sample also takes a 2-wire reading. The
                            // channel is switched to 2-wire, given 2 s to settle, read, and
                            // switched back to 3-wire. Once r is stored after the loop, later
                            // calls skip this pass.
                            if (channel.RTDWireType == (int)OhmWires.Threecore && double.IsNaN(channel.r))
                            {
                                if (ChangeToMeasure_RTD(channel, OhmWires.Twowire))
                                {
                                    Thread.Sleep(2000);
                                    var r_resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetRTDMeasureValue();
                                    if (!r_resp.IsCorrect)
                                    {
                                        ChangeToMeasure_RTD(channel, OhmWires.Threecore);
                                        r_try_count++;
                                        if (r_try_count > 3)
                                            return null;
                                        // This retry goes back to the loop condition after the
                                        // channel is switched back to 3-wire, so the next pass
                                        // reads the main value in 3-wire.
                                        continue;
                                    }

                                    r_try_count = 0;
                                    // The 2-wire readings go into r for the same filter as the
                                    // main values.
                                    r.Add(r_resp.Result.ElectricValue);
                                    ChangeToMeasure_RTD(channel, OhmWires.Threecore);
                                }
                            }
                        }
                        else if (info.MeasuringItem is TCMeasuringGear)
                        {
                            (this as IReadingMultiChannelData).WaitingForDataReady(channel);
                            // A thermocouple reply carries both the measured value and the
                            // cold-junction temperature; the latter is collected in r and becomes
                            // CJCTemperature below.
                            var tcRespResp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetTCMeasureValue();
                            if (!tcRespResp.IsCorrect)
                            {
                                r_try_count++;
                                if (r_try_count > 3)
                                    return null;
                                continue;
                            }
                            r_try_count = 0;
                            measureUnit = tcRespResp.Result.Unit;
                            values.Add(tcRespResp.Result.ElectricValue);
                            r.Add(tcRespResp.Result.CJCValue);
                        }
                        else
                        {
                            // All other gears read the calibrator's generic measured value. An
                            // Empty quantity is skipped and counted as a failed read.
                            var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetCalibratorMeasureValue();   //由校准源测得的测量值
                            if (resp.IsCorrect)
                            {
                                var val = PhysicalQuantity.CreateRightInstance(resp.Result.ValueAndUnit.Value, resp.Result.ValueAndUnit.Unit);
                                if (val != PhysicalQuantity.Empty)
                                {
                                    r_try_count = 0;
                                    values.Add(val.Value);
                                    measureUnit = val.Unit;
                                }
                                else
                                {
                                    r_try_count++;
                                    if (r_try_count > 3)
                                        return null;
                                }
                            }
                            else
                            {
                                r_try_count++;
                                if (r_try_count > 3)
                                    return null;
                            }
                        }
                    } while (values.Count < channel.Times);

                    // Values can be empty here only when channel.Times is 0 or less and the single
                    // forced read failed; the result is then returned without ChannelData.
                    if (values.Count > 0)
                    {
                        // The same filter settings apply to the main samples and to the lead or
                        // CJC samples, so both are reduced the same way.
                        double value = GetMeasureValueWithDataFilter(result.ChannelInfo, values);
                        if (double.IsNaN(value) || double.IsInfinity(value))
                        {
                            return null;
                        }
                        result.ChannelData = PhysicalQuantity.CreateRightInstance(value, measureUnit);

                        if (r.Count > 0)
                        {
                            if (info.MeasuringItem is RTDMeasuringGear)
                            {
                                double r_value = GetMeasureValueWithDataFilter(result.ChannelInfo, r);
                                if (!double.IsNaN(r_value) && !double.IsInfinity(r_value))
                                {
                                    // The 2-wire reading includes both leads while the 3-wire
                                    // reading cancels them, so half the difference is one lead.
                                    // Example: 3-wire 100.00 and 2-wire 100.60 give r = 0.30, Ra =
                                    // 100.30 and Rb = 100.60. Storing r on the channel stops the
                                    // 2-wire pass on later calls.
                                    channel.r = (r_value - value) / 2;
                                    result.Ra = PhysicalQuantity.CreateRightInstance(value + channel.r, measureUnit);
                                    result.Rb = PhysicalQuantity.CreateRightInstance(value + 2 * channel.r, measureUnit);
                                }
                            }
                            else if (info.MeasuringItem is TCMeasuringGear)
                            {
                                double tempeture_value = GetMeasureValueWithDataFilter(result.ChannelInfo, r);
                                if (!double.IsNaN(tempeture_value) && !double.IsInfinity(tempeture_value))
                                {
                                    // The cold-junction temperature takes the unit reported with
                                    // the thermocouple reading.
                                    result.CJCTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(tempeture_value, measureUnit);
                                }
                            }
                        }
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    // Any exception, including bad profile data or a driver fault, is logged and
                    // turned into a null result instead of propagating.
                    Cal2Logger.Instance.Exception(ex);
                }
                return null;
            }
        }

        /// <summary>
        /// Always returns a result object. ChannelData is filled only for a correct Open or Close
        /// reply, with true meaning Close; Unknown or a failed reply leaves it unset.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetSwitchChannelData(DataAcquisitionChannelInfoBase channel)
        {
            lock (locker)
            {
                var result = new DataAcquisitionChannelData() { ChannelInfo = channel };
                var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetMeasureValue_Switch();
                if (resp.IsCorrect && resp.Result != OpenCloseState.Unknown)
                {
                    result.ChannelData = new Cal2.MetrologyBase.Electricity.Switch.Switch(resp.Result == OpenCloseState.Close);
                }
                return result;
            }
        }

        #endregion

        #region IDataAcquisitionRate 成员
        /// <summary>
        /// The three rates offered to callers; the same three values select the waits in
        /// WaitingForDataReady.
        /// </summary>
        private List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate>() { DataAcquisitionRate.Slow, DataAcquisitionRate.MediumUnableFilter, DataAcquisitionRate.Fast };
        List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates
        {
            get { return _MyRates; }
        }

        /// <summary>
        /// Acquisition starts at the medium rate, which means a 1000 ms wait per sample.
        /// </summary>
        DataAcquisitionRate _PresentRate = DataAcquisitionRate.MediumUnableFilter;
        DataAcquisitionRate IDataAcquisitionRate.PresentDataAcquisitionRate
        {
            get { return _PresentRate; }
        }

        /// <summary>
        /// Only stores the rate; no request goes to the instrument. It takes effect on the next
        /// sample wait and integration-time query.
        /// </summary>
        void IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
        {
            _PresentRate = rate;
        }

        /// <summary>
        /// Maps the rate to a reported integration time: Slow 3000 ms, MediumUnableFilter 1000 ms,
        /// and anything else 500 ms.
        /// </summary>
        int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return 3000;
            }
            else if (_PresentRate == DataAcquisitionRate.MediumUnableFilter)
            {
                return 1000;
            }
            return 500;
        }

        #endregion

        #region 电流换向
        //声明测量模块具备内部电流换向功能
        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            get { return true; }
        }
        //请多次测量求平均,h410 暂时无
        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            get { return 0; }
        }
        //声明测量模块具备进行电流换向动作的指令
        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            get { return false; }
        }
        //进行正反两个方向的测量并返回合成平均值
        bool ICurrentCommutation.CurrentCommunicate()
        {
            // The three commutation calls throw NotSupportedException; the property above reports
            // that no commutation command exists, so callers are expected to check it before
            // calling.
            throw new NotSupportedException();
        }
        //进行向特定方向的电流测量
        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            throw new NotSupportedException();
        }
        //判断是否兼容特定的测量模块
        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            throw new NotSupportedException();
        }


        #endregion

        #region 3线制电阻校正模块
        //声明内置3线制电阻校正模块
        bool IAutoMeasuringWire3RTD.HardwareMeasuringWirewoundResistance
        {
            get { return true; }
        }

        //声明支持换3线电阻校正模块命令
        bool IAutoMeasuringWire3RTD.IsSupportChangingChannelWiringMethodCommand
        {
            get { return false; }
        }

        //切换通道上的电阻测量接线方式
        bool IAutoMeasuringWire3RTD.SwitchChannel(int channelNum, int wiringMethod)
        {
            // Switching wiring by command is not offered, matching the false flag above; the
            // 3-wire correction happens inside GetChannelData instead.
            throw new NotSupportedException();
        }


        #endregion

        #region IFieldbusTransmitter
        /// <summary>
        /// Brings a transmitter onto the bus according to its type ID. The twelve IDs form four
        /// groups of three. The first group succeeds with no bus work, while the others prepare
        /// HART, PROFIBUS PA or Foundation Fieldbus in turn. Unknown IDs leave suc false.
        /// Cancellation through the token returns false at once.
        /// </summary>
        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect, CancellationTokenSource cancellationTokenSource)
        {
            lock (locker)
            {
                bool suc = false;
                // Calibrator mode is requested before every branch and its reply is not checked.
                this.DeviceCommInstance.SetCalibratorMode(true);
                switch (transmitterTypeID)
                {
                    case 10030010:
                    case 22001010:
                    case 40002010:
                        suc = true;
                        break;
                    case 10030020:
                    case 22001020:
                    case 40002020:

                        // HART path: the measure function is set to HART if needed. Then one of
                        // three things happens: an already-connected configured device counts as
                        // success, the first configured device is connected, or a bus search runs
                        // when none is configured.
                        var measureFunResp = this.DeviceCommInstance.GetCalibratorMeasureFunction();

                        if (measureFunResp.IsCorrect)
                        {
                            //设置为Hart测量功能
                            if (measureFunResp.Result != MeasureChannelType.Hart)
                                this.DeviceCommInstance.SetCalibratorMeasureFunction(MeasureChannelType.Hart);

                            //再获取一下已经配置好的Hart设备列表。
                            var hartConfigedDevResp = this.DeviceCommInstance.GetHartDevices();
                            if (hartConfigedDevResp.IsCorrect && hartConfigedDevResp.Result.Count > 0)
                            {
                                var isHartConnectResp = this.DeviceCommInstance.IsHartDeviceConnected();
                                if (isHartConnectResp.IsCorrect && isHartConnectResp.Result)
                                {
                                    suc = true;
                                }
                                else
                                {
                                    var connectHartDevResp = this.DeviceCommInstance.ConnectHartDevice(hartConfigedDevResp.Result[0]);
                                    if (connectHartDevResp.IsCorrect)
                                    {
                                        suc = true;
                                    }
                                }
                            }
                            else
                            {
                                // Search path: the instrument powers the loop in 4 mA mode and
                                // starts a HART search, then polls the device list every 3 s.
                                // count starts at -1, so up to 12 polls (about 36 s) run before
                                // giving up. The token is checked after each sleep.
                                this.DeviceCommInstance.SetHartSupplyMode(ResistancePowerSupplyMode.Power4mA);
                                this.DeviceCommInstance.SearchHart(SearchState.BeginSearch);
                                int count = -1;
                                do
                                {
                                    Thread.Sleep(3000);

                                    if (cancellationTokenSource?.Token.IsCancellationRequested == true)
                                        return false;

                                    //再获取一下已经配置好的Hart设备列表。
                                    hartConfigedDevResp = this.DeviceCommInstance.GetHartDevices();
                                    if (hartConfigedDevResp.IsCorrect && hartConfigedDevResp.Result.Count > 0)
                                    {
                                        break;
                                    }
                                    count++;

                                } while (count <= 10);

                                // count stays at 10 or less only when a poll found a device, so
                                // this test separates a found device from a timeout before
                                // connecting to the first entry.
                                if (count <= 10 && this.DeviceCommInstance.ConnectHartDevice(hartConfigedDevResp.Result[0]).IsCorrect)
                                {
                                    // After the connect request, the link is confirmed with up to
                                    // 7 checks 500 ms apart (about 3.5 s). If none report
                                    // connected, suc stays false.
                                    int count2 = -1;
                                    do
                                    {
                                        Thread.Sleep(500);

                                        if (cancellationTokenSource?.Token.IsCancellationRequested == true)
                                            return false;

                                        var isHartConnectResp = this.DeviceCommInstance.IsHartDeviceConnected();
                                        if (isHartConnectResp.IsCorrect && isHartConnectResp.Result)
                                        {
                                            suc = true;
                                            break;
                                        }
                                        count2++;
                                    } while (count2 <= 5);
                                }

                            }
                        }
                        else
                        {
                            suc = false;
                            break;
                        }

                        break;
                    case 10030030:
                    case 22001030:
                    case 40002030:

                        // PROFIBUS PA path, with the same shape as HART. When no device is
                        // configured, the search is re-issued after every failed one-second poll,
                        // for up to 12 polls. Connecting an existing entry needs both IsCorrect
                        // and a true result, while the post-search connect checks IsCorrect only.
                        var measureFunRespPA = this.DeviceCommInstance.GetCalibratorMeasureFunction();

                        if (measureFunRespPA.IsCorrect)
                        {

                            //设置为PA测量功能
                            if (measureFunRespPA.Result != MeasureChannelType.ProfiBus_PA)
                                this.DeviceCommInstance.SetCalibratorMeasureFunction(MeasureChannelType.ProfiBus_PA);

                            //再获取一下已经配置好的PA设备列表。
                            var paListResp = this.DeviceCommInstance.GetPADeviceList();
                            if (paListResp.IsCorrect && paListResp.Result.Count > 0)
                            {
                                // An empty address asks about the currently connected device
                                // rather than a specific one.
                                var paConnectedResp = this.DeviceCommInstance.IsPADeviceConnected("");  //直接查询连接状态
                                if (paConnectedResp.IsCorrect && paConnectedResp.Result)
                                {
                                    suc = true;
                                }
                                else    //自动配置第1个设备
                                {
                                    var connecResp = this.DeviceCommInstance.ConnectPADevice(paListResp.Result[0].Address);
                                    if (connecResp.IsCorrect && connecResp.Result)
                                    {
                                        suc = true;
                                    }
                                }
                            }
                            else
                            {
                                var searchResp = this.DeviceCommInstance.SearchPA();

                                int count = -1;
                                do
                                {
                                    Thread.Sleep(1000);

                                    if (cancellationTokenSource?.Token.IsCancellationRequested == true)
                                        return false;

                                    //再获取一下已经配置好的PA设备列表。
                                    paListResp = this.DeviceCommInstance.GetPADeviceList();
                                    if (paListResp.IsCorrect && paListResp.Result.Count > 0)
                                    {
                                        break;
                                    }
                                    count++;

                                    searchResp = this.DeviceCommInstance.SearchPA();

                                } while (count <= 10);

                                if (count <= 10 && this.DeviceCommInstance.ConnectPADevice(paListResp.Result[0].Address).IsCorrect)
                                {
                                    suc = true;
                                }
                            }


                        }
                        else
                        {
                            suc = false;
                            break;
                        }
                        break;
                    case 10030040:
                    case 22001040:
                    case 40002040:

                        // Foundation Fieldbus path, mirroring PA: set the measure function, reuse
                        // or connect the first listed device, or search and poll once per second
                        // for up to 12 polls.
                        var measureFunRespFF = this.DeviceCommInstance.GetCalibratorMeasureFunction();

                        if (measureFunRespFF.IsCorrect)
                        {

                            //设置为FF测量功能
                            if (measureFunRespFF.Result != MeasureChannelType.FF)
                                this.DeviceCommInstance.SetCalibratorMeasureFunction(MeasureChannelType.FF);

                            //再获取一下已经配置好的FF设备列表。
                            var ffListResp = this.DeviceCommInstance.GetFFDeviceList();
                            if (ffListResp.IsCorrect && ffListResp.Result.Count > 0)
                            {

                                var ffConnectedResp = this.DeviceCommInstance.IsFFDeviceConnected("");  //直接查询连接状态
                                if (ffConnectedResp.IsCorrect && ffConnectedResp.Result)
                                {
                                    suc = true;
                                }
                                else    //自动配置第1个设备
                                {
                                    var connecResp = this.DeviceCommInstance.ConnectFFDevice(ffListResp.Result[0].Address);
                                    if (connecResp.IsCorrect && connecResp.Result)
                                    {
                                        suc = true;
                                    }
                                }
                            }
                            else
                            {
                                var searchResp = this.DeviceCommInstance.SearchFF();

                                int count = -1;
                                do
                                {
                                    Thread.Sleep(1000);

                                    if (cancellationTokenSource?.Token.IsCancellationRequested == true)
                                        return false;

                                    //再获取一下已经配置好的FF设备列表。
                                    ffListResp = this.DeviceCommInstance.GetFFDeviceList();
                                    if (ffListResp.IsCorrect && ffListResp.Result.Count > 0)
                                    {
                                        break;
                                    }
                                    count++;

                                    searchResp = this.DeviceCommInstance.SearchFF();

                                } while (count <= 10);

                                if (count <= 10 && this.DeviceCommInstance.ConnectFFDevice(ffListResp.Result[0].Address).IsCorrect)
                                {
                                    suc = true;
                                }
                            }


                        }
                        else
                        {
                            suc = false;
                            break;
                        }
                        break;
                }
                // suc is still false for IDs outside the four groups and for any path that did not
                // confirm a connection.
                return suc;
            }
        }

        /// <summary>
        /// For HART, PA and FF, the reply to the connection query must be correct and report
        /// connected. Unknown IDs are offline.
        /// </summary>
        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (locker)
            {
                bool suc = false;
                switch (transmitterTypeID)
                {
                    // The first group of IDs needs no bus, so it is reported online without a
                    // request.
                    case 10030010:
                    case 22001010:
                    case 40002010:
                        suc = true;
                        break;
                    case 10030020:
                    case 22001020:
                    case 40002020:
                        //在配置Hart设备之后，Hart将自动上电
                        var resp = this.DeviceCommInstance.IsHartDeviceConnected();
                        suc = resp.IsCorrect && resp.Result;
                        break;
                    case 10030030:
                    case 22001030:
                    case 40002030:
                        var paConnectedResp = this.DeviceCommInstance.IsPADeviceConnected("");  //直接查询连接状态
                        suc = paConnectedResp.IsCorrect && paConnectedResp.Result;
                        break;
                    case 10030040:
                    case 22001040:
                    case 40002040:
                        var ffConnectedResp = this.DeviceCommInstance.IsFFDeviceConnected("");  //直接查询连接状态
                        suc = ffConnectedResp.IsCorrect && ffConnectedResp.Result;
                        break;
                }
                return suc;
            }
        }

        TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (locker)
            {
                TransmitterDeviceInfo info = null;
                // Nothing is read unless the transmitter is online. The first group of IDs is
                // online but never fills info, so it always yields null.
                if ((ISolutionDeviceInterface as IFieldbusTransmitter).IsTransmitterOnline(transmitterTypeID))    // 对象在线
                {
                    switch (transmitterTypeID)
                    {
                        case 10030010:
                        case 22001010:
                        case 40002010:

                            break;
                        case 10030020:
                        case 22001020:
                        case 40002020:

                            // The HART summary text splits on ';' into identity, sensor and output
                            // sections, and each section splits on '|'. Identity gives tag,
                            // manufacturer, name and serial. The output section gives unit, lower
                            // and upper limits, and the transfer type at index 4. Parse errors
                            // anywhere become null through the catch.
                            var allInfoHartResp = this.DeviceCommInstance.GetHartDeviceAllInfo();
                            if (allInfoHartResp.IsCorrect)
                            {
                                var sections = allInfoHartResp.Result.Split(';');
                                if (sections.Length > 2)
                                {
                                    var identityFields = sections[0].Split('|');
                                    var sensorFields = sections[1].Split('|');
                                    var outputFields = sections[2].Split('|');

                                    if (identityFields.Length > 3 && sensorFields.Length > 4 && outputFields.Length > 4)
                                    {
                                        try
                                        {
                                            info = new TransmitterDeviceInfo(); ;
                                            info.Tag = identityFields[0];
                                            info.Manufacturer = identityFields[1];
                                            info.Name = identityFields[2];
                                            info.SerialNumber = identityFields[3];

                                            // Two of the HART IDs describe temperature
                                            // transmitters and get a temperature range; the third
                                            // gets a pressure range, both built from the same
                                            // output fields.
                                            if (transmitterTypeID == 40002020 || transmitterTypeID == 22001020)
                                                info.DUTRange = new Cal2.MetrologyBase.Temperatures.TemperatureRange(double.Parse(outputFields[1]), double.Parse(outputFields[2]), Selbera.Domain.Thermology.TemperatureUnit.Parse(outputFields[0]));
                                            else
                                                info.Range = new PressureRange(double.Parse(outputFields[1]), double.Parse(outputFields[2]), PressureUnit.Parse(outputFields[0]));

                                            // Resolution is taken from the number of decimals in
                                            // sensor field 4, rounded to 7 places first. Example:
                                            // 0.01 prints as "0.01", which has two decimals,
                                            // giving 0.01. A whole number, or one printed in
                                            // exponent form such as 1E-05, has no '.' and keeps
                                            // the 0.001 default.
                                            Double resolution = 1E-3;  //0.001
                                            if (!string.IsNullOrEmpty(sensorFields[4]))
                                            {
                                                Double value = 1E-3;  //0.001

                                                if (Double.TryParse(sensorFields[4], out value))
                                                {
                                                    //先四舍五入，以处理浮点数精度不精确问题
                                                    value = Math.Round(value, 7);
                                                    //获取小数点位数
                                                    string s = value.ToString();
                                                    if (s.Contains("."))
                                                    {
                                                        var ws = s.Length - s.IndexOf('.') - 1;
                                                        resolution = 1 / Math.Pow(10, ws);
                                                    }
                                                }
                                            }
                                            info.Resolution = resolution;
                                            // Any transfer text containing "Linear" is linear; all
                                            // other text is treated as square-root.
                                            info.TransferFunction = outputFields[4].Contains("Linear") ? TransferFunction.Linear : TransferFunction.Square;
                                        }
                                        catch (Exception)
                                        {
                                            info = null;
                                        }
                                    }

                                }
                            }
                            break;
                        case 10030030:
                        case 22001030:
                        case 40002030:

                            // The PA summary must contain more than four ';' sections. Only the
                            // identity section is used: name at index 3, manufacturer at 2 and
                            // serial at 4. Resolution and transfer function are fixed at 0.001 and
                            // linear.
                            var allInfoPaResp = this.DeviceCommInstance.GetPADeviceAllInfo("");   //不指定地址，获取当前已连接设备

                            if (allInfoPaResp.IsCorrect)
                            {
                                var list = allInfoPaResp.Result.Split(';');//将 Device info 信息 Identification;Physical; Transducer ;Calibration ;LCD 使用分号分割开
                                if (list.Length > 4)
                                {
                                    var allInfo_0 = list[0].Split('|');//Identification

                                    if (allInfo_0.Length > 3)
                                    {
                                        //Identification
                                        try
                                        {
                                            info = new TransmitterDeviceInfo(); ;
                                            info.Name = allInfo_0[3];
                                            info.Manufacturer = allInfo_0[2];
                                            info.SerialNumber = allInfo_0[4];
                                            info.Resolution = 1E-3;
                                            info.TransferFunction = TransferFunction.Linear;
                                        }
                                        catch (Exception)
                                        {
                                            info = null;
                                        }
                                    }
                                }
                            }
                            break;
                        case 10030040:
                        case 22001040:
                        case 40002040:
                            var allInfoFFResp = this.DeviceCommInstance.GetFFDeviceAllInfo("");   //不指定地址，获取当前已连接设备

                            if (allInfoFFResp.IsCorrect)
                            {
                                //DEVICE_TAG|COMPANY|MODEL|DEV_ID;Resource(4);Transducer(7);AI(9),PID(10)   #FF512
                                //DEVICE_TAG|COMPANY|MODEL|DEV_ID;Resource(4);Transducer(7);AI(9),THMS(10)  #512-HT
                                var list = allInfoFFResp.Result.Split('|');
                                if (list.Length > 5)
                                {
                                    try
                                    {
                                        info = new TransmitterDeviceInfo(); ;
                                        info.Name = list[1];//model
                                        info.Manufacturer = list[2];//Company
                                        info.SerialNumber = list[3];//DEV_ID
                                        info.Resolution = 1E-3;
                                        info.TransferFunction = TransferFunction.Linear;
                                    }
                                    catch (Exception)
                                    {
                                        info = null;
                                    }
                                }
                            }
                            break;
                    }
                }
                return info;
            }
        }

        /// <summary>
        /// Nothing is sent; disconnecting always reports success.
        /// </summary>
        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            return true;
        }
        #endregion

        #region IHARTTransmitter 成员

        PhysicalQuantity IHARTTransmitter.GetHARTProcessValue(int hartProcessTypeID)
        {
            lock (locker)
            {
                // Process values are read only after the instrument's HART link status query; a
                // configured and connected transmitter is needed for a reply.
                var resConnect = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetHartConnectStatus();   // hart处于未配置或断线状态，则无法读取报文.
                if (!resConnect?.Result == true)
                    return PhysicalQuantity.Empty;

                Selbera.Comm.HartProtocal.HartProcessItem item = Selbera.Comm.HartProtocal.HartProcessItem.Null;
                // Maps the application's HART process IDs to the driver items. An ID with no match
                // leaves the Null item, which is still sent as the request.
                if (hartProcessTypeID == Cal2.DomainModel.HART.PV.ID)
                    item = Selbera.Comm.HartProtocal.HartProcessItem.PV;
                else if (hartProcessTypeID == Cal2.DomainModel.HART.AO.ID)
                    item = Selbera.Comm.HartProtocal.HartProcessItem.AO;
                else if (hartProcessTypeID == Cal2.DomainModel.HART.LOOP.ID)
                    item = Selbera.Comm.HartProtocal.HartProcessItem.LOOP;
                else if (hartProcessTypeID == Cal2.DomainModel.HART.Percent.ID)
                    item = Selbera.Comm.HartProtocal.HartProcessItem.Percent;

                var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetHartDeviceProcessInfo(item);
                if (resp.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(resp.Result.Value, resp.Result.Unit);
                }
                return PhysicalQuantity.Empty;
            }
        }

        bool IHARTTransmitter.SetHARTParameter(string parameterID, string parameterValue)
        {
            lock (locker)
            {
                return true;
            }
        }

        /// <summary>
        /// Selects which HART process variable the instrument shows. Loop maps to the driver's LOOP
        /// item. Any item without a branch leaves resp null, which the final test turns into false.
        /// </summary>
        bool IHARTTransmitter.SetHartProcessDisplay(Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            lock (locker)
            {
                iResponse resp = null;
                if (item == Selbera.Comm.HartProtocal.HartProcessItem.AO)
                    resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetHartDeviceProcess(Selbera.Comm.HartProtocal.HartProcessItem.AO);
                else if (item == Selbera.Comm.HartProtocal.HartProcessItem.Loop)
                    resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetHartDeviceProcess(Selbera.Comm.HartProtocal.HartProcessItem.LOOP);
                else if (item == Selbera.Comm.HartProtocal.HartProcessItem.Percent)
                    resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetHartDeviceProcess(Selbera.Comm.HartProtocal.HartProcessItem.Percent);
                else if (item == Selbera.Comm.HartProtocal.HartProcessItem.PV)
                    resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetHartDeviceProcess(Selbera.Comm.HartProtocal.HartProcessItem.PV);
                else if (item == Selbera.Comm.HartProtocal.HartProcessItem.Null)
                    resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetHartDeviceProcess(Selbera.Comm.HartProtocal.HartProcessItem.Null);
                return resp != null && resp.IsCorrect;
            }
        }

        #endregion

        #region IProfibusTransmitter

        /// <summary>
        /// IProfibusTransimitter struct
        /// </summary>
        bool IProfibusTransmitter.IsProfibusEnabled()
        {
            // Reported unconditionally, without querying the instrument.
            return true;
        }
        PhysicalQuantity IProfibusTransmitter.GetProfibusProcessValue(int profibusProcessTypeID)
        {
            lock (locker)
            {
                PhysicalQuantity value = PhysicalQuantity.Empty;
                PAProcessItem item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                // IDs that match none of the listed PROFIBUS variables fall back to the transducer
                // primary value. The empty address targets the currently connected device.
                if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_PRIMARY_VALUE.ID)
                    item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_SENSOR_VALUE.ID)
                    item = PAProcessItem.TRANS1_SENSOR_VALUE;
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_SECONDARY_VALUE_1.ID)
                    item = PAProcessItem.TRANS1_SECONDARY_VALUE1;
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID)
                    item = PAProcessItem.TRANS1_TRIMMED_VALUE;
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_SECONDARY_VALUE_2.ID)
                    item = PAProcessItem.TRANS1_SECONDARY_VALUE2;
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.OUT.ID)
                    item = PAProcessItem.OUT;

                var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetPADeviceProcessInfo(item, "");
                if (resp.IsCorrect)
                {
                    value = PhysicalQuantity.CreateRightInstance(resp.Result.Value, resp.Result.Unit);
                }
                return value;
            }
        }

        bool IProfibusTransmitter.SetProfibusProcessDisplay(int profibusProcessTypeID)
        {
            lock (locker)
            {
                // Uses the same ID-to-item mapping and fallback as the read above, so a display
                // change and the later read refer to the same variable.
                var item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_PRIMARY_VALUE.ID)
                    item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_SENSOR_VALUE.ID)
                    item = PAProcessItem.TRANS1_SENSOR_VALUE;
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_SECONDARY_VALUE_1.ID)
                    item = PAProcessItem.TRANS1_SECONDARY_VALUE1;
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID)
                    item = PAProcessItem.TRANS1_TRIMMED_VALUE;
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_SECONDARY_VALUE_2.ID)
                    item = PAProcessItem.TRANS1_SECONDARY_VALUE2;
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.OUT.ID)
                    item = PAProcessItem.OUT;

                var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetPADeviceProcess(item, "");
                return resp != null && resp.IsCorrect;
            }
        }
        #endregion

        #region IFFTransmitter

        bool IFFTransmitter.IsFFEnabled()
        {
            return true;
        }
        PhysicalQuantity IFFTransmitter.GetFFProcessValue(int ffProcessTypeID)
        {
            lock (locker)
            {
                PhysicalQuantity value = PhysicalQuantity.Empty;
                // Foundation Fieldbus mapping: the AI block primary value is the fallback. PV and
                // FIELD_VAL come from the transducer block, and OUT from the AI block.
                FFProcessItem item = FFProcessItem.AI_BLOCK_PRIMARY_VALUE;
                if (ffProcessTypeID == Cal2.DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID)
                    item = FFProcessItem.AI_BLOCK_PRIMARY_VALUE;
                else if (ffProcessTypeID == Cal2.DomainModel.FoundationFieldbus.PV.ID)
                    item = FFProcessItem.TRANSDUCER_BLOCK_PV;
                else if (ffProcessTypeID == Cal2.DomainModel.FoundationFieldbus.OUT.ID)
                    item = FFProcessItem.AI_BLOCK_OUT;
                else if (ffProcessTypeID == Cal2.DomainModel.FoundationFieldbus.FIELD_VAL.ID)
                    item = FFProcessItem.TRANSDUCER_BLOCK_FIELD;

                var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetFFDeviceProcessInfo(item, "");
                if (resp.IsCorrect)
                {
                    value = PhysicalQuantity.CreateRightInstance(resp.Result.Value, resp.Result.Unit);
                }
                return value;
            }
        }

        bool IFFTransmitter.SetFFProcessDisplay(int ffProcessTypeID)
        {
            lock (locker)
            {
                // Same FF mapping and fallback as the read above.
                var item = FFProcessItem.AI_BLOCK_PRIMARY_VALUE;
                if (ffProcessTypeID == Cal2.DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID)
                    item = FFProcessItem.AI_BLOCK_PRIMARY_VALUE;
                else if (ffProcessTypeID == Cal2.DomainModel.FoundationFieldbus.PV.ID)
                    item = FFProcessItem.TRANSDUCER_BLOCK_PV;
                else if (ffProcessTypeID == Cal2.DomainModel.FoundationFieldbus.OUT.ID)
                    item = FFProcessItem.AI_BLOCK_OUT;
                else if (ffProcessTypeID == Cal2.DomainModel.FoundationFieldbus.FIELD_VAL.ID)
                    item = FFProcessItem.TRANSDUCER_BLOCK_FIELD;

                var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetFFDeviceProcess(item, "");
                return resp != null && resp.IsCorrect;
            }
        }
        #endregion

        #region IFieldbusTransmitterWithTransmission 接口实现
        /// <summary>
        /// 标识当前设备是否支持供电与传输两台设备，用于Fieldbus发送器校准
        /// </summary>
        bool IFieldbusTransmitterWithTransmission.SupplyTransmission
        {
            get
            {
                string devVer = ((ISolutionDevice)this).GetDeviceVersion();

                if (!string.IsNullOrEmpty(devVer))
                {
                    var versionParts = devVer.ToUpper().Split(' ');
                    if (versionParts.Length == 2)
                    {
                        var versionSupply = new Version(supplyFieldbusTranWithTransmissionVersion);
                        var versionActual = new Version(versionParts[1]);
                        return versionActual.CompareTo(versionSupply) >= 0;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Under this mode HART transmitters are not supplied, while PA and FF are; this matches
        /// the HART cases below, which return nothing.
        /// </summary>
        bool IFieldbusTransmitterWithTransmission.IsSupplyHart
        {
            get { return false; }
        }

        bool IFieldbusTransmitterWithTransmission.IsSupplyPA
        {
            get { return true; }
        }

        bool IFieldbusTransmitterWithTransmission.IsSupplyFF
        {
            get { return true; }
        }

        List<string> IFieldbusTransmitterWithTransmission.SearchTransmitter(int transmitterTypeID)
        {
            lock (locker)
            {
                // Every failed step returns an empty list rather than throwing: calibrator mode,
                // reading or switching the fieldbus connection type, reading or setting the
                // measure function, and the search itself. The BSCCMD connection type is forced
                // before any search.
                var setCalModeResp = DeviceCommInstance.SetCalibratorMode(true);
                if (!setCalModeResp.IsCorrect)
                {
                    return new List<string>();
                }

                //获取总线连接方式判断是否需要进行切换
                var fieldbusConnectTypeResp = DeviceCommInstance.GetFieldBusConnectType();
                if (!fieldbusConnectTypeResp.IsCorrect)
                {
                    return new List<string>();
                }
                if (fieldbusConnectTypeResp.Result != FieldBusConnectType.BSCCMD)
                {
                    var setFieldbusConnectTypeResp = DeviceCommInstance.SetFieldBusConnectType(FieldBusConnectType.BSCCMD);
                    if (!setFieldbusConnectTypeResp.IsCorrect)
                    {
                        return new List<string>();
                    }
                }

                switch (transmitterTypeID)
                {
                    // The two HART IDs fall through to the empty list at the end.
                    case 10030010:
                        //2021-5-11：暂时不支持Fieldbus发送器供电及显示压力值，所以暂不支持Hart发送器
                        break;
                    case 10030020:
                        break;
                    // PA search: the measure function is set to PA if needed, one search request
                    // is sent, and the configured device list is read once. The addresses are
                    // returned with no polling, so a device that appears later is not listed.
                    case 10030030:
                        {
                            var measureFunResp = this.DeviceCommInstance.GetCalibratorMeasureFunction();

                            if (!measureFunResp.IsCorrect)
                            {
                                return new List<string>();
                            }

                            //设置为PA测量功能
                            if (measureFunResp.Result != MeasureChannelType.ProfiBus_PA)
                            {
                                var setMeasureFunctionResp = this.DeviceCommInstance.SetCalibratorMeasureFunction(MeasureChannelType.ProfiBus_PA);
                                if (!setMeasureFunctionResp.IsCorrect)
                                {
                                    return new List<string>();
                                }
                            }

                            //进行PA设备搜索
                            try
                            {
                                var searchPAResp = this.DeviceCommInstance.SearchPA();

                                if (!searchPAResp.IsCorrect)
                                {
                                    return new List<string>();
                                }
                            }
                            catch (System.Threading.ThreadAbortException)
                            {
                                throw new Cal2.Exceptions.UserException();
                            }
                            //搜索成功之后再获取配置的设备列表
                            var paListResp = this.DeviceCommInstance.GetPADeviceList();
                            if (paListResp.IsCorrect && paListResp.Result.Count > 0)
                            {
                                return paListResp.Result.Select(pa => pa.Address).ToList();
                            }

                            break;
                        }
                    // FF search mirrors the PA case with the FF measure function and device list.
                    case 10030040:
                        {
                            var measureFunResp = this.DeviceCommInstance.GetCalibratorMeasureFunction();

                            if (!measureFunResp.IsCorrect)
                            {
                                return new List<string>();
                            }

                            //设置为FF测量功能
                            if (measureFunResp.Result != MeasureChannelType.FF)
                            {
                                var setMeasureFunctionResp = this.DeviceCommInstance.SetCalibratorMeasureFunction(MeasureChannelType.FF);
                                if (!setMeasureFunctionResp.IsCorrect)
                                {
                                    return new List<string>();
                                }
                            }

                            //进行FF设备搜索
                            try
                            {
                                var searchFFResp = this.DeviceCommInstance.SearchFF();

                                if (!searchFFResp.IsCorrect)
                                {
                                    return new List<string>();
                                }
                            }
                            catch (System.Threading.ThreadAbortException)
                            {
                                throw new Cal2.Exceptions.UserException();
                            }
                            //搜索成功之后再获取配置的设备列表
                            var ffListResp = this.DeviceCommInstance.GetFFDeviceList();
                            if (ffListResp.IsCorrect && ffListResp.Result.Count > 0)
                            {
                                return ffListResp.Result.Select(ff => ff.Address).ToList();
                            }

                            break;
                        }
                }
                return new List<string>();
            }
        }

        /// <summary>
        /// This overload sets neither calibrator mode nor the measure function; SearchTransmitter
        /// is where those are set. PA and FF connect to the given address and need both a correct
        /// reply and a true result. The HART IDs report true without a request.
        /// </summary>
        bool IFieldbusTransmitterWithTransmission.ConnectTransmitter(int transmitterTypeID, string transmitterAddress)
        {
            lock (locker)
            {
                bool suc = false;

                switch (transmitterTypeID)
                {
                    case 10030010:
                        suc = true;
                        break;
                    case 10030020:
                        suc = true;
                        break;
                    case 10030030:
                        {
                            //警告：官网的实现里面，地址不固定，获取当前设备的PA设备列表，配置第一个

                            //直接配置成对应的地址
                            var connecResp = this.DeviceCommInstance.ConnectPADevice(transmitterAddress);
                            suc = connecResp.IsCorrect && connecResp.Result;



                            break;
                        }
                    case 10030040:
                        {
                            var connecResp = this.DeviceCommInstance.ConnectFFDevice(transmitterAddress);
                            suc = connecResp.IsCorrect && connecResp.Result;


                        }
                        break;
                }
                return suc;
            }
        }

        /// <summary>
        /// PA and FF send a disconnect to the fixed address text "255" rather than to a listed
        /// address; HART IDs report true with no request.
        /// </summary>
        bool IFieldbusTransmitterWithTransmission.DisconnectAllTransmitter(int transmitterTypeID)
        {
            lock (locker)
            {
                bool suc = false;

                switch (transmitterTypeID)
                {
                    case 10030010:
                        //2021-5-11:暂不支持Hart供电及显示压力值，固暂时不支持Hart发送器
                        suc = true;
                        break;

                    case 10030020:
                        //官网实现的时候，把地址设置成广播地址255(单台发送器其实是不需要广播的)
                        suc = true;
                        break;
                    case 10030030:
                        {
                            var disconnResp = this.DeviceCommInstance.DisconnectPADevice("255");    //官网实现的时候，把地址设置成广播地址255
                            suc = disconnResp.IsCorrect && disconnResp.Result;

                            break;
                        }
                    case 10030040:
                        {
                            //官网实现的时候，把地址设置成广播地址255
                            var disconnResp = this.DeviceCommInstance.DisconnectFFDevice("255");
                            suc = disconnResp.IsCorrect && disconnResp.Result;


                        }
                        break;
                }
                return suc;
            }
        }

        /// <summary>
        /// Disconnects one PA or FF device at the given address. Success needs a correct reply and
        /// a true result, while HART IDs report true untouched.
        /// </summary>
        bool IFieldbusTransmitterWithTransmission.DisconnectTransmitter(int transmitterTypeID, string transmitterAddress)
        {
            lock (locker)
            {
                bool suc = false;

                switch (transmitterTypeID)
                {
                    case 10030010:
                        suc = true;
                        break;
                    case 10030020:
                        //涉及到0047.xxxx是否要回复成其他的问题是官方的实现当前是回复成其他的
                        //暂时不管，即使这样做，在连接器给发送器供电且输出固定过程显示的fieldbus发送器的导线。也是安全的。         
                        suc = true;
                        break;
                    case 10030030:
                        {
                            var disconnectResp = this.DeviceCommInstance.DisconnectPADevice(transmitterAddress);    //配置为指定的地址
                            suc = disconnectResp.IsCorrect && disconnectResp.Result;

                            break;
                        }
                    case 10030040:
                        {
                            var disconnectResp = this.DeviceCommInstance.DisconnectFFDevice(transmitterAddress);

                            suc = disconnectResp.IsCorrect && disconnectResp.Result;


                        }
                        break;
                }

                return suc;
            }
        }

        /// <summary>
        /// The HART IDs always count as online here. PA and FF ask about the given address and need
        /// a correct reply reporting connected.
        /// </summary>
        bool IFieldbusTransmitterWithTransmission.IsTransmitterOnline(int transmitterTypeID, string transmitterAddress)
        {
            lock (locker)
            {
                bool suc = false;
                switch (transmitterTypeID)
                {
                    case 10030010:
                        suc = true;     //为了确保发送器处于连接过程中，熄灭电源的灯亮着
                        break;
                    case 10030020:
                        suc = true; //为了确保发送器处于连接过程中，熄灭电源的灯亮着
                        break;
                    case 10030030:
                        var paConnectedResp = this.DeviceCommInstance.IsPADeviceConnected(transmitterAddress);  //直接查询连接状态
                        suc = paConnectedResp.IsCorrect && paConnectedResp.Result;
                        break;
                    case 10030040:
                        var ffConnectedResp = this.DeviceCommInstance.IsFFDeviceConnected(transmitterAddress);
                        suc = ffConnectedResp.IsCorrect && ffConnectedResp.Result;
                        break;
                }
                return suc;
            }
        }

        TransmitterDeviceInfo IFieldbusTransmitterWithTransmission.GetTransmitterDeviceInfo(int transmitterTypeID, string transmitterAddress)
        {
            lock (locker)
            {
                TransmitterDeviceInfo info = null;
                // The online gate goes through the IHARTTransmitter view with the type ID only, so
                // no address is passed to it; the details are then read at the given address. HART
                // IDs pass the gate but leave info null.
                if ((ISolutionDeviceInterface as IHARTTransmitter).IsTransmitterOnline(transmitterTypeID))    // 对象在线
                {
                    switch (transmitterTypeID)
                    {
                        case 10030010:
                            break;
                        case 10030020:

                            break;
                        case 10030030:

                            // Parsed the same way as the address-less PA case: semicolon sections,
                            // and identity fields 2, 3 and 4 for manufacturer, name and serial.
                            var allInfoPaResp = this.DeviceCommInstance.GetPADeviceAllInfo(transmitterAddress);

                            if (allInfoPaResp.IsCorrect)
                            {
                                var list = allInfoPaResp.Result.Split(';');//将 Device info 信息 Identification;Physical; Transducer ;Calibration ;LCD 使用分号分割开
                                if (list.Length > 4)
                                {
                                    var allInfo_0 = list[0].Split('|');//Identification

                                    if (allInfo_0.Length > 3)
                                    {
                                        //Identification
                                        try
                                        {
                                            info = new TransmitterDeviceInfo(); ;
                                            info.Name = allInfo_0[3];
                                            info.Manufacturer = allInfo_0[2];
                                            info.SerialNumber = allInfo_0[4];
                                            info.Resolution = 1E-3;
                                            info.TransferFunction = TransferFunction.Linear;
                                        }
                                        catch (Exception)
                                        {
                                            info = null;
                                        }
                                    }
                                }
                            }
                            break;
                        case 10030040:
                            // Parsed like the address-less FF case: the whole reply is split on
                            // '|' and needs more than five fields.
                            var allInfoFFResp = this.DeviceCommInstance.GetFFDeviceAllInfo(transmitterAddress);

                            if (allInfoFFResp.IsCorrect)
                            {
                                //DEVICE_TAG|COMPANY|MODEL|DEV_ID;Resource(4);Transducer(7);AI(9),PID(10)   #FF512
                                //DEVICE_TAG|COMPANY|MODEL|DEV_ID;Resource(4);Transducer(7);AI(9),THMS(10)  #512-HT
                                var list = allInfoFFResp.Result.Split('|');
                                if (list.Length > 5)
                                {
                                    try
                                    {
                                        info = new TransmitterDeviceInfo(); ;
                                        info.Name = list[1];//model
                                        info.Manufacturer = list[2];//Company
                                        info.SerialNumber = list[3];//DEV_ID
                                        info.Resolution = 1E-3;
                                        info.TransferFunction = TransferFunction.Linear;
                                    }
                                    catch (Exception)
                                    {
                                        info = null;
                                    }
                                }
                            }
                            break;
                    }
                }
                return info;
            }

        }

        /// <summary>
        /// Only the PA and FF IDs send a request, each with its own item mapping and the given
        /// address. Any other ID leaves resp null and returns PhysicalQuantity.Empty.
        /// </summary>
        PhysicalQuantity IFieldbusTransmitterWithTransmission.GetProcessValue(int transmitterTypeID, string transmitterAddress, int processTypeID)
        {
            lock (locker)
            {
                PhysicalQuantity value = PhysicalQuantity.Empty;
                iResponse<ValueAndUnit> resp = null;
                if (transmitterTypeID == 10030030)
                {
                    PAProcessItem item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                    if (processTypeID == Cal2.DomainModel.Profibus.TRANS1_PRIMARY_VALUE.ID)
                        item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                    else if (processTypeID == Cal2.DomainModel.Profibus.TRANS1_SENSOR_VALUE.ID)
                        item = PAProcessItem.TRANS1_SENSOR_VALUE;
                    else if (processTypeID == Cal2.DomainModel.Profibus.TRANS1_SECONDARY_VALUE_1.ID)
                        item = PAProcessItem.TRANS1_SECONDARY_VALUE1;
                    else if (processTypeID == Cal2.DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID)
                        item = PAProcessItem.TRANS1_TRIMMED_VALUE;
                    else if (processTypeID == Cal2.DomainModel.Profibus.TRANS1_SECONDARY_VALUE_2.ID)
                        item = PAProcessItem.TRANS1_SECONDARY_VALUE2;
                    else if (processTypeID == Cal2.DomainModel.Profibus.OUT.ID)
                        item = PAProcessItem.OUT;

                    resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetPADeviceProcessInfo(item, transmitterAddress);
                }
                else if (transmitterTypeID == 10030040)
                {
                    FFProcessItem item = FFProcessItem.AI_BLOCK_PRIMARY_VALUE;
                    if (processTypeID == Cal2.DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID)
                        item = FFProcessItem.AI_BLOCK_PRIMARY_VALUE;
                    else if (processTypeID == Cal2.DomainModel.FoundationFieldbus.PV.ID)
                        item = FFProcessItem.TRANSDUCER_BLOCK_PV;
                    else if (processTypeID == Cal2.DomainModel.FoundationFieldbus.OUT.ID)
                        item = FFProcessItem.AI_BLOCK_OUT;
                    else if (processTypeID == Cal2.DomainModel.FoundationFieldbus.FIELD_VAL.ID)
                        item = FFProcessItem.TRANSDUCER_BLOCK_FIELD;

                    resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetFFDeviceProcessInfo(item, transmitterAddress);
                }

                if (resp != null && resp.IsCorrect)
                    value = PhysicalQuantity.CreateRightInstance(resp.Result.Value, resp.Result.Unit);
                return value;
            }
        }

        /// <summary>
        /// The PA mapping here differs from the other PA maps: the static-pressure ID selects OUT,
        /// and no branch tests the OUT ID, so it keeps the primary value. The FF mapping is
        /// unchanged. Other transmitter IDs return false.
        /// </summary>
        bool IFieldbusTransmitterWithTransmission.SetCurrentProcess(int transmitterTypeID, string transmitterAddress, int processTypeID)
        {
            lock (locker)
            {
                iResponse<bool> resp = null;
                if (transmitterTypeID == 10030030)
                {
                    var item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                    if (processTypeID == Cal2.DomainModel.Profibus.TRANS1_PRIMARY_VALUE.ID)
                        item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                    else if (processTypeID == Cal2.DomainModel.Profibus.TRANS1_SENSOR_VALUE.ID)
                        item = PAProcessItem.TRANS1_SENSOR_VALUE;
                    else if (processTypeID == Cal2.DomainModel.Profibus.TRANS1_SECONDARY_VALUE_1.ID)
                        item = PAProcessItem.TRANS1_SECONDARY_VALUE1;
                    else if (processTypeID == Cal2.DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID)
                        item = PAProcessItem.TRANS1_TRIMMED_VALUE;
                    else if (processTypeID == Cal2.DomainModel.Profibus.TRANS1_SECONDARY_VALUE_2.ID)
                        item = PAProcessItem.TRANS1_SECONDARY_VALUE2;
                    else if (processTypeID == Cal2.DomainModel.Profibus.TRANS1_STATIC_PRESS_VALUE.ID)
                        item = PAProcessItem.OUT;

                    resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetPADeviceProcess(item, transmitterAddress);
                }
                else if (transmitterTypeID == 10030040)
                {
                    var item = FFProcessItem.AI_BLOCK_PRIMARY_VALUE;
                    if (processTypeID == Cal2.DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID)
                        item = FFProcessItem.AI_BLOCK_PRIMARY_VALUE;
                    else if (processTypeID == Cal2.DomainModel.FoundationFieldbus.PV.ID)
                        item = FFProcessItem.TRANSDUCER_BLOCK_PV;
                    else if (processTypeID == Cal2.DomainModel.FoundationFieldbus.OUT.ID)
                        item = FFProcessItem.AI_BLOCK_OUT;
                    else if (processTypeID == Cal2.DomainModel.FoundationFieldbus.FIELD_VAL.ID)
                        item = FFProcessItem.TRANSDUCER_BLOCK_FIELD;

                    resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetFFDeviceProcess(item, transmitterAddress);
                }
                return resp != null && resp.IsCorrect;
            }
        }


        #endregion

        #region IHartTransmitterRemoteComm 接口实现

        /// <summary>
        /// 标识当前设备是否支持Hart发送器远程通信，用于Hart发送器校准
        /// </summary>
        bool IHartTransmitterRemoteComm.SupplyRemoteMode
        {
            get
            {
                string devVer = ((ISolutionDevice)this).GetDeviceVersion();

                if (!string.IsNullOrEmpty(devVer))
                {
                    var versionAndNo = devVer.ToUpper().Split(' ');
                    if (versionAndNo.Length == 2)
                    {
                        var versionSupply = new Version(supplyRemoteModeVersion);
                        var versionActual = new Version(versionAndNo[1]);
                        return versionActual.CompareTo(versionSupply) >= 0;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 获取当前协议的默认供电方式以及建议的轮询地址
        /// </summary>
        Selbera.Comm.HartProtocal.PowerSupplyMode Cal2.Device.Interfaces.Transmitter.IHartTransmitterRemoteComm.GetDefaultPowerSupplyMode
        {
            get
            {
                // External supply is reported both with and without a channel multiplexer.
                return Selbera.Comm.HartProtocal.PowerSupplyMode.External;
            }
        }

        /// <summary>
        /// 获取当前协议的默认供电方式以及建议的轮询地址(带多路通道切换器的)
        /// </summary>
        Selbera.Comm.HartProtocal.PowerSupplyMode Cal2.Device.Interfaces.Transmitter.IHartTransmitterRemoteComm.GetPowerSupplyModeWithMultiplex
        {
            get
            {
                return Selbera.Comm.HartProtocal.PowerSupplyMode.External;
            }
        }

        /// <summary>
        /// 开启远程模式
        /// </summary>
        /// <param name="supplyMode"></param>
        /// <returns></returns>
        bool IHartTransmitterRemoteComm.StartRemoteMode(Selbera.Comm.HartProtocal.PowerSupplyMode supplyMode)
        {
            // Calibrator mode is requested first and the measure function is forced to HART before
            // remote mode starts with the requested supply mode. If the function cannot be read,
            // remote mode is never started and false is returned.
            lock (locker)
            {
                DeviceCommInstance.SetCalibratorMode(true);
                var measureFunResp = this.DeviceCommInstance.GetCalibratorMeasureFunction();

                if (measureFunResp.IsCorrect)
                {
                    //设置为Hart测量功能
                    if (measureFunResp.Result != MeasureChannelType.Hart)
                        this.DeviceCommInstance.SetCalibratorMeasureFunction(MeasureChannelType.Hart);
                    return this.DeviceCommInstance.StartRemoteMode(supplyMode);
                }

                return false;
            }
        }

        /// <summary>
        /// 退出远程模式
        /// </summary>
        /// <returns></returns>
        bool IHartTransmitterRemoteComm.CloseRemoteMode()
        {
            lock (locker)
            {
                return this.DeviceCommInstance.CloseRemoteMode();
            }
        }

        /// <summary>
        /// 查询设备信息
        /// </summary>
        /// <returns></returns>
        Selbera.Comm.HartProtocal.HartIdentifier IHartTransmitterRemoteComm.Polling()
        {
            // Returns the driver's identifier reply as is; the GetDeviceInfo and
            // GetHARTProcessValue overloads below take that identifier.
            lock (locker)
            {
                return DeviceCommInstance.Polling();
            }
        }

        /// <summary>
        /// 获取设备信息
        /// </summary>
        /// <returns></returns>
        HartDeviceInfo IHartTransmitterRemoteComm.GetDeviceInfo(Selbera.Comm.HartProtocal.HartIdentifier identifier)
        {
            lock (locker)
            {
                // A null driver result gives null; otherwise the identifier and the driver data
                // are wrapped together.
                var item = DeviceCommInstance.GetDeviceInfo(identifier);
                if (item != null)
                {
                    return new HartDeviceInfo(identifier, item);
                }
                return null;
            }
        }

        /// <summary>
        /// 获取Hart过程值
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        PhysicalQuantity IHartTransmitterRemoteComm.GetHARTProcessValue(Selbera.Comm.HartProtocal.HartIdentifier identifier, Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            lock (locker)
            {
                PhysicalQuantity value = PhysicalQuantity.Empty;

                // The driver's quantity is rebuilt as an application quantity from its value and
                // unit text; an empty driver value gives PhysicalQuantity.Empty.
                Selbera.Domain.PhysicalQuantity requestValue = DeviceCommInstance.GetHARTProcessValue(identifier, item);
                if (!requestValue.IsEmpty())
                {
                    string unit = requestValue.Unit.ToString();
                    value = PhysicalQuantity.CreateRightInstance(requestValue.Value, requestValue.Unit.ToString());
                }
                return value;
            }
        }


        #endregion

        #region IPulse 接口实现

        bool IPulse.SetPluseSourceValue(Selbera.Comm.Data.Common.PulseEdge edge, Selbera.Domain.Electricity.Voltage amplitude, Selbera.Domain.Electricity.Frequency frequency, double value)
        {
            lock (locker)
            {
                // If the output reading fails or reports a function other than pulse, the output
                // is switched to pulse first. The replies of that switch and of the config request
                // are not checked; only the final set-value reply decides the result.
                var sourceTypeResp = this.DeviceCommInstance.GetCalibratorOutputValue();

                //SourceType.Pulse=>pulse
                if (!sourceTypeResp.IsCorrect || sourceTypeResp.Result.SourceChannelType != SourceChannelType.Pulse)
                {
                    this.DeviceCommInstance.SetCalibratorOutputFunction(SourceChannelType.Pulse);
                }

                // Amplitude, frequency and the count all travel in the pulse config, and the same
                // count is then sent as the output value.
                var config = new PluseConfig();
                config.Amplitude = amplitude.Value;
                config.AmplitudeUnit = amplitude.Unit;
                config.Herz = frequency.Value;
                config.HerzUnit = frequency.Unit;
                config.SetValue = value;
                this.DeviceCommInstance.SetCalibratorOutputPulseConfig(config);

                var resp = this.DeviceCommInstance.SetCalibratorOutputValue(config.SetValue);

                return resp.IsCorrect;
            }
        }

        bool IPulse.SetPluseSourceValue(double frequencyValue, double value)
        {
            // Defaults: rising edge and 5 V amplitude, with the caller's frequency in Hz.
            return (this as IPulse).SetPluseSourceValue(Selbera.Comm.Data.Common.PulseEdge.Rising, new Selbera.Domain.Electricity.Voltage(5, Selbera.Domain.Unit.Parse("V")), new Selbera.Domain.Electricity.Frequency(frequencyValue, Selbera.Domain.Unit.Parse("Hz")), value);

        }

        bool IPulse.SetPluseSourceValue(double value)
        {
            // Defaults: rising edge, 5 V and 5000 Hz; only the count comes from the caller.
            return (this as IPulse).SetPluseSourceValue(Selbera.Comm.Data.Common.PulseEdge.Rising, new Selbera.Domain.Electricity.Voltage(5, Selbera.Domain.Unit.Parse("V")), new Selbera.Domain.Electricity.Frequency(5000, Selbera.Domain.Unit.Parse("Hz")), value);
        }

        /// <summary>
        /// Caller supplies frequency in Hz and amplitude in V; the edge stays rising.
        /// </summary>
        bool IPulse.SetPluseSourceValue(double frequencyValue, double amplitudeValue, double value)
        {
            return (this as IPulse).SetPluseSourceValue(Selbera.Comm.Data.Common.PulseEdge.Rising, new Selbera.Domain.Electricity.Voltage(amplitudeValue, Selbera.Domain.Unit.Parse("V")), new Selbera.Domain.Electricity.Frequency(frequencyValue, Selbera.Domain.Unit.Parse("Hz")), value);
        }
        #endregion

        #region ITemperatureMultiSource

        /// <summary>
        /// 设置温度源到模拟输出状态
        /// </summary>
        /// <param name="sensorType">热电偶/热电阻/TPR(设备应该支持XMAS3000格式的温度传感器类型)</param>
        /// <param name="temperature"></param>
        /// <param name="cjcMode"></param>
        /// <param name="fixValue"></param>
        /// <returns></returns>
        bool ITemperatureMultiSource.SetSourceOutput(UUTType sensorType, MetrologyBase.Temperatures.Temperature temperature, TemperatureSourceCJCMode cjcMode, double fixValue)
        {
            // With no sensor type, the temperature number is sent to whatever output is active.
            // Thermocouple types build a TC output config. All other types build an RTD config,
            // falling back to plain resistance output when the driver has no matching RTD type.
            if (sensorType != null)
            {
                if (SubUUTTypeConstant.IsTc(sensorType.UUTTypeID))
                {
                    var tcConfig = new Selbera.Comm.Devices.DPC2.TCConfig();

                    // The driver's thermocouple enum is parsed from the sensor name with
                    // case-sensitive Enum.Parse, which throws for a name it lacks. Only ICJC
                    // selects automatic compensation, and every other mode disables it. fixValue
                    // is copied in either case.
                    tcConfig.TCSensorType = (Selbera.Comm.Devices.DPC2.TCSensorType)(Enum.Parse(typeof(Selbera.Comm.Devices.DPC2.TCSensorType), sensorType.Name));
                    switch (cjcMode)
                    {
                        case TemperatureSourceCJCMode.ICJC:
                            tcConfig.CJCType = CJCType.AutoCJC;
                            break;
                        default:
                            tcConfig.CJCType = CJCType.No;
                            break;
                    }
                    tcConfig.CJCValue = fixValue;
                    tcConfig.Resolution = 3;
                    tcConfig.TCUnit = temperature.Unit;
                    tcConfig.WireType = OhmWires.Fourwire;

                    var re = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibratorTCOutputFunction(tcConfig);
                    if (!re.IsCorrect)
                    {
                        return false;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(100);
                        return (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibratorOutputValue(temperature.Value).IsCorrect;
                    }

                }
                else
                {
                    var rtdConfig = new Selbera.Comm.Devices.DPC2.RTDConfig();
                    // One sensor name is rewritten to another spelling before lookup; every other
                    // name goes to the driver's converter unchanged. The wiring is fixed at
                    // 2-wire.
                    rtdConfig.RTDSensorType = RTDSensorTypeHelper.Converter(sensorType.Name == "Pt100(3910)" ? "Pt100(391)" : sensorType.Name);
                    rtdConfig.Resolution = 3;
                    rtdConfig.RTDUnit = temperature.Unit;
                    rtdConfig.WireType = OhmWires.Twowire;

                    var converter = Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterHelper.GetRTDConversion(sensorType.UUTTypeID);
                    // The temperature is always converted to its resistance. That value is used
                    // only when the driver knows no matching RTD type: up to 400 selects the 400
                    // range, up to 4000 the 4000 range, and anything higher returns false.
                    // Example: a conversion giving 1385 selects the 4000 range.
                    var originalValue = converter.TtoE(temperature.Value);
                    if (rtdConfig.RTDSensorType == RTDSensorType.Null)
                    {
                        if (originalValue <= 400)
                            rtdConfig.RTDSensorType = RTDSensorType.R400;
                        else if (originalValue <= 4000)
                            rtdConfig.RTDSensorType = RTDSensorType.R4000;
                        else return false;

                        rtdConfig.RTDUnit = Selbera.Domain.Unit.Parse(1281);
                    }

                    var re = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibratorRTDOutputFunction(rtdConfig);
                    if (!re.IsCorrect)
                    {
                        return false;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(100);
                        // For the plain resistance ranges the converted resistance is output, for
                        // example 1385, instead of the temperature; for a known RTD type the
                        // temperature itself is sent. The 100 ms pause separates the function
                        // change from the value write.
                        if (rtdConfig.RTDSensorType == RTDSensorType.R400 || rtdConfig.RTDSensorType == RTDSensorType.R4000)
                            return (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibratorOutputValue(originalValue).IsCorrect;
                        else
                            return (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibratorOutputValue(temperature.Value).IsCorrect;
                    }
                }

            }
            else
                return (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibratorOutputValue(temperature.Value).IsCorrect;
        }

        /// <summary>
        /// 获取当前温度显示设置值
        /// </summary>
        /// <returns></returns>
        TemperatureSourceOutputInfo ITemperatureMultiSource.GetTemperatureSourceOutputInfo()
        {
            // Reads the active output function. TC output reports its CJC mode, CJC value,
            // electrical value and temperature. RTD simulation reports the same without CJC: an
            // empty mode and NaN. Any other function, or a failed first reply, returns null.
            var responce = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetCalibratorOutputFuction();
            if (responce == null || !responce.IsCorrect) return null;
            else
            {
                var info = new TemperatureSourceOutputInfo();
                if (responce.Result == SourceChannelType.OuputTC)
                {
                    var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetCalibratorTCOutputInfo();
                    info.CJCMode = resp.Result.Config.CJCType.ToString();
                    info.CJCTemperatureValue = resp.Result.Value.CJCValue;
                    info.Electric = PhysicalQuantity.CreateRightInstance(resp.Result.Value.ElectricValue, resp.Result.Value.ElectricUnit);
                    info.Temperature = new Cal2.MetrologyBase.Temperatures.Temperature(resp.Result.Value.Temperature, resp.Result.Value.Unit);
                    info.SourceItem = TemperatureSourceItem.TC;
                    info.SourceItemSubType = resp.Result.Config.TCSensorType.ToString();
                }
                else if (responce.Result == SourceChannelType.RTDSimulate)
                {
                    var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetCalibratorRTDOutputInfo();
                    info.CJCMode = "";
                    info.CJCTemperatureValue = double.NaN;
                    info.Electric = PhysicalQuantity.CreateRightInstance(resp.Result.Value.ElectricValue, resp.Result.Value.ElectricUnit);
                    info.Temperature = new Cal2.MetrologyBase.Temperatures.Temperature(resp.Result.Value.Temperature, resp.Result.Value.Unit);
                    info.SourceItem = TemperatureSourceItem.RTD;
                    info.SourceItemSubType = RTDSensorTypeHelper.Converter(resp.Result.Config.RTDSensorType);
                }
                else
                {
                    return null;
                }
                return info;
            }
        }

        #endregion

        #region ICalibratorTask 成员

        /// <summary>
        /// A null or empty list returns at once. Null entries are skipped, and each other task is
        /// sent and written back into its slot, so callers read IsDownload from the list they
        /// passed in.
        /// </summary>
        void ICalibratorTask.CreateTasks(ref List<CalibratorTaskInfo> taskInfoList)
        {
            if (taskInfoList == null || !(taskInfoList.Count > 0))
                return;

            for (int i = 0; i < taskInfoList.Count; i++)
            {
                CalibratorTaskInfo taskInfo = taskInfoList[i];
                if (taskInfo == null)
                {
                    continue;
                }

                ((ICalibratorTask)this).SendTask(ref taskInfo);

                taskInfoList[i] = taskInfo;  //写回list
            }
        }


        /// <summary>
        /// Only task types in the supported list are sent; others get IsDownload false. The folder
        /// chosen earlier is pushed into the import helper before conversion. A task the helper
        /// cannot convert returns with IsDownload left as it was. Otherwise the instrument's reply
        /// sets IsDownload.
        /// </summary>
        void ICalibratorTask.SendTask(ref CalibratorTaskInfo taskInfo)
        {
            lock (locker)
            {
                //先过滤一下，只发送设备支持的任务类型。
                var supportTaskTypes = (this as ICalibratorTask).GetSupportUUTTaskTypes();
                var taskTypeId = taskInfo.UUTType.UUTTypeID;
                if (supportTaskTypes.Count(type => type.UUTTypeID == taskTypeId) < 1)
                {
                    taskInfo.IsDownload = false;
                    return;
                }
                Thread.Sleep(50);
                ImportTaskHelper.Instance.FolderID = this.FolderID;  //配置(DPC2专用)
                DIInstrument importInstrument = ImportTaskHelper.Instance.ConvertToDIInstrument(taskInfo);
                if (importInstrument == null)
                {
                    return;
                }
                var retResp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).AddTaskInstrument(importInstrument);
                if (retResp.IsCorrect)
                {
                    taskInfo.IsDownload = true;
                }
                else
                {
                    taskInfo.IsDownload = false;
                }
            }
        }

        /// <summary>
        /// Built once from the task type IDs. It keeps only IDs that resolve to a UUT type with
        /// task management enabled, and the cached list is reused afterwards.
        /// </summary>
        List<UUTType> ICalibratorTask.GetSupportUUTTaskTypes()
        {
            if (SupportUUTTaskTypes == null)
            {
                lock (locker)
                {
                    SupportUUTTaskTypes = new List<UUTType>();
                    foreach (var typeId in TaskTypeHelper.TASK_TYPE_IDS)
                    {
                        var temp = UUTTypeHelper.GetUUTType(typeId);
                        //只返回具备任务管理功能的UUT类型
                        if (temp != null && temp.SupportTaskManagement)
                        {
                            SupportUUTTaskTypes.Add(temp);
                        }
                    }
                }
            }
            return SupportUUTTaskTypes;
        }


        /// <summary>
        /// The count uses ConditionList, not taskType. A failed reply is logged and its Result is
        /// still returned, while an exception is logged and gives 0.
        /// </summary>
        int ICalibratorTask.GetTaskCount(UUTType taskType)
        {
            lock (locker)
            {
                try
                {
                    var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetQueryTaskCount(ConditionList);
                    if (!resp.IsCorrect)
                    {
                        Cal2Logger.Instance.Exception(new Exception(resp.GetContent()));
                    }
                    return resp.Result;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return 0;
                }
            }
        }

        void ICalibratorTask.GetTasks(ref List<CalibratorTaskInfo> taskIndexInfoList)
        {
            lock (locker)
            {
                try
                {
                    var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetQueryTaskHeader(ConditionList, 0, 10);
                    foreach (var index in resp.Result)
                    {

                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// 设置设备存储任务的位置
        /// export task to the device directory
        /// </summary>
        /// <param name="deviceFolderName">NextCard/4-wire Temperature Local/</param>
        /// <returns></returns>
        bool ICalibratorTask.SelectFolderBeforeCreateTasks(string deviceFolderName)
        {
            // Shows the folder-selection dialog over the instrument's storage. OK with a node
            // selected stores its ID in FolderID. OK without a selection keeps the previous
            // FolderID and still returns true, and any other close returns false.
            var _result = true;
            IUIVisualizer pService = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            var cmd = new DownloadTaskViewModel((DeviceCommInstance as Selbera.Comm.Devices.DPC2Device), deviceFolderName);
            var r = pService.ShowDialog("DPC2DownloadTaskView", cmd);
            if (r.HasValue && r.Value)
            {
                if (cmd.SeletedNode != null)
                {
                    FolderID = cmd.SeletedNode.ID;
                }
            }
            else
            {
                _result = false;
            }
            return _result;

        }


        /// <summary>
        /// Only UUT IDs that parse as GUIDs are sent for deletion, re-formatted in the standard
        /// lowercase hyphenated form. Delete replies are not checked.
        /// </summary>
        void ICalibratorTask.RemoveTasks(ref List<CalibratorTaskInfo> taskInfoList)
        {
            lock (locker)
            {
                foreach (CalibratorTaskInfo taskInfo in taskInfoList)
                {
                    if (Guid.TryParse(taskInfo.UUT.UUTID, out Guid uuid))
                    {
                        (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).DeleteTask(uuid.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every task on the instrument; the result is that reply's IsCorrect flag.
        /// </summary>
        bool ICalibratorTask.RemoveAllTasks()
        {
            lock (locker)
            {
                var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).DeleteTaskAll();
                return resp.IsCorrect;
            }
        }

        void ICalibratorTask.ImportRecords(ref List<CalibratorCalDataInfo> taskInfoList)
        {
            lock (locker)
            {
            }
        }

        /// <summary>
        /// Same GUID filter as RemoveTasks, applied to the record's DataId text; replies are not
        /// checked.
        /// </summary>
        void ICalibratorTask.RemoveRecords(ref List<CalibratorCalDataInfo> taskdataList)
        {
            lock (locker)
            {
                foreach (CalibratorCalDataInfo taskInfo in taskdataList)
                {
                    if (Guid.TryParse(taskInfo.DataId.ToString(), out Guid uuid))
                    {
                        (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).DeleteResult(uuid.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every stored result on the instrument; the result is that reply's IsCorrect
        /// flag.
        /// </summary>
        bool ICalibratorTask.RemoveAllRecords()
        {
            lock (locker)
            {
                var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).DeleteResultAll();
                return resp.IsCorrect;
            }
        }

        #region 私有帮助方法
        /// <summary>
        /// 数据滤波
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        private double GetMeasureValueWithDataFilter(DataAcquisitionChannelInfoBase channel, List<double> values)
        {
            // Empty or null input gives NaN, which GetChannelData treats as a failed read. With no
            // filtering method the plain mean is used, for example 1.0, 1.2 and 1.1 give 1.1.
            // Otherwise a DataFilter built from the channel's sample count, method and
            // extreme-dropping setting reduces the values.
            if (values == null || values.Count == 0)
                return double.NaN;
            else if (channel.DataFilterMethod == DataCollectorFilteringMethod.None)
            {
                return values.Average();
            }
            else
            {
                var dataFilter = new DataFilter(channel.Times, channel.DataFilterMethod, channel.LeaveOutExtremums);
                dataFilter.AddRange(values.ToArray());
                return dataFilter.GetValue();
            }
        }

        /// <summary>
        /// 获取当前输出源类型
        /// </summary>
        /// <returns></returns>
        private SourceType GetSourceType()
        {
            // All three voltage outputs collapse to Voltage. Resistance and any other output map
            // to Unknown, so a resistance request in ChangeSourceType always re-issues the switch.
            // The cached type changes only on a correct reply.
            SourceType type = SourceType.Unknown;
            var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetCalibratorOutputFuction();
            if (resp.IsCorrect)
            {
                switch (resp.Result)
                {
                    case SourceChannelType.Voltage:
                    case SourceChannelType.HighVoltage:
                    case SourceChannelType.Voltage24:
                        type = SourceType.Voltage;
                        break;
                    case SourceChannelType.MilliVolt:
                        type = SourceType.MillVolt;
                        break;
                    case SourceChannelType.MilliAmpere:
                        type = SourceType.MilliAmpere;
                        break;
                    case SourceChannelType.Pulse:
                        type = SourceType.Pluse;
                        break;
                    case SourceChannelType.Frequency:
                        type = SourceType.Frequency;
                        break;
                    default:
                        type = SourceType.Unknown;
                        break;
                }
                _CurrentSourceType = type;
            }
            return type;
        }

        /// <summary>
        /// 根据单位切换输出源类型
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        private bool ChangeSourceType(string unit)
        {
            // Units are upper-cased and normalised first: anything containing HZ, such as kHz,
            // counts as frequency, and anything containing OHM or Ω, such as kΩ, counts as
            // resistance. CPM and CPH also mean frequency. Unlisted units such as A return false.
            // A switch is requested only when the active type differs.
            SourceType type = SourceType.Unknown;
            string upperUnit = unit.ToUpper();
            if (upperUnit.Contains("HZ"))
                upperUnit = "HZ";
            if (upperUnit.Contains("OHM") || upperUnit.Contains("Ω"))
                upperUnit = "OHM";
            switch (upperUnit)
            {
                case "HZ":
                case "CPM":
                case "CPH":
                    type = SourceType.Frequency;
                    break;
                case "MA":
                    type = SourceType.MilliAmpere;
                    break;
                case "MV":
                    type = SourceType.MillVolt;
                    break;
                case "PULSE":
                    type = SourceType.Pluse;
                    break;
                case "OHM":
                    type = SourceType.Resistance;
                    break;
                case "V":
                    type = SourceType.Voltage;
                    break;
                default:
                    return false;
            }
            if (GetSourceType() != type)
            {
                return ((IMultiSource)this).SetSourceType(type);
            }
            return true;
        }
        #endregion

        #endregion

        #region 供电控制

        /// <summary>
        /// 切24V供电到对应的通道
        /// </summary>
        /// <param name="open"></param>
        /// <returns></returns>
        bool I24VPower.Open24V(bool open)
        {
            // true requests the powered 24 V state and false the normal state; the result is the
            // reply's IsCorrect flag.
            var resp = (DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).Set24VState(open ? Selbera.Comm.Data.Common.Power24VState.Power : Selbera.Comm.Data.Common.Power24VState.Normal);
            if (resp.IsCorrect)
            {
                return true;
            }
            return false;
        }

        bool IPressureTransmitterAdditionalPowerSupply.SetAdditionalPowersupply(int transmitterType)
        {
            // Every transmitter type gets the same response: 24 V is switched on.
            return (this as I24VPower).Open24V(true);
        }
        #endregion


        #region IInstallDriver 接口实现


        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            // The three installer calls delegate to the lazily created DriverInstaller; automatic
            // installation is always offered.
            return DriverInstaller.GetDeviceStatus();
        }

        bool IInstallDriver.EnableAutoInstallDriver
        {
            get { return true; }
        }

        bool IInstallDriver.AutoInstallDriver()
        {
            return DriverInstaller.AutoInstallDriver();
        }

        void IInstallDriver.ManualInstallDriver()
        {
            DriverInstaller.ManualInstallDriver();
        }

        #endregion
    }
}
