/*
 * Holds the results for one set point of a limit switch or alarm loop calibration, where each
 * cycle records the value at which the switch set and the value at which it reset. Each numeric
 * result has a paired string that its setter or the calculating method fills, rounded to a digit
 * count, so that bindings get both. The intended order is ValidData (called by Calculate),
 * Calculate, then GetThisSetPintMaxValueError, GetThisSetPintMaxDeadValue and
 * GetThisSetPintMinDeadValue, and last GetThisSetPointIsPassed. Each step reads fields the earlier
 * ones wrote, so calling them out of order judges stale or default values.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Linq.Expressions;
using System.Linq;


namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Serializable set-point record whose Type (High, Low or other) picks which cycle reading
    /// counts as the switching point, both per cycle and for the averages.
    /// </summary>
    [Serializable]
    public class LOOPLimitSwitchesAlarms_SetPointData : Process_SetPoint_Base
    {   
        /// <summary>
        /// TestData must be assigned here because the rounding setters below read
        /// TestData.UUTDecimalDigits; the cycle list starts empty and is filled elsewhere.
        /// </summary>
        public LOOPLimitSwitchesAlarms_SetPointData(TestDataBase testdata)
        {
            TestData = testdata;
            this.SetPointDataList = new ObservableCollection<LOOPLimitSwitchesAlarms_SingleCyclePointData>();           
        }

        private PressureSwitchSetPointControlType _Type = PressureSwitchSetPointControlType.High;
        public PressureSwitchSetPointControlType Type
        {
            // The getter returns the result of Parse on the stored ID, not the stored instance
            // itself, so every read gives what Parse yields for that ID.
            get { return PressureSwitchSetPointControlType.Parse(_Type.ID); }
            set { SetPropertyValue<PressureSwitchSetPointControlType>(ref _Type, value, "Type"); }
        }

        private double _MinSwitchingValue; 
        public double MinSwitchingValue
        {
            get { return _MinSwitchingValue; }
            set 
            { 
                // The number is stored and notified first, then the string follows: NaN gives an
                // empty string and any other value is rounded to the UUT's decimal digits, so
                // clearing with NaN blanks the display.
                SetPropertyValue(ref _MinSwitchingValue, value, () => MinSwitchingValue);
                if (double.IsNaN(value))
                    MinSwitchingValueStr = string.Empty;
                else
                    MinSwitchingValueStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
            }
        }
        private string _MinSwitchingValueStr;

        public string MinSwitchingValueStr
        {
            get { return _MinSwitchingValueStr; }
            set { SetPropertyValue(ref _MinSwitchingValueStr, value, () => MinSwitchingValueStr); }
        }
        private double _MaxSwitchingValue;

        public double MaxSwitchingValue
        {
            get { return _MaxSwitchingValue; }
            set
            {
                SetPropertyValue(ref _MaxSwitchingValue, value, () => MaxSwitchingValue);
                if (double.IsNaN(value))
                    MaxSwitchingValueStr = string.Empty;
                else
                    MaxSwitchingValueStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
            }
        }
        private string  _MaxSwitchingValueStr;

        public string MaxSwitchingValueStr
        {
            get { return _MaxSwitchingValueStr; }
            set { SetPropertyValue(ref _MaxSwitchingValueStr, value, () => MaxSwitchingValueStr); }
        }

        /// <summary>
        /// Plain auto-property, so unlike its neighbours it raises no change notification when set.
        /// </summary>
        public double ThisSetPointValue { get; set; }

        private double _SetValueAverage;

        public double SetValueAverage
        {
            get { return _SetValueAverage; }
            set
            {
                SetPropertyValue(ref _SetValueAverage, value, () => SetValueAverage);
                if (double.IsNaN(value))
                    SetValueAverageStr = string.Empty;
                else
                    SetValueAverageStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
            }
        }
        private string _SetValueAverageStr;

        public string SetValueAverageStr
        {
            get { return _SetValueAverageStr; }
            set { SetPropertyValue(ref _SetValueAverageStr, value, () => SetValueAverageStr); }
        }
        private double _ResetValueAverage;
        public double ResetValueAverage
        {
            get { return _ResetValueAverage; }
            set
            {
                SetPropertyValue(ref _ResetValueAverage, value, () => ResetValueAverage);
                if (double.IsNaN(value))
                    ResetValueAverageStr = string.Empty;
                else
                    ResetValueAverageStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
            }
        }

        private string _ResetValueAverageStr;

        public string ResetValueAverageStr
        {
            get { return _ResetValueAverageStr; }
            set { SetPropertyValue(ref _ResetValueAverageStr, value, () => ResetValueAverageStr); }
        }

        private ObservableCollection<LOOPLimitSwitchesAlarms_SingleCyclePointData> _SetPointDataList;

        /// <summary>
        /// Cycle entries are read by index through GetSetPointData, so the first three entries are
        /// the ones DataCycle1 to DataCycle3 expose.
        /// </summary>
        public ObservableCollection<LOOPLimitSwitchesAlarms_SingleCyclePointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue<ObservableCollection<LOOPLimitSwitchesAlarms_SingleCyclePointData>>(ref _SetPointDataList, value, "SetPointDataList"); }
        }

        public LOOPLimitSwitchesAlarms_SingleCyclePointData DataCycle1
        {
            get
            {
                // Index 0 is cycle 1; returns null rather than throwing when fewer cycles exist.
                return GetSetPointData(0);
            }
            
        }

        public LOOPLimitSwitchesAlarms_SingleCyclePointData DataCycle2
        {
            get
            {
                return GetSetPointData(1);
            }
        }

        public LOOPLimitSwitchesAlarms_SingleCyclePointData DataCycle3
        {
            get
            {
                return GetSetPointData(2);
            }
        }

        /// <summary>
        /// Returns null when the list is null or the index is at or beyond Count, which lets
        /// bindings to DataCycle2 or DataCycle3 show nothing for a one-cycle test.
        /// </summary>
        public LOOPLimitSwitchesAlarms_SingleCyclePointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null || cycleIndex >= SetPointDataList.Count)
                return null;
            else
            {
                return SetPointDataList[cycleIndex];
            }
        }

        private double _ThisSetPointMaxDeadValue;

        public double ThisSetPointMaxDeadValue
        {
            get { return _ThisSetPointMaxDeadValue; }
            set { SetPropertyValue<double>(ref _ThisSetPointMaxDeadValue, value, "ThisSetPointMaxDeadValue"); }
        }
        private string _ThisSetPointMaxDeadValueStr;

        public string ThisSetPointMaxDeadValueStr
        {
            get { return _ThisSetPointMaxDeadValueStr; }
            set { SetPropertyValue<string>(ref _ThisSetPointMaxDeadValueStr, value, "ThisSetPointMaxDeadValueStr"); }
        }

        private double _ThisSetPointMinDeadValue;

        public double ThisSetPointMinDeadValue
        {
            get { return _ThisSetPointMinDeadValue; }
            set { SetPropertyValue<double>(ref _ThisSetPointMinDeadValue, value, "ThisSetPointMinDeadValue"); }
        }
        private string _ThisSetPointMinDeadValueStr;

        public string ThisSetPointMinDeadValueStr
        {
            get { return _ThisSetPointMinDeadValueStr; }
            set { SetPropertyValue<string>(ref _ThisSetPointMinDeadValueStr, value, "ThisSetPointMinDeadValueStr"); }
        }

        double _ThisSetPointDeadError;

        /// <summary>
        /// Written only by GetThisSetPointIsPassed from GetMaxDeadError; its setter keeps the
        /// string in step like the others above.
        /// </summary>
        public double ThisSetPointDeadError
        {
            get { return _ThisSetPointDeadError; }
            set
            {
                SetPropertyValue(ref _ThisSetPointDeadError, value, () => ThisSetPointDeadError);
                if (double.IsNaN(value))
                    ThisSetPointDeadErrorStr = string.Empty;
                else
                    ThisSetPointDeadErrorStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
            }
        }

        private string _ThisSetPointDeadErrorStr;

        public string ThisSetPointDeadErrorStr
        {
            get { return _ThisSetPointDeadErrorStr; }
            set { SetPropertyValue(ref _ThisSetPointDeadErrorStr, value, () => ThisSetPointDeadErrorStr); }
        }

        double _ThisSetPointMaxValueEoor;

        public double ThisSetPointMaxValueEoor
        {
            get { return _ThisSetPointMaxValueEoor; }
            set { SetPropertyValue<double>(ref _ThisSetPointMaxValueEoor, value, "ThisSetPointMaxValueEoor"); }  
        }

        private string _ThisSetPointMaxValueEoorStr;

        public string ThisSetPointMaxValueEoorStr
        {
            get { return _ThisSetPointMaxValueEoorStr; }
            set { SetPropertyValue<string>(ref _ThisSetPointMaxValueEoorStr, value, "ThisSetPointMaxValueEoorStr"); }  
        }
    


        /// <summary>
        /// Clears the measured set and reset values of each cycle to NaN and drops the three error
        /// pass flags, which leaves the cycle list and its set points in place.
        /// </summary>
        public override void ClearResultData()
        {
            foreach (var setpiontdata in this.SetPointDataList)
            {
                setpiontdata.SetValue = setpiontdata.ResetValue = double.NaN;
            }

            IsHysteresisErrorPass = IsStabilityErrorPass = IsReadingErrorPass = false;
        }

        /// <summary>
        /// Does what ClearResultData does and also sets each cycle's IsValidData and Passed to
        /// false.
        /// </summary>
        public override void ClearTestData()
        {
            ClearResultData();
            foreach (var setpiontdata in this.SetPointDataList)
            {
                setpiontdata.SetValue = setpiontdata.ResetValue = double.NaN;
                setpiontdata.IsValidData = setpiontdata.Passed = false;
            }
        }

        public override bool Calculate()
        {
            // Passed and IsValidData are nulled first so a failed validation does not leave
            // results from an earlier run looking current.
            Passed = IsValidData = null;

            if (!ValidData())
            {
                return false;
            }

            foreach (var setpiontdata in this.SetPointDataList)
            {
                // High judges the set value, Low judges the reset value, and any other type keeps
                // whichever of the two deviations GetAbsMaxValue picks. Example for High: set
                // value 10.2 at set point 10.0 gives an error of 0.2.
                if(Type == PressureSwitchSetPointControlType.High)
                    setpiontdata.SetPointError = setpiontdata.SetValue - setpiontdata.SetPoint;
                else if(Type == PressureSwitchSetPointControlType.Low)
                    setpiontdata.SetPointError = setpiontdata.ResetValue - setpiontdata.SetPoint;
                else
                    setpiontdata.SetPointError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { setpiontdata.SetValue - setpiontdata.SetPoint, setpiontdata.ResetValue - setpiontdata.SetPoint });

                setpiontdata.SetPointErrorStr = DecimalDigitsRound.Round(setpiontdata.SetPointError, this.TestData.UUTDecimalDigits);
                // The dead band of a cycle is the unsigned gap between set and reset. Example: set
                // 10.2 and reset 9.7 give 0.5.
                setpiontdata.SetResetDiffValue = Math.Abs(setpiontdata.SetValue - setpiontdata.ResetValue);
                setpiontdata.SetResetDiffValueStr = DecimalDigitsRound.Round(setpiontdata.SetResetDiffValue, this.TestData.UUTDecimalDigits);
            }

            // The averages go through the rounding setters, so their strings update too;
            // GetThisSetPintMaxValueError needs these averages and reads them later.
            SetValueAverage = this.SetPointDataList.Average(t => t.SetValue);
            ResetValueAverage = this.SetPointDataList.Average(t => t.ResetValue);
            return true;
        }

        /// <summary>
        /// Collects both readings of every cycle and counts the data valid only when ContainNaN
        /// finds none, so a single unmeasured reading fails the whole set point.
        /// </summary>
        public override bool ValidData()
        {
            List<double> validdatalist = new List<double>();

            foreach (var setpiontdata in this.SetPointDataList)
            {
                validdatalist.Add(setpiontdata.SetValue);
                validdatalist.Add(setpiontdata.ResetValue);
            }

            IsValidData = !PressureDataCalculator.ContainNaN(validdatalist);

            return IsValidData.Value;
        }

        /// <summary>
        /// Repeats the per-cycle choice of Calculate on the averages instead of single readings.
        /// Example for Low: a reset average of 9.8 at set point 10.0 gives -0.2. The string uses
        /// the digit argument, not UUTDecimalDigits.
        /// </summary>
        public void GetThisSetPintMaxValueError(int digit)
        {
            if (Type == PressureSwitchSetPointControlType.High)
                ThisSetPointMaxValueEoor = SetValueAverage - SetPoint;
            else if (Type == PressureSwitchSetPointControlType.Low)
                ThisSetPointMaxValueEoor = ResetValueAverage - SetPoint;
             else
                ThisSetPointMaxValueEoor = PressureDataCalculator.GetAbsMaxValue(new List<double>() { SetValueAverage - SetPoint, ResetValueAverage - SetPoint });
            
            ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
        }

        /// <summary>
        /// Gathers every cycle's SetResetDiffValue, which Calculate must have filled, and keeps the
        /// value GetAbsMaxValue returns. An empty cycle list gives NaN, and the string is built
        /// from NaN too.
        /// </summary>
        public void GetThisSetPintMaxDeadValue(int digit)
        {
            List<double> deadvlaues = new List<double>();
            for (int i = 0; i < this.SetPointDataList.Count; i++)
            {
                deadvlaues.Add(this.SetPointDataList[i].SetResetDiffValue);
            }

            if (deadvlaues.Count > 0)
            {
                ThisSetPointMaxDeadValue = PressureDataCalculator.GetAbsMaxValue(deadvlaues);
                ThisSetPointMaxDeadValueStr = DecimalDigitsRound.Round(ThisSetPointMaxDeadValue, digit);
            }
            else
            {
                ThisSetPointMaxDeadValue = double.NaN;
                ThisSetPointMaxDeadValueStr = DecimalDigitsRound.Round(ThisSetPointMaxDeadValue, digit);
            }
        }

        /// <summary>
        /// Mirror of GetThisSetPintMaxDeadValue that keeps the value GetAbsMinValue returns.
        /// Example: dead bands 0.5, 0.4 and 0.45 feed GetAbsMinValue here and GetAbsMaxValue above.
        /// </summary>
        public void GetThisSetPintMinDeadValue(int digit)
        {
            List<double> deadvlaues = new List<double>();
            for (int i = 0; i < this.SetPointDataList.Count; i++)
            {
                deadvlaues.Add(this.SetPointDataList[i].SetResetDiffValue);
            }

            if (deadvlaues.Count > 0)
            {
                ThisSetPointMinDeadValue = PressureDataCalculator.GetAbsMinValue(deadvlaues);
                ThisSetPointMinDeadValueStr = DecimalDigitsRound.Round(ThisSetPointMinDeadValue, digit);
            }
            else
            {
                ThisSetPointMinDeadValue = double.NaN;
                ThisSetPointMinDeadValueStr = DecimalDigitsRound.Round(ThisSetPointMinDeadValue, digit);
            }
        }

        public void GetThisSetPointIsPassed(double baseError)
        {
            // The dead error is refreshed before the NaN check, so it updates even when Passed is
            // left unchanged.
            ThisSetPointDeadError = GetMaxDeadError();

            // With no maximum value error, Passed keeps whatever it held, which after Calculate is
            // null.
            if (double.IsNaN(ThisSetPointMaxValueEoor))
                return;
            else if (Math.Abs(ThisSetPointMaxValueEoor) > baseError)
            {
                Passed = false;
            }
            else
            {
                // Passes only when the whole dead band range lies inside the switching window.
                // Example: error 0.2 against baseError 0.25 and dead bands from 0.4 to 0.5 within
                // a 0.3 to 0.6 window pass. A NaN on either side makes the comparison false, so
                // the result is a fail.
                if (this.ThisSetPointMinDeadValue >= this.MinSwitchingValue && this.ThisSetPointMaxDeadValue <= this.MaxSwitchingValue)
                {
                    Passed = true;
                }
                else
                    Passed = false;
            }
        }

        /// <summary>
        /// Measures how far the smallest and largest dead bands fall outside the MinSwitchingValue
        /// to MaxSwitchingValue window, as zero inside it and signed outside it.
        /// </summary>
        public double GetMaxDeadError()
        {
            double resetDeadError = double.NaN;
            double setDeadError = double.NaN;
            // If either dead value is NaN, both errors stay NaN and that pair is what goes to
            // GetAbsMaxValue.
            if (!double.IsNaN(ThisSetPointMinDeadValue) && !double.IsNaN(ThisSetPointMaxDeadValue))
            {
                // Example: a window of 0.3 to 0.6 and a smallest dead band of 0.25 give -0.05.
                if (ThisSetPointMinDeadValue < MinSwitchingValue)
                    resetDeadError = ThisSetPointMinDeadValue - MinSwitchingValue;
                else if (ThisSetPointMinDeadValue > MaxSwitchingValue)
                    resetDeadError = ThisSetPointMinDeadValue - MaxSwitchingValue;
                else
                    resetDeadError = 0;

                if (ThisSetPointMaxDeadValue < MinSwitchingValue)
                    setDeadError = ThisSetPointMaxDeadValue - MinSwitchingValue;
                else if (ThisSetPointMaxDeadValue > MaxSwitchingValue)
                    setDeadError = ThisSetPointMaxDeadValue - MaxSwitchingValue;
                else
                    setDeadError = 0;
            }

            // Example: resetDeadError -0.05 and setDeadError 0 are both passed on, and the result
            // is the value GetAbsMaxValue picks from the two.
            return PressureDataCalculator.GetAbsMaxValue(new List<double>() { resetDeadError, setDeadError });
        }

    }
}
