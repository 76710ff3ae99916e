/*
 * Holds the settings of a temperature indicator calibration item: a zero-correction error for
 * electromotive force, one for temperature, a continuous-collection switch and a standard
 * collection mode. It reports IndicatorPointCalibrationProcess as its single-point process and
 * creates general temperature points. Every setter notifies changes through SetPropertyValue.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;

namespace Cal2.DomainModel.Calibration.Profiles.Temperature
{
    /// <summary>
    /// 温度校准子项（温度指示表校准）
    /// </summary>
    [Serializable]
    public class TemperatureIndicatorCalibrationItem : TemperatureCalibrationItem
    {
        private PhysicalQuantity _ElectricalTolerance;//电动势修零误差
        private Cal2.MetrologyBase.Temperatures.Temperature _TemperatureTolerance;//温度修零误差
		/// <summary>
		/// Starts false until set.
		/// </summary>
		private bool _EnabledContinueCollection;
		/// <summary>
		/// Starts at STDCollectionMode.Default, so an item that is never configured uses that mode.
		/// </summary>
		private STDCollectionMode _STDCollectionMode = STDCollectionMode.Default;
		/// <summary>
		/// 获取单点校准方法
		/// </summary>
		public override string SinglePointCalibrationProcessMethod
		{
			get { return "IndicatorPointCalibrationProcess"; }
		}

		/// <summary>
		/// 构造温度指示表校准子项
		/// </summary>
		public TemperatureIndicatorCalibrationItem()
			: base(TemperatureCalibrationItemType.Indicator)
		{
		}

        /// <summary>
        /// 电动势修0误差
        /// </summary>
        public PhysicalQuantity ElectricalTolerance
		{
			get { return this._ElectricalTolerance; }
			set { this.SetPropertyValue(ref this._ElectricalTolerance, value, () => this.ElectricalTolerance); }
		}

        /// <summary>
        /// 温度修0误差
        /// </summary>
        public Cal2.MetrologyBase.Temperatures.Temperature TemperatureTolerance
		{
			get { return this._TemperatureTolerance; }
			set { this.SetPropertyValue(ref this._TemperatureTolerance, value, () => this.TemperatureTolerance); }
		}

		/// <summary>
		/// 使用连续采集数据
		/// </summary>
		public bool EnabledContinueCollection
		{
			get { return this._EnabledContinueCollection; }
			set { this.SetPropertyValue(ref this._EnabledContinueCollection, value, () => this.EnabledContinueCollection); }
		}

		/// <summary>
		/// 标准采集模式
		/// </summary>
		public STDCollectionMode STDCollectionMode
		{
			get { return this._STDCollectionMode; }
			set { this.SetPropertyValue(ref this._STDCollectionMode, value, () => this.STDCollectionMode); }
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
            // Only the two tolerances are imported. EnabledContinueCollection and
            // STDCollectionMode keep whatever values they already had.
            this.TemperatureTolerance = settings.TemperatureTolerance;
            this.ElectricalTolerance = settings.ElectricalTolerance;
        }
    }
}
