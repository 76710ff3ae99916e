/*
 * Drives a calibrator through a DPCEXDocumentorDevice comm object and exposes it as a pressure
 * gauge, a multimeter, a multi-function and temperature source, a pulse source, a HART and
 * fieldbus link, a 24 V supply and a task store. Nearly every member maps an interface call to one
 * or a few device commands, then turns the response's IsCorrect flag into a bool, an Empty value
 * or null. Most members serialize device traffic on the private locker object, and because Monitor
 * locks are reentrant, a locking member can call another locking member without blocking itself.
 * Source output tracks the selected type in _CurrentSourceType: SetSourceValue derives the type
 * from the value's unit and calls SetSourceType only when it differs, while the pulse and
 * temperature outputs reset that field to Unknown after switching channels on their own. Ohm
 * ranges, ohm wiring and the current-loop power mode come from ISolutionDeviceInterface.DeviceInfo
 * rather than from method arguments.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Extends;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel;
using Cal2.DomainModel.CalibratorTask;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Selbera.Comm.Data.Common;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Voltage = Selbera.Domain.Electricity.Voltage;
using Frequency = Selbera.Domain.Electricity.Frequency;
using Unit = Selbera.Domain.Unit;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

namespace Cal2.Device.P15EX
{
    /// <summary>
    /// P15EX 校验仪设备类
    /// </summary>
    [ConfigurableDeviceAttribute("6560")]
    public class P15EX_Documentor : P15EXBase, IPressureGauge, ISolutionDevice, IMultimeter, IMultiChannelTemperatureCollector, IMultiSource, IMultimeterAccuracyInfo, 
        ICalibrationTaskCapability, ICalibratorTask, IInnerColdJunctionCompensator, IHARTTransmitter, IFieldbusTransmitter, I24VPower, IMeasuringCapability, ICurrentCommutation, 
        IAutoMeasuringWire3RTD, IDataAcquisitionRate, IPulse, ITemperatureMultiSource, Cal2.Device.Interfaces.Pressure.Transmitter.IPressureTransmitterAdditionalPowerSupply
    {
        #region 构造函数

        /// <summary>
        /// 构造函数。
        /// </summary>
        public P15EX_Documentor()
        {
            // Voltage, resistance and current each get auto-range plus fixed gears, while
            // frequency and switch offer only auto-range; SetMeasureGear dispatches on the gear's
            // class, not on the particular gear.
            SupportMeasureingGearList = new List<MeasuringGearBase>
            {
                VoltageMeasuringGear.AutoRange,VoltageMeasuringGear.U100mV, VoltageMeasuringGear.U1V, VoltageMeasuringGear.U10V, VoltageMeasuringGear.U100V, VoltageMeasuringGear.U1000V,
                ResistanceMeasuringGear.AutoRange, ResistanceMeasuringGear.R100ohm, ResistanceMeasuringGear.R1Kohm, ResistanceMeasuringGear.R10Kohm, ResistanceMeasuringGear.R100Kohm,
                CurrentMeasuringGear.AutoRange, CurrentMeasuringGear.I10mA, CurrentMeasuringGear.I100mA, CurrentMeasuringGear.I1A, CurrentMeasuringGear.I3A,
                FrequencyMeasuringGear.AutoRange,
                 SwitchMeasuringGear.AutoRange
            };
        }

        #endregion

        #region 数据定义

        /// <summary>
        /// Private monitor shared by the device-facing members so that only one command sequence at
        /// a time reaches DeviceCommInstance.
        /// </summary>
        private readonly object locker = new object();

        #endregion

        #region IMultimeter接口实现
        public DirectionOfCurrent CurrentDirection { get; set; }
        /// <summary>
        /// Cache for GetSupportUUTTaskTypes; it stays null until the first call, and setting it
        /// back to null makes the next call rebuild it.
        /// </summary>
        public List<Cal2.Wpf.ModuleBase.UUTType> SupportUUTTaskTypes { get; set; }
        /// <summary>
        /// 获取当前设备名称ID。
        /// </summary>
        protected override string CurrentDeviceID
        {
            get { return "DPCEX_Documentor"; }
        }

        protected override Type DeviceCommInstanceType
        {
            get
            {
                // ICalibratorTask members cast DeviceCommInstance to this type to reach the task
                // calls, so this type and those casts must stay in step.
                return typeof(DPCEXDocumentorDevice);
            }
        }

        /// <summary>
        /// The wireType argument is not used; the wire count is read from device info and cast
        /// directly to OhmWires.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            iResponse ret = new iResponse<bool>();
            // Device info picks the measure range: the 4000 Ω setting sends the kOHM command,
            // anything else sends the 400 Ω command.
            OhmRanges range = ISolutionDeviceInterface.DeviceInfo.Is4000ohmMeasureRanges ? OhmRanges.OHM4000 : OhmRanges.OHM400;
            OhmWires wire = (OhmWires)ISolutionDeviceInterface.DeviceInfo.OhmMeasureWires;

            if (range == OhmRanges.OHM4000)
            {
                ret = DeviceCommInstance.ChangeToMeasure_kOHM(wire);
            }
            else
            {
                ret = DeviceCommInstance.ChangeToMeasure_OHM(wire);
            }

            // PresentMeasuringGear changes only after the device accepts the switch, so a failed
            // switch leaves the previous gear reported.
            if (ret.IsCorrect)
            {
                PresentMeasuringGear = gear;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Keeps a two-slot history in SwitchValue: Status2 holds the latest distinct state and
        /// Status1 the one before it, shifting only when the state flips.
        /// </summary>
        protected override SwitchValue GetMeasureValue_Switch()
        {
            lock (locker)
            {
                var response = DeviceCommInstance.GetMeasureValue_Switch();
                if (response.IsCorrect)
                {
                    // Created lazily, so the first read works even if ClearSwitchStatus was never
                    // called.
                    if (SwitchValue == null)
                    {
                        SwitchValue = new SwitchValue();
                    }
                    // An Unknown reading returns null and leaves the stored states untouched.
                    if (response.Result == OpenCloseState.Unknown)
                    {
                        return null;
                    }
                    // Open maps to On and every other known state maps to Off.
                    var newStatus = response.Result == OpenCloseState.Open ? SwitchStatus.On : SwitchStatus.Off;
                    // First usable reading: both slots take the same state and both action
                    // pressures are cleared. For example, reading Open gives Status1 = Status2 =
                    // On.
                    if (SwitchValue.Status2 == SwitchStatus.Unknown)
                    {
                        SwitchValue.Status1 = SwitchValue.Status2 = newStatus;
                        SwitchValue.ActionPressure1 = SwitchValue.ActionPressure2 = Pressure.Empty;
                    }
                    else if (newStatus != SwitchValue.Status2)
                    {
                        // On a flip the old latest state and its action pressure move to slot 1
                        // and slot 2 takes the new state with an empty pressure. After On, a
                        // Closed reading gives Status1 = On and Status2 = Off, and a second Closed
                        // reading changes nothing here.
                        SwitchValue.Status1 = SwitchValue.Status2;
                        SwitchValue.ActionPressure1 = SwitchValue.ActionPressure2;

                        SwitchValue.Status2 = newStatus;
                        SwitchValue.ActionPressure2 = Pressure.Empty;
                    }
                    // CurrentStatus is updated on every usable reading, whether or not a flip
                    // occurred.
                    SwitchValue.CurrentStatus = newStatus;
                    return SwitchValue;
                }
                return null;
            }
        }

        /// <summary>
        /// Only records the channel type; no device command is sent.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            PressureChannelType = channelType;
        }

        /// <summary>
        /// Reads the same active measurement as IMultimeter.GetMeasurementValue; any failed
        /// response yields Pressure.Empty.
        /// </summary>
        Pressure IPressureGauge.GetPressure()
        {
            lock (locker)
            {
                var pressure = Pressure.Empty;
                var response = DeviceCommInstance.GetMeasureValue();
                if (response.IsCorrect)
                {
                    // The device unit enum is passed as its ToString text for the Pressure
                    // constructor to interpret.
                    pressure = new Pressure(response.Result.Value, response.Result.Unit.ToString());
                }
                return pressure;
            }
        }

        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (locker)
            {
                var pressureRange = PressureRange.Empty;
                var response = DeviceCommInstance.GetChannelRange();
                if (response.IsCorrect)
                {
                    var downLimit = response.Result.ChannelRange.RangeDown;
                    var upLimit = response.Result.ChannelRange.RangeUpper;
                    // Lower limit, upper limit and unit all come from the channel-range response;
                    // a failed response leaves PressureRange.Empty.
                    pressureRange = new PressureRange(downLimit, upLimit, response.Result.ChannelRange.RangeUnit.ToString());
                }

                return pressureRange;
            }
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (locker)
            {
                var result = false;
                var response = DeviceCommInstance.SetPressureUnit_EPM(Unit.Parse(unit));

                if (response.IsCorrect)
                {
                    // The result is simply the response's IsCorrect flag, so false means the
                    // device rejected the unit or the call failed.
                    result = response.IsCorrect;
                }

                return result;
            }
        }
        /// <summary>
        /// One zeroing command is sent, and its success flag is returned as is.
        /// </summary>
        bool IPressureGauge.Zero()
        {
            lock (locker)
            {
                var response = DeviceCommInstance.MeasureZero();
                return response.IsCorrect;
            }
        }

        /// <summary>
        /// No pressure accuracy data is provided; callers receive null.
        /// </summary>
        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }


        #endregion

        #region IMultimeterAccuracyInfo接口实现
        /// <summary>
        /// 开启24V电源。
        /// </summary>
        /// <param name="open">if set to <c>true</c> [open].</param>
        /// <returns></returns>
        bool I24VPower.Open24V(bool open)
        {
            // Any failed response returns false, and the requested state is not stored locally.
            var result = DeviceCommInstance.Set24VState(open ? Power24VState.On : Power24VState.Off);

            if (result.IsCorrect)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取测量能力展示界面接口类型。
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            // The measuring-capability view is shown through the IMultiCalibrator interface type.
            get { return typeof(Device.Interfaces.Electrics.IMultiCalibrator); }
        }

        /// <summary>
        /// Fixed text with one range per line, no device query involved.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            var sbText = new StringBuilder();
            sbText.AppendLine("(-300~300)mV");
            sbText.AppendLine("(-30~30)V");
            sbText.AppendLine("(-30~30)mA");
            sbText.AppendLine("(0~400)Ω");
            sbText.AppendLine("(0~4000)Ω");
            return sbText.ToString();
        }

        /// <summary>
        /// Five fixed lines, one for each line of GetRangeInfo, all carrying the same accuracy
        /// figure.
        /// </summary>
        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            var sbText = new StringBuilder();
            sbText.AppendLine("0.01%RDG+0.005%FS");
            sbText.AppendLine("0.01%RDG+0.005%FS");
            sbText.AppendLine("0.01%RDG+0.005%FS");
            sbText.AppendLine("0.01%RDG+0.005%FS");
            sbText.AppendLine("0.01%RDG+0.005%FS");
            return sbText.ToString();
        }
        #endregion

        #region IMultimeter 实现
        /// <summary>
        /// Returns the list instance built in the constructor, so changes made to it by a caller
        /// are seen here too.
        /// </summary>
        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            get
            {
                return SupportMeasureingGearList;
            }
        }

        /// <summary>
        /// Reflects the last gear that a ChangeToMeasure call accepted.
        /// </summary>
        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get
            {
                return PresentMeasuringGear;
            }
        }

        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (locker)
            {
                var measuringValue = DeviceCommInstance.GetMeasureValue();
                if (measuringValue.IsCorrect)
                {
                    // The device unit is mapped through UnitConverterHelper before the quantity is
                    // created; a failed read returns PhysicalQuantity.Empty.
                    return PhysicalQuantity.CreateRightInstance(measuringValue.Result.Value, UnitConverterHelper.GetInstance().ConverterStrToUnit(measuringValue.Result.Unit));
                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Locks and then calls the override that locks again; because the monitor is reentrant,
        /// this does not block.
        /// </summary>
        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (locker)
            {
                return GetMeasureValue_Switch();
            }
        }

        /// <summary>
        /// Always returns true: it creates a fresh SwitchValue when none exists yet, otherwise it
        /// clears the existing one.
        /// </summary>
        bool IMultimeter.ClearSwitchStatus()
        {
            lock (locker)
            {
                if (SwitchValue == null)
                {
                    SwitchValue = new SwitchValue();
                }
                else
                {
                    SwitchValue.ClearStatus();
                }
                return true;
            }
        }

        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear)
        {
            lock (locker)
            {
                // The one-argument form defaults to four-wire, though the ohm change reads its
                // wiring from device info anyway.
                return ((IMultimeter)this).SetMeasureGear(gear, RTDWireType.Wire4);
            }
        }

        bool IMultimeter.SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            // Each gear change starts with a 2.5 s sleep and does not take locker, so it can run
            // alongside locked calls. A gear whose class is not handled below returns false
            // without contacting the device.
            bool flag = false;

            //短接最简单处理办法
            Thread.Sleep(2500);

            if (gear is CurrentMeasuringGear)
            {
                flag = this.ChangeToMeasure_A(gear);
            }
            else if (gear is VoltageMeasuringGear)
            {
                flag = this.ChangeToMeasure_V(gear);
            }
            else if (gear is ResistanceMeasuringGear)
            {
                flag = this.ChangeToMeasure_OHM(gear, wire);
            }
            else if (gear is SwitchMeasuringGear)
            {
                flag = this.ChangeToMeasure_Switch(gear);
            }
            else if (gear is FrequencyMeasuringGear)
            {
                flag = this.ChangeToMeasure_Frequency(gear);
            }

            return flag;
        }

        /// <summary>
        /// 支持的源类型
        /// </summary>
        private List<SourceType> _SupportSourceTypes = new List<SourceType> { SourceType.Frequency, SourceType.MilliAmpere, SourceType.MillVolt, SourceType.Pluse, SourceType.Resistance, SourceType.Voltage, SourceType.Voltage24};
        /// <summary>
        /// Returns the field's list instance; its seven types match the ones IsContainSourceType
        /// accepts.
        /// </summary>
        List<SourceType> IMultiSource.SupportSourceTypes
        {
            get { return _SupportSourceTypes; }
        }

        /// <summary>
        /// 当前源类型
        /// </summary>
        public SourceType CurrentSourceType { get; set; }=SourceType.Unknown;
        /// <summary>
        /// IMultiSource.CurrentSourceType reads this field. SetSourceType writes both this field
        /// and the public CurrentSourceType property.
        /// </summary>
        private SourceType _CurrentSourceType = SourceType.Unknown;
        SourceType IMultiSource.CurrentSourceType
        {
            get { return _CurrentSourceType; }
        }
        /// <summary>
        /// Checks the same seven types as _SupportSourceTypes without touching the device.
        /// </summary>
        bool IMultiSource.IsContainSourceType(SourceType type)
        {
            if (type == SourceType.Frequency || type == SourceType.MilliAmpere || type == SourceType.MillVolt || type == SourceType.Pluse || type == SourceType.Resistance || type == SourceType.Voltage || type==SourceType.Voltage24)
                return true;

            return false;
        }
        /// <summary>
        /// 设置输出类型
        /// </summary>
        /// <param name="type">输出类型</param>
        /// <returns>是否正确执行</returns>
        bool IMultiSource.SetSourceType(SourceType type)
        {
            // Each supported type maps to one device command; the types not listed (for example
            // Unknown or Voltage24) end in the final else and return false without a device call.
            lock (locker)
            {
                iResponse ret = new iResponse();
                if (type == SourceType.Frequency)
                {
                    ret = DeviceCommInstance.ChangeToSource_Hz();
                }
                else if (type == SourceType.MilliAmpere)
                {
                    // Current output uses the inner-power or the external-power command according
                    // to GetPowerSupplyMode, which reads device info.
                    if (this.GetPowerSupplyMode() == PowerSupplyMode.Inner)
                    {
                        ret = DeviceCommInstance.ChangeToSource_mAByInnerPower();
                    }
                    else
                    {
                        ret = DeviceCommInstance.ChangeToSource_mAByExternalPower();
                    }
                }
                else if (type == SourceType.MillVolt)
                {
                    ret = DeviceCommInstance.ChangeToSource_mV();
                }
                else if (type == SourceType.Pluse)
                {
                    ret = DeviceCommInstance.SetSourceChannel(ChannelType.Pulse);
                }
                else if (type == SourceType.Resistance)
                {
                    // The resistance source range also comes from device info: the 4000 Ω setting
                    // uses the kOHM command, anything else the 400 Ω one.
                    if (this.GetOhmSourceRanges() == OhmRanges.OHM4000)
                    {
                        ret = DeviceCommInstance.ChangeToSource_kOHM();
                    }
                    else
                    {
                        ret = DeviceCommInstance.ChangeToSource_OHM();
                    }
                }
                else if (type == SourceType.Voltage)
                {
                    ret = DeviceCommInstance.ChangeToSource_V();
                }
                else
                {
                    return false;
                }

                // Both the public property and the backing field change only on success, so a
                // rejected switch keeps the previous type recorded.
                if (ret.IsCorrect)
                {
                    // ChangeSourceType compares against _CurrentSourceType, so keeping this
                    // assignment is what stops a repeat command for a value of the same type.
                    CurrentSourceType = _CurrentSourceType = type;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 设置输出数值
        /// </summary>
        /// <param name="value">输出数值</param>
        /// <returns>是否设置成功</returns>
        bool IMultiSource.SetSourceValue(PhysicalQuantity value)
        {
            // The pulse check reads IMultiSource.CurrentSourceType, which is the backing field
            // that SetSourceType also assigns.
            if (((IMultiSource)this).CurrentSourceType == SourceType.Pluse)
            {
                // Any pulse output that is still running is stopped before a new value goes out;
                // if the stop fails, nothing else is sent.
                if (DeviceCommInstance.GetSourcePulseStatus().Result.PulseStatus != PulseStatus.Iddle)
                {
                    if (!DeviceCommInstance.SetSourcePulseStop().IsCorrect)
                    {
                        return false;
                    }
                }
            }

            // The voltage limit applies only to a unit shown exactly as "V" in any case; "mV"
            // uppercases to "MV" and skips this check.
            if (value.Unit.Display.ToUpper() == "V")
            {
                // Volt values above 10.5 or below 0 are rejected before any device command; for
                // example 12 V or -1 V returns false.
                if (value.Value > 10.5||value.Value<0)
                    return false;
            }
            
            // Selects the source type from the unit text, sending SetSourceType only when it
            // differs from the recorded type; an unrecognized unit aborts with false.
            if(!ChangeSourceType(value.Unit.Display))
            {
                return false;
            }
            // This step and the earlier pulse check run outside locker; only the SetSourceType
            // step inside ChangeSourceType takes the lock.
            var result = DeviceCommInstance.SetSourceValue(value.Value);
            if (result.IsCorrect)
            {
                // A pulse value takes effect only once output is set to Iterative, so for pulse
                // the result depends on that start command.
                if (((IMultiSource)this).CurrentSourceType == SourceType.Pluse)
                {
                    return DeviceCommInstance.SetSourcePulseStatus(PulseStatus.Iterative).IsCorrect;
                }
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// 获取输出值及其单位。
        /// </summary>
        /// <returns></returns>
        PhysicalQuantity IMultiSource.GetSourceValue()
        {
            // Only the first output value and unit are used; the unit symbol goes through
            // UnitConverter, so for example "MA" becomes "mA".
            lock (locker)
            {
                var responseSourceValue = DeviceCommInstance.GetSourceChannelValue();
                if (responseSourceValue.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(responseSourceValue.Result.OutputValue1, UnitConverter(responseSourceValue.Result.OutputUnit1.Symbol));
                }
            }

            // On failure this returns a default-constructed quantity, whereas GetSourceValues
            // returns PhysicalQuantity.Empty.
            return new PhysicalQuantity();
        }

        /// <summary>
        /// 获取输出数值
        /// </summary>
        /// <returns>输出数值</returns>
        List<PhysicalQuantity> IMultiSource.GetSourceValues()
        {
            lock (locker)
            {
                var responseSourceValue = DeviceCommInstance.GetSourceChannelValue();
                if (responseSourceValue.IsCorrect)
                {
                    var data = new List<PhysicalQuantity>();
                    data.Add(PhysicalQuantity.CreateRightInstance(responseSourceValue.Result.OutputValue1, UnitConverter(responseSourceValue.Result.OutputUnit1.Symbol)));
                    // A successful read yields exactly one element, taken from output slot 1.
                    return data;
                }
            }

            //出错了，返回一个空实例
            return new List<PhysicalQuantity> { PhysicalQuantity.Empty };
        }

        /// <summary>
        /// 设置电压和频率
        /// </summary>
        /// <param name="source">电压值</param>
        /// <param name="frequency">频率</param>
        /// <returns>是否设置成功</returns>
        bool IMultiSource.SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency)
        {
            // Combined voltage-and-frequency output is not offered; this always returns false.
            return false;
        }

        /// <summary>
        /// 是否支持待机功能
        /// </summary>
        bool IMultiSource.SupportStandbyFunction
        {
            // Reports no standby support even though Standby below still drives the output to
            // zero.
            get { return false; }
        }

        /// <summary>
        /// 设置待机功能
        /// </summary>
        /// <returns>是否设置成功</returns>
        bool IMultiSource.Standby()
        {
            lock (locker)
            {
                // Standby sets the value of the active source channel to 0 and does not change the
                // source type.
                var response = DeviceCommInstance.SetSourceValue(0);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region ICurrentCommutation 成员

        /// <summary>
        /// Commutation is reported as done in hardware, and the command-based members below throw
        /// NotSupportedException.
        /// </summary>
        bool ICurrentCommutation.HardwareCurrentCommutation { get { return true; } }

        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation { get { return 0; } }

        bool ICurrentCommutation.IsSupportCurrentCommutationCommand { get { return false; } }

        /// <summary>
        /// Callers must check IsSupportCurrentCommutationCommand, which is false, before calling
        /// either overload.
        /// </summary>
        bool ICurrentCommutation.CurrentCommunicate()
        {
            throw new NotSupportedException();
        }

        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            throw new NotSupportedException();
        }

        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IAutoMeasuringWire3RTD 成员

        /// <summary>
        /// As with current commutation, three-wire handling is reported as hardware-based and the
        /// channel-switch command throws.
        /// </summary>
        bool IAutoMeasuringWire3RTD.HardwareMeasuringWirewoundResistance { get { return true; } }

        bool IAutoMeasuringWire3RTD.IsSupportChangingChannelWiringMethodCommand { get { return false; } }

        /// <summary>
        /// 切换通道测量方式（总通道控制，例如设备通过这个命令将第2通道切为三线制测量方式，在此之后，第3通道会自动切为三线制测量方式，例如校验任务要求通道1为2线制，通道2为3线制，通道3为为4线制，当执行"切换通道测量方式"这个命令之后，通道1、通道2、通道3模式都会统一切换到三线制）
        /// </summary>
        /// <param name="channelNum">通道号</param>
        /// <param name="wiringMethod">RTD的接线方式。8:二线制（单端）、6:二线制（差分）、3:三线制（单端）10:四线制（单端）、5:四线制（差分）</param>
        /// <returns>是否成功进行配置</returns>
        bool IAutoMeasuringWire3RTD.SwitchChannel(int channelNum, int wiringMethod)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region IDataAcquisitionRate 成员

        /// <summary>
        /// Returns the _MyRates instance itself rather than a copy.
        /// </summary>
        List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates { get { return this._MyRates; } }

        /// <summary>
        /// Reads the local field only; no device query is made.
        /// </summary>
        DataAcquisitionRate IDataAcquisitionRate.PresentDataAcquisitionRate { get { return this._PresentRate; } }

        void IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
        {
            // This writes the class's PresentDataAcquisitionRate member and _PresentRate, which
            // the getter above returns.
            this.PresentDataAcquisitionRate = rate;
            this._PresentRate = rate;
        }

        /// <summary>
        /// No integration time is available; callers receive NotSupportedException.
        /// </summary>
        int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
        {
            throw new NotSupportedException();
        }

        #region 速度等级

        /// <summary>
        /// The three rates that can be configured; _PresentRate starts at the medium unfiltered
        /// rate until SetPresentRate changes it.
        /// </summary>
        private List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate> { DataAcquisitionRate.Slow, DataAcquisitionRate.MediumUnableFilter, DataAcquisitionRate.Fast };
        private DataAcquisitionRate _PresentRate = DataAcquisitionRate.MediumUnableFilter;

        #endregion

        #endregion

        #region IHARTTransmitter 成员
        /// <summary>
        /// 获取一个过程变量的值和工程单位
        /// </summary>
        /// <param name="hartProcessTypeID">过程变量类型ID</param>
        /// <returns>读出来的值</returns>
        PhysicalQuantity IHARTTransmitter.GetHARTProcessValue(int hartProcessTypeID)
        {
            // One process-info read serves every ID; the requested ID only selects which field is
            // returned.
            lock (locker)
            {
                var response = DeviceCommInstance.GetHartDeviceProcessInfo();
                if (response.IsCorrect)
                {
                    if (hartProcessTypeID == HART.PV.ID)
                    {
                        // PV keeps the unit the device reports, while AO, loop current and percent
                        // get fixed units.
                        return PhysicalQuantity.CreateRightInstance(response.Result.PV.Value, response.Result.PV.Unit.ToString());

                    }
                    else if (hartProcessTypeID == HART.AO.ID)
                    {
                        return PhysicalQuantity.CreateRightInstance(response.Result.AO, "mA");
                    }
                    else if (hartProcessTypeID == HART.LOOP.ID)
                    {
                        // The loop value is taken from the CA field of the response, not from AO.
                        return PhysicalQuantity.CreateRightInstance(response.Result.CA, "mA");
                    }
                    else if (hartProcessTypeID == HART.Percent.ID)
                    {
                        return PhysicalQuantity.CreateRightInstance(response.Result.Percent, "%");
                    }
                }
                // A failed read or an ID matching none of the four HART entries both return
                // PhysicalQuantity.Empty.
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// 设置 HART 参数
        /// </summary>
        /// <param name="parameterID"></param>
        /// <param name="parameterValue"></param>
        /// <returns></returns>
        bool IHARTTransmitter.SetHARTParameter(string parameterID, string parameterValue)
        {
            // No parameter is sent to the device; the call always reports success.
            lock (locker)
            {
                return true;
            }
        }

        /// <summary>
        /// 设置HART信号的显示。
        /// </summary>
        /// <param name="item">当前信号值。</param>
        /// <returns></returns>
        bool IHARTTransmitter.SetHartProcessDisplay(HartProcessItem item)
        {
            lock (locker)
            {
                // The display item is passed straight to the device, and the response flag is
                // returned.
                var response = DeviceCommInstance.SetHartProcessDisplay(item);
                return response.IsCorrect;
            }
        }

        #endregion

        #region IFieldbusTransmitter 成员

        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect, CancellationTokenSource cancellationTokenSource)
        {
            lock (locker)
            {
                // The HART operation channel is selected first; its result is the return value
                // unless the switch below overrides it.
                var success = DeviceCommInstance.ChangeToMeasure(ChannelType.HartOperation).IsCorrect;
                switch (transmitterTypeID)
                {
                    // This ID is reported as connected even if the channel switch failed.
                    case 10030010:
                        success = true;
                        break;
                    case 10030020:
                    case 22001020:
                    case 40002020:
                        // For these IDs a correct online response forces true; otherwise the
                        // channel switch's result is kept. For example, a failed switch with a
                        // correct online check still returns true.
                        var responseIsHART = DeviceCommInstance.IsHARTOnline();
                        if (responseIsHART.IsCorrect)
                        {
                            success = true;
                        }
                        break;
                }
                // IDs outside the switch, such as 40002010, return only the channel switch's
                // result.
                return success;
            }
        }

        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (locker)
            {
                var success = false;
                // Unlike ConnectTransmitter, no channel switch is sent here; IDs not listed return
                // false.
                switch (transmitterTypeID)
                {
                    // These two IDs are reported online without querying the device.
                    case 10030010:
                    case 40002010:
                        success = true;
                        break;
                    case 10030020:
                    case 22001020:
                    case 40002020:
                        // Online means that the HART online query came back correct.
                        var responseIsHART = DeviceCommInstance.IsHARTOnline();
                        if (responseIsHART.IsCorrect)
                        {
                            success = true;
                        }
                        break;
                }

                return success;
            }
        }

        TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (locker)
            {
                // Any failure or a null result falls through to an empty TransmitterDeviceInfo
                // rather than null.
                var response = DeviceCommInstance.GetFullHartDeviceInfo();
                if (response.IsCorrect && response.Result != null)
                {
                    var hartInfo = response.Result;
                    TransmitterDeviceInfo info = new TransmitterDeviceInfo();
                    // The range uses the HART input limits, with the main unit mapped through
                    // UnitConverter before being parsed as a temperature unit.
                    info.DUTRange = new TemperatureRange(hartInfo.InputRangeLower, hartInfo.InputRangeUpper, TemperatureUnit.Parse(UnitConverter(hartInfo.MainUnit)));
                    info.Manufacturer = hartInfo.Manufacturer;
                    info.Tag = hartInfo.Tag;
                    info.Name = hartInfo.Model;
                    // Only the exact string "0" gives Linear; every other value, including an
                    // empty string, gives Square.
                    info.TransferFunction = hartInfo.Function == "0" ? TransferFunction.Linear : TransferFunction.Square;
                    info.SerialNumber = hartInfo.DeviceNo;
                    info.Resolution = hartInfo.Resolution;

                    return info;
                }
            }

            return new TransmitterDeviceInfo();
        }

        /// <summary>
        /// No device command is sent; disconnecting always reports success.
        /// </summary>
        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            return true;
        }

        #endregion

        #region IPluse 成员

        /// <summary>
        /// Order matters: select the pulse channel, put the pulse into idle, send the
        /// configuration, set the value and only then start output.
        /// </summary>
        bool IPulse.SetPluseSourceValue(PulseEdge edge, Voltage amplitude, Frequency frequency, double value)
        {
            lock (locker)
            {
                //将当前通道切换到脉冲输出通道
                var responseChannel = DeviceCommInstance.GetSourceChannel();
                // A failed channel query is treated the same as being on the wrong channel, and
                // the pulse channel is selected.
                if (!(responseChannel.IsCorrect && responseChannel.Result == ChannelType.Pulse))
                {
                    // The channel changes here without SetSourceType, so the recorded type is
                    // cleared and the next SetSourceValue selects its source again.
                    _CurrentSourceType = SourceType.Unknown;
                    DeviceCommInstance.SetSourceChannel(ChannelType.Pulse);
                }

                // A failed status read aborts before any configuration is sent.
                var responsePluseStatus = DeviceCommInstance.GetSourcePulseStatus();
                if (!responsePluseStatus.IsCorrect)
                {
                    return false;
                }
                // A pulse that is not idle is idled first; if that fails the method returns false.
                if (responsePluseStatus.Result.PulseStatus != PulseStatus.Iddle)
                {
                    if (!DeviceCommInstance.SetSourcePulseStatus(PulseStatus.Iddle).IsCorrect)
                    {
                        return false;
                    }
                }

                //设置Plus输出配置
                var pulse = new PulseStruct();
                pulse.PulseEdge = edge;
                pulse.Amplitude = amplitude;
                pulse.Frequency = frequency;
                pulse.PulseValue = value;

                // The whole pulse configuration goes out in one command; if it is rejected, no
                // value is set.
                var respsonsePluseConfig = DeviceCommInstance.SetSourcePulseConfig(pulse);

                if (respsonsePluseConfig.IsCorrect)
                {
                    //设置Plus的当前值
                    var responsePluseValue = DeviceCommInstance.SetSouceValue(pulse.PulseValue);
                    // A rejected value returns false and output is not started.
                    if (!responsePluseValue.IsCorrect)
                    {
                        return false;
                    }
                    //启动Plus输出
                    if (((IMultiSource)this).CurrentSourceType == SourceType.Pluse)
                    {
                        // If the channel was switched above, _CurrentSourceType is Unknown at this
                        // point, so this start step is skipped and the method returns true with
                        // output configured but still idle.
                        return DeviceCommInstance.SetSourcePulseStatus(PulseStatus.Iterative).IsCorrect;
                    }
                    return true;
                }

                return false;
            }
        }

        bool IPulse.SetPluseSourceValue(double frequencyValue, double value)
        {
            // Defaults: rising edge and 5 V amplitude, with the caller's frequency in Hz.
            return ((IPulse)this).SetPluseSourceValue(PulseEdge.Rising, new Voltage(5, Unit.Parse("V")), new Frequency(frequencyValue, Unit.Parse("Hz")), value);
        }


        bool IPulse.SetPluseSourceValue(double value)
        {
            // Defaults: rising edge, 5 V amplitude and 5000 Hz.
            return ((IPulse)this).SetPluseSourceValue(PulseEdge.Rising, new Voltage(5, Unit.Parse("V")), new Frequency(5000, Unit.Parse("Hz")), value);
        }

        bool IPulse.SetPluseSourceValue(double frequencyValue, double amplitudeValue, double value)
        {
            // Rising edge with the caller's frequency in Hz and amplitude in V.
            return ((IPulse)this).SetPluseSourceValue(PulseEdge.Rising, new Voltage(amplitudeValue, Unit.Parse("V")), new Frequency(frequencyValue, Unit.Parse("Hz")), value);
        }
        #endregion

        #region ITemperatureMultiSource 成员

        /// <summary>
        /// The sensor type decides the path: TC types drive the TC channel, RTD types the RTD
        /// channel, and any other type returns false after the recorded source type has already
        /// been cleared.
        /// </summary>
        bool ITemperatureMultiSource.SetSourceOutput(Cal2.Wpf.ModuleBase.UUTType sensorType, Temperature temperature, TemperatureSourceCJCMode cjcMode, double fixValue)
        {
            // The TC and RTD channels are selected here without SetSourceType, so the recorded
            // type is cleared and the next SetSourceValue selects its source again.
            _CurrentSourceType = SourceType.Unknown;
            if (Cal2.Wpf.ModuleBase.SubUUTTypeConstant.IsTc(sensorType.UUTTypeID))
            {
                #region 输出TC
                var config = new TCConfigStruct();
                // IDs that are not mapped fall back to TypeL, which switches to the millivolt
                // branch further down.
                config.TCSensorTypes = Get32xTCSensorType(sensorType.UUTTypeID);
                config.TCUint = temperature.ToXmasValue().Unit;
                // Only the Rang mode uses internal cold-junction compensation; every other mode
                // uses a fixed junction at fixValue.
                config.CJCType = cjcMode == TemperatureSourceCJCMode.Rang ? Selbera.Comm.Data.Common.CJCType.InnerCJC : Selbera.Comm.Data.Common.CJCType.FixCJC;
                config.CJCValue = fixValue;
                config.DecimalDigits = 3;//3位小数点，T型-0.001应该被转换为-87.755614，如果不指定小数点位数，那么-87.755614会被仪器修改成-87.76
                // The TC channel has to be active before the TC configuration is accepted; either
                // step failing returns false.
                var responseTCChannel = DeviceCommInstance.SetSourceChannel(ChannelType.TC);
                if (!responseTCChannel.IsCorrect)
                {
                    return false;
                }

                if (!DeviceCommInstance.SetSourceTCConfig(config).IsCorrect)
                {
                    return false;
                }

                // A short pause after configuring, before the value is sent.
                Thread.Sleep(100);
                //需要补偿CJC
                if (config.TCSensorTypes == TCSensorTypes.TypeL)
                {
                    // For TypeL the output is a voltage: the temperature and the cold-junction
                    // value are both converted with TtoE and the difference is sent. If TtoE gives
                    // 5.0 for the temperature and 1.0 for fixValue, 4.0 is sent.
                    TSensorConverterBase mvConver = TSensorConverterHelper.GetTCConversion(sensorType.UUTTypeID);
                    var ETemp = mvConver.TtoE(temperature.Value);
                    var ECJC = mvConver.TtoE(fixValue);
                    // The result is rounded to 7 decimals before it is sent; every other TC type
                    // sends the temperature value itself.
                    return DeviceCommInstance.SetSourceValue(Math.Round((ETemp - ECJC),7)).IsCorrect;
                }
                else
                    return DeviceCommInstance.SetSourceValue(temperature.Value).IsCorrect;

                #endregion
            }
            if (Cal2.Wpf.ModuleBase.SubUUTTypeConstant.IsRTD(sensorType.UUTTypeID))
            {
                #region 输出RTD
                var config = new RTDConfigStruct();
                // IDs that are not mapped fall back to OhmLinear, which outputs ohms instead of a
                // temperature.
                config.RTDSensorTypes = Get32xRTDSensorType(sensorType.UUTTypeID);
                config.RTDUnit = temperature.ToXmasValue().Unit;
                // Two-wire wiring and the 400 Ω range are the defaults; only OhmLinear may change
                // the range below.
                config.OhmWires = OhmWires.TwoWire;
                config.OhmRanges = OhmRanges.OHM400; //参考规范
                config.DecimalDigits = 3;
                // 没有8xx的以Ω单位显示的RTD热电阻，有用温度单位来显示，然后再转换成欧姆来计算的。
                TSensorConverterBase rtdConverter = TSensorConverterHelper.GetRTDConversion(sensorType.UUTTypeID);
                // The ohm value is computed for every RTD type but sent only on the OhmLinear
                // path.
                var ohm = rtdConverter.TtoE(temperature.Value);

                if (config.RTDSensorTypes == RTDSensorTypes.OhmLinear)
                {
                    // Range choice by resistance: 250 Ω uses OHM400, 1385 Ω uses OHM4000, and 5000
                    // Ω returns false before any device command.
                    if (ohm <= 400)
                        config.OhmRanges = OhmRanges.OHM400;
                    else if (ohm <= 4000)
                        config.OhmRanges = OhmRanges.OHM4000;
                    else
                        return false;
                }

               
                //必须要把通道调整到RTD给定通道，然后才能设置RTD
                var responseRTDHannel = DeviceCommInstance.SetSourceChannel(ChannelType.RTD);
                // As with TC, the RTD channel has to be set before the RTD configuration is
                // accepted.
                if (!responseRTDHannel.IsCorrect) return false;

                //设置RTD类型
                if (!DeviceCommInstance.SetSourceRTDConfig(config).IsCorrect) return false;

                Thread.Sleep(100);
                // OhmLinear sends the computed resistance rounded to 7 decimals; the named RTD
                // types send the temperature and leave the conversion to the device.
                if (config.RTDSensorTypes == RTDSensorTypes.OhmLinear)
                {
                    //设置源值
                    return DeviceCommInstance.SetSourceValue(Math.Round(ohm, 7)).IsCorrect;
                }
                else
                    return DeviceCommInstance.SetSourceValue(temperature.Value).IsCorrect;
                #endregion
            }
            // Reached only for sensor types that are neither TC nor RTD.
            return false;
        }

        /// <summary>
        /// Runs without locker, and a failed read returns null rather than an empty object.
        /// </summary>
        TemperatureSourceOutputInfo ITemperatureMultiSource.GetTemperatureSourceOutputInfo()
        {
            var responseInfo = DeviceCommInstance.GetSourceChannelValue();
            var info = new TemperatureSourceOutputInfo();
            if (responseInfo.IsCorrect)
            {
                // Slot 1 holds the temperature; the "as" cast leaves the field null when the
                // created quantity is not a Temperature.
                info.Temperature = PhysicalQuantity.CreateRightInstance(responseInfo.Result.OutputValue1, responseInfo.Result.OutputUnit1) as Temperature;
                info.Electric = PhysicalQuantity.CreateRightInstance(responseInfo.Result.OutputValue2, responseInfo.Result.OutputUnit2);
                // The TC branch sends a second command for the CJC configuration and takes the CJC
                // temperature from output slot 3.
                if (responseInfo.Result.ChannelType == ChannelType.TC)
                {
                    // The CJC mode is the text form of the configured CJC type.
                    var cjcResponse = DeviceCommInstance.GetSourceTCConfig();
                    info.CJCMode = cjcResponse.Result.CJCType.ToString();
                    info.CJCTemperatureValue = responseInfo.Result.OutputValue3;
                    info.SourceItem = TemperatureSourceItem.Tc;
                }

                if (responseInfo.Result.ChannelType == ChannelType.RTD)
                {
                    info.CJCMode = string.Empty;
                    // RTD outputs have no cold junction, so the mode is empty and the value is
                    // NaN.
                    info.CJCTemperatureValue = double.NaN;

                    info.SourceItem = TemperatureSourceItem.RTD;
                }
                return info;
            }
            return null;
        }
        #endregion

        #region ICalibratorTask 成员

        List<Cal2.Wpf.ModuleBase.UUTType> ICalibratorTask.GetSupportUUTTaskTypes()
        {
            // The null check is made before locking, and the list is built once and then reused.
            if (this.SupportUUTTaskTypes == null)
            {
                lock (locker)
                {
                    this.SupportUUTTaskTypes = new List<Cal2.Wpf.ModuleBase.UUTType>();
                    // Only IDs that resolve to a UUT type with task management enabled are kept.
                    foreach (int id in TaskTypeHelper.TASK_TYPE_IDS)
                    {
                        Cal2.Wpf.ModuleBase.UUTType type = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(id);
                        if (type != null && type.SupportTaskManagement)
                        {
                            this.SupportUUTTaskTypes.Add(type);
                        }
                    }
                }
            }

            return this.SupportUUTTaskTypes;
        }

        int ICalibratorTask.GetTaskCount(Cal2.Wpf.ModuleBase.UUTType taskType)
        {
            lock (locker)
            {
                try
                {
                    // Every count is read for the pressure category whatever taskType is passed
                    // in.
                    var response = (DeviceCommInstance as Selbera.Comm.Devices.DPCEXDocumentorDevice).GetTaskCount(InstrumentCategory.Pressure);
                    // A failed response is logged but its Result is still returned.
                    if (!response.IsCorrect)
                    {
                        Cal2Logger.Instance.Exception(new Exception(response.GetContent(true, true)));
                    }
                    return response.Result;
                }
                catch (Exception ex)
                {
                    // Any exception, including one raised when the cast above gives null, is
                    // logged and the count is returned as 0.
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
                    var response = (DeviceCommInstance as Selbera.Comm.Devices.DPCEXDocumentorDevice).GetTaskCatalogList(InstrumentCategory.Pressure, 0, 10);

                    foreach (var proxy in response)
                    {
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        bool ICalibratorTask.SelectFolderBeforeCreateTasks(string deviceFolderName)
        {
            return true;
        }

        /// <summary>
        /// 批量化创建任务。
        /// </summary>
        /// <param name="taskInfoList">TaskInfo列表。</param>
        public void CreateTasks(ref List<CalibratorTaskInfo> taskInfoList)
        {
            // A null or empty list is left untouched; null entries are skipped.
            if (taskInfoList != null && taskInfoList.Count > 0)
            {
                for (int i = 0; i < taskInfoList.Count; i++)
                {
                    // Tasks are sent one by one through SendTask, and this loop does not take
                    // locker.
                    var task = taskInfoList[i];
                    if (task == null)
                    {
                        continue;
                    }

                    ((ICalibratorTask)this).SendTask(ref task);

                    // The task passed by ref is written back so that the list holds the IsDownload
                    // outcome for each entry.
                    taskInfoList[i] = task;
                }
            }
        }
        /// <summary>
        /// 创建任务。
        /// </summary>
        /// <param name="taskInfo">TaskInfo。</param>
        public void SendTask(ref CalibratorTaskInfo taskInfo)
        {
            // Tasks whose UUT type is missing from the supported list are marked as not downloaded
            // without any device call.
            var supportUutTypes = ((ICalibratorTask)this).GetSupportUUTTaskTypes();
            var uutTypeID = taskInfo.UUTType.UUTTypeID;
            if (supportUutTypes.Count(type => type.UUTTypeID == uutTypeID) < 1)
            {
                taskInfo.IsDownload = false;
                return;
            }
            //延时防卡顿
            System.Threading.Thread.Sleep(50);
            // The task is converted to the device's TaskInstrument form and created in one
            // command.
            TaskInstrument proxy = DownloadTaskHelper.Instance.ConvertToTaskInstrument(taskInfo);
            var response = (DeviceCommInstance as Selbera.Comm.Devices.DPCEXDocumentorDevice).CreateTaskInstrument(proxy);

            // IsDownload mirrors the create response, so a task can be resent after a false
            // result.
            if (response.IsCorrect)
            {
                taskInfo.IsDownload = true;
            }
            else
            {
                taskInfo.IsDownload = false;
            }
        }

        void ICalibratorTask.RemoveTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
            lock (locker)
            {
                try
                {
                    foreach (CalibratorTaskInfo taskinfo in taskIdInfoList)
                    {
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        bool ICalibratorTask.RemoveAllTasks()
        {
            lock (locker)
            {
                try
                {
                    // Returns true whenever the catalog read does not throw; an exception is
                    // logged and gives false.
                    var response = (DeviceCommInstance as Selbera.Comm.Devices.DPCEXDocumentorDevice).GetTaskCatalogList(InstrumentCategory.Pressure, 0, 10);

                    foreach (var proxy in response)
                    {
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        #endregion


        public void ImportRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
            lock (locker)
            {
            }
        }

        public void RemoveRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
            lock (locker)
            {
            }
        }

        public bool RemoveAllRecords()
        {
            lock (locker)
            {
                return true;
            }
        }

        #region IPressureTransmitterAdditionalPowerSupply 成员

        bool Cal2.Device.Interfaces.Pressure.Transmitter.IPressureTransmitterAdditionalPowerSupply.SetAdditionalPowersupply(int transmitterType)
        {
            // transmitterType is ignored; every call turns the 24 V supply on through Open24V.
            return ((I24VPower)this).Open24V(true);
        }

        #endregion

        #region 析构釋放
        /// <summary>
        /// Only the inner CommInstance is disposed, and only when a comm object exists.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (DeviceCommInstance != null)
            {
                DeviceCommInstance.CommInstance.Dispose();
            }
        }
        #endregion

        #region 辅助方法
        private TCSensorTypes Get32xTCSensorType(int uutTypeId)
        {
            // TypeL is the default for every ID not listed, which makes it the same as the last
            // case.
            TCSensorTypes type = TCSensorTypes.TypeL;
            switch (uutTypeId)
            {
                case 20000001:
                    type = TCSensorTypes.TypeR;
                    break;
                case 20000002:
                    type = TCSensorTypes.TypeS;
                    break;
                case 20000003:
                    type = TCSensorTypes.TypeA1;
                    break;
                case 20010001:
                    type = TCSensorTypes.TypeK;
                    break;
                case 20010002:
                    type = TCSensorTypes.TypeN;
                    break;
                case 20010003:
                    type = TCSensorTypes.TypeE;
                    break;
                case 20010004:
                    type = TCSensorTypes.TypeJ;
                    break;
                case 20010005:
                    type = TCSensorTypes.Mineral;
                    break;
                case 20011002:
                    type = TCSensorTypes.TypeB;
                    break;
                case 20011003:
                    type = TCSensorTypes.TypeC;
                    break;
                case 20011004:
                    type = TCSensorTypes.TypeT;
                    break;
                case 20011005:
                    type = TCSensorTypes.TypeD;
                    break;
                case 20011007:
                    type = TCSensorTypes.TypeU;
                    break;
                case 20011006:
                    type = TCSensorTypes.TypeL;
                    break;
            }

            return type;
        }


        private RTDSensorTypes Get32xRTDSensorType(int uutTypeId)
        {
            // OhmLinear is the default, so an unmapped RTD ID is output as a plain resistance.
            RTDSensorTypes type = RTDSensorTypes.OhmLinear;
            switch (uutTypeId)
            {
                case 20020000:
                    type = RTDSensorTypes.Pt100_3911;
                    break;
                case 20020030:
                    type = RTDSensorTypes.Pt50x_3916;
                    break;
                case 20020040:
                    type = RTDSensorTypes.Pt1000_3911;
                    break;
                case 20020020:
                    type = RTDSensorTypes.Pt46_1905;
                    break;
                case 20021010:
                    type = RTDSensorTypes.CuL10_4274;
                    break;
                case 20021030:
                    type = RTDSensorTypes.Ni12x;
                    break;
                case 20021060:
                    type = RTDSensorTypes.CuL100_4274;
                    break;
                case 20021070:
                    type = RTDSensorTypes.CuL53_4274;
                    break;
                case 20022020:
                    type = RTDSensorTypes.CuL10_1928;
                    break;
                case 20022010:
                    type = RTDSensorTypes.CuL9_1929;
                    break;
                case 20022030:
                    type = RTDSensorTypes.CuL50_1928;
                    break;
                case 20023020:
                    type = RTDSensorTypes.CuL10_1927;
                    break;
                case 20023030:
                    type = RTDSensorTypes.CuL50_6732;
                    break;
                case 20023040:
                    type = RTDSensorTypes.CuL100_6732;
                    break;
            }

            return type;
        }


        /// <summary>
        /// Case-insensitive mapping of device unit text: "c", "F" and "k" become the temperature
        /// unit display strings, "MV" and "MA" become "mV" and "mA".
        /// </summary>
        public static string UnitConverter(string oldUnit)
        {
            switch (oldUnit.ToUpper())
            {
                case "C":
                    return TemperatureUnit.C.Display;
                case "F":
                    return TemperatureUnit.F.Display;
                case "K":
                    return TemperatureUnit.K.Display;
                case "MV":
                    return "mV";
                case "MA":
                    return "mA";
                // Other text, such as "V" or "Hz", is returned unchanged.
                default:
                    return oldUnit;
            }
        }

        /// <summary>
        /// Decides whether SetSourceType uses the inner-power or the external-power current
        /// command.
        /// </summary>
        public PowerSupplyMode GetPowerSupplyMode()
        {
            if (ISolutionDeviceInterface.DeviceInfo.IsInnerPowerSupply)
            {
                return PowerSupplyMode.Inner;
            }
            else
            {
                return PowerSupplyMode.Extern;
            }
        }

        public OhmRanges GetOhmMeasureRanges()
        {
            if (ISolutionDeviceInterface.DeviceInfo.Is4000ohmMeasureRanges)
            {
                return OhmRanges.OHM4000;
            }
            else
            {
                return OhmRanges.OHM400;
            }
        }

        /// <summary>
        /// Maps the configured wire count 2, 3 or 4 to OhmWires; any other number, such as 0, falls
        /// back to two-wire.
        /// </summary>
        public OhmWires GetOhmMeasureWires()
        {
            switch (ISolutionDeviceInterface.DeviceInfo.OhmMeasureWires)
            {
                case 2:
                    return OhmWires.TwoWire;
                case 3:
                    return OhmWires.ThreeWire;
                case 4:
                    return OhmWires.FourWire;
                default:
                    return OhmWires.TwoWire;
            }
        }

        /// <summary>
        /// Used by SetSourceType for resistance output, separately from the measure range that
        /// GetOhmMeasureRanges reads.
        /// </summary>
        public OhmRanges GetOhmSourceRanges()
        {
            if (ISolutionDeviceInterface.DeviceInfo.Is4000ohmSourceRanges)
            {
                return OhmRanges.OHM4000;
            }
            else
            {
                return OhmRanges.OHM400;
            }
        }

        /// <summary>
        /// Derives a SourceType from the unit text and switches the device only when that type
        /// differs from the recorded _CurrentSourceType.
        /// </summary>
        private bool ChangeSourceType(string unit)
        {
            SourceType sourceType = SourceType.Unknown;
            //确定源类型      
            string wantValue = unit.ToUpper();
            // Any unit containing HZ is treated as frequency; for example "kHz" uppercases to
            // "KHZ" and becomes "HZ".
            if (wantValue.Contains("HZ")) wantValue = "HZ";
            // Any unit containing OHM or Ω is treated as resistance, so "kΩ" is also routed to the
            // resistance source.
            if (wantValue.Contains("OHM") || wantValue.Contains("Ω")) wantValue = "OHM";

            switch (wantValue)
            {
                case "HZ":
                // Count-per-minute and count-per-hour units are also sent as frequency output.
                case "CPM":
                case "CPH":
                    sourceType = SourceType.Frequency;
                    break;
                case "MA":
                    sourceType = SourceType.MilliAmpere;
                    break;
                case "MV":
                    sourceType = SourceType.MillVolt;
                    break;
                case "PULSE":
                    sourceType = SourceType.Pluse;
                    break;
                case "OHM":
                    sourceType = SourceType.Resistance;
                    break;
                case "V":
                    sourceType = SourceType.Voltage;
                    break;
                // Unrecognized units return false before any device command is sent.
                default:
                    return false;
            }
            // After the pulse or temperature paths reset the field to Unknown, this comparison
            // always differs, so the source type is sent to the device again.
            if (((IMultiSource)this).CurrentSourceType != sourceType)
            {
                return ((IMultiSource)this).SetSourceType(sourceType);
            }
            return true;
        }
        #endregion
    }
}
