/*
 * Reads a digital barometer's serial number, model, range and pressure. It also sets the screen
 * display, sets the pressure unit by string, and checks whether the device exists.
 */
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface IDigitalBarometer
    {
        /// <summary>
        /// IO端口设备和集线器设备用了
        /// </summary>
        bool IsExist();
        bool SetScreenDisplay();
        string GetSerialNumber();
        string GetModel();
        PressureRange GetBarometerRange();
        Cal2.MetrologyBase.Pressure GetBarometerPressure();
        bool SetBarometerUnit(string unit);
    }
}
