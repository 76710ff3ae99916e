/*
 * Aggregates the repeated measurement cycles of one sphygmomanometer check point, with one
 * RoundTripSphygmanometerSetPointData per cycle in SetPointDataList. Calculate first checks that
 * every cycle has a reference and a reading, and has each cycle compute its own error. It then
 * derives the tolerance, the largest reading error and the reading at it, the spread and mean of
 * the readings, and the pass flag. ClearTestData resets both the cycles and these results. The
 * indexer, CycleData1 to CycleData3 and GetSetPointData fetch a cycle by position and return null
 * past the end.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;
using NPOI.SS.Formula.Functions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class SphygmomanometerSetPointFinalResult : SetPointFinalResult
    {
        #region Properties

        private double _UUTValueAtMaxError;
        /// <summary>
        /// 被检件在受检点最大误差处的UUT示值
        /// </summary>
        public double UUTValueAtMaxError
        {
            get { return _UUTValueAtMaxError; }
            set { SetPropertyValue<double>(ref _UUTValueAtMaxError, value, "UUTValueAtMaxError"); }
        }

        private string _UUTValueAtMaxErrorString;
        /// <summary>
        /// 被检件在受检点最大误差处的UUT示值
        /// </summary>
        public string UUTValueAtMaxErrorString
        {
            get { return _UUTValueAtMaxErrorString; }
            set { _UUTValueAtMaxErrorString = value; }
        }

        private double _MaxDifference;
        /// <summary>
        /// 一个循环内的最大差值
        /// </summary>
        public double MaxDifference
        {
            get { return _MaxDifference; }
            set { SetPropertyValue<double>(ref _MaxDifference, value, "MaxDifference"); }
        }

        private string _MaxDifferenceString;
        public string MaxDifferenceString
        {
            get { return _MaxDifferenceString; }
            set { SetPropertyValue<string>(ref _MaxDifferenceString, value, "MaxDifferenceString"); }
        }

        private double _ToleranceOfReading;
        /// <summary>
        /// 示值误差最大允许差
        /// </summary>
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { SetPropertyValue<double>(ref _ToleranceOfReading, value, "ToleranceOfReading"); }
        }

        private string _ToleranceOfReadingString;
        /// <summary>
        /// 示值误差最大允许差
        /// </summary>
        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { SetPropertyValue<string>(ref _ToleranceOfReadingString, value, "ToleranceOfReadingString"); }
        }

        private ObservableCollection<RoundTripSphygmanometerSetPointData> _SetPointDataList;
        /// <summary>
        /// 数据集合
        /// </summary>
        public ObservableCollection<RoundTripSphygmanometerSetPointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue<ObservableCollection<RoundTripSphygmanometerSetPointData>>(ref _SetPointDataList, value, "SetPointDataList"); }
        }

        /// <summary>
        /// CycleData1 to CycleData3 read positions 0 to 2 and return null when the list holds fewer
        /// cycles.
        /// </summary>
        public RoundTripSphygmanometerSetPointData CycleData1
        {
            get { return GetSetPointData(0); }
        }

        public RoundTripSphygmanometerSetPointData CycleData2
        {
            get { return GetSetPointData(1); }
        }

        public RoundTripSphygmanometerSetPointData CycleData3
        {
            get { return GetSetPointData(2); }
        }

        #endregion

        /// <summary>
        /// The list starts empty, so Calculate returns false until cycles are added.
        /// </summary>
        public SphygmomanometerSetPointFinalResult(TestDataBase testdata)
        {
            TestData = testdata;
            SetPointDataList = new ObservableCollection<RoundTripSphygmanometerSetPointData>();
        }

        #region Calculate

        /// <summary>
        /// 计算测试结果
        /// </summary>
        public override bool Calculate()
        {
            // Results are reset to null first. An empty list therefore leaves both flags null,
            // while incomplete data leaves IsValidData false, as set by ValidData.
            Passed = IsValidData = null;
            if (SetPointDataList.Count == 0 || !ValidData())
            {
                return false;
            }

            foreach (var sp in SetPointDataList)
            {
                // Each cycle computes its own ReadingError before the maximum below reads it.
                sp.Calculate();
            }

            // The as-casts give null for other types, and both results are dereferenced below.
            // Calculate therefore needs a JJG270_2008_TestData whose UUTInfo is a
            // PressureGaugeInfo.
            JJG270_2008_TestData data = TestData as JJG270_2008_TestData;
            PressureGaugeInfo gaugeInfo = data.UUTInfo as PressureGaugeInfo;

            // The tolerance comes from the first cycle only and is applied to the largest error
            // over all cycles.
            ToleranceOfReading = data.GetSingleSetPointTolerance(this.CycleData1);
            ToleranceOfReadingString = "±" + DecimalDigitsRound.TailComplementZeroToCertainDigits(ToleranceOfReading, data.UUTDecimalDigits);

            MaxReadingError = PressureDataCalculator.GetAbsMaxValue(SetPointDataList.Select(pData => pData.ReadingError).ToList());
            MaxReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(MaxReadingError, this.TestData.UUTDecimalDigits);
            // Takes the reading of the first cycle whose ReadingError exactly equals
            // MaxReadingError. If none matches, FirstOrDefault yields 0.
            UUTValueAtMaxError = SetPointDataList.Where(pData => pData.ReadingError == MaxReadingError).Select(pData => pData.UUTValue).FirstOrDefault();
            UUTValueAtMaxErrorString = DecimalDigitsRound.RoundDataByResolution(UUTValueAtMaxError, gaugeInfo.Resolution, gaugeInfo.EstimatedAccuracy);
            // A NaN error or tolerance makes this comparison false, so the point fails.
            IsReadingErrorPass = Math.Abs(MaxReadingError) <= ToleranceOfReading;
            Passed = IsPass;

            var devUUTValue = new List<double>();
            devUUTValue.AddRange(SetPointDataList.Select(pData => pData.UUTValue).ToList());
            // Spread of the gauge readings across the cycles, e.g. 120.0, 120.5 and 119.5 give 1.0
            // before rounding to the gauge resolution. Max and Min throw on an empty list, so an
            // empty list returns early above.
            MaxDifference =  DecimalDigitsRound.RoundDoubleDataByResolution( devUUTValue.Max() - devUUTValue.Min() , gaugeInfo.Resolution, gaugeInfo.EstimatedAccuracy);
            MaxDifferenceString = DecimalDigitsRound.RoundDataByResolution(MaxDifference , gaugeInfo.Resolution, gaugeInfo.EstimatedAccuracy);

            // The mean of all cycle readings is also stored as AverageValueOfAscDescAverage; for
            // example, 120.0, 120.5 and 119.5 give 120.0.
            DescAverageValue = SetPointDataList.Average(t => t.UUTValue);
            DescAverageValueString = DecimalDigitsRound.Round(DescAverageValue, this.TestData.UUTDecimalDigits);

            AverageValueOfAscDescAverage = DescAverageValue;
            AverageValueOfAscDescAverageString = DecimalDigitsRound.Round(AverageValueOfAscDescAverage, this.TestData.UUTDecimalDigits);
            return true;
        }

        #endregion

        #region Clear

        /// <summary>
        /// 清除数据结果
        /// </summary>
        public override void ClearTestData()
        {
            // Clears the aggregate results first, then blanks each cycle's reference, reading,
            // flags, tolerance and error. The list keeps its entries.
            ClearResultData();
            foreach (RoundTripSphygmanometerSetPointData pData in SetPointDataList)
            {
                pData.RefValue = pData.UUTValue = double.NaN;
                pData.IsValidData = pData.Passed = false;
                pData.ToleranceOfReading = double.NaN;
                pData.ToleranceOfReadingString = string.Empty;
                pData.ReadingError = double.NaN;
            }
        }

        /// <summary>
        /// 清除数据结果
        /// </summary>
        override public void ClearResultData()
        {
            base.ClearResultData();
            Passed = IsValidData = null;
            AverageValueOfAscDescAverage = AscDescAverageDiffValue = DescAverageValue = AscAverageValue = MaxReadingError = double.NaN;
            AverageValueOfAscDescAverageString = AscDescAverageDiffValueString = DescAverageValueString = AscAverageValueString = MaxReadingErrorString = "";
        }
        #endregion

        #region ValidData

        /// <summary>
        /// 是否是有效的测试数据
        /// </summary>
        /// <returns></returns>
        public override bool ValidData()
        {
            // Gathers RefValue and UUTValue from every cycle, and both stores the outcome in
            // IsValidData and returns it.
            List<double> tempList = new List<double>();
            foreach (RoundTripSphygmanometerSetPointData sp in SetPointDataList)
            {
                tempList.Add(sp.RefValue);
                tempList.Add(sp.UUTValue);
            }
            IsValidData = !PressureDataCalculator.ContainNaN(tempList);
            return IsValidData.Value;
        }

        #endregion

        #region Method

        public RoundTripSphygmanometerSetPointData this[int cycleIndex]
        {
            get { return GetSetPointData(cycleIndex); }
        }

        /// <summary>
        /// 获得某个循环的结果数据
        /// </summary>
        /// <param name="cycleIndex">循环索引</param>
        /// <returns></returns>
        public RoundTripSphygmanometerSetPointData GetSetPointData(int cycleIndex)
        {
            // A missing list or an index at or past Count gives null. A negative index reaches the
            // collection indexer, which throws ArgumentOutOfRangeException.
            if (SetPointDataList == null || cycleIndex >= SetPointDataList.Count)
            {
                return null;
            }
            return SetPointDataList[cycleIndex];
        }

        #endregion

        public override bool IsPass
        {
            get 
            {
                // Only the reading-error check decides whether the point passes.
                return IsReadingErrorPass ? true : false;
            }
        }
    }
}
