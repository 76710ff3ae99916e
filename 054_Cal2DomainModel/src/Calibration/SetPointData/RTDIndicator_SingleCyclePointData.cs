/*
 * Holds one ascending and descending pass at a set point of an RTD indicator calibration:
 * reference values, the indicator's readings and the errors computed from them. Every numeric
 * setter first writes a rounded string mirror using TestData's digit settings and then stores the
 * value, so TestData must be set before any value is assigned. Calculate takes the gauge span and
 * resolution from the RTD test data and fills in signed reading errors, their percentage of span
 * and the hysteresis. RTDIndicator_SetPointData validates the cycles and calls Calculate on each.
 */
using System;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class RTDIndicator_SingleCyclePointData : SetPointDataBase
    {
        /// <summary>
        /// Reference values start at 0, so an unassigned reference passes the NaN test in
        /// ValidData; readings and errors start at NaN.
        /// </summary>
        double _AscRefValue;
        double _DescRefValue;


        double _AscUUTValue = double.NaN;
        string _AscUUTValueStr = string.Empty;

        double _DescUUTValue = double.NaN;
        string _DescUUTValueStr = string.Empty;



        /// <summary>
        /// Signed here, unlike the absolute errors of the process transmitter cycle; the sign shows
        /// whether the reading is above or below the reference.
        /// </summary>
        double _AscReadingError = double.NaN;

        string _AscReadingErrorStr = string.Empty;

        double _AscReadingErrorPercent = double.NaN;
        string _AscReadingErrorPercentStr = string.Empty;

        /// <summary>
        /// 逆行程示值误差 mV
        /// </summary>
        double _DescReadingError = double.NaN;

        string _DescReadingErrorStr = string.Empty;
        /// <summary>
        /// 逆行程百分比误差
        /// </summary>
        double _DescReadingErrorPencent = double.NaN;
        string _DescReadingErrorPercentStr = string.Empty;

        /// <summary>
        /// 回程误差
        /// </summary>
        double _HysterisisError = double.NaN;

        string _HysterisisErrorStr = string.Empty;


        #region Ctor

        /// <summary>
        /// Passes the calibration point on to the base; the other constructor sets only TestData.
        /// </summary>
        public RTDIndicator_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
        }

        public RTDIndicator_SingleCyclePointData(TestDataBase testData)
        {
            TestData = testData;
        }

        #endregion Ctor

        #region Properties


        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                // Reference strings are rounded to ReferenceDecimalDigits; readings, errors and
                // hysteresis use UUTDecimalDigits, and percentages use 2 places.
                AscRefValueStr = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscRefValue, value, () => AscRefValue);
            }
        }
        string _AscRefValueStr = string.Empty;
        public string AscRefValueStr
        {
            get { return _AscRefValueStr; }
            set
            {
                SetPropertyValue(ref _AscRefValueStr, value, () => AscRefValueStr);

            }
        }

        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                DescRefValueStr = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefValue, value, () => DescRefValue);

            }
        }
        string _DescRefValueStr = string.Empty;
        public string DescRefValueStr
        {
            get { return _DescRefValueStr; }
            set
            {
                SetPropertyValue(ref _DescRefValueStr, value, () => DescRefValueStr);
            }


        }
        /// <summary>
        /// 正行程 表示值
        /// </summary>
        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set
            {
                // Assigning NaN, as the set point's clear methods do, also refreshes the string
                // through DecimalDigitsRound.
                AscUUTValueStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTValue, value, () => AscUUTValue);

            }
        }
        /// <summary>
        /// 正行程 表示值字符串
        /// </summary>
        public string AscUUTValueStr
        {
            get { return _AscUUTValueStr; }
            set { SetPropertyValue(ref _AscUUTValueStr, value, () => this.AscUUTValueStr); }
        }
        /// <summary>
        /// 逆行程 表示值
        /// </summary>
        public double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                DescUUTValueStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTValue, value, () => DescUUTValue);

            }
        }
        /// <summary>
        /// 逆行程 表示值字符串
        /// </summary>
        public string DescUUTValueStr
        {
            get { return _DescUUTValueStr; }
            set { SetPropertyValue(ref _DescUUTValueStr, value, () => DescUUTValueStr); }
        }

        /// <summary>
        /// 正行程示值误差 mV
        /// </summary>
        public double AscReadingError
        {
            get { return _AscReadingError; }
            set
            {
                AscReadingErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscReadingError, value, () => AscReadingError);

            }
        }

        public string AscReadingErrorStr
        {
            get { return _AscReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _AscReadingErrorStr, value, () => AscReadingErrorStr);

            }
        }
        /// <summary>
        /// 正行程百分比误差
        /// </summary>
        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                AscReadingErrorPercentStr = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _AscReadingErrorPercent, value, () => AscReadingErrorPercent);
            }
        }

        public string AscReadingErrorPercentStr
        {
            get { return _AscReadingErrorPercentStr; }
            set
            {
                SetPropertyValue(ref _AscReadingErrorPercentStr, value, () => AscReadingErrorPercentStr);
            }
        }
        /// <summary>
        /// 逆行程示值误差 mV
        /// </summary>
        public double DescReadingError
        {
            get { return _DescReadingError; }
            set
            {
                DescReadingErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescReadingError, value, () => DescReadingError);

            }
        }

        public string DescReadingErrorStr
        {
            get { return _DescReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _DescReadingErrorStr, value, () => DescReadingErrorStr);

            }
        }
        /// <summary>
        /// 逆行程百分比误差
        /// </summary>
        public double DescReadingErrorPencent
        {
            get { return _DescReadingErrorPencent; }
            set
            {
                DescReadingErrorPercentStr = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _DescReadingErrorPencent, value, () => DescReadingErrorPencent);
            }
        }

        public string DescReadingErrorPercentStr
        {
            get { return _DescReadingErrorPercentStr; }
            set
            {
                SetPropertyValue(ref _DescReadingErrorPercentStr, value, () => DescReadingErrorPercentStr);
            }
        }
        /// <summary>
        /// 回程误差
        /// </summary>
        public double HysterisisError
        {
            get { return _HysterisisError; }
            set
            {
                HysterisisErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _HysterisisError, value, () => HysterisisError);
            }
        }

        public string HysterisisErrorStr
        {
            get { return _HysterisisErrorStr; }
            set
            {
                SetPropertyValue(ref _HysterisisErrorStr, value, () => HysterisisErrorStr);
            }
        }




        #endregion Properties

        #region override Methods

        public override bool ValidData()
        {
            // All four inputs must be numbers; a reference is NaN only if it was explicitly set
            // so, since references start at 0.
            if (double.IsNaN(this.AscRefValue) || double.IsNaN(this.DescRefValue)
                || double.IsNaN(this.AscUUTValue) || double.IsNaN(this.DescUUTValue))
                return false;

            return true;
        }

        public override bool Calculate()
        {
            if (!ValidData()) 
                return false;

            // Returns false without touching any error when the test data or its gauge info is not
            // of the RTD type.
            Process_RTD_Indicator_TestData test = TestData as Process_RTD_Indicator_TestData;
            if (test == null)
                return false;

            RTDIndicatorGaugeInfo uutInfo = test.UUTInfo as RTDIndicatorGaugeInfo;
            if (uutInfo == null)
                return false;

            // Under JJG617 the resolution's magnitude widens each error away from zero; otherwise
            // res is 0 and the errors are the plain differences.
            var res = test.IsJJG617 ? Math.Abs(uutInfo.Resolution) : 0.0;

            // Span of the gauge, used as the base for percentages; if UpValue equals DownValue the
            // span is 0 and the percentages become infinite or NaN.
            var intvl = Math.Abs(uutInfo.UpValue - uutInfo.DownValue);

            //正行程误差
            var numAsc = this.AscUUTValue - this.AscRefValue;
            // Example with res 0.1: a reading of 100.3 against a reference of 100.0 gives 0.3,
            // widened to 0.4; a difference of exactly 0 takes the else branch and becomes -0.1.
            this.AscReadingError = numAsc > 0 ? numAsc + res : numAsc - res;
            // With a span of 0 to 200, an error of 0.4 becomes 0.2 percent, keeping its sign.
            this.AscReadingErrorPercent = this.AscReadingError / intvl * 100.0;


            //逆行程误差
            var numDesc = this.DescUUTValue - this.DescRefValue;
            // Example: a reading of 99.8 against 100.0 gives -0.2, widened to -0.3 with res 0.1.
            this.DescReadingError = numDesc > 0 ? numDesc + res : numDesc - res;
            // The hysteresis set next uses the raw differences without res, so 0.3 and -0.2 give
            // 0.5 whatever the resolution.
            this.DescReadingErrorPencent = this.DescReadingError / intvl * 100.0;


            //回程误差
            this.HysterisisError = Math.Abs(numAsc - numDesc);

            return true;

        }

        #endregion override Methods
    }
}
