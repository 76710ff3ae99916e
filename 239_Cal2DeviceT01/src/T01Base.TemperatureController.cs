/*
 * Implements the temperature-controller and slew-rate interfaces explicitly by forwarding each
 * call to _DeviceCommInstance. Each call translates the device's response types into the
 * application's Temperature, TemperatureRange and process-value types. The response's IsCorrect
 * flag decides every outcome: setters return it directly, and getters fall back to null,
 * Temperature.Empty, TemperatureRange.Empty or a fixed value. The rated control range and the
 * set-point range are read once and cached under _lock. Capabilities such as display decimals and
 * write support are fixed constants, except external control temperature, which a derived class
 * can turn on.
 */
using System;
using Cal2.Device.Interfaces.Extends;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Devices;
using Cal2.MetrologyBase;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Cal2.DomainModel;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;

namespace Cal2.Device.T01
{
    /// <summary>
    /// ATC设备的父类
    /// </summary>
    public partial class T01Base
    {
        #region ITemperatureController members

        /// <summary>
        /// Cached after the first successful read. A failed read leaves it null, so the next access
        /// queries the device again and the getter can return null.
        /// </summary>
        TemperatureRange _RatedControlRange = null;

        /// <summary>
        /// The null check and the device query both run inside the lock, so concurrent first reads
        /// send a single query. Once cached, the value is never asked of the device again for this
        /// instance.
        /// </summary>
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get
            {
                lock (_lock)
                {
                    if (_RatedControlRange == null)
                    {
                        var result = _DeviceCommInstance.GetRatedControlRange();
                        if (result.IsCorrect)
                        {
                            _RatedControlRange = new TemperatureRange(result.Result.LowerValue, result.Result.UpperValue, result.Result.Unit);
                        }
                    }
                }
                return _RatedControlRange;
            }
        }

        /// <summary>
        /// Stays null until a read succeeds, in the same way as _RatedControlRange.
        /// </summary>
        TemperatureRange _SetPointRange = null;

        /// <summary>
        /// Cached the same way as RatedControlRange; the device reports success through both
        /// IsCorrect and the boolean result.
        /// </summary>
        TemperatureRange ITemperatureController.SetPointRange
        {
            get
            {
                // range is filled by the device call through ref. It is created on every access
                // but read only when the cache is empty and the call succeeds.
                Selbera.Domain.Thermology.TemperatureRange range = new Selbera.Domain.Thermology.TemperatureRange();
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        var result = _DeviceCommInstance.GetSetTemperatureRange(ref range);
                        if (result.IsCorrect && result.Result)
                        {
                            _SetPointRange = new TemperatureRange(range.LowerValue, range.UpperValue, range.Unit);
                        }
                    }
                }

