/*
 * Thermostatic bath calibration item. It names ThermostaticBathCalibrationProcess as its
 * single-point process and creates general temperature points. It does not override
 * ImportCalParameter, so no settings are copied in here.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.Profiles.Temperature
{
    /// <summary>
    /// 温度校准子项（恒温槽校准）
    /// </summary>
    [Serializable]
    public class ThermostaticBathCalibrationItem : TemperatureCalibrationItem
    {
        /// <summary>
        /// 获取单点校准方法
        /// </summary>
        public override string SinglePointCalibrationProcessMethod
        {
            get { return "ThermostaticBathCalibrationProcess"; }
        }

        /// <summary>
        /// 构造恒温槽校准子项
        /// </summary>
        public ThermostaticBathCalibrationItem()
            : base(TemperatureCalibrationItemType.ThermostaticBath)
        {
        }

        /// <summary>
        /// 生成一个校准点
        /// </summary>
        /// <param name="setPoint">温度</param>
        /// <param name="unit">温度单位</param>
        /// <returns>返回一个校准点</returns>
        public override CalibrationPoint.GeneralTemperatureTaskCalPointInfo NewPoint(double setPoint, string unit)
        {
            // The furnace and indicator items build this same general point type.
            return new CalibrationPoint.GeneralTemperatureTaskCalPointInfo(setPoint, unit);
        }
    }
}
