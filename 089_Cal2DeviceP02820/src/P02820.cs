/*
 * Drives a pressure calibrator/controller through an MPC communication object and exposes it as a
 * pressure controller, pressure gauge, tapper, fast pressure reader, solenoid valve driver,
 * pressure module switcher and barometer. The expected call order is InitializeCommunication to
 * build the CommSettings, then Open to create the MPC instance, then InitializeDevice, then the
 * measurement and control calls; every device call goes through the MPC instance, which Open
 * creates. Nearly every device call serializes on one shared lock object. Each call converts
 * device-side pressures and ranges into the application's Pressure and PressureRange types and
 * falls back to false, an empty value or null when a response is not correct. Controller ranges,
 * the set-point range, the firmware version, the external module info and the DO3 mode are cached,
 * and unit or pressure-type changes clear the range caches.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.MPC;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Others;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase.Electricity;
using Cal2.Exceptions;
using System.Linq;
using System.Text;
using Cal2.Device.Base.Exceptions;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using PressureControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

namespace Cal2.Device.P02820
{
    /// <summary>
    /// P02820操作类
    /// </summary>
    [ConfigurableDevice("3000")]
    public class P02820 : IPressureController, IPressureGauge, ISolutionDevice, ITapper, IFastReadingPressure, IDriveSolenoidValve, IAutoApplyExternalPressureModuleForMeasure, IGetInnerPressureModuleInfo, ISwitchPressureModule, IMeasuringCapability, IPressureBlowdown, IDigitalBarometer, IDriveCPS
    {
        /// <summary>
        /// Points ISolutionDeviceInterface at this instance, so CommSettings, Enabled and the other
        /// interface members can be reached from inside the class without casting. It also loads
        /// the serial defaults stored under the "P02820" key; InitializeCommunication replaces them
        /// when its configuration carries its own serial settings.
        /// </summary>
        public P02820()
        {
            this.ISolutionDeviceInterface = this;
            this._SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("P02820");
        }

        #region 存储器

        private string MemoryStr = string.Empty;

        #endregion

        #region IPressureController

        /// <summary>
        /// Null until IDevice.Open assigns it, and Open replaces it on every call. Almost every
        /// member dereferences it without a check, so Open must succeed before any device call is
        /// made.
        /// </summary>
        MPC _DeviceCommInstance = null;
        PressureChannelType _PressureChannelType = PressureChannelType.Default;
        /// <summary>
        /// True only after SwitchToHighPressureModule succeeds. SwitchToLowerPressureModule,
        /// RestorePressureModuleMode and InitializeDevice clear it. SetTargetPressure reads it to
        /// choose between the normal set-target command and the one that ignores the external
        /// module limits.
        /// </summary>
        bool _EnableSetTargetPressureIgnoreExternalLimit;
        /// <summary>
        /// Lazy cache for ControllerRanges. SetPressureControllerUnit, SetPressureType and
        /// InitializeDevice reset it to null, so the next read fetches the range again in the new
        /// unit or pressure type.
        /// </summary>
        PressureRange[] _ControllerRanges;
        DeviceModel _DeviceModel = default(DeviceModel);
        /// <summary>
        /// Cached external pressure module info. GetExtenalPressureModuleInfo rebuilds it while
        /// IsUpdateExternalPressureModuleInfo is true or the cache is null, and sets it to null
        /// when the module is offline or its range cannot be read.
        /// </summary>
        PressureModuleInfo _ExtenalPressureModule = null;

        /// <summary>
        /// 压力控制器量程
        /// </summary>
        PressureRange[] IPressureController.ControllerRanges
        {
            // Queries the device only while the cache is null. If the read fails, the field stays
            // null, so the next access tries again and this access returns null. On success it
            // holds a one-element array with the device's full pressure range.
            get
            {
                lock (this._lock)
                {
                    if (this._ControllerRanges == null)
                    {
                        var result = this._DeviceCommInstance.GetPressureRange();
                        if (result.IsCorrect)
                        {
                            this._ControllerRanges = new PressureRange[1];
                            this._ControllerRanges[0] = new PressureRange(result.Result.LowerValue, result.Result.UpperValue, result.Result.Unit.ToString());
                        }
                    }
                }
                return this._ControllerRanges;
            }
        }

        PressureRange _RatedRange = null;
        /// <summary>
        /// 压力控制器额定量程
        /// </summary>
        PressureRange IPressureController.RatedRange
        {
            get
            {
                // Computed once from the first controller range and kept afterwards. A null or
                // empty controller range leaves the field null, so the next access computes it
                // again.
                if (this._RatedRange == null)
                {
                    var ranges = ((IPressureController)this).ControllerRanges;
                    PressureRange range = null;
                    if (ranges == null || ranges.Length == 0) range = null;
                    else
                        range = ranges[0];
                    // The upper bound is widened by 5% and the lower bound is kept. For example, a
                    // controller range of 0 to 10 MPa gives a rated range of 0 to 10.5 MPa.
                    if (range != null && !range.IsEmpty())
                        range = new PressureRange(range.Down.P, range.Up.P * 1.05, range.Unit);
                    this._RatedRange = range;
                }
                return this._RatedRange;
            }
        }

        PressureRange _SetPointRange = null;
        /// <summary>
        /// 压力控制器设定点量程
        /// </summary>
        PressureRange IPressureController.SetPointRange
        {
            get
            {
                lock (this._lock)
                {
                    // Same lazy, retry-on-failure caching as ControllerRanges. SetTargetPressure
                    // relies on this value and refuses to send a target when it cannot be read.
                    if (this._SetPointRange == null)
                    {
                        var result = this._DeviceCommInstance.GetPressureControlRange();
                        if (result.IsCorrect)
                        {
                            this._SetPointRange = new PressureRange(result.Result.LowerValue, result.Result.UpperValue, result.Result.Unit.ToString());
                        }
                    }
                }
                return this._SetPointRange;
            }
        }

        /// <summary>
        /// 获取设定点的限制区域的状态 
        /// </summary>
        /// <remarks>
        /// 若返回状态为真，则程序就无“设定点限制区”内的设定功能 
        /// </remarks>
        /// <returns>设定点的限制区域的状态</returns>
        bool IPressureController.GetSetPointLimitsState()
        {
            lock (this._lock)
            {
                // Always reports true while holding the lock; the device is never queried.
                return true;
            }
        }

        PressureRange[] IPressureController.InvalidRange
        {
            get
            {
                // Always empty, so the prohibited-zone loop in SetTargetPressure never finds a
                // match.
                return new PressureRange[0];
            }
        }

        Pressure IPressureController.GetVentPressure()
        {
            lock (this._lock)
            {
                // The unit comes from the device response as text, so the returned Pressure is in
                // whatever unit the device currently uses.
                var result = this._DeviceCommInstance.GetVentPressure();
                if (result.IsCorrect)
                {
                    double value = result.Result.Value;
                    Selbera.Domain.Unit unit = result.Result.Unit;
                    return new Pressure(value, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// 判断压力控制器是否为控制模式
        /// </summary>
        /// <returns>压力控制器是否为控制模式</returns>
        bool IPressureController.IsControlMode()
        {
            lock (this._lock)
            {
                // Returns false both when the read fails and when the device is in Measure, Vent
                // or any other mode, so false does not mean the read failed.
                var result = this._DeviceCommInstance.GetPressureControlMode();
                if (result.IsCorrect)
                {
                    return result.Result == Selbera.Comm.Data.Common.PressureControlMode.Control;
                }
                return false;
            }
        }

        /// <summary>
        /// 压力控制器设定为测量模式
        /// </summary>
        /// <returns>设定结果</returns>
        bool IPressureController.SetMeasureMode()
        {
            lock (this._lock)
            {
                // Measure, Control and Vent all use the same SetPressureControlMode command with a
                // different mode value; the three methods differ only in that argument.
                var result = this._DeviceCommInstance.SetPressureControlMode(Selbera.Comm.Data.Common.PressureControlMode.Measure);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 压力控制器设定为控制模式
        /// </summary>
        /// <returns>设定结果</returns>
        bool IPressureController.SetControlMode()
        {
            lock (this._lock)
            {
                var result = this._DeviceCommInstance.SetPressureControlMode(Selbera.Comm.Data.Common.PressureControlMode.Control);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 压力控制器排空
        /// </summary>
        /// <returns>设定结果</returns>
        bool IPressureController.Vent()
        {
            lock (this._lock)
            {
                var result = this._DeviceCommInstance.SetPressureControlMode(Selbera.Comm.Data.Common.PressureControlMode.Vent);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 压力控制器气体清零
        /// </summary>
        /// <returns>设定结果</returns>
        bool IPressureController.Zero()
        {
            lock (this._lock)
            {
                var result = this._DeviceCommInstance.PressureZero();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 压力控制器设定控制压力
        /// </summary>
        /// <param name="pressure">设定值对象</param>
        /// <returns>设定结果</returns>
        /// <exception cref="Cal2.Exceptions.PressureControllerSetPressureException">压力设定值错误</exception>
        bool IPressureController.SetTargetPressure(Pressure pressure)
        {
            // In system test mode the method reports success at once: no range checks run and
            // nothing is sent to the device.
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }
            PressureRange[] noWorkRanges = ((IPressureController)this).InvalidRange;
            if (noWorkRanges != null)
            {
                for (int i = 0; i < noWorkRanges.Length; i++)
                {
                    // Both bounds are exclusive, so a target exactly on a zone edge is accepted.
                    if (pressure > noWorkRanges[i].Down && pressure < noWorkRanges[i].Up)
                    {
                        throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.WithInProhibition);
                    }
                }
            }
            PressureRange setPointRange = ((IPressureController)this).SetPointRange;
            if (setPointRange != null)
            {
                // A target of exactly 0 is always allowed, even outside the set-point range. For
                // example, with a set-point range of 0.1 to 10 and a target of 0, the check passes
                // and the target is sent; a target of 12 throws OverRange. When the range could
                // not be read (null), the method throws before sending anything.
                if (pressure.P != 0.0 && (pressure < setPointRange.Down || pressure > setPointRange.Up))
                {
                    throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.OverRange);
                }
            }
            else
            {
                throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.PressureRange);
            }
            lock (this._lock)
            {
                // Copies the numeric value and parses the unit text into the device-side Pressure
                // type. The numeric value is not converted, so it must already be in the unit that
                // SUnit names.
                Selbera.Domain.Mechanics.Pressure p = Selbera.Domain.Mechanics.Pressure.Empty;
                p.Value = pressure.P;
                p.Unit = Selbera.Domain.Mechanics.PressureUnit.Parse(pressure.SUnit);
                iResponse rs = null;
                //当外部管不足时
                if (this._EnableSetTargetPressureIgnoreExternalLimit)
                {
                    //忽略外部管（标压小压管）的量程设定目标压力（也就是说，当选择标压小压管时，用高压管去设定压力）
                    rs = this._DeviceCommInstance.SetTargetPressureIgnoreExternalPressureModulesLimit(p);
                }
                else
                {
                    //正常设定目标压力
                    rs = this._DeviceCommInstance.SetTargetPressure(p);
                }
                // The null check covers both branches. True is returned only when the device
                // accepted the chosen set-target command.
                if (rs != null && rs.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 获取压力设定点爬升速率
        /// </summary>
        /// <returns>压力设定点爬升速率</returns>
        PressureRange IPressureController.GetSlewrateRange()
        {
            lock (this._lock)
            {
                // The rate range is read fresh on every call and is not cached. A failed read
                // returns PressureRange.Empty.
                var result = this._DeviceCommInstance.GetPressureRateRange();
                if (result.IsCorrect)
                {
                    double lower = result.Result.LowerValue;
                    double upper = result.Result.UpperValue;
                    Selbera.Domain.Unit unit = result.Result.Unit;
                    return new PressureRange(lower, upper, unit.ToString());
                }
                return PressureRange.Empty;
            }
        }


        /// <summary>
        /// 设定压力控制器的压力单位
        /// </summary>
        /// <param name="unit">压力单位</param>
        /// <returns>设定结果</returns>
        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            lock (this._lock)
            {
                // On success, the first unit set while uutPressureUnitStr is still empty becomes
                // the UUT unit used by GetPressureControllerLiveData. Both range caches are
                // cleared because the device now reports ranges in the new unit.
                var result = this._DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (result.IsCorrect)
                {
                    if (string.IsNullOrEmpty(this.uutPressureUnitStr)) this.uutPressureUnitStr = unit;
                    this._ControllerRanges = null;
                    this._SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 压力控制器的压力爬升速率类型
        /// </summary>
        SlewRateType IPressureController.SlewRateType
        {
            // Fixed to Max, so callers treat this controller as one whose slew rate can be set to
            // its maximum.
            get
            {
                // 为最大值模式
                return SlewRateType.Max;
            }
        }

        /// <summary>
        /// 设定压力控制器的压力爬升速率为最大值
        /// </summary>
        /// <returns>设定结果</returns>
        bool IPressureController.SetMaxSlewrateValue()
        {
            // Sends the Max rate type rather than a numeric rate; GetPressureRate later reads this
            // type back and reports the upper bound of the rate range instead of a measured rate.
            var result = this._DeviceCommInstance.SetPressureRateType(Selbera.Comm.Data.MPC.PressureRateType.Max);
            return result.IsCorrect;
        }

        /// <summary>
        /// 设定压力控制器的压力爬升速率为时速值
        /// </summary>
        /// <returns>设定结果</returns>
        bool IPressureController.SetSlewrateValue(Pressure value)
        {
            // Clamps the request into the device's rate range. Any value at or above the upper
            // bound switches to the Max rate type instead of a numeric rate. For example, with a
            // range of 1 to 100, a request of 150 is clamped to 100 and SetMaxSlewrateValue is
            // called, while a request of 0.5 becomes 1 and is sent with SetPressureRate.
            lock (this._lock)
            {
                Selbera.Domain.Mechanics.PressureRange internalRange = Selbera.Domain.Mechanics.PressureRange.Empty;
                var rangeResult = this._DeviceCommInstance.GetPressureRateRange();
                if (rangeResult.IsCorrect)
                {
                    internalRange = rangeResult.Result;
                }
                // Without a readable rate range nothing is sent and the method returns false.
                if (internalRange.IsEmpty()) return false;
                // The unit is parsed from the unit name of the incoming value; the number is
                // passed through unchanged.
                Selbera.Domain.Mechanics.Pressure newValue = new Selbera.Domain.Mechanics.Pressure(value.P, Selbera.Domain.Unit.Parse(value.Unit.Name));
                if (!internalRange.Contains(newValue))
                {
                    if (newValue < internalRange.Lower)
                    {
                        newValue = internalRange.Lower;
                    }
                    else if (newValue > internalRange.Upper)
                    {
                        newValue = internalRange.Upper;
                    }
                }
                // Also catches an in-range request equal to the upper bound, so the device is
                // never sent a numeric rate at its own maximum.
                if (newValue >= internalRange.Upper)
                    return ((IPressureController)this).SetMaxSlewrateValue();
                var result = this._DeviceCommInstance.SetPressureRate(newValue);
                return result.IsCorrect;
            }
        }

        /// <summary>
        /// 设定压力设定点爬升速率
        /// </summary>
        /// <param name="mode">压力设定点爬升速率</param>
        /// <returns>设定结果</returns>
        bool IPressureController.SetSlewrate(SlewRateMode mode)
        {
            // Maps the three modes onto device commands. Max switches to the Max rate type.
            // FastReaction sends half the width of the rate range. SlowReaction sends the lower
            // bound. If the rate range cannot be read, it returns false before sending anything.
            lock (this._lock)
            {
                iResponse result;
                if (mode == SlewRateMode.Max) //Maximum
                {
                    result = this._DeviceCommInstance.SetPressureRateType(Selbera.Comm.Data.MPC.PressureRateType.Max);
                }
                else
                {
                    Selbera.Domain.Mechanics.PressureRange internalRange = Selbera.Domain.Mechanics.PressureRange.Empty;
                    var rateResult = this._DeviceCommInstance.GetPressureRateRange();
                    if (rateResult.IsCorrect)
                    {
                        internalRange = rateResult.Result;
                    }
                    if (internalRange.IsEmpty()) return false;
                    Selbera.Domain.Mechanics.Pressure value = Selbera.Domain.Mechanics.Pressure.Empty;
                    // The fast value is half the span, not the midpoint. For example, a range of
                    // 20 to 200 gives (200 - 20) / 2 = 90, in the unit of the range.
                    if (mode == SlewRateMode.FastReaction) //Quick Response
                        value = new Selbera.Domain.Mechanics.Pressure((internalRange.UpperValue - internalRange.LowerValue) / 2, internalRange.Unit);
                    else if (mode == SlewRateMode.SlowReaction) //Slow Response
                        value = internalRange.Lower;
                    result = this._DeviceCommInstance.SetPressureRate(value);
                }
                return result.IsCorrect;
            }
        }

        /// <summary>
        /// 设定压力计量压力类型
        /// </summary>
        /// <param name="sensorType">压力类型</param>
        /// <returns>设定结果</returns>
        bool IPressureController.SetPressureType(PressureSensorType sensorType)
        {
            lock (this._lock)
            {
                // The device value starts as the enum value -1. It changes only for G, D and A,
                // and is sent as -1 for any other sensor type.
                Selbera.Comm.Data.Common.PressureType outType = (Selbera.Comm.Data.Common.PressureType)(-1);
                if (sensorType == PressureSensorType.G)
                    outType = Selbera.Comm.Data.Common.PressureType.Gage;
                else if (sensorType == PressureSensorType.D)
                    outType = Selbera.Comm.Data.Common.PressureType.Diff;
                else if (sensorType == PressureSensorType.A)
                    outType = Selbera.Comm.Data.Common.PressureType.Abs;
                var result = this._DeviceCommInstance.SetPressureType(outType);
                // The reported range depends on gauge, differential or absolute type, so both
                // range caches are cleared after a successful change.
                if (result.IsCorrect)
                {
                    this._ControllerRanges = null;
                    this._SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 获取压力计量压力类型
        /// </summary>
        PressureSensorType IPressureController.GetPressureType()
        {
            lock (this._lock)
            {
                // Device values other than Gage, Diff and Abs, and a failed read, both map to
                // Unknow.
                var result = this._DeviceCommInstance.GetPressureType();
                if (result.IsCorrect)
                {
                    if (result.Result == Selbera.Comm.Data.Common.PressureType.Gage) return PressureSensorType.G;
                    if (result.Result == Selbera.Comm.Data.Common.PressureType.Diff) return PressureSensorType.D;
                    if (result.Result == Selbera.Comm.Data.Common.PressureType.Abs) return PressureSensorType.A;
                    return PressureSensorType.Unknow;
                }
                return PressureSensorType.Unknow;
            }
        }

        /// <summary>
        /// 获取压力设定点压力(理论)
        /// </summary>
        /// <returns>压力设定点压力</returns>
        Pressure IPressureController.GetTargetPressure()
        {
            lock (this._lock)
            {
                // Reports the target the device holds, in the device's current unit, without
                // conversion.
                var result = this._DeviceCommInstance.GetTargetPressure();
                if (result.IsCorrect)
                {
                    double value = result.Result.Value;
                    Selbera.Domain.Unit unit = result.Result.Unit;
                    return new Pressure(value, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// 获取压力控制器的实时测量数据
        /// </summary>
        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            lock (this._lock)
            {
                // In test mode, returns random target and current pressures between 0 and 1 MPa,
                // rounded to three decimals, with no device traffic. The random source is seeded
                // from the current millisecond.
                if (SystemTestDevice.IsTestMode)
                {
                    Random random = new Random(System.DateTime.Now.Millisecond);
                    return new PressureControllerMeasureValue(
                        new Pressure(Math.Round(random.NextDouble(), 3), "MPa")
                        , new Pressure(Math.Round(random.NextDouble(), 3), "MPa")
                        , null
                        , null
                        , true //随便设置一个状态值
                        , PressureControlMode.Control
                        , false
                        , false
                        );
                }
                // This default is returned when the read fails: both pressures are empty, the
                // electrical and switch values are null, StableState is false and the mode is
                // Unknown.
                PressureControllerMeasureValue rs = new PressureControllerMeasureValue(Pressure.Empty, Pressure.Empty, null, null, false, PressureControlMode.Unknown, false, false);
                var result = this._DeviceCommInstance.GetPressureControllerData_AllData();
                if (result.IsCorrect)
                {
                    // The target pressure, the current pressure and the switch action pressures
                    // are converted into the UUT unit.
                    rs.TargetPressure = Pressure.ConvertTo(new Pressure(result.Result.TargetPressure.Value, result.Result.TargetPressure.Unit.ToString()), Unit.GetUnit(uutPressureUnitStr));
                    // Both pressures are converted from the device unit into uutPressureUnitStr.
                    // That field is set by InitializeDevice from the UUT range or by
                    // SetPressureControllerUnit, so one of them should run first.
                    rs.CurrentPressure = Pressure.ConvertTo(new Pressure(result.Result.CurrentPressure.Value, result.Result.CurrentPressure.Unit.ToString()), Unit.GetUnit(uutPressureUnitStr));
                    rs.CurrentElectricalValue = PhysicalQuantity.CreateRightInstance(result.Result.ElectricalValue, result.Result.ElectricalUnit);
                    rs.CurrentSwitchValue = this.SwitchConvert(result.Result.SwitchValue, Unit.GetUnit(this.uutPressureUnitStr));
                    rs.StableState = result.Result.StableState == Selbera.Comm.Data.Common.PressureStableState.Stable;
                    // Only Control, Measure, Vent and Zero are mapped. Any other device mode
                    // leaves ControlMode at Unknown from the default above.
                    if (result.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Control) rs.ControlMode = PressureControlMode.Control;
                    else if (result.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Measure) rs.ControlMode = PressureControlMode.Measure;
                    else if (result.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Vent) rs.ControlMode = PressureControlMode.Vent;
                    else if (result.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Zero) rs.ControlMode = PressureControlMode.Zero;
                    // These two flags are always false on a successful read; the device response
                    // is not consulted for them.
                    rs.IsFault = false;
                    rs.RangeChangingState = false;
                }
                return rs;
            }
        }

        /// <summary>
        /// 获取压力控制器的压力单位
        /// </summary>
        /// <returns>压力单位</returns>
        string IPressureController.GetPressureControllerUnit()
        {
            lock (this._lock)
            {
                // Returns the unit text as reported. A failed read returns an empty string rather
                // than null.
                var result = this._DeviceCommInstance.GetPressureUnit();
                if (result.IsCorrect)
                {
                    Selbera.Domain.Unit unit = result.Result;
                    return unit.ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Target unit for live-data and switch conversions. It starts empty; InitializeDevice sets
        /// it from a non-empty UUT range unit, and SetPressureControllerUnit sets it only while it
        /// is still empty.
        /// </summary>
        string uutPressureUnitStr = string.Empty;

        /// <summary>
        /// 获取压力计量附加压力模块信息
        /// </summary>
        /// <returns>附件压力模块信息</returns>
        PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            lock (this._lock)
            {
                //如果是在线，仅在ON LINE状态才返回外置模块信息（在这之前需要增加发出On line命令，当前只能发出RES命令进行替代）
                if (this._DeviceModel == default(DeviceModel))
                {
                    // The device model is asked for on each call because _DeviceModel is compared
                    // with its default. When the device reports the plain Host model, null is
                    // returned at once and the cached info and update flag are left untouched.
                    var ret = this._DeviceCommInstance.GetDeviceModel();
                    if (ret.IsCorrect && ret.Result == DeviceModel.Host)
                    {
                        return null;
                    }
                }
                // The device is queried only when a refresh is requested or nothing is cached;
                // otherwise the cached module is returned without any device traffic.
                if (this.IsUpdateExternalPressureModuleInfo || this._ExtenalPressureModule == null)
                {
                    //检测外置压力模块是否在线
                    var rs = this._DeviceCommInstance.IsEPMOnLine();
                    if (rs.IsCorrect)
                    {
                        //上线了，重新构造外置模块信息
                        this._ExtenalPressureModule = new PressureModuleInfo();
                        //***************************
                        //获取构造模块序列号的信息
                        string sn = this._DeviceCommInstance.FW_EPM.GetSN();
                        // A module with no serial number is treated as absent, and null is
                        // returned straight away.
                        if (string.IsNullOrEmpty(sn)) return null;
                        this._ExtenalPressureModule.SerialNumber = sn;
                        //获取构造模块量程范围的信息
                        var rangeResult = this._DeviceCommInstance.GetPressureRange_EPM();
                        // The module counts as present only when its range can also be read; a
                        // failed range read discards the object just built.
                        if (rangeResult.IsCorrect)
                        {
                            this._ExtenalPressureModule.Range = new PressureRange(rangeResult.Result.LowerValue, rangeResult.Result.UpperValue, rangeResult.Result.Unit.ToString());
                        }
                        else
                        {
                            this._ExtenalPressureModule = null;
                        }
                        //***************************
                    }
                    else
                    {
                        //没有在线
                        this._ExtenalPressureModule = null;
                    }
                }
                // Keeps re-probing on every call while no module is found. Once a module is
                // cached, the flag turns false and later calls reuse it until a caller sets
                // IsUpdateExternalPressureModuleInfo to true again.
                this.IsUpdateExternalPressureModuleInfo = this._ExtenalPressureModule == null;
                return this._ExtenalPressureModule;
            }
        }

        /// <summary>
        /// 获取压力计量附加标准器信息
        /// </summary>
        /// <returns>附加标准器信息</returns>
        PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            // Always returns null.
            return null;
        }

        /// <summary>
        /// 获取压力设定点当前爬升速率
        /// </summary>
        /// <returns>压力设定点当前爬升速率</returns>
        T IPressureController.GetPressureRate<T>()
        {
            // Builds a Pressure and casts it to T through object, so T must be Pressure or a type
            // it converts to by reference; any other T makes the cast throw InvalidCastException.
            lock (this._lock)
            {
                Pressure p = new Pressure();
                var typeResult = this._DeviceCommInstance.GetPressureRateType();
                if (typeResult.IsCorrect)
                {
                    // In Max mode the device has no numeric rate to report, so the upper bound of
                    // the rate range stands in for the current rate. A failed range read returns a
                    // default Pressure.
                    if (typeResult.Result == Selbera.Comm.Data.MPC.PressureRateType.Max)
                    {
                        var rangeResult = this._DeviceCommInstance.GetPressureRateRange();
                        if (rangeResult.IsCorrect)
                        {
                            p.P = rangeResult.Result.UpperValue;
                            p.Unit = Unit.GetUnit(rangeResult.Result.Unit.ToString());
                        }
                        return (T)(object)p;
                    }
                }
                // Reached when the rate type is not Max or could not be read; the measured rate is
                // then read directly.
                var result = this._DeviceCommInstance.GetPressureRate();
                if (result.IsCorrect)
                {
                    p.P = result.Result.Value;
                    p.Unit = Unit.GetUnit(result.Result.Unit.Display);
                }
                return (T)(object)p;
            }
        }

        #endregion

        #region ISolutionDevice

        /// <summary>
        /// Self-reference set in the constructor. Calls through it dispatch to this class's
        /// explicit interface implementations.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// 获取设备ID
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get
            {
                return "P02820";
            }
        }

        List<ISolutionDevice> _ISubDevices = null;
        /// <summary>
        /// 设备包含的子设备列表;子设备通过应用程序自动加载，没有子设备时请指向一个空引用
        /// </summary>
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return this._ISubDevices; }
            set { this._ISubDevices = value; }
        }

        ISolutionDevice _HostDevice = null;
        /// <summary>
        /// 获取或设置子设备对应的主机实例(比如：压力控制器外置模块附件)
        /// </summary>
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return this._HostDevice; }
            set { this._HostDevice = value; }
        }

        /// <summary>
        /// 判断设备连接是否OK
        /// </summary>
        /// <remarks>
        /// (检测的目的就是当设备在线时但忘接连接电缆而无法通讯从而被误认为设备不在线)
        /// 务必在调用此方法之前，其他调用动作是在设备在线的情况下出的问题，你需要自动再次根据你选择的连接(串口/GPIB等)重开设备
        /// </remarks>
        /// <returns>状态</returns>
        bool ISolutionDevice.IsExist()
        {
            // The device counts as present only when it answers the model query with one of the
            // six listed models; a failed query or any other model returns false.
            lock (this._lock)
            {
                var result = this._DeviceCommInstance.GetDeviceModel();
                if (result.IsCorrect)
                {
                    if (result.Result == DeviceModel.Host || result.Result == DeviceModel.HostWith2ExternalPressureModule
                        || result.Result == DeviceModel.HostWithAtmosModule || result.Result == DeviceModel.HostWithAtmosModuleAnd1ExternalPressureModule
                        || result.Result == DeviceModel.HostWithAtmosModuleAnd2ExternalPressureModule || result.Result == DeviceModel.ATMOS
                        )
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("P02820");
        /// <summary>
        /// 设备信息对象
        /// </summary>
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                return this._DeviceInfo;
            }
            set
            {
                this._DeviceInfo = value;
            }
        }

        /// <summary>
        /// 判断设备是否存在错误
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }
        /// <summary>
        /// 设备错误监控集合
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                // A new collection is built on every access, so errors added to one instance are
                // not seen through the next access.
                return new DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// 获取仪器编号
        /// </summary>
        /// <returns>仪器编号</returns>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (this._lock)
            {
                var result = this._DeviceCommInstance.GetCode();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取仪器型号
        /// </summary>
        /// <returns>仪器型号</returns>
        string ISolutionDevice.GetDeviceType()
        {
            lock (this._lock)
            {
                var result = this._DeviceCommInstance.GetDevType();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A null _DeviceVersionString means the version has not been read yet. After the first
        /// attempt it is a string (empty when the read failed), so the device is not asked again.
        /// _DeviceVersion stays null unless that string can be parsed.
        /// </summary>
        string _DeviceVersionString = null;
        Version _DeviceVersion = null;
        /// <summary>
        /// Minimum firmware versions. The first gates the DO3 mode command and the pressure
        /// multiplex switch; the second gates the ignore-external-limit command needed for pressure
        /// regulator UUTs.
        /// </summary>
        Version _ConST125_SupportedVersion = new Version("1.1.6.4");//保压阀切换压力类型
        Version _EnableSetTargetPressureIgnoreExternalLimit_SupportedVersion = new Version("1.1.6.3");
        /// <summary>
        /// 获取仪器版本号
        /// </summary>
        /// <returns>仪器版本号</returns>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (this._lock)
            {
                if (this._DeviceVersionString == null)
                {
                    var result = this._DeviceCommInstance.GetVersion();
                    if (result.IsCorrect)
                    {
                        this._DeviceVersionString = result.Result;


                        if (!string.IsNullOrEmpty(this._DeviceVersionString))
                        {
                            string[] vs1 = this._DeviceVersionString.ToUpper().Split('V');
                            if (vs1.Length == 2)
                            {
                                this._DeviceVersion = new Version(vs1[1]);
                            }
                        }
                    }
                    if (this._DeviceVersionString == null)
                    {
                        this._DeviceVersionString = string.Empty;
                    }
                }
                return this._DeviceVersionString;
            }
        }

        /// <summary>
        /// Milliseconds. The polling thread started by StartPostbackData sleeps this long between
        /// readings.
        /// </summary>
        int _SyncReceiveInterval = 300; //数据同步 毫秒
        /// <summary>
        /// 仪器数据传送时间间隔
        /// </summary>
        int ISolutionDevice.SyncReceiveInterval
        {
            get { return this._SyncReceiveInterval; }
            set { this._SyncReceiveInterval = value; }
        }

        /// <summary>
        /// 初始化仪器
        /// </summary>
        /// <returns>是否初始化成功</returns>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // Does real work only when the requested interfaces include IPressureController;
            // otherwise it returns true and leaves the device untouched. The steps run in order:
            // clear the range caches, return the device panel to its main form when supported,
            // show the calibration display panel when a UUT type is given, read the firmware
            // version, check the version, probe output 3 support, then set the pressure type.
            if (argument.ContainInterface(typeof(IPressureController)))
            {
                this._ControllerRanges = null;
                this._SetPointRange = null;
                #region MPC API初始化 
                var rs = this._DeviceCommInstance.SetDeviceGoBackToMainForm_Supported();
                if (rs.IsCorrect && rs.Result)
                {
                    this._DeviceCommInstance.SetDeviceGoBackToMainForm_ACal();
                }
                if (argument.UUTType != null)//如果UUT是空就认为是省略的操作，例如绕过步进任务测试外部模块
                {
                    this._DeviceCommInstance.SetDisplayPanel_ACal(DisplayPanel.Cal_Start);
                }
                #endregion

                ((ISolutionDevice)this).GetDeviceVersion();
                // When the version could not be read or parsed, both version gates below are
                // skipped and initialization continues.
                if (this._DeviceVersion != null)
                {
                    int compareResult = 0;

                    //支持版本检查：压力多路切换阀测试
                    List<Version> supportedVersions = new List<Version>();

                    if (argument.EnabledPressureMultiplexSwitch)
                    {
                        supportedVersions.Add(this._ConST125_SupportedVersion);
                    }

                    if (argument.UUTType != null && argument.UUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
                    {
                        supportedVersions.Add(this._EnableSetTargetPressureIgnoreExternalLimit_SupportedVersion);
                    }

                    if (supportedVersions.Count != 0)
                    {
                        compareResult = this._DeviceVersion.CompareTo(supportedVersions.Max());
                        if (compareResult < 0)
                        {
                            string lowCalInfoMesage = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CALIBRATORSOFTWAREVERSIONTOOLOW");
                            string minVersionMessage = string.Format("{0}: {1}", LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_MINIMUMVERSION"), supportedVersions.Max());
                            string currentVersionMessage = string.Format("{0}: {1}", LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_CURRENTVERSION"), this._DeviceVersion);

                            StringBuilder sb = new StringBuilder();
                            sb.AppendLine(lowCalInfoMesage);
                            sb.AppendLine(minVersionMessage);
                            sb.AppendLine(currentVersionMessage);

                            argument.InitializeException = new DeviceException(this, sb.ToString());
                            return false;
                        }
                    }

                    //支持版本检查：保压阀切换压力类型
                    if(!this._IsSupport_GetControllerDO3Mode.HasValue)
                    {
                        compareResult = this._DeviceVersion.CompareTo(this._ConST125_SupportedVersion);
                        if (compareResult < 0)
                        {
                            this._IsSupport_GetControllerDO3Mode = false;
                            this._ControllerDO3Mode = Selbera.Comm.Data.MPC.DO3Mode.CPC;
                        }
                        else
                        {
                            this._IsSupport_GetControllerDO3Mode = true;
                            this._IsSupport_DOTypeONDrive = true;
                        }
                    }
                }

                //支持功能检查: 保压阀高级模式
                if (!this._IsSupport_DOTypeONDrive.HasValue)
                {
                    // Runs only when support is still unknown, for example with older or
                    // unreadable firmware. It asks the device whether output 3 accepts the Hold DO
                    // type and records the answer for Tap and StopTap.
                    rs = this._DeviceCommInstance.SetOutputDOType_Supported(3, Selbera.Comm.Data.MPC.DOType.Hold);
                    if(rs.IsCorrect && rs.Result)
                    {
                        this._IsSupport_DOTypeONDrive = true;
                    }
                    else
                    {
                        this._IsSupport_DOTypeONDrive = false;
                    }
                }

                //默认初始化是表压计量类型，无论什么，都支持设置表压计量类型
                PressureSensorType type = PressureSensorType.G;
                // Gauge is the default. Only an explicit absolute request changes it, so a
                // differential request is still initialized as gauge. If the command fails, the
                // failure is logged and initialization returns false.
                if (argument.PressureType == PressureSensorType.A) type = PressureSensorType.A;
                if (!((IPressureController)this).SetPressureType(type))
                {
                    Cal2Logger.Instance.Info(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "SetPressureType()"));
                    return false;
                }
                // The UUT unit is taken only from a range with a non-null, non-empty unit;
                // otherwise the previous value is kept.
                if (argument.UUTPressureRange != null && argument.UUTPressureRange.Unit != null && argument.UUTPressureRange.Unit != Unit.Empty) this.uutPressureUnitStr = argument.UUTPressureRange.Unit.ToString();
                // Each initialization starts with the normal set-target command, whatever module
                // switch happened earlier.
                this._EnableSetTargetPressureIgnoreExternalLimit = false;
                return true;
            }
            return true;
        }

        /// <summary>
        /// 锁定设备键盘
        /// </summary>
        /// <param name="isLock">true=锁定，false=解锁</param>
        /// <returns>锁定状态是否成功</returns>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (this._lock)
            {
                // true locks the keyboard by sending the Close state, and false unlocks it by
                // sending Open.
                var result = this._DeviceCommInstance.SetKeyboardState_ACal(isLock ? OpenCloseState.Close : OpenCloseState.Open);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 从仪器中消除不安全因素
        /// </summary>
        bool ISolutionDevice.LostTrouble()
        {
            // Always returns true; the device is not contacted.
            return true;
        }


        /// <summary>
        /// 仪器复位
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            lock (this._lock)
            {
                var result = this._DeviceCommInstance.Reset();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 仪器上发数据接收
        /// </summary>
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { this._OnInstrumentComm += value; }
            remove { this._OnInstrumentComm -= value; }
        }
        private DeviceDataReceivedHandler _OnInstrumentComm;

        /// <summary>
        /// 启动仪器上发数据
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            // Applies only in synchronous mode. After RegisterAsyncReceivedHandler both branches
            // of this method and of StopDataRecieve do nothing.
            lock (this._lock)
            {
                if (((IDevice)this).IsASyncReceived) //异步通讯肯定会响一次性发送当前结果的，这个仅仅是给同步方式的上发数据做处理
                {
                }
                else
                {
                    // At most one polling thread per instance. A second start while it runs is
                    // ignored, and StopDataRecieve must clear the field before a new thread can be
                    // created.
                    if (this.SyncDataUploadThread == null)
                    {
                        this.SyncDataUploadThread = new System.Threading.Thread(() =>
                        {
                            while (true)
                            {
                                // Each cycle sleeps for the interval, reads the gauge pressure
                                // (GetPressure takes the lock itself), and adds a multimeter value
                                // only when this instance also implements IMultimeter; otherwise
                                // that slot is null. The pressure is Pressure.Empty when the read
                                // fails.
                                System.Threading.Thread.Sleep(this._SyncReceiveInterval);
                                Pressure p = ((IPressureGauge)this).GetPressure();
                                IMultimeter multimeterDevice = this as IMultimeter;
                                PhysicalQuantity multimeter = multimeterDevice != null ? multimeterDevice.GetMeasurementValue() : null;

                                if (this._OnInstrumentComm != null)
                                {
                                    // Every subscriber receives a list of exactly two items,
                                    // pressure first, then the multimeter value or null.
                                    this._OnInstrumentComm(this, new MeasureValueBase[]
                                    {
                                        p,
                                        multimeter
                                    }.ToList());
                                }
                            }
                        });
                        // A background thread does not keep the process alive, so an application
                        // can exit even if polling was never stopped.
                        this.SyncDataUploadThread.IsBackground = true;
                        this.SyncDataUploadThread.Start();
                    }
                }
            }
        }
        System.Threading.Thread SyncDataUploadThread;
        /// <summary>
        /// 停止仪器上发数据
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (this._lock)
            {
                if (((IDevice)this).IsASyncReceived) //异步通讯肯定会响一次性发送当前结果的，这个仅仅是给同步方式的上发数据做处理
                {
                }
                else
                {
                    if (this.SyncDataUploadThread != null)
                    {
                        // Ends the polling loop, which has no exit condition of its own, and
                        // clears the field so the next StartPostbackData can create a fresh
                        // thread.
                        this.SyncDataUploadThread.Abort();
                        this.SyncDataUploadThread = null;
                    }
                }
            }
        }

        bool IDevice.IsASyncReceived { get { return this._IsASyncReceived; } }
        bool IDevice.IsHandlingAsyncMessage { get { return this._IsHandlingAsyncMessage; } }
        bool ISolutionDevice.IsVirtualed { get { return false; } }

        /// <summary>
        /// Serial port and network are the modes InitializeCommunication handles; for any other
        /// mode it leaves CommSettings unchanged.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode> { CommunicationMode.SerialPort, CommunicationMode.Network };
        /// <summary>
        /// 仪器支持的通讯类型
        /// </summary>
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return this._commModes; }
        }

        /// <summary>
        /// 默认的通讯类型
        /// </summary>
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get
            {
                return CommunicationMode.SerialPort;
            }
        }

        /// <summary>
        /// 初始化通讯
        /// </summary>
        /// <param name="config">配置对象</param>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // A serial config passed in replaces the stored one; the baud rate, data bits, stop
            // bits and parity then come from the stored config, and the port comes from the
            // argument. For a network connection, the IP address and port text are parsed and the
            // connect retry count is set to 4. Either result is stored in CommSettings, which Open
            // uses.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    this._SerialPortConfig = config.SerialPortConfig;
                }
                this.ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, this._SerialPortConfig.Baudrate, this._SerialPortConfig.DataBits, this._SerialPortConfig.StopBits, this._SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                SocketCommSettings set = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                set.MaxConnectRetryCount = 4;
                this.ISolutionDeviceInterface.CommSettings = set;
            }

        }

        /// <summary>
        /// 反向检测设备是否符合测试要求，主要是对轮询机制的辅助(这里简单处理，要实现这个方法返回为FALSE后可以自动再次调用Open()方法，首先你需要重写Open方法后忽略参数，从而可以自动适应通讯参数）
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            // Always returns true.
            return true;
        }

        /// <summary>
        /// 设备能否归类为什么类型的接口设备(例如外接　压力高/低压源模块可以归类为IPressureController的同类IPressureController设备)
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Lets this device stand in wherever a pressure controller or pressure gauge is asked
            // for; every other interface type returns false.
            if (type == typeof(IPressureController)) return true;
            if (type == typeof(IPressureGauge)) return true;
            return false;
        }

        /// <summary>
        /// 内部模块能否作为此主机设备(对于内部模块是默认的，例如P2820主机上没有额外连接ATMOS模块的内部实例，从而当选择测试P2820主机配套设备ATMOS时内部ATMOS实例也一样要进入给 M6丶M7 做测试)
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {           
            // Exact, case-sensitive match on one device ID; every other ID returns false.
            if (deviceID.Equals("Solvivia"))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region IDevice接口相关

        /// <summary>
        /// Addressing is not supported: the address is fixed at 255 and the setter does nothing.
        /// </summary>
        int IDevice.DeviceAddress { get { return 255; } }
        bool IDevice.SupportDeviceAddress { get { return false; } }
        void IDevice.SetDeviceAddress(int deviceAddress) { }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        /// <summary>
        /// 获取设备内核对象
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return this._DeviceCommInstance; }
        }
        /// <summary>
        /// 通讯设置
        /// </summary>
        CommSettings _CommSettings;
        /// <summary>
        /// Written by InitializeCommunication and read by Open, which throws when it is still null.
        /// </summary>
        CommSettings IDevice.CommSettings
        {
            get { return this._CommSettings; }
            set { this._CommSettings = value; }
        }

        /// <summary>
        /// 获取连接状态
        /// </summary>
        bool IDevice.Online { get { return this._DeviceCommInstance.Connected; } }
        /// <summary>
        /// Passed straight through to the MPC instance; the asynchronous handler checks this value
        /// and ignores data while it is false.
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                return this._DeviceCommInstance.Enabled;
            }
            set
            {
                this._DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// 连接仪器
        /// </summary>
        /// <returns>是否连接成功</returns>
        bool IDevice.Open()
        {
            // Without communication settings, Open throws instead of returning false, so
            // InitializeCommunication must run first.
            if (this.ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                // An existing connected instance is closed before it is replaced, so repeated Open
                // calls do not leave the old connection open.
                if (this._DeviceCommInstance != null && this._DeviceCommInstance.Connected) this._DeviceCommInstance.Close();
                this._DeviceCommInstance = new MPC(this.ISolutionDeviceInterface.CommSettings);
                // Retry count and wait interval for the new instance; both are set before the
                // connection is opened.
                this._DeviceCommInstance.RetryCount = 2;
                this._DeviceCommInstance.WaitInterval = 40;
                return this._DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                // Any exception while creating or opening the connection is logged and reported as
                // false.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 仪器关前的准备动作
        /// </summary>
        void IDevice.OnBeforeClose()
        {
        }


        /// <summary>
        /// 关闭和仪器的连接
        /// </summary>
        void IDevice.Close()
        {
            this._DeviceCommInstance.Close();
        }

        /// <summary>
        /// _IsASyncReceived chooses between the event-driven path and the polling thread.
        /// _IsHandlingAsyncMessage keeps a data event from being handled again while one is already
        /// being handled.
        /// </summary>
        bool _IsASyncReceived = false;
        bool _IsHandlingAsyncMessage = false;
        /// <summary>
        /// 注册异步数据通讯事件
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, so StartPostbackData and StopDataRecieve switch
            // to their asynchronous branch.
            this._IsASyncReceived = true;
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }
        /// <summary>
        /// 收到异步数据通讯事件
        /// </summary>
        void CommInstance_DataReceived()
        {
            // Ignores events while the device is disabled, while not in asynchronous mode, or
            // while an earlier event is still being handled. The handling flag is raised for the
            // body and always lowered in finally.
            if (!this.ISolutionDeviceInterface.Enabled) return;
            if (!this.ISolutionDeviceInterface.IsASyncReceived) return;
            if (this.ISolutionDeviceInterface.IsHandlingAsyncMessage) return;
            try
            {
                this._IsHandlingAsyncMessage = true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                this._IsHandlingAsyncMessage = false;
            }
        }
        /// <summary>
        /// 反注册异步数据通讯事件
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // A new delegate built from the same target and method is equal to the one added, so
            // the unsubscription removes the earlier handler.
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            this._IsASyncReceived = false;
        }

        /// <summary>
        /// 释放对象
        /// </summary>
        void IDisposable.Dispose()
        {
            // The polling thread is stopped before the communication instance is disposed, so it
            // cannot read from a disposed connection.
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            this._DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region IPressureGauge, ITapper

        /// <summary>
        /// 设定压力通道
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            // Only stores the channel; the value is not sent to the device here.
            this._PressureChannelType = channelType;
        }

        /// <summary>
        /// 读取以压力单位显示的压力值
        /// </summary>
        /// <returns>以压力计量单位显示的压力值</returns>
        Pressure IPressureGauge.GetPressure()
        {
            lock (this._lock)
            {
                // Reads in the device's current unit and returns Pressure.Empty on a failed read.
                // The polling thread and the barometer path also use this method.
                var result = this._DeviceCommInstance.GetPressure();
                if (result.IsCorrect)
                {
                    double value = result.Result.Value;
                    Selbera.Domain.Unit unit = result.Result.Unit;
                    return new Pressure(value, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// 读取压力计量的量程
        /// </summary>
        /// <returns>压力计量范围信息</returns>
        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (this._lock)
            {
                // Read from the device on every call, unlike the cached ControllerRanges. A failed
                // read returns PressureRange.Empty.
                var result = this._DeviceCommInstance.GetPressureRange();
                if (result.IsCorrect)
                {
                    double lower = result.Result.LowerValue;
                    double upper = result.Result.UpperValue;
                    Selbera.Domain.Unit unit = result.Result.Unit;
                    return new PressureRange(lower, upper, unit.ToString());
                }
                return PressureRange.Empty;
            }
        }

        /// <summary>
        /// 设定压力计中压力单位
        /// </summary>
        /// <param name="unit">压力单位</param>
        /// <returns>设定结果</returns>
        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (this._lock)
            {
                // Unlike SetPressureControllerUnit, this neither clears the range caches nor
                // updates the UUT unit.
                var result = this._DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (result.IsCorrect) return true;
                return false;
            }
        }

        /// <summary>
        /// 压力计气体清零
        /// </summary>
        /// <returns>清零结果</returns>
        bool IPressureGauge.Zero()
        {
            lock (this._lock)
            {
                var result = this._DeviceCommInstance.PressureZero();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 获取压力计的精度
        /// </summary>
        /// <returns></returns>
        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            // Always returns null; no accuracy figure is provided.
            return null;
        }

        /// <summary>
        /// 切换打模块微打器
        /// </summary>
        /// <param name="tapperID">微打器ID</param>
        /// <returns></returns>
        bool ITapper.SwitchTapper(string tapperID)
        {
            // Always returns false; switching tappers is not supported.
            return false;
        }

        /// <summary>
        /// 保压阀驱动微打器
        /// </summary>
        /// <param name="tapCount">微休息走次数</param>
        /// <param name="eachTapSecond">每次微休息的秒数</param>
        /// <returns>操作结果</returns>
        bool ITapper.Tap(int tapCount, double eachTapSecond)
        {
            // Requires an open connection and puts DO3 in CPC mode first. Each tap drives output 3
            // on, waits eachTapSecond, drives it off, then waits a fixed 1 before the next cycle.
            // Command results are not checked, so the method returns true even when the device
            // rejects them; a tapCount of 0 or less sets the mode and returns true without
            // tapping.
            if (this._DeviceCommInstance == null) return false;
            this.SetControllerDO3Mode(Selbera.Comm.Data.MPC.DO3Mode.CPC);
            for (int i = 0; i < tapCount; i++)
            {
                // The Hold/Normal DO type is used when the firmware supports it. If support is
                // unknown (null), GetValueOrDefault gives false and the plain DO3 open and close
                // commands are used.
                if (this._IsSupport_DOTypeONDrive.GetValueOrDefault())
                    this._DeviceCommInstance.SetOutputDOType(3, Selbera.Comm.Data.MPC.DOType.Hold);
                else
                    this._DeviceCommInstance.OpenDO3();
                DispatcherSleeper.Sleep(eachTapSecond);
                if (this._IsSupport_DOTypeONDrive.GetValueOrDefault())
                    this._DeviceCommInstance.SetOutputDOType(3, Selbera.Comm.Data.MPC.DOType.Normal);
                else
                    this._DeviceCommInstance.CloseDO3();
                // A pause between cycles, so the valve is never switched again the moment it
                // closes.
                DispatcherSleeper.Sleep(1); //因为电磁阀具有一定寿命所以每次开关都间隔一下
            }
            return true;
        }

        /// <summary>
        /// 停止保压阀驱动微打器
        /// </summary>
        /// <returns>操作结果</returns>
        bool ITapper.StopTap()
        {
            // Releases output 3 in the same way that Tap releases it, so a tap interrupted
            // part-way leaves the valve closed.
            if (this._DeviceCommInstance == null) return false;
            this.SetControllerDO3Mode(Selbera.Comm.Data.MPC.DO3Mode.CPC);
            if (this._IsSupport_DOTypeONDrive.GetValueOrDefault())
                this._DeviceCommInstance.SetOutputDOType(3, Selbera.Comm.Data.MPC.DOType.Normal);
            else
                this._DeviceCommInstance.CloseDO3();
            DispatcherSleeper.Sleep(1);
            return true;
        }

        /// <summary>
        /// Only the primary tap mode is offered, and the CurrentTapingMode setter silently ignores
        /// any mode not in this list.
        /// </summary>
        List<TappingMode> _SupportTapingMode = new List<TappingMode>() { TappingMode.PrimaryTapMode };
        List<Cal2.Device.Interfaces.Others.TappingMode> ITapper.SupportTapingModeList
        {
            get { return this._SupportTapingMode; }
        }

        /// <summary>
        /// 当前打模式
        /// </summary>
        TappingMode _CurrentTapingMode = TappingMode.PrimaryTapMode;
        Cal2.Device.Interfaces.Others.TappingMode ITapper.CurrentTapingMode
        {
            get
            {
                return this._CurrentTapingMode;
            }
            set
            {
                if (this._SupportTapingMode.Contains(value))
                {
                    this._CurrentTapingMode = value;
                }
            }
        }

        /// <summary>
        /// Fixed at 3 seconds.
        /// </summary>
        public int VentWaitSeconds { get { return 3; } }

        /// <summary>
        /// 保压阀模式状态
        /// </summary>
        bool? _IsSupport_DOTypeONDrive = null;
        /// <summary>
        /// Both flags stay null until InitializeDevice decides them. Code reading them uses
        /// GetValueOrDefault, which treats an unknown value as unsupported.
        /// </summary>
        bool? _IsSupport_GetControllerDO3Mode = null;
        /// <summary>
        /// Starts at the enum value -1, which matches no real mode, so the first request for any
        /// mode is always sent. It changes only after the device confirms a mode, or when
        /// InitializeDevice assumes CPC for older firmware.
        /// </summary>
        private Selbera.Comm.Data.MPC.DO3Mode _ControllerDO3Mode = (Selbera.Comm.Data.MPC.DO3Mode)(-1);

        private void SetControllerDO3Mode(Selbera.Comm.Data.MPC.DO3Mode do3Mode)
        {
            // Skips the command when the cached mode already matches. This is also why older
            // firmware, preset to CPC, never receives the command.
            if (this._ControllerDO3Mode == do3Mode)
            {
                return;
            }
            // When the mode command is unsupported or unknown, nothing is sent and the cache is
            // not updated. Callers such as InitializeSolenoidValve then see the old mode.
            if (this._IsSupport_GetControllerDO3Mode.GetValueOrDefault())
            {
                var rs = this._DeviceCommInstance.SetControllerDO3Mode(do3Mode);
                if (rs.IsCorrect)
                {
                    this._ControllerDO3Mode = do3Mode;
                }
            }
        }
        #endregion

        #region 测量模块测试

        bool _IsUpdateExternalPressureModuleInfo = true;
        /// <summary>
        /// Public so callers can force the next GetExtenalPressureModuleInfo to probe the device
        /// again; that method also sets it to true while no module is found.
        /// </summary>
        public bool IsUpdateExternalPressureModuleInfo
        {
            get { return this._IsUpdateExternalPressureModuleInfo; }
            set { this._IsUpdateExternalPressureModuleInfo = value; }
        }

        #endregion


        #region IFastReadingPressure

        int IFastReadingPressure.Frequency { get; set; }

        /// <summary>
        /// Turns the device's quick-reading mode on or off. GetUnreadingPressureValue then collects
        /// the readings gathered in that mode.
        /// </summary>
        bool IFastReadingPressure.SetFastReadingMode(bool enable)
        {
            lock (this._lock)
            {
                var result = this._DeviceCommInstance.SetQuickReadingPressureMode(enable);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 设定设备工作在快速读取压力方式
        /// </summary>
        /// <param name="enable">true为开启,false为关闭</param>
        /// <param name="fastReadingPressureUnit">压力单位</param>
        /// <returns>开关结果</returns>
        bool IFastReadingPressure.SetFastReadingMode(bool enable, Unit fastReadingPressureUnit)
        {
            // The unit argument is ignored; readings come back in the device's unit.
            return ((IFastReadingPressure)this).SetFastReadingMode(enable);
        }

        /// <summary>
        /// 获取快速读取模式下仪器压力值
        /// </summary>
        /// <returns>压力值列表</returns>
        List<Pressure> IFastReadingPressure.GetUnreadingPressureValue()
        {
            lock (this._lock)
            {
                // Converts every buffered reading into the application's Pressure type in order. A
                // successful read with no readings gives an empty list, while a failed read gives
                // null.
                var result = this._DeviceCommInstance.GetMultiPressure();
                if (result.IsCorrect)
                {
                    List<Pressure> values = new List<Pressure>();
                    for (int i = 0; i < result.Result.Count; i++)
                    {
                        Selbera.Domain.Mechanics.Pressure p = result.Result[i];
                        Pressure pp = new Pressure(p.Value, p.Unit.ToString());
                        values.Add(pp);
                    }
                    return values;
                }
                return null;
            }
        }

        List<PressureWithTimestamp> IFastReadingPressure.GetUnreadingPressureWithTimestamp(bool isEnableTimeRandom)
        {
            // Always returns a new empty list; no timestamped readings are produced.
            return new List<PressureWithTimestamp>();
        }

        #endregion

        #region IDriveSolenoidValve

        /// <summary>
        /// 获取可驱动的电磁阀端口
        /// </summary>
        /// <returns>电磁阀端口列表</returns>
        List<SolenoidValvePort> IDriveSolenoidValve.GetSolenoidValvePorts()
        {
            // Only output DO3, with ID 3, is offered; the portId arguments of the valve methods
            // are not consulted and every call acts on DO3.
            return new List<SolenoidValvePort>() { new SolenoidValvePort() { Id = 3, Name = "DO3" } };
        }

        /// <summary>
        /// 初始化电磁阀
        /// </summary>
        /// <param name="portId">端口ID</param>
        /// <returns>初始化结果</returns>
        bool IDriveSolenoidValve.InitializeSolenoidValve(int portId)
        {
            // Reports success only when the cached DO3 mode is CPC after the request. With older
            // firmware this holds only after InitializeDevice has preset the mode; before that,
            // the request is skipped and false is returned.
            Selbera.Comm.Data.MPC.DO3Mode mode = Selbera.Comm.Data.MPC.DO3Mode.CPC;
            this.SetControllerDO3Mode(mode);
            bool isInitialized = this._ControllerDO3Mode == mode;
            return isInitialized;
        }

        /// <summary>
        /// 打开电磁阀
        /// </summary>
        /// <param name="portId">端口ID</param>
        /// <returns>操作结果</returns>
        bool IDriveSolenoidValve.OpenSolenoidValve(int portId)
        {
            lock (this._lock)
            {
                // Always uses the plain DO3 open command, even when the firmware supports the Hold
                // DO type that Tap uses.
                this.SetControllerDO3Mode(Selbera.Comm.Data.MPC.DO3Mode.CPC);
                var result = this._DeviceCommInstance.OpenDO3();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 关闭电磁阀
        /// </summary>
        /// <param name="portId">端口ID</param>
        /// <returns>操作结果</returns>
        bool IDriveSolenoidValve.CloseSolenoidValve(int portId)
        {
            lock (this._lock)
            {
                this.SetControllerDO3Mode(Selbera.Comm.Data.MPC.DO3Mode.CPC);
                var result = this._DeviceCommInstance.CloseDO3();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        /// <summary>
        /// 开关量数据转换
        /// </summary>
        /// <param name="switchValue">设备开关量数据</param>
        /// <param name="uutPressureUnit">被检压力单位</param>
        /// <returns>开关量数据</returns>
        private Cal2.MetrologyBase.Electricity.SwitchValue SwitchConvert(Selbera.Comm.Data.Common.SwitchValue switchValue, Unit uutPressureUnit)
        {
            // Maps Open to On, Close to Off and any other state to Unknown, for the current state
            // and for both action points. Both action pressures are converted to the UUT unit.
            Cal2.MetrologyBase.Electricity.SwitchValue value = new Cal2.MetrologyBase.Electricity.SwitchValue();
            if (switchValue.CurrentStatus == OpenCloseState.Open) value.CurrentStatus = SwitchStatus.On;
            else if (switchValue.CurrentStatus == OpenCloseState.Close) value.CurrentStatus = SwitchStatus.Off;
            else value.CurrentStatus = SwitchStatus.Unknown;
            if (switchValue.FitstActionValue.SwitchStatus == OpenCloseState.Open) value.Status1 = SwitchStatus.On;
            else if (switchValue.FitstActionValue.SwitchStatus == OpenCloseState.Close) value.Status1 = SwitchStatus.Off;
            else value.Status1 = SwitchStatus.Unknown;
            value.ActionPressure1 = Pressure.ConvertTo(new Pressure(switchValue.FitstActionValue.ActionPressure.Value, switchValue.FitstActionValue.ActionPressure.Unit.ToString()), uutPressureUnit);
            if (switchValue.SecondActionValue.SwitchStatus == OpenCloseState.Open) value.Status2 = SwitchStatus.On;
            else if (switchValue.SecondActionValue.SwitchStatus == OpenCloseState.Close) value.Status2 = SwitchStatus.Off;
            else value.Status2 = SwitchStatus.Unknown;
            value.ActionPressure2 = Pressure.ConvertTo(new Pressure(switchValue.SecondActionValue.ActionPressure.Value, switchValue.SecondActionValue.ActionPressure.Unit.ToString()), uutPressureUnit);
            return value;
        }

        #region ISwitchPressureModule

        /// <summary>
        /// 获取内部压力模块信息
        /// </summary>
        /// <returns>内部压力模块信息列表</returns>
        List<PressureModuleInfo> IGetInnerPressureModuleInfo.GetInnerPressureModuleInfo()
        {
            // Builds exactly one module entry from the inner module's serial number and range. The
            // serial number is set only when non-empty, and the range only when its read succeeds,
            // so a partly filled entry is still returned. An exception before the Add returns an
            // empty list.
            lock (this._lock)
            {
                List<PressureModuleInfo> modules = new List<PressureModuleInfo>();
                try
                {
                    PressureModuleInfo module = new PressureModuleInfo();
                        //***************************
                        //获取构造模块序列号的信息
                    string sn = this._DeviceCommInstance.FW_IPM.GetSN();
                    if(!string.IsNullOrEmpty(sn))
                       module.SerialNumber = sn;
                        //获取构造模块量程范围的信息
                        var rangeResult = this._DeviceCommInstance.GetPressureRange_HPM();
                        if (rangeResult.IsCorrect)
                        {
                            module.Range = new PressureRange(rangeResult.Result.LowerValue, rangeResult.Result.UpperValue, rangeResult.Result.Unit.ToString());
                        }
                        //***************************
                        modules.Add(module);
                    return modules;
                }
                catch (Exception)
                {
                    return modules;
                }
            }
        }

        /// <summary>
        /// 查询切换模块模式
        /// </summary>
        /// <returns></returns>
        bool ISwitchPressureModule.InitialPressureModuleMode()
        {
            return true;
        }

        /// <summary>
        /// 判断是否存在低压标压管
        /// </summary>
        /// <returns>查询结果</returns>
        bool ISwitchPressureModule.IsLowerPressureModuleExist()
        {
            lock (this._lock)
            {
                // The low-pressure external module counts as present whenever its firmware reports
                // a non-empty serial number.
                string sn = this._DeviceCommInstance.FW_EPM.GetSN();
                return !string.IsNullOrEmpty(sn);
            }
        }

        /// <summary>
        /// 切换模块到小外部模块
        /// </summary>
        /// <returns>切换结果</returns>
        bool ISwitchPressureModule.SwitchToLowerPressureModule()
        {
            lock (this._lock)
            {
                // Module index 1 selects the lower-pressure module. A response whose error code
                // text is "OK" also counts as success even when IsCorrect is false. The
                // ignore-limit flag is reset whatever the result.
                var result = this._DeviceCommInstance.SwitchPressureModule(1);
                this._EnableSetTargetPressureIgnoreExternalLimit = false;//重置
                return result.IsCorrect || result.ErrorCode.Code.Equals("OK");
            }
        }

        /// <summary>
        /// 切换模块到大外部模块
        /// </summary>
        /// <returns>切换结务</returns>
        bool ISwitchPressureModule.SwitchToHighPressureModule()
        {
            lock (this._lock)
            {
                // Module index 0 selects the higher-pressure module. Only a successful switch
                // turns on the ignore-external-limit flag, so later SetTargetPressure calls use
                // the command that ignores the external module's range.
                var result = this._DeviceCommInstance.SwitchPressureModule(0);
                //就算SMP-100004-125丢了串口线，也有可能返回OK，这是MPC定制程序造成，本来是少包的
                bool rs = result.IsCorrect || result.ErrorCode.Code.Equals("OK");
                if (rs) this._EnableSetTargetPressureIgnoreExternalLimit = true;//激活
                return rs;
            }
        }

        /// <summary>
        /// 自动切换模块
        /// </summary>
        bool ISwitchPressureModule.RestorePressureModuleMode()
        {
            lock (this._lock)
            {
                // Returns the device to automatic module selection and resets the ignore-limit
                // flag, so set-target commands go back to the normal command.
                var result = this._DeviceCommInstance.SwitchToAutoPressureModuleMode();
                this._EnableSetTargetPressureIgnoreExternalLimit = false;//重置
                return result.IsCorrect || result.ErrorCode.Code.Equals("OK");
            }
        }

        #endregion

        #region IMeasuringCapability Members

        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            // Range information is shown through the pressure gauge interface.
            get { return typeof(IPressureGauge); }
        }

        #endregion

        #region IDigitalBarometer 成员

        /// <summary>
        /// Set only by IDigitalBarometer.IsExist. It routes the barometer calls either to the
        /// atmospheric module commands or to the main gauge, and while false, before IsExist has
        /// run, they all go to the main gauge.
        /// </summary>
        bool IsInnerATM = false;

        bool IDigitalBarometer.IsExist()
        {
            lock(this._lock)
            {
                // The atmospheric module is checked first. If it is offline, the main device can
                // act as the barometer when it passes ISolutionDevice.IsExist; that nested call
                // takes the same lock again, which a Monitor allows on the same thread.
                var aRs = this._DeviceCommInstance.IsAtmosModuleOnline();
                if (aRs.IsCorrect)
                {
                    this.IsInnerATM = true;
                    return true;
                }
                if (((ISolutionDevice)this).IsExist())
                {
                    this.IsInnerATM = false;
                    return true;
                }
                return false;
            }
        }

        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (this._lock)
            {
                // Always returns true; nothing is sent to the device.
                return true;
            }
        }

        string IDigitalBarometer.GetSerialNumber()
        {
            lock (this._lock)
            {
                if (this.IsInnerATM)
                {
                    // With the atmospheric module, its own serial number is returned, or an empty
                    // string on failure. Otherwise the main device code is used.
                    var aRs = this._DeviceCommInstance.GetAutomSN();
                    if (aRs.IsCorrect)
                    {
                        return aRs.Result;
                    }
                    return string.Empty;
                }
                return ((ISolutionDevice)this).GetDeviceCode();
            }
        }

        string IDigitalBarometer.GetModel()
        {
            lock (this._lock)
            {
                if (this.IsInnerATM)
                {
                    // No model text is read for the atmospheric module, so an empty string is
                    // returned; the main device reports its type.
                    return string.Empty;
                }
                return ((ISolutionDevice)this).GetDeviceType();
            }
        }

        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (this._lock)
            {
                if (this.IsInnerATM)
                {
                    // With the atmospheric module, the unit is not sent and success is reported at
                    // once. Otherwise the gauge unit is set, which leaves the controller range
                    // caches as they were.
                    return true;
                }
                return ((IPressureGauge)this).SetPressureUnit(unit);
            }
        }

        Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (this._lock)
            {
                if (this.IsInnerATM)
                {
                    // The atmospheric reading is converted with ToACal; a failed read returns
                    // Pressure.Empty.
                    var aRs = this._DeviceCommInstance.GetAtmos();
                    if (aRs.IsCorrect)
                    {
                        return aRs.Result.ToACal();
                    }
                    return Pressure.Empty;
                }
                return ((IPressureGauge)this).GetPressure();
            }
        }

        PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (this._lock)
            {
                if (this.IsInnerATM)
                {
                    var aRs = this._DeviceCommInstance.GetATMRange();
                    // An empty range from the atmospheric module is treated like a failed read and
                    // gives PressureRange.Empty. The unit text here comes from Display rather than
                    // ToString.
                    if (aRs.IsCorrect && (!aRs.Result.IsEmpty()))
                    {
                        double from = aRs.Result.LowerValue;
                        double to = aRs.Result.UpperValue;
                        Selbera.Domain.Unit unit = aRs.Result.Unit;
                        return new PressureRange(from, to, unit.Display);
                    }
                    return PressureRange.Empty;
                }
                return ((IPressureGauge)this).GetPressureRange();
            }
        }

        #endregion

        /// <summary>
        /// Default serial settings, replaced in the constructor by the stored "P02820"
        /// configuration and later by any serial configuration that InitializeCommunication
        /// receives.
        /// </summary>
        Cal2.Device.Communications.SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// The one monitor shared by all device calls. Because it is reentrant, members that call
        /// other locked members on the same thread do not block each other.
        /// </summary>
        object _lock = new object();
    }
}
