/*
 * Thermal simulator calibration item that holds a collection of current points and the one
 * currently selected. The collection is built on first read from
 * ThermalSimulationCurrentPointInfo.GetAllCurrentPointData and passed to
 * SequencingService.SetCollectionSequence before it is returned. New calibration points are
 * ThermalSimulationCalPointInfo instances.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.Core.Services;
using System.Collections.ObjectModel;

namespace Cal2.DomainModel.Calibration.Profiles.Temperature
{
    /// <summary>
    /// 温度校准子项（热电模拟器校准）
    /// </summary>
    [Serializable]
    public class ThermalSimulationCalibrationItem : TemperatureCalibrationItem
    {
        private ObservableCollection<ThermalSimulationCurrentPointInfo> _CurrentPoints;//校准电流数据集合
        private ThermalSimulationCurrentPointInfo _SelectedCurrentCalPoint;//当前校准的热电流

        /// <summary>
        /// 获取单点校准方法
        /// </summary>
        public override string SinglePointCalibrationProcessMethod
        {
            get { return "ThermalSimulationPointCalibrationProcess"; }
        }

        /// <summary>
        /// 热电流点数据集合
        /// </summary>
        public ObservableCollection<ThermalSimulationCurrentPointInfo> CurrentPoints
        {
            get
            {
                // The null check runs on each read, so assigning null makes the next read rebuild
                // and resequence the full default set.
                if (this._CurrentPoints == null)
                {
                    this._CurrentPoints = ThermalSimulationCurrentPointInfo.GetAllCurrentPointData();
                    // Sequencing runs only for the lazily built default. A collection assigned
                    // through the setter is stored without this call.
                    SequencingService.SetCollectionSequence(_CurrentPoints);
                }
                return _CurrentPoints;
            }
            set
            {
                this.SetPropertyValue(ref this._CurrentPoints, value, () => this.CurrentPoints);
            }
        }

        /// <summary>
        /// 当前校准的热电流
        /// </summary>
        public ThermalSimulationCurrentPointInfo SelectedCurrentCalPoint
        {
            get { return this._SelectedCurrentCalPoint; }
            // The selection is independent of CurrentPoints; the setter does not check that the
            // value belongs to that collection.
            set { if (this.SetPropertyValue(ref this._SelectedCurrentCalPoint, value, () => this.SelectedCurrentCalPoint)) { } }
        }

        /// <summary>
        /// 构造热电模拟器校准子项
        /// </summary>
        public ThermalSimulationCalibrationItem()
            : base(TemperatureCalibrationItemType.ThermalSimulation)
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
            return new CalibrationPoint.ThermalSimulationCalPointInfo(setPoint, unit);
        }
       
    }
}
