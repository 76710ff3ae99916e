/*
 * Groups the measurement cycles of one set point of an RTD indicator calibration in
 * SetPointDataList and turns them into set point results. Calculate first checks that every cycle
 * has all four reference and reading values, then asks each cycle to compute its own errors. The
 * GetThis... methods then scan all cycles for the error, percentage error and hysteresis of
 * largest magnitude. GetThisSetPointIsPassed compares that maximum error with an allowed limit, so
 * it must run after GetThisSetPintMaxValueError. The clear methods reset every cycle's inputs to
 * NaN along with the set point's flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.MetrologyBase;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class RTDIndicator_SetPointData : Process_SetPoint_Base
    {
        #region Fields


        /// <summary>
        /// List order is cycle order: DataCycle1 to DataCycle3 read positions 0 to 2. This class
        /// never adds cycles itself.
        /// </summary>
        private ObservableCollection<RTDIndicator_SingleCyclePointData> _SetPointDataList;


        private double _ThisSetPointAscMaxErrorValue;



        /// <summary>
        /// Signed error with the largest magnitude over both directions of all cycles; NaN when the
        /// list is empty.
        /// </summary>
        private double _ThisSetPointMaxValueEoor;

        /// <summary>
        /// 当前设定点最大示值误差
        /// </summary>
        private string _ThisSetPointMaxValueEoorStr;

        private double _ThisSetPointMaxHysteresisError;

        /// <summary>
        /// 当前设定点示值最大回程误差
        /// </summary>
        private string _ThisSetPointMaxHysteresisStr;

        #endregion Fields

        #region Properties
        public ObservableCollection<RTDIndicator_SingleCyclePointData> SetPointDataList
        {
            get
            {
                return _SetPointDataList;
            }
            set
            {
                SetPropertyValue(ref _SetPointDataList, value, () => SetPointDataList);
            }
        }


        /// <summary>
        /// 第一圈数据
        /// </summary>
        public RTDIndicator_SingleCyclePointData DataCycle1
        {
            get { return GetSetPointData(0); }
        }
        /// <summary>
        /// 第二圈数据
        /// </summary>
        public RTDIndicator_SingleCyclePointData DataCycle2
        {
            get { return GetSetPointData(1); }
        }
        /// <summary>
        /// 第三圈数据
        /// </summary>
        public RTDIndicator_SingleCyclePointData DataCycle3
        {
            get { return GetSetPointData(2); }
        }

        /// <summary>
        /// Returns null for a null list or an index at or beyond Count, e.g. DataCycle3 on a list
        /// of two cycles; a negative index is not caught here and throws from the collection's
        /// indexer.
        /// </summary>
        public RTDIndicator_SingleCyclePointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null || !(cycleIndex < SetPointDataList.Count))
                return null;
            else
                return SetPointDataList[cycleIndex];
        }

        public double ThisSetPointAscMaxErrorValue
        {
            get { return _ThisSetPointAscMaxErrorValue; }
            set
            {
                SetPropertyValue(ref _ThisSetPointAscMaxErrorValue, value, () => ThisSetPointAscMaxErrorValue);

            }
        }

        /// <summary>
        /// 当前设定点最大示值误差
        /// </summary>
        public double ThisSetPointMaxValueEoor
        {
            get { return _ThisSetPointMaxValueEoor; }
            set
            {
                SetPropertyValue(ref _ThisSetPointMaxValueEoor, value, () => ThisSetPointMaxValueEoor);
            }
        }

        /// <summary>
        /// 当前设定点最大示值误差
        /// </summary>
        public string ThisSetPointMaxValueEoorStr
        {
            get { return _ThisSetPointMaxValueEoorStr; }
            set
            {
                SetPropertyValue(ref _ThisSetPointMaxValueEoorStr, value, () => ThisSetPointMaxValueEoorStr);
            }
        }

        /// <summary>
        /// 当前设定点示值最大回程误差
        /// </summary>
        public double ThisSetPointMaxHysteresisError
        {
            get { return _ThisSetPointMaxHysteresisError; }
            set
            {
                SetPropertyValue(ref _ThisSetPointMaxHysteresisError, value, () => ThisSetPointMaxHysteresisError);
            }
        }
        /// <summary>
        /// 当前设定点示值最大回程误差
        /// </summary>
        public string ThisSetPointMaxHysteresisErrorStr
        {
            get { return _ThisSetPointMaxHysteresisStr; }
            set
            {
                SetPropertyValue(ref _ThisSetPointMaxHysteresisStr, value, () => ThisSetPointMaxHysteresisErrorStr);
            }
        }

        #endregion Properties

        #region Ctor

        /// <summary>
        /// TestData is assigned before the list is created, and the list starts empty.
        /// </summary>
        public RTDIndicator_SetPointData(TestDataBase testdata)
        {
            TestData = testdata;
            SetPointDataList = new ObservableCollection<RTDIndicator_SingleCyclePointData>();
        }
        #endregion Ctor

        #region Methods
        public override void ClearResultData()
        {
            // Setting the values to NaN runs each cycle's setters, which also rebuild their
            // rounded strings.
            foreach (RTDIndicator_SingleCyclePointData SingleCyclePointData in SetPointDataList)
            {

                SingleCyclePointData.DescRefValue =
             SingleCyclePointData.DescUUTValue = SingleCyclePointData.AscRefValue = SingleCyclePointData.AscUUTValue = double.NaN;
            }
            // The set point's pass flags go to false, and Passed and IsValidData go to null,
            // meaning not yet judged.
            IsHysteresisErrorPass = IsStabilityErrorPass = IsReadingErrorPass = false;
            Passed = IsValidData = null;
        }

        public override void ClearTestData()
        {
            // Runs ClearResultData first, then clears the same values again and marks each cycle
            // as invalid and not passed.
            ClearResultData();
            foreach (RTDIndicator_SingleCyclePointData SingleCyclePointData in SetPointDataList)
            {

                SingleCyclePointData.AscUUTValue = SingleCyclePointData.DescUUTValue = double.NaN;
                SingleCyclePointData.DescRefValue = SingleCyclePointData.AscRefValue = double.NaN; ;
                SingleCyclePointData.IsValidData = SingleCyclePointData.Passed = false;
            }
        }
        public override bool Calculate()
        {
            // Validation covers all cycles at once, and cycles are calculated only if it passes. A
            // failing cycle turns the result false, but the loop continues, so later cycles are
            // still computed.
            bool result = ValidData();
            if (result)
            {
                foreach (RTDIndicator_SingleCyclePointData SingleCyclePointData in SetPointDataList)
                {
                    if (!SingleCyclePointData.Calculate())
                        result = false;
                }
            }
            return result;
        }

        public override bool ValidData()
        {
            List<double> testdatas = new List<double>();

            foreach (RTDIndicator_SingleCyclePointData SingleCyclePointData in SetPointDataList)
            {
                testdatas.Add(SingleCyclePointData.AscRefValue);
                testdatas.Add(SingleCyclePointData.DescRefValue);
                testdatas.Add(SingleCyclePointData.AscUUTValue);
                testdatas.Add(SingleCyclePointData.DescUUTValue);
            }
            // A single NaN anywhere, such as one missing descending reading, makes the whole set
            // point invalid; IsValidData keeps the outcome for later reads.
            IsValidData = !PressureDataCalculator.ContainNaN(testdatas);
            return IsValidData.Value;
        }

        /// <summary>
        /// 计算当前设定点最大示值误差
        /// </summary>
        public void GetThisSetPintMaxValueError(int digit)
        {

            List<double> valueEoorList = new List<double>();

            // Adds the ascending and then the descending error of each cycle, so two cycles give
            // four candidates.
            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                valueEoorList.Add(SetPointDataList[i].AscReadingError);
                valueEoorList.Add(SetPointDataList[i].DescReadingError);
            }
            if (valueEoorList.Count > 0)
            {

                // Sorting by magnitude keeps the sign of the winner: errors 0.4, -0.3, 0.2 and
                // -0.5 give -0.5. OrderByDescending is stable, so on equal magnitudes the earlier
                // entry wins, and NaN entries sort after every number.
                ThisSetPointMaxValueEoor = valueEoorList.OrderByDescending(t => Math.Abs(t)).First();
                ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
            }
            else
            {
                ThisSetPointMaxValueEoor = double.NaN;
                ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
            }
        }
        /// <summary>
        /// 计算当前设定点最大示值误差百分比
        /// </summary>
        public void GetThisPointMaxValueErrorPercent()
        {

            List<double> valueEoorList = new List<double>();

            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                valueEoorList.Add(SetPointDataList[i].AscReadingErrorPercent);
                valueEoorList.Add(SetPointDataList[i].DescReadingErrorPencent);
            }
            if (valueEoorList.Count > 0)
            {

                ThisSetPointMaxValueEoorPercent = valueEoorList.OrderByDescending(t => Math.Abs(t)).First();
                // Unlike the other two results, this string uses two fixed decimals instead of
                // DecimalDigitsRound, and an empty list gives an empty string.
                ThisSetPointMaxValueEoorPercentStr = ThisSetPointMaxValueEoorPercent.ToString("F2"); ;
            }
            else
            {
                ThisSetPointMaxValueEoorPercent = double.NaN;
                ThisSetPointMaxValueEoorPercentStr = "";
            }
        }


        /// <summary>
        /// 判断当前设定点是否合格
        /// </summary>
        public void GetThisSetPointIsPassed(double baseError)
        {
            // Returns without touching Passed when no maximum error exists, so any earlier verdict
            // stays.
            if (double.IsNaN(ThisSetPointMaxValueEoor))
            {
                return;
            }

            // Compares the magnitude, so -0.5 against a limit of 0.5 passes and -0.6 fails; a
            // value equal to the limit passes.
            if (Math.Abs(ThisSetPointMaxValueEoor) > baseError)
            {
                Passed = false;
            }
            else
            {
                Passed = true;
            }
        }
        /// <summary>
        /// 计算当前设定点最大回程误差
        /// </summary>
        public void GetThisSetPointMaxHysteresisError(int digit)
        {

            List<double> maxHysteresList = new List<double>();

            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                // Each cycle's hysteresis comes from Math.Abs, so the magnitude ordering here
                // simply picks the largest value.
                maxHysteresList.Add(SetPointDataList[i].HysterisisError);
            }
            if (maxHysteresList.Count > 0)
            {

                ThisSetPointMaxHysteresisError = maxHysteresList.OrderByDescending(t => Math.Abs(t)).First();
                ThisSetPointMaxHysteresisErrorStr = DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError, digit);
            }
            else
            {
                ThisSetPointMaxHysteresisError = double.NaN;
                ThisSetPointMaxHysteresisErrorStr = DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError, digit);
            }
        }

        #endregion Methods
    }
}
