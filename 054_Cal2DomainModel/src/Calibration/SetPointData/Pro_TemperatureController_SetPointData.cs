/*
 * Holds a temperature controller calibration point as a list of single-cycle readings and derives
 * point-level results from them. Calculate checks that no ascending or descending UUT value is
 * NaN, then calculates each cycle in order. The GetThis… methods are separate steps that pick the
 * worst reading error, percentage error and hysteresis error across cycles by absolute value.
 * GetThisSetPointIsPassed judges the point from UUTValueError, so GetThisSetPintMaxValueError has
 * to run before it.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase;
namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class Pro_TemperatureController_SetPointData : Pro_SetPointData_Base
    {
        #region 构造器
        public Pro_TemperatureController_SetPointData()
        {
        }

        public Pro_TemperatureController_SetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            // Starts with an empty cycle list for the readings to be added to.
            SetPointDataList = new ObservableCollection<Pro_SingleCyclePointData_Base>();
        }
        #endregion

        public override bool Calculate()
        {
            if (ValidData())
            {
                // Stops at the first cycle whose Calculate returns false. Later cycles are left
                // uncalculated and the point reports false.
                foreach (Pro_SingleCyclePointData_Base singleCycleData in SetPointDataList)
                {
                    if (!(singleCycleData as Pro_TemperatureController_SingleCyclePointData).Calculate())
                    {
                        return false;
                    }
                }
                return true;
            }
            else
                return false;
        }

        public override bool ValidData()
        {
            List<Double> _NumberCollection = new List<double>();
            // Every entry must be a Pro_TemperatureController_SingleCyclePointData; an empty list
            // counts as valid.
            foreach (Pro_TemperatureController_SingleCyclePointData itemPointData in SetPointDataList)
            {
                _NumberCollection.Add(itemPointData.AscUUTValue);
                _NumberCollection.Add(itemPointData.DescUUTValue);
            }
            IsValidData = (!_NumberCollection.ContainNaN());
            return IsValidData.Value;
        }

        public void GetThisSetPintMaxValueError(int digit)
        {
            List<Double> _NumberCollection = new List<double>();
            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                _NumberCollection.Add(SetPointDataList[i].AscReadingError);
                _NumberCollection.Add(SetPointDataList[i].DescReadingError);
            }
            if (_NumberCollection.Count > 0)
            {

                // Ordering by magnitude keeps the sign of the worst error, so 0.4 and -0.7 give
                // -0.7. On equal magnitudes the earlier entry wins, which puts ascending before
                // descending within the same cycle.
                UUTValueError = _NumberCollection.OrderByDescending(t => Math.Abs(t)).First();

            }
            else
            {
                // No cycles means no error, marked as NaN.
                UUTValueError = double.NaN;
            }
        }
        public void GetThisPointMaxValueErrorPercent()
        {
            List<Double> _NumberCollection = new List<double>();
            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                _NumberCollection.Add(SetPointDataList[i].AscReadingErrorPercent);
                _NumberCollection.Add(SetPointDataList[i].DescReadingErrorPencent);
            }
            if (_NumberCollection.Count > 0)
            {

                // Largest percentage error by magnitude, sign kept, using the same selection as
                // the reading error.
                ThisSetPointMaxValueEoorPercent = _NumberCollection.OrderByDescending(t => Math.Abs(t)).First();
                // The display string always has two decimals, so -1.234 becomes "-1.23".
                ThisSetPointMaxValueEoorPercentStr = ThisSetPointMaxValueEoorPercent.ToString("F2");
            }
            else
            {
                ThisSetPointMaxValueEoorPercent = double.NaN;
                ThisSetPointMaxValueEoorPercentStr = "";
            }
        }
        public override void GetThisSetPointIsPassed(double baseError)
        {
            // A NaN error leaves Passed as it was rather than judging the point.
            if (double.IsNaN(UUTValueError))
            {

            }
            else if (Math.Abs(UUTValueError) > baseError)
            {
                // Only a magnitude strictly above baseError fails. With baseError 0.5, an error of
                // -0.5 passes and -0.51 fails.
                Passed = false;
            }
            else
            {
                Passed = true;
            }
        }
        /// <param name="digit"></param>
        public void GetThisSetPointMaxHysteresisError(int digit)
        {
            List<Double> _NumberCollection = new List<double>();
            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                _NumberCollection.Add(SetPointDataList[i].HysteresisError);
            }
            if (_NumberCollection.Count > 0)
            {

                // The hysteresis with the largest magnitude, sign kept; on a tie the earlier cycle
                // wins.
                UUTHysteresisError = _NumberCollection.OrderByDescending(t => Math.Abs(t)).First();

            }
            else
            {
                UUTHysteresisError = double.NaN;
            }
        }
    }
}
