/*
 * Holds the repeated ascending and descending UUT readings of one set point for a digital
 * indicator and turns them into results for that set point. ValidData and Calculate reject NaN
 * readings and then let each cycle compute its own errors. The Get methods pick the
 * largest-magnitude reading error, percentage error and hysteresis error across cycles.
 * GetThisSetPointIsPassed then judges the chosen reading error against a supplied limit. The Clear
 * methods reset readings to NaN and result flags so the set point can be evaluated afresh.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2Chart;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class Pro_DigitalIndicator_SetPointData : Pro_SetPointData_Base
    {
        public Pro_DigitalIndicator_SetPointData() { }

        public Pro_DigitalIndicator_SetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.SetPointDataList = new ObservableCollection<Pro_SingleCyclePointData_Base>();

        }
        /// <summary>
        /// Sets both UUT readings of every cycle to NaN, the three error flags to false, and Passed
        /// and IsValidData to null rather than false.
        /// </summary>
        public override void ClearResultData()
        {
            foreach (var item in this.SetPointDataList)
            {
                item.AscUUTValue = item.DescUUTValue = double.NaN;
            }
            IsStabilityErrorPass = IsReadingErrorPass = IsHysteresisErrorPass = false;
            Passed = IsValidData = null;
        }

        /// <summary>
        /// Extends ClearResultData by also resetting each cycle's own IsValidData and Passed; every
        /// item must be a Pro_DigitalIndicator_SingleCyclePointData, or the cast in the loop
        /// throws.
        /// </summary>
        public override void ClearTestData()
        {
            this.ClearResultData();
            foreach (Pro_DigitalIndicator_SingleCyclePointData point in this.SetPointDataList)
            {
                point.AscUUTValue = point.DescUUTValue = double.NaN;
                point.IsValidData = point.Passed = false;
            }
        }

        /// <summary>
        /// Returns false if any reading is NaN. Otherwise it runs every cycle's Calculate, carrying
        /// on past a failing cycle so the rest still compute, and returns false if any one failed.
        /// </summary>
        public override bool Calculate()
        {
            bool succeed = ValidData();

            if (succeed)
            {
                foreach (var item in this.SetPointDataList)
                {
                    if (!(item as Pro_DigitalIndicator_SingleCyclePointData).Calculate())
                        succeed = false;
                }
            }
            return succeed;
        }

        public override bool ValidData()
        {
            List<double> list = new List<double>();
            foreach (Pro_DigitalIndicator_SingleCyclePointData point in this.SetPointDataList)
            {
                list.Add(point.AscUUTValue);
                list.Add(point.DescUUTValue);
            }
            IsValidData = !PressureDataCalculator.ContainNaN(list);
            return (IsValidData.Value);
        }

        /// <summary>
        /// Stores in UUTValueError the reading error with the largest absolute value, ascending or
        /// descending from any cycle, keeping its sign; with no cycles it becomes NaN.
        /// </summary>
        public void GetThisSetPintMaxValueError(int digit)
        {
            List<double> _list = new List<double>();

            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                _list.Add(SetPointDataList[i].AscReadingError);
                _list.Add(SetPointDataList[i].DescReadingError);
            }
            if (_list.Count > 0)
            {
                // Example: errors of 0.3 and -0.5 give -0.5; among equal magnitudes the earlier
                // entry wins, since OrderByDescending keeps the input order for ties.
                UUTValueError = (_list.OrderByDescending(t => Math.Abs(t))).First();
            }
            else
            {
                UUTValueError = double.NaN;
            }
        }
        public void GetThisPointMaxValueErrorPercent()
        {
            List<double> _list = new List<double>();

            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                _list.Add(SetPointDataList[i].AscReadingErrorPercent);
                _list.Add(SetPointDataList[i].DescReadingErrorPencent);
            }
            if (_list.Count > 0)
            {
                // Same selection as for the reading error; the string always shows two decimals,
                // so -0.456 displays as -0.46.
                ThisSetPointMaxValueEoorPercent = (_list.OrderByDescending(t => Math.Abs(t))).First();
                ThisSetPointMaxValueEoorPercentStr = ThisSetPointMaxValueEoorPercent.ToString("F2");
            }
            else
            {
                ThisSetPointMaxValueEoorPercent = double.NaN;
                ThisSetPointMaxValueEoorPercentStr = "";
            }
        }

        /// <summary>
        /// A NaN error leaves Passed unchanged, and an error whose magnitude equals baseError still
        /// passes, e.g. -0.5 against 0.5.
        /// </summary>
        public override void GetThisSetPointIsPassed(double baseError)
        {
            if (double.IsNaN(this.UUTValueError))
            {
                return;
            }
            if (Math.Abs(this.UUTValueError) > baseError)
            {
                this.Passed = false;
            }
            else
            {
                this.Passed = true;
            }
        }

        /// <summary>
        /// Picks the cycle hysteresis error with the largest magnitude, sign kept, or NaN when
        /// there are no cycles.
        /// </summary>
        public void GetThisSetPointMaxHysteresisError(int digit)
        {
            List<double> _list = new List<double>();
            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                _list.Add(SetPointDataList[i].HysteresisError);
            }
            if (_list.Count > 0)
            {
                UUTHysteresisError = (_list.OrderByDescending(t => Math.Abs(t))).First();
            }
            else
            {
                UUTHysteresisError = double.NaN;
            }
        }
    }
}
