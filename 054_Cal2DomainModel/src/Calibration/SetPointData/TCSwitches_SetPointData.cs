using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Util;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Holds the set and reset readings of one set point for a thermocouple temperature switch,
    /// one entry per calibration cycle, and derives the largest set-point error, the dead-band
    /// range and a pass flag (as <see cref="RTDSwitches_SetPointData"/> does for RTD switches).
    /// </summary>
    [Serializable]
    public class TCSwitches_SetPointData : Process_SetPoint_Base
    {


        private ObservableCollection<TCSwitches_SingleCyclePointData> _SetPointDataList;

        public ObservableCollection<TCSwitches_SingleCyclePointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue(ref _SetPointDataList, value, "SetPointDataList"); }
        }


        public double ThisSetPointValue { get; set; }
        /// <summary>
        /// Returns null when the cycle has not been recorded. GetThisSetPointIsPassed reads
        /// DataCycle1 and needs at least one cycle.
        /// </summary>
        public TCSwitches_SingleCyclePointData DataCycle1
        {
            get { return this.GetSetPointData(0); }

        }

        public TCSwitches_SingleCyclePointData DataCycle2
        {
            get { return this.GetSetPointData(1); }

        }

        public TCSwitches_SingleCyclePointData DataCycle3
        {
            get { return this.GetSetPointData(2); }
        }

        private double _ThisSetPointMaxDeadValue;
        public double ThisSetPointMaxDeadValue
        {
            get { return _ThisSetPointMaxDeadValue; }
            set { SetPropertyValue(ref _ThisSetPointMaxDeadValue, value, "ThisSetPointMaxDeadValue"); }
        }

        private string _ThisSetPointMaxDeadValueStr;
        public string ThisSetPointMaxDeadValueStr
        {
            get { return _ThisSetPointMaxDeadValueStr; }
            set { SetPropertyValue(ref _ThisSetPointMaxDeadValueStr, value, "ThisSetPointMaxDeadValueStr"); }
        }

        private double _ThisSetPointMinDeadValue;
        public double ThisSetPointMinDeadValue
        {
            get { return _ThisSetPointMinDeadValue; }
            set { SetPropertyValue(ref _ThisSetPointMinDeadValue, value, "ThisSetPointMinDeadValue"); }
        }

        private string _ThisSetPointMinDeadValueStr;
        public string ThisSetPointMinDeadValueStr
        {
            get { return _ThisSetPointMinDeadValueStr; }
            set { SetPropertyValue(ref _ThisSetPointMinDeadValueStr, value, "ThisSetPointMinDeadValueStr"); }
        }


        private double _ThisSetPointMaxValueEoor;
        public double ThisSetPointMaxValueEoor
        {
            get { return _ThisSetPointMaxValueEoor; }
            set { SetPropertyValue(ref _ThisSetPointMaxValueEoor, value, "ThisSetPointMaxValueEoor"); }
        }

        private string _ThisSetPointMaxValueEoorStr;
        public string ThisSetPointMaxValueEoorStr
        {
            get { return _ThisSetPointMaxValueEoorStr; }
            set { SetPropertyValue(ref _ThisSetPointMaxValueEoorStr, value, "ThisSetPointMaxValueEoorStr"); }
        }

        public TCSwitches_SetPointData(Cal2.DomainModel.Calibration.TestData.TestDataBase testdata)
        {
            TestData = testdata;
            this.SetPointDataList = new ObservableCollection<TCSwitches_SingleCyclePointData>();
        }

        public TCSwitches_SingleCyclePointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null) return null;
            if (cycleIndex >= SetPointDataList.Count) return null;
            return SetPointDataList[cycleIndex];
        }


        /// <summary>
        /// Resets both switching readings to NaN, so ValidData fails until every cycle has a set
        /// and a reset value again.
        /// </summary>
        public override void ClearResultData()
        {
            foreach (var item in SetPointDataList)
            {
                item.SetValue = item.ResetValue = double.NaN;
            }
            IsReadingErrorPass = IsStabilityErrorPass = IsHysteresisErrorPass = false;
        }

        public override void ClearTestData()
        {
            ClearResultData();
            foreach (var item in this.SetPointDataList)
            {
                item.SetValue = item.ResetValue = double.NaN;
                // Passed is set to false and the same value is copied to IsValidData.
                item.IsValidData = item.Passed = (false);
            }
        }

        /// <summary>
        /// Clears Passed and IsValidData to null before checking, so a failed check leaves no
        /// result from a previous run. Only completeness is checked; the errors are worked out by
        /// the GetThisSetPint methods.
        /// </summary>
        public override bool Calculate()
        {
            Passed = IsValidData = null;
            if (!ValidData()) return false;
            return true;
        }

        /// <summary>
        /// Valid only when no cycle has a NaN set or reset value. An empty list is valid.
        /// </summary>
        public override bool ValidData()
        {
            var valueToBeValv = new List<double>();

            foreach (var item in SetPointDataList)
            {
                valueToBeValv.Add(item.SetValue);
                valueToBeValv.Add(item.ResetValue);

            }
            IsValidData = !valueToBeValv.ContainNaN();
            return IsValidData.Value;
        }

        /// <summary>
        /// Unlike the transmitter classes, this takes the signed maximum, not the largest
        /// magnitude: errors of -0.5 and 0.2 give 0.2.
        /// </summary>
        public void GetThisSetPintMaxValueError(int digit)
        {
            List<double> Source = new List<double>();

            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                Source.Add(SetPointDataList[i].SetPointError);
            }

            if (Source.Count > 0)
            {
                ThisSetPointMaxValueEoor = Source.Max();
                ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor,digit);
            }
            else
            {
                ThisSetPointMaxValueEoor = double.NaN;
                ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
            }

        }

        /// <summary>
        /// Largest and smallest set-minus-reset difference over the cycles give the dead band's
        /// range. With no cycles both are NaN.
        /// </summary>
        public  void GetThisSetPintMaxDeadValue(int digit)
        {
            List<double> Source = new List<double>();

            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                Source.Add(SetPointDataList[i].SetResetDiffValue);
            }

            if (Source.Count > 0)
            {
                ThisSetPointMaxDeadValue = Source.Max();
                ThisSetPointMaxDeadValueStr =DecimalDigitsRound.Round(ThisSetPointMaxDeadValue,digit);
            }
            else
            {
                ThisSetPointMaxDeadValue = double.NaN;
                ThisSetPointMaxDeadValueStr = DecimalDigitsRound.Round(ThisSetPointMaxDeadValue, digit);
            }
            
        }

        public void GetThisSetPintMinDeadValue(int digit)
        {
            List<double> Source = new List<double>();

            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                Source.Add(SetPointDataList[i].SetResetDiffValue);
            }

            if (Source.Count > 0)
            {
                ThisSetPointMinDeadValue = Source.Min();
                ThisSetPointMinDeadValueStr =DecimalDigitsRound.Round(ThisSetPointMinDeadValue,digit);
            }
            else
            {
                ThisSetPointMinDeadValue = double.NaN;
                ThisSetPointMinDeadValueStr = DecimalDigitsRound.Round(ThisSetPointMinDeadValue, digit);
            }
        }

        /// <summary>
        /// Needs GetThisSetPintMaxValueError and GetThisSetPintMinDeadValue to have run first. A
        /// NaN maximum error leaves Passed unchanged.
        /// </summary>
        public void GetThisSetPointIsPassed(double baseError)
        {
            if (double.IsNaN(this.ThisSetPointMaxValueEoor))
            {
            }
            else if (ThisSetPointMaxValueEoor > baseError)
            {
                Passed = false;
            }
			else if (Math.Abs(ThisSetPointMinDeadValue) < (DataCycle1.CalibrationPoint as Cal2.DomainModel.Calibration.CalibrationPoint.Pro_SwitchCalibrationPointInfo).DeadBandMax 
				&& Math.Abs(ThisSetPointMinDeadValue) > (DataCycle1.CalibrationPoint as Cal2.DomainModel.Calibration.CalibrationPoint.Pro_SwitchCalibrationPointInfo).DeadBandMin)
            {
                Passed = true;
            }
            else
            {
                Passed = false;
            }

        }
    }
}
