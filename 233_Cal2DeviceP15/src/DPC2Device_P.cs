using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Hart;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.HartProtocal;
using Selbera.Drivers.DriverInstaller;
using PowerSupplyMode = Selbera.Comm.HartProtocal.PowerSupplyMode;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

namespace Cal2.Device.P15
{
    /// <summary>
    /// Beyond its own fields, the class relies on state held in P15Base. PresentMeasuringGear
    /// records the last gear the device accepted, SwitchValue keeps the switch-tracking history
    /// between reads, and PressureChannelType is also kept there. The device-specific commands come
    /// from DeviceCommInstance.
    /// </summary>
    [ConfigurableDevice("5000")]
    public class DPC2Device_P : P15Base,
        IInstallDriver,
        IPressureGauge, IMultimeter, IMultiZero, I24VPower, IHARTTransmitter, IFieldbusTransmitter, IProfibusTransmitter, IFFTransmitter,
        IFieldbusTransmitterWithTransmission, IHartTransmitterRemoteComm,IPressureTransmitterAdditionalPowerSupply, IMultimeterAccuracyInfo
    {
        /// <summary>
        /// Backing field for DriverInstaller. It stays null until the property is first read.
        /// </summary>
        private USBDriverInstaller _DriverInstaller;

        public USBDriverInstaller DriverInstaller
        {
            get
            {
                // Created on first use and then reused. The IInstallDriver members reach the
                // installer only through this property, so they all share one instance created
                // with the fixed "DPC2" argument.
                if (_DriverInstaller == null)
                    _DriverInstaller = new USBDriverInstaller("DPC2");
                return _DriverInstaller;
            }
        }
        /// <summary>
        /// Shared monitor for the device exchanges below. A C# lock is re-entrant for the thread
        /// that holds it, so GetSwitchValue can call GetMeasureValue_Switch, which takes the same
        /// lock again, without blocking itself.
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// Lowest firmware version at which IsExist identifies the device by its model reply
        /// instead of by its device-type string. It is parsed with System.Version, so it must stay
        /// a dotted numeric string.
        /// </summary>
        private string supplyIDNWithProductKeyVersion = "1.0.1.3";
        /// <summary>
        /// Lowest firmware version for which SupplyTransmission reports true, enabling the
        /// IFieldbusTransmitterWithTransmission workflow.
        /// </summary>
        private string supplyFieldbusTranWithTransmissionVersion = "1.0.0.12";
        /// <summary>
        /// Lowest firmware version for which SupplyRemoteMode reports true. It is compared in the
        /// same way as the other two thresholds.
        /// </summary>
        private string supplyRemoteModeVersion = "1.0.0.11";
        public DPC2Device_P()
        {
            // The list exposed through IMultimeter.SupportMeasureingGearList.
            // IMultimeter.SetMeasureGear maps only the current, voltage, switch and frequency gear
            // types to device channels. Any other gear type, including the pulse entry listed
            // here, makes it return false.
            SupportMeasureingGearList = new List<MeasuringGearBase>()
            {
                VoltageMeasuringGear.AutoRange,
                VoltageMeasuringGear.U100mV,
                VoltageMeasuringGear.U1V,
                VoltageMeasuringGear.U10V,
                VoltageMeasuringGear.U100V,

                CurrentMeasuringGear.AutoRange,
                CurrentMeasuringGear.I10mA,
                CurrentMeasuringGear.I100mA,

                FrequencyMeasuringGear.AutoRange,
                SwitchMeasuringGear.AutoRange,
                PluseMeasuringGear.AutoRange
            };
        }

        /// <summary>
        /// Fixed identifier string that P15Base uses for this device.
        /// </summary>
        protected override string CurrentDeviceID
        {
            get { return "DPC2Device"; }
        }

        /// <summary>
        /// Type that the base class's DeviceCommInstance is expected to have. Several members cast
        /// DeviceCommInstance with `as` to Selbera.Comm.Devices.DPC2Device; such a cast yields null
        /// if the instance has any other type.
        /// </summary>
        protected override Type DeviceCommInstanceType
        {
            get { return typeof(DPC2Device); }
        }

        

        #region 接口实现

        bool ISolutionDevice.IsExist()
        {
            lock (locker)
            {
                if (DeviceCommInstance.IsExist())
                {
                    bool isUpper = false;
                    // The version reply is expected to be two space-separated tokens, with the
                    // version number second. An empty reply skips the comparison, leaves isUpper
                    // false and falls back to the device-type check.
                    string version = (this as ISolutionDevice).GetDeviceVersion();
                    if (!string.IsNullOrEmpty(version))
                    {
                        string[] values = version.ToUpper().Split(' ');
                        if (values.Length == 2)
                        {
                            Version baseLineVersion = new Version(supplyIDNWithProductKeyVersion);
                            Version currentVersion = new Version(values[1]);
                            isUpper = currentVersion.CompareTo(baseLineVersion) >= 0;
                        }
                    }
                    if (isUpper)
                    {
                        iResponse<DeviceModel> rp = DeviceCommInstance.GetDeviceModel();
                        // On newer firmware a failed model query, or any model other than Type4,
                        // returns false. It does not fall back to the device-type check.
                        if (rp.IsCorrect && rp.Result == DeviceModel.Type4)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // The device-type reply is used without checking IsCorrect. A failed query
                        // is expected to leave Result empty, and the null-or-empty guard then
                        // rejects it.
                        string devType = DeviceCommInstance.GetDevType().Result;
                        if (!string.IsNullOrEmpty(devType) && devType == "ConST285")
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gear selection compares by reference. Only the exact U100mV instance selects the
        /// millivolt channel; every other gear, including AutoRange and gears that are not voltage
        /// gears at all, selects the VDC channel.
        /// </summary>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse response = new iResponse<bool>();
                if (gear == VoltageMeasuringGear.U100mV)
                {
                    response = DeviceCommInstance.SetCalibratorEMMeasureFunction(MeasureChannelType.MVDC);
                }
                else
                {
                    response = DeviceCommInstance.SetCalibratorEMMeasureFunction(MeasureChannelType.VDC);
                }
                // PresentMeasuringGear changes only after the device accepts the new function. On
                // failure the previously recorded gear remains current.
                if (response.IsCorrect)
                {
                    PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reading is left entirely to P15Base; only the channel switch is specific to this device.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_V()
        {
            return base.GetMeasureValue_V();
        }

        /// <summary>
        /// Resistance measurement is left unchanged from P15Base, as is its reading below.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            return base.ChangeToMeasure_OHM(gear, wireType);
        }

        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            return base.GetMeasureValue_OHM();
        }

        /// <summary>
        /// Every CurrentMeasuringGear, whatever its range (AutoRange, 10 mA or 100 mA), selects the
        /// same IDC channel. The chosen range is kept only in PresentMeasuringGear. A gear of any
        /// other type returns false before any command is sent.
        /// </summary>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse response = new iResponse<bool>();
                if (gear is CurrentMeasuringGear)
                {
                    response = DeviceCommInstance.SetCalibratorEMMeasureFunction(MeasureChannelType.IDC);
                }
                else
                {
                    return false;
                }
                if (response.IsCorrect)
                {
                    PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Switches the measurement input to the HART channel. Only HARTMeasuringGear is accepted;
        /// other gear types return false without contacting the device.
        /// </summary>
        protected override bool ChangeToMeasure_Hart(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse response = new iResponse<bool>();
                if (gear is HARTMeasuringGear)
                {
                    response = DeviceCommInstance.SetCalibratorEMMeasureFunction(MeasureChannelType.HART);
                }
                else
                {
                    return false;
                }
                if (response.IsCorrect)
                {
                    PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Selects the PA channel for PAMeasuringGear only. The gear is recorded as current only
        /// when the reply is correct.
        /// </summary>
        protected override bool ChangeToMeasure_PA(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse response = new iResponse<bool>();
                if (gear is PAMeasuringGear)
                {
                    response = DeviceCommInstance.SetCalibratorEMMeasureFunction(MeasureChannelType.PA_Profibus);
                }
                else
                {
                    return false;
                }
                if (response.IsCorrect)
                {
                    PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Selects the Foundation Fieldbus channel for FFMeasuringGear only, following the same
        /// accept-then-record pattern as the other channel switches.
        /// </summary>
        protected override bool ChangeToMeasure_FF(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse response = new iResponse<bool>();
                if (gear is FFMeasuringGear)
                {
                    response = DeviceCommInstance.SetCalibratorEMMeasureFunction(MeasureChannelType.FF_FB);
                }
                else
                {
                    return false;
                }
                if (response.IsCorrect)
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
        /// Switch detection shares the combined frequency/cycle/duty/width/switch channel.
        /// SwitchMeasuringGear is the only gear type accepted here.
        /// </summary>
        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse response = new iResponse<bool>();
                if (gear is SwitchMeasuringGear)
                {
                    response = DeviceCommInstance.SetCalibratorEMMeasureFunction(MeasureChannelType.FrqCycleDutyWidthSwitch);
                }
                else
                {
                    return false;
                }
                if (response.IsCorrect)
                {
                    PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Tracks the last two distinct switch states, together with the pressure read at the
        /// moment each state was first seen. This lets a caller read the pressures at which the
        /// switch changed over. A failed reply or an IllegalValue state returns null, and the
        /// stored history is then left unchanged.
        /// </summary>
        protected override SwitchValue GetMeasureValue_Switch()
        {
            lock (locker)
            {
                iResponse<OpenCloseState> response = DeviceCommInstance.GetCalibratorEMMeasureSwitchState();
                if (response.IsCorrect)
                {
                    // SwitchValue is created on the first successful reply, before the
                    // IllegalValue check, so it exists even when this call returns null.
                    if (SwitchValue == null)
                    {
                        SwitchValue = new SwitchValue();
                    }
                    if (response.Result == OpenCloseState.IllegalValue)
                    {
                        return null;
                    }
                    // A Close contact is reported as On. Every other legal state, Open included,
                    // counts as Off.
                    SwitchStatus status = response.Result == OpenCloseState.Close ? SwitchStatus.On : SwitchStatus.Off;
                    // First usable reading: both slots receive the same status and the same
                    // current pressure. Example: if the first reading is Close, Status1 and
                    // Status2 both become On and both action pressures hold the pressure read now.
                    if (SwitchValue.Status2 == SwitchStatus.Unknown)
                    {
                        SwitchValue.Status1 = SwitchValue.Status2 = status;
                        SwitchValue.ActionPressure1 = SwitchValue.ActionPressure2 = (ISolutionDeviceInterface as IPressureGauge).GetPressure();
                    }
                    else if (status != SwitchValue.Status2)
                    {
                        // A change of state shifts slot 2 into slot 1 and records the new state
                        // with a fresh pressure. Example: after the On start above, an Open
                        // reading gives Status1 On with its original pressure, and Status2 Off
                        // with the pressure at this reading. A repeated reading of the same state
                        // touches neither slot.
                        SwitchValue.Status1 = SwitchValue.Status2;
                        SwitchValue.ActionPressure1 = SwitchValue.ActionPressure2;
                        SwitchValue.Status2 = status;
                        SwitchValue.ActionPressure2 = (ISolutionDeviceInterface as IPressureGauge).GetPressure();
                    }
                    // CurrentStatus always mirrors the latest legal reading, even when the history
                    // slots did not change.
                    SwitchValue.CurrentStatus = status;
                    return SwitchValue;
                }
                return null;
            }
        }

        /// <summary>
        /// Only stores the channel in the base-class property. No command is sent to the device.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            PressureChannelType = channelType;
        }

        /// <summary>
        /// External module A has priority. B is tried only when A's online query fails or reports A
        /// offline. If A is online but its reading fails or is empty, the result is Pressure.Empty
        /// and B is not consulted.
        /// </summary>
        Pressure IPressureGauge.GetPressure()
        {
            lock (locker)
            {
                Pressure pressure = Pressure.Empty;
                iResponse<OnOFFLineState> iResponsePM_ExtA = DeviceCommInstance.GetPM_ExtAOnlineState();
                if (iResponsePM_ExtA.IsCorrect && iResponsePM_ExtA.Result == OnOFFLineState.Online)
                {
                    iResponse<Selbera.Domain.Mechanics.Pressure> iResponseCalibratorPressureChannelValue = DeviceCommInstance.GetCalibratorPressureChannelValue(PressureModelType.ExternalA);
                    // The device reply is converted with ToACal only when it is correct and
                    // non-empty. Otherwise pressure stays Pressure.Empty.
                    if (iResponseCalibratorPressureChannelValue.IsCorrect && !iResponseCalibratorPressureChannelValue.Result.IsEmpty())
                    {
                        pressure = iResponseCalibratorPressureChannelValue.Result.ToACal();
                    }
                }
                else
                {
                    iResponse<OnOFFLineState> iResponsePM_ExtB = DeviceCommInstance.GetPM_ExtBOnlineState();
                    if (iResponsePM_ExtB.IsCorrect && iResponsePM_ExtB.Result == OnOFFLineState.Online)
                    {
                        iResponse<Selbera.Domain.Mechanics.Pressure> iResponseCalibratorPressureChannelValue = DeviceCommInstance.GetCalibratorPressureChannelValue(PressureModelType.ExternalB);
                        if (iResponseCalibratorPressureChannelValue.IsCorrect && !iResponseCalibratorPressureChannelValue.Result.IsEmpty())
                        {
                            pressure = iResponseCalibratorPressureChannelValue.Result.ToACal();
                        }
                    }
                }
                return pressure;
            }
        }

        /// <summary>
        /// The device reports the range in its own unit type. The unit is carried over through its
        /// text form and PressureUnit.TryParse. If that text is not recognised, or the query fails,
        /// PressureRange.Empty is returned.
        /// </summary>
        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (locker)
            {
                iResponse<Selbera.Domain.Mechanics.PressureRange> iResponse = DeviceCommInstance.GetPressureRange_EPM();
                if (iResponse.IsCorrect)
                {
                    Unit unit = Unit.Empty;
                    if (PressureUnit.TryParse(iResponse.Result.Unit.ToString(), out unit))
                    {
                        return new PressureRange(iResponse.Result.LowerValue, iResponse.Result.UpperValue, unit);
                    }
                }
                return PressureRange.Empty;
            }
        }

        /// <summary>
        /// Sets the unit on the same module GetPressure would read: A when it is online, otherwise
        /// B if B is online. If neither is online it returns false without sending a unit.
        /// </summary>
        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (locker)
            {
                bool result = false;
                iResponse<OnOFFLineState> iResponsePM_ExtA = DeviceCommInstance.GetPM_ExtAOnlineState();
                if (iResponsePM_ExtA.IsCorrect && iResponsePM_ExtA.Result == OnOFFLineState.Online)
                {
                    iResponse iResponseSetCalibrationPressureChannelUnit = DeviceCommInstance.SetCalibrationPressureChannelUnit(PressureModelType.ExternalA, Selbera.Domain.Unit.Parse(unit));
                    result = iResponseSetCalibrationPressureChannelUnit.IsCorrect;
                }
                else
                {
                    iResponse<OnOFFLineState> iResponsePM_ExtB = DeviceCommInstance.GetPM_ExtBOnlineState();
                    if (iResponsePM_ExtB.IsCorrect && iResponsePM_ExtB.Result == OnOFFLineState.Online)
                    {
                        iResponse iResponseSetCalibrationPressureChannelUnit = DeviceCommInstance.SetCalibrationPressureChannelUnit(PressureModelType.ExternalB, Selbera.Domain.Unit.Parse(unit));
                        result = iResponseSetCalibrationPressureChannelUnit.IsCorrect;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Sends the output-pressure zero command and reports only whether the reply was correct.
        /// </summary>
        bool IPressureGauge.Zero()
        {
            lock (locker)
            {
                iResponse responseSetCalibratorOutputPressureClear = DeviceCommInstance.SetCalibratorOutputPressureZero();
                return responseSetCalibratorOutputPressureClear.IsCorrect;
            }
        }

        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }

        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            get
            {
                return SupportMeasureingGearList;
            }
        }

        /// <summary>
        /// Reflects only gears that the device has accepted: the ChangeToMeasure overrides and
        /// SetMeasureGear assign it after a correct reply.
        /// </summary>
        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get
            {
                return PresentMeasuringGear;
            }
        }

        /// <summary>
        /// The two-argument overload does the work; this one passes four-wire as the default wire
        /// type.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear)
        {
            return (this as IMultimeter).SetMeasureGear(gear, RTDWireType.Wire4);
        }

        /// <summary>
        /// Chooses the device channel from the gear's type. Current selects IDC; voltage selects
        /// MVDC or VDC; switch selects the combined frequency/switch channel; frequency selects
        /// Frequency. Any other gear type leaves result false, so PresentMeasuringGear is not
        /// changed.
        /// </summary>
        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            bool result = false;
            if (gear is CurrentMeasuringGear)
            {
                result = (this.DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibratorEMMeasureFunction(MeasureChannelType.IDC).IsCorrect;
            }
            else if (gear is VoltageMeasuringGear)
            {
                // This check compares IDs rather than references as ChangeToMeasure_V does, so a
                // separate gear object carrying the 100 mV ID still selects the millivolt channel.
                if (gear.ID == VoltageMeasuringGear.U100mV.ID)
                    result = (this.DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibratorEMMeasureFunction(MeasureChannelType.MVDC).IsCorrect;
                else
                    result = (this.DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibratorEMMeasureFunction(MeasureChannelType.VDC).IsCorrect;
            }
            else if (gear is SwitchMeasuringGear)
            {
                result = (this.DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibratorEMMeasureFunction(MeasureChannelType.FrqCycleDutyWidthSwitch).IsCorrect;
            }
            else if (gear is FrequencyMeasuringGear)
            {
                result = (this.DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibratorEMMeasureFunction(MeasureChannelType.Frequency).IsCorrect;
            }
            if (result)
            {
                PresentMeasuringGear = gear;
            }
            return result;
        }

        /// <summary>
        /// Reads whatever channel is currently selected on the device.
        /// PhysicalQuantity.CreateRightInstance then builds the value from the reply's number and
        /// unit. A failed reply yields PhysicalQuantity.Empty.
        /// </summary>
        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (locker)
            {
                iResponse<MeasureStruct> iResponse = (this.DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).GetCalibratorEMMeasureValue();
                if (iResponse.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(iResponse.Result.ValueAndUnit.Value, iResponse.Result.ValueAndUnit.Unit);
                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Delegates to the switch tracker above. The nested lock there is re-entrant, so taking it
        /// again here does not block.
        /// </summary>
        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (locker)
            {
                return GetMeasureValue_Switch();
            }
        }

        bool IMultimeter.ClearSwitchStatus()
        {
            lock (locker)
            {
                // After this call the next switch reading starts the history afresh. A missing
                // SwitchValue is created; an existing one is reset through ClearStatus, so
                // references already handed out see the reset.
                if (SwitchValue == null) SwitchValue = new SwitchValue();
                else SwitchValue.ClearStatus();
                return true;
            }
        }

        /// <summary>
        /// False tells callers that OpenZero is enough on this device and that no CloseZero step is
        /// required afterwards.
        /// </summary>
        bool IMultiZero.IsNeedCloseZero
        {
            get { return false; }
        }

        /// <summary>
        /// Sends the measurement-zero command through the cast communication instance and reports
        /// whether the reply was correct.
        /// </summary>
        bool IMultiZero.OpenZero()
        {
            return (this.DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibrationMeasureZero().IsCorrect;
        }

        /// <summary>
        /// Sends the device's matching clear-zero command and returns whether the reply was
        /// correct.
        /// </summary>
        bool IMultiZero.CloseZero()
        {
            return (this.DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).SetCalibrationMeasureCZERo().IsCorrect;
        }

        /// <summary>
        /// Three fixed lines, in the same order as the three lines returned by GetAccuracyInfo.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            StringBuilder stb = new StringBuilder();
            stb.AppendLine("(-300~300)V");
            stb.AppendLine("(-30~30)mV");
            stb.AppendLine("(-30~30)mA");
            return stb.ToString();
        }

        /// <summary>
        /// Fixed accuracy text, one line for each entry of GetRangeInfo, in the same order.
        /// </summary>
        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            StringBuilder stb = new StringBuilder();
            stb.AppendLine("0.005%RD+0.005%FS");
            stb.AppendLine("0.005%RD+0.005%FS");
            stb.AppendLine("0.01%RD+0.005%FS");
            return stb.ToString();
        }

        /// <summary>
        /// Brings a transmitter of the given type online. The 010 group needs no device action. The
        /// 020, 030 and 040 groups first move the measure channel to HART, PA or FF, then reuse a
        /// device already on the bus, or search until one appears and connect to the first one
        /// listed. Cancellation is checked only after each sleep and returns false at once. An
        /// unlisted type ID returns false.
        /// </summary>
        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect, CancellationTokenSource cancellationTokenSource)
        {
            lock (locker)
            {
                bool result = false;
                // Calibrator mode is requested before every group, including 010. Its reply is not
                // checked.
                DeviceCommInstance.SetCalibratorMode(true);
                switch (transmitterTypeID)
                {
                    // These IDs report success without any device command.
                    case 10030010:
                    case 22001010:
                    case 40002010:
                        result = true;
                        break;
                    case 10030020:
                    case 22001020:
                    case 40002020:
                        // If the current channel cannot be read, the whole HART attempt is
                        // abandoned with false. A correct reply leads to a channel switch only
                        // when the channel is not already HART; the switch reply itself is not
                        // checked.
                        iResponse<MeasureChannelType> iResponseGetCalibratorEMMeasureFunction = this.DeviceCommInstance.GetCalibratorEMMeasureFunction();
                        if (iResponseGetCalibratorEMMeasureFunction.IsCorrect)
                        {
                            if (iResponseGetCalibratorEMMeasureFunction.Result != MeasureChannelType.HART) this.DeviceCommInstance.SetCalibratorEMMeasureFunction(MeasureChannelType.HART);
                            iResponse<List<int>> iResponseGetHartDevices = this.DeviceCommInstance.GetHartDevices();
                            // Devices already in the HART list are reused. Connection state is
                            // queried first, and ConnectHartDevice is sent to the first listed
                            // device only if nothing is connected yet.
                            if (iResponseGetHartDevices.IsCorrect && iResponseGetHartDevices.Result.Count > 0)
                            {
                                iResponse<bool> isHartDeviceConnected = DeviceCommInstance.IsHartDeviceConnected();
                                if (isHartDeviceConnected.IsCorrect && isHartDeviceConnected.Result)
                                {
                                    result = true;
                                }
                                else
                                {
                                    iResponse iResponseConnectHartDevice = DeviceCommInstance.ConnectHartDevice(iResponseGetHartDevices.Result[0]);
                                    if (iResponseConnectHartDevice.IsCorrect)
                                    {
                                        result = true;
                                    }
                                }
                            }
                            else
                            {
                                // When the list is empty, HART supply is turned off and a single
                                // search is started. The loop below then polls the device list
                                // without restarting the search.
                                this.DeviceCommInstance.SetHartSupplyMode(ResistancePowerSupplyMode.Off);
                                this.DeviceCommInstance.SearchHart(SearchState.Start);
                                // searchDevcieCount starts at -1 and rises after each empty poll,
                                // so there are at most 12 polls, each after a 3 s sleep (about 36
                                // s). A poll that finds a device breaks before the increment,
                                // leaving the counter at 10 or below; exhausting the loop leaves
                                // it at 11.
                                int searchDevcieCount = -1;
                                do
                                {
                                    Thread.Sleep(3000);
                                    if ((cancellationTokenSource != null && cancellationTokenSource.Token.IsCancellationRequested))
                                    {
                                        return false;
                                    }
                                    iResponseGetHartDevices = this.DeviceCommInstance.GetHartDevices();
                                    if (iResponseGetHartDevices.IsCorrect && iResponseGetHartDevices.Result.Count > 0)
                                    {
                                        break;
                                    }
                                    searchDevcieCount++;
                                } while (searchDevcieCount <= 10);
                                // The counter is still 10 or below only when the loop broke on a
                                // non-empty list, so Result[0] here is the first device found.
                                if (searchDevcieCount <= 10)
                                {
                                    iResponse iResponseConnectHartDevice = DeviceCommInstance.ConnectHartDevice(iResponseGetHartDevices.Result[0]);
                                    if (iResponseConnectHartDevice.IsCorrect)
                                    {
                                        // After the connect command, the connection is confirmed
                                        // by polling: state runs from -1 to 5, giving up to 7
                                        // checks 500 ms apart (about 3.5 s). If no check confirms
                                        // the connection, result stays false even though the
                                        // connect reply was correct.
                                        int state = -1;
                                        do
                                        {
                                            Thread.Sleep(500);
                                            if ((cancellationTokenSource != null && cancellationTokenSource.Token.IsCancellationRequested))
                                            {
                                                return false;
                                            }
                                            iResponse<bool> isHartDeviceConnected = DeviceCommInstance.IsHartDeviceConnected();
                                            if (isHartDeviceConnected.IsCorrect && isHartDeviceConnected.Result)
                                            {
                                                result = true;
                                                break;
                                            }
                                            state++;
                                        } while (state <= 5);
                                    }
                                }
                            }
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                    case 10030030:
                    case 22001030:
                    case 40002030:
                        // The PA path mirrors the HART path: read the channel, switch to
                        // PA_Profibus if needed, then reuse a listed device or search.
                        iResponse<MeasureChannelType> iResponseGetCalibratorEMMeasureFunctionPA = this.DeviceCommInstance.GetCalibratorEMMeasureFunction();
                        if (iResponseGetCalibratorEMMeasureFunctionPA.IsCorrect)
                        {
                            if (iResponseGetCalibratorEMMeasureFunctionPA.Result != MeasureChannelType.PA_Profibus) this.DeviceCommInstance.SetCalibratorEMMeasureFunction(MeasureChannelType.PA_Profibus);
                            iResponse<List<PADeviceInfo>> iResponseGetPADeviceList = this.DeviceCommInstance.GetPADeviceList();
                            if (iResponseGetPADeviceList.IsCorrect && iResponseGetPADeviceList.Result.Count > 0)
                            {
                                // The empty string is passed as the address. For a device already
                                // listed, the device is queried for a connection first, and only
                                // when none is reported is the first listed address connected.
                                // That connection needs both a correct reply and a true result.
                                iResponse<bool> isPADeviceConnected = DeviceCommInstance.IsPADeviceConnected("");
                                if (isPADeviceConnected.IsCorrect && isPADeviceConnected.Result)
                                {
                                    result = true;
                                }
                                else
                                {
                                    iResponse<bool> connectPADevice = DeviceCommInstance.ConnectPADevice(iResponseGetPADeviceList.Result[0].Address);
                                    if (connectPADevice.IsCorrect && connectPADevice.Result)
                                    {
                                        result = true;
                                    }
                                }
                            }
                            else
                            {
                                // Unlike the HART path, SearchPA is issued before the loop and
                                // again after every empty poll. With 12 polls at 1 s, that allows
                                // up to 13 search commands. The counter works as in the HART loop.
                                iResponse<bool> response = this.DeviceCommInstance.SearchPA();
                                int searchDevcieCount = -1;
                                do
                                {
                                    System.Threading.Thread.Sleep(1000);
                                    if ((cancellationTokenSource != null && cancellationTokenSource.Token.IsCancellationRequested))
                                    {
                                        return false;
                                    }
                                    iResponseGetPADeviceList = this.DeviceCommInstance.GetPADeviceList();
                                    if (iResponseGetPADeviceList.IsCorrect && iResponseGetPADeviceList.Result.Count > 0)
                                    {
                                        break;
                                    }
                                    searchDevcieCount++;
                                    response = this.DeviceCommInstance.SearchPA();
                                } while (searchDevcieCount <= 10);

                                // Reached with a found device only when the loop broke early.
                                // After a search, a correct connect reply alone sets result to
                                // true; the connection is not polled as in the HART path.
                                if (searchDevcieCount <= 10)
                                {
                                    iResponse<bool> connectPADevice = DeviceCommInstance.ConnectPADevice(iResponseGetPADeviceList.Result[0].Address);
                                    if (connectPADevice.IsCorrect)
                                    {
                                        result = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                    case 10030040:
                    case 22001040:
                    case 40002040:
                        // The FF path has the same structure as the PA path, with the FF_FB
                        // channel, SearchFF, GetFFDeviceList and ConnectFFDevice in place of their
                        // PA counterparts.
                        iResponse<MeasureChannelType> iResponseGetCalibratorEMMeasureFunctionFF = this.DeviceCommInstance.GetCalibratorEMMeasureFunction();
                        if (iResponseGetCalibratorEMMeasureFunctionFF.IsCorrect)
                        {
                            if (iResponseGetCalibratorEMMeasureFunctionFF.Result != MeasureChannelType.FF_FB) this.DeviceCommInstance.SetCalibratorEMMeasureFunction(MeasureChannelType.FF_FB);
                            iResponse<List<FFDeviceInfo>> iResponseGetFFDeviceList = this.DeviceCommInstance.GetFFDeviceList();
                            if (iResponseGetFFDeviceList.IsCorrect && iResponseGetFFDeviceList.Result.Count > 0)
                            {
                                iResponse<bool> isFFDeviceConnected = DeviceCommInstance.IsFFDeviceConnected("");
                                if (isFFDeviceConnected.IsCorrect && isFFDeviceConnected.Result)
                                {
                                    result = true;
                                }
                                else
                                {
                                    iResponse<bool> connectFFDevice = DeviceCommInstance.ConnectFFDevice(iResponseGetFFDeviceList.Result[0].Address);
                                    if (connectFFDevice.IsCorrect && connectFFDevice.Result)
                                    {
                                        result = true;
                                    }
                                }
                            }
                            else
                            {
                                // The first FF search is issued here, and a new one follows each
                                // empty poll. There are up to 12 polls 1 s apart, and cancellation
                                // is checked after each sleep.
                                iResponse<bool> response = this.DeviceCommInstance.SearchFF();
                                int searchDevcieCount = -1;
                                do
                                {
                                    Thread.Sleep(1000);
                                    if ((cancellationTokenSource != null && cancellationTokenSource.Token.IsCancellationRequested))
                                    {
                                        return false;
                                    }
                                    iResponseGetFFDeviceList = this.DeviceCommInstance.GetFFDeviceList();
                                    if (iResponseGetFFDeviceList.IsCorrect && iResponseGetFFDeviceList.Result.Count > 0)
                                    {
                                        break;
                                    }
                                    searchDevcieCount++;
                                    response = this.DeviceCommInstance.SearchFF();
                                } while (searchDevcieCount <= 10);
                                // The counter is 10 or below only when a device appeared. The
                                // first listed FF address is then connected, and a correct reply
                                // counts as success.
                                if (searchDevcieCount <= 10)
                                {
                                    iResponse<bool> connectFFDevice = DeviceCommInstance.ConnectFFDevice(iResponseGetFFDeviceList.Result[0].Address);
                                    if (connectFFDevice.IsCorrect)
                                    {
                                        result = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// The 010 group is always online. The 020, 030 and 040 groups need both a correct reply
        /// and a true result.
        /// Unlisted IDs are offline.
        /// </summary>
        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (locker)
            {
                bool result = false;
                // The type groups match those in ConnectTransmitter, so each group is checked with
                // the query for the protocol it was connected over. The empty address asks about
                // whichever device is connected on that bus.
                switch (transmitterTypeID)
                {
                    case 10030010:
                    case 22001010:
                    case 40002010:
                        result = true;
                        break;
                    case 10030020:
                    case 22001020:
                    case 40002020:
                        iResponse<bool> iResponseIsHartDeviceConnected = this.DeviceCommInstance.IsHartDeviceConnected();
                        result = iResponseIsHartDeviceConnected.IsCorrect && iResponseIsHartDeviceConnected.Result;
                        break;
                    case 10030030:
                    case 22001030:
                    case 40002030:
                        iResponse<bool> iResponseIsPADeviceConnected = this.DeviceCommInstance.IsPADeviceConnected("");
                        result = iResponseIsPADeviceConnected.IsCorrect && iResponseIsPADeviceConnected.Result;
                        break;
                    case 10030040:
                    case 22001040:
                    case 40002040:
                        iResponse<bool> iResponseIsFFDeviceConnected = this.DeviceCommInstance.IsFFDeviceConnected("");
                        result = iResponseIsFFDeviceConnected.IsCorrect && iResponseIsFFDeviceConnected.Result;
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Returns null unless IsTransmitterOnline reports the type online, and also for the 010
        /// group, which has no info query. For the other groups it parses a delimited text reply
        /// from the device; any exception thrown while filling the object is caught and turns the
        /// result into null.
        /// </summary>
        TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (locker)
            {
                TransmitterDeviceInfo deviceInfo = null;
                // The online check goes through ISolutionDeviceInterface, not through a direct
                // call, so whatever that reference resolves to decides the check.
                if ((this.ISolutionDeviceInterface as IFieldbusTransmitter).IsTransmitterOnline(transmitterTypeID))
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
                            iResponse<string> iResponseGetHartDeviceAllInfo = this.DeviceCommInstance.GetHartDeviceAllInfo();
                            if (iResponseGetHartDeviceAllInfo.IsCorrect)
                            {
                                // The HART reply is split on ';' into at least three sections:
                                // device, PV and AO. Each section is then split on '|'. The length
                                // checks ensure that every index read below (device 0–3, PV 4, AO
                                // 0–4) exists.
                                string[] deviceAndPvInfo = iResponseGetHartDeviceAllInfo.Result.Split(';');
                                if (deviceAndPvInfo.Length > 2)
                                {
                                    string[] deviceInfos = deviceAndPvInfo[0].Split('|');
                                    string[] pvInfos = deviceAndPvInfo[1].Split('|');
                                    string[] aoInfos = deviceAndPvInfo[2].Split('|');
                                    if (deviceInfos.Length > 3 && pvInfos.Length > 4 && aoInfos.Length > 4)
                                    {
                                        try
                                        {
                                            // Device section field order: 0 tag, 1 manufacturer, 2
                                            // name, 3 serial number.
                                            deviceInfo = new TransmitterDeviceInfo();
                                            deviceInfo.Tag = deviceInfos[0];
                                            deviceInfo.Manufacturer = deviceInfos[1];
                                            deviceInfo.Name = deviceInfos[2];
                                            deviceInfo.SerialNumber = deviceInfos[3];
                                            // For these two type IDs the AO limits become a
                                            // temperature DUT range. For 10030020 they become a
                                            // pressure Range. In both cases AO field 0 is the unit
                                            // and fields 1 and 2 are the lower and upper limits;
                                            // double.Parse uses the current culture, and a parse
                                            // failure lands in the catch below.
                                            if (transmitterTypeID == 40002020 ||
                                                transmitterTypeID == 22001020)
                                                deviceInfo.DUTRange = new TemperatureRange(double.Parse(aoInfos[1]), double.Parse(aoInfos[2]), Selbera.Domain.Thermology.TemperatureUnit.Parse(aoInfos[0]));
                                            else
                                                deviceInfo.Range = new PressureRange(double.Parse(aoInfos[1]), double.Parse(aoInfos[2]), PressureUnit.Parse(aoInfos[0]));
                                            // The resolution is derived from the number of
                                            // decimals in PV field 4. If that field is empty or
                                            // cannot be parsed, or if its text has no decimal
                                            // point, it stays 0.001.
                                            double resolution = 0.001;
                                            if (!string.IsNullOrEmpty(pvInfos[4]))
                                            {
                                                double tmpRevolution = 0.001;
                                                if (double.TryParse(pvInfos[4], out tmpRevolution))
                                                {
                                                    // Rounding to 7 decimals caps the digit count.
                                                    // Example: "0.05" gives the text "0.05", two digits
                                                    // after the point, so resolution is 1/10^2 = 0.01.
                                                    // "12.5" gives 0.1. "0.123456789" rounds to
                                                    // 0.1234568, giving 1e-7.
                                                    tmpRevolution = Math.Round(tmpRevolution, 7);
                                                    string tmpStr = tmpRevolution.ToString();
                                                    if (tmpStr.Contains("."))
                                                    {
                                                        int n = tmpStr.Length - tmpStr.IndexOf('.') - 1;
                                                        resolution = 1 / Math.Pow(10, n);
                                                    }
                                                }
                                            }
                                            deviceInfo.Resolution = resolution;
                                            // Any AO field 4 that contains "Linear" maps to
                                            // Linear. Every other text, empty included, maps to
                                            // Square.
                                            deviceInfo.TransferFunction = aoInfos[4].Contains("Linear") ? TransferFunction.Linear : TransferFunction.Square;
                                        }
                                        catch
                                        {
                                            // A parse or index failure discards the partly filled
                                            // object, so callers receive either a complete result
                                            // or null.
                                            deviceInfo = null;
                                        }
                                    }
                                }
                            }
                            break;
                        case 10030030:
                        case 22001030:
                        case 40002030:
                            // The PA reply must have more than four ';' sections, but only the
                            // first section is read. Its '|' fields give the name (3),
                            // manufacturer (2) and serial number (4). An index beyond the fields
                            // present throws and ends in the catch. Resolution and transfer
                            // function are fixed values.
                            iResponse<string> iResponseGetPADeviceAllInfo = this.DeviceCommInstance.GetPADeviceAllInfo("");
                            if (iResponseGetPADeviceAllInfo.IsCorrect)
                            {
                                string[] deviceAndPvInfo = iResponseGetPADeviceAllInfo.Result.Split(';');
                                if (deviceAndPvInfo.Length > 4)
                                {
                                    string[] deviceInfos = deviceAndPvInfo[0].Split('|');
                                    if (deviceInfos.Length > 3)
                                    {
                                        try
                                        {
                                            deviceInfo = new TransmitterDeviceInfo();
                                            deviceInfo.Name = deviceInfos[3];
                                            deviceInfo.Manufacturer = deviceInfos[2];
                                            deviceInfo.SerialNumber = deviceInfos[4];
                                            deviceInfo.Resolution = 0.001;
                                            deviceInfo.TransferFunction = TransferFunction.Linear;
                                        }
                                        catch
                                        {
                                            deviceInfo = null;
                                        }
                                    }
                                }
                            }
                            break;
                        case 10030040:
                        case 22001040:
                        case 40002040:
                            iResponse<string> iResponseGetFFDeviceAllInfo = this.DeviceCommInstance.GetFFDeviceAllInfo("");
                            if (iResponseGetFFDeviceAllInfo.IsCorrect)
                            {
                                // The FF reply is one '|'-separated record with more than five
                                // fields. Fields 1, 2 and 3 are the name, manufacturer and serial
                                // number; resolution and transfer function are fixed as in the PA
                                // case.
                                string[] deviceInfos = iResponseGetFFDeviceAllInfo.Result.Split('|');
                                if (deviceInfos.Length > 5)
                                {
                                    try
                                    {
                                        deviceInfo = new TransmitterDeviceInfo();
                                        deviceInfo.Name = deviceInfos[1];
                                        deviceInfo.Manufacturer = deviceInfos[2];
                                        deviceInfo.SerialNumber = deviceInfos[3];
                                        deviceInfo.Resolution = 0.001;
                                        deviceInfo.TransferFunction = TransferFunction.Linear;
                                    }
                                    catch
                                    {
                                        deviceInfo = null;
                                    }
                                }
                            }
                            break;
                    }
                }
                return deviceInfo;
            }
        }

        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            return true;
        }

        /// <summary>
        /// Reads one HART process variable from the connected device. The connect-status Result is
        /// tested directly, so a false status returns Empty at once. Process type IDs map to PV,
        /// AO, loop current or percent, and any other ID is sent as HartProcessItem.Invalid.
        /// </summary>
        PhysicalQuantity IHARTTransmitter.GetHARTProcessValue(int hartProcessTypeID)
        {
            lock (locker)
            {
                iResponse<bool> iResponseGetHartConnectStatus = this.DeviceCommInstance.GetHartConnectStatus();
                if (!iResponseGetHartConnectStatus.Result) return PhysicalQuantity.Empty;
                Selbera.Comm.HartProtocal.HartProcessItem item = Selbera.Comm.HartProtocal.HartProcessItem.Invalid;
                if (hartProcessTypeID == HART.PV.ID) item = Selbera.Comm.HartProtocal.HartProcessItem.PV;
                else if (hartProcessTypeID == HART.AO.ID) item = Selbera.Comm.HartProtocal.HartProcessItem.AO;
                else if (hartProcessTypeID == HART.LOOP.ID) item = Selbera.Comm.HartProtocal.HartProcessItem.LOOP_CURRENT;
                else if (hartProcessTypeID == HART.Percent.ID) item = Selbera.Comm.HartProtocal.HartProcessItem.PERCENT;
                // The value and unit are converted with PhysicalQuantity.CreateRightInstance. A
                // failed reply yields Empty.
                iResponse<ValueAndUnit> iResponseGetHartDeviceProcessInfo = this.DeviceCommInstance.GetHartDeviceProcessInfo(item);
                if (iResponseGetHartDeviceProcessInfo.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(iResponseGetHartDeviceProcessInfo.Result.Value, iResponseGetHartDeviceProcessInfo.Result.Unit);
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
        /// Selects which process item the HART device shows. AO, LOOP_CURRENT, PERCENT and PV are
        /// passed through unchanged, and Uninit is sent as Invalid. Any other item sends nothing,
        /// so the response stays null and the method returns false.
        /// </summary>
        bool IHARTTransmitter.SetHartProcessDisplay(Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            lock (locker)
            {
                iResponse iResponseSetHartDeviceOutPutUnitLoop = null;
                if (item == Selbera.Comm.HartProtocal.HartProcessItem.AO)
                    iResponseSetHartDeviceOutPutUnitLoop = DeviceCommInstance.SetHartDeviceProcess(Selbera.Comm.HartProtocal.HartProcessItem.AO);
                else if (item == Selbera.Comm.HartProtocal.HartProcessItem.LOOP_CURRENT)
                    iResponseSetHartDeviceOutPutUnitLoop = DeviceCommInstance.SetHartDeviceProcess(Selbera.Comm.HartProtocal.HartProcessItem.LOOP_CURRENT);
                else if (item == Selbera.Comm.HartProtocal.HartProcessItem.PERCENT)
                    iResponseSetHartDeviceOutPutUnitLoop = DeviceCommInstance.SetHartDeviceProcess(Selbera.Comm.HartProtocal.HartProcessItem.PERCENT);
                else if (item == Selbera.Comm.HartProtocal.HartProcessItem.PV)
                    iResponseSetHartDeviceOutPutUnitLoop = DeviceCommInstance.SetHartDeviceProcess(Selbera.Comm.HartProtocal.HartProcessItem.PV);
                else if (item == Selbera.Comm.HartProtocal.HartProcessItem.Uninit)
                    iResponseSetHartDeviceOutPutUnitLoop = DeviceCommInstance.SetHartDeviceProcess(Selbera.Comm.HartProtocal.HartProcessItem.Invalid);
                return iResponseSetHartDeviceOutPutUnitLoop != null && iResponseSetHartDeviceOutPutUnitLoop.IsCorrect;
            }
        }

        bool IProfibusTransmitter.IsProfibusEnabled()
        {
            return true;
        }

        /// <summary>
        /// Reads a PA process value from the device on the current connection (empty address).
        /// Profibus IDs map onto PAProcessItem values, with OUT mapping to ANALOG_OUTPUT. An
        /// unmatched ID keeps the default TRANS1_PRIMARY_VALUE.
        /// </summary>
        PhysicalQuantity IProfibusTransmitter.GetProfibusProcessValue(int profibusProcessTypeID)
        {
            lock (locker)
            {
                PhysicalQuantity physicalQuantity = PhysicalQuantity.Empty;
                PAProcessItem item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                if (profibusProcessTypeID == DomainModel.Profibus.TRANS1_PRIMARY_VALUE.ID) item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                else if (profibusProcessTypeID == DomainModel.Profibus.TRANS1_SENSOR_VALUE.ID) item = PAProcessItem.TRANS1_SENSOR_VALUE;
                else if (profibusProcessTypeID == DomainModel.Profibus.TRANS1_SECONDARY_VALUE_1.ID) item = PAProcessItem.TRANS1_SECONDARY_VALUE_1;
                else if (profibusProcessTypeID == DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID) item = PAProcessItem.TRANS1_TRIMMED_VALUE;
                else if (profibusProcessTypeID == DomainModel.Profibus.TRANS1_SECONDARY_VALUE_2.ID) item = PAProcessItem.TRANS1_SECONDARY_VALUE_2;
                else if (profibusProcessTypeID == DomainModel.Profibus.OUT.ID) item = PAProcessItem.ANALOG_OUTPUT;
                iResponse<ValueAndUnit> iResponseGetPADeviceProcessInfo = this.DeviceCommInstance.GetPADeviceProcessInfo(item, "");
                if (iResponseGetPADeviceProcessInfo.IsCorrect)
                {
                    physicalQuantity = PhysicalQuantity.CreateRightInstance(iResponseGetPADeviceProcessInfo.Result.Value, iResponseGetPADeviceProcessInfo.Result.Unit);
                }
                return physicalQuantity;
            }
        }

        bool IProfibusTransmitter.SetProfibusProcessDisplay(int profibusProcessTypeID)
        {
            lock (locker)
            {
                PAProcessItem item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                if (profibusProcessTypeID == DomainModel.Profibus.TRANS1_PRIMARY_VALUE.ID) item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                else if (profibusProcessTypeID == DomainModel.Profibus.TRANS1_SENSOR_VALUE.ID) item = PAProcessItem.TRANS1_SENSOR_VALUE;
                else if (profibusProcessTypeID == DomainModel.Profibus.TRANS1_SECONDARY_VALUE_1.ID) item = PAProcessItem.TRANS1_SECONDARY_VALUE_1;
                else if (profibusProcessTypeID == DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID) item = PAProcessItem.TRANS1_TRIMMED_VALUE;
                else if (profibusProcessTypeID == DomainModel.Profibus.TRANS1_SECONDARY_VALUE_2.ID) item = PAProcessItem.TRANS1_SECONDARY_VALUE_2;
                else if (profibusProcessTypeID == DomainModel.Profibus.OUT.ID) item = PAProcessItem.ANALOG_OUTPUT;
                // The null check guards the reply object before IsCorrect is read. Only a correct
                // reply counts as success.
                iResponse response = this.DeviceCommInstance.SetPADeviceProcess(item, "");
                return response != null && response.IsCorrect;
            }
        }

        bool IFFTransmitter.IsFFEnabled()
        {
            return true;
        }

        /// <summary>
        /// Same pattern as the PA read, using FFProcessItem. An unmatched ID falls back to
        /// PRIMARY_VALUE, and a failed reply returns Empty.
        /// </summary>
        PhysicalQuantity IFFTransmitter.GetFFProcessValue(int ffProcessTypeID)
        {
            lock (locker)
            {
                PhysicalQuantity physicalQuantity = PhysicalQuantity.Empty;
                FFProcessItem item = FFProcessItem.PRIMARY_VALUE;
                if (ffProcessTypeID == FoundationFieldbus.PRIMARY_VALUE.ID) item = FFProcessItem.PRIMARY_VALUE;
                else if (ffProcessTypeID == FoundationFieldbus.PV.ID) item = FFProcessItem.PV;
                else if (ffProcessTypeID == FoundationFieldbus.OUT.ID) item = FFProcessItem.OUT;
                else if (ffProcessTypeID == FoundationFieldbus.FIELD_VAL.ID) item = FFProcessItem.FIELD_VAL;
                iResponse<ValueAndUnit> iResponseGetFFDeviceProcessInfo = this.DeviceCommInstance.GetFFDeviceProcessInfo(item, "");
                if (iResponseGetFFDeviceProcessInfo.IsCorrect)
                {
                    physicalQuantity = PhysicalQuantity.CreateRightInstance(iResponseGetFFDeviceProcessInfo.Result.Value, iResponseGetFFDeviceProcessInfo.Result.Unit);
                }
                return physicalQuantity;
            }
        }

        bool IFFTransmitter.SetFFProcessDisplay(int ffProcessTypeID)
        {
            lock (locker)
            {
                // The item is mapped as in GetFFProcessValue, so a process chosen for display and
                // the one that is read use the same fallback.
                FFProcessItem item = FFProcessItem.PRIMARY_VALUE;
                if (ffProcessTypeID == FoundationFieldbus.PRIMARY_VALUE.ID) item = FFProcessItem.PRIMARY_VALUE;
                else if (ffProcessTypeID == FoundationFieldbus.PV.ID) item = FFProcessItem.PV;
                else if (ffProcessTypeID == FoundationFieldbus.OUT.ID) item = FFProcessItem.OUT;
                else if (ffProcessTypeID == FoundationFieldbus.FIELD_VAL.ID) item = FFProcessItem.FIELD_VAL;
                iResponse response = this.DeviceCommInstance.SetFFDeviceProcess(item, "");
                return response != null && response.IsCorrect;
            }
        }

        bool IFieldbusTransmitterWithTransmission.SupplyTransmission
        {
            get
            {
                string version = (this as ISolutionDevice).GetDeviceVersion();
                if (!string.IsNullOrEmpty(version))
                {
                    string[] values = version.ToUpper().Split(' ');
                    if (values.Length == 2)
                    {
                        Version baseLineVersion = new Version(supplyFieldbusTranWithTransmissionVersion);
                        Version currentVersion = new Version(values[1]);
                        return currentVersion.CompareTo(baseLineVersion) >= 0;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// In transmission mode this device offers PA and FF but not HART. For the HART group, the
        /// transmission members below only return fixed results and send no commands.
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

        /// <summary>
        /// Prepares the device for transmission-mode search, then returns the addresses found on
        /// the requested bus. Calibrator mode and the TRANSMISSION connect type are set first, and
        /// any failure up to the search returns an empty list. Only 10030030 (PA) and 10030040 (FF)
        /// search; every other type ID also returns an empty list.
        /// </summary>
        List<string> IFieldbusTransmitterWithTransmission.SearchTransmitter(int transmitterTypeID)
        {
            lock (locker)
            {
                iResponse response = DeviceCommInstance.SetCalibratorMode(true);
                if (!response.IsCorrect)
                {
                    return new List<string>();
                }
                iResponse<FieldBusConnectType> iResponseGetFieldBusConnectType = DeviceCommInstance.GetFieldBusConnectType();
                if (!iResponseGetFieldBusConnectType.IsCorrect)
                {
                    return new List<string>();
                }
                // The connect type is rewritten only when it differs, so a device already in
                // TRANSMISSION mode receives no extra command.
                if (iResponseGetFieldBusConnectType.Result != FieldBusConnectType.TRANSMISSION)
                {
                    iResponse iResponseSetFieldBusConnectType = DeviceCommInstance.SetFieldBusConnectType(FieldBusConnectType.TRANSMISSION);
                    if (!iResponseSetFieldBusConnectType.IsCorrect)
                    {
                        return new List<string>();
                    }
                }

                switch (transmitterTypeID)
                {
                    case 10030010:
                        break;
                    case 10030020:
                        break;
                    case 10030030:
                        // The measure channel has to be PA_Profibus before the search. A failed
                        // read or a failed switch stops the method with an empty list, unlike
                        // ConnectTransmitter, which ignores the switch reply.
                        iResponse<MeasureChannelType> iResponseGetCalibratorEMMeasureFunction = this.DeviceCommInstance.GetCalibratorEMMeasureFunction();
                        if (!iResponseGetCalibratorEMMeasureFunction.IsCorrect)
                        {
                            return new List<string>();
                        }
                        if (iResponseGetCalibratorEMMeasureFunction.Result != MeasureChannelType.PA_Profibus)
                        {
                            iResponse response1 = this.DeviceCommInstance.SetCalibratorEMMeasureFunction(MeasureChannelType.PA_Profibus);
                            if (!response1.IsCorrect)
                            {
                                return new List<string>();
                            }
                        }
                        try
                        {
                            iResponse<bool> iResponseSearchPA = this.DeviceCommInstance.SearchPA();
                            if (!iResponseSearchPA.IsCorrect)
                            {
                                return new List<string>();
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            // A thread abort while the search command runs is rethrown as
                            // UserException, so callers see it as that type. Other exceptions are
                            // not caught here.
                            throw new UserException();
                        }
                        // The list is read once, straight after the single search, with no polling
                        // loop. If nothing is listed yet, the result is empty.
                        iResponse<List<PADeviceInfo>> iResponseGetPADeviceList = this.DeviceCommInstance.GetPADeviceList();
                        if (iResponseGetPADeviceList.IsCorrect && iResponseGetPADeviceList.Result.Count > 0)
                        {
                            // Only the addresses are returned; these are the strings the
                            // address-taking members below expect.
                            return iResponseGetPADeviceList.Result.Select(pa => pa.Address).ToList();
                        }
                        break;
                    case 10030040:
                        iResponse<MeasureChannelType> iResponseGetCalibratorEMMeasureFunction1 = this.DeviceCommInstance.GetCalibratorEMMeasureFunction();
                        if (!iResponseGetCalibratorEMMeasureFunction1.IsCorrect)
                        {
                            return new List<string>();
                        }
                        if (iResponseGetCalibratorEMMeasureFunction1.Result != MeasureChannelType.FF_FB)
                        {
                            iResponse iResponseSetCalibratorEMMeasureFunction = this.DeviceCommInstance.SetCalibratorEMMeasureFunction(MeasureChannelType.FF_FB);
                            if (!iResponseSetCalibratorEMMeasureFunction.IsCorrect)
                            {
                                return new List<string>();
                            }
                        }
                        try
                        {
                            // The FF search mirrors the PA search. The local name notwithstanding,
                            // this reply comes from SearchFF.
                            iResponse<bool> iResponsePA_Bus = this.DeviceCommInstance.SearchFF();
                            if (!iResponsePA_Bus.IsCorrect)
                            {
                                return new List<string>();
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            throw new UserException();
                        }
                        iResponse<List<FFDeviceInfo>> iResponseGetPADeviceList1 = this.DeviceCommInstance.GetFFDeviceList();
                        if (iResponseGetPADeviceList1.IsCorrect && iResponseGetPADeviceList1.Result.Count > 0)
                        {
                            return iResponseGetPADeviceList1.Result.Select(ff => ff.Address).ToList();
                        }
                        break;
                }
                return new List<string>();
            }
        }

        /// <summary>
        /// 10030010 and 10030020 report success without a command. PA and FF connect the given
        /// address and need both a correct reply and a true result. Any other type ID returns
        /// false.
        /// </summary>
        bool IFieldbusTransmitterWithTransmission.ConnectTransmitter(int transmitterTypeID, string transmitterAddress)
        {
            lock (locker)
            {
                bool result = false;
                switch (transmitterTypeID)
                {
                    case 10030010:
                        result = true;
                        break;
                    case 10030020:
                        result = true;
                        break;
                    case 10030030:
                        iResponse<bool> connectPADevice = DeviceCommInstance.ConnectPADevice(transmitterAddress);
                        result = connectPADevice.IsCorrect && connectPADevice.Result;
                        break;
                    case 10030040:
                        iResponse<bool> connectFFDevice = DeviceCommInstance.ConnectFFDevice(transmitterAddress);
                        result = connectFFDevice.IsCorrect && connectFFDevice.Result;
                        break;
                }
                return result;
            }
        }

        bool IFieldbusTransmitterWithTransmission.DisconnectAllTransmitter(int transmitterTypeID)
        {
            lock (locker)
            {
                bool result = false;
                switch (transmitterTypeID)
                {
                    case 10030010:
                        result = true;
                        break;
                    case 10030020:
                        result = true;
                        break;
                    case 10030030:
                        // The fixed address string "255" is sent instead of a caller address.
                        // Success again needs a correct reply and a true result.
                        iResponse<bool> disconnectPADevice = DeviceCommInstance.DisconnectPADevice("255");
                        result = disconnectPADevice.IsCorrect && disconnectPADevice.Result;
                        break;
                    case 10030040:
                        iResponse<bool> disconnectFFDevice = DeviceCommInstance.DisconnectFFDevice("255");
                        result = disconnectFFDevice.IsCorrect && disconnectFFDevice.Result;
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Disconnects one address. The rules match ConnectTransmitter above: fixed true for the
        /// first two IDs, a checked reply for PA and FF, and false for unlisted IDs.
        /// </summary>
        bool IFieldbusTransmitterWithTransmission.DisconnectTransmitter(int transmitterTypeID, string transmitterAddress)
        {
            lock (locker)
            {
                bool result = false;
                switch (transmitterTypeID)
                {
                    case 10030010:
                        result = true;
                        break;
                    case 10030020:
                        result = true;
                        break;
                    case 10030030:
                        iResponse<bool> disconnectPADevice = DeviceCommInstance.DisconnectPADevice(transmitterAddress);
                        result = disconnectPADevice.IsCorrect && disconnectPADevice.Result;
                        break;
                    case 10030040:
                        iResponse<bool> disconnectFFDevice = DeviceCommInstance.DisconnectFFDevice(transmitterAddress);
                        result = disconnectFFDevice.IsCorrect && disconnectFFDevice.Result;
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Checks one address on the PA or FF bus. The other two listed IDs are always reported
        /// online, and unlisted IDs are reported offline.
        /// </summary>
        bool IFieldbusTransmitterWithTransmission.IsTransmitterOnline(int transmitterTypeID, string transmitterAddress)
        {
            lock (locker)
            {
                bool result = false;
                switch (transmitterTypeID)
                {
                    case 10030010:
                        result = true;
                        break;
                    case 10030020:
                        result = true;
                        break;
                    case 10030030:
                        iResponse<bool> isPADevice = DeviceCommInstance.IsPADeviceConnected(transmitterAddress);
                        result = isPADevice.IsCorrect && isPADevice.Result;
                        break;
                    case 10030040:
                        iResponse<bool> isFFDevice = DeviceCommInstance.IsFFDeviceConnected(transmitterAddress);
                        result = isFFDevice.IsCorrect && isFFDevice.Result;
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Parses PA and FF info for a specific address in the same way as the address-less version
        /// above. The gate, however, is the address-less IsTransmitterOnline reached through the
        /// IHARTTransmitter view, which takes only the type ID, not this address.
        /// </summary>
        TransmitterDeviceInfo IFieldbusTransmitterWithTransmission.GetTransmitterDeviceInfo(int transmitterTypeID, string transmitterAddress)
        {
            lock (locker)
            {
                TransmitterDeviceInfo deviceInfo = null;
                if ((this.ISolutionDeviceInterface as IHARTTransmitter).IsTransmitterOnline(transmitterTypeID))
                {
                    switch (transmitterTypeID)
                    {
                        case 10030010:
                            break;
                        case 10030020:
                            break;
                        case 10030030:
                            iResponse<string> iResponseGetPADeviceAllInfo = this.DeviceCommInstance.GetPADeviceAllInfo(transmitterAddress);
                            if (iResponseGetPADeviceAllInfo.IsCorrect)
                            {
                                // Same layout as the address-less PA case: more than four ';'
                                // sections, and the name, manufacturer and serial number come from
                                // '|' fields 3, 2 and 4 of the first section. Any exception yields
                                // null.
                                string[] deviceAndPvInfo = iResponseGetPADeviceAllInfo.Result.Split(';');
                                if (deviceAndPvInfo.Length > 4)
                                {
                                    string[] deviceInfos = deviceAndPvInfo[0].Split('|');
                                    if (deviceInfos.Length > 3)
                                    {
                                        try
                                        {
                                            deviceInfo = new TransmitterDeviceInfo();
                                            deviceInfo.Name = deviceInfos[3];
                                            deviceInfo.Manufacturer = deviceInfos[2];
                                            deviceInfo.SerialNumber = deviceInfos[4];
                                            deviceInfo.Resolution = 0.001;
                                            deviceInfo.TransferFunction = TransferFunction.Linear;
                                        }
                                        catch
                                        {
                                            deviceInfo = null;
                                        }
                                    }
                                }
                            }
                            break;
                        case 10030040:
                            iResponse<string> iResponseGetFFDeviceAllInfo = this.DeviceCommInstance.GetFFDeviceAllInfo(transmitterAddress);
                            if (iResponseGetFFDeviceAllInfo.IsCorrect)
                            {
                                // Same single-record FF layout as before, now read for the given
                                // address.
                                string[] deviceInfos = iResponseGetFFDeviceAllInfo.Result.Split('|');
                                if (deviceInfos.Length > 5)
                                {
                                    try
                                    {
                                        deviceInfo = new TransmitterDeviceInfo();
                                        deviceInfo.Name = deviceInfos[1];
                                        deviceInfo.Manufacturer = deviceInfos[2];
                                        deviceInfo.SerialNumber = deviceInfos[3];
                                        deviceInfo.Resolution = 0.001;
                                        deviceInfo.TransferFunction = TransferFunction.Linear;
                                    }
                                    catch
                                    {
                                        deviceInfo = null;
                                    }
                                }
                            }
                            break;
                    }
                }
                return deviceInfo;
            }
        }

        /// <summary>
        /// Only 10030030 and 10030040 issue a query. For any other type the response stays null and
        /// Empty is returned. Process IDs are mapped as in the single-device PA and FF readers,
        /// with the same primary-value fallbacks.
        /// </summary>
        PhysicalQuantity IFieldbusTransmitterWithTransmission.GetProcessValue(int transmitterTypeID, string transmitterAddress, int processTypeID)
        {
            lock (locker)
            {
                PhysicalQuantity physicalQuantity = PhysicalQuantity.Empty;
                iResponse<ValueAndUnit> iResponseGetProcessInfo = null;
                if (transmitterTypeID == 10030030)
                {
                    PAProcessItem item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                    if (processTypeID == DomainModel.Profibus.TRANS1_PRIMARY_VALUE.ID) item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                    else if (processTypeID == DomainModel.Profibus.TRANS1_SENSOR_VALUE.ID) item = PAProcessItem.TRANS1_SENSOR_VALUE;
                    else if (processTypeID == DomainModel.Profibus.TRANS1_SECONDARY_VALUE_1.ID) item = PAProcessItem.TRANS1_SECONDARY_VALUE_1;
                    else if (processTypeID == DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID) item = PAProcessItem.TRANS1_TRIMMED_VALUE;
                    else if (processTypeID == DomainModel.Profibus.TRANS1_SECONDARY_VALUE_2.ID) item = PAProcessItem.TRANS1_SECONDARY_VALUE_2;
                    else if (processTypeID == DomainModel.Profibus.OUT.ID) item = PAProcessItem.ANALOG_OUTPUT;
                    iResponseGetProcessInfo = this.DeviceCommInstance.GetPADeviceProcessInfo(item, transmitterAddress);
                }
                else if (transmitterTypeID == 10030040)
                {
                    FFProcessItem item = FFProcessItem.PRIMARY_VALUE;
                    if (processTypeID == FoundationFieldbus.PRIMARY_VALUE.ID) item = FFProcessItem.PRIMARY_VALUE;
                    else if (processTypeID == FoundationFieldbus.PV.ID) item = FFProcessItem.PV;
                    else if (processTypeID == FoundationFieldbus.OUT.ID) item = FFProcessItem.OUT;
                    else if (processTypeID == FoundationFieldbus.FIELD_VAL.ID) item = FFProcessItem.FIELD_VAL;
                    iResponseGetProcessInfo = this.DeviceCommInstance.GetFFDeviceProcessInfo(item, transmitterAddress);
                }
                // The null test covers transmitter types that sent no query. Only a correct reply
                // is converted.
                if (iResponseGetProcessInfo != null && iResponseGetProcessInfo.IsCorrect)
                    physicalQuantity = PhysicalQuantity.CreateRightInstance(iResponseGetProcessInfo.Result.Value, iResponseGetProcessInfo.Result.Unit);
                return physicalQuantity;
            }
        }

        /// <summary>
        /// Maps the process ID as GetProcessValue does, with one difference: in the PA chain,
        /// ANALOG_OUTPUT is chosen by the TRANS1_STATIC_PRESS_VALUE ID rather than by OUT. Unlisted
        /// transmitter types leave the response null and return false.
        /// </summary>
        bool IFieldbusTransmitterWithTransmission.SetCurrentProcess(int transmitterTypeID, string transmitterAddress, int processTypeID)
        {
            lock (locker)
            {
                iResponse<bool> response = null;
                if (transmitterTypeID == 10030030)
                {
                    PAProcessItem item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                    if (processTypeID == DomainModel.Profibus.TRANS1_PRIMARY_VALUE.ID) item = PAProcessItem.TRANS1_PRIMARY_VALUE;
                    else if (processTypeID == DomainModel.Profibus.TRANS1_SENSOR_VALUE.ID) item = PAProcessItem.TRANS1_SENSOR_VALUE;
                    else if (processTypeID == DomainModel.Profibus.TRANS1_SECONDARY_VALUE_1.ID) item = PAProcessItem.TRANS1_SECONDARY_VALUE_1;
                    else if (processTypeID == DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID) item = PAProcessItem.TRANS1_TRIMMED_VALUE;
                    else if (processTypeID == DomainModel.Profibus.TRANS1_SECONDARY_VALUE_2.ID) item = PAProcessItem.TRANS1_SECONDARY_VALUE_2;
                    else if (processTypeID == DomainModel.Profibus.TRANS1_STATIC_PRESS_VALUE.ID) item = PAProcessItem.ANALOG_OUTPUT;
                    response = DeviceCommInstance.SetPADeviceProcess(item, transmitterAddress);
                }
                else if (transmitterTypeID == 10030040)
                {
                    FFProcessItem item = FFProcessItem.PRIMARY_VALUE;
                    if (processTypeID == FoundationFieldbus.PRIMARY_VALUE.ID) item = FFProcessItem.PRIMARY_VALUE;
                    else if (processTypeID == FoundationFieldbus.PV.ID) item = FFProcessItem.PV;
                    else if (processTypeID == FoundationFieldbus.OUT.ID) item = FFProcessItem.OUT;
                    else if (processTypeID == FoundationFieldbus.FIELD_VAL.ID) item = FFProcessItem.FIELD_VAL;
                    response = DeviceCommInstance.SetFFDeviceProcess(item, transmitterAddress);
                }
                return response != null && response.IsCorrect;
            }
        }

        bool IHartTransmitterRemoteComm.SupplyRemoteMode
        {
            get
            {
                string version = (this as ISolutionDevice).GetDeviceVersion();
                if (!string.IsNullOrEmpty(version))
                {
                    string[] values = version.ToUpper().Split(' ');
                    if (values.Length == 2)
                    {
                        Version baseLineVersion = new Version(supplyRemoteModeVersion);
                        Version currentVersion = new Version(values[1]);
                        return currentVersion.CompareTo(baseLineVersion) >= 0;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Both supply-mode queries report Disable. Callers starting remote mode with one of these
        /// values therefore request no loop supply from the device.
        /// </summary>
        PowerSupplyMode IHartTransmitterRemoteComm.GetDefaultPowerSupplyMode
        {
            get { return PowerSupplyMode.Disable; }
        }

        PowerSupplyMode IHartTransmitterRemoteComm.GetPowerSupplyModeWithMultiplex
        {
            get { return PowerSupplyMode.Disable; }
        }

        /// <summary>
        /// Remote mode needs calibrator mode and the HART channel first. If the current channel
        /// cannot be read, it returns false before StartRemoteMode is sent. The replies to the mode
        /// and channel commands are not checked, so the result comes only from StartRemoteMode.
        /// </summary>
        bool IHartTransmitterRemoteComm.StartRemoteMode(PowerSupplyMode supplyMode)
        {
            lock (locker)
            {
                DeviceCommInstance.SetCalibratorMode(true);
                iResponse<MeasureChannelType> iResponseGetCalibratorEMMeasureFunction = this.DeviceCommInstance.GetCalibratorEMMeasureFunction();
                if (iResponseGetCalibratorEMMeasureFunction.IsCorrect)
                {
                    if (iResponseGetCalibratorEMMeasureFunction.Result != MeasureChannelType.HART) this.DeviceCommInstance.SetCalibratorEMMeasureFunction(MeasureChannelType.HART);
                    return this.DeviceCommInstance.StartRemoteMode(supplyMode);
                }
                return false;
            }
        }

        bool IHartTransmitterRemoteComm.CloseRemoteMode()
        {
            lock (locker)
            {
                return DeviceCommInstance.CloseRemoteMode();
            }
        }

        /// <summary>
        /// Passes the poll through under the lock and returns the identifier reported by the
        /// communication layer.
        /// </summary>
        HartIdentifier IHartTransmitterRemoteComm.Polling()
        {
            lock (locker)
            {
                return DeviceCommInstance.Polling();
            }
        }

        /// <summary>
        /// A null OutputInfo is passed on as null. Otherwise it is wrapped together with the
        /// identifier used for the query.
        /// </summary>
        Cal2.Device.Base.Hart.HartDeviceInfo IHartTransmitterRemoteComm.GetDeviceInfo(HartIdentifier identifier)
        {
            lock (locker)
            {
                OutputInfo outputInfo = DeviceCommInstance.GetDeviceInfo(identifier);
                if (outputInfo != null)
                {
                    return new Cal2.Device.Base.Hart.HartDeviceInfo(identifier, outputInfo);
                }
                return null;
            }
        }

        /// <summary>
        /// Converts the communication layer's quantity by passing its unit as text to
        /// CreateRightInstance. An empty result returns PhysicalQuantity.Empty.
        /// </summary>
        PhysicalQuantity IHartTransmitterRemoteComm.GetHARTProcessValue(HartIdentifier identifier, Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            lock (locker)
            {
                PhysicalQuantity physicalQuantity = PhysicalQuantity.Empty;
                Selbera.Domain.PhysicalQuantity result = DeviceCommInstance.GetHARTProcessValue(identifier, item);
                if (!result.IsEmpty())
                {
                    physicalQuantity = PhysicalQuantity.CreateRightInstance(result.Value, result.Unit.ToString());
                }
                return physicalQuantity;
            }
        }

        #endregion


        #region I24VPower 成员

        /// <summary>
        /// Turns the 24 V supply on or off and reports whether the device replied correctly. This
        /// member takes no lock.
        /// </summary>
        bool I24VPower.Open24V(bool open)
        {
            iResponse response = (this.DeviceCommInstance as Selbera.Comm.Devices.DPC2Device).Set24VState(open?Power24VState.On:Power24VState.Off);
            if (response.IsCorrect)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
        #region IPressureTransmitterAdditionalPower 成员

        /// <summary>
        /// The same 24 V switch-on is used whatever transmitterType is passed.
        /// </summary>
        bool IPressureTransmitterAdditionalPowerSupply.SetAdditionalPowersupply(int transmitterType)
        {
            return ((I24VPower)this).Open24V(true);
        }

        #endregion

        /// <summary>
        /// Status, automatic install and manual install all go through the lazily created
        /// DriverInstaller.
        /// </summary>
        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return DriverInstaller.GetDeviceStatus();
        }

        /// <summary>
        /// Reports that automatic installation is available, so AutoInstallDriver may be offered to
        /// the user.
        /// </summary>
        bool IInstallDriver.EnableAutoInstallDriver
        {
            get
            {
                return true;
            }
        }

        bool IInstallDriver.AutoInstallDriver()
        {
            return DriverInstaller.AutoInstallDriver();
        }

        void IInstallDriver.ManualInstallDriver()
        {
            DriverInstaller.ManualInstallDriver();
        }
    }
}
