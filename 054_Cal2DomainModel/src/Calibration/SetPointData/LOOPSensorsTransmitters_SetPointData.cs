/*
 * Holds the results for one set point of a sensor or transmitter loop calibration, where each
 * cycle records reference and UUT readings taken on the ascending and the descending run.
 * Validation needs all four readings in every cycle, and Calculate then hands the error maths to
 * each cycle's own Calculate. The Get methods gather those per-cycle errors into the set point's
 * largest reading, hysteresis and percent errors and set pass flags on the cycles and the set
 * point. GetThisSetPintMaxValueError must run before GetThisSetPointIsPassed, whose check depends
 * on the maximum it stores. GetThisSetPointHysteresisIsPassed can then only narrow the cycle
 * results.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Util;


namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Serializable set-point record whose cycles each carry ascending and descending reference and
    /// UUT readings.
    /// </summary>
    [Serializable]
    public class LOOPSensorsTransmitters_SetPointData : Process_SetPoint_Base
    {
        private ObservableCollection<LOOPSensorsTransmitters_SingleCyclePointData> _SetPointDataList;

        public ObservableCollection<LOOPSensorsTransmitters_SingleCyclePointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue<ObservableCollection<LOOPSensorsTransmitters_SingleCyclePointData>>(ref _SetPointDataList, value, "SetPointDataList"); }
        }
        public double ThisSetPointValue { get; set; }

        /// <summary>
        /// TestData is kept for the shared base; the cycle list starts empty and is filled
        /// elsewhere.
        /// </summary>
        public LOOPSensorsTransmitters_SetPointData(TestDataBase testdata)
        {
            TestData = testdata;
            this.SetPointDataList = new ObservableCollection<LOOPSensorsTransmitters_SingleCyclePointData>();
        }

        public LOOPSensorsTransmitters_SingleCyclePointData DataCycle1
        {
            get
            {
                return GetSetPointData(0);
            }

        }

        public LOOPSensorsTransmitters_SingleCyclePointData DataCycle2
        {
            get
            {
                return GetSetPointData(1);
            }
        }

        public LOOPSensorsTransmitters_SingleCyclePointData DataCycle3
        {
            get
            {
                return GetSetPointData(2);
            }
        }

        /// <summary>
        /// Returns null when the list is null or the index is at or beyond Count; DataCycle1 to
        /// DataCycle3 map to indexes 0 to 2.
        /// </summary>
        public LOOPSensorsTransmitters_SingleCyclePointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null || cycleIndex >= SetPointDataList.Count)
                return null;
            else
            {
                return SetPointDataList[cycleIndex];
            }
        }

        double _ThisSetPointAscMaxErrorValue;

        public double ThisSetPointAscMaxErrorValue
        {
            get { return _ThisSetPointAscMaxErrorValue; }
            set { SetPropertyValue<double>(ref _ThisSetPointAscMaxErrorValue, value, "ThisSetPointAscMaxErrorValue"); }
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

        double _ThisSetPointMaxHysteresisError;

        public double ThisSetPointMaxHysteresisError
        {
            get { return _ThisSetPointMaxHysteresisError; }
            set { SetPropertyValue<double>(ref _ThisSetPointMaxHysteresisError, value, "ThisSetPointMaxHysteresisError"); }
        }

        private string _ThisSetPointMaxHysteresisStr;

        public string ThisSetPointMaxHysteresisErrorStr
        {
            get { return _ThisSetPointMaxHysteresisStr; }
            set { SetPropertyValue<string>(ref _ThisSetPointMaxHysteresisStr, value, "ThisSetPointMaxHysteresisErrorStr"); }
        }

        /// <summary>
        /// Sets all four readings of each cycle to NaN and drops the three error pass flags; the
        /// set point's own Passed is untouched.
        /// </summary>
        public override void ClearResultData()
        {
            foreach (var setpiontdata in this.SetPointDataList)
            {
                setpiontdata.DescRefValue = setpiontdata.DescUUTValue = setpiontdata.AscRefValue = setpiontdata.AscUUTValue = double.NaN;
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
                setpiontdata.AscUUTValue = setpiontdata.DescUUTValue = setpiontdata.DescRefValue = setpiontdata.AscRefValue = double.NaN;
                setpiontdata.IsValidData = setpiontdata.Passed = false;
            }
        }

        /// <summary>
        /// Cycles are calculated only when every reading is present. The loop does not stop at a
        /// failing cycle, so every cycle still gets computed, and one failure is enough to return
        /// false.
        /// </summary>
        public override bool Calculate()
        {
            bool bret = ValidData();
            if (bret)
            {
                foreach (var setpiontdata in this.SetPointDataList)
                {
                    if (!setpiontdata.Calculate())
                    {
                        bret = false;
                    }
                }
            }

            return bret;
        }

        /// <summary>
        /// Four readings per cycle are checked, so a single NaN in any cycle marks the whole set
        /// point invalid.
        /// </summary>
        public override bool ValidData()
        {
            List<double> validdatalist = new List<double>();

            foreach (var setpiontdata in this.SetPointDataList)
            {
                validdatalist.Add(setpiontdata.AscRefValue);
                validdatalist.Add(setpiontdata.DescRefValue);
                validdatalist.Add(setpiontdata.AscUUTValue);
                validdatalist.Add(setpiontdata.DescUUTValue);
            }

            IsValidData = !PressureDataCalculator.ContainNaN(validdatalist);

            return IsValidData.Value;
        }

        /// <summary>
        /// Pools the ascending and descending reading errors of all cycles and keeps the value
        /// GetAbsMaxValue returns, rounded to the digit argument. With no cycles the value is NaN.
        /// </summary>
        public void GetThisSetPintMaxValueError(int digit)
        {
            List<double> abserrors = new List<double>();
            for (int i = 0; i < this.SetPointDataList.Count; i++)
            {
                abserrors.Add(this.SetPointDataList[i].AscReadingError);
                abserrors.Add(this.SetPointDataList[i].DescReadingError);
            }

            if (abserrors.Count > 0)
            {
                ThisSetPointMaxValueEoor = PressureDataCalculator.GetAbsMaxValue(abserrors);
                ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
            }
            else
            {
                ThisSetPointMaxValueEoor = double.NaN;
                ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
            }
        }

        public void GetThisSetPointIsPassed(double baseError)
        {
            // NaN here means the maximum was never computed or there were no cycles; Passed is
            // then left as it was.
            if (double.IsNaN(ThisSetPointMaxValueEoor))
                return;

            foreach (var datacycle in this.SetPointDataList)
            {
                // Both the reading error and the hysteresis error are compared by magnitude here.
                if (Math.Abs(datacycle.ReadingError) > baseError || Math.Abs(datacycle.HysterisisError) > baseError)
                {
                    // Example: with baseError 0.1, a reading error of 0.08 and a hysteresis error
                    // of -0.12 fail the cycle because 0.12 exceeds 0.1.
                    datacycle.Passed = false;
                }
                else
                {
                    datacycle.Passed = true;
                }
            }

            // A cycle whose Passed is null counts as failed, so the set point passes only when
            // every cycle passed.
            Passed = this.SetPointDataList.All(t => t.Passed.GetValueOrDefault());
        }

        /// <summary>
        /// Applies a separate hysteresis limit that can only turn cycles to failed. Other cycles
        /// keep their earlier Passed, so this narrows the result of GetThisSetPointIsPassed rather
        /// than replacing it.
        /// </summary>
        public void GetThisSetPointHysteresisIsPassed(double hysteresisError)
        {
            // Returning on an empty list keeps the set point's Passed from becoming true, which
            // All would give for no elements.
            if (SetPointDataList == null || SetPointDataList.Count == 0)
                return;

            foreach (var datacycle in this.SetPointDataList)
            {
                if (Math.Abs(datacycle.HysterisisError) > hysteresisError)
                {
                    datacycle.Passed = false;
                }
                else
                {
                    datacycle.Passed = datacycle.Passed.Value;
                }
            }

            Passed = this.SetPointDataList.All(t => t.Passed.GetValueOrDefault());
        }

        /// <summary>
        /// Collects each cycle's HysterisisError and keeps the value GetAbsMaxValue returns,
        /// rounded to the digit argument. With no cycles it stores NaN.
        /// </summary>
        public void GetThisSetPointMaxHysteresisError(int digit)
        {
            List<double> hysteresiserrors = new List<double>();

            for (int i = 0; i < this.SetPointDataList.Count; i++)
            {
                hysteresiserrors.Add(this.SetPointDataList[i].HysterisisError);
            }

            if (hysteresiserrors.Count > 0)
            {
                ThisSetPointMaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(hysteresiserrors);
                ThisSetPointMaxHysteresisErrorStr = DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError, digit);
            }
            else
            {
                ThisSetPointMaxHysteresisError = double.NaN;
                ThisSetPointMaxHysteresisErrorStr = DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError, digit);
            }
        }

        /// <summary>
        /// Pools the ascending and descending percent errors of all cycles. Unlike the other Get
        /// methods, this one takes no digit argument and always formats with two fixed decimals in
        /// the current culture, e.g. 0.1234 becomes "0.12".
        /// </summary>
        public void GetThisPointMaxValueErrorPercent()
        {
            List<double> abserrors = new List<double>();
            for (int i = 0; i < this.SetPointDataList.Count; i++)
            {
                abserrors.Add(this.SetPointDataList[i].AscReadingErrorPercent);
                abserrors.Add(this.SetPointDataList[i].DescReadingErrorPencent);
            }

            if (abserrors.Count > 0)
            {
                ThisSetPointMaxValueEoorPercent = PressureDataCalculator.GetAbsMaxValue(abserrors);
                ThisSetPointMaxValueEoorPercentStr = ThisSetPointMaxValueEoorPercent.ToString("F2");
            }
            else
            {
                ThisSetPointMaxValueEoorPercent = double.NaN;
                // An empty list gives an empty string directly, instead of a rounded NaN.
                ThisSetPointMaxValueEoorPercentStr = "";
            }
        }
    }
}
