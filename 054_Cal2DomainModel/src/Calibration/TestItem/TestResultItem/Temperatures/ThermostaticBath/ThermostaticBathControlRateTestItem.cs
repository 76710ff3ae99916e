/*
 * Result item for a thermostatic bath's temperature control rate. It stores one deviation as a
 * number and as display text, and ClearResult resets the item to unchecked with no result.
 */
using System;

namespace Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.ThermostaticBath
{
    [Serializable]
    public class ThermostaticBathControlRateTestItem : TestResultItemBase
    {
        /// <summary>
        /// The code is passed to the base class, where it becomes CalibrationItemCode for matching
        /// against configured items.
        /// </summary>
        public ThermostaticBathControlRateTestItem(string code)
            : base(code)
        { }


        /// <summary>
        /// Starts at 0, not NaN; only ClearResult sets the NaN that marks no result.
        /// </summary>
        private double _TemperatureControlRateDeviation;
        /// <summary>
        /// 控温速率偏差
        /// </summary>
        public double TemperatureControlRateDeviation
        {
            get { return _TemperatureControlRateDeviation; }
            set
            {
                SetPropertyValue(ref _TemperatureControlRateDeviation, value, () => TemperatureControlRateDeviation);
            }
        }
        /// <summary>
        /// Starts as null; ClearResult sets it to an empty string instead.
        /// </summary>
        private string _TemperatureControlRateDeviationString;

        /// <summary>
        /// 控温速率偏差
        /// </summary>
        public string TemperatureControlRateDeviationString
        {
            get { return _TemperatureControlRateDeviationString; }
            set
            {
                SetPropertyValue(ref _TemperatureControlRateDeviationString, value, () => TemperatureControlRateDeviationString);
            }
        }

        public void ClearResult()
        {
            // The check flag and status are reset before the values, so the item reads as not
            // calibrated before its numbers are cleared.
            IsCheck = false;
            TestItemStatus = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration;
            // NaN marks an absent result, unlike 0, which is a valid measured deviation.
            TemperatureControlRateDeviation = double.NaN;
            TemperatureControlRateDeviationString = string.Empty;
        }
    }
}
