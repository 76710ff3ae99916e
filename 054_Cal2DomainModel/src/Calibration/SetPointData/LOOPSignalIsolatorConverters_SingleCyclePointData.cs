/*
 * Holds one set point of a single-cycle check with ascending and descending passes, comparing the
 * unit's readings with reference values or with the set point. Two paths write the errors. The
 * reference and UUT setters store absolute differences straight into the error fields, and the UUT
 * setters also store a hysteresis built from the signed differences. Calculate overwrites both
 * errors with the signed reading minus SetPoint, adds their percentages of the output span and
 * sets the hysteresis between them. Assigning through the error properties also refreshes their
 * text and picks ReadingError, so TestData must be set before those properties are used.
 */
using System;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using System.Linq.Expressions;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class LOOPSignalIsolatorConverters_SingleCyclePointData : SetPointDataBase
    {
        /// <summary>
        /// References start at 0 and UUT readings at NaN. The direct error writes therefore give
        /// NaN until the matching reading arrives.
        /// </summary>
        private double _AscRefValue = 0;
        private double _DescRefValue = 0;
        private string _AscRefValueStr = string.Empty;
        private string _DescRefValueStr = string.Empty;
        private double _AscUUTValue = Double.NaN;
        private string _AscUUTValueStr = string.Empty;
        private double _DescUUTValue = Double.NaN;
        private string _DescUUTValueStr = string.Empty;
        private double _AscReadingError = double.NaN;
        private double _AscReadingErrorPercent = double.NaN;
        private string _AscReadingErrorStr = string.Empty;
        private string _AscReadingErrorPercentStr = "";
        private double _DescReadingError = Double.NaN;
        private string _DescReadingErrorStr = string.Empty;
        private String _DescReadingErrorPercentStr = "";
        private double _DescReadingErrorPencent = Double.NaN;
        /// <summary>
        /// Starts at 0, with its text null, until an error is first written through a property.
        /// </summary>
        private double _ReadingError = 0;
        private string _ReadingErrorStr = null;
        private double _HysterisisError = double.NaN;
        private string _HysterisisErrorStr = string.Empty;

        private bool _IsAscCollecting = false;
        private bool _IsAscCollected = false;
        private bool _IsDescCollecting = false;
        private bool _IsDescCollected = false;


        public LOOPSignalIsolatorConverters_SingleCyclePointData()
        { }

        /// <summary>
        /// TestData is assigned again after the base call. Calculate and the error setters read it.
        /// </summary>
        public LOOPSignalIsolatorConverters_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.TestData = testData;
        }

        public double AscRefValue
        {
            get
            {
                return _AscRefValue;
            }
            set 
            { 
                base.SetPropertyValue(ref _AscRefValue, value, "AscRefValue");
                // Stores the absolute difference straight into the error field, bypassing the
                // AscReadingError setter with its text and ReadingError updates. UUT 4.1 against
                // reference 4.0 stores about 0.1.
                base.SetPropertyValue(ref _AscReadingError, Math.Abs(AscUUTValue - AscRefValue), "AscReadingError");
            }
        }

        public string AscRefValueStr
        {
            get { return _AscRefValueStr; }
            set
            {
                // Stores text only; AscRefValue is not touched.
                base.SetPropertyValue(ref _AscRefValueStr, value, "AscRefValueStr");
            }
        }

        public double DescRefValue
        {
            get
            {
                return _DescRefValue;
            }
            set 
            { 
                base.SetPropertyValue(ref _DescRefValue,value,"DescRefValue");
                // Same direct absolute-difference write for the descending pass.
                base.SetPropertyValue(ref _DescReadingError, Math.Abs(DescUUTValue - DescRefValue), "DescReadingError");
            }
        }

        public string DescRefValueStr
        {
            get { return _DescRefValueStr; }
            set
            {
                base.SetPropertyValue(ref _DescRefValueStr, value, "DescRefValueStr");
            }
        }

        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set 
            {
                base.SetPropertyValue(ref _AscUUTValue, value, "AscUUTValue");
                base.SetPropertyValue(ref _AscReadingError, Math.Abs(AscUUTValue - AscRefValue), "AscReadingError");
                // Hysteresis takes the magnitude only after subtracting the signed differences:
                // 4.1 - 4.0 ascending and 3.9 - 4.0 descending give |0.1 - (-0.1)| = 0.2. While
                // the other reading is NaN the result is NaN.
                base.SetPropertyValue(ref _HysterisisError, Math.Abs((AscUUTValue - AscRefValue) - (DescUUTValue - DescRefValue)), "HysterisisError");
            }
        }

        public string AscUUTValueStr
        {
            get { return _AscUUTValueStr; }
            set { base.SetPropertyValue(ref _AscUUTValueStr, value, "AscUUTValueStr"); }
        }

        public double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                base.SetPropertyValue(ref _DescUUTValue, value, "DescUUTValue");
                base.SetPropertyValue(ref _DescReadingError, Math.Abs(DescUUTValue - DescRefValue), "DescReadingError");
                // Same hysteresis formula as in AscUUTValue, so the second reading to arrive
                // completes it.
                base.SetPropertyValue(ref _HysterisisError, Math.Abs((AscUUTValue - AscRefValue) - (DescUUTValue - DescRefValue)), "HysterisisError");
            }
        }

        public string DescUUTValueStr
        {
            get { return _DescUUTValueStr; }
            set { base.SetPropertyValue(ref _DescUUTValueStr, value, "DescUUTValueStr"); }
        }

        public double AscReadingError
        {
            get { return _AscReadingError; }
            set
            {
                base.SetPropertyValue(ref _AscReadingError, value, "AscReadingError");
                
                // The text is rounded to UUTDecimalDigits without a NaN check.
                base.SetPropertyValue(ref _AscReadingErrorStr, DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits), "AscReadingErrorStr");
                // ReadingError keeps the sign of whichever error has the larger magnitude. On a
                // tie, or when either error is NaN, the comparison is false and the descending
                // value is taken.
                this.ReadingError = Math.Abs(_AscReadingError) > Math.Abs(_DescReadingError) ? _AscReadingError : _DescReadingError;
            }
        }

        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                // The percent is assigned directly, and only its two-decimal text goes through
                // SetPropertyValue.
                _AscReadingErrorPercent = value;
                base.SetPropertyValue(ref _AscReadingErrorPercentStr, 
                    DecimalDigitsRound.Round(value, 2), "AscReadingErrorPercentStr");
            }
        }

        public string AscReadingErrorStr
        {
            get { return _AscReadingErrorStr; }
            set
            {
                // Stores the text as given, without rounding.
                base.SetPropertyValue(ref _AscReadingErrorStr, value, "AscReadingErrorStr");
            }
        }

        /// <summary>
        /// Read-only; written by the AscReadingErrorPercent setter.
        /// </summary>
        public string AscReadingErrorPercentStr
        {
            get {return this._AscReadingErrorPercentStr; }

        }

        public double DescReadingError
        {
            get { return _DescReadingError; }
            set 
            { 
                base.SetPropertyValue(ref _DescReadingError, value, "DescReadingError");
                base.SetPropertyValue(ref _DescReadingErrorStr, DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits), "DescReadingErrorStr");
                // Same larger-magnitude choice as in AscReadingError, so either setter leaves
                // ReadingError current.
                this.ReadingError = Math.Abs(_AscReadingError) > Math.Abs(_DescReadingError) ? _AscReadingError : _DescReadingError;
            }
        }

        public string DescReadingErrorStr
        {
            get { return _DescReadingErrorStr; }
            set
            {
                base.SetPropertyValue(ref _DescReadingErrorStr, value, "DescReadingErrorStr");
            }
        }

        /// <summary>
        /// Read-only; written by the DescReadingErrorPencent setter.
        /// </summary>
        public string DescReadingErrorPercentStr
        {
            get
            {
                return this._DescReadingErrorPercentStr;
            }
            
        }

        public double DescReadingErrorPencent
        {
            get
            {
                return _DescReadingErrorPencent;
            }
            set 
            {
                _DescReadingErrorPencent = value;
                base.SetPropertyValue(ref _DescReadingErrorPercentStr, 
                    DecimalDigitsRound.Round(value, 2), "DescReadingErrorPercentStr");
            }
        }

        public double ReadingError
        {
            get { return _ReadingError; }
            set
            {
                // Uses the generic lambda overload. NaN leaves the text unchanged; otherwise the
                // ToString output is rounded to UUTDecimalDigits.
                base.SetPropertyValue<double>(ref _ReadingError, value, () => ReadingError);
                if (!Double.IsNaN(_ReadingError))
                {
                    base.SetPropertyValue(ref _ReadingErrorStr, DecimalDigitsRound.Round(_ReadingError.ToString(), TestData.UUTDecimalDigits), "ReadingErrorStr");
                }
            }
        }

        public string ReadingErrorStr
        {
            get{ return _ReadingErrorStr;}
            set
            {
                _ReadingErrorStr = value;
                base.SetPropertyValue<string>(ref _ReadingErrorStr, value, () => ReadingErrorStr);
            }
        }

        public double HysterisisError
        {
            get { return _HysterisisError; }
            set 
            { 
                base.SetPropertyValue(ref _HysterisisError, value, "HysterisisError");
                // NaN keeps the previous text. Otherwise the number is rounded to
                // UUTDecimalDigits.
                if (!Double.IsNaN(_HysterisisError))
                {
                    base.SetPropertyValue(ref _HysterisisErrorStr, DecimalDigitsRound.Round(_HysterisisError.ToString(), TestData.UUTDecimalDigits), "HysterisisErrorStr");
                }
            }
        }

        public string HysterisisErrorStr
        {
            get { return _HysterisisErrorStr; }
            set
            {
                base.SetPropertyValue(ref _HysterisisErrorStr, value, "HysterisisErrorStr");
            }
        }

        public bool IsAscCollecting
        {
            get { return _IsAscCollecting; }
            set
            {
                base.SetPropertyValue(ref _IsAscCollecting, value, "IsAscCollecting");

                // Starting a pass marks it collected. Setting false leaves IsAscCollected
                // unchanged.
                if (value)
                {
                    IsAscCollected = true;
                }
            }
        }

        public bool IsAscCollected
        {
            get { return _IsAscCollected; }
            set
            {
                base.SetPropertyValue(ref _IsAscCollected, value, "IsAscCollected");
            }
        }

        public bool IsDescCollecting
        {
            get { return _IsDescCollecting; }
            set
            {
                base.SetPropertyValue(ref _IsDescCollecting, value, "IsDescCollecting");

                // Same rule for the descending pass.
                if (value)
                {
                    IsDescCollected = true;
                }
            }
        }

        public bool IsDescCollected
        {
            get { return _IsDescCollected; }
            set
            {
                base.SetPropertyValue(ref _IsDescCollected, value, "IsDescCollected");
            }
        }

        /// <summary>
        /// Only the two UUT readings are checked. The references and SetPoint are not.
        /// </summary>
        public override bool ValidData()
        {
            if (Double.IsNaN(AscUUTValue) ||
               Double.IsNaN(DescUUTValue))
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Returns false, changing nothing, unless the data is valid, TestData is a
        /// Process_LOOP_SignalIsolatorConverters_TestData and its UUTInfo is a
        /// LOOPSignalIsolatorConvertersGaugeInfo.
        /// </summary>
        public override bool Calculate()
        {
            if (!ValidData())
            {
                return false;
            }

            Process_LOOP_SignalIsolatorConverters_TestData testData = this.TestData as Process_LOOP_SignalIsolatorConverters_TestData;
            if (testData == null)
            {
                return false;
            }

            LOOPSignalIsolatorConvertersGaugeInfo uutInfo = testData.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            if (uutInfo == null)
            {
                return false;
            }

            Double tempValue = 0;
            // Span is the absolute distance between OutputUpValue and OutputDownValue. A zero span
            // makes the percentages infinite or NaN.
            Double span = Math.Abs(uutInfo.OutputUpValue - uutInfo.OutputDownValue);
            
            // These errors are signed and measured against SetPoint, replacing what the setters
            // stored. A reading of 12.1 at set point 12.0 with a span of 16 gives about 0.1, or
            // 0.625 percent.
            Double ascError = this.AscUUTValue - this.SetPoint;
            this.AscReadingError = ascError > 0 ? ascError + tempValue : ascError - tempValue;
            // Assigning through the properties refreshes the error text and ReadingError, and also
            // the two-decimal percent text.
            this.AscReadingErrorPercent = this.AscReadingError / span * 100;

            Double descError = this.DescUUTValue - this.SetPoint;
            this.DescReadingError = descError > 0 ? descError + tempValue : descError - tempValue;
            this.DescReadingErrorPencent = this.DescReadingError / span * 100;

            // Hysteresis is the gap between the two signed errors: +0.1 and -0.05 give 0.15. It
            // goes through the property, so its text refreshes too.
            this.HysterisisError = Math.Abs(ascError - descError);

            // Always true once the type checks pass.
            return true;
        }
    }
}
