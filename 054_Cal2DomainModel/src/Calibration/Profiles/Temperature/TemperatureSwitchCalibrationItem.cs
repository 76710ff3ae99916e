/*
 * Temperature switch calibration item. It names SwitchPointCalibrationProcess as its single-point
 * process and creates TemperatureSwitchCalPointInfo points. On import it takes only its cycle
 * count from the settings.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TCalSettings;

namespace Cal2.DomainModel.Calibration.Profiles.Temperature
{
    /// <summary>
    /// 温度校准子项（温度开关校准）
    /// </summary>
    [Serializable]
    public class TemperatureSwitchCalibrationItem : TemperatureCalibrationItem
    {
        /// <summary>
        /// 获取单点校准方法
        /// </summary>
        public override string SinglePointCalibrationProcessMethod
        {
            get { return "SwitchPointCalibrationProcess"; }
        }

        /// <summary>
        /// 构造温度开关校准子项
        /// </summary>
        public TemperatureSwitchCalibrationItem()
            : base(TemperatureCalibrationItemType.Switch)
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
            // The switch-specific point is returned through the base return type
            // GeneralTemperatureTaskCalPointInfo, so callers get it as a general point.
            return new CalibrationPoint.TemperatureSwitchCalPointInfo(setPoint, unit);
        }

        /// <summary>
        /// 导入校准参数
        /// </summary>
        /// <param name="settings">校准参数</param>
        public override void ImportCalParameter(TemperatureCalibrationSettings settings)
        {
            // Cycles, inherited from the base item, receives NumberOfSwitchDataAcquistion. Nothing
            // else is imported.
            this.Cycles = settings.NumberOfSwitchDataAcquistion;
        }
    }
}
