/*
 * Holds one calibration point for a signal-converter style meter with an ascending (Asc) and a
 * descending (Desc) run, and keeps its derived values in step as each input is set. Setting a
 * reference value converts it to EMF through the UUT info's PressureToEMF. The EMF and UUT setters
 * then compute the signed reading error as the UUT reading minus the reference EMF, and each
 * reading-error setter picks the side with the larger magnitude as ReadingError. Hysteresis is
 * recomputed from both sides whenever both errors are known. TestData must be assigned before any
 * reference or error value is set, because these setters read its UUTInfo and digit settings.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class FLOWTachometersVortexMeters_SingleCyclePointData : SetPointDataBase
    {
        /// <summary>
        /// Passes both arguments to the base and also assigns TestData here, so the setters below
        /// can reach TestData.UUTInfo and its digit settings.
        /// </summary>
        public FLOWTachometersVortexMeters_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.TestData = testData;
        }

        /// <summary>
        /// Leaves the calibration point unset and only stores TestData, which the setters below
        /// read.
        /// </summary>
        public FLOWTachometersVortexMeters_SingleCyclePointData(TestDataBase testData)
        {
            this.TestData = testData;
        }

        public FLOWTachometersVortexMeters_SingleCyclePointData() { }

        #region 基准和标准器的值
        /// <summary>
        /// Starts at 0, not NaN, so ValidData treats the ascending reference as present until a NaN
        /// is assigned.
        /// </summary>
        private double _AscRefValue;
        public double AscRefValue
        {
            get { return this._AscRefValue; }
            // Requires TestData.UUTInfo to implement ISingalConverterLikeTransmitter. The pressure
            // value is kept as entered, and only its EMF conversion feeds the error calculation.
            set
            {
                this.SetPropertyValue(ref this._AscRefValue, value, () => this.AscRefValue);                
                ISingalConverterLikeTransmitter test = this.TestData.UUTInfo as ISingalConverterLikeTransmitter;
                // The EMF value goes through the AscRefEMFValue setter, so AscReadingError is
                // recomputed as well.
                this.AscRefEMFValue = test.PressureToEMF(value);
            }
        }

        private string _AscRefValueStr = string.Empty;
        public string AscRefValueStr
        {
            get { return this._AscRefValueStr; }
            set
            {
                this.SetPropertyValue(ref this._AscRefValueStr, value, () => this.AscRefValueStr);
                ISingalConverterLikeTransmitter test = this.TestData.UUTInfo as ISingalConverterLikeTransmitter;

                double tempValue;
                // Only text is converted here. Parsable text sets AscRefEMFValueStr to the EMF
                // text rounded with ReferenceDecimalDigits, but leaves the numeric AscRefEMFValue
                // and the errors untouched. Unparsable text, such as an empty string, clears the
                // EMF text.
                if (double.TryParse(value, out tempValue))
                    this.AscRefEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(test.PressureToEMF(tempValue), this.TestData.ReferenceDecimalDigits);
                else
                    this.AscRefEMFValueStr = string.Empty;
            }
        }

        private double _DescRefValue;
        public double DescRefValue
        {
            get { return this._DescRefValue; }
            set
            {
                // Mirrors AscRefValue for the descending run; the converted EMF, not the pressure,
                // is what the descending error is measured against.
                this.SetPropertyValue(ref this._DescRefValue, value, () => this.DescRefValue);
                ISingalConverterLikeTransmitter test = this.TestData.UUTInfo as ISingalConverterLikeTransmitter;
                // As with the rising run, the value goes through the setter, so DescReadingError
                // is refreshed here.
                this.DescRefEMFValue = test.PressureToEMF(value);
            }
        }

        private string _DescRefValueStr = string.Empty;
        public string DescRefValueStr
        {
            get { return this._DescRefValueStr; }
            set
            {
                this.SetPropertyValue(ref this._DescRefValueStr, value, () => this.DescRefValueStr);
                ISingalConverterLikeTransmitter test = this.TestData.UUTInfo as ISingalConverterLikeTransmitter;

                double tempValue;
                // Same text-only conversion as AscRefValueStr, applied to the descending
                // reference.
                if (double.TryParse(value, out tempValue))
                    this.DescRefEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(test.PressureToEMF(tempValue), this.TestData.ReferenceDecimalDigits);
                else
                    this.DescRefEMFValueStr = string.Empty;
            }
        }

        /// <summary>
        /// Starts at 0 rather than NaN, so the error guard in AscUUTValue passes as soon as a UUT
        /// reading arrives. For example, AscUUTValue 4.2 assigned before any reference gives
        /// AscReadingError 4.2.
        /// </summary>
        private double _AscRefEMFValue;
        public double AscRefEMFValue
        {
            get { return this._AscRefEMFValue; }
            set
            {
                // Stores the EMF value first so the error steps below read the new value. A NaN
                // keeps the previous EMF text and skips the error update, but hysteresis is still
                // rechecked.
                this.SetPropertyValue(ref this._AscRefEMFValue, value, () => this.AscRefEMFValue);
                // This branch runs only when the value is not NaN, so the EMF text is rebuilt for
                // a valid input.
                if (!double.IsNaN(this._AscRefEMFValue))
                {
                    ISingalConverterLikeTransmitter test = this.TestData.UUTInfo as ISingalConverterLikeTransmitter;
                    this.AscRefEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(this._AscRefEMFValue, this.TestData.ReferenceDecimalDigits);
                }

                //-- 误差
                if (!double.IsNaN(this.AscUUTValue) && !double.IsNaN(this.AscRefEMFValue))
                {
                    // Signed error through the setter, so ReadingError is recomputed as in the
                    // AscUUTValue path.
                    this.AscReadingError = this.AscUUTValue - this.AscRefEMFValue;
                }
                // Runs even when this side's error did not change, so hysteresis always reflects
                // both current errors. For example, Asc error 0.02 and Desc error -0.01 give
                // |-0.01 - 0.02| = 0.03.
                if (!double.IsNaN(this.DescReadingError) && !double.IsNaN(this.AscReadingError))
                {
                    this.HysterisisError = Math.Abs(this.DescReadingError - this.AscReadingError);
                }
            }
        }

        /// <summary>
        /// Written by the EMF setter and by AscRefValueStr; its own setter only stores the text and
        /// notifies.
        /// </summary>
        private string _AscRefEMFValueStr = string.Empty;
        public string AscRefEMFValueStr
        {
            get { return this._AscRefEMFValueStr; }
            set
            {
                this.SetPropertyValue(ref this._AscRefEMFValueStr, value, () => this.AscRefEMFValueStr);
            }
        }

        /// <summary>
        /// Starts at 0 like the ascending EMF, so the descending error is computed once
        /// DescUUTValue is set.
        /// </summary>
        private double _DescRefEMFValue;
        public double DescRefEMFValue
        {
            get { return _DescRefEMFValue; }
            set
            {
                this.SetPropertyValue(ref this._DescRefEMFValue, value, () => this.DescRefEMFValue);
                // A NaN leaves the previous EMF text in place rather than clearing it.
                if (!double.IsNaN(this._DescRefEMFValue))
                {
                    this.DescRefEMFValueStr = Cal2.Util.DecimalDigitsRound.Round(this._DescRefEMFValue, this.TestData.ReferenceDecimalDigits);
                }

                //-- 误差
                if (!double.IsNaN(this._DescRefEMFValue) && !double.IsNaN(this._DescUUTValue))
                {
                    // Signed error through the DescReadingError setter, so ReadingError is
                    // refreshed here.
                    this.DescReadingError = this._DescUUTValue - this._DescRefEMFValue;
                }
                // Hysteresis needs both runs; while either error is NaN it keeps its last value.
                if (!double.IsNaN(this.DescReadingError) && !double.IsNaN(this.AscReadingError))
                {
                    this.HysterisisError = Math.Abs(this.DescReadingError - this.AscReadingError);
                }
            }
        }
        private string _DescRefEMFValueStr = string.Empty;
        public string DescRefEMFValueStr
        {
            get { return _DescRefEMFValueStr; }
            set
            {
                this.SetPropertyValue(ref this._DescRefEMFValueStr, value, () => this.DescRefEMFValueStr);
            }
        }
        #endregion

        #region 被校表的值
        /// <summary>
        /// Starts as NaN so no error is computed until a UUT reading is assigned.
        /// </summary>
        private double _AscUUTValue = double.NaN;
        public double AscUUTValue
        {
            get { return this._AscUUTValue; }
            set
            {
                this.SetPropertyValue(ref this._AscUUTValue, value, () => this.AscUUTValue);

                //-- 误差
                if (!double.IsNaN(this._AscUUTValue) && !double.IsNaN(this._AscRefEMFValue))
                {
                    // The error is signed: UUT reading minus reference EMF, so a reading above the
                    // reference is positive. For example, 4.05 against 4.00 gives 0.05.
                    this.AscReadingError = this.AscUUTValue - this.AscRefEMFValue;
                }
                if (!double.IsNaN(this.DescReadingError) && !double.IsNaN(this.AscReadingError))
                {
                    this.HysterisisError = Math.Abs(this.DescReadingError - this.AscReadingError);
                }
            }
        }

        /// <summary>
        /// Stored as given. This text is not derived from AscUUTValue; the numeric and text forms
        /// are set independently.
        /// </summary>
        private string _AscUUTValueStr = string.Empty;
        public string AscUUTValueStr
        {
            get { return this._AscUUTValueStr; }
            set
            {
                this.SetPropertyValue(ref this._AscUUTValueStr, value, () => this.AscUUTValueStr);
            }
        }

        /// <summary>
        /// Starts as NaN so the descending error waits for a reading.
        /// </summary>
        private double _DescUUTValue = double.NaN;
        public double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                this.SetPropertyValue(ref this._DescUUTValue, value, () => this.DescUUTValue);

                //-- 误差
                if (!double.IsNaN(this._DescRefEMFValue) && !double.IsNaN(this._DescUUTValue))
                {
                    // Same rule as the ascending side: UUT reading minus descending reference EMF,
                    // sign kept.
                    this.DescReadingError = this._DescUUTValue - this._DescRefEMFValue;
                }
                if (!double.IsNaN(this.DescReadingError) && !double.IsNaN(this.AscReadingError))
                {
                    this.HysterisisError = Math.Abs(this.DescReadingError - this.AscReadingError);
                }
            }
        }

        /// <summary>
        /// Set independently of DescUUTValue, as with the ascending text.
        /// </summary>
        private string _DescUUTValueStr = string.Empty;
        public string DescUUTValueStr
        {
            get { return this._DescUUTValueStr; }
            set
            {
                this.SetPropertyValue(ref this._DescUUTValueStr, value, () => this.DescUUTValueStr);
            }
        }
        #endregion

        #region 误差
        /// <summary>
        /// Starts as NaN so ReadingError and hysteresis wait for a computed error.
        /// </summary>
        private double _AscReadingError = double.NaN;
        public double AscReadingError
        {
            get { return this._AscReadingError; }
            set
            {
                this.SetPropertyValue(ref this._AscReadingError, value, () => this.AscReadingError);

                // Keeps the side with the larger magnitude, sign included. A tie, or a NaN on
                // either side, picks DescReadingError, because any comparison with NaN is false.
                // For example, Asc -0.04 and Desc 0.03 give -0.04, while Asc 0.03 and Desc NaN
                // give NaN, and ReadingError then keeps its old text.
                this.ReadingError = Math.Abs(this._AscReadingError) > Math.Abs(this._DescReadingError) ? this._AscReadingError : this._DescReadingError;           
            }
        }

        private double _AscReadingErrorPercent = double.NaN;
        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                // The number is stored directly without notification. Only the text, rounded to
                // two decimals, goes through SetPropertyValue, and that is how the read-only
                // AscReadingErrorPercentStr gets its value.
                _AscReadingErrorPercent = value;
                this.SetPropertyValue(ref this._AscReadingErrorPercentStr, Cal2.Util.DecimalDigitsRound.Round(value, 2),()=>this.AscReadingErrorPercentStr);
            }
        }
        private string _AscReadingErrorStr = string.Empty;
        public string AscReadingErrorStr
        {
            get { return this._AscReadingErrorStr; }
            set
            {
                // The incoming text is itself rounded to UUTDecimalDigits before it is stored.
                this.SetPropertyValue(ref this._AscReadingErrorStr, Cal2.Util.DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits), () => this.AscReadingErrorStr);
            }
        }

        /// <summary>
        /// Read-only; written only through AscReadingErrorPercent.
        /// </summary>
        private string _AscReadingErrorPercentStr = "";
        public string AscReadingErrorPercentStr
        {
            get { return _AscReadingErrorPercentStr; }
        }
       

     
        /// <summary>
        /// Read-only; written only through DescReadingErrorPencent.
        /// </summary>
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

                // Same selection as in AscReadingError. The formula reads both fields, so the
                // result does not depend on which side was set last.
                this.ReadingError = Math.Abs(this._AscReadingError) > Math.Abs(this._DescReadingError) ? this._AscReadingError : this._DescReadingError;           
            }
        }
        private double _DescReadingErrorPencent = double.NaN;
        public double DescReadingErrorPencent
        {
            get { return _DescReadingErrorPencent; }
            set
            {
                // Same split as AscReadingErrorPercent: the raw number is stored silently, and
                // only the two-decimal text notifies.
                _DescReadingErrorPencent = value;
                this.SetPropertyValue(ref this._DescReadingErrorPercentStr, Cal2.Util.DecimalDigitsRound.Round(value, 2),()=>this.DescReadingErrorPercentStr);
            }
        }
        private string _DescReadingErrorStr = string.Empty;
        public string DescReadingErrorStr
        {
            get { return _DescReadingErrorStr; }
            set
            {
                // Rounded to UUTDecimalDigits on the way in, as with AscReadingErrorStr.
                this.SetPropertyValue(ref this._DescReadingErrorStr, Cal2.Util.DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits), () => this.DescReadingErrorStr);
            }
        }

        /// <summary>
        /// Starts at 0 rather than NaN, and its text starts null, until a reading-error setter
        /// assigns it.
        /// </summary>
        private double _ReadingError;
        public double ReadingError
        {
            get { return this._ReadingError; }
            set
            {
                this.SetPropertyValue(ref this._ReadingError, value, () => this.ReadingError);
                // A NaN result keeps the previous text; otherwise the value is formatted with
                // ToString and then rounded to UUTDecimalDigits.
                if (!double.IsNaN(this._ReadingError))
                    this.SetPropertyValue(ref this._ReadingErrorStr, Cal2.Util.DecimalDigitsRound.Round(this._ReadingError.ToString(),  this.TestData.UUTDecimalDigits), () => this.ReadingErrorStr);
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
        /// Starts as NaN and is assigned only once both reading errors are known.
        /// </summary>
        private double _HysterisisError = double.NaN;
        public double HysterisisError
        {
            get { return this._HysterisisError; }
            set
            {
                this.SetPropertyValue(ref this._HysterisisError, value, () => this.HysterisisError);
                // A NaN leaves the old text; otherwise the text is rounded to UUTDecimalDigits and
                // written straight to the backing field.
                if (!double.IsNaN(this._HysterisisError))
                    this.SetPropertyValue(ref this._HysterisisErrorStr, Cal2.Util.DecimalDigitsRound.Round(this._HysterisisError.ToString(), this.TestData.UUTDecimalDigits), () => this.HysterisisErrorStr);
            }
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
                // Starting collection latches IsAscCollected. Setting this back to false stops
                // collection without clearing that flag, and nothing in this class clears it.
                if (value) this.IsAscCollected = true;
            }
        }

        /// <summary>
        /// 用于标记本点是否已经进行过数据处理
        /// </summary>
        private bool _IsAscCollected = false;
        /// <summary>
        /// Private setter, so within this class IsAscCollecting is its only writer.
        /// </summary>
        public bool IsAscCollected
        {
            get { return this._IsAscCollected; }
            private set
            {
                this.SetPropertyValue(ref this._IsAscCollected, value, () => this.IsAscCollected);
            }
        }

        private bool _IsDescCollecting = false;
        public bool IsDescCollecting
        {
            get { return this._IsDescCollecting; }
            set
            {
                this.SetPropertyValue(ref this._IsDescCollecting, value, () => this.IsDescCollecting);
                // Same latch for the descending run.
                if (value) this.IsDescCollected = true;
            }
        }

        private bool _IsDescCollected = false;
        public bool IsDescCollected
        {
            get { return this._IsDescCollected; }
            private set
            {
                this.SetPropertyValue(ref this._IsDescCollected, value, () => this.IsDescCollected);
            }
        }
        #endregion
       

        public override bool ValidData()
        {
            // Requires both references and both UUT readings to be non-NaN. The references start
            // at 0, so in practice the UUT readings, which start as NaN, decide the result until a
            // NaN reference is assigned.
            if (double.IsNaN(this.AscRefValue) || double.IsNaN(this.DescRefValue) || double.IsNaN(this.AscUUTValue) || double.IsNaN(this.DescUUTValue))
                return false;
            return true;
        }
    }
}
