/*
 * Judges the indication error of a humidity sensor from its humidity points only. Calculate
 * assigns the data, reloads the test results and lets each point compute its indication. It then
 * turns the point verdicts into one status and, when the check fails, a message; temperature
 * points and the temperature result are left alone. It returns false when the item is unticked or
 * no builder is given, and true otherwise, whatever the verdict.
 */
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Text;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.JJF1076_2020_Transmitter
{
    /// <summary>
    /// [JJF1076-2020]湿度传感器示值误差检定项目
    /// </summary>
    [Serializable]
    public class HumiditySensor_IndicationTestItem : IndicationTestItemBase
    {
        #region 类属性
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(HumiditySensorSetPointData);
            }
        }
        #endregion

        #region 构造函数
        public HumiditySensor_IndicationTestItem(TestData.TestDataBase testData)
          : base(testData)
        {
        }
        #endregion

        #region 公共方法
        public override bool Calculate(StringBuilder noPassContentStringBuilder)
        {
            if (!IsCheck || noPassContentStringBuilder == null)
                return false;

            AssignmentData();
            InitializeTestResult();

            double maxError = 0;

            // A point fails the item only when Passed is exactly false; a null verdict does not
            // count as a failure.
            var isPointPassed = true;
            string currentHumidityTolerance = string.Empty;
            foreach (var point in HumiditySetPointDatas)
            {
                point.CalculateIndication();
                if (point.IndicationPoint.Passed == false)
                {
                    isPointPassed = false;
                }
                // Tracks the signed error with the largest magnitude together with that same
                // point's tolerance text. For errors 1.0 and -2.5, maxError becomes -2.5 and the
                // tolerance cited is the second point's.
                if (Math.Abs(maxError) < Math.Abs(point.HumidityIndicationError))
                {
                    maxError = point.HumidityIndicationError;
                    currentHumidityTolerance = point.IndicationPoint.HumidityTolerance.BindingString;
                }
            }
            // The tolerance text is set only when some point's error magnitude exceeds 0. If it
            // stays empty, this message is written only when humidity does not pass.
            if (!isPointPassed && string.IsNullOrEmpty(currentHumidityTolerance))
            {
                noPassContentStringBuilder.AppendLine("湿度示值误差检定不合格，允许误差不能为空!");
            }
            else if (!isPointPassed)
            {
                noPassContentStringBuilder.AppendLine("湿度示值误差检定不合格，允许误差为" + currentHumidityTolerance
                    + "%RH，最大误差为" + DecimalDigitsRound.Round(maxError, (TestData as ThermohygrometerTestData).HumidityDigits)
                  + "%RH");
            }
            // The status follows the point verdicts rather than maxError, because each point reads
            // its own tolerance.
            if (isPointPassed)
            {
                this.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                this.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
            }
            this.HumidityTestResult.Error = maxError;
            this.HumidityTestResult.ErrorStr = DecimalDigitsRound.Round(maxError, (TestData as ThermohygrometerTestData).HumidityDigits);
            this.HumidityTestResult.IsPass = isPointPassed;

            return true;
        }
        #endregion
    }
}
