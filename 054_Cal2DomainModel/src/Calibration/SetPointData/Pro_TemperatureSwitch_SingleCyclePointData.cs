/*
 * Holds the set and reset values measured for one temperature switch point, each kept as a number
 * and as a display string. AssignmentData parses the strings back into the numbers after the base
 * class assignment. ValidData requires both numbers to be present. Calculate performs no
 * computation and does not set Passed.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.Util;
using System;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// 测温 温度开关 数据类
    /// </summary>
    [Serializable]
    public class Pro_TemperatureSwitch_SingleCyclePointData : ProSwitch_SingleCyclePointData_Base
    {
        /// <summary>
        /// 定值点
        /// </summary>
        public double SetValue
        {
            get { return _SetValue; }
            set
            {
                // The stored value is rounded to TestData.UUTDecimalDigits, so TestData must be
                // set first; NaN clears the display string.
                SetPropertyValue(ref _SetValue, DecimalDigitsRound.RoundDouble(value, TestData.UUTDecimalDigits));
                if (double.IsNaN(value)) SetValueStr = "";
                else SetValueStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }
        private double _SetValue = double.NaN;

        /// <summary>
        /// 定值点
        /// </summary>
        public string SetValueStr
        {
            get { return _SetValueStr; }
            set { SetPropertyValue(ref _SetValueStr, value); }
        }
        private string _SetValueStr = string.Empty;

        /// <summary>
        /// 复位点
        /// </summary>
        public virtual double ResetValue
        {
            get { return _ResetValue; }
            set
            {
                // Unlike SetValue, this number is stored unrounded; only its display string is
                // rounded.
                SetPropertyValue(ref _ResetValue, value);
                if (double.IsNaN(value)) ResetValueStr = "";
                else ResetValueStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }
        private double _ResetValue = double.NaN;

        /// <summary>
        /// 复位点
        /// </summary>
        public string ResetValueStr
        {
            get { return _ResetValueStr; }
            set { SetPropertyValue(ref _ResetValueStr, value); }
        }
        private string _ResetValueStr = string.Empty;

        public Pro_TemperatureSwitch_SingleCyclePointData(TestDataBase testData)
            : base(testData)
        {
            this.TestData = testData;
        }

        public Pro_TemperatureSwitch_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.TestData = testData;
        }

        #region 重写方法集

        public override void AssignmentData()
        {
            base.AssignmentData();

            double temp = double.NaN;
            // A string that fails to parse, including an empty one, leaves the previous number
            // unchanged rather than resetting it to NaN. Parsing follows the current culture.
            if (double.TryParse(SetValueStr, out temp))
                SetValue = temp;

            if (double.TryParse(ResetValueStr, out temp))
                ResetValue = temp;
        }

        public override bool ValidData()
        {
            // Both values start as NaN and stay so until they are set or parsed, so a point that
            // lacks either reading is invalid.
            if (double.IsNaN(SetValue) || double.IsNaN(ResetValue))
            {
                return false;
            }
            return true;
        }

        public override bool Calculate()
        {
            // Always reports success and leaves Passed as it is.
            return true;
        }

        #endregion
    }
}
