/*
 * Holds one group of teletransmission signal results for binding: readings, raw readings, their
 * average, the error against the standard, the difference between two results, tolerances and pass
 * flags. No calculation happens here. Each numeric setter also writes a string copy, rounded to
 * UUTDecimalDigits for the average and to UUTDecimalDigits_T for the two errors. The digit counts
 * are read at the moment a value is assigned, so they must be set before the values, which the
 * three-argument constructor does. Changing a digit count later does not reformat strings that
 * were already produced.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;

using Selbera.Domain.Thermology;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class TeletransmissionSignalSetPointData : Cal2.Windows.Mvvm.SimpleViewModel
    {
        #region property
        private String _ID;
        public String ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, () => ID); }
        }

        /// <summary>
        /// 被检器具显示小数位数
        /// </summary>
        private int _UUTDecimalDigits;
        /// <summary>
        /// Digit count used only to format TeletransmissionSignalAverageString.
        /// </summary>
        public int UUTDecimalDigits
        {
            get { return _UUTDecimalDigits; }
            set { SetPropertyValue(ref _UUTDecimalDigits, value, () => UUTDecimalDigits); }
        }

        /// <summary>
        /// 被检器具显示小数位数
        /// </summary>
        private int _UUTDecimalDigits_T;
        /// <summary>
        /// Digit count used to format TeletransmissionSignalErrorString and
        /// BetweenTwoResultsErrorString.
        /// </summary>
        public int UUTDecimalDigits_T
        {
            get { return _UUTDecimalDigits_T; }
            set { SetPropertyValue(ref _UUTDecimalDigits_T, value, () => UUTDecimalDigits_T); }
        }

        private ObservableCollection<SetPointDataValue> _TeletransmissionSignalData;
        /// <summary>
        /// 数据容器，存放每组数据的数据
        /// </summary>
        public ObservableCollection<SetPointDataValue> TeletransmissionSignalData
        {
            get { return _TeletransmissionSignalData; }
            set { SetPropertyValue(ref _TeletransmissionSignalData, value, "TeletransmissionSignalData"); }
        }


        /// <summary>
        /// The backing field name differs from the property, and change notification is raised
        /// under the property name TeletransmissionSignalRawData.
        /// </summary>
        private ObservableCollection<SetPointDataValue> _TeletransmissionSignalElectricData;
        /// <summary>
        /// 数据容器，存放每组数据的数据
        /// </summary>
        public ObservableCollection<SetPointDataValue> TeletransmissionSignalRawData
        {
            get { return _TeletransmissionSignalElectricData; }
            set { SetPropertyValue(ref _TeletransmissionSignalElectricData, value, "TeletransmissionSignalRawData"); }
        }



        /// <summary>
        /// 示值输入的平均值
        /// </summary>
        private Double _TeletransmissionSignalAverage;
        public Double TeletransmissionSignalAverage
        {
            get { return _TeletransmissionSignalAverage; }
            set
            {
                // The string is updated before the number, so listeners notified of the numeric
                // change already see the matching text.
                TeletransmissionSignalAverageString = DecimalDigitsRound.Round(value, UUTDecimalDigits);
                SetPropertyValue(ref _TeletransmissionSignalAverage, value, "TeletransmissionSignalAverage");
            }
        }

        private String _TeletransmissionSignalAverageString;
        public String TeletransmissionSignalAverageString
        {
            get { return _TeletransmissionSignalAverageString; }
            set { SetPropertyValue(ref _TeletransmissionSignalAverageString, value, "TeletransmissionSignalAverageString"); }
        }

        private Double _TeletransmissionSignalError;
        /// <summary>
        /// 示值输入的平均值与标准值(实际温度)的差
        /// </summary>
        public Double TeletransmissionSignalError
        {
            get { return _TeletransmissionSignalError; }
            set
            {
                // Uses UUTDecimalDigits_T, not UUTDecimalDigits, so the error can show a different
                // precision from the average.
                TeletransmissionSignalErrorString = DecimalDigitsRound.Round(value, UUTDecimalDigits_T);
                SetPropertyValue(ref _TeletransmissionSignalError, value, "TeletransmissionSignalError");
            }
        }

        private String _TeletransmissionSignalErrorString;
        public String TeletransmissionSignalErrorString
        {
            get { return _TeletransmissionSignalErrorString; }
            set { SetPropertyValue(ref _TeletransmissionSignalErrorString, value, "TeletransmissionSignalErrorString"); }
        }

        private ToleranceValue _TeletransmissionSignalToleranceValue;
        public ToleranceValue TeletransmissionSignalToleranceValue
        {
            get 
            {
                // Created lazily, so the getter never returns null, even after null has been
                // assigned through the setter.
                if (_TeletransmissionSignalToleranceValue == null)
                    _TeletransmissionSignalToleranceValue = new ToleranceValue();
                return _TeletransmissionSignalToleranceValue; 
            }
            set { SetPropertyValue(ref _TeletransmissionSignalToleranceValue, value, "TeletransmissionSignalToleranceValue"); }
        }

        private Double _BetweenTwoResultsError;
        public Double BetweenTwoResultsError
        {
            get { return _BetweenTwoResultsError; }
            set
            {
                // Rounded with UUTDecimalDigits_T, the same as TeletransmissionSignalError.
                BetweenTwoResultsErrorString = DecimalDigitsRound.Round(value, UUTDecimalDigits_T);
                SetPropertyValue(ref _BetweenTwoResultsError, value, "BetweenTwoResultsError");
            }
        }

        private String _BetweenTwoResultsErrorString;
        public String BetweenTwoResultsErrorString
        {
            get { return _BetweenTwoResultsErrorString; }
            set { SetPropertyValue(ref _BetweenTwoResultsErrorString, value, "BetweenTwoResultsErrorString"); }
        }

        private ToleranceValue _BetweenTwoResultsToleranceValue;
        public ToleranceValue BetweenTwoResultsToleranceValue
        {
            get
            {
                // Lazy creation, as for the signal tolerance, so binding can read it at any time.
                if (_BetweenTwoResultsToleranceValue == null)
                    _BetweenTwoResultsToleranceValue = new ToleranceValue();
                return _BetweenTwoResultsToleranceValue;
            }
            set { SetPropertyValue(ref _BetweenTwoResultsToleranceValue, value, "BetweenTwoResultsToleranceValue"); }
        }


        /// <summary>
        /// None of the nullable pass flags are set in this class, so they stay null until outside
        /// code assigns them.
        /// </summary>
        private Boolean? _IsTeletransmissionSignalPassed;
        public Boolean? IsTeletransmissionSignalPassed
        {
            get { return _IsTeletransmissionSignalPassed; }
            set { SetPropertyValue(ref _IsTeletransmissionSignalPassed, value, "IsTeletransmissionSignalPassed"); }
        }

        private Boolean? _IsTeletransmissionSignalIndicationPassed;
        public Boolean? IsTeletransmissionSignalIndicationPassed
        {
            get { return _IsTeletransmissionSignalIndicationPassed; }
            set { SetPropertyValue(ref _IsTeletransmissionSignalIndicationPassed, value, () => IsTeletransmissionSignalIndicationPassed); }
        }



        private Boolean? _IsBetweenTwoResultsPassed;
        public Boolean? IsBetweenTwoResultsPassed
        {
            get { return _IsBetweenTwoResultsPassed; }
            set { SetPropertyValue(ref _IsBetweenTwoResultsPassed, value, () => IsBetweenTwoResultsPassed); }
        }



        private String _UnitBinding;
        //单位备用属性，用于绑定试验类绑定项
        public String UnitBinding
        {
            get { return _UnitBinding; }
            set { SetPropertyValue(ref _UnitBinding, value, () => UnitBinding); }
        }

        #endregion

        /// <summary>
        /// Creates both collections empty, so instances never start with null data lists.
        /// </summary>
        public TeletransmissionSignalSetPointData()
        {
            TeletransmissionSignalData = new ObservableCollection<SetPointDataValue>();
            TeletransmissionSignalRawData = new ObservableCollection<SetPointDataValue>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the collections exist before the digit
        /// counts are assigned.
        /// </summary>
        public TeletransmissionSignalSetPointData(String id, int decimalDigits, int decimalDigits_T)
            : this()
        {
            ID = id;
            UUTDecimalDigits = decimalDigits;
            UUTDecimalDigits_T=decimalDigits_T;
        }
    }
}
