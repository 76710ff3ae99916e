/*
 * Holds the settings of a calibration-furnace calibration item. These settings are whether the
 * axial and radial temperature-field tests run, whether their test points load in a round trip,
 * the two point lists and a field balance time in minutes. Each setter goes through
 * SetPropertyValue, passing a lambda that names the property. The two point lists fill themselves
 * with defaults on first read when their field is null, so a new item reports points even before
 * ImportCalParameter runs. ImportCalParameter copies all of these values from a
 * TemperatureCalibrationSettings object.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.MetrologyBase;
using System.Collections.Generic;
using Cal2.MetrologyBase.Temperatures;
using System;
using Cal2.Core.Services;

namespace Cal2.DomainModel.Calibration.Profiles.Temperature
{
    /// <summary>
    /// 温度校准子项（校准炉校准）
    /// </summary>
    [Serializable]
    public class CalibrationFurnaceCalibrationItem : TemperatureCalibrationItem
    {
        /// <summary>
        /// All four flags start true, so a freshly built item has both field tests enabled and both
        /// in round-trip mode until settings are imported or the flags are set.
        /// </summary>
        private bool _IsEnableAxialTemperatureFieldTest=true;//是否启用轴向均匀性测试
        private bool _IsEnableRadialTemperatureFieldTest=true;//是否启用径向均匀性测试
        private bool _IsRoundTripAxialTemperatureFieldTest = true;//是否往返加载轴向温度点
        private bool _IsRoundTripRadialTemperatureFieldTest = true;//是否往返加载径向温度点

        private List<CalibrationFurnaceTestPoint> _AxialTemperatureFieldTestPoints;//轴向均匀性测试温度点集合
        private List<CalibrationFurnaceTestPoint> _RadialTemperatureFieldTestPoints;//径向均匀性测试温度点集合
        /// <summary>
        /// Stays at the double default of 0 until set or imported.
        /// </summary>
        private double _TemperatureFieldBalanceMinutes;

        /// <summary>
        /// 获取单点校准方法
        /// </summary>
        public override string SinglePointCalibrationProcessMethod
        {
            // Reports the same single-point process name as ThermostaticBathCalibrationItem.
            get { return "ThermostaticBathCalibrationProcess"; }
        }

        /// <summary>
        /// 启用轴向均匀性测试
        /// </summary>
        public bool IsEnableAxialTemperatureFieldTest
        {
            get { return this._IsEnableAxialTemperatureFieldTest; }
            set { this.SetPropertyValue(ref this._IsEnableAxialTemperatureFieldTest, value, () => this.IsEnableAxialTemperatureFieldTest); }
        }

        /// <summary>
        /// 启用径向均匀性测试
        /// </summary>
        public bool IsEnableRadialTemperatureFieldTest
        {
            get { return this._IsEnableRadialTemperatureFieldTest; }
            set { this.SetPropertyValue(ref this._IsEnableRadialTemperatureFieldTest, value, () => this.IsEnableRadialTemperatureFieldTest); }
        }

        /// <summary>
        /// 往返加载轴向均匀性温度点
        /// </summary>
        public bool IsRoundTripAxialTemperatureFieldTest
        {
            get { return this._IsRoundTripAxialTemperatureFieldTest; }
            set { this.SetPropertyValue(ref this._IsRoundTripAxialTemperatureFieldTest, value, () => this.IsRoundTripAxialTemperatureFieldTest); }
        }

        /// <summary>
        /// 往返加载径向均匀性温度点
        /// </summary>
        public bool IsRoundTripRadialTemperatureFieldTest
        {
            get { return this._IsRoundTripRadialTemperatureFieldTest; }
            set { this.SetPropertyValue(ref this._IsRoundTripRadialTemperatureFieldTest, value, () => this.IsRoundTripRadialTemperatureFieldTest); }
        }

        /// <summary>
        /// 轴向均匀性测试温度点集合
        /// </summary>
        public List<CalibrationFurnaceTestPoint> AxialTemperatureFieldTestPoints
        {
            get
            {
                // The null check runs on every read. If null is assigned through the setter, or
                // imported, the next read rebuilds the default axial list instead of returning
                // null.
                if (this._AxialTemperatureFieldTestPoints == null)
                {
                    this._AxialTemperatureFieldTestPoints = CalibrationFurnaceTestPoint.GetDefaultAxialTemperatureFieldTestPoints();
                }
                return _AxialTemperatureFieldTestPoints;
            }
            set
            {
                this.SetPropertyValue(ref this._AxialTemperatureFieldTestPoints, value, () => this.AxialTemperatureFieldTestPoints);
            }
        }

        /// <summary>
        /// 径向均匀性测试温度点集合
        /// </summary>
        public List<CalibrationFurnaceTestPoint> RadialTemperatureFieldTestPoints
        {
            get
            {
                if (this._RadialTemperatureFieldTestPoints == null)
                {
                    // The radial default is built with false passed to
                    // GetDefaultRadialTemperatureFieldTestPoints. The same rebuild-on-null
                    // behaviour as the axial list applies.
                    this._RadialTemperatureFieldTestPoints = CalibrationFurnaceTestPoint.GetDefaultRadialTemperatureFieldTestPoints(false);
                }
                return _RadialTemperatureFieldTestPoints;
            }
            set
            {
                this.SetPropertyValue(ref this._RadialTemperatureFieldTestPoints, value, () => this.RadialTemperatureFieldTestPoints);
            }
        }

        /// <summary>
        /// 温度场平衡时间(分钟)
        /// </summary>
        public double TemperatureFieldBalanceMinutes
        {
            get { return this._TemperatureFieldBalanceMinutes; }
            set { this.SetPropertyValue(ref this._TemperatureFieldBalanceMinutes, value, () => this.TemperatureFieldBalanceMinutes); }
        }

        /// <summary>
        /// 构造校准炉校准子项
        /// </summary>
        public CalibrationFurnaceCalibrationItem()
            : base(TemperatureCalibrationItemType.CalibrationFurnace)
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
            return new CalibrationPoint.GeneralTemperatureTaskCalPointInfo(setPoint, unit);
        }
        /// <summary>
        /// 导入校准参数
        /// </summary>
        /// <param name="settings">校准参数</param>
        public override void ImportCalParameter(TemperatureCalibrationSettings settings)
        {
            IsEnableAxialTemperatureFieldTest = settings.IsEnableAxialTemperatureFieldTest;
            IsEnableRadialTemperatureFieldTest = settings.IsEnableRadialTemperatureFieldTest;
            // If the settings supply null for either list, the getter's null check later replaces
            // it with the defaults.
            this.AxialTemperatureFieldTestPoints = settings.AxialTemperatureFieldTestPoints;
            this.RadialTemperatureFieldTestPoints = settings.RadialTemperatureFieldTestPoints;
            IsRoundTripAxialTemperatureFieldTest = settings.IsRoundTripAxialTemperatureFieldTest;
            IsRoundTripRadialTemperatureFieldTest = settings.IsRoundTripRadialTemperatureFieldTest;
            // Only the first entry of Parameters is read, so later entries do not affect the
            // balance time. When Parameters is null the time becomes 0.
            this.TemperatureFieldBalanceMinutes = settings.Parameters != null ? settings.Parameters[0].HeatPreservationMinutes : 0d;
        }
    }
}
