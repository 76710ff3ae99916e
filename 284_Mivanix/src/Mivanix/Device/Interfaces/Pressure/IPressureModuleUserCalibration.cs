/*
 * User calibration of a pressure module. Capability flags say whether direct writing, cancel-zero
 * and history data are supported. The methods cover initializing, starting with a point count,
 * setting point data with a count, and saving with last and next dates or cancelling. Factory
 * points, the original reading and restoring the data are also exposed.
 */
using System.Collections.Generic;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface IPressureModuleUserCalibration
    {
        bool IsSupportWriteDirect { get; }

        bool IsSupportCancelZero { get; }

        /// <summary>
        /// 是否支持获取以前的有效点的数据
        /// </summary>
        bool IsSupportGetHistoryCalibraionData { get; }


        bool UserCalibraionInitialize();
        /// <summary>
        /// 获取支持的校准类型（零位校准，多点校准，弯曲修正，2322以后的短时差值以及1个环境温度）
        /// </summary>
        List<PressureModuleCalibrationType> GetSupportedCalibrationType();

        bool RestoreCalibrationData();

        /// <summary>
        /// 板卡上绝压模块进行前后回两次快速取消校准的方法
        /// </summary>
        bool  CancleZero();
        /// <summary>
        /// 绝压模块校准的归零计算不收点影响
        /// </summary>
        bool  AbsModuleZero(PressureCalibrationPointData calData);

        /// <summary>
        /// 获取设备存储的上5条数据
        /// </summary>
        PressureCalibrationData GetCalibraionData();

        /// <summary>
        /// 获取设备出厂时模块的校准点数据
        /// </summary>
        List<PressureCalibrationPointData> GetDefaultCalibrationPoints(PressureModuleCalibrationType type);

        Cal2.MetrologyBase.Pressure GetOriginalValue();

        /// <summary>
        /// 1173设备上的模块是否需要在校准的开始进行一次归零，用于需要确认初值的校准
        /// </summary>
        bool StartCalibration(int pointCount);
        /// <summary>
        /// Like StartCalibration, this takes a point count, here alongside one point's data.
        /// </summary>
        bool SetCalibrationData(PressureCalibrationPointData calData, int pointCount);

        /// <summary>
        /// 保存此次校准点数据
        /// </summary>
        bool SaveAndCancelCalibraion(System.DateTime lastCalDate, System.DateTime nextCalDate);
        bool CancelCalibration();
        /// <summary>
        /// Takes the same last and next dates as SaveAndCancelCalibraion, but as a separate call.
        /// </summary>
        bool SetCalibrationDate(System.DateTime lastCalDate, System.DateTime nextCalDate);
    }
}
