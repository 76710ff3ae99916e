/*
 * Holds one calibration point for a loop indicator with ascending and descending runs. Assigning a
 * reference or UUT value writes an unsigned error, |UUT - reference|, straight into the backing
 * fields. The UUT setters also refresh the field behind the read-only HysterisisError, all without
 * running the error setters. Calculate later replaces the errors with signed values through the
 * setters, which update the error text and ReadingError, and adds percentages of the indicator's
 * output span and HysteresisError. HysteresisError, written by Calculate, and HysterisisError,
 * written by the value setters, are separate properties with separate texts.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;
using System;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class LOOPIndicators_SingleCyclePointData : SetPointDataBase
    {
        /// <summary>
        /// Passes both arguments to the base; this constructor assigns nothing itself.
        /// </summary>
        public LOOPIndicators_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
        }

        public LOOPIndicators_SingleCyclePointData()
        {

        }

        #region 基准和标准器的值
        /// <summary>
        /// Starts at 0 while the UUT values start as NaN.
        /// </summary>
        private double _AscRefValue;

        public double AscRefValue
        {
            get { return this._AscRefValue; }
            set
            {
                this.SetPropertyValue(ref this._AscRefValue, value, () => this.AscRefValue);
                // Writes the field through SetPropertyValue rather than the AscReadingError
                // setter, so the error text and ReadingError are not refreshed here. The result
                // stays NaN until AscUUTValue is set; for example, UUT 12.10 and reference 12.00
                // give 0.10, unsigned.
                this.SetPropertyValue(ref this._AscReadingError, Math.Abs(this.AscUUTValue - this.AscRefValue), () => this.AscReadingError);
            }
        }

        private string _AscRefValueStr = string.Empty;

        public string AscRefValueStr
        {
            get { return this._AscRefValueStr; }
            set { this.SetPropertyValue(ref this._AscRefValueStr, value, () => this.AscRefValueStr); }
        }

        private double _AscRefEMFValue;

        public double AscRefEMFValue
        {
            get { return this._AscRefEMFValue; }
            set
            {
                this.SetPropertyValue(ref this._AscRefEMFValue, value, () => this.AscRefEMFValue);
            }
        }

        private string _AscRefEMFValueStr;

        public string AscRefEMFValueStr
        {
            get { return this._AscRefEMFValueStr; }
            set { this.SetPropertyValue(ref this._AscRefEMFValueStr, value, () => this.AscRefEMFValueStr); }
        }


        private double _DescRefValue;

        public double DescRefValue
        {
            get { return this._DescRefValue; }
            set
            {
                this.SetPropertyValue(ref this._DescRefValue, value, () => this.DescRefValue);
                // Same unsigned direct write as AscRefValue, for the descending run.
                this.SetPropertyValue(ref this._DescReadingError, Math.Abs(this.DescUUTValue - this.DescRefValue), () => this.DescReadingError);
            }
        }

        private string _DescRefValueStr = string.Empty;

        public string DescRefValueStr
        {
            get { return this._DescRefValueStr; }
            set { this.SetPropertyValue(ref this._DescRefValueStr, value, () => this.DescRefValueStr); }
        }

        private double _DescRefEMFValue;

        public double DescRefEMFValue
        {
            get { return this._DescRefEMFValue; }
            set
            {
                this.SetPropertyValue(ref this._DescRefEMFValue, value, () => this.DescRefEMFValue);
            }
        }

        private string _DescRefEMFValueStr;

        public string DescRefEMFValueStr
        {
            get { return this._DescRefEMFValueStr; }
            set
            {
                this.SetPropertyValue(ref this._DescRefEMFValueStr, value, () => this.DescRefEMFValueStr);
            }
        }
        #endregion

        #region 被校表的示值
        private double _AscUUTValue = double.NaN;

        public double AscUUTValue
        {
            get { return this._AscUUTValue; }
            set
            {
                this.SetPropertyValue(ref this._AscUUTValue, value, () => this.AscUUTValue);
                this.SetPropertyValue(ref this._AscReadingError, Math.Abs(this.AscUUTValue - this.AscRefValue), () => this.AscReadingError);
                // Writes the backing field of HysterisisError, not HysteresisError, as |(AscUUT -
                // AscRef) - (DescUUT - DescRef)|, which is NaN until both UUT readings exist. For
                // example, ascending 12.10/12.00 and descending 11.95/12.00 give |0.10 - (-0.05)|
                // = 0.15. Reference setters do not refresh it, so it reflects the references as
                // they stood when a reading was last set.
                this.SetPropertyValue(ref this._HysterisisError, Math.Abs(this.AscUUTValue - this.AscRefValue - (this.DescUUTValue - this.DescRefValue)), () => this.HysterisisError);
            }
        }

        private string _AscUUTValueStr = string.Empty;

        public string AscUUTValueStr
        {
            get { return this._AscUUTValueStr; }
            set { this.SetPropertyValue(ref this._AscUUTValueStr, value, () => this.AscUUTValueStr); }
        }

        private double _DescUUTValue = double.NaN;

        public double DescUUTValue
        {
            get { return this._DescUUTValue; }
            set
            {
                this.SetPropertyValue(ref this._DescUUTValue, value, () => this.DescUUTValue);
                this.SetPropertyValue(ref this._DescReadingError, Math.Abs(this.DescUUTValue - this.DescRefValue), () => this.DescReadingError);
                // Same hysteresis formula, so setting either reading refreshes it.
                this.SetPropertyValue(ref this._HysterisisError, Math.Abs(this.AscUUTValue - this.AscRefValue - (this.DescUUTValue - this.DescRefValue)), () => this.HysterisisError);
            }
        }

        private string _DescUUTValueStr = string.Empty;

        public string DescUUTValueStr
        {
            get { return this._DescUUTValueStr; }
            set { this.SetPropertyValue(ref this._DescUUTValueStr, value, () => this.DescUUTValueStr); }
        }
        #endregion

        #region 误差

        /// <summary>
        /// Starts as NaN so ReadingError waits for both sides.
        /// </summary>
        private double _AscReadingError = double.NaN;

        public double AscReadingError
        {
            get { return this._AscReadingError; }
            set
            {
                // The text is rebuilt on every set, since the field may already hold this value
                // without matching text.
                this.SetPropertyValue(ref this._AscReadingError, value, () => this.AscReadingError);
                this.AscReadingErrorStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);

                // ReadingError is chosen only once both sides are non-NaN. It keeps the signed
                // value of the side with the larger magnitude and takes the descending side on a
                // tie; for example, Asc 0.2 and Desc -0.08 give 0.2.
                if (!double.IsNaN(this._AscReadingError) && !double.IsNaN(this._DescReadingError))
                {
                    this.ReadingError = Math.Abs(this._AscReadingError) > Math.Abs(this._DescReadingError) ? this._AscReadingError : this._DescReadingError;
                }
            }
        }

        private double _AscReadingErrorPercent = double.NaN;
        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                _AscReadingErrorPercent = value;
                // The number is stored without notification; only the two-decimal text notifies,
                // and it feeds the read-only AscReadingErrorPercentStr.
                this.SetPropertyValue(ref this._AscReadingErrorPercentStr, Cal2.Util.DecimalDigitsRound.Round(value, 2), () => this.AscReadingErrorPercentStr);
            }
        }

        private string _AscReadingErrorStr = string.Empty;

        public string AscReadingErrorStr
        {
            get { return this._AscReadingErrorStr; }
            set { this.SetPropertyValue(ref this._AscReadingErrorStr, value, () => this.AscReadingErrorStr); }
        }




        private string _AscReadingErrorPercentStr = "";
        public string AscReadingErrorPercentStr
        {
            get { return _AscReadingErrorPercentStr; }
        }

        private string _DescReadingErrorPercentStr = "";

        public string DescReadingErrorPercentStr
        {
            get { return _DescReadingErrorPercentStr; }
        }
        private double _DescReadingError = double.NaN;

        public double DescReadingError
        {
            get { return this._DescReadingError; }
            set
            {
                this.SetPropertyValue(ref this._DescReadingError, value, () => this.DescReadingError);
                // Text uses UUTDecimalDigits like the ascending error and is rebuilt on every
                // assignment, NaN included.
                this.DescReadingErrorStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);

                // Same selection as AscReadingError. The formula reads both fields, so the order
                // in which the sides are set does not change the result.
                if (!double.IsNaN(this._AscReadingError) && !double.IsNaN(this._DescReadingError))
                {
                    this.ReadingError = Math.Abs(this._AscReadingError) > Math.Abs(this._DescReadingError) ? this._AscReadingError : this._DescReadingError;
                }
            }
        }

        private double _DescReadingErrorPencent = double.NaN;
        public double DescReadingErrorPencent
        {
            get { return _DescReadingErrorPencent; }
            set
            {
                _DescReadingErrorPencent = value;
                // Same split as the ascending percent: the raw number is stored silently, and only
                // the two-decimal text notifies.
                this.SetPropertyValue(ref this._DescReadingErrorPercentStr, Cal2.Util.DecimalDigitsRound.Round(value, 2), () => this.DescReadingErrorPercentStr);
            }
        }
        private string _DescReadingErrorStr = string.Empty;

        public string DescReadingErrorStr
        {
            get { return _DescReadingErrorStr; }
            set { this.SetPropertyValue(ref this._DescReadingErrorStr, value, () => this.DescReadingErrorStr); }
        }

        /// <summary>
        /// Starts at 0, and its text starts null, until both errors are known.
        /// </summary>
        private double _ReadingError;

        public double ReadingError
        {
            get { return this._ReadingError; }
            set
            {
                this.SetPropertyValue(ref this._ReadingError, value, () => this.ReadingError);
                // A NaN keeps the previous text.
                if (!double.IsNaN(this._ReadingError))
                {
                    this.SetPropertyValue(ref this._ReadingErrorStr, Cal2.Util.DecimalDigitsRound.Round(this._ReadingError.ToString(), this.TestData.UUTDecimalDigits), () => this.ReadingErrorStr);
                }
            }
        }

        private string _ReadingErrorStr;

        public string ReadingErrorStr
        {
            get { return _ReadingErrorStr; }
            set
            {
                _ReadingErrorStr = value;
                this.SetPropertyValue(ref this._ReadingErrorStr, value, () => this.ReadingErrorStr);
            }
        }

        /// <summary>
        /// Starts as NaN; within this class only Calculate assigns it.
        /// </summary>
        private double _HysteresisError = double.NaN;

        public double HysteresisError
        {
            get { return this._HysteresisError; }
            set
            {
                this.SetPropertyValue(ref this._HysteresisError, value, () => this.HysteresisError);
                // NaN clears the text. Otherwise the value is rounded with ReferenceDecimalDigits,
                // not the UUTDecimalDigits used for the reading errors.
                if (double.IsNaN(value))
                    this.HysteresisErrorStr = string.Empty;
                else
                    this.HysteresisErrorStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
            }
        }

        private string _HysteresisErrorStr = string.Empty;

        public string HysteresisErrorStr
        {
            get { return this._HysteresisErrorStr; }
            set { this.SetPropertyValue(ref this._HysteresisErrorStr, value, () => this.HysteresisErrorStr); }
        }

        /// <summary>
        /// Read-only; its field is written by the UUT value setters.
        /// </summary>
        private double _HysterisisError = double.NaN;
        public double HysterisisError
        {
            get { return this._HysterisisError; }
        }

        private string _HysterisisErrorStr = string.Empty;
        public string HysterisisErrorStr
        {
            get { return _HysterisisErrorStr; }
            set
            {
                this.SetPropertyValue(ref this._HysterisisErrorStr, value, () => this.HysterisisErrorStr);
            }
        }
        #endregion

        #region 状态标记
        /// <summary>
        /// 标记是否正在收集数据
        /// </summary>
        private bool _IsAscCollecting = false;

        public bool IsAscCollecting
        {
            get { return this._IsAscCollecting; }
            set
            {
                this.SetPropertyValue(ref this._IsAscCollecting, value, () => this.IsAscCollecting);
                // Starting collection latches IsAscCollected; setting this back to false does not
                // clear it.
                if (value) this.IsAscCollected = true;
            }
        }

        /// <summary>
        /// 用于标记本点是否已经进行过数据处理
        /// </summary>
        private bool _IsAscCollected = false;

        public bool IsAscCollected
        {
            get { return this._IsAscCollected; }
            // Public setter here, so callers can set or clear the flag directly, besides the latch
            // in IsAscCollecting.
            set { this.SetPropertyValue(ref this._IsAscCollected, value, () => this.IsAscCollected); }
        }

        private bool _IsDescCollecting = false;

        public bool IsDescCollecting
        {
            get { return this._IsDescCollecting; }
            set
            {
                this.SetPropertyValue(ref this._IsDescCollecting, value, () => this.IsDescCollecting);
                // Same latch for the descending run; IsDescCollected is also publicly settable.
                if (value) this.IsDescCollected = true;
            }
        }

        private bool _IsDescCollected = false;

        public bool IsDescCollected
        {
            get { return this._IsDescCollected; }
            set { this.SetPropertyValue(ref this._IsDescCollected, value, () => this.IsDescCollected); }
        }
        #endregion

        public override bool ValidData()
        {
            // Only the UUT readings are checked. The references start at 0, so a point with no
            // reference entered still passes.
            if (double.IsNaN(this.AscUUTValue) || double.IsNaN(this.DescUUTValue))
            {
                return false;
            }
            return true;
        }

        public override bool Calculate()
        {
            // Each failure below returns false before any property is changed, so a point that
            // fails keeps its earlier errors.
            if (!this.ValidData())
            {
                return false;
            }

            // Both casts use as, so a TestData or UUT info of the wrong type yields false instead
            // of an exception.
            Process_LOOP_Indicators_TestData testData = this.TestData as Process_LOOP_Indicators_TestData;
            if (testData == null)
            {
                return false;
            }

            LOOPIndicatorsGaugeInfo uutInfo = testData.UUTInfo as LOOPIndicatorsGaugeInfo;
            if (uutInfo == null)
            {
                return false;
            }

            // Span of the indicator's output range; for example, outputs 20 and 4 give 16. If both
            // outputs are equal the span is 0, and the percentages become infinite, or NaN for a
            // zero error, by double division.
            double diffScale = Math.Abs(uutInfo.OutputUpValue - uutInfo.OutputDownValue);
            // Signed errors set through the setters replace the unsigned values the value setters
            // left in the fields, and they refresh the error texts and ReadingError. For example,
            // UUT 12.20 against reference 12.00 gives 0.20, and 0.20 / 16 * 100 = 1.25%.
            this.AscReadingError = this.AscUUTValue - this.AscRefValue;
            this.AscReadingErrorPercent = this.AscReadingError / diffScale * 100;
            // For example, UUT 11.92 against reference 12.00 gives -0.08, which is -0.5% of a span
            // of 16.
            this.DescReadingError = this.DescUUTValue - this.DescRefValue;
            this.DescReadingErrorPencent = this.DescReadingError / diffScale * 100;
            // Uses the signed errors just set, so the examples above give |0.20 - (-0.08)| = 0.28.
            // HysterisisError is not updated here.
            this.HysteresisError = Math.Abs(this.AscReadingError - this.DescReadingError);
            return true;
        }
    }
}
