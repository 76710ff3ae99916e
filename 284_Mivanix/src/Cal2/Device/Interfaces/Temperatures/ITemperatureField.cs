/*
 * Describes a temperature-field device as an ISolutionDevice that must also be IDisposable. It
 * exposes the field type, a fixed-range flag, and separate rated and set-point ranges.
 */
using System;

using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Base;

using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Device.Interfaces.Temperatures
{
    [DeviceInterface(4010, "ITemperatureField", "Temperature Field", "LANG_DEVICE_INTERFACES_TEMPERATURE_FIELD",
 300, "Temperature Field Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES",
 "LANG_LABDEVICE_TECHNICALINDICATOR_RANGE"
  , "TEMPERATURE:4300,Temperature Field,LANG_SOLUTIONDEVICE_ARGUMENT_TEMPERATURE_FIELD")]
    public interface ITemperatureField : ISolutionDevice, IDisposable
    {
        TemperatureFieldType DeviceType { get; }

        /// <summary>
        /// 是否支持固定温度点的温度范围测量
        /// </summary>
        bool IsFixedTemperatureRange { get; }

        /// <summary>
        /// The rated range and the set-point range come from separate methods, mirroring
        /// RatedControlRange and SetPointRange on ITemperatureController.
        /// </summary>
        TemperatureRange GetTemperatureFieldRatedRange();

        TemperatureRange GetTemperatureFieldSetPointRange();
    }
}
