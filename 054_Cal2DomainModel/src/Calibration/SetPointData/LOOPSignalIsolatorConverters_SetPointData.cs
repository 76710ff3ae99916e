/*
 * Groups the per-cycle readings of one set point and turns them into set-point results. Each cycle
 * holds ascending and descending reference and device values. The clear methods reset those
 * readings to NaN, and Calculate lets each cycle compute its own errors only after ValidData
 * accepts the full set. The GetThis methods then read the per-cycle errors. They store the worst
 * reading, hysteresis and percent errors with display strings, and set per-cycle and overall
 * Passed flags. The hysteresis check only narrows the reading-error verdict, so it runs after
 * GetThisSetPointIsPassed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Util;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class LOOPSignalIsolatorConverters_SetPointData : Process_SetPoint_Base
    {

        
        /// <summary>
        /// Entries are read by position; DataCycle1 to DataCycle3 ask GetSetPointData for positions
        /// 0 to 2, so with two entries DataCycle3 is null.
        /// </summary>
        private ObservableCollection<LOOPSignalIsolatorConverters_SingleCyclePointData> _SetPointDataList;

        public ObservableCollection<LOOPSignalIsolatorConverters_SingleCyclePointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue(ref _SetPointDataList, value, "SetPointDataList"); }
        }

        public LOOPSignalIsolatorConverters_SingleCyclePointData DataCycle1
        {
            get { return this.GetSetPointData(0); }

        }

        public LOOPSignalIsolatorConverters_SingleCyclePointData DataCycle2
        {
            get { return this.GetSetPointData(1); }

        }

        public LOOPSignalIsolatorConverters_SingleCyclePointData DataCycle3
        {
            get { return this.GetSetPointData(2); }
        }

        private double _ThisSetPointAscMaxErrorValue;
        public double ThisSetPointAscMaxErrorValue
        {
            get { return _ThisSetPointAscMaxErrorValue; }
            set { SetPropertyValue(ref _ThisSetPointAscMaxErrorValue, value, "ThisSetPointAscMaxErrorValue"); }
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


        private double _ThisSetPointMaxHysteresisError;
        public double ThisSetPointMaxHysteresisError
        {
            get { return _ThisSetPointMaxHysteresisError; }
            set { SetPropertyValue(ref _ThisSetPointMaxHysteresisError, value, "ThisSetPointMaxHysteresisError"); }
        }

        private string _ThisSetPointMaxHysteresisStr;
        public string ThisSetPointMaxHysteresisErrorStr
        {
            get { return _ThisSetPointMaxHysteresisStr; }
            set { SetPropertyValue(ref _ThisSetPointMaxHysteresisStr, value, "ThisSetPointMaxHysteresisErrorStr"); }
        }

        /// <summary>
        /// Starts with an empty list rather than null, so the clear, validate and max methods can
        /// iterate at once and the DataCycle getters return null until entries are added.
        /// </summary>
        public LOOPSignalIsolatorConverters_SetPointData(Cal2.DomainModel.Calibration.TestData.TestDataBase testdata)
        {
            TestData = testdata;
            this.SetPointDataList = new ObservableCollection<LOOPSignalIsolatorConverters_SingleCyclePointData>();
        }

        
        /// <summary>
        /// Sets all four readings of every cycle to NaN and the three error-pass flags to false;
        /// each cycle's Passed and IsValidData are left as they were.
        /// </summary>
        public override void ClearResultData()
        {
            foreach (var item in SetPointDataList)
            {
                item.DescRefValue = item.AscRefValue = item.DescUUTValue = item.AscUUTValue = double.NaN;
            }
           
            IsReadingErrorPass = IsStabilityErrorPass = IsHysteresisErrorPass = false;
        }

        public override void ClearTestData()
        {
            // Relies on ClearResultData for the set-point flags, then also resets each cycle's
            // IsValidData and Passed to false.
            ClearResultData();
            foreach (var item in this.SetPointDataList)
            {
                item.AscUUTValue = item.DescUUTValue = double.NaN;
                item.DescRefValue = item.AscRefValue = double.NaN;
                item.IsValidData = item.Passed = false;
            }
            


        }

        public override bool Calculate()
        {
            // Per-cycle Calculate runs only when ValidData accepts every reading; otherwise the
            // result is false and no cycle is touched.
            var IsCalculateSucceeded = ValidData();
            if(IsCalculateSucceeded)
            {
                // The loop does not stop at a failure: with three cycles where the second fails,
                // the first and third still compute and the result is false.
                foreach (var item in SetPointDataList)
                {
                    if (!item.Calculate())
                        IsCalculateSucceeded = false;
                }
            }


            return IsCalculateSucceeded;

        }

        public override bool ValidData()
        {
            // Four readings per cycle, so three cycles give twelve values; IsValidData stores the
            // negation of ContainNaN over them and is also returned.
            var valueToBeValv=new List<double>();

            foreach (var item in SetPointDataList)
            {
                valueToBeValv.Add(item.AscRefValue);
                valueToBeValv.Add(item.DescRefValue);
                valueToBeValv.Add(item.AscUUTValue);
                valueToBeValv.Add(item.DescUUTValue);
            }
            IsValidData = !valueToBeValv.ContainNaN();
            return IsValidData.Value;
        }


        public LOOPSignalIsolatorConverters_SingleCyclePointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null) return null;
            if (cycleIndex >=SetPointDataList.Count) return null;
            return SetPointDataList[cycleIndex];
        }

        /// <summary>
        /// Pools the ascending and descending reading errors, two per cycle, and stores
        /// GetAbsMaxValue of the pool with a string rounded to digit places; with no cycles the
        /// value becomes NaN and the string is whatever Round makes of NaN.
        /// </summary>
        public void GetThisSetPintMaxValueError(int digit)
        {
            List<double> Source = new List<double>();

            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                Source.Add(SetPointDataList[i].AscReadingError);
                Source.Add(SetPointDataList[i].DescReadingError);
            }

            if (Source.Count > 0)
            {
                ThisSetPointMaxValueEoor = Source.GetAbsMaxValue();
                ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor,digit);
            }
            else
            {
                ThisSetPointMaxValueEoor = double.NaN;
                ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor,digit);
            }

        }


        /// <summary>
        /// A cycle passes when the magnitude of its ReadingError is at most baseError, equality
        /// included: with baseError 0.5, errors 0.3 and -0.6 give passed and failed. A null or
        /// empty list changes nothing, not even the set point's Passed.
        /// </summary>
        public void GetThisSetPointIsPassed(double baseError)
        {
            if (this.SetPointDataList == null || this.SetPointDataList.Count == 0)
            {
                return;
            }

            foreach (var item in SetPointDataList)
            {
                if (Math.Abs(item.ReadingError) > baseError)
                {
                    item.Passed = false;
                }
                else
                {
                    item.Passed = true;
                }
            }

            // The set point passes only if every cycle passed; a cycle whose Passed is null counts
            // as failed through GetValueOrDefault.
            Passed = SetPointDataList.All(t => t.Passed.GetValueOrDefault());
           
        }
        /// <summary>
        /// Can only turn a passed cycle into a failed one, because the else branch keeps the
        /// existing verdict. It reads item.Passed.Value, so each cycle needs a value from
        /// GetThisSetPointIsPassed first. After both checks, a cycle passes only if both errors are
        /// within their limits.
        /// </summary>
        public void GetThisSetPointHysteresisIsPassed(double hysteresisError)
        {
            if (this.SetPointDataList == null || this.SetPointDataList.Count == 0)
            {
                return;
            }

            foreach (var item in SetPointDataList)
            {
                if (Math.Abs(item.HysterisisError) > hysteresisError)
                {
                    item.Passed = false;
                }
                else
                {
                    item.Passed = item.Passed.Value;
                }
            }

            Passed = SetPointDataList.All(t => t.Passed.GetValueOrDefault());

        }

        /// <summary>
        /// One hysteresis error per cycle feeds GetAbsMaxValue; no cycles gives NaN.
        /// </summary>
        public void GetThisSetPointMaxHysteresisError(int digit)
        {
            List<double> Source = new List<double>();

            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                Source.Add(SetPointDataList[i].HysterisisError);

            }

            if (Source.Count > 0)
            {
                ThisSetPointMaxHysteresisError = Source.GetAbsMaxValue();
                ThisSetPointMaxHysteresisErrorStr =DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError,digit);
            }
            else
            {
                ThisSetPointMaxHysteresisError = double.NaN;
                ThisSetPointMaxHysteresisErrorStr = DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError, digit);
            }
        }


        /// <summary>
        /// Pools two percent errors per cycle. The result is formatted with ToString("F2") rather
        /// than a digit count, so 0.12345 becomes 0.12 with the current culture's separator. With
        /// no cycles the value is NaN and the string is empty.
        /// </summary>
        public  void GetThisPointMaxValueErrorPercent()
        {
            List<double> Source = new List<double>();

            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                Source.Add(SetPointDataList[i].AscReadingErrorPercent);
                Source.Add(SetPointDataList[i].DescReadingErrorPencent);
            }

            if (Source.Count > 0)
            {
                ThisSetPointMaxValueEoorPercent = Source.GetAbsMaxValue();
                ThisSetPointMaxValueEoorPercentStr = ThisSetPointMaxValueEoorPercent.ToString("F2");
            }
            else
            {
                ThisSetPointMaxValueEoorPercent = double.NaN;
                ThisSetPointMaxValueEoorPercentStr = "";
            }

        }


    }
}
