/*
 * Evaluates one temperature-switch set point from its list of single cycles. Calculate derives
 * each cycle's switching differential and its error against the band from MinSwitchingValue to
 * MaxSwitchingValue. It then averages the set and reset readings, compares them with SetPoint
 * according to Type, and sets the pass flags from the set-point tolerance and the switch errors.
 * Each value property mirrors its number into a string rounded to TestData.UUTDecimalDigits, so
 * TestData must be set before they are assigned; NaN gives an empty string.
 */
using System;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class Pro_TemperatureSwitch_SetPointData : ProSwitch_SetPointData_Base
    {
        /// <summary>
        /// A new instance starts as a High control type in the AlwaysOpen state. The band and
        /// average numbers start at zero, with null strings until they are set.
        /// </summary>
        private PressureSwitchSetPointControlType _Type=PressureSwitchSetPointControlType.High;
        private SwitchSettingState _SwitchState = SwitchSettingState.AlwaysOpen;

        private double _MinSwitchingValue;
        private string _MinSwitchingValueStr;
        private double _MaxSwitchingValue;
        private string _MaxSwitchingValueStr;
        private double _AscUUTAverageValue;
        private string _AscUUTAverageValueStr;
        private double _DescUUTAverageValue;
        private string _DescUUTAverageValueStr;

        public Pro_TemperatureSwitch_SetPointData()
            : base()
        {
        }
        /// <summary>
        /// Unlike the parameterless constructor, the two taking test data start with an empty
        /// SetPointDataList, ready for cycles to be added.
        /// </summary>
        public Pro_TemperatureSwitch_SetPointData( TestDataBase testData)
        {
            this.TestData = testData;
            SetPointDataList = new ObservableCollection<ProSwitch_SingleCyclePointData_Base>();
        }
        public Pro_TemperatureSwitch_SetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.TestData = testData;
            SetPointDataList = new ObservableCollection<ProSwitch_SingleCyclePointData_Base>();
        }


        public PressureSwitchSetPointControlType Type
        {
            // The getter returns the control type parsed from the stored one's ID rather than the
            // stored instance itself.
            get { return PressureSwitchSetPointControlType.Parse(_Type.ID); }
            set
            {
                SetPropertyValue<PressureSwitchSetPointControlType>(ref _Type, value, "Type");
            }
        }

        public SwitchSettingState SwitchState
        {
            get { return _SwitchState; }
            set
            {
                SetPropertyValue<SwitchSettingState>(ref _SwitchState, value, "SwitchState");
            }
        }

        public double MinSwitchingValue
        {
            get { return _MinSwitchingValue; }
            set
            {
                // Unlike the EMF values of a single cycle, the number is stored as given; only its
                // text form is rounded.
                SetPropertyValue<double>(ref _MinSwitchingValue, value, () => MinSwitchingValue);
                if (double.IsNaN(value))
                    MinSwitchingValueStr = string.Empty;
                else
                    MinSwitchingValueStr = DecimalDigitsRound.Round( value, TestData.UUTDecimalDigits);
            }
        }
        public string MinSwitchingValueStr
        {
            get { return _MinSwitchingValueStr; }
            set
            {
                SetPropertyValue<string>(ref _MinSwitchingValueStr, value, () => MinSwitchingValueStr);
            }
        }

        public double MaxSwitchingValue
        {
            get { return _MaxSwitchingValue; }
            set
            {
                SetPropertyValue<double>(ref _MaxSwitchingValue, value, () => MaxSwitchingValue);
                if (double.IsNaN(value))
                    MaxSwitchingValueStr = string.Empty;
                else
                    MaxSwitchingValueStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }
        public string MaxSwitchingValueStr
        {
            get { return _MaxSwitchingValueStr; }
            set
            {
                SetPropertyValue<string>(ref _MaxSwitchingValueStr, value, () => MaxSwitchingValueStr);
            }
        }

         public double AscUUTAverageValue
        {
            get { return _AscUUTAverageValue; }
            set
            {
                SetPropertyValue<double>(ref _AscUUTAverageValue, value, () => AscUUTAverageValue);
                if (double.IsNaN(value))
                    AscUUTAverageValueStr = string.Empty;
                else
                    AscUUTAverageValueStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }
        public string AscUUTAverageValueStr
        {
            get { return _AscUUTAverageValueStr; }
            set
            {
                SetPropertyValue<string>(ref _AscUUTAverageValueStr, value, () => AscUUTAverageValueStr);
            }
        }

         public double DescUUTAverageValue
        {
            get { return _DescUUTAverageValue; }
            set
            {
                SetPropertyValue<double>(ref _DescUUTAverageValue, value, () => DescUUTAverageValue);
                if (double.IsNaN(value))
                    DescUUTAverageValueStr = string.Empty;
                else
                    DescUUTAverageValueStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }
         public string DescUUTAverageValueStr
         {
             get { return _DescUUTAverageValueStr; }
             set
             {
                 SetPropertyValue<string>(ref _DescUUTAverageValueStr, value, () => DescUUTAverageValueStr);
             }
         }


        public override void AssignmentData()
        {
            base.AssignmentData();
        }

        public override bool Calculate()
        {
           

            // Every item in SetPointDataList must be a Pro_TemperatureSwitch_SingleCyclePointData,
            // since the foreach casts each one to that type.
            foreach (Pro_TemperatureSwitch_SingleCyclePointData t in SetPointDataList)
            {
                t.SwitchValue = Math.Abs( t.SetValue - t.ResetValue);
               
            
                    // A differential on or outside the band gives its signed distance to the edge
                    // crossed, and one inside gives zero. With Min 2 and Max 5: set 30, reset 29
                    // gives 1 and error -1; set 30, reset 24 gives 6 and error 1; set 30, reset
                    // 27.5 gives 2.5 and error 0. A value exactly on an edge also gives 0.
                    if (t.SwitchValue <= MinSwitchingValue)
                        t.SwitchError = t.SwitchValue - MinSwitchingValue;
                    else if (t.SwitchValue >= MaxSwitchingValue)
                        t.SwitchError = t.SwitchValue - MaxSwitchingValue;
                    else
                        t.SwitchError = 0;
     
            }
          

       
                // MaxSwitchValue is the SwitchValue of the first cycle whose SwitchError equals
                // the value chosen by GetAbsMaxValue.
                MaxSwitchError = SetPointDataList.Select(t => t.SwitchError).ToList().GetAbsMaxValue();
                MaxSwitchValue = SetPointDataList.Where(t => t.SwitchError== MaxSwitchError).FirstOrDefault().SwitchValue;

                // Average throws on an empty sequence, so Calculate needs at least one cycle in
                // the list.
                AscUUTAverageValue = SetPointDataList.Average(t => (t as Pro_TemperatureSwitch_SingleCyclePointData).SetValue);
                DescUUTAverageValue = SetPointDataList.Average(t => (t as Pro_TemperatureSwitch_SingleCyclePointData).ResetValue);

                double tempAMaxSetPointError, tempDMaxSetPointError;
                // Errors are signed. With SetPoint 100, an ascending average of 101.2 and a
                // descending one of 98.5 give 1.2 and -1.5, so High takes 1.2, Low takes -1.5, and
                // any other type takes -1.5.
                tempAMaxSetPointError = AscUUTAverageValue - SetPoint;
                tempDMaxSetPointError = DescUUTAverageValue - SetPoint;

                if (Type == PressureSwitchSetPointControlType.High)
                    MaxSetPointError = tempAMaxSetPointError;
                else if (Type == PressureSwitchSetPointControlType.Low)
                    MaxSetPointError = tempDMaxSetPointError;
                else
                {
                    // For any other type, the error of larger magnitude is taken, kept with its
                    // sign.
                    MaxSetPointError = Math.Abs(tempAMaxSetPointError) >= Math.Abs(tempDMaxSetPointError) ? tempAMaxSetPointError : tempDMaxSetPointError;
                }

                  
                    // The tolerance comes from TestData viewed as Pro_TemperatureSwitch_TestData
                    // and is compared with the error's magnitude, so a tolerance of 1.5 passes
                    // both examples above.
                    IsSetPointErrorPassed = Math.Abs( MaxSetPointError)<=(TestData as Pro_TemperatureSwitch_TestData).ToleranceOfSetPoint;
               

                // The switch check passes only when MaxSwitchError is exactly zero. The band test
                // above gives zero when the differential lies within the band or on an edge.
                IsSwitchErrorPassed = MaxSwitchError == 0;
                Passed = IsSetPointErrorPassed && IsSwitchErrorPassed;


            // The result is true on every path; pass or fail is reported through Passed and the
            // two flags.
            return true;
        }
    }
}
