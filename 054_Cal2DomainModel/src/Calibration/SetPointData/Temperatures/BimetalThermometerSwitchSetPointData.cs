/*
 * Judges a bimetal thermometer switch on top of the shared switch calculation. It reports a
 * repeatability error, which is the larger spread of the high and low switching readings, and
 * checks it against half of the set-point tolerance. The set-point error is checked against 1.5
 * times that tolerance. For a HighAndLow control, the upper and lower switching errors are also
 * computed, and the one with the larger magnitude is reported together with its own tolerance
 * range. Calculate runs ValidData and then base.Calculate before its own repeatability step, and
 * it stops at the first one that fails.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;

using Selbera.Domain.Thermology;
using Cal2.MetrologyBase;

using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class BimetalThermometerSwitchSetPointData : TemperatureSwitchSetPointDataBase
    {
        #region property

        private Boolean? _IsRepeatabilityErrorPassed;
        public Boolean? IsRepeatabilityErrorPassed
        {
            get { return _IsRepeatabilityErrorPassed; }
            set { SetPropertyValue(ref _IsRepeatabilityErrorPassed, value, "IsRepeatabilityErrorPassed"); }
        }

        private Double _RepeatabilityError;
        /// <summary>
        /// 切换值重复性误差，设置为弹跳差中big一项与small一项最大值
        /// </summary>
        public Double RepeatabilityError
        {
            get
            {
                return _RepeatabilityError;
            }
            set
            {
                // NaN stands for "no result" and is shown as an empty string, so a cleared value
                // displays blank rather than "NaN".
                if (double.IsNaN(value))
                    RepeatabilityErrorString = "";
                else
                    RepeatabilityErrorString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _RepeatabilityError, value, "RepeatabilityError");
            }
        }

        private String _RepeatabilityErrorString;
        public String RepeatabilityErrorString
        {
            get { return _RepeatabilityErrorString; }
            set { SetPropertyValue(ref _RepeatabilityErrorString, value, "RepeatabilityErrorString"); }
        }

        /// <summary>
        /// Created together with the object, so ClearResultData and Calculate can call into it
        /// without a null check.
        /// </summary>
        private ToleranceValue _ToleranceOfRepeatabilityError = new ToleranceValue();
        /// <summary>
        /// 设定值重复性误差容差
        /// </summary>
        public ToleranceValue ToleranceOfRepeatabilityError { get { return _ToleranceOfRepeatabilityError; } set { SetPropertyValue(ref _ToleranceOfRepeatabilityError, value, "ToleranceOfRepeatabilityError"); } }

        #endregion

        public BimetalThermometerSwitchSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testdata) :
            base(point, testdata)
        {
        }

        /// <summary>
        /// 清除结果数据
        /// </summary>
        public override void ClearResultData()
        {
            base.ClearResultData();

            // Setting the value through the property also blanks RepeatabilityErrorString.
            RepeatabilityError = double.NaN;
            ToleranceOfRepeatabilityError.ClearValue();
        }

        public override bool Calculate()
        {
            if (!ValidData())
            {
                return false;
            }

            if (!base.Calculate())
            {
                return false;
            }

            TemperatureRange temperatureRepeatabilityErrorTolerance = GetRepeatabilityTemperatureRange();
            // The tolerance is set up before the readings are checked, so it is shown even if no
            // repeatability error can be computed.
            ToleranceOfRepeatabilityError.SetSingleToleranceValue(temperatureRepeatabilityErrorTolerance, TestData.UUTDecimalDigits);

            //获取设定值重复性误差
            if (HighSwitchingValue != null && HighSwitchingValue.Count > 0 && LowSwitchingValue != null && LowSwitchingValue.Count > 0)
            {
                // Example: high readings 80.1, 80.4 and 80.2 give big 0.3, low readings 75.0 and
                // 75.5 give small 0.5, so RepeatabilityError is 0.5. Rounding to 7 places removes
                // floating-point noise such as 0.30000000000000426.
                var big = Math.Round((this.HighSwitchingValue.Max(t => t.Value)) - (this.HighSwitchingValue.Min(t => t.Value)), 7);
                var small = Math.Round((this.LowSwitchingValue.Max(t => t.Value)) - (this.LowSwitchingValue.Min(t => t.Value)), 7);
                this.RepeatabilityError = Math.Max(big, small);
            }

            //判断重复性误差状态显示
            Temperature temp2 = new Temperature(RepeatabilityError, TemperatureUnit.Parse(this.CalibrationPoint.Unit));
            IsRepeatabilityErrorPassed = temperatureRepeatabilityErrorTolerance.Contains_Span(temp2);
            return true;
        }

        /// <summary>
        /// 计算设定值误差,同时计算上切换值、下切换值误差,两个误差区间
        /// </summary>
        protected override void CalSetPointError()
        {
            var uutInfo = TestData.UUTInfo as TemperatureUUTInfo;
            var point = CalibrationPoint as TemperatureSwitchCalPointInfo;

            // This first result compares the differential average gap with the nominal set point
            // and judges it against the 1.5x range. The HighAndLow branch below may replace it.
            SetPointError = DecimalDigitsRound.RoundDouble(DifferentialAverageGap - CalibrationPoint.SetPoint, 7);
            IsSetPointErrorPassed = GetTemperatureRange().Contains_Span(new Temperature(SetPointError, TemperatureUnit.Parse(this.CalibrationPoint.Unit)));

            // Control types are matched by TypeName string and not by reference.
            if (point.ControlType.TypeName == TemperatureSwitchControlType.HighAndLow.TypeName)
            {
                this.HighSwitchingSetPointError = DecimalDigitsRound.RoundDouble(this.HighSwitchingValueAverage - point.UpperSetPoint, 7);
                this.LowSwitchingSetPointError = DecimalDigitsRound.RoundDouble(this.LowSwitchingValueAverage - point.LowerSetPoint, 7);
                // On a tie the lower error wins. Example: high error 0.8 and low error -1.2 give
                // |-1.2| > |0.8|, so SetPointError becomes -1.2 with LowerToleranceRange.
                if (Math.Abs(this.HighSwitchingSetPointError) > Math.Abs(this.LowSwitchingSetPointError))
                {
                    SetPointError = this.HighSwitchingSetPointError;
                    ToleranceOfSetPointError.SetToleranceValue(point.UpperToleranceRange, TestData.UUTDecimalDigits);
                }
                else
                {
                    SetPointError = this.LowSwitchingSetPointError;
                    ToleranceOfSetPointError.SetToleranceValue(point.LowerToleranceRange, TestData.UUTDecimalDigits);
                }

                // If either range is empty, the per-side flags are not set, and
                // IsSetPointErrorPassed keeps the judgment made earlier against the 1.5x range.
                if (!point.UpperToleranceRange.IsEmpty() && !point.LowerToleranceRange.IsEmpty())
                {
                    this.IsHighSetPointErrorPassed = point.UpperToleranceRange.Contains_Span(new Temperature(this.HighSwitchingSetPointError, TemperatureUnit.Parse(this.CalibrationPoint.Unit)));
                    this.IsLowSetPointErrorPassed = point.LowerToleranceRange.Contains_Span(new Temperature(this.LowSwitchingSetPointError, TemperatureUnit.Parse(this.CalibrationPoint.Unit)));
                    IsSetPointErrorPassed = (IsHighSetPointErrorPassed.Value && IsLowSetPointErrorPassed.Value) ? true : false;
                }
            }
        }

        /// <summary>
        /// 温度切换开关的定值误差采用1.5倍扩展不确定度进行判定
        /// </summary>
        /// <returns></returns>
        public override TemperatureRange GetTemperatureRange()
        {
            var uutInfo = TestData.UUTInfo as TemperatureUUTInfo;
            Temperature temp = new Temperature(this.CalibrationPoint.SetPoint, TemperatureUnit.Parse(this.CalibrationPoint.Unit));
            TemperatureRange tolerance = uutInfo.GetTolerance(temp);
            // Example: a UUT tolerance of -1.0 to +1.0 gives an accepted set-point error of -1.5
            // to +1.5, in the tolerance's own unit.
            TemperatureRange tempRange = new TemperatureRange(tolerance.Lower.Value * 1.5,
                tolerance.Upper.Value * 1.5, tolerance.Unit);//1.5倍扩展不确定度
            return tempRange;
        }

        /// <summary>对于温度开关器具，有的是判定设定值误差，有的是判定切换值误差（此时会有两个结果判定）</summary>
        public override TemperatureRange GetTemperatureRange2()
        {
            // The switching-value judgment uses the same 1.5x range as the set-point error.
            return GetTemperatureRange();
        }

        public virtual TemperatureRange GetRepeatabilityTemperatureRange()
        {
            TemperatureUUTInfo uutInfo = TestData.UUTInfo as TemperatureUUTInfo;
            Temperature temp = new Temperature(this.CalibrationPoint.SetPoint, TemperatureUnit.Parse(this.CalibrationPoint.Unit));
            TemperatureRange tolerance = uutInfo.GetTolerance(temp);
            // Example: a tolerance of -1.0 to +1.0 gives a repeatability limit of -0.5 to +0.5.
            // The method is virtual, so derived switch types can use a different rule.
            TemperatureRange tempRange = new TemperatureRange(tolerance.Lower.Value / 2,
                tolerance.Upper.Value / 2, tolerance.Unit);
            return tempRange;
        }
    }
}
