/*
 * Maps the temperature controller, slew-rate value and slew-rate percent interfaces onto TCBBase_P
 * calls, converting Selbera.Domain.Thermology values into the Cal2 metrology types. The rated
 * range and the set-point range are read from the device once, under _lock, and then cached for
 * the life of the object. All other members query the device on every call without taking the
 * lock. Failure is reported as false, Temperature.Empty, TemperatureRange.Empty, null or 100,
 * depending on the member. The capability flags are constants.
 */
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using System;
using Selbera.Comm.Devices;

namespace Cal2.Device.T03
{
    #region ITemperatureController
    public partial class T03Base:ITemperatureController
    {
        /// <summary>
        /// Stays null until the first successful read, and is never refreshed after that.
        /// </summary>
        TemperatureRange _RatedControlRange = null;

        /// <summary>
        /// Get rated temperature range
        /// </summary>
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get
            {
                lock (_lock)
                {
                    if (_RatedControlRange == null)
                    {
                        var response = _DeviceCommInstance.GetRatedControlRange();
                        // A failed read leaves the cache null, so the next access asks the device
                        // again.
                        if (response.IsCorrect)
                        {
                            _RatedControlRange = new TemperatureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit);
                        }
                    }
                }
                // The return happens outside the lock and can be null when the device has not
                // answered correctly yet.
                return _RatedControlRange;
            }
        }

        TemperatureRange _SetPointRange = null;
        /// <summary>
        /// Get set point range
        /// </summary>
        TemperatureRange ITemperatureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        Selbera.Domain.Thermology.TemperatureRange range;
                        // The out range counts only when the response is correct and its Result is
                        // true; otherwise nothing is cached.
                        var response = _DeviceCommInstance.GetSetTemperatureRange(out range);
                        if (response.IsCorrect && response.Result)
                        {
                            _SetPointRange = new TemperatureRange(range.LowerValue, range.UpperValue, range.Unit);
                        }
                    }
                }
                return _SetPointRange;
            }
        }

        /// <summary>
        /// Max display decimals of inner value
        /// </summary>
        int ITemperatureController.MaxDisplayDecimals
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Default display inner value decimals
        /// </summary>
        int ITemperatureController.DefaultDisplayDecimals
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// Does device support set target temperature
        /// </summary>
        bool ITemperatureController.CanWriteControllingTemperature
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Does device support set control rate function
        /// </summary>
        bool ITemperatureController.SupportSetControlRate
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Does device support read control status
        /// </summary>
        bool ITemperatureController.SupportReadControlStatus
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Does device support external control
        /// </summary>
        bool ITemperatureController.SupportExternalControlTemperature
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Set inner value display decimals 
        /// </summary>
        /// <param name="decimals">2 or 3</param>
        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            var response = this._DeviceCommInstance.SetInnerTemperatureDisplayDecimals(decimals);
            return response.IsCorrect;
        }

        /// <summary>
        /// Set Control parameter, and check it
        /// </summary>
        /// <param name="settings"> if slew less than minSlewrate, uses min slew; if EnabledTemperatureSetPoint is false</param>
        /// <returns>-1:error, 0:ok, 1:slew correct</returns>
        bool ITemperatureController.SetControllingTemperatureSettings(Selbera.Comm.Data.Common.ControllingTemperatureSettings settings)
        {
            // This is a read-modify-write: the current settings are fetched first, and if that
            // read fails nothing is written.
            var response = _DeviceCommInstance.GetControllingTemperatureSettings();
            if (!response.IsCorrect) return false;

            // Four fields of the caller's object are overwritten with the device's current values,
            // converted to settings.Unit. For example, a device slew rate stored in °C is
            // converted into °F when settings.Unit is °F. Only the caller's remaining fields
            // actually change on the device, and the passed object is modified in place.
            settings.Slewrate = response.Result.Slewrate.ToUnit(settings.Unit);
            settings.EnabledSetPointLimit = response.Result.EnabledSetPointLimit;
            settings.SetPointRange = response.Result.SetPointRange.ToUnit(settings.Unit);
            settings.AirValueState = response.Result.AirValueState;

            var response2 = this._DeviceCommInstance.SetControllingTemperatureSettings(settings);
            return response2.IsCorrect;
        }

        /// <summary>
        /// Set target  temperature
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            // The target and the second limit temperature of 1000 are both built in t.Unit, so no
            // unit conversion happens between them.
            var response = this._DeviceCommInstance.SetTargetTemperatureWithinLimit(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit), new Selbera.Domain.Thermology.Temperature(1000, t.Unit));
            return response.IsCorrect;
        }

        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            var response = this._DeviceCommInstance.GetCurrentSetTemperature();
            if (response.IsCorrect)
                return new Temperature(response.Result.Value, response.Result.Unit);
            // Temperature.Empty, not null, signals a failed read.
            return Temperature.Empty;
        }

        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            var response = this._DeviceCommInstance.GetCurrentControlData();
            if (response.IsCorrect)
            {
                TemperatureControllerProcessValue result = new TemperatureControllerProcessValue();
                // Enum.TryParse accepts any numeric string, so a device state code without a named
                // member still passes through as its raw value. For example, code 3 becomes
                // (ControllingTemperatureState)3. The out parameter overwrites the initial -1.
                ControllingTemperatureState test = (ControllingTemperatureState)(-1);
                Enum.TryParse(((int)(response.Result.ControlState)).ToString(), out test);

                result.ControlState = test;
                result.DiffTemperature = new Temperature(response.Result.DiffTemperature.Value, response.Result.DiffTemperature.Unit);
                result.MeasureTemperature = new Temperature(response.Result.MeasureTemperature.Value, response.Result.MeasureTemperature.Unit);
                result.IsStable = response.Result.IsStable;
                result.IsCompressor = response.Result.IsCompressor;
                result.StirSpeed = response.Result.StirSpeed;
                return result;
            }
            else
            {
                // Unlike the other getters, a failed read returns null here, so callers must check
                // for it.
                return null;
            }
        }

        /// <summary>
        /// Check whether the temperature state is supply
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            // Returns true for exactly five states: PumpingPlus, PumpingMinus, ProgramHold,
            // ProgramContinue and Stable. Every other state gives false.
            if (ControllingTemperatureState.PumpingPlus == state ||
                ControllingTemperatureState.PumpingMinus == state ||
                ControllingTemperatureState.ProgramHold == state ||
                ControllingTemperatureState.ProgramContinue == state ||
                ControllingTemperatureState.Stable == state ? true : false)
                return true;
            return false;
        }

        bool ITemperatureController.SetMeasureMode()
        {
            return _DeviceCommInstance.SetTemperatureMeasureMode().IsCorrect;
        }

        #endregion ITemperatureController 响应接口

        #region ITemperatureSlewrateValue
        bool ITemperatureSlewrateValue.SetSlewrateValue(Temperature slew)
        {
            // ToXmasValue converts the Cal2 temperature into the form TCBBase_P expects, and the
            // same conversion is applied to both arguments of the SetTargetTemperature overload
            // below.
            return _DeviceCommInstance.SetSlewrateValue(slew.ToXmasValue()).IsCorrect;
        }

        bool ITemperatureSlewrateValue.SetTargetTemperature(Temperature t, Temperature slew)
        {
            return _DeviceCommInstance.SetTargetTemperature(t.ToXmasValue(), slew.ToXmasValue()).IsCorrect;
        }

        Temperature ITemperatureSlewrateValue.GetSlewrateValue()
        {
            var response = _DeviceCommInstance.GetSlewrateValue();
            // The device returns the slew rate as a string, which Temperature.Parse turns back
            // into a value with its unit.
            if (response.IsCorrect)
                return Temperature.Parse(response.Result);
            return Temperature.Empty;
        }

        TemperatureRange ITemperatureSlewrateValue.GetSlewrateValueRange()
        {
            var response = _DeviceCommInstance.GetSlewrateValueRange();
            if (response.IsCorrect)
                return new TemperatureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit);
            return TemperatureRange.Empty;
        }
        #endregion

        #region ITemperatureSlewratePercent
        bool ITemperatureSlewratePercent.SetSlewratePercent(double percent)
        {
            return _DeviceCommInstance.SetSlewratePercent(percent).IsCorrect;
        }
        bool ITemperatureSlewratePercent.SetTargetTemperature(Temperature t, double percent)
        {
            return _DeviceCommInstance.SetTargetTemperature(t.ToXmasValue(), percent).IsCorrect;
        }
        double ITemperatureSlewratePercent.GetSlewratePercent()
        {
            var response = _DeviceCommInstance.GetSlewratePercent();
            if (response.IsCorrect)
                return response.Result;
            // A failed read returns 100, which callers cannot tell apart from a real 100 percent
            // reading.
            return 100;
        }
        #endregion
    }
}
