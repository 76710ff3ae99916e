/*
 * Holds one teletransmission signal channel's round-trip results at a single set point: ascending
 * and descending signal averages, reading errors, errors between two results, and hysteresis. Each
 * numeric setter first writes a text copy rounded to UUTDecimalDigits_T places into its paired
 * string property, then stores the number, so the digit count has to be set before any value.
 * Nothing here computes results. The multichannel transformer winding round-trip object fills the
 * numbers from each direction's data and matches channels by ID. Error values start as NaN, while
 * the two averages start at zero.
 */
using System;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class TeletransmissionSignalRoundTripSetPointData : SimpleViewModel
    {
        /// <summary>
        /// Channel key. The owning round-trip object finds this instance by comparing ID with each
        /// multiplexed signal's ID, and with duplicate IDs only the first matching instance is
        /// updated.
        /// </summary>
        private string _ID;
        /// <summary>
        /// 被检信号参数
        /// </summary>
        private int _UUTDecimalDigits_T;

        #region 远传信号
        //回差两种方式
        private double _Asc_Average_TeletransmissionSignal;
        /// <summary>
        /// Display text for the ascending average, written only by the numeric setter and set to
        /// empty while the average is NaN.
        /// </summary>
        private string _Asc_AverageString_TeletransmissionSignal;
        private double _Desc_Average_TeletransmissionSignal;
        private string _Desc_AverageString_TeletransmissionSignal;

        // ① 读数误差
        //远传信号
        private double _AscReadingError_TeletransmissionSignal = double.NaN;
        /// <summary>
        /// Text copy of the ascending reading error, written by its numeric setter with
        /// UUTDecimalDigits_T places.
        /// </summary>
        private string _AscReadingErrorStr_TeletransmissionSignal;
        private double _DescReadingError_TeletransmissionSignal = double.NaN;
        private string _DescReadingErrorStr_TeletransmissionSignal;
        //远传信号
        private double _HysteresisError_TeletransmissionSignal = double.NaN;
        /// <summary>
        /// Text copy of the hysteresis, refreshed each time the numeric hysteresis is set.
        /// </summary>
        private string _HysteresisErrorStr_TeletransmissionSignal;
        //重复性误差
        private double _AscReadingErrorBetweenTwoResult = double.NaN;
        /// <summary>
        /// Text copies of the between-two-results errors for each direction, kept in step by their
        /// numeric setters.
        /// </summary>
        private string _AscReadingErrorBetweenTwoResultString;
        private double _DescReadingErrorBetweenTwoResult = double.NaN;
        private string _DescReadingErrorBetweenTwoResultString;
        #endregion

        #region 对外属性
        public string ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, () => ID); }
        }
        /// <summary>
        /// 被检信号，允许误差小数位数
        /// </summary>
        public int UUTDecimalDigits_T
        {
            get { return _UUTDecimalDigits_T; }
            set { SetPropertyValue(ref _UUTDecimalDigits_T, value, () => UUTDecimalDigits_T); }
        }

        //远传信号读数
        public double Asc_Average_TeletransmissionSignal
        {
            get { return _Asc_Average_TeletransmissionSignal; }
            set
            {
                // NaN is turned into an empty string here instead of being passed to
                // DecimalDigitsRound.Round, so a cleared average shows as blank text.
                if (double.IsNaN(value))
                    Asc_AverageString_TeletransmissionSignal = "";
                else
                    Asc_AverageString_TeletransmissionSignal = DecimalDigitsRound.Round(value, UUTDecimalDigits_T);
                // The text is written before the number, so the string already matches by the time
                // the numeric value is stored.
                SetPropertyValue(ref _Asc_Average_TeletransmissionSignal, value, ()=>Asc_Average_TeletransmissionSignal);
            }
        }
        public string Asc_AverageString_TeletransmissionSignal
        {
            get { return _Asc_AverageString_TeletransmissionSignal; }
            set { SetPropertyValue(ref _Asc_AverageString_TeletransmissionSignal, value, ()=>Asc_AverageString_TeletransmissionSignal); }
        }
        public double Desc_Average_TeletransmissionSignal
        {
            get { return _Desc_Average_TeletransmissionSignal; }
            set
            {
                // Same NaN-to-empty rule as the ascending average.
                if (double.IsNaN(value))
                    Desc_AverageString_TeletransmissionSignal = "";
                else
                    Desc_AverageString_TeletransmissionSignal = DecimalDigitsRound.Round(value, UUTDecimalDigits_T);
                SetPropertyValue(ref _Desc_Average_TeletransmissionSignal, value, ()=>Desc_Average_TeletransmissionSignal);
            }
        }
        public string Desc_AverageString_TeletransmissionSignal
        {
            get { return _Desc_AverageString_TeletransmissionSignal; }
            set { SetPropertyValue(ref _Desc_AverageString_TeletransmissionSignal, value, ()=>Desc_AverageString_TeletransmissionSignal); }
        }

        //远传信号
        public double AscReadingError_TeletransmissionSignal
        {
            get { return _AscReadingError_TeletransmissionSignal; }
            set
            {
                {//小数位数限制
                    // Unlike the averages, there is no NaN check. NaN goes straight to
                    // DecimalDigitsRound.Round, so the text for an unset error is whatever that
                    // method returns for NaN.
                    AscReadingErrorStr_TeletransmissionSignal = DecimalDigitsRound.Round(value, UUTDecimalDigits_T);
                }
                SetPropertyValue(ref _AscReadingError_TeletransmissionSignal, value, () => AscReadingError_TeletransmissionSignal);
            }
        }
        public string AscReadingErrorStr_TeletransmissionSignal
        {
            get { return _AscReadingErrorStr_TeletransmissionSignal; }
            set { SetPropertyValue(ref _AscReadingErrorStr_TeletransmissionSignal, value, () => AscReadingErrorStr_TeletransmissionSignal); }
        }
        public double DescReadingError_TeletransmissionSignal
        {
            get { return _DescReadingError_TeletransmissionSignal; }
            set
            {
                {//小数位数限制
                    DescReadingErrorStr_TeletransmissionSignal = DecimalDigitsRound.Round(value, UUTDecimalDigits_T);
                }
                SetPropertyValue(ref _DescReadingError_TeletransmissionSignal, value, () => DescReadingError_TeletransmissionSignal);
            }
        }
        public string DescReadingErrorStr_TeletransmissionSignal
        {
            get { return _DescReadingErrorStr_TeletransmissionSignal; }
            set { SetPropertyValue(ref _DescReadingErrorStr_TeletransmissionSignal, value, () => DescReadingErrorStr_TeletransmissionSignal); }
        }

        //回差：远传信号
        public double HysteresisError_TeletransmissionSignal
        {
            get { return _HysteresisError_TeletransmissionSignal; }
            set
            {
                {//小数位数限制
                    // The owner fills this with the absolute difference of the two direction
                    // averages. For example, 4.02 and 3.98 give about 0.04, so a value set that
                    // way is never negative.
                    HysteresisErrorStr_TeletransmissionSignal = DecimalDigitsRound.Round(value, UUTDecimalDigits_T);
                }
                SetPropertyValue(ref _HysteresisError_TeletransmissionSignal, value, () => HysteresisError_TeletransmissionSignal);
            }
        }
        public string HysteresisErrorStr_TeletransmissionSignal
        {
            get { return _HysteresisErrorStr_TeletransmissionSignal; }
            set { SetPropertyValue(ref _HysteresisErrorStr_TeletransmissionSignal, value, () => HysteresisErrorStr_TeletransmissionSignal); }
        }


        public double AscReadingErrorBetweenTwoResult
        {
            get { return _AscReadingErrorBetweenTwoResult; }
            set
            {
                {//小数位数限制
                    // Ascending error between the two reading results, copied by the owner from
                    // the matching channel in the ascending direction's data.
                    AscReadingErrorBetweenTwoResultString = DecimalDigitsRound.Round(value, UUTDecimalDigits_T);
                }
                SetPropertyValue(ref _AscReadingErrorBetweenTwoResult, value, () => AscReadingErrorBetweenTwoResult);
            }
        }
        public string AscReadingErrorBetweenTwoResultString
        {
            get { return _AscReadingErrorBetweenTwoResultString; }
            set { SetPropertyValue(ref _AscReadingErrorBetweenTwoResultString, value, () => AscReadingErrorBetweenTwoResultString); }
        }
        public double DescReadingErrorBetweenTwoResult
        {
            get { return _DescReadingErrorBetweenTwoResult; }
            set
            {
                {//小数位数限制
                    DescReadingErrorBetweenTwoResultString = DecimalDigitsRound.Round(value, UUTDecimalDigits_T);
                }
                SetPropertyValue(ref _DescReadingErrorBetweenTwoResult, value, () => DescReadingErrorBetweenTwoResult);
            }
        }
        public string DescReadingErrorBetweenTwoResultString
        {
            get { return _DescReadingErrorBetweenTwoResultString; }
            set { SetPropertyValue(ref _DescReadingErrorBetweenTwoResultString, value, () => DescReadingErrorBetweenTwoResultString); }
        }
        #endregion
        /// <summary>
        /// Only ID and digit count are set here. The digit count is read on every later numeric
        /// set, so changing it afterwards leaves strings that were already written unchanged.
        /// </summary>
        public TeletransmissionSignalRoundTripSetPointData(string id, int decimalDigits_T)
        {
            ID = id;
            // The constructor sets no results, so the averages stay 0 and their strings stay null
            // until the owner assigns values.
            UUTDecimalDigits_T = decimalDigits_T;
        }
    }
}
