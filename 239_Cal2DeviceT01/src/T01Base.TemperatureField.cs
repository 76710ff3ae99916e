/*
 * Supplies temperature-field and gauge data for a dry-block calibrator: rated and set-point
 * ranges, the current measured temperature, and unit changes. Both range methods choose their
 * source through GetIsFixedTemperatureRange. A fixed-range subclass returns its overridden range
 * properties; otherwise the range is read from the connected device through _DeviceCommInstance.
 * Failed range or temperature responses produce TemperatureRange.Empty or Temperature.Empty
 * instead of throwing.
 */
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Devices;
using Cal2.MetrologyBase;
using Cal2.Device.Base;
using Selbera.Comm.Data.Common;

namespace Cal2.Device.T01
{
    /// <summary>
    /// ATC设备的父类
    /// </summary>
    public partial class T01Base
    {
        #region ITemperatureField Members

        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.DryBlockCalibrator; }
        }

        /// <summary>
        /// 是否是固定量程的恒温器。由派生类通过GetIsFixedTemperatureRange决定。
        /// </summary>
        bool ITemperatureField.IsFixedTemperatureRange
        {
            // The same virtual decides the branch in both GetTemperatureFieldRatedRange and
            // GetTemperatureFieldSetPointRange, so one override switches both.
            get { return GetIsFixedTemperatureRange(); }
        }

        /// <summary>
        /// 获取是否是固定量程的恒温器
        /// </summary>
        /// <returns></returns>
        protected virtual bool GetIsFixedTemperatureRange()
        {
            // A subclass that returns true here must also override TemperatureFieldRatedRange and
            // TemperatureFieldSetPointRange, or both range methods return Empty.
            return false;
        }
        
        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            if (GetIsFixedTemperatureRange())
            {
                return TemperatureFieldRatedRange;
            }
            else if (_DeviceCommInstance != null)
            {
                var result = _DeviceCommInstance.GetRatedControlRange();

                if (result.IsCorrect)
                {
                    // Copies the device's rated range into the domain TemperatureRange, keeping
                    // the lower value, upper value and unit.
                    return new TemperatureRange(result.Result.LowerValue, result.Result.UpperValue, result.Result.Unit);
                }
                else
                {
                    return TemperatureRange.Empty;
                }
            }
            else
                return TemperatureRange.Empty;
        }

        /// <summary>
        /// 恒温器额定量程。当恒温器为固定量程时，此属性必须重写。
        /// </summary>
        protected virtual TemperatureRange TemperatureFieldRatedRange
        {
            get
            {
                return TemperatureRange.Empty;
            }
        }

        /// <summary>
        /// 恒温器使用量程。当恒温器为固定量程时，此属性必须重写。
        /// </summary>
        protected virtual TemperatureRange TemperatureFieldSetPointRange
        {
            get
            {
                return TemperatureRange.Empty;
            }
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            if (GetIsFixedTemperatureRange())
            {
                return TemperatureFieldSetPointRange;
            }
            else if (_DeviceCommInstance != null)
            {
                // The device fills this range through the ref argument, and its response carries a
                // bool result.
                Selbera.Domain.Thermology.TemperatureRange range = new Selbera.Domain.Thermology.TemperatureRange();
                var result = _DeviceCommInstance.GetSetTemperatureRange(ref range);
                // The range is used only when the response is correct and its bool result is true;
                // otherwise the filled range is ignored.
                if (result.IsCorrect && result.Result)
                {
                    return new TemperatureRange(range.LowerValue, range.UpperValue, range.Unit);
                }
                else
                {
                    return TemperatureRange.Empty;
                }
            }
            else
                return TemperatureRange.Empty;
        }


        TemperatureSensorInfo IInnerTemperatureSensor.GetInnerTemperatureSensorInfo()
        {
            return null;
        }

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get
            {
                return false;
            }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // Reads RatedControlRange through this object's own ITemperatureController
            // implementation, so the gauge range follows the controller's rated range.
            return (ISolutionDeviceInterface as ITemperatureController).RatedControlRange;
        }

        MetrologyBase.Temperatures.Temperature ITemperatureGauge.GetTemperature()
        {
            // Uses the measured temperature from the current control data, not the set point. This
            // needs Open to have created _DeviceCommInstance.
            iResponse<Selbera.Comm.Data.Common.TemperatureControllerProcessValue> result = _DeviceCommInstance.GetCurrentControlData();
            if (result.IsCorrect)
                return new Temperature(result.Result.MeasureTemperature.Value, result.Result.MeasureTemperature.Unit);
            else
                return Temperature.Empty;
        }

        bool ITemperatureGauge.SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            // The result only tells whether the device acknowledged the unit change.
            return _DeviceCommInstance.SetTemperatureUnit(unit).IsCorrect;
        }
        #endregion
    }
}
