/*
 * Pressure controller contract on top of ISolutionDevice. It covers range properties, switching
 * between measure and control modes, vent and zero, target pressure and unit, slew-rate settings,
 * sensor type, live data and external module info. Setters report success as a bool, and the unit
 * is passed and returned as a string.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;

namespace Cal2.Device.Interfaces.Pressure
{
    [DeviceInterfaceAttribute(100, "IPressureController", "Pressure Controller", "LANG_DEVICE_INTERFACES_PRESSURE_CONTROLLER", 100, "Pressure", "LANG_DEVICE_INTERFACES_GROUP_PRESSURE", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURECONTROL_CONTROLRANGE,LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURECONTROL_FLUCTUATION,LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURECONTROL_OTHER", "PRESSURE:200,Pressure Controller,LANG_SOLUTIONDEVICE_ARGUMENT_PRESSURECONTROLLER")]
    public interface IPressureController : ISolutionDevice
    {
        PressureRange[] ControllerRanges { get; }
        PressureRange RatedRange { get;}
        PressureRange SetPointRange { get; }
        PressureRange[] InvalidRange { get; }
        int VentWaitSeconds { get; }

        bool IsControlMode();
        bool SetMeasureMode();
        bool SetControlMode();
        bool Vent();
        Cal2.MetrologyBase.Pressure GetVentPressure();
        bool Zero();

        /// <summary>
        /// Uses the fully qualified MetrologyBase type because a bare Pressure here would name this
        /// namespace.
        /// </summary>
        bool SetTargetPressure(Cal2.MetrologyBase.Pressure pressure);
        bool SetPressureControllerUnit(string unit);

        SlewRateType SlewRateType { get; }
        /// <summary>
        /// Leaves the return type to the caller, with no constraint on T.
        /// </summary>
        T GetPressureRate<T>();
        bool SetSlewrate(SlewRateMode mode);
        bool SetMaxSlewrateValue();
        /// <summary>
        /// The slew rate can be set by mode, to its maximum, or to a given Pressure value;
        /// GetSlewrateRange returns a PressureRange.
        /// </summary>
        bool SetSlewrateValue(Cal2.MetrologyBase.Pressure value);
        PressureRange GetSlewrateRange();

        bool SetPressureType(PressureSensorType type);

        Cal2.MetrologyBase.Pressure GetTargetPressure();

        PressureControllerMeasureValue GetPressureControllerLiveData();

        PressureSensorType GetPressureType();

        string GetPressureControllerUnit();

        PressureModuleInfo GetExtenalPressureModuleInfo();
        PressureModuleInfo GetExtenalPressureStandardDeviceInfo();

        /// <summary>
        /// 获取设备是否出于泄露值状态
        /// </summary>
        bool GetSetPointLimitsState();
    }
}
