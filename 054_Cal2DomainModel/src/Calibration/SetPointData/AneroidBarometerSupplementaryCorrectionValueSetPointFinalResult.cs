/*
 * Averages the supplementary-correction errors of one aneroid barometer check over its set-point
 * list and passes the average to the test data. Calculate runs each set point's own Calculate in
 * list order, sums their SupplementaryCorrectionBarometricError values and divides by the count.
 * The average's setter formats its display string through TestData, so TestData must be assigned
 * first, as the constructor does. ValidData and ClearTestData likewise act on every set point, and
 * the indexer reads the list without throwing on a bad index.
 */
using System;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData;
using System.Collections.ObjectModel;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class AneroidBarometerSupplementaryCorrectionValueSetPointFinalResult : SetPointFinalResult
    {
        /// <summary>
        /// Assigns TestData only; SetPointDataList stays null until a caller sets it, yet
        /// Calculate, ValidData and ClearTestData all enumerate it.
        /// </summary>
        public AneroidBarometerSupplementaryCorrectionValueSetPointFinalResult(TestDataBase testdata)
        {
            TestData = testdata;
        }

        /// <summary>
        /// 检定测试数据
        /// </summary>
        public new TestDataBase TestData
        {
            get { return base.TestData; }
            set { base.TestData = value; }
        }

        private ObservableCollection<AneroidBarometerSupplementaryCorrectionValueSetPointData> _SetPointDataList;

        /// <summary>
        /// 校准点集合，每一次检定为一个集合
        /// </summary>
        public ObservableCollection<AneroidBarometerSupplementaryCorrectionValueSetPointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue<ObservableCollection<AneroidBarometerSupplementaryCorrectionValueSetPointData>>(ref _SetPointDataList, value, () => SetPointDataList); }
        }
        /// <summary>
        /// 按索引获取对应的SetPointData
        /// </summary>
        /// <param name="cycleIndex"></param>
        /// <returns></returns>
        public AneroidBarometerSupplementaryCorrectionValueSetPointData GetSetPointData(int cycleIndex)
        {
            // Returns null instead of throwing when the list is missing or the index is outside
            // 0..Count-1, e.g. index 3 on a three-item list.
            if ((SetPointDataList == null)  || (cycleIndex < 0)  || (cycleIndex>= SetPointDataList.Count))
            {
                return null;
            }

            return SetPointDataList[cycleIndex];
        }

        public AneroidBarometerSupplementaryCorrectionValueSetPointData this[int cycleIndex]
        {
            get { return GetSetPointData(cycleIndex); }
        }


        private double _AverageSupplementaryCorrectionBarometricError = double.NaN; //  平均补充修正示值误差
        private string _AverageSupplementaryCorrectionBarometricErrorString = string.Empty;
        /// <summary>
        /// 平均补充修正示值误差，单位 kPa
        /// </summary>
        public double AverageSupplementaryCorrectionBarometricError
        {
            get { return _AverageSupplementaryCorrectionBarometricError; }
            set
            {
                // The string is formatted to the UUT's decimal digits before the number is stored,
                // so TestData must already be set.
                AverageSupplementaryCorrectionBarometricErrorString = TestData.DoubleValueToStringValue(value, TestData.UUTDecimalDigits);
                SetPropertyValue<double>(ref _AverageSupplementaryCorrectionBarometricError, value, () => AverageSupplementaryCorrectionBarometricError);
            }
        }

        public string AverageSupplementaryCorrectionBarometricErrorString
        {
            get { return _AverageSupplementaryCorrectionBarometricErrorString; }
            private set { SetPropertyValue<string>(ref _AverageSupplementaryCorrectionBarometricErrorString, value, () => AverageSupplementaryCorrectionBarometricErrorString); }
        }

        #region "IFinalResult"

        public override bool Calculate()
        {
            double avgError = 0;
            // The first set point whose Calculate fails stops the loop and returns false, leaving
            // the previous average in place; earlier set points keep their new results.
            foreach (var item in SetPointDataList)
            {
                if (!item.Calculate())
                {
                    return false;
                }
                avgError += item.SupplementaryCorrectionBarometricError;
            }

            // E.g. errors 0.02, 0.04 and 0.06 sum to 0.12, giving 0.04; an empty list gives 0/0,
            // which is NaN.
            AverageSupplementaryCorrectionBarometricError = avgError / SetPointDataList.Count;

            // Only the 2007 and 2024 test data types receive the average, the 2007 type tried
            // first; with any other type it stays only on this object.
            var testData = TestData as JJG272_2007_TestData;
            if (testData != null)
            {
                testData.SupplementaryCorrectionValue = AverageSupplementaryCorrectionBarometricError;
            }
            else
            {
                var testData2024 = TestData as JJG272_2024_TestData;
                if (testData2024 != null)
                {
                    testData2024.SupplementaryCorrectionValue = AverageSupplementaryCorrectionBarometricError;
                }
            }
            return true;
        }

        public override bool ValidData()
        {
            IsValidData = false;
            // All is true for an empty list and stops at the first set point that fails
            // validation.
            var result = SetPointDataList.All(d => d.ValidData());
            IsValidData = result;

            return result;
        }

        public override void ClearTestData()
        {
            foreach (AneroidBarometerSupplementaryCorrectionValueSetPointData setPointData in SetPointDataList)
            {
                setPointData.ClearTestData();
            }
            AverageSupplementaryCorrectionBarometricError = double.NaN;
            // Assigned after the NaN so the display string ends up empty whatever the formatter
            // returns for NaN.
            AverageSupplementaryCorrectionBarometricErrorString = string.Empty;
        }

        #endregion
    }
}
