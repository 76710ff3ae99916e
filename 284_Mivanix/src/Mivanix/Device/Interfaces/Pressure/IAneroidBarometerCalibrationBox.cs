/*
 * Controls a calibration box. It switches between control and measure modes, sets a control-off
 * delay in seconds, and drives lighting, shaking and venting. It also sets the target temperature
 * and reads the target and current temperature.
 */
using Cal2.Device.Base.Attributes;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// Attaches display text, LANG_ keys and a PRESSURE-prefixed argument string; unlike
    /// IPressureController, this interface does not extend ISolutionDevice.
    /// </summary>
    [DeviceInterfaceAttribute(300, "IAneroidBarometerCalibrationBox", "Aneroid Barometer Calibration Box", "LANG_DEVICE_INTERFACES_ANEROID_BAROMETER_CALIBRATION_BOX", 100, "Pressure", "LANG_DEVICE_INTERFACES_GROUP_PRESSURE", "LANG_LABDEVICE_TECHNICALINDICATOR_RANGE,LANG_LABDEVICE_TECHNICALINDICATOR_TEMPERATURECONTROLLER_FLUCTUATION,LANG_LABDEVICE_TECHNICALINDICATOR_TEMPERATURECONTROLLER_UNIFORMITY", "PRESSURE:7000,Aneroid Barometer Calibration Box,LANG_SOLUTIONDEVICE_ARGUMENT_ANEROID_BAROMETER_CALIBRATION_BOX")]
    public interface IAneroidBarometerCalibrationBox
    {
        bool SetControlMode();
        bool SetMeasureMode();
        bool SetControllingOffDelay(int second);
        bool SetLighting(bool on);
        bool StartShake();
        bool SetVenting(bool on);

        bool SetTargetTemperature(Temperature t);
        Temperature GetTargetTemperature();
        Temperature GetTemperature();

    }
}
