/*
 * Result item for thermostatic bath uniformity. It holds the largest deviation found on the upper
 * plane, on the lower plane and across the working area, each as a number and as display text.
 * ClearResult resets the item to unchecked and not calibrated, and clears all six values together.
 */
using System;

namespace Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.ThermostaticBath
{
    [Serializable]
    public class ThermostaticBathUniformityTestItem : TestResultItemBase
    {
        /// <summary>
        /// The code is passed to the base class as CalibrationItemCode.
        /// </summary>
        public ThermostaticBathUniformityTestItem(string code)
            : base(code)
        { }


        /// <summary>
        /// Starts at 0; after ClearResult, NaN marks no result.
        /// </summary>
        private double _UpperPlaneMaxDeviation;
        /// <summary>
        /// 上平面最大偏差
        /// </summary>
        public double UpperPlaneMaxDeviation
        {
            get { return _UpperPlaneMaxDeviation; }
            set
            {
                SetPropertyValue(ref _UpperPlaneMaxDeviation, value, () => UpperPlaneMaxDeviation);
            }
        }
        /// <summary>
        /// Starts as null; after ClearResult it holds an empty string.
        /// </summary>
        private string _UpperPlaneMaxDeviationString;

        /// <summary>
        /// 上平面最大偏差
        /// </summary>
        public string UpperPlaneMaxDeviationString
        {
            get { return _UpperPlaneMaxDeviationString; }
            set
            {
                SetPropertyValue(ref _UpperPlaneMaxDeviationString, value, () => UpperPlaneMaxDeviationString);
            }
        }





        /// <summary>
        /// Kept independent of the upper-plane value; nothing in this class derives one from the
        /// other.
        /// </summary>
        private double _LowerPlaneMaxDeviation;
        /// <summary>
        /// 下平面最大偏差
        /// </summary>
        public double LowerPlaneMaxDeviation
        {
            get { return _LowerPlaneMaxDeviation; }
            set
            {
                SetPropertyValue(ref _LowerPlaneMaxDeviation, value, () => LowerPlaneMaxDeviation);
            }
        }
        private string _LowerPlaneMaxDeviationString;

        /// <summary>
        /// 下平面最大偏差
        /// </summary>
        public string LowerPlaneMaxDeviationString
        {
            get { return _LowerPlaneMaxDeviationString; }
            set
            {
                SetPropertyValue(ref _LowerPlaneMaxDeviationString, value, () => LowerPlaneMaxDeviationString);
            }
        }





        /// <summary>
        /// The member name is used as written; any data binding must match this exact spelling.
        /// </summary>
        private double _WorkingRangefMaxDeviation;
        /// <summary>
        /// 工作区域内最大偏差
        /// </summary>
        public double WorkingRangefMaxDeviation
        {
            get { return _WorkingRangefMaxDeviation; }
            set
            {
                SetPropertyValue(ref _WorkingRangefMaxDeviation, value, () => WorkingRangefMaxDeviation);
            }
        }
        /// <summary>
        /// Starts as null; after ClearResult it holds an empty string.
        /// </summary>
        private string _WorkingRangefMaxDeviationString;

        /// <summary>
        /// 工作区域内最大偏差
        /// </summary>
        public string WorkingRangefMaxDeviationString
        {
            get { return _WorkingRangefMaxDeviationString; }
            set
            {
                SetPropertyValue(ref _WorkingRangefMaxDeviationString, value, () => WorkingRangefMaxDeviationString);
            }
        }



        public void ClearResult()
        {
            // The check flag and status are reset first, so observers see a not-calibrated item
            // before its values change.
            IsCheck = false;
            TestItemStatus = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration;

            // The chain assigns from right to left, so the working-area value becomes NaN first
            // and the upper-plane value last.
            UpperPlaneMaxDeviation = LowerPlaneMaxDeviation = WorkingRangefMaxDeviation = double.NaN;
            // Same right-to-left order for the text values, each of which is set to an empty
            // string.
            UpperPlaneMaxDeviationString = LowerPlaneMaxDeviationString = WorkingRangefMaxDeviationString = string.Empty;
        }
    }
}
