/*
 * Judges dew-point indication and repeatability for a thermohygrometer. Calculate assigns the
 * data, reloads the test results, computes each temperature point's indication and verdict, and
 * stores the signed largest error in the temperature result. Humidity points get their indication
 * computed but do not affect any verdict. When the repeatability result is ticked and the profile
 * asks for more than one reading, each judged temperature point also gets a sample standard
 * deviation checked against its repeatability tolerance. The status is Pass only when indication
 * and, if it ran, repeatability both pass.
 */
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Linq;
using System.Text;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer
{
    [Serializable]
    public class JJG499_2021_IndictorTestItem : IndicationTestItemBase
    {
        #region 字段
        /// <summary>
        /// Separate result for the repeatability check. Calculate reads its IsCheck without a null
        /// check, so it must be assigned before Calculate runs.
        /// </summary>
        private TestResultItemWithError _TestItemOfRepeatabilityTestResult;
        #endregion

        #region 类属性
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(ThermohygrometerSetPointData);
            }
        }

        public TestResultItemWithError TestItemOfRepeatabilityTestResult
        {
            get
            {
                return _TestItemOfRepeatabilityTestResult;
            }

            set
            {
                SetPropertyValue(ref _TestItemOfRepeatabilityTestResult, value, () => TestItemOfRepeatabilityTestResult);
            }
        }

        #endregion

        #region 构造函数
        public JJG499_2021_IndictorTestItem(TestDataBase testData) : base(testData)
        {
        }
        #endregion

        #region 公共方法
        public override void InitializeTestResult()
        {
            base.InitializeTestResult();
        }

        /// <summary>
        /// An unticked item is always valid. Otherwise only the temperature binding collection is
        /// checked, and every element must be a ThermohygrometerSetPointData for the cast in the
        /// loop to succeed. Each point gets the item's TestData before its own check, and the first
        /// invalid point ends the scan with false.
        /// </summary>
        public override bool IsValidData()
        {
            if (!IsCheck)
                return true;

            if (TemperatureBindingCollection == null)
            {
                return false;
            }

            foreach (ThermohygrometerSetPointData point in TemperatureBindingCollection)
            {
                point.TestData = TestData;
                if (!point.ValidData())
                {
                    return false;
                }
            }

            return true;
        }

        public override Boolean Calculate(StringBuilder noPassContentStringBuilder)
        {
            if (!IsCheck || noPassContentStringBuilder == null)
                return false;

            AssignmentData();
            InitializeTestResult();
            double maxError = 0;

            bool isPassed = true;
            foreach (var point in TemperatureSetPointDatas)
            {
                point.CalculateIndication();
                if (point.IndicationPoint.Passed == false)
                    isPassed = false;
                // Keeps the signed error with the largest magnitude. A failed point need not be
                // the one recorded here, because verdicts come from each point's own Passed.
                if (Math.Abs(maxError) < Math.Abs(point.IndicationError))
                    maxError = point.IndicationError;
            }

            foreach (var point in HumiditySetPointDatas)
            {
                point.CalculateIndication();
            }

            // Labelled as a dew-point message, it uses the temperature tolerance, digits and unit.
            if (isPassed == false)
                noPassContentStringBuilder.AppendLine("露点示值误差检定不合格，允许误差为" + this.TemperatureTestResult.Tolerance.BindingString
                    + String.Format("{0}，最大误差为", ((TestData as ThermohygrometerTestData).UUTInfo as ThermohygrometerDUTInfo).TemperatureMeasureRange.Unit)
                    + DecimalDigitsRound.Round(maxError, (TestData as ThermohygrometerTestData).TemperatureDigits)
                    + String.Format("{0}", ((TestData as ThermohygrometerTestData).UUTInfo as ThermohygrometerDUTInfo).TemperatureMeasureRange.Unit));

            // The temperature result is final here. Later repeatability failures change point
            // verdicts and the item status, but not this result.
            this.TemperatureTestResult.Error = maxError;
            this.TemperatureTestResult.ErrorStr = DecimalDigitsRound.Round(maxError, (TestData as ThermohygrometerTestData).TemperatureDigits);
            this.TemperatureTestResult.IsPass = isPassed;

            #region 重复性误差计算
            // 此次检定是否合格
            bool isTestItemOfRepeatabilityTestResultPassed = true;

            // 最大重复性误差
            maxError = 0;

            // 重复性误差要求为固定允许误差的1/2
            if (TestItemOfRepeatabilityTestResult.IsCheck && ((TestData.Profile as ThermohygrometerCalibrationProfile).ReadingTimes > 1))
            {
                // The guard uses the profile's ReadingTimes, while the divisor below uses the
                // actual reading count. If the block is skipped, the flag stays true and
                // repeatability cannot fail the item.
                TestItemOfRepeatabilityTestResult.Tolerance.SetToleranceValue((this.TestData.UUTInfo as ThermohygrometerDUTInfo).FixedTemperatureToleranceValue / 2, (this.TestData as ThermohygrometerTestData).TemperatureDigits);

                // 计算每个设定值的重复性误差，并判断合格
                foreach (IndicationPointData point in this.TemperatureSetPointDatas)
                {
                    // Points without an indication verdict are skipped and keep their earlier
                    // repeatability error.
                    if (point.IndicationPoint.Passed == null)
                        continue;

                    // Sample standard deviation of the dew-point readings about their average,
                    // sqrt(Σ(x−mean)²/(n−1)). For readings 10.0, 10.2 and 10.4 the mean is 10.2
                    // and the squared deviations sum to 0.08. Dividing by 2 gives 0.04, so the
                    // result is 0.2. A single reading gives 0/0, which is NaN.
                    point.IndicationPoint.RepeatabilityError = Math.Pow(point.IndicationPoint.UUTReadingValues.Sum(t => Math.Pow(t.DewPointTemperature.Value - point.IndicationPoint.UUTAverageReadingValue.DewPointTemperature.Value, 2)) / ( point.IndicationPoint.UUTReadingValues.Count - 1), 0.5);

                    bool isPointPass = false;
                    // A NaN result leaves isPointPass false, so both that point and the
                    // repeatability check fail.
                    if (!double.IsNaN(point.IndicationPoint.RepeatabilityError))
                        isPointPass = point.IndicationPoint.RepeatabilityTolerance.IsPassed(point.IndicationPoint.RepeatabilityError);

                    // A repeatability failure also overwrites the point's indication verdict with
                    // false.
                    if (isPointPass == false)
                    {
                        point.IndicationPoint.Passed = false;
                        isTestItemOfRepeatabilityTestResultPassed = false;
                    }

                    // NaN never replaces maxError, because any comparison with NaN is false. Other
                    // values are non-negative, so this keeps the largest deviation.
                    if (Math.Abs(maxError) < Math.Abs(point.IndicationPoint.RepeatabilityError))
                        maxError = point.IndicationPoint.RepeatabilityError;
                }

                // Point verdicts above come from each point's RepeatabilityTolerance, while the
                // item Tolerance set above is the one quoted in the message.
                TestItemOfRepeatabilityTestResult.Error = maxError;
                TestItemOfRepeatabilityTestResult.ErrorStr = DecimalDigitsRound.Round(maxError, (TestData as ThermohygrometerTestData).TemperatureDigits);
                TestItemOfRepeatabilityTestResult.IsPass = isTestItemOfRepeatabilityTestResultPassed;
                if (isTestItemOfRepeatabilityTestResultPassed == false)
                    noPassContentStringBuilder.AppendLine("露点重复性误差检定不合格，允许误差为" + this.TestItemOfRepeatabilityTestResult.Tolerance.BindingString
                    + String.Format("{0}，最大误差为", ((TestData as ThermohygrometerTestData).UUTInfo as ThermohygrometerDUTInfo).TemperatureMeasureRange.Unit)
                    + DecimalDigitsRound.Round(maxError, (TestData as ThermohygrometerTestData).TemperatureDigits)
                    + String.Format("{0}", ((TestData as ThermohygrometerTestData).UUTInfo as ThermohygrometerDUTInfo).TemperatureMeasureRange.Unit));
            }
            #endregion

            // 判定仪器检定是否通过
            if (isPassed && isTestItemOfRepeatabilityTestResultPassed)
                TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            else
                TestItemStatus = CalibrationRecordTestItemStatus.UnPass;

            // Returns true whenever the calculation ran, regardless of the verdict.
            return true;
        }
        #endregion
    }
}
