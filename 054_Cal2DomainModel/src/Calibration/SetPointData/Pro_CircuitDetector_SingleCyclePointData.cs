/*
 * Extends the single-cycle set point data with an averaged reference value, an averaged UUT value,
 * a correction and the corrected UUT value, each with a rounded text twin. ValidData computes
 * these from the base's rising and falling readings, using both directions only when the test data
 * marks a round trip. The derived values therefore exist only after validation succeeds.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;


namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class Pro_CircuitDetector_SingleCyclePointData : Pro_SingleCyclePointData_Base
    {
        public Pro_CircuitDetector_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.TestData = testData;
        }

        public Pro_CircuitDetector_SingleCyclePointData(TestDataBase testData)
            : base(testData)
        {
            this.TestData = testData;
        }

        #region RefAverageValue
        private double _RefAverageValue = Double.NaN;
        /// <summary>
        /// 标准器平均值
        /// </summary>
        public double RefAverageValue
        {
            get { return _RefAverageValue; }
            set
            {
                SetPropertyValue(ref _RefAverageValue, value, "RefAverageValue");
                // Requires TestData to be a Pro_TestDataBase; the reference average rounds to its
                // TemperatureDigit, while the UUT-side values below round to UUTDecimalDigits.
                if (double.IsNaN(value)) RefAverageValueString = ""; else RefAverageValueString = Cal2.Util.DecimalDigitsRound.Round(value, (TestData as Pro_TestDataBase).TemperatureDigit);
            }
        }

        private string _RefAverageValueString;

        /// <summary>
        /// 标准器平均值（字符型）
        /// </summary>
        public string RefAverageValueString
        {
            get { return _RefAverageValueString; }
            set { SetPropertyValue(ref _RefAverageValueString, value, "RefAverageValueString"); }
        }
        #endregion

        #region UUTAverageValue
        private double _UUTAverageValue = Double.NaN;
        /// <summary>
        /// UUT平均值
        /// </summary>
        public double UUTAverageValue
        {
            get { return _UUTAverageValue; }
            set
            {
                SetPropertyValue(ref _UUTAverageValue, value, "UUTAverageValue");
                if (double.IsNaN(value)) UUTAverageValueString = ""; else UUTAverageValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        private string _UUTAverageValueString;

        /// <summary>
        /// UUT平均值（字符型） 
        /// </summary>
        public string UUTAverageValueString
        {
            get { return _UUTAverageValueString; }
            set { SetPropertyValue(ref _UUTAverageValueString, value, "UUTAverageValueString"); }
        }
        #endregion

        #region CorrectionValue
        /// <summary>
        /// Defaults to 0 rather than NaN, so UUTRealValue equals the UUT average until a correction
        /// is assigned; its text stays null until the first assignment.
        /// </summary>
        private double _CorrectionValue = 0;
        /// <summary>
        /// 修正值
        /// </summary>
        public double CorrectionValue
        {
            get { return _CorrectionValue; }
            set
            {
                SetPropertyValue(ref _CorrectionValue, value, "CorrectionValue");
                if (double.IsNaN(value)) CorrectionValueString = ""; else CorrectionValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        private string _CorrectionValueString;
        /// <summary>
        /// 修正值（字符型）
        /// </summary>
        public string CorrectionValueString
        {
            get { return _CorrectionValueString; }
            set { SetPropertyValue(ref _CorrectionValueString, value, "CorrectionValueString"); }
        }
        #endregion

        #region UUTRealValue
        private double _UUTRealValue = Double.NaN;
        /// <summary>
        /// UUT实际值
        /// </summary>
        public double UUTRealValue
        {
            get { return _UUTRealValue; }
            set
            {
                SetPropertyValue(ref _UUTRealValue, value, "UUTRealValue");
                if (double.IsNaN(value)) UUTRealValueString = ""; else UUTRealValueString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        private string _UUTRealValueString;
        /// <summary>
        /// UUT实际值（字符型）
        /// </summary>
        public string UUTRealValueString
        {
            get { return _UUTRealValueString; }
            set { SetPropertyValue(ref _UUTRealValueString, value, "UUTRealValueString"); }
        }
        #endregion


        /// <summary>
        /// 数据检验,
        /// </summary>
        /// <returns></returns>
        public override bool ValidData()
        {
            // Requires TestData to be a Pro_JJF1171_2007_TestData; with any other type the cast
            // yields null and reading IsRoundTrip throws.
            Pro_JJF1171_2007_TestData tData = TestData as Pro_JJF1171_2007_TestData;
            if (tData.IsRoundTrip)
            {
                // A round trip needs both UUT readings, but reference values are not checked, so a
                // NaN reference gives a NaN average and an empty text. For example, rising 10.2
                // and falling 10.4 give a UUT average of 10.3.
                if (double.IsNaN(AscUUTValue) || double.IsNaN(DescUUTValue)) return false;

                UUTAverageValue = (AscUUTValue + DescUUTValue) / 2.0;
                RefAverageValue = (AscRefValue + DescRefValue) / 2.0;
            }
            else
            {
                // One-way runs use the rising readings alone and ignore the falling ones.
                if (double.IsNaN(AscUUTValue)) return false;
                UUTAverageValue = AscUUTValue;
                RefAverageValue = AscRefValue;
            }

            // Worked case: an average of 10.3 with CorrectionValue -0.1 gives a real value of
            // 10.2; with the default correction of 0 it stays 10.3.
            UUTRealValue = UUTAverageValue + CorrectionValue;

            return true;
        }

        /// <summary>
        /// 清空检定数据
        /// </summary>
        public override void ClearTestData()
        {
            // The chained assignment runs each setter with NaN from right to left, blanking every
            // text twin. The reference setters also pass NaN through the EMF conversion when
            // UUTInfo is a temperature gauge, and CorrectionValue keeps its value.
            AscUUTValue = DescUUTValue = AscRefValue = DescRefValue = UUTAverageValue = RefAverageValue = UUTRealValue = double.NaN;
        }
    }
}
