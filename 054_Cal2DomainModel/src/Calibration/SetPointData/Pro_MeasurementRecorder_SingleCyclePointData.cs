/*
 * Holds and evaluates one calibration point for a measurement recorder under a process test. It
 * stores the base class's rising and falling indicator readings, optional rising and falling
 * recorded values, their averages, a correction and the errors derived from them. Each numeric
 * setter keeps a rounded display string in step, showing NaN as an empty string. ValidData decides
 * whether a point has enough readings, Calculate fills in reading, hysteresis and recorded-value
 * errors from the current readings, and ClearTestData resets the readings to NaN.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Cal2.Util;
namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class Pro_MeasurementRecorder_SingleCyclePointData : Pro_SingleCyclePointData_Base
    {
        /// <summary>
        /// NaN marks a recorded value that has not been read. Initializing the field skips the
        /// setter, so the string starts as null.
        /// </summary>
        private double _AscRecordedValue = double.NaN;
        private double _DescRecordedValue = double.NaN;
        private bool _IsAscRecordCollecting = false;
        public bool IsAscRecordCollecting
        {
            get
            {
                return _IsAscRecordCollecting;
            }
            set
            {
                this.SetPropertyValue(ref _IsAscRecordCollecting, value, "IsAscRecordCollecting");
                // Switching collecting on latches the collected flag; switching it off does not
                // clear it.
                if (value)
                    IsAscRecordCollected = true;
            }
        }

        private bool _IsAscRecordCollected = false;
        public bool IsAscRecordCollected
        {
            get
            {
                return _IsAscRecordCollected;
            }
            // Private setter: only IsAscRecordCollecting raises this flag, and nothing in this
            // class lowers it.
            private set
            {
                this.SetPropertyValue(ref _IsAscRecordCollected, value, "IsAscRecordCollected");
            }
        }
        /// <summary>
        /// Falling-side latch, following the same rule as the rising one.
        /// </summary>
        private bool _IsDescRecordCollecting = false;
        public bool IsDescRecordCollecting
        {
            get
            {
                return _IsDescRecordCollecting;
            }
            set
            {
                this.SetPropertyValue(ref _IsDescRecordCollecting, value, "IsDescRecordCollecting");
                if (value)
                    IsDescRecordCollected = true;
            }
        }
        private bool _IsDescRecordCollected = false;
        public bool IsDescRecordCollected
        {
            get
            {
                return _IsDescRecordCollected;
            }
            private set
            {
                this.SetPropertyValue(ref _IsDescRecordCollected, value, "IsDescRecordCollected");
            }
        }
        public Pro_MeasurementRecorder_SingleCyclePointData(TestDataBase testData,
            CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            // TestData is assigned again after the base constructor. The value setters below read
            // it for digit counts, so it must be present before any value is set.
            this.TestData = testData;
        }
        public Pro_MeasurementRecorder_SingleCyclePointData(TestDataBase testData)
            : base(testData)
        {
            this.TestData = testData;
        }

        public double AscRecordedValue
        {
            get
            {
                return _AscRecordedValue;
            }
            set
            {
                // Unlike most setters here, this one stores the field before updating the string,
                // so a listener on AscRecordedValue still sees the previous string.
                this.SetPropertyValue(ref _AscRecordedValue, value, () => AscRecordedValue);
                if (double.IsNaN(value))
                    AscRecordedValueStr = "";
                else
                    AscRecordedValueStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits2);

            }
        }
        public double DescRecordedValue
        {
            get
            {
                return _DescRecordedValue;
            }
            set
            {
                this.SetPropertyValue(ref _DescRecordedValue, value, () => DescRecordedValue);
                if (double.IsNaN(value))
                    DescRecordedValueStr = "";
                else
                    DescRecordedValueStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits2);
            }
        }

        private string _AscRecordedValueStr;
        public string AscRecordedValueStr
        {
            get
            {
                return _AscRecordedValueStr;
            }
            set
            {
                this.SetPropertyValue(ref _AscRecordedValueStr, value, () => AscRecordedValueStr);
            }
        }

        private string _DescRecordedValueStr;
        public string DescRecordedValueStr
        {
            get { return _DescRecordedValueStr; }
            set { this.SetPropertyValue(ref _DescRecordedValueStr, value, () => DescRecordedValueStr); }
        }

        /// <summary>
        /// Assigned by Calculate from the rising recorded value and the set point, rounded to
        /// UUTDecimalDigits2.
        /// </summary>
        private double _AscRecordedValueReadingError;        
        public double AscRecordedValueReadingError
        {
            get { return _AscRecordedValueReadingError; }
            set { this.SetPropertyValue(ref _AscRecordedValueReadingError, value, () => AscRecordedValueReadingError); }
        }

        private double _DescRecordedValueReadingError;        
        public double DescRecordedValueReadingError
        {
            get { return _DescRecordedValueReadingError; }
            set { this.SetPropertyValue(ref _DescRecordedValueReadingError, value, () => DescRecordedValueReadingError); }
        }

        private string _AscRecordedValueReadingErrorStr;
        public string AscRecordedValueReadingErrorStr
        {
            get { return _AscRecordedValueReadingErrorStr; }
            set { this.SetPropertyValue(ref _AscRecordedValueReadingErrorStr, value, () => AscRecordedValueReadingErrorStr); }
        }

        private string _DescRecordedValueReadingErrorStr;
        public string DescRecordedValueReadingErrorStr
        {
            get { return _DescRecordedValueReadingErrorStr; }
            set { this.SetPropertyValue(ref _DescRecordedValueReadingErrorStr, value, () => DescRecordedValueReadingErrorStr); }
        }

        /// <summary>
        /// Set by Calculate from both recorded-value errors through
        /// PressureDataCalculator.GetAbsMaxValue.
        /// </summary>
        private double _MaxRecordedValueReadingError;
        public double MaxRecordedValueReadingError
        {
            get { return _MaxRecordedValueReadingError; }
            set { this.SetPropertyValue(ref _MaxRecordedValueReadingError, value, () => MaxRecordedValueReadingError); }
        }

        private string _MaxRecordedValueReadingErrorStr;
        public string MaxRecordedValueReadingErrorStr
        {
            get { return _MaxRecordedValueReadingErrorStr; }
            set { this.SetPropertyValue(ref _MaxRecordedValueReadingErrorStr, value, () => MaxRecordedValueReadingErrorStr); }
        }

        /// <summary>
        /// Absolute difference between the rising and falling recorded values, rounded to
        /// UUTDecimalDigits2.
        /// </summary>
        private double _RecordedValueHysteresisError;
        public double RecordedValueHysteresisError
        {
            get { return _RecordedValueHysteresisError; }
            set { this.SetPropertyValue(ref _RecordedValueHysteresisError, value, () => RecordedValueHysteresisError); }
        }

        /// <summary>
        /// NaN until Calculate runs; ClearTestData sets it back to NaN.
        /// </summary>
        private double _RefAverageValue = double.NaN;
        public double RefAverageValue
        {
            get
            {
                return _RefAverageValue;
            }
            set
            {
                this.SetPropertyValue(ref _RefAverageValue, value, "RefAverageValue");
                if (double.IsNaN(value))
                    RefAverageValueString = "";
                else
                    RefAverageValueString = DecimalDigitsRound.Round(value, (TestData as Pro_TestDataBase).TemperatureDigit);
            }
        }

        private string _RefAverageValueString;
        public string RefAverageValueString
        {
            get { return _RefAverageValueString; }
            set { this.SetPropertyValue(ref _RefAverageValueString, value, "RefAverageValueString"); }
        }



        /// <summary>
        /// Calculate stores the unrounded mean here; only its string is rounded, to
        /// UUTDecimalDigits.
        /// </summary>
        private double _UUTAverageValue = double.NaN;
        public double UUTAverageValue
        {
            get
            {
                return _UUTAverageValue;
            }
            set
            {
                this.SetPropertyValue(ref _UUTAverageValue, value, "UUTAverageValue");
                if (double.IsNaN(value))
                    UUTAverageValueString = "";
                else
                    UUTAverageValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        private string _UUTAverageValueString;
        public string UUTAverageValueString
        {
            get { return _UUTAverageValueString; }
            set { this.SetPropertyValue(ref _UUTAverageValueString, value, "UUTAverageValueString"); }
        }

        /// <summary>
        /// Starts at 0 rather than NaN, so UUTRealValue equals the average until a correction is
        /// set. ClearTestData leaves it unchanged.
        /// </summary>
        private double _CorrectionValue = 0;
        public double CorrectionValue
        {
            get { return _CorrectionValue; }
            set
            {
                this.SetPropertyValue(ref _CorrectionValue, value, "CorrectionValue");
                if (double.IsNaN(value))
                    CorrectionValueString = "";
                else
                    CorrectionValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        private string _CorrectionValueString;
        public string CorrectionValueString
        {
            get { return _CorrectionValueString; }
            set { this.SetPropertyValue(ref _CorrectionValueString, value, "CorrectionValueString"); }
        }

        private double _UUTRealValue = double.NaN;
        public double UUTRealValue
        {
            get
            {
                return _UUTRealValue;
            }
            set
            {
                this.SetPropertyValue(ref _UUTRealValue, value, "UUTRealValue");
                if (double.IsNaN(value))
                    UUTRealValueString = "";
                else
                    UUTRealValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        private string _UUTRealValueString;
        public string UUTRealValueString
        {
            get { return _UUTRealValueString; }
            set { this.SetPropertyValue(ref _UUTRealValueString, value, "UUTRealValueString"); }
        }

        /// <summary>
        /// Returns false unless the test data and its profile are the recorder types Calculate
        /// needs and at least one indicator reading is present.
        /// </summary>
        public override bool ValidData()
        {
            // A failed cast through as gives null, and the method then returns false instead of
            // throwing.
            var pro = TestData as Pro_JJG74_2005_TestData;
            if (pro == null)
                return false;
            var profile = pro.Profile as Pro_MeasurementRecorderCalibrationProfile;
            if (profile == null)
                return false;
            // One of the two readings is enough: a point with only a rising or only a falling
            // reading passes this check.
            if (double.IsNaN(AscUUTValue) && double.IsNaN(DescUUTValue))
                return false;
            if (profile.IsCheckRecordValues)
            {
                if (double.IsNaN(AscRecordedValue) && double.IsNaN(DescRecordedValue) && double.IsNaN(AscUUTValue) && double.IsNaN(DescUUTValue))
                    return false;
            }           
            return true;
        }

        /// <summary>
        /// Needs the JJG74 test data, the recorder profile and the recorder UUT info. If any of
        /// them is another type, it returns false and changes nothing; otherwise it updates the
        /// results and returns true.
        /// </summary>
        public override bool Calculate()
        {            
            var pro = TestData as Pro_JJG74_2005_TestData;
            if (pro == null)
                return false;
            var profile = pro.Profile as Pro_MeasurementRecorderCalibrationProfile;
            var uutInfo = pro.UUTInfo as Pro_MeasurementRecorderInfo;
            if (profile == null || uutInfo == null)
                return false;
            double setPointEMF = 0;

            // The set point converted to EMF by the UUT info; it replaces SetPoint for nonlinear
            // scales when the indicator is simulated.
            setPointEMF = uutInfo.TemperatureToEMF(SetPoint);

            // The sign of the error depends on the mode: a simulated indicator gives set point
            // minus reading, otherwise reading minus set point. Example with SetPoint 100, a
            // reading of 100.4 and one UUT digit: the simulated case gives -0.4, the other case
            // 0.4.
            if (uutInfo.IsSimulateIndicator)
            {
                AscReadingError = DecimalDigitsRound.RoundDouble(SetPoint - AscUUTValue, TestData.UUTDecimalDigits);
                DescReadingError = DecimalDigitsRound.RoundDouble(SetPoint - DescUUTValue, TestData.UUTDecimalDigits);
                // For a nonlinear scale the reading is compared with setPointEMF instead,
                // overwriting the two errors just computed.
                if (uutInfo.ScaleType == ProcessScaleType.NonlinearScale && uutInfo.IsSimulateIndicator)
                {
                    AscReadingError = DecimalDigitsRound.RoundDouble(setPointEMF - AscUUTValue, TestData.UUTDecimalDigits);
                    DescReadingError = DecimalDigitsRound.RoundDouble(setPointEMF - DescUUTValue, TestData.UUTDecimalDigits);
                }
            }
            else
            {
                // A NaN reading makes the difference passed to RoundDouble NaN; the other side is
                // still computed.
                AscReadingError = DecimalDigitsRound.RoundDouble(AscUUTValue - SetPoint, TestData.UUTDecimalDigits);
                DescReadingError = DecimalDigitsRound.RoundDouble(DescUUTValue - SetPoint, TestData.UUTDecimalDigits);
                if (uutInfo.ScaleType == ProcessScaleType.NonlinearScale && uutInfo.IsSimulateIndicator)
                {
                    AscReadingError = DecimalDigitsRound.RoundDouble(AscUUTValue - setPointEMF, TestData.UUTDecimalDigits);
                    DescReadingError = DecimalDigitsRound.RoundDouble(DescUUTValue - setPointEMF, TestData.UUTDecimalDigits);
                }
            }
            // Example: rising 100.4 and falling 100.1 give a hysteresis of 0.3, a UUT average of
            // 100.25 and, with correction 0, a real value of 100.25. The averages are not rounded
            // here.
            HysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs(AscUUTValue - DescUUTValue), TestData.UUTDecimalDigits);
            UUTAverageValue = (AscUUTValue + DescUUTValue) / 2.0;
            // AscRefValue and DescRefValue come from the base class; the setter formats their mean
            // with TemperatureDigit.
            RefAverageValue = (AscRefValue + DescRefValue) / 2.0;
            UUTRealValue = UUTAverageValue + CorrectionValue;

            // Recorded-value errors are computed only when the profile asks for recorded values;
            // otherwise they keep their previous values.
            if (profile.IsCheckRecordValues)
            {
                // Same sign rule as for the indicator: a simulated record gives set point minus
                // recorded value, with setPointEMF used for nonlinear scales.
                if (uutInfo.IsSimulateRecord)
                {
                    AscRecordedValueReadingError = DecimalDigitsRound.RoundDouble(SetPoint - AscRecordedValue, TestData.UUTDecimalDigits2);
                    DescRecordedValueReadingError = DecimalDigitsRound.RoundDouble(SetPoint - DescRecordedValue, TestData.UUTDecimalDigits2);
                    if (uutInfo.ScaleType == ProcessScaleType.NonlinearScale && uutInfo.IsSimulateRecord)
                    {
                        AscRecordedValueReadingError = DecimalDigitsRound.RoundDouble(setPointEMF - AscRecordedValue, TestData.UUTDecimalDigits2);
                        DescRecordedValueReadingError = DecimalDigitsRound.RoundDouble(setPointEMF - DescRecordedValue, TestData.UUTDecimalDigits2);
                    }
                }
                else
                {
                    // Example with SetPoint 100, a recorded value of 99.7 and UUTDecimalDigits2 of
                    // 2: the error is -0.3, where a simulated record would give 0.3.
                    AscRecordedValueReadingError = DecimalDigitsRound.RoundDouble(AscRecordedValue - SetPoint, TestData.UUTDecimalDigits2);
                    DescRecordedValueReadingError = DecimalDigitsRound.RoundDouble(DescRecordedValue - SetPoint, TestData.UUTDecimalDigits2);
                    if (uutInfo.ScaleType == ProcessScaleType.NonlinearScale && uutInfo.IsSimulateRecord)
                    {
                        AscRecordedValueReadingError = DecimalDigitsRound.RoundDouble(AscRecordedValue - setPointEMF, TestData.UUTDecimalDigits2);
                        DescRecordedValueReadingError = DecimalDigitsRound.RoundDouble(DescRecordedValue - setPointEMF, TestData.UUTDecimalDigits2);
                    }
                }
                // The two recorded-value errors are passed as a list to GetAbsMaxValue, and its
                // result is stored here.
                MaxRecordedValueReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { AscRecordedValueReadingError, DescRecordedValueReadingError });                
                RecordedValueHysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs(AscRecordedValue - DescRecordedValue), TestData.UUTDecimalDigits2);
            }
            return true;
        }

        /// <summary>
        /// Resets readings, reference values, recorded values and averages to NaN through their
        /// setters, so each display string becomes empty. CorrectionValue, the flags and the
        /// computed errors keep their values.
        /// </summary>
        public override void ClearTestData()
        {
            UUTRealValue = RefAverageValue = UUTAverageValue =
                DescUUTValue = AscUUTValue = AscRefValue = DescRefValue =
                DescRecordedValue = AscRecordedValue = double.NaN;
        }
    }

}
