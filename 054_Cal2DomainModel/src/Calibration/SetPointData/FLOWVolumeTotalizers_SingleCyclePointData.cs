/*
 * Holds one calibration point for a volume totalizer that is measured on the ascending run only.
 * Setting either the reference value or the UUT reading recomputes AscReadingError as the UUT
 * reading minus the TotalFlow configured on the UUT info, once both are non-NaN, and that setter
 * refreshes the rounded error text. Numeric values keep rounded text twins that use TestData's
 * ReferenceDecimalDigits or UUTDecimalDigits, and a pulse count is kept with zero decimals.
 * TestData must be assigned before these setters run, and its UUTInfo must be a
 * FLOWVolumeTotalizersGaugeInfo once both values are known.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class FLOWVolumeTotalizers_SingleCyclePointData : SetPointDataBase
    {
        public FLOWVolumeTotalizers_SingleCyclePointData()
        { }

        /// <summary>
        /// Stores TestData without a calibration point; the setters read it for digit settings and
        /// TotalFlow.
        /// </summary>
        public FLOWVolumeTotalizers_SingleCyclePointData(TestDataBase testData)
        {
            this.TestData = testData;
        }

        /// <summary>
        /// Passes both arguments to the base and also assigns TestData here.
        /// </summary>
        public FLOWVolumeTotalizers_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            :base(testData, calPoint)
        {
            this.TestData = testData;
        }

        #region 基准和标准器的值
        /// <summary>
        /// Starts at 0, so it counts as present for the error guard and for ValidData until a NaN
        /// is assigned. It gates the error but does not enter the subtraction.
        /// </summary>
        private double _AscRefValue;
        public double AscRefValue
        {
            get { return this._AscRefValue; }
            set
            {
                this.SetPropertyValue(ref this._AscRefValue, value, () => this.AscRefValue);

                // The error is measured against the configured TotalFlow of the UUTInfo, as in the
                // AscUUTValue setter, and AscReadingErrorStr is refreshed through the property.
                if (!double.IsNaN(this.AscRefValue) && !double.IsNaN(this.AscUUTValue))
                    this.AscReadingError = this.AscUUTValue - ((FLOWVolumeTotalizersGaugeInfo)this.TestData.UUTInfo).TotalFlow;

                // A NaN reference keeps the previous text instead of clearing it, unlike
                // AscUUTValue, which clears its text on NaN.
                if (!double.IsNaN(this.AscRefValue))
                    this.AscRefValueStr = Cal2.Util.DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
            }
        }

        private string _AscRefValueStr = string.Empty;
        public string AscRefValueStr
        {
            get { return this._AscRefValueStr; }
            set
            {
                this.SetPropertyValue(ref this._AscRefValueStr, value, () => this.AscRefValueStr);
            }
        }
        #endregion

        #region 被校表的示值
        /// <summary>
        /// Starts as NaN, so no error exists until a reading is assigned.
        /// </summary>
        private double _AscUUTValue = double.NaN;
        public double AscUUTValue
        {
            get { return this._AscUUTValue; }
            set
            {
                this.SetPropertyValue(ref this._AscUUTValue, value, () => this.AscUUTValue);
                // For example, a UUT reading of 1005.0 with TotalFlow 1000.0 gives AscReadingError
                // 5.0. The direct cast throws InvalidCastException if UUTInfo is another type.
                if (!double.IsNaN(this.AscUUTValue) && !double.IsNaN(this.AscRefValue))
                    this.AscReadingError = this.AscUUTValue - ((FLOWVolumeTotalizersGaugeInfo)this.TestData.UUTInfo).TotalFlow;

                // NaN clears the text; other values are rounded to UUTDecimalDigits.
                if (double.IsNaN(value))
                    this.AscUUTValueStr = "";
                else
                    this.AscUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
            }
        }

        private string _AscUUTValueStr = string.Empty;
        public string AscUUTValueStr
        {
            get { return this._AscUUTValueStr; }
            set
            {
                this.SetPropertyValue(ref this._AscUUTValueStr, value ,()=> this.AscUUTValueStr);
            }
        }

        /// <summary>
        /// Starts at 0 while its text starts null, so the text appears only after the first non-NaN
        /// assignment.
        /// </summary>
        private double _PulseValue;
        public double PulseValue
        {
            get { return _PulseValue; }
            set
            {
                this.SetPropertyValue(ref this._PulseValue, value, () => this.PulseValue);

                // Rounded to zero decimal places, so the text shows a whole pulse count.
                if (!double.IsNaN(value))
                    this.PulseValueStr = Cal2.Util.DecimalDigitsRound.Round(value, 0);
            }
        }

        private string _PulseValueStr;
        public string PulseValueStr
        {
            get { return _PulseValueStr; }
            set
            {
                this.SetPropertyValue(ref this._PulseValueStr, value, () => this.PulseValueStr);
            }
        }
        #endregion

        #region 误差
        private double _AscReadingError = double.NaN;

        public double AscReadingError
        {
            get { return this._AscReadingError; }
            set
            {
                this.SetPropertyValue(ref this._AscReadingError, value, () => this.AscReadingError);
                // A NaN error keeps the previous text; other values are rounded to
                // UUTDecimalDigits.
                if (!double.IsNaN(value)) 
                    this.AscReadingErrorStr = Cal2.Util.DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
            }
        }
        private double _AscReadingErrorPercent = double.NaN;
        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                // The number is stored without notification. Only the two-decimal text goes
                // through SetPropertyValue, and it feeds the read-only AscReadingErrorPercentStr.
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
                // Stores the given text unchanged; rounding happens in the AscReadingError setter
                // before it gets here.
                this.SetPropertyValue(ref this._AscReadingErrorStr, value, () => this.AscReadingErrorStr);
            }
        }

        
       

        /// <summary>
        /// Read-only; written only by AscReadingErrorPercent.
        /// </summary>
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
        }

        private double _DescReadingErrorPencent = double.NaN;
        public double DescReadingErrorPencent
        {
            get { return _DescReadingErrorPencent; }
            set
            {
                // Same split as the ascending percent: the raw number is stored silently, and only
                // the two-decimal text notifies.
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
                this.SetPropertyValue(ref this._DescReadingErrorStr, value, () => this.DescReadingErrorStr);
            }
        }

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
                // Starting collection latches IsAscCollected. Setting this back to false does not
                // clear that flag, and nothing in this class clears it.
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
            // Private setter, so within this class IsAscCollecting is its only writer.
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
                // Same latch for the descending flag.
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
            // Only the ascending reading and reference are checked; no descending values are
            // required. AscRefValue starts at 0, so an unfilled point fails on the NaN UUT
            // reading.
            if (double.IsNaN(this.AscUUTValue) || double.IsNaN(this.AscRefValue))
                return false;
            return true;
        }
    }
}
