/*
 * Combines the repeated switching cycles of one set point of a moving-coil indicator switch into
 * averaged EMF readings and pass/fail results. Each double result property, when set, also fills a
 * companion string. That string is rounded to TestData.ReferenceDecimalDigits, or empty for NaN,
 * so the number and its text change together. Calculate first checks every cycle's four EMF
 * readings through ValidData and runs each cycle's own Calculate. It then averages the ascending
 * and descending reference and switch EMFs, and derives medians, deviation, switch error and
 * optional repeatability from those averages. Tolerances come from TestData, which must be a
 * Pro_JJG186_1997_TestData for Calculate to complete.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class ProSwitch_MovingCoilIndicator_SetPointData : ProSwitch_SetPointData_Base
    {
        /// <summary>
        /// Creates an instance without test data; TestData must be assigned before any result
        /// property gets a non-NaN value, since the setters read its ReferenceDecimalDigits.
        /// </summary>
        public ProSwitch_MovingCoilIndicator_SetPointData() { }

        public ProSwitch_MovingCoilIndicator_SetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            // Starts with no cycles; every entry later placed here must be a
            // ProSwitch_MovingCoilIndicator_SingleCyclePointData, because Calculate and ValidData
            // cast each item to that type.
            this.SetPointDataList = new ObservableCollection<ProSwitch_SingleCyclePointData_Base>();

        }

        /// <summary>
        /// Starts as NaN so the average reads as not computed until Calculate assigns it, while its
        /// string field starts as null rather than empty.
        /// </summary>
        private double _AscRefEMFAverageValue = double.NaN;
        public double AscRefEMFAverageValue
        {
            get { return _AscRefEMFAverageValue; }
            set
            {
                // NaN skips rounding and blanks the text, and the string is updated before the
                // number is stored, so clearing a result also clears what is displayed.
                if (double.IsNaN(value))
                {
                    AscRefEMFAverageValueStr = string.Empty;
                }
                else
                {
                    AscRefEMFAverageValueStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                }
                SetPropertyValue(ref _AscRefEMFAverageValue, value, () => this.AscRefEMFAverageValue);
            }
        }

        private string _AscRefEMFAverageValueStr;
        public string AscRefEMFAverageValueStr
        {
            get { return _AscRefEMFAverageValueStr; }
            set { SetPropertyValue(ref _AscRefEMFAverageValueStr, value, () => this.AscRefEMFAverageValueStr); }
        }


        private double _DescRefEMFAverageValue = double.NaN;
        public double DescRefEMFAverageValue
        {
            get { return _DescRefEMFAverageValue; }
            set
            {
                if (double.IsNaN(value))
                {
                    DescRefEMFAverageValueStr = string.Empty;
                }
                else
                {
                    DescRefEMFAverageValueStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                }
                SetPropertyValue(ref _DescRefEMFAverageValue, value, () => this.DescRefEMFAverageValue);
            }
        }

        private string _DescRefEMFAverageValueStr;
        public string DescRefEMFAverageValueStr
        {
            get { return _DescRefEMFAverageValueStr; }
            set { SetPropertyValue(ref _DescRefEMFAverageValueStr, value, () => this.DescRefEMFAverageValueStr); }
        }

        /// <summary>
        /// Together with its descending counterpart this feeds SwitchMedian and SwitchError.
        /// </summary>
        private double _AscRefSwitchEMFAverageValue = double.NaN;
        public double AscRefSwitchEMFAverageValue
        {
            get { return _AscRefSwitchEMFAverageValue; }
            set
            {
                if (double.IsNaN(value))
                    AscRefSwitchEMFAverageValueStr = string.Empty;
                else
                    AscRefSwitchEMFAverageValueStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscRefSwitchEMFAverageValue, value, () => this.AscRefSwitchEMFAverageValue);
            }
        }

        private string _AscRefSwitchEMFAverageValueStr;
        public string AscRefSwitchEMFAverageValueStr
        {
            get { return _AscRefSwitchEMFAverageValueStr; }
            set { SetPropertyValue(ref _AscRefSwitchEMFAverageValueStr, value, () => this.AscRefSwitchEMFAverageValueStr); }
        }

        private double _DescRefSwitchEMFAverageValue = double.NaN;
        public double DescRefSwitchEMFAverageValue
        {
            get { return _DescRefSwitchEMFAverageValue; }
            set
            {
                if (double.IsNaN(value))
                    DescRefSwitchEMFAverageValueStr = string.Empty;
                else
                    DescRefSwitchEMFAverageValueStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefSwitchEMFAverageValue, value, () => this.DescRefSwitchEMFAverageValue);
            }
        }

        private string _DescRefSwitchEMFAverageValueStr;
        public string DescRefSwitchEMFAverageValueStr
        {
            get { return _DescRefSwitchEMFAverageValueStr; }
            set { SetPropertyValue(ref _DescRefSwitchEMFAverageValueStr, value, () => this.DescRefSwitchEMFAverageValueStr); }
        }




        /// <summary>
        /// Unlike the averages, this and the later results start at 0 rather than NaN, so before
        /// Calculate they read as zero while their strings stay null.
        /// </summary>
        private double _SwitchMedian;
        public double SwitchMedian
        {
            get { return _SwitchMedian; }
            set
            {
                if (double.IsNaN(value))
                    SwitchMedianStr = "";
                else
                    SwitchMedianStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _SwitchMedian, value, () => this.SwitchMedian);
            }
        }

        private string _SwitchMedianStr;
        public string SwitchMedianStr
        {
            get { return _SwitchMedianStr; }
            set { SetPropertyValue(ref _SwitchMedianStr, value, () => this.SwitchMedianStr); }
        }

        /// <summary>
        /// Midpoint of the ascending and descending reference EMF averages; SwitchMedian minus this
        /// value gives SetPointDeviation.
        /// </summary>
        private double _RefEMFMedian;
        public double RefEMFMedian
        {
            get { return _RefEMFMedian; }
            set
            {
                if (double.IsNaN(value))
                    RefEMFMedianStr = "";
                else
                    RefEMFMedianStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _RefEMFMedian, value, () => this.RefEMFMedian);
            }
        }

        private string _RefEMFMedianStr;
        public string RefEMFMedianStr
        {
            get { return _RefEMFMedianStr; }
            set { SetPropertyValue(ref _RefEMFMedianStr, value, () => this.RefEMFMedianStr); }
        }

        /// <summary>
        /// Spread (largest minus smallest) of the ascending switch EMF across all cycles, checked
        /// against ToleranceOfSwitchRepeat.
        /// </summary>
        private double _AscSwitchValueRepeat;
        public double AscSwitchValueRepeat
        {
            get { return _AscSwitchValueRepeat; }
            set
            {
                if (double.IsNaN(value))
                    AscSwitchValueRepeatStr = "";
                else
                    AscSwitchValueRepeatStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscSwitchValueRepeat, value, () => this.AscSwitchValueRepeat);
            }
        }

        private string _AscSwitchValueRepeatStr;
        public string AscSwitchValueRepeatStr
        {
            get { return _AscSwitchValueRepeatStr; }
            set { SetPropertyValue(ref _AscSwitchValueRepeatStr, value, () => this.AscSwitchValueRepeatStr); }
        }



        private double _DescSwitchValueRepeat;
        public double DescSwitchValueRepeat
        {
            get { return _DescSwitchValueRepeat; }
            set
            {
                if (double.IsNaN(value))
                    DescSwitchValueRepeatStr = "";
                else
                    DescSwitchValueRepeatStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescSwitchValueRepeat, value, () => this.DescSwitchValueRepeat);
            }
        }

        private string _DescSwitchValueRepeatStr;
        public string DescSwitchValueRepeatStr
        {
            get { return _DescSwitchValueRepeatStr; }
            set { SetPropertyValue(ref _DescSwitchValueRepeatStr, value, () => this.DescSwitchValueRepeatStr); }
        }


        /// <summary>
        /// Switch median minus reference median; its absolute value is checked against
        /// ToleranceOfSetPoint.
        /// </summary>
        private double _SetPointDeviation;
        public double SetPointDeviation
        {
            get { return _SetPointDeviation; }
            set
            {
                if (double.IsNaN(value))
                    SetPointDeviationStr = "";
                else
                    SetPointDeviationStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _SetPointDeviation, value, () => this.SetPointDeviation);
            }
        }

        private string _SetPointDeviationStr;
        public string SetPointDeviationStr
        {
            get { return _SetPointDeviationStr; }
            set { SetPropertyValue(ref _SetPointDeviationStr, value, () => this.SetPointDeviationStr); }
        }

        /// <summary>
        /// Absolute difference between the switch EMF spread (ascending minus descending average)
        /// and the reference EMF spread; checked against ToleranceOfSwitch.
        /// </summary>
        private double _SwitchError;
        public double SwitchError
        {
            get { return _SwitchError; }
            set
            {
                if (double.IsNaN(value))
                    SwitchErrorStr = "";
                else
                    SwitchErrorStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _SwitchError, value, () => this.SwitchError);
            }
        }

        private string _SwitchErrorStr;
        public string SwitchErrorStr
        {
            get { return _SwitchErrorStr; }
            set { SetPropertyValue(ref _SwitchErrorStr, value, () => this.SwitchErrorStr); }

        }


        /// <summary>
        /// Returns whether the readings were valid, not whether the set point passed; that goes to
        /// Passed. When ValidData fails or the list is empty nothing is recalculated, and all
        /// earlier results, Passed included, keep their values.
        /// </summary>
        public override bool Calculate()
        {
            bool succeed = ValidData();

            if (succeed && this.SetPointDataList.Count > 0)
            {
                // Each cycle computes its own values first, so the averages below read current
                // cycle results.
                foreach (ProSwitch_MovingCoilIndicator_SingleCyclePointData item in this.SetPointDataList)
                {
                    item.Calculate();
                   
                }
                // Passed starts true and each tolerance check below can only turn it false, so one
                // failed check fails the whole set point.
                this.Passed = true;
                // Each average is rounded to the reference digits before it is stored, and the
                // later steps read these rounded properties back.
                var last = this.SetPointDataList.Select(t => (t as ProSwitch_MovingCoilIndicator_SingleCyclePointData).AscRefSwitchEMFValue).Average();
                this.AscRefSwitchEMFAverageValue = DecimalDigitsRound.RoundDouble(last, this.TestData.ReferenceDecimalDigits);

                var firstAverage = this.SetPointDataList.Select(t => (t as ProSwitch_MovingCoilIndicator_SingleCyclePointData).DescRefSwitchEMFValue).Average();
                this.DescRefSwitchEMFAverageValue = DecimalDigitsRound.RoundDouble(firstAverage, this.TestData.ReferenceDecimalDigits);

                var lastAverage = this.SetPointDataList.Select(t => (t as ProSwitch_MovingCoilIndicator_SingleCyclePointData).AscRefEMFValue).Average();
                this.AscRefEMFAverageValue = DecimalDigitsRound.RoundDouble(lastAverage, this.TestData.ReferenceDecimalDigits);

                var firstRefEMFAverage = this.SetPointDataList.Select(t => (t as ProSwitch_MovingCoilIndicator_SingleCyclePointData).DescRefEMFValue).Average();
                this.DescRefEMFAverageValue = DecimalDigitsRound.RoundDouble(firstRefEMFAverage, this.TestData.ReferenceDecimalDigits);

                // Example: switch averages of 10.2 up and 9.8 down give a median of 10.0, and
                // reference averages of 10.1 and 9.9 give 10.0, so the deviation is 0. These lines
                // read the rounded averages, so they must stay after the four assignments above.
                var setPointSwitchMedian = (this.AscRefSwitchEMFAverageValue + this.DescRefSwitchEMFAverageValue) / 2;
                this.SwitchMedian = DecimalDigitsRound.RoundDouble(setPointSwitchMedian, this.TestData.ReferenceDecimalDigits);

                var setPointRefMedian = (this.AscRefEMFAverageValue + this.DescRefEMFAverageValue) / 2;
                this.RefEMFMedian = DecimalDigitsRound.RoundDouble(setPointRefMedian, this.TestData.ReferenceDecimalDigits);

                // Deviation comes from the unrounded medians and is rounded once when stored; the
                // tolerance test uses that rounded value.
                var setPointDeviation = setPointSwitchMedian - setPointRefMedian;
                this.SetPointDeviation = DecimalDigitsRound.RoundDouble(setPointDeviation, this.TestData.ReferenceDecimalDigits);
                Passed = Math.Abs(this.SetPointDeviation) <= (this.TestData as Pro_JJG186_1997_TestData).ToleranceOfSetPoint ? Passed : false;

                // With the example numbers the switch spread is 0.4 and the reference spread 0.2,
                // giving a switch error of 0.2.
                var switchError = Math.Abs((this.AscRefSwitchEMFAverageValue - this.DescRefSwitchEMFAverageValue) - (this.AscRefEMFAverageValue - this.DescRefEMFAverageValue));
                this.SwitchError = DecimalDigitsRound.RoundDouble(switchError, this.TestData.ReferenceDecimalDigits);
                Passed = Math.Abs(this.SwitchError) <= (this.TestData as Pro_JJG186_1997_TestData).ToleranceOfSwitch ? Passed : false;
                var testData = this.TestData as Pro_JJG186_1997_TestData;
                // Repeatability is only computed and checked when the test data enables it;
                // otherwise both repeat properties keep their previous values.
                if (testData.IsCheckSwitchRepeatabilityError)
                {
                    var maxLast = this.SetPointDataList.Select(t => (t as ProSwitch_MovingCoilIndicator_SingleCyclePointData).AscRefSwitchEMFValue).Max();
                    var minLast = this.SetPointDataList.Select(t => (t as ProSwitch_MovingCoilIndicator_SingleCyclePointData).AscRefSwitchEMFValue).Min();
                    // Example: ascending switch EMFs of 10.1, 10.3 and 10.2 give a spread of 0.2.
                    var switchRepeateAccuracy = maxLast - minLast;
                    this.AscSwitchValueRepeat = DecimalDigitsRound.RoundDouble(switchRepeateAccuracy, this.TestData.ReferenceDecimalDigits);
                    Passed = Math.Abs(this.AscSwitchValueRepeat) <= (this.TestData as Pro_JJG186_1997_TestData).ToleranceOfSwitchRepeat ? Passed : false;
                    // The descending switch EMFs are checked the same way against the same
                    // tolerance.
                    var maxFirst = this.SetPointDataList.Select(t => (t as ProSwitch_MovingCoilIndicator_SingleCyclePointData).DescRefSwitchEMFValue).Max();
                    var minFirst = this.SetPointDataList.Select(t => (t as ProSwitch_MovingCoilIndicator_SingleCyclePointData).DescRefSwitchEMFValue).Min();
                    var switchRepeatabilityError = maxFirst - minFirst;
                    this.DescSwitchValueRepeat = DecimalDigitsRound.RoundDouble(switchRepeatabilityError, this.TestData.ReferenceDecimalDigits);
                    Passed = Math.Abs(this.DescSwitchValueRepeat) <= (this.TestData as Pro_JJG186_1997_TestData).ToleranceOfSwitchRepeat ? Passed : false;
                }

                
            }
            return succeed;
        }

        /// <summary>
        /// Collects all four EMF readings from every cycle and treats the data as invalid if any is
        /// NaN. The result is stored in IsValidData as well as returned.
        /// </summary>
        public override bool ValidData()
        {
            List<double> list = new List<double>();
            foreach (ProSwitch_MovingCoilIndicator_SingleCyclePointData point in this.SetPointDataList)
            {
                list.Add(point.AscRefEMFValue);
                list.Add(point.DescRefEMFValue);
                list.Add(point.AscRefSwitchEMFValue);
                list.Add(point.DescRefSwitchEMFValue);
              
                   
            }
            IsValidData = !PressureDataCalculator.ContainNaN(list);
            return (IsValidData.Value);
        }
    }
}
