/*
 * Holds the measured cycles for one calibration set point and turns them into validity, pass flags
 * and maximum errors. Each entry of SetPointDataList has ascending and descending reference and
 * unit-under-test readings, plus error values that this class reads but never computes. Calculate
 * clears the set-point verdict and returns the ValidData outcome. GetThisSetPointIsPassed then
 * marks each cycle against a limit and sets Passed from all cycles.
 * GetThisSetPointHysteresisIsPassed can only lower those cycle flags and reads them with .Value,
 * so it must run after GetThisSetPointIsPassed. The clear methods put readings back to NaN.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class FLOWTachometersVortexMeters_SetPointData : Process_SetPoint_Base
    {
        private ObservableCollection<FLOWTachometersVortexMeters_SingleCyclePointData> _SetPointDataList;
        /// <summary>
        /// Plain auto property, set directly rather than through SetPropertyValue like the other
        /// values.
        /// </summary>
        public double ThisSetPointValue { get; set; }

        /// <summary>
        /// One entry per measurement cycle, in cycle order, so index 0 is cycle 1. The constructor
        /// installs an empty collection. ClearResultData, ClearTestData, ValidData and the three
        /// maximum methods loop over it with no null check, so it must not be set to null.
        /// </summary>
        public ObservableCollection<FLOWTachometersVortexMeters_SingleCyclePointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set
            {
                this.SetPropertyValue<ObservableCollection<FLOWTachometersVortexMeters_SingleCyclePointData>>(ref _SetPointDataList, value, "SetPointDataList");
            }
        }

        /// <summary>
        /// Fixed positions over GetSetPointData: with only two cycles recorded, DataCycle3 returns
        /// null instead of throwing.
        /// </summary>
        public FLOWTachometersVortexMeters_SingleCyclePointData DataCycle1
        {
            get { return GetSetPointData(0); }
        }

        public FLOWTachometersVortexMeters_SingleCyclePointData DataCycle2
        {
            get { return GetSetPointData(1); }
        }

        public FLOWTachometersVortexMeters_SingleCyclePointData DataCycle3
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

        public FLOWTachometersVortexMeters_SetPointData(Cal2.DomainModel.Calibration.TestData.TestDataBase testdata)
        {
            this.TestData = testdata;
            SetPointDataList = new ObservableCollection<FLOWTachometersVortexMeters_SingleCyclePointData>();
        }

        /// <summary>
        /// Returns null for a missing list or for an index at or past the end, such as index 3 with
        /// three cycles. A negative index is not caught here and reaches the collection indexer,
        /// which throws ArgumentOutOfRangeException.
        /// </summary>
        public FLOWTachometersVortexMeters_SingleCyclePointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null)
                return null;
            if (cycleIndex >= SetPointDataList.Count)
                return null;
            return SetPointDataList[cycleIndex];
        }

        /// <summary>
        /// Sets all four readings of every cycle to NaN and lowers the three set-point result
        /// flags. The cycle IsValidData and Passed flags are left as they were.
        /// </summary>
        public override void ClearResultData()
        {
            foreach (FLOWTachometersVortexMeters_SingleCyclePointData data in SetPointDataList)
            {
                data.AscUUTValue = data.DescUUTValue = data.DescRefValue = data.AscRefValue = double.NaN;
            }
            IsHysteresisErrorPass = IsStabilityErrorPass = IsReadingErrorPass = false;
        }

        /// <summary>
        /// Runs ClearResultData first, then also sets each cycle's IsValidData and Passed to false,
        /// so a cleared cycle counts as failed in the All checks below.
        /// </summary>
        public override void ClearTestData()
        {
            ClearResultData();
            foreach (FLOWTachometersVortexMeters_SingleCyclePointData data in SetPointDataList)
            {
                data.AscUUTValue = data.DescUUTValue = data.DescRefValue = data.AscRefValue = double.NaN;
                data.IsValidData = data.Passed = false;
            }
        }

        /// <summary>
        /// Resets the set-point Passed and IsValidData to null before checking, so no verdict from
        /// an earlier run is left behind. The result is only the ValidData outcome, and no
        /// per-cycle error is calculated here.
        /// </summary>
        public override bool Calculate()
        {
            Passed = IsValidData = null;
            bool isValidData = ValidData();
            if (!isValidData)
                return false;
            return true;
        }

        public override bool ValidData()
        {
            // Collects four readings per cycle, so three cycles give twelve values. IsValidData is
            // the negation of PressureDataCalculator.ContainNaN over them, and it is read back
            // with .Value because it was just assigned.
            System.Collections.Generic.List<double> xList = new System.Collections.Generic.List<double>();
            foreach (FLOWTachometersVortexMeters_SingleCyclePointData data in SetPointDataList)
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
        /// 获取本设定点的误差绝对值最大的一组误差
        /// </summary>
        public void GetThisSetPintMaxValueError(int digit)
        {
            ThisSetPointMaxValueEoor = 0;
            // Stores the magnitude, so the sign is lost: errors of 0.3 and -0.5 give 0.5. With no
            // cycles the setting to 0 just before is kept.
            if (SetPointDataList.Count > 0)
                ThisSetPointMaxValueEoor = SetPointDataList.Max((t => Math.Abs(t.ReadingError)));
            // Only the string is rounded to digit decimals; the double keeps full precision.
            ThisSetPointMaxValueEoorStr = Util.DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
        }

        /// <summary>
        /// 判断误差是否合格
        /// </summary>
        public void GetThisSetPointIsPassed(double baseError)
        {
            // On an empty or missing list nothing is changed, so Passed keeps its earlier value,
            // such as the null left by Calculate.
            if (SetPointDataList == null || SetPointDataList.Count == 0)
                return;
            foreach (var setpoint in SetPointDataList)
            {
                // Strictly greater fails: with baseError 0.5, an error of -0.5 passes and -0.6
                // fails. A NaN error makes the comparison false, so that cycle is marked passed.
                if (Math.Abs(setpoint.ReadingError) > baseError)
                    setpoint.Passed = false;
                else
                    setpoint.Passed = true;
                
            }
            // GetValueOrDefault treats a null cycle flag as failed. Errors of 0.3 and -0.6 against
            // 0.5 give Passed false.
            Passed = SetPointDataList.All(t => t.Passed.GetValueOrDefault());
        }

        public void GetThisSetPointHysteresisIsPassed(double hysteresisError)
        {
            if (SetPointDataList == null || SetPointDataList.Count == 0)
                return;
            foreach (var setpoint in SetPointDataList)
            {
                // Can only lower a cycle's flag. With hysteresisError 0.2, a cycle at 0.25 fails
                // even if its reading error passed, while a cycle within the limit keeps its
                // earlier verdict. Passed.Value throws InvalidOperationException on a null flag,
                // so every cycle must already have been judged.
                if (Math.Abs(setpoint.HysterisisError) > hysteresisError)
                    setpoint.Passed = false;
                else
                    setpoint.Passed = setpoint.Passed.Value;
            }
            // The set-point verdict is rebuilt from the combined cycle flags and replaces the one
            // set by GetThisSetPointIsPassed.
            Passed = SetPointDataList.All(t => t.Passed.GetValueOrDefault());
        }

        public void GetThisSetPointMaxHysteresisError(int digit)
        {
            // One hysteresis value per cycle. The maximum is whatever
            // PressureDataCalculator.GetAbsMaxValue picks from them, and Util.DecimalDigitsRound
            // rounds the string to digit decimals.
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
                // With no cycles the value becomes NaN, and the string is whatever Round makes of
                // NaN.
                ThisSetPointMaxHysteresisError = Double.NaN;
                ThisSetPointMaxHysteresisErrorStr = Util.DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError, digit);
            }
        }


        public void GetThisPointMaxValueErrorPercent()
        {
            // Two percentages per cycle, ascending and descending, so three cycles give six
            // candidates.
            System.Collections.Generic.List<double> xList = new System.Collections.Generic.List<double>();
            for (int i = 0; i < this.SetPointDataList.Count; i++)
            {
                xList.Add(this.SetPointDataList[i].AscReadingErrorPercent);
                xList.Add(this.SetPointDataList[i].DescReadingErrorPencent);
            }
            if (xList.Count > 0)
            {
                ThisSetPointMaxValueEoorPercent = PressureDataCalculator.GetAbsMaxValue(xList);
                // F2 formats with two decimals in the current culture, so 1.5 becomes "1.50". The
                // empty case below gives an empty string rather than a formatted NaN.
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