                return _SetPointRange;
            }
        }

        /// <summary>
        /// Both display-decimal properties report a fixed 3, independent of what SetDisplayDecimals
        /// last sent.
        /// </summary>
        int ITemperatureController.MaxDisplayDecimals
        {
            get { return 3; }
        }

        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 3; }
        }

        /// <summary>
        /// 是否可以设置温度
        /// </summary>
        bool ITemperatureController.CanWriteControllingTemperature
        {
            get { return true; }
        }

        bool ITemperatureController.SupportSetControlRate
        {
            get { return true; }
        }

        bool ITemperatureController.SupportReadControlStatus
        {
            get { return true; }
        }
        
        /// <summary>
        /// 是否支持设定外部控制温度（被检温控器的测量温度与检具的控制温度采用不同的温度传感器，此通道作为被检温控器的输出接入检具）
        /// </summary>
        bool ITemperatureController.SupportExternalControlTemperature
        {
            get { return IsSupportExternalControlTemperature; }
        }

        /// <summary>
        /// 派生类是否支持设定外部控制温度
        /// </summary>
        protected virtual bool IsSupportExternalControlTemperature
        {
            // The base returns false; a derived class overrides this to report support.
            get { return false; }
        }

        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            // decimals is passed through without a range check, and only the response's IsCorrect
            // is reported.
            iResponse response = _DeviceCommInstance.SetInnerTemperatureDisplayDecimals(decimals);
            return response.IsCorrect;
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        bool ITemperatureController.SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            // The device's current settings are read first. If that read fails, nothing is written
            // and false is returned.
            var value1Result = _DeviceCommInstance.GetControllingTemperatureSettings();

            if (!value1Result.IsCorrect)
                return false;

            // These four fields of the caller's settings object are overwritten with the device's
            // values, converted to settings.Unit. Only Unit and the remaining fields come from the
            // caller, and the caller sees the changed object after the method returns.
            settings.Slewrate = value1Result.Result.Slewrate.ToUnit(settings.Unit);
            settings.EnabledSetPointLimit = value1Result.Result.EnabledSetPointLimit;
            settings.SetPointRange = value1Result.Result.SetPointRange.ToUnit(settings.Unit);
            settings.AirValueState = value1Result.Result.AirValueState;

            // The slew rate type is always sent as a percentage here, whatever the caller set.
            settings.SlewrateType = SlewrateValueType.Percent;

            var value2Result = _DeviceCommInstance.SetControllingTemperatureSettings(settings);

            return value2Result.IsCorrect;
        }

        /// <summary>
        /// For example, a target of 25 in Celsius goes out with a limit of 1000 in Celsius, and a
        /// target in Fahrenheit gets a limit of 1000 in Fahrenheit.
        /// </summary>
        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            // The target is sent with a fixed limit of 1000 in the target's own unit.
            var result = _DeviceCommInstance.SetTargetTemperatureWithinLimit(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit), new Selbera.Domain.Thermology.Temperature(1000, t.Unit));

            return result.IsCorrect;
        }

        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            iResponse<Selbera.Domain.Thermology.Temperature> result = _DeviceCommInstance.GetCurrentSetTemperature();

            // A failed read returns Temperature.Empty rather than null.
            if (result.IsCorrect)
                return new Temperature(result.Result.Value, result.Result.Unit);
            else
                return Temperature.Empty;
        }

        Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            // Returns null on a failed read, unlike the Temperature getters, which return
            // Temperature.Empty.
            iResponse<Selbera.Comm.Data.Common.TemperatureControllerProcessValue> result = _DeviceCommInstance.GetCurrentControlData();
            if (result.IsCorrect)
            {
                Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue processValue = new Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue();
                // Starts at -1, an undefined state; TryParse on the device's numeric state keeps a
                // value even when it is not a named member, so later checks see it as "not a
                // control mode".
                var state = (ControllingTemperatureState)(-1);
                // The device state travels as its integer text, so a value of 3 becomes "3".
                // Enum.TryParse accepts numeric strings, so the mapping goes by number and both
                // state enums must share their numbering.
                Enum.TryParse<ControllingTemperatureState>(((int)result.Result.ControlState).ToString(), out state);
                processValue.ControlState = state;
                // The difference and measured temperatures keep the units the device reported.
                processValue.DiffTemperature = new Temperature(result.Result.DiffTemperature.Value, result.Result.DiffTemperature.Unit);
                processValue.MeasureTemperature = new Temperature(result.Result.MeasureTemperature.Value, result.Result.MeasureTemperature.Unit);
                processValue.IsStable = result.Result.IsStable;

                return processValue;
            }
            else
            {
                return null;
            }
        }

        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            // Exactly these five states count as actively controlling. Every other state,
            // including an undefined number from GetProcessTemperature, gives false.
            if (state == ControllingTemperatureState.Control ||
                state == ControllingTemperatureState.ControlSetpointLimit ||
                state == ControllingTemperatureState.Cooling ||
                state == ControllingTemperatureState.Heating ||
                state == ControllingTemperatureState.LimitControl)
                return true;

            return false;
        }

        bool ITemperatureController.SetMeasureMode()
        {
            // Only the response's IsCorrect is reported.
            return _DeviceCommInstance.SetTemperatureMeasureMode().IsCorrect;
        }


        bool ITemperatureSlewrateValue.SetSlewrateValue(Temperature slew)
        {
            // Slew-rate members forward Temperature values through ToXmasValue, and their units
            // are not checked here.
            return _DeviceCommInstance.SetSlewrateValue(slew.ToXmasValue()).IsCorrect;
        }

        bool ITemperatureSlewrateValue.SetTargetTemperature(Temperature t, Temperature slew)
        {
            // Sends the target and the slew rate together in a single device call.
            var result = _DeviceCommInstance.SetTargetTemperature(t.ToXmasValue(), slew.ToXmasValue());

            return result.IsCorrect;
        }

        Temperature ITemperatureSlewrateValue.GetSlewrateValue()
        {
            iResponse<Selbera.Domain.Thermology.Temperature> result = _DeviceCommInstance.GetSlewrateValue();

            // Temperature.Parse builds the application type from the device temperature; a failed
            // read gives Temperature.Empty.
            if (result.IsCorrect)
                return Temperature.Parse(result.Result);
            else
                return Temperature.Empty;
        }
        TemperatureRange ITemperatureSlewrateValue.GetSlewrateValueRange()
        {
            iResponse<Selbera.Domain.Thermology.TemperatureRange> result = _DeviceCommInstance.GetSlewrateValueRange();

            // Callers test the result against TemperatureRange.Empty, whereas the cached ranges
            // above can be null.
            if (result.IsCorrect)
                return new TemperatureRange(result.Result.LowerValue, result.Result.UpperValue, result.Result.Unit);
            else
                return TemperatureRange.Empty;
        }


        bool ITemperatureSlewratePercent.SetSlewratePercent(double percent)
        {
            // The percentage is passed through unchanged, with no bounds check here.
            return _DeviceCommInstance.SetSlewratePercent(percent).IsCorrect;
        }

        bool ITemperatureSlewratePercent.SetTargetTemperature(Temperature t, double percent)
        {
            // Sends the target and the percentage together in a single device call.
            var result = _DeviceCommInstance.SetTargetTemperature(t.ToXmasValue(), percent);

            return result.IsCorrect;
        }

        /// <summary>
        /// A failed read reports 100 percent instead of an error.
        /// </summary>
        double ITemperatureSlewratePercent.GetSlewratePercent()
        {
            var result = _DeviceCommInstance.GetSlewratePercent();

            if (result.IsCorrect)
                return result.Result;
            else
                return 100;
        }
        #endregion
    }
}
