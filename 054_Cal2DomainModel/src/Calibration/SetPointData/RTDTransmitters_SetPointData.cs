/*
 * Groups the per-cycle ascending and descending reference and device readings of one set point and
 * derives its errors and pass state. Calculate nulls Passed and IsValidData and only revalidates,
 * so per-cycle errors come from the cycle objects themselves. GetThisSetPointIsPassed judges the
 * set point by the stored largest-magnitude error alone and sets no per-cycle flags.
 * GetThisSetPintMaxValueError must therefore run first. The hysteresis and percent maxima use
 * plain signed Max.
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
    public class RTDTransmitters_SetPointData : Process_SetPoint_Base
    {


        /// <summary>
        /// Entries are read by position; DataCycle1 to DataCycle3 map to positions 0 to 2 and are
        /// null when the list is shorter.
        /// </summary>
        private ObservableCollection<RTDTransmitters_SingleCyclePointData> _SetPointDataList;

        public ObservableCollection<RTDTransmitters_SingleCyclePointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue(ref _SetPointDataList, value, "SetPointDataList"); }
        }

        /// <summary>
        /// A plain auto-property, set without SetPropertyValue.
        /// </summary>
        public double ThisSetPointValue { get; set; }
      
        public RTDTransmitters_SingleCyclePointData DataCycle1
        {
            get { return this.GetSetPointData(0); }

        }

        public RTDTransmitters_SingleCyclePointData DataCycle2
        {
            get { return this.GetSetPointData(1); }

        }

        public RTDTransmitters_SingleCyclePointData DataCycle3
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
        /// Starts with an empty list, so every loop below can run before any cycle is added.
        /// </summary>
        public RTDTransmitters_SetPointData(Cal2.DomainModel.Calibration.TestData.TestDataBase testdata)
        {
            TestData = testdata;
            this.SetPointDataList = new ObservableCollection<RTDTransmitters_SingleCyclePointData>();
        }

        public RTDTransmitters_SingleCyclePointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null) return null;
            if (cycleIndex >= SetPointDataList.Count) return null;
            return SetPointDataList[cycleIndex];
        }


        /// <summary>
        /// Sets all four readings of every cycle to NaN and the three error-pass flags to false;
        /// per-cycle flags stay as they were.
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
                item.IsValidData = item.Passed = (false);
            }

        }
        public override bool Calculate()
        {
            // Passed stays null after Calculate, even on success, until GetThisSetPointIsPassed
            // assigns it.
            Passed = IsValidData = null;
            if (!ValidData()) return false;





            return true;
        }

        public override bool ValidData()
        {
            // Four readings per cycle are checked, so three cycles give twelve values; IsValidData
            // is the negation of ContainNaN over them.
            var valueToBeValv = new List<double>();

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

        /// <summary>
        /// Takes the value of largest magnitude with its sign, as the caller keeps it:
        /// errors of -0.4 and 0.1 give -0.4.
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
                // OrderByDescending is stable, so when magnitudes tie, as with -0.4 and 0.4, the
                // earlier value wins: cycle order first, then ascending before descending.
                ThisSetPointMaxValueEoor = Source.OrderByDescending(x => Math.Abs(x)).First();
                ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor,digit);
            }
            else
            {
                // With no cycles the value is NaN, which GetThisSetPointIsPassed then treats as no
                // verdict.
                ThisSetPointMaxValueEoor = double.NaN;
                ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
            }

        }



        /// <summary>
        /// A NaN max error leaves Passed unchanged. Otherwise the magnitude is compared with
        /// baseError and equality passes: with baseError 0.4, -0.4 passes and -0.5 fails.
        /// </summary>
        public void GetThisSetPointIsPassed(double baseError)
        {
            if (double.IsNaN(this.ThisSetPointMaxValueEoor))
            {
               
            }
            else if (Math.Abs(ThisSetPointMaxValueEoor) > baseError)
            {
                Passed = false;
            }
            else
            {
                Passed = true;
            }

        }



        public void GetThisSetPointMaxHysteresisError(int digit)
        {
            List<double> Source = new List<double>();

            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                Source.Add(SetPointDataList[i].HysterisisError);

            }

            if (Source.Count > 0)
            {
                // Signed Max, so hysteresis errors -0.3 and 0.1 store 0.1.
                ThisSetPointMaxHysteresisError = Source.Max();
                ThisSetPointMaxHysteresisErrorStr = DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError, digit);
            }
            else
            {
                ThisSetPointMaxHysteresisError = double.NaN;
                ThisSetPointMaxHysteresisErrorStr = DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError, digit);
            }
        }


        public void GetThisPointMaxValueErrorPercent()
        {
            List<double> Source = new List<double>();

            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                Source.Add(SetPointDataList[i].AscReadingErrorPercent);
                Source.Add(SetPointDataList[i].DescReadingErrorPencent);
            }

            if (Source.Count > 0)
            {
                // Signed Max again, so percents -0.9 and 0.2 store 0.2. It is formatted with "F2"
                // under the current culture, and with no cycles the string is empty instead of
                // rounded.
                ThisSetPointMaxValueEoorPercent = Source.Max();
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
