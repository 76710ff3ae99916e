/*
 * Holds the cycles for one calibration set point and derives validity, pass flags and maximum
 * errors from them. ValidData, the clear methods, the maximum reading error and the pass check use
 * only the ascending reference and unit-under-test fields of each cycle. The hysteresis and
 * percentage maxima still read each cycle's HysterisisError, AscReadingErrorPercent and
 * DescReadingErrorPencent. Calculate nulls the set-point verdict and returns the ValidData
 * outcome. GetThisSetPointIsPassed then judges each cycle against a limit and sets Passed from all
 * of them.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class FLOWVolumeTotalizers_SetPointData : Process_SetPoint_Base
    {
        private ObservableCollection<FLOWVolumeTotalizers_SingleCyclePointData> _SetPointDataList;
        /// <summary>
        /// Plain auto property, set directly rather than through SetPropertyValue like the other
        /// values.
        /// </summary>
        public double ThisSetPointValue { get; set; }

        /// <summary>
        /// Cycles in order, so index 0 is cycle 1. The constructor starts it empty. The clear,
        /// validity and maximum methods iterate it without a null check, so it must stay non-null.
        /// </summary>
        public ObservableCollection<FLOWVolumeTotalizers_SingleCyclePointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set
            {
                this.SetPropertyValue<ObservableCollection<FLOWVolumeTotalizers_SingleCyclePointData>>(ref _SetPointDataList, value, "SetPointDataList");
            }
        }

        /// <summary>
        /// Fixed positions over GetSetPointData: if fewer cycles exist, such as two when DataCycle3
        /// is read, the result is null.
        /// </summary>
        public FLOWVolumeTotalizers_SingleCyclePointData DataCycle1
        {
            get { return GetSetPointData(0); }
        }

        public FLOWVolumeTotalizers_SingleCyclePointData DataCycle2
        {
            get { return GetSetPointData(1); }
        }

        public FLOWVolumeTotalizers_SingleCyclePointData DataCycle3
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

        public FLOWVolumeTotalizers_SetPointData(Cal2.DomainModel.Calibration.TestData.TestDataBase testdata)
        {
            this.TestData = testdata;
            SetPointDataList = new ObservableCollection<FLOWVolumeTotalizers_SingleCyclePointData>();
        }

        /// <summary>
        /// Null for a missing list or an index at or past Count. A negative index goes on to the
        /// indexer, which throws ArgumentOutOfRangeException.
        /// </summary>
        public FLOWVolumeTotalizers_SingleCyclePointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null)
                return null;
            if (cycleIndex >= SetPointDataList.Count)
                return null;
            return SetPointDataList[cycleIndex];
        }

        /// <summary>
        /// Only the ascending pair is reset to NaN, the same two values ValidData checks. The three
        /// set-point flags are lowered, and each cycle's own flags are kept.
        /// </summary>
        public override void ClearResultData()
        {
            foreach (FLOWVolumeTotalizers_SingleCyclePointData data in SetPointDataList)
            {
                data.AscUUTValue = data.AscRefValue = double.NaN;
            }
            IsHysteresisErrorPass = IsStabilityErrorPass = IsReadingErrorPass = false;
        }

        /// <summary>
        /// After ClearResultData, each cycle's IsValidData and Passed become false, so every
        /// cleared cycle counts as failed if Passed is rebuilt.
        /// </summary>
        public override void ClearTestData()
        {
            ClearResultData();
            foreach (FLOWVolumeTotalizers_SingleCyclePointData data in SetPointDataList)
            {
                data.AscRefValue = data.AscUUTValue = double.NaN;
                data.IsValidData = data.Passed =  false;
            }
        }

        /// <summary>
        /// Nulling Passed and IsValidData first means a failed ValidData leaves no earlier verdict
        /// in place. No per-cycle calculation is done here.
        /// </summary>
        public override bool Calculate()
        {
            Passed = IsValidData = null;
            if (!ValidData())
                return false;
            return true;
        }

        public override bool ValidData()
        {
            // Two readings per cycle, reference then unit under test, so three cycles give six
            // values. IsValidData is the negation of PressureDataCalculator.ContainNaN over them.
            System.Collections.Generic.List<double> xList = new System.Collections.Generic.List<double>();
            foreach (FLOWVolumeTotalizers_SingleCyclePointData data in SetPointDataList)
            {
                xList.Add(data.AscRefValue);
                xList.Add(data.AscUUTValue);
            }
            IsValidData = !PressureDataCalculator.ContainNaN(xList);
            return IsValidData.Value;
        }

        /// <summary>
        /// 获取本设定点的误差绝对值最大的一组误差
        /// </summary>
        public void GetThisSetPintMaxValueError(int digit)
        {
            ThisSetPointMaxValueEoor = 0;
            // Sorts by magnitude but stores the signed value, unlike the tachometer version:
            // errors of 0.3 and -0.5 give -0.5. On an empty list the maximum is NaN.
            var orderSetpoints=
                SetPointDataList.OrderByDescending(data => Math.Abs(data.AscReadingError));
            // OrderByDescending is a stable sort, so on a tie in magnitude the earlier cycle wins.
            // Errors 0.5 then -0.5 give 0.5, while -0.5 then 0.5 give -0.5.
            ThisSetPointMaxValueEoor = orderSetpoints.Select(data => data.AscReadingError).DefaultIfEmpty(Double.NaN).First();
            // Only the string is rounded to digit decimals; the double keeps its full value.
            ThisSetPointMaxValueEoorStr = Util.DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
        }

        /// <summary>
        /// 判断误差是否合格
        /// </summary>
        public void GetThisSetPointIsPassed(double baseError)
        {
            // An empty or missing list returns at once, leaving Passed as it was, for example the
            // null set by Calculate.
            if (SetPointDataList == null || SetPointDataList.Count == 0)
                return;
            foreach (var setpoint in SetPointDataList)
            {
                // Judged on AscReadingError with a strict comparison: against 0.5, an error of 0.5
                // passes and 0.51 fails. A NaN error compares false and is marked passed.
                if (Math.Abs(setpoint.AscReadingError) > baseError)
                    setpoint.Passed = false;
                else
                    setpoint.Passed = true;
                
            }
            // GetValueOrDefault counts a null flag as failed, so Passed is true only when every
            // cycle was marked true above.
            Passed = SetPointDataList.All(t => t.Passed.GetValueOrDefault());
        }

        public void GetThisSetPointMaxHysteresisError(int digit)
        {
            // One hysteresis value per cycle. The pick is left to
            // PressureDataCalculator.GetAbsMaxValue, and the string is rounded to digit decimals.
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
                // No cycles give a NaN value, and the string is whatever Round returns for NaN.
                ThisSetPointMaxHysteresisError = Double.NaN;
                ThisSetPointMaxHysteresisErrorStr = Util.DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError, digit);
            }
        }


        public void GetThisPointMaxValueErrorPercent()
        {
            // Both the ascending and the descending percentage of each cycle go into the list, so
            // three cycles give six candidates.
            System.Collections.Generic.List<double> xList = new System.Collections.Generic.List<double>();
            for (int i = 0; i < this.SetPointDataList.Count; i++)
            {
                xList.Add(this.SetPointDataList[i].AscReadingErrorPercent);
                xList.Add(this.SetPointDataList[i].DescReadingErrorPencent);
            }
            if (xList.Count > 0)
            {
                ThisSetPointMaxValueEoorPercent = PressureDataCalculator.GetAbsMaxValue(xList);
                // F2 gives two decimals in the current culture, so 2.345678 becomes "2.35". The
                // empty branch below stores an empty string.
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
