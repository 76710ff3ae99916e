/*
 * Implements the device connection lifecycle and the pressure-controller operations of P23 over
 * one APC2LiquidDevice held in _DeviceCommInstance. Open has to run first, since Close and the
 * controller members call that instance directly. ControllerRanges and SetPointRange are read from
 * the device once and cached under _lock, and a successful unit change clears those two caches.
 * Controller commands turn the device result's IsCorrect into a bool, and reads that fail return
 * Pressure.Empty or a default value. In test mode, target setting and live data never reach the
 * device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Extends;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.APC2.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Core;
using Cal2.Device.Interfaces.Transmitter;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;

namespace Cal2.Device.P23
{
    public partial class P23 : MultimeterBase,
        IPressureSource,
        ITapper,
        IHARTTransmitter,
        IFieldbusTransmitter,
        IGetInnerPressureModuleInfo,
        IGetMultipleExternalPressureModuleInfo,
        IPressureSwitchAutoMeasure,
        IProfibusTransmitter,
        IPressureControlRate,
        IManualSwitchControlPressureModule,
        IMultiControlModuleOrRange,
        ISolutionDevice,
        IDevice,
        IDisposable,
        IPressureController,
        IPressureGauge,
        IMultiPressureRange,
        ICalibratorTask,
        IMultimeter,
        I24VPower,
        IMultimeterWithLoopPower,
        IMultiSource,
        IMeasuringCapability,
        IInstallDriver,
        ICalibrationTaskCapability,
        IHartProcessValue,
        IProfibusProcessValue,
        IHartTransmitterRemoteComm,
        IPressureTransmitterAdditionalPowerSupply,
        IPressureBlowdown,
        IWaitZero,
        IDriveCPS
    {
        #region IDevice 成员        
       

        /// <summary>
        /// Settings are read through ISolutionDeviceInterface, and a missing setting throws before
        /// the try block, so that exception reaches the caller while later failures do not.
        /// </summary>
        bool IDevice.Open()
        {
            if (((IDevice)this.ISolutionDeviceInterface).CommSettings == null)
            {
                throw new Exceptions.MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A still-connected earlier instance is closed before it is replaced, so reopening
                // does not leave the old channel open behind the new one.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new APC2LiquidDevice(((IDevice)this.ISolutionDeviceInterface).CommSettings);
                // Only the two HART FSK work modes get the longer receive idle timeout of 500;
                // other modes keep the policy default.
                if (_DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.HartFsk ||
                        _DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.HartRs485Fsk)
                {
                    _DeviceCommInstance.Policy.ReceiveIdleTimeOut = 500;
                }
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
            
        }

        void IDevice.Close()
        {
            // Requires a prior Open; until then _DeviceCommInstance has not been created.
            _DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing because CommInstance_DataReceived returns early
            // unless IsASyncReceived is true.
            _IsASyncReceived = true;            
            ((IDevice)this.ISolutionDeviceInterface).DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);            
        }
        
        /// <summary>
        /// Runs on each DataReceived event and returns at once when the device is disabled, async
        /// receiving is off, or an earlier event is still being handled; the flag is reset in
        /// finally so an exception cannot leave it stuck.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if (!((IDevice)this.ISolutionDeviceInterface).Enabled)
                return;
            if (!((IDevice)this.ISolutionDeviceInterface).IsASyncReceived)
                return;
            if (((IDevice)this.ISolutionDeviceInterface).IsHandlingAsyncMessage)
                return;
            try
            {
                _IsHandlingAsyncMessage = true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                _IsHandlingAsyncMessage = false;
            }
        }

        /// <summary>
        /// Removing a newly built delegate still detaches the handler, because C# delegate equality
        /// compares the target and the method.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ((IDevice)this.ISolutionDeviceInterface).DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Disposes only the underlying comm object and does nothing when Open never created an
        /// instance.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null)
            {
                _DeviceCommInstance.CommInstance.Dispose();
            }
        }

        #endregion

        #region IPressureController 成员

        /// <summary>
        /// Ranges are fetched once under _lock; when the query fails, the cache stays null and the
        /// next read asks the device again.
        /// </summary>
        PressureRange[] IPressureController.ControllerRanges
        {
            get
            {
                lock (_lock)
                {
                    if (_ControllerRanges == null)
                    {
                        // In the multi-range path, auto entries, entries without a range and
                        // positions other than 31, 32 and 4 are dropped, and the device's order is
                        // kept; an empty or failed answer leaves the cache null.
                        if (_supplyMultiRange)
                        {
                            //支持多量程的情况
                            var result = _DeviceCommInstance.GetControllerPressureModelRange(PressureModel.Inner);
                            if (result.IsCorrect && result.Result != null && result.Result.Count > 0)
                            {
                                var models = new PressureModel[] { PressureModel.Pressure31, PressureModel.Pressure32, PressureModel.Pressure4 };
                                var list = new List<PressureRange>();
                                foreach (var m in result.Result)
                                {
                                    if (!m.IsAuto && m.PressureRange != null && models.Contains(m.Position))
                                    {
                                        list.Add(m.PressureRange.ToACal());
                                    }
                                }
                                _ControllerRanges = list.ToArray();
                            }
                        }
                        else
                        {
                            // In the single-range path, the first entry for each of positions 31,
                            // 32 and 4 is taken in that fixed order, and a correct answer is
                            // cached even when it yields an empty array.
                            var result = _DeviceCommInstance.GetPressureModelRange(PressureModel.Inner);
                            if (result.IsCorrect)
                            {
                                var list = new List<PressureRange>();
                                var m31 = result.Result.FirstOrDefault(i => i.Position == PressureModel.Pressure31);
                                if (m31 != null)
                                {
                                    list.Add(m31.PressureRange.ToACal());
                                }
                                var m32 = result.Result.FirstOrDefault(i => i.Position == PressureModel.Pressure32);
                                if (m32 != null)
                                {
                                    list.Add(m32.PressureRange.ToACal());
                                }
                                var m4 = result.Result.FirstOrDefault(i => i.Position == PressureModel.Pressure4);
                                if (m4 != null)
                                {
                                    list.Add(m4.PressureRange.ToACal());
                                }
                                _ControllerRanges = list.ToArray();
                            }
                        }
                    }
                }
                return this._ControllerRanges;
            }
        }

        /// <summary>
        /// Merges all controller ranges into one span from the lowest Down to the highest Up, then
        /// widens Up by 5%; for ranges 0–1 and -0.1–2 this gives -0.1 to 2.1. It is not taken under
        /// _lock.
        /// </summary>
        PressureRange IPressureController.RatedRange
        {
            get
            {
                if (_RatedRange == null)
                {
                    // This indexes ranges[0] directly, so it returns null without caching when
                    // ControllerRanges is null or has no element.
                    var ranges = ((IPressureController)this).ControllerRanges;
                    if (ranges == null || ranges.Length == 0)
                        return null;
                    PressureRange range = null;
                    if (ranges[0] != null)
                        range = new PressureRange(ranges[0].Down, ranges[0].Up);
                    for (int i = 1; i < ranges.Count(); i++)
                    {
                        if (ranges[i] != null)
                        {
                            if (range == PressureRange.Empty)
                                range = new PressureRange(ranges[i].Down, ranges[i].Up);
                            if (ranges[i].Down < range.Down)
                                range.Down = ranges[i].Down;
                            if (ranges[i].Up > range.Up)
                                range.Up = ranges[i].Up;
                        }
                    }
                    if (range != null && !range.IsEmpty())
                        range = new PressureRange(range.Down.P, range.Up.P * 1.05, range.Unit);
                    // A null result is stored as null, so the next read computes it again.
                    _RatedRange = range;
                }
                return _RatedRange;
            }
        }

        /// <summary>
        /// Cached under _lock from the device's set-point limits and kept in the unit the device
        /// reports.
        /// </summary>
        PressureRange IPressureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        var result = _DeviceCommInstance.GetSetPointLimit();

                        if (result.IsCorrect)
                        {
                            _SetPointRange = new PressureRange(result.Result.LowerValue, result.Result.UpperValue, result.Result.Unit.ToString());

                            // When the lower limit lies inside a forbidden band (above the band's
                            // Down and at or below its Up), Down is lowered to the band's Down in
                            // the set-point unit; a limit of 0.05 with a band of -0.1 to 0.1
                            // becomes -0.1. InvalidRange is empty here, so the loop finds nothing.
                            var r = ((IPressureController)this).InvalidRange;
                            foreach (var range in r)
                            {
                                if (_SetPointRange.Down > range.Down
                                    && _SetPointRange.Down <= range.Up)
                                {
                                    _SetPointRange.Down = Pressure.ConvertTo(range.Down, _SetPointRange.Down.Unit);
                                    break;
                                }
                            }                           
                        }
                    }
                    return _SetPointRange;
                }
            }
        }

        /// <summary>
        /// True only when the device reports the limit state as Close.
        /// </summary>
        bool IPressureController.GetSetPointLimitsState()
        {
            lock (_lock)
            {                
                var result = _DeviceCommInstance.GetSetPointLimitState();
                return result.Result == OpenCloseState.Close;
            }
        }

        /// <summary>
        /// A new empty array on every read, so the forbidden-band checks in SetPointRange and
        /// SetTargetPressure never match.
        /// </summary>
        PressureRange[] IPressureController.InvalidRange
        {
            get
            {
                return new PressureRange[] { };
            }
        }

        /// <summary>
        /// Fixed wait time for venting, independent of the device.
        /// </summary>
        int IPressureController.VentWaitSeconds
        {
            get { return 15; }
        }

        /// <summary>
        /// A failed read also returns false, so callers cannot tell a communication error from a
        /// non-control mode.
        /// </summary>
        bool IPressureController.IsControlMode()
        {
            lock (_lock)
            {
                var state = _DeviceCommInstance.GetPressureControlMode();
                if (state.IsCorrect)
                {
                    return state.Result == DevicePressureControlMode.Control;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Measure mode on this device is the combined measure-and-vent mode.
        /// </summary>
        bool IPressureController.SetMeasureMode()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetPressureControlMode(DevicePressureControlMode.MeasureAndVent);
                if (result.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        bool IPressureController.SetControlMode()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetPressureControlMode(DevicePressureControlMode.Control);
                if (result.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Sends the same speed setting that the max-slew-rate path uses before switching to vent;
        /// the result of that first call is ignored and only the mode change decides the return
        /// value.
        /// </summary>
        bool IPressureController.Vent()
        {
            lock (_lock)
            {
                _DeviceCommInstance.SetOpenMaxControlPressureSpeed(false);
                var result = _DeviceCommInstance.SetPressureControlMode(DevicePressureControlMode.Vent);
                if (result.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        Pressure IPressureController.GetVentPressure()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetVentPressure();
                if (result.IsCorrect)
                {
                    double pressure = result.Result.Value;
                    Selbera.Domain.Unit unit = result.Result.Unit;
                    return new Pressure(pressure, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// Zeroes only the Pressure1 module.
        /// </summary>
        bool IPressureController.Zero()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.ClearPressureModel(PressureModel.Pressure1);
                if (result.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Checks run before the lock; SetPointRange takes _lock itself, which is allowed because
        /// Monitor locks are reentrant on the same thread.
        /// </summary>
        bool IPressureController.SetTargetPressure(Pressure pressure)
        {
            // In test mode the target is accepted without any device traffic.
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }
            #region 参数检查
            if (((IPressureController)this).InvalidRange != null)
            {
                for (int i = 0; i < ((IPressureController)this).InvalidRange.Length; i++)
                {
                    // Bounds are strict, so a target exactly on a band edge passes.
                    if (pressure > ((IPressureController)this).InvalidRange[i].Down && pressure < ((IPressureController)this).InvalidRange[i].Up)
                    {
                        throw new Exceptions.PressureControllerSetPressureException(Exceptions.PressureControllerSetPressureException.ControlExceptionType.DeviceForbiddenValue);
                    }
                }
            }
            PressureRange range = ((IPressureController)this).SetPointRange;
            if (range != null)
            {
                // A zero target skips the limit check, so with limits 0.1–10 a target of 0 is
                // sent, while 12 throws OutOfLimitRange.
                if(pressure.P != 0)
                {
                if (pressure < range.Down || pressure > range.Up)
                {
                    throw new Exceptions.PressureControllerSetPressureException(Exceptions.PressureControllerSetPressureException.ControlExceptionType.OutOfLimitRange);
                }
                }
            }
            else
            {
                // Without a known set-point range no target can be validated, so the call throws
                // instead of sending.
                throw new Exceptions.PressureControllerSetPressureException(Exceptions.PressureControllerSetPressureException.ControlExceptionType.DeviceWissensRange);
            }
            #endregion
            lock (_lock)
            {
                // The value is converted to the Selbera pressure type and passed through
                // PressureConversion before it is sent.
                var p = pressure.ToSelbera();
                var result = _DeviceCommInstance.SetTargetPressureValue(PressureConversion(p));
                if (result.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The unit string is parsed and mapped through UnitConversion before being applied to
        /// module Pressure1.
        /// </summary>
        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetPressureModelUnit(PressureModel.Pressure1, UnitConversion(Selbera.Domain.Mechanics.PressureUnit.Parse(unit)));
                if (result.IsCorrect)
                {
                    // Clearing both caches makes them reread from the device in the new unit;
                    // _RatedRange keeps its cached value.
                    _ControllerRanges = null;
                    _SetPointRange = null;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Slew rates on this controller are expressed as pressure values.
        /// </summary>
        SlewRateType IPressureController.SlewRateType
        {
            get { return SlewRateType.Pressure; }
        }

        /// <summary>
        /// With multiple control modes, InitialControlMode is applied: NoneZero or Zero only sets
        /// the mode, Control also sends the max-speed setting, and any other mode returns false.
        /// Without multiple control modes, only the speed setting is sent. It takes no lock itself.
        /// </summary>
        bool IPressureController.SetMaxSlewrateValue()
        {
            if (_supplyMultipleControlMode)
            {
                if (InitialControlMode == ControlMode.NoneZero || InitialControlMode == ControlMode.Zero)
                {
                    return _DeviceCommInstance.SetCurrentControlMode(InitialControlMode).IsCorrect;
                }
                else if (InitialControlMode == ControlMode.Control)
                {
                    if (_DeviceCommInstance.SetCurrentControlMode(InitialControlMode).IsCorrect)
                    {
                        return _DeviceCommInstance.SetOpenMaxControlPressureSpeed(false).IsCorrect;
                    }
                }
                return false;
            }
            else
            {
                return _DeviceCommInstance.SetOpenMaxControlPressureSpeed(false).IsCorrect;
            }
        }

        /// <summary>
        /// A null value is accepted without change. The requested rate is converted to the device's
        /// rate-range unit and clamped into that range; with a range of 0.01 to 1 a request of 2
        /// becomes 1. A failed or empty range read returns false. It takes no lock.
        /// </summary>
        bool IPressureController.SetSlewrateValue(Pressure value)
        {
            if (value == null)
                return true;
            Selbera.Domain.Mechanics.PressureRange range = Selbera.Domain.Mechanics.PressureRange.Empty;
            var result = _DeviceCommInstance.GetPressureControlRateRange();
            if (result.IsCorrect)
            {
                range = result.Result;
            }
            if (range.IsEmpty()) return false;
            var p = value.ToSelbera();
            p = p.ToUnit(range.Unit);
            if (!range.Contains(p))
            {
                if (p > range.Upper)
                {
                    p = range.Upper;
                }
                else if (p < range.Lower)
                {
                    p = range.Lower;
                }
            }
            // With multiple control modes, a rate at the upper bound goes through
            // SetMaxSlewrateValue, and a lower rate enables the speed setting before the rate is
            // written.
            if (_supplyMultipleControlMode)
            {
                if (p >= range.Upper)
                {
                    return ((IPressureController)this).SetMaxSlewrateValue();
                }
                else
                {
                    if (_DeviceCommInstance.SetOpenMaxControlPressureSpeed(true).IsCorrect)
                    {
                        var r = _DeviceCommInstance.SetPressureControlRate(p.Value);
                        return r.IsCorrect;
                    }
                    else
                        return false;
                }
            }
            else
            {
                // Without multiple control modes, the rate is written first and the speed setting
                // follows: false at the upper bound, true below it.
                var r = _DeviceCommInstance.SetPressureControlRate(p.Value);
                if (!r.IsCorrect)
                {
                    return false;
                }
                else
                {
                    r = _DeviceCommInstance.SetOpenMaxControlPressureSpeed(p >= range.Upper ? false : true);
                    return r.IsCorrect;
                }
            }
        }

        /// <summary>
        /// Max delegates to SetMaxSlewrateValue, while Medium and Min pick a value from the
        /// device's rate range after the speed setting is enabled; that call's result is ignored.
        /// </summary>
        bool IPressureController.SetSlewrate(SlewRateMode mode)
        {
            lock (_lock)
            {
                if (mode == SlewRateMode.Max)
                {
                    return ((IPressureController)this).SetMaxSlewrateValue();
                }
                Selbera.Domain.Mechanics.PressureRange range = Selbera.Domain.Mechanics.PressureRange.Empty;
                var result = _DeviceCommInstance.GetPressureControlRateRange();
                if (result.IsCorrect)
                {
                    range = result.Result;
                }
                if (range.IsEmpty()) return false;
                _DeviceCommInstance.SetOpenMaxControlPressureSpeed(true);
                Selbera.Domain.Mechanics.Pressure p = Selbera.Domain.Mechanics.Pressure.Empty;
                // Medium is half the range's width, (Upper − Lower) / 2, so a range of 0.2 to 1.0
                // gives 0.4; Min is the lower bound.
                if (mode == SlewRateMode.Medium)
                    p = new Selbera.Domain.Mechanics.Pressure((range.UpperValue - range.LowerValue) / 2, range.Unit);
                else if (mode == SlewRateMode.Min)
                    p = range.Lower;
                return _DeviceCommInstance.SetPressureControlRate(p.Value).IsCorrect;
            }
        }

        /// <summary>
        /// Reads without taking _lock and returns PressureRange.Empty when the query fails.
        /// </summary>
        PressureRange IPressureController.GetSlewrateRange()
        {
            var result = _DeviceCommInstance.GetPressureControlRateRange();
            if (result.IsCorrect)
            {
                return new PressureRange(result.Result.Lower.Value, result.Result.Upper.Value, result.Result.Unit.ToString());
            }
            else
            {
                return PressureRange.Empty;
            }
        }

        /// <summary>
        /// Returns the device's current target, or Pressure.Empty when the read fails.
        /// </summary>
        Pressure IPressureController.GetTargetPressure()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetTargetPressure();
                if (result.IsCorrect)
                {
                    double pressure = result.Result.pressure.Value;
                    Selbera.Domain.Unit unit = result.Result.pressure.Unit;
                    return new Pressure(pressure, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            lock (_lock)
            {
                // Test mode returns random target and current pressures between 0 and 1 MPa,
                // rounded to three decimals and seeded from the current millisecond.
                if (SystemTestDevice.IsTestMode)
                {
                    Random rd = new Random(DateTime.Now.Millisecond);
                    return new PressureControllerMeasureValue(new Pressure(Math.Round(rd.NextDouble(), 3), "MPa"),
                        new Pressure(Math.Round(rd.NextDouble(), 3), "MPa"),
                        null,
                        null,
                        true,
                        Cal2.MetrologyBase.MeasureValue.PressureControlMode.Control,
                        false,
                        false);
                }
                else
                {
                    // These defaults (empty pressures, Invalid mode, not stable, no fault) are
                    // returned unchanged when the device read fails.
                    PressureControllerMeasureValue retVal = new PressureControllerMeasureValue(
                     Pressure.Empty,
                     Pressure.Empty,
                     null,
                     null,
                     false,
                     Cal2.MetrologyBase.MeasureValue.PressureControlMode.Invalid,
                     false,
                     false);
                    var result = _DeviceCommInstance.GetPressureControllerData_AllData();
                    if (result.IsCorrect)
                    {
                        retVal.TargetPressure = new Pressure(result.Result.TargetPressure.Value, result.Result.TargetPressure.Unit.Display);
                        retVal.CurrentPressure = new Pressure(result.Result.CurrentPressure.Value, result.Result.CurrentPressure.Unit.Display);
                        // Device control modes are mapped one to one, MeasureAndVent becomes
                        // Measure, and any other mode becomes Invalid.
                        if (result.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Control)
                            retVal.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.Control;
                        else if (result.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.MeasureAndVent)
                            retVal.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.Measure;
                        else if (result.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.NoneZero)
                            retVal.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.NoneZero;
                        else if (result.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Vent)
                            retVal.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.Vent;
                        else
                            retVal.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.Invalid;
                        retVal.StableState = result.Result.StableState == PressureStableState.Stable;
                        // A missing unit or a NaN value yields an empty electrical quantity
                        // instead of an invalid one.
                        if (string.IsNullOrEmpty(result.Result.ElectricalUnit) || double.IsNaN(result.Result.ElectricalValue))
                            retVal.CurrentElectricalValue = PhysicalQuantity.Empty;
                        else
                            retVal.CurrentElectricalValue = PhysicalQuantity.CreateRightInstance(result.Result.ElectricalValue, result.Result.ElectricalUnit);
                        retVal.CurrentSwitchValue = SwitchConvert(result.Result.SwitchValue);
                        retVal.IsFault = result.Result.IsError;
                        // This read never reports a range change in progress.
                        retVal.RangeChangingState = false;
                    }
                    return retVal;
                }
            }
        }
        #endregion
    }
}
