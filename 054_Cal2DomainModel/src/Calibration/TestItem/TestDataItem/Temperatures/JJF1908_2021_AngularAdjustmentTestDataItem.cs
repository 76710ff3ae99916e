/*
 * Holds one angular adjustment check as a value result item. StandardValueString and
 * DeviationValueString are entered as text, then parsed and rounded, and their difference becomes
 * Value, which the Judge delegate turns into Pass or UnPass. InitializeDecimalDigits should run
 * before Calculate because it sets the decimal places used by every rounding step. Without it,
 * DecimalDigits_T keeps the int default of zero and every value rounds to whole numbers.
 */
using System;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    [Serializable]
    public class JJF1908_2021_AngularAdjustmentTestDataItem : TestResultItemWithValue
    {
        double _StandardValue;
        /// <summary>
        /// 标准值
        /// </summary>
        public double StandardValue
        {
            get { return _StandardValue; }
            set { SetPropertyValue(ref _StandardValue, value, () => StandardValue); }
        }

        string _StandardValueString;
        /// <summary>
        /// 标准值
        /// </summary>
        public string StandardValueString
        {
            get { return _StandardValueString; }
            set { SetPropertyValue(ref _StandardValueString, value, () => StandardValueString); }
        }

        double _DeviationValue;
        /// <summary>
        /// 示值偏差
        /// </summary>
        public double DeviationValue
        {
            get { return _DeviationValue; }
            set { SetPropertyValue(ref _DeviationValue, value, () => DeviationValue); }
        }

        string _DeviationValueString;
        /// <summary>
        /// 示值偏差
        /// </summary>
        public string DeviationValueString
        {
            get { return _DeviationValueString; }
            set { SetPropertyValue(ref _DeviationValueString, value, () => DeviationValueString); }
        }

        string _ValueString;
        /// <summary>
        /// 结果
        /// </summary>
        public string ValueString
        {
            get { return _ValueString; }
            set { SetPropertyValue(ref _ValueString, value, () => ValueString); }
        }

        /// <summary>
        /// Decimal places used by every rounding in this item; only InitializeDecimalDigits assigns
        /// it.
        /// </summary>
        private int DecimalDigits_T;

        public JJF1908_2021_AngularAdjustmentTestDataItem(string code, string unit, double defaultValue,
            JudgeDelegate judgeMethod)
            : base(code, unit, defaultValue, judgeMethod)
        {
        }

        /// <summary>
        /// 初始化小数位数
        /// </summary>
        /// <param name="cmTCInfo">标准器信息</param>
        /// <param name="decimalDigits_T">被检温度计精度</param>
        public void InitializeDecimalDigits(BimetalThermometerInfo cmTCInfo, int decimalDigits_T)
        {
            // Both strings start at 25 formatted by DecimalDigitsRound.Round, so running Calculate
            // with no edits gives Value 0.
            double defaultValue = 25d;
            DecimalDigits_T = decimalDigits_T;

            //标准值
            this.StandardValueString = DecimalDigitsRound.Round(defaultValue, DecimalDigits_T);
            //示值偏差
            this.DeviationValueString = DecimalDigitsRound.Round(defaultValue, DecimalDigits_T);
        }
        
        public void Calculate()
        {
            // An unchecked item keeps its previous Value, ValueString and status.
            if (IsCheck)
            {
                // The strings are parsed first so that edits typed since the last run feed into
                // the difference.
                AssignmentData();
                // With one decimal place, a standard of 25.0 and a deviation value of 25.6 give
                // Value 0.6.
                Value = DecimalDigitsRound.RoundDouble(DeviationValue - StandardValue, DecimalDigits_T);
                ValueString = DecimalDigitsRound.Round(Value, DecimalDigits_T);
                // Judge receives the rounded difference, not the raw readings.
                TestItemStatus = Judge.Invoke(Value) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            }
        }
        private void AssignmentData()
        {
            double decimalTem;
            // A string that fails to parse leaves both its text and the numeric property
            // unchanged, so Calculate then uses the earlier number.
            if (double.TryParse(StandardValueString, out decimalTem))
            {
                StandardValue = DecimalDigitsRound.RoundDouble(decimalTem, DecimalDigits_T);
                // The text is written back in rounded form, so an entry of 25.64 with one decimal
                // place comes back as the rounded one-place value.
                StandardValueString = DecimalDigitsRound.Round(decimalTem, DecimalDigits_T);
            }
            if (double.TryParse(DeviationValueString, out decimalTem))
            {
                DeviationValue = DecimalDigitsRound.RoundDouble(decimalTem, DecimalDigits_T);
                DeviationValueString = DecimalDigitsRound.Round(decimalTem, DecimalDigits_T);
            }
        }
    }
}
