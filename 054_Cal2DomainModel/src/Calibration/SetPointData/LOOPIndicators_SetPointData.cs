/*
 * Holds the cycles for one calibration set point with ascending and descending readings, validates
 * them, has each cycle calculate itself, and derives pass flags and maximum errors. Calculate
 * first runs ValidData over all four readings of every cycle, and only on success calls each
 * cycle's own Calculate. GetThisSetPointIsPassed judges each cycle's ReadingError against a limit.
 * GetThisSetPointHysteresisIsPassed can only lower those flags and reads them with .Value, so the
 * two must run in that order. The maximum methods gather per-cycle errors and leave the pick to
 * PressureDataCalculator.GetAbsMaxValue.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class LOOPIndicators_SetPointData : Process_SetPoint_Base
    {
        private ObservableCollection<LOOPIndicators_SingleCyclePointData> _SetPointDataList;
        /// <summary>
        /// 设定点值
        /// </summary>
        public double ThisSetPointValue { get; set; }

        /// <summary>
        /// Cycles in order, so index 0 is cycle 1. The clear, validity, calculation and maximum
        /// methods loop over it without a null check, so it must not be replaced by null.
        /// </summary>
        public ObservableCollection<LOOPIndicators_SingleCyclePointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { this.SetPropertyValue<ObservableCollection<LOOPIndicators_SingleCyclePointData>>(ref _SetPointDataList, value, "SetPointDataList"); }
        }

        /// <summary>
        /// Fixed positions over GetSetPointData: if only two cycles exist, DataCycle3 is null.
        /// </summary>
        public LOOPIndicators_SingleCyclePointData DataCycle1
        {
            get { return GetSetPointData(0); }
        }

        public LOOPIndicators_SingleCyclePointData DataCycle2
        {
            get { return GetSetPointData(1); }
        }

        public LOOPIndicators_SingleCyclePointData DataCycle3
        {
            get { return GetSetPointData(2); }
        }

        private double _ThisSetPointAscMaxErrorValue;

        public double ThisSetPointAscMaxErrorValue
        {
            get { return _ThisSetPointAscMaxErrorValue; }
            set
            {
                this.SetPropertyValue<double>(ref _ThisSetPointAscMaxErrorValue, value, "ThisSetPointAscMaxErrorValue");
            }
        }

        private double _ThisSetPointMaxValueEoor;

        public double ThisSetPointMaxValueEoor
        {
            get { return _ThisSetPointMaxValueEoor; }
            set
            {
                this.SetPropertyValue<double>(ref _ThisSetPointMaxValueEoor, value, "ThisSetPointMaxValueEoor");
            }
        }

        private string _ThisSetPointMaxValueEoorStr;

        public string ThisSetPointMaxValueEoorStr
        {
            get { return _ThisSetPointMaxValueEoorStr; }
            set
            {
                this.SetPropertyValue<string>(ref _ThisSetPointMaxValueEoorStr, value, "ThisSetPointMaxValueEoorStr");
            }
        }

        private double _ThisSetPointMaxHysteresisError;

        public double ThisSetPointMaxHysteresisError
        {
            get { return _ThisSetPointMaxHysteresisError; }
            set
            {
                this.SetPropertyValue<double>(ref _ThisSetPointMaxHysteresisError, value, "ThisSetPointMaxHysteresisError");
            }
        }

        private string _ThisSetPointMaxHysteresisStr;

        public string ThisSetPointMaxHysteresisErrorStr
        {
            get { return _ThisSetPointMaxHysteresisStr; }
            set
            {
                this.SetPropertyValue<string>(ref _ThisSetPointMaxHysteresisStr, value, "ThisSetPointMaxHysteresisErrorStr");
            }
        }

        /// <summary>
        /// TestData is stored on the base. The list starts empty, so loops over it run zero times
        /// instead of failing.
        /// </summary>
        public LOOPIndicators_SetPointData(Cal2.DomainModel.Calibration.TestData.TestDataBase testdata)
        {
            this.TestData = testdata;
            SetPointDataList = new ObservableCollection<LOOPIndicators_SingleCyclePointData>();
        }

        /// <summary>
        /// 清除结果数据(NaN)
        /// </summary>
        public override void ClearResultData()
        {
            // All four readings of every cycle become NaN, and the three set-point result flags
            // are lowered. Cycle pass flags stay as they were.
            foreach (LOOPIndicators_SingleCyclePointData data in SetPointDataList)
            {
                data.AscUUTValue = data.DescUUTValue = data.DescRefValue = data.AscRefValue = double.NaN;
            }
            IsHysteresisErrorPass = IsStabilityErrorPass = IsReadingErrorPass = false;
        }

        /// <summary>
        /// 清除实验数据
        /// </summary>
        public override void ClearTestData()
        {
            // After ClearResultData, each cycle's IsValidData and Passed are also set to false, so
            // a cleared cycle counts as failed when Passed is rebuilt.
            ClearResultData();
            foreach (LOOPIndicators_SingleCyclePointData data in SetPointDataList)
            {
                data.AscUUTValue = data.DescUUTValue = data.DescRefValue = data.AscRefValue = double.NaN;
                data.IsValidData = data.Passed = false;
            }
        }

        public override bool Calculate()
        {
            // Unlike the other set-point classes, this Calculate does not null Passed or
            // IsValidData first. When ValidData fails, no cycle is calculated and false is
            // returned.
            bool isValidData = ValidData();
            if (isValidData)
            {
                foreach (LOOPIndicators_SingleCyclePointData data in SetPointDataList)
                {
                    // The loop keeps going after a failed cycle, so every cycle is calculated, and
                    // one failure makes the result false. IsValidData keeps the ValidData outcome
                    // even then.
                    if (!data.Calculate())
                    {
                        isValidData = false;
                    }
                }
            }
            return isValidData;
        }

        public override bool ValidData()
        {
            // Four readings per cycle, so three cycles give twelve values. IsValidData is the
            // negation of PressureDataCalculator.ContainNaN over them and is read back with .Value
            // right after being set.
            System.Collections.Generic.List<double> xList = new System.Collections.Generic.List<double>();
            foreach (LOOPIndicators_SingleCyclePointData data in SetPointDataList)
            {
                xList.Add(data.AscRefValue);
                xList.Add(data.DescRefValue);
                xList.Add(data.AscUUTValue);
                xList.Add(data.DescUUTValue);
            }
            IsValidData = !PressureDataCalculator.ContainNaN(xList);
            return IsValidData.Value;
        }

        /// <summary>
        /// Null for a missing list or for an index at or past Count, such as 3 with three cycles. A
        /// negative index reaches the indexer and throws ArgumentOutOfRangeException.
        /// </summary>
        public LOOPIndicators_SingleCyclePointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null)
                return null;
            if (cycleIndex >= SetPointDataList.Count)
                return null;
            return SetPointDataList[cycleIndex];
        }

        /// <summary>
        /// 获取本设定点的误差绝对值最大的一组误差
        /// </summary>
        public void GetThisSetPintMaxValueError(int digit)
        {
            // Both the ascending and descending error of each cycle are candidates, so three
            // cycles give six. The pick is whatever GetAbsMaxValue returns, and the string is
            // rounded to digit decimals.
            System.Collections.Generic.List<double> xList = new System.Collections.Generic.List<double>();
            for (int i = 0; i < this.SetPointDataList.Count; i++)
            {
                xList.Add(this.SetPointDataList[i].AscReadingError);
                xList.Add(this.SetPointDataList[i].DescReadingError);
            }
            if (xList.Count > 0)
            {
                ThisSetPointMaxValueEoor = PressureDataCalculator.GetAbsMaxValue(xList);
                ThisSetPointMaxValueEoorStr = Util.DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
            }
            else
            {
                // No cycles give a NaN value, and the string is whatever Round makes of NaN.
                ThisSetPointMaxValueEoor = Double.NaN;
                ThisSetPointMaxValueEoorStr = Util.DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
            }
        }

        /// <summary>
        /// 判断误差是否合格
        /// </summary>
        public void GetThisSetPointIsPassed(double baseError)
        {
            // An empty or missing list returns without touching Passed or any cycle.
            if (SetPointDataList == null || SetPointDataList.Count == 0)
                return;
            foreach (var setpoint in SetPointDataList)
            {
                // The verdict uses each cycle's ReadingError, not the ascending and descending
                // errors gathered for the maximum above. With baseError 0.5, an error of -0.5
                // passes and -0.6 fails. A NaN error compares false and is marked passed.
                if (Math.Abs(setpoint.ReadingError) > baseError)
                    setpoint.Passed = false;
                else
                    setpoint.Passed = true;

            }
            // GetValueOrDefault treats a null flag as failed. Any single failing cycle makes the
            // set point fail.
            Passed = SetPointDataList.All(t => t.Passed.GetValueOrDefault());
        }

        public void GetThisSetPointHysteresisIsPassed(double hysteresisError)
        {
            if (SetPointDataList == null || SetPointDataList.Count == 0)
                return;
            foreach (var setpoint in SetPointDataList)
            {
                // With hysteresisError 0.2, a cycle at 0.25 fails even if its reading error
                // passed, and a cycle within the limit keeps its earlier flag. Passed.Value throws
                // InvalidOperationException if GetThisSetPointIsPassed has not set the flag.
                if (Math.Abs(setpoint.HysterisisError) > hysteresisError)
                    setpoint.Passed = false;
                else
                    setpoint.Passed = setpoint.Passed.Value;
            }
            // Rebuilt from the combined flags, this replaces the set-point verdict from the
            // reading check.
            Passed = SetPointDataList.All(t => t.Passed.GetValueOrDefault());
        }

        public void GetThisSetPointMaxHysteresisError(int digit)
        {
            // One hysteresis value per cycle, reduced by GetAbsMaxValue and rounded to digit
            // decimals for the string.
            System.Collections.Generic.List<double> xList = new System.Collections.Generic.List<double>();
            for (int i = 0; i < this.SetPointDataList.Count; i++)
            {
                xList.Add(this.SetPointDataList[i].HysterisisError);
            }
            if (xList.Count > 0)
            {
                ThisSetPointMaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(xList);
                ThisSetPointMaxHysteresisErrorStr = Util.DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError, digit);
            }
            else
            {
                ThisSetPointMaxHysteresisError = Double.NaN;
                ThisSetPointMaxHysteresisErrorStr = Util.DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError, digit);
            }
        }


        public void GetThisPointMaxValueErrorPercent()
        {
            // Ascending and descending percentages of each cycle are pooled, two per cycle.
            System.Collections.Generic.List<double> xList = new System.Collections.Generic.List<double>();
            for (int i = 0; i < this.SetPointDataList.Count; i++)
            {
                xList.Add(this.SetPointDataList[i].AscReadingErrorPercent);
                xList.Add(this.SetPointDataList[i].DescReadingErrorPencent);
            }
            if (xList.Count > 0)
            {
                ThisSetPointMaxValueEoorPercent = PressureDataCalculator.GetAbsMaxValue(xList);
                // F2 formats with two decimals in the current culture, so 0.5 becomes "0.50". With
                // no cycles the value is NaN and the string is empty.
                ThisSetPointMaxValueEoorPercentStr = ThisSetPointMaxValueEoorPercent.ToString("F2");
            }
            else
            {
                ThisSetPointMaxValueEoorPercent = Double.NaN;
                ThisSetPointMaxValueEoorPercentStr = "";
            }
        }


    }
}
