/*
 * User calibration keyed by ATMCalibrationType: list the supported types, read or write
 * PressureCalibrationData, get factory points or the original reading per type, and restore the
 * data.
 */
using System.Collections.Generic;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface IATMUserCalibration
    {
        List<ATMCalibrationType> GetSupportedCalibrationType();

        /// <summary>
        /// 获取校准数据
        /// </summary>
        PressureCalibrationData GetCalibraionData();

        /// <summary>
        /// Fully qualified because, inside the Cal2.Device.Interfaces.Pressure namespace, a bare
        /// Pressure would name that namespace rather than the type.
        /// </summary>
        Cal2.MetrologyBase.Pressure GetOriginalValue(ATMCalibrationType type);

        /// <summary>
        /// 获取设备出厂时模块的校准点数据
        /// </summary>
        List<PressureCalibrationPointData>  GetDefaultCalibrationPoints(ATMCalibrationType type);
        
        /// <summary>
        /// 设置校准数据
        /// </summary>
        bool SetCalibrationData(PressureCalibrationData calData);

        /// <summary>
        /// 恢复模块的校准数据到出厂值
        /// </summary>
        bool RestoreCalibrationData();
    }
}
