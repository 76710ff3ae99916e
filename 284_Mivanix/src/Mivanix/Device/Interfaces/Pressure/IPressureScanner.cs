/*
 * A multi-channel pressure scanner: channel count, unit setting, readings by channel, calibration
 * valve state, ranges and sensor type, plus a solenoid-valve flag.
 */
using System.Collections.Generic;
using Cal2.Device.Base;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface IPressureScanner
    {
        bool HasSolenoidValve { get; }
        int GetChannelCount();
        bool SetPressureUnit(Unit unit);
        /// <summary>
        /// Takes a list of channel numbers and returns PressureScannerLiveData as a list.
        /// </summary>
        List<PressureScannerLiveData> GetPressure(List<int> channelNumbers);
        bool SetCalibrationValveState(PressureScannerCalibrationValveState state);
        PressureScannerCalibrationValveState GetCalibrationValveState();
        PressureRange GetPushValvePressureRange();
        List<PressureRange> GetPressureRange();
        PressureSensorType GetPressureType();
    }
}
