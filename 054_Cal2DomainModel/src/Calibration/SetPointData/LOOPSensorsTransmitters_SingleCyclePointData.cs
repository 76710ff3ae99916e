/*
 * Holds one set point of a single-cycle check with an ascending and a descending pass: reference
 * values, their EMF equivalents, the readings of the unit under test and the errors derived from
 * them. Values cascade through the setters. A reference value is converted with the UUT info's
 * PressureToEMF into the stored EMF value. An EMF value or UUT reading sets that direction's
 * signed error (UUT minus reference EMF). Each error refreshes its own text and, once both
 * directions have one, ReadingError via GetAbsMaxValue and HysterisisError as the absolute gap
 * between them. Calculate then scales the errors to percentages of the transmitter span.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;
using Cal2.MetrologyBase;
using System.Linq.Expressions;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class LOOPSensorsTransmitters_SingleCyclePointData : SetPointDataBase
    {
        /// <summary>
        /// Reference and EMF values start at 0, not NaN, so they count as present until NaN is
        /// stored. The UUT readings and every error start as NaN.
        /// </summary>
        private double _AscRefValue = 0;
        private double _DescRefValue = 0;
        private double _AscRefEMFValue = 0;
        private double _DescRefEMFValue = 0;

        private double _ReadingError = 0;
        /// <summary>
        /// Starts as null rather than empty until ReadingError is first assigned.
        /// </summary>
        private string _ReadingErrorStr = null;

        private string _AscRefValueStr = string.Empty;
        private string _DescRefValueStr = string.Empty;
        private string _AscRefEMFValueStr = string.Empty;
        private string _DescRefEMFValueStr = string.Empty;
        private double _AscUUTValue = Double.NaN;
        private string _AscUUTValueStr = string.Empty;
        private double _DescUUTValue = Double.NaN;
        private string _DescUUTValueStr = string.Empty;
        private double _AscReadingError = double.NaN;
        private double _AscReadingErrorPercent = double.NaN;
        private string _AscReadingErrorStr = string.Empty;
        private string _AscReadingErrorPercentStr = "";
        private String _DescReadingErrorPercentStr = "";
        private double _DescReadingError = Double.NaN;
        private double _DescReadingErrorPencent = Double.NaN;
        private string _DescReadingErrorStr = string.Empty;
        private double _HysterisisError = double.NaN;
        private string _HysterisisErrorStr = string.Empty;

        private bool _IsAscCollecting = false;
        private bool _IsAscCollected = false;
        private bool _IsDescCollecting = false;
        private bool _IsDescCollected = false;

        /// <summary>
        /// TestData is assigned again after the base call. The setters read TestData.UUTInfo and
        /// its decimal-digit settings, so it must be in place before any value is set.
        /// </summary>
        public LOOPSensorsTransmitters_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.TestData = testData;
        }

        /// <summary>
        /// Sets TestData without passing a calibration point.
        /// </summary>
        public LOOPSensorsTransmitters_SingleCyclePointData(TestDataBase testData)
        {
            this.TestData = testData;
        }

        public LOOPSensorsTransmitters_SingleCyclePointData()
        { }

        public double AscRefValue
        {
            get
            {
                return _AscRefValue;
            }
            set
            {
                base.SetPropertyValue(ref  _AscRefValue, value, "AscRefValue");
                // UUTInfo must be a TransmitterGaugeParaBase, because the result of the as-cast is
                // used without a null check.
                TransmitterGaugeParaBase uutInfo = this.TestData.UUTInfo as TransmitterGaugeParaBase;
                // Keeps the EMF equivalent in step with the reference value just stored.
                base.SetPropertyValue(ref _AscRefEMFValue, uutInfo.PressureToEMF(value), "AscRefEMFValue");
            }
        }

        public string AscRefValueStr
        {
            get { return _AscRefValueStr; }
            set
            {
                base.SetPropertyValue(ref _AscRefValueStr, value, "AscRefValueStr");
                TransmitterGaugeParaBase uutInfo = this.TestData.UUTInfo as TransmitterGaugeParaBase;
                Double temp;
                // Text input only drives the EMF text: a string that parses under the current
                // culture is converted and rounded to ReferenceDecimalDigits, and anything else
                // clears AscRefEMFValueStr. The numeric fields are not touched.
                if (Double.TryParse(value, out temp))
                    AscRefEMFValueStr = DecimalDigitsRound.Round(uutInfo.PressureToEMF(temp), TestData.ReferenceDecimalDigits);
                else
                    AscRefEMFValueStr = String.Empty;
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
                TransmitterGaugeParaBase uutInfo = this.TestData.UUTInfo as TransmitterGaugeParaBase;
                base.SetPropertyValue(ref _DescRefEMFValue, uutInfo.PressureToEMF(value), "DescRefEMFValue");
            }
        }

        public string DescRefValueStr
        {
            get { return _DescRefValueStr; }
            set
            {
                base.SetPropertyValue(ref _DescRefValueStr, value, "DescRefValueStr");
                TransmitterGaugeParaBase uutInfo = this.TestData.UUTInfo as TransmitterGaugeParaBase;
                Double temp;
                // Same as AscRefValueStr: a parseable string gives rounded EMF text, and any other
                // string empties DescRefEMFValueStr.
                if (Double.TryParse(value, out temp))
                    DescRefEMFValueStr = DecimalDigitsRound.Round(uutInfo.PressureToEMF(temp), TestData.ReferenceDecimalDigits);
                else
                    DescRefEMFValueStr = String.Empty;
            }
        }

        public double AscRefEMFValue
        {
            get
            {
                return _AscRefEMFValue;
            }
            set 
            { 
                base.SetPropertyValue(ref _AscRefEMFValue,value, "AscRefEMFValue");
                if (!Double.IsNaN(AscUUTValue) && !Double.IsNaN(AscRefEMFValue))
                {
                    // The signed error goes through the property so its text and ReadingError
                    // follow, as in the UUT setter.
                    this.AscReadingError = AscUUTValue - AscRefEMFValue;
                    // Hysteresis is refreshed only once the descending error already exists.
                    if (!Double.IsNaN(this.DescReadingError))
                        this.HysterisisError = Math.Abs(this.DescReadingError - this.AscReadingError);
                }
            }
        }

        public string AscRefEMFValueStr
        {
            get { return _AscRefEMFValueStr; }
            set { base.SetPropertyValue(ref _AscRefEMFValueStr, value, "AscRefEMFValueStr"); }
        }

        public double DescRefEMFValue
        {
            get
            {
                return _DescRefEMFValue;
            }
            set
            {
                base.SetPropertyValue(ref _DescRefEMFValue, value, "DescRefEMFValue");

                if (!Double.IsNaN(_DescRefEMFValue) && !Double.IsNaN(_DescUUTValue))
                {
                    // The signed value goes through the property so the text and the overall
                    // error refresh, as in the DescUUTValue setter.
                    this.DescReadingError = _DescUUTValue - _DescRefEMFValue;
                    if (!Double.IsNaN(this.AscReadingError))
                        this.HysterisisError = Math.Abs(this.DescReadingError - this.AscReadingError);
                }
            }
        }

        public string DescRefEMFValueStr
        {
            get { return _DescRefEMFValueStr; }
            set { base.SetPropertyValue(ref _DescRefEMFValueStr, value, "DescRefEMFValueStr"); }
        }

        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set
            {
                base.SetPropertyValue(ref _AscUUTValue, value, "AscUUTValue");

                // Keeps the sign: a reading of 12.3 against an EMF value of 12.0 gives an
                // ascending error of about 0.3.
                if (!Double.IsNaN(_AscUUTValue) && !Double.IsNaN(_AscRefEMFValue))
                {
                    this.AscReadingError = _AscUUTValue - _AscRefEMFValue;
                }

                // This check is separate from the block above, so hysteresis is also refreshed
                // when the ascending error was already set. With ascending 0.3 and descending -0.1
                // it becomes 0.4.
                if (!Double.IsNaN(this.DescReadingError) && !Double.IsNaN(this.AscReadingError))
                {
                    this.HysterisisError = Math.Abs(this.DescReadingError - this.AscReadingError);
                }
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

                // Descending error is the reading minus the descending reference EMF, sign kept,
                // e.g. 11.9 against 12.0 gives about -0.1.
                if (!Double.IsNaN(_DescRefEMFValue) && !Double.IsNaN(_DescUUTValue))
                {
                    this.DescReadingError = _DescUUTValue - _DescRefEMFValue;
                }

                // Same hysteresis refresh as in AscUUTValue, so whichever reading arrives second
                // completes it.
                if (!Double.IsNaN(this.DescReadingError) && !Double.IsNaN(this.AscReadingError))
                {
                    this.HysterisisError = Math.Abs(this.DescReadingError - this.AscReadingError);
                }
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
                // Uses the overload of SetPropertyValue that names the property by a lambda
                // instead of a string.
                base.SetPropertyValue(ref _AscReadingError, value, () => this.AscReadingError);
                // NaN clears the text instead of keeping the old one. A number is rounded to
                // UUTDecimalDigits here, and the AscReadingErrorStr setter then rounds that text
                // again to ReferenceDecimalDigits.
                if (Double.IsNaN(value))
                    this.AscReadingErrorStr = "";
                else
                this.AscReadingErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);

                // ReadingError is derived only once both directions have an error. The list given
                // to GetAbsMaxValue holds the ascending and then the descending value.
                if (!Double.IsNaN(_AscReadingError) && !Double.IsNaN(_DescReadingError))
                {
                    this.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { _AscReadingError, _DescReadingError });
                }
            }
        }

        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                // The percent is assigned straight to its field, and only its two-decimal text
                // goes through SetPropertyValue. With no NaN check, a NaN percent is also passed
                // to DecimalDigitsRound.Round.
                _AscReadingErrorPercent = value;
                base.SetPropertyValue(ref _AscReadingErrorPercentStr,
                    DecimalDigitsRound.Round(value, 2), "AscReadingErrorPercentStr");
            }
        }

        public string AscReadingErrorStr
        {
            get { return _AscReadingErrorStr; }
            // Every value assigned, including the empty string from a NaN error, is rounded with
            // ReferenceDecimalDigits before it is stored.
            set { base.SetPropertyValue(ref _AscReadingErrorStr, 
                DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits), "AscReadingErrorStr"); }
        }

        /// <summary>
        /// Read-only. The text is written only by the AscReadingErrorPercent setter.
        /// </summary>
        public string AscReadingErrorPercentStr
        {
            get
            {
                return this._AscReadingErrorPercentStr;
            }
        }

        /// <summary>
        /// Read-only. The text is written only by the DescReadingErrorPencent setter.
        /// </summary>
        public string DescReadingErrorPercentStr
        {
            get
            {
                return this._DescReadingErrorPercentStr;
            }
        }

        public double DescReadingError
        {
            get { return _DescReadingError; }
            set
            {
                // Works like AscReadingError for the descending pass: text cleared on NaN or
                // rounded otherwise, then ReadingError refreshed once both errors exist.
                base.SetPropertyValue(ref _DescReadingError, value, () => this.DescReadingError);
                if (Double.IsNaN(value))
                    this.DescReadingErrorStr = "";
                else
                    this.DescReadingErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);

                if (!Double.IsNaN(_AscReadingError) && !Double.IsNaN(_DescReadingError))
                {
                    this.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { _AscReadingError, _DescReadingError });
                }
            }
        }

        /// <summary>
        /// Descending percent, set by Calculate. Like the ascending one, the number is assigned
        /// directly and its text is rounded to two decimals.
        /// </summary>
        public double DescReadingErrorPencent
        {
            get { return _DescReadingErrorPencent; }
            set
            {
                _DescReadingErrorPencent = value;
                base.SetPropertyValue(ref _DescReadingErrorPercentStr, DecimalDigitsRound.Round(value, 2),
                    "DescReadingErrorPercentStr");
            }
        }

        public string DescReadingErrorStr
        {
            get { return _DescReadingErrorStr; }
            set { base.SetPropertyValue(ref _DescReadingErrorStr,
                DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits), "DescReadingErrorStr"); }
        }

        public double ReadingError
        {
            get { return _ReadingError; }
            set
            {
                // Holds the value GetAbsMaxValue returns for the two direction errors. NaN empties
                // the text; otherwise the text is rounded to UUTDecimalDigits.
                base.SetPropertyValue(ref _ReadingError, value, () => this.ReadingError);
                if (Double.IsNaN(value))
                    this.ReadingErrorStr = "";
                else
                    this.ReadingErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        public string ReadingErrorStr
        {
            get { return _ReadingErrorStr; }
            set { base.SetPropertyValue(ref _ReadingErrorStr, value, () => this.ReadingErrorStr); }
        }

        public double HysterisisError
        {
            get { return _HysterisisError; }
            set
            {
                base.SetPropertyValue(ref _HysterisisError, value, "HysterisisError");
                // NaN leaves the previous text. Otherwise the number is turned into a string with
                // ToString and then rounded to UUTDecimalDigits.
                if (!Double.IsNaN(_HysterisisError))
                {
                    base.SetPropertyValue(ref _HysterisisErrorStr,
                        DecimalDigitsRound.Round(_HysterisisError.ToString(), TestData.UUTDecimalDigits), "HysterisisErrorStr");
                }
            }
        }

        public string HysterisisErrorStr
        {
            get { return _HysterisisErrorStr; }
            set { base.SetPropertyValue(ref _HysterisisErrorStr, value, "HysterisisErrorStr"); }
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
        /// Checks both references and both UUT readings. Because the references start at 0, a fresh
        /// instance fails here only on the NaN UUT readings.
        /// </summary>
        public override bool ValidData()
        {
            if (Double.IsNaN(AscRefValue) 
                || Double.IsNaN(DescRefValue)
                || Double.IsNaN(AscUUTValue)
                || Double.IsNaN(DescUUTValue)
                )
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Returns false, changing nothing, unless the data is valid, TestData is a
        /// Process_LOOP_SensorsTransmitters_TestData and its UUTInfo is a
        /// LOOPSensorsTransmittersGaugeInfo. It does not recompute the errors; it only scales the
        /// ones the setters produced.
        /// </summary>
        public override bool Calculate()
        {
            if (!ValidData())
            {
                return false;
            }

            Process_LOOP_SensorsTransmitters_TestData testData = this.TestData as Process_LOOP_SensorsTransmitters_TestData;
            if (testData == null)
            {
                return false;
            }

            LOOPSensorsTransmittersGaugeInfo uutInfo = testData.UUTInfo as LOOPSensorsTransmittersGaugeInfo;
            if (uutInfo == null)
            {
                return false;
            }

            // analyze reading error percent
            Double span = Math.Abs(uutInfo.TransMitterUpValue - uutInfo.TransMitterDownValue);
            // Span is the absolute distance between TransMitterUpValue and TransMitterDownValue:
            // 20 and 4 give 16, so an ascending error of 0.08 becomes 0.5 percent. A zero span
            // gives an infinite or NaN percent, and a NaN error is skipped.
            if (!Double.IsNaN(this.AscReadingError))
            {
                this.AscReadingErrorPercent = this.AscReadingError / span * 100;
            }
            if (!Double.IsNaN(this.DescReadingError))
            {
                this.DescReadingErrorPencent = this.DescReadingError / span * 100;
            }

            // Still returns true when an error was NaN and its percent was left alone.
            return true;
        }
    }
}
