/*
 * Result item for thermostatic bath stability, holding a reading deviation and a temperature
 * fluctuation. Each value is kept both as a number and as display text. ClearResult returns the
 * item to unchecked and not calibrated, with NaN numbers and empty strings.
 */
using System;

namespace Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.ThermostaticBath
{
    [Serializable]
    public class ThermostaticBathStabilityTestItem : TestResultItemBase
    {
        /// <summary>
        /// The code is passed to the base class as CalibrationItemCode.
        /// </summary>
        public ThermostaticBathStabilityTestItem(string code)
            : base(code)
        { }

        /// <summary>
        /// Starts at 0 until ClearResult runs; after ClearResult, NaN rather than 0 means no
        /// result.
        /// </summary>
        private double _StabilityDeviation;
        /// <summary>
        /// 读数偏差
        /// </summary>
        public double StabilityDeviation
        {
            get { return _StabilityDeviation; }
            set
            {
                SetPropertyValue(ref _StabilityDeviation, value, () => StabilityDeviation);
            }
        }
        /// <summary>
        /// Starts as null, while ClearResult leaves it as an empty string, so display code may meet
        /// either value.
        /// </summary>
        private string _StabilityDeviationString;

        /// <summary>
        /// 读数偏差
        /// </summary>
        public string StabilityDeviationString
        {
            get { return _StabilityDeviationString; }
            set
            {
                SetPropertyValue(ref _StabilityDeviationString, value, () => StabilityDeviationString);
            }
        }




        /// <summary>
        /// Stored separately from StabilityDeviation; the two are only reset together, in
        /// ClearResult.
        /// </summary>
        private double _TemperatureFluctuation;
        /// <summary>
        /// 温度波动
        /// </summary>
        public double TemperatureFluctuation
        {
            get { return _TemperatureFluctuation; }
            set
            {
                SetPropertyValue(ref _TemperatureFluctuation, value, () => TemperatureFluctuation);
            }
        }
        private string _TemperatureFluctuationString;

        /// <summary>
        /// 温度波动
        /// </summary>
        public string TemperatureFluctuationString
        {
            get { return _TemperatureFluctuationString; }
            set
            {
                SetPropertyValue(ref _TemperatureFluctuationString, value, () => TemperatureFluctuationString);
            }
        }
        public void ClearResult()
        {
            IsCheck = false;
            TestItemStatus = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration;
            // A chained assignment runs from right to left: TemperatureFluctuation is set to NaN
            // first, and then StabilityDeviation receives the same NaN. Their change notifications
            // are raised in that order.
            StabilityDeviation = TemperatureFluctuation = double.NaN;
            // Clears both strings the same way, with the fluctuation text set before the deviation
            // text.
            StabilityDeviationString = TemperatureFluctuationString = string.Empty;
        }
    }
}
