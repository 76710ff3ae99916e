/*
 * Holds a measurement recorder's readings at one switch set point and turns them into a set-point
 * error and a switching error. Each numeric result has a display string that its setter refreshes.
 * Calculate first runs each cycle's own Calculate, then averages the cycles' ascending and
 * descending readings. It compares the combined mean with TemperatureToEMF of the set point and
 * divides both differences by the value from GetDC. Both errors are checked against tolerances on
 * the test data, cast to Pro_JJG74_2005_TestData, and the outcome is written to Passed.
 */
namespace Cal2.DomainModel.Calibration.SetPointData
{
    using System;
    using System.Linq;
    using Cal2.Util;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    /// <summary>
    /// 测量记录仪针对设定点的数据。
    /// </summary>
    [Serializable]
    public class ProSwitch_MeasurementRecorder_SetPointData : ProSwitch_SetPointData_Base
    {
        /// <summary>
        /// Each double pairs with the string field after it; setting the double property also
        /// rewrites that string.
        /// </summary>
        private double _AscUUTAverageValue;
        private string _AscUUTAverageValueStr;
        private double _DescUUTAverageValue;
        private string _DescUUTAverageValueStr;
        private double _UUTAverageValue;
        private string _UUTAverageValueStr;

        public ProSwitch_MeasurementRecorder_SetPointData() { }

        public ProSwitch_MeasurementRecorder_SetPointData(TestData.TestDataBase testData, CalibrationPoint.CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            // The list starts empty; Calculate averages over it with Enumerable.Average, which
            // throws InvalidOperationException if no cycles were added.
            this.SetPointDataList = new System.Collections.ObjectModel.ObservableCollection<ProSwitch_SingleCyclePointData_Base>();
        }

        /// <summary>
        /// 升温过程中读数的平均值。
        /// </summary>
        public double AscUUTAverageValue
        {
            get { return _AscUUTAverageValue; }
            set
            {
                SetPropertyValue(ref _AscUUTAverageValue, value, () => AscUUTAverageValue);

                // NaN yields an empty string; any other value is formatted by
                // DecimalDigitsRound.Round to TestData.ReferenceDecimalDigits, so TestData must be
                // set before this setter runs.
                if (double.IsNaN(value))
                    AscUUTAverageValueStr = "";
                else
                    AscUUTAverageValueStr = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }

        /// <summary>
        /// 升温过程中读数平均值的字符串。
        /// </summary>
        public string AscUUTAverageValueStr
        {
            get { return _AscUUTAverageValueStr; }
            set
            {
                SetPropertyValue(ref _AscUUTAverageValueStr, value, () => AscUUTAverageValueStr);
            }
        }


        /// <summary>
        /// 降温过程中读数的平均值。
        /// </summary>
        public double DescUUTAverageValue
        {
            get { return _DescUUTAverageValue; }
            set
            {
                SetPropertyValue(ref _DescUUTAverageValue, value, () => DescUUTAverageValue);

                if (double.IsNaN(value))
                    DescUUTAverageValueStr = "";
                else
                    DescUUTAverageValueStr = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }

        /// <summary>
        /// 降温过程中读数平均值的字符串。
        /// </summary>
        public string DescUUTAverageValueStr
        {
            get { return _DescUUTAverageValueStr; }
            set
            {
                SetPropertyValue(ref _DescUUTAverageValueStr, value, () => DescUUTAverageValueStr);
            }
        }

        /// <summary>
        /// 平均值（升降温过程的读数综合平均值）。
        /// </summary>
        public double UUTAverageValue
        {
            get { return _UUTAverageValue; }
            set
            {
                SetPropertyValue(ref _UUTAverageValue, value, () => UUTAverageValue);

                // The combined mean is formatted with the same reference digits as the two
                // directional averages.
                if (double.IsNaN(value))
                    UUTAverageValueStr = "";
                else
                    UUTAverageValueStr = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }

        /// <summary>
        /// 平均值（升降温过程的读数综合平均值）的字符串。
        /// </summary>
        public string UUTAverageValueStr
        {
            get { return _UUTAverageValueStr; }
            set
            {
                SetPropertyValue(ref _UUTAverageValueStr, value, () => UUTAverageValueStr);
            }
        }

        public override bool Calculate()
        {
            bool result = true;
            // Every cycle is calculated even after one fails; a failure only turns the returned
            // value false and does not stop the error calculation below.
            foreach (ProSwitch_SingleCyclePointData_Base singleCyclePointData in SetPointDataList)
            {
                if (!singleCyclePointData.Calculate())
                    result = false;
            }

            Pro_MeasurementRecorderInfo measurementRecorderInfo = TestData.UUTInfo as Pro_MeasurementRecorderInfo;
            // dc is taken at the set point expressed in the recorder's InputSignalUnit, and it
            // divides both errors below.
            double dc = measurementRecorderInfo.GetDC(new MetrologyBase.Temperatures.Temperature(SetPoint, measurementRecorderInfo.InputSignalUnit));

            AscUUTAverageValue = SetPointDataList.Select(t => t.AscUUTValue).Average();
            DescUUTAverageValue = SetPointDataList.Select(t => t.DescUUTValue).Average();
            // Example with ReferenceDecimalDigits 2: an ascending mean of 10.20 and a descending
            // mean of 10.00 give 10.10.
            UUTAverageValue = DecimalDigitsRound.RoundDouble((AscUUTAverageValue + DescUUTAverageValue) / 2, TestData.ReferenceDecimalDigits);

            // The expected value is TemperatureToEMF(SetPoint) rounded to the reference digits;
            // continuing the example, an expected 10.05 and dc 0.04 give (10.10 - 10.05) / 0.04 =
            // 1.25 before rounding to UUTDecimalDigits.
            MaxSetPointError = ((UUTAverageValue - Math.Round(measurementRecorderInfo.TemperatureToEMF(SetPoint), TestData.ReferenceDecimalDigits)) / dc);
            MaxSetPointError = Math.Round(MaxSetPointError, TestData.UUTDecimalDigits);

            // The switching error is the ascending/descending gap over dc, so |10.20 - 10.00| /
            // 0.04 = 5 in the same example; Math.Abs keeps it non-negative.
            MaxSwitchError = Math.Abs(AscUUTAverageValue - DescUUTAverageValue) / dc;
            MaxSwitchError = Math.Round(MaxSwitchError, TestData.UUTDecimalDigits);

            // Any comparison with NaN is false, so a NaN error fails its check.
            IsSetPointErrorPassed = Math.Abs(MaxSetPointError) <= ((this.TestData as Cal2.DomainModel.Calibration.TestData.ProcessNew.Pro_JJG74_2005_TestData).ToleranceOfSetPoint);

            IsSwitchErrorPassed = Math.Abs(MaxSwitchError) <= ((this.TestData as Cal2.DomainModel.Calibration.TestData.ProcessNew.Pro_JJG74_2005_TestData).ToleranceOfSwitch);

            Passed = IsSetPointErrorPassed && IsSwitchErrorPassed;

            // The return value reflects only the cycle calculations; the tolerance outcome is
            // carried by Passed.
            return result;
        }
    }
}
