/*
 * Abstract base shared by temperature indicators. It holds grade, measuring range, accuracy text
 * and display precision, a correction list with its own temperature precision, and the
 * certificate's expanded uncertainty with KofUncertainty. Every setter goes through
 * SetPropertyValue, so changes raise notifications. The XmlInclude attributes register Temperature
 * and TemperatureRange with XmlSerializer.
 */
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Xml.Serialization;
using Selbera.Domain.Thermology;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
    using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

    [Serializable]
    [XmlInclude(typeof(Temperature))]
    [XmlInclude(typeof(TemperatureRange))]
    public abstract class TTechnicalIndicatorBase : TechnicalIndicatorBase
    {
        string _Grade;
        /// <summary>
        /// Null until assigned; the derived RTD and thermistor indicators check Range for null and
        /// emptiness before reading its bounds.
        /// </summary>
        TemperatureRange _Range;
        public string _Uncertainty;
        ObservableCollection<CorrectionBase> _CorrectionList;

        /// <summary>
        /// Both nullable values stay null until entered.
        /// </summary>
        double? _UncertaintyOfCertificate;

        double? _KofUncertainty;

        /// <summary>
        /// 分度
        /// </summary>
        public string Grade
        {
            get { return _Grade; }
            set { SetPropertyValue(ref _Grade, value); }
        }

        /// <summary>
        /// 范围
        /// </summary>
        public TemperatureRange Range
        {
            get { return _Range; }
            set { SetPropertyValue(ref _Range, value); }
        }

        /// <summary>
        /// 准确度
        /// </summary>
        public string Uncertainty
        {
            get { return _Uncertainty; }
            set { SetPropertyValue(ref _Uncertainty, value); }
        }

        /// <summary>
        /// Defaults to 4 digits, independent of TDecimalDigits, which defaults to 3 for the
        /// correction section.
        /// </summary>
        public short _DecimalDigits = 4;
        public short DecimalDigits
        {
            get { return _DecimalDigits; }
            set { SetPropertyValue(ref _DecimalDigits, value); }
        }

        #region Correction
        /// <summary>
        /// Null until assigned; no constructor here creates it.
        /// </summary>
        public ObservableCollection<CorrectionBase> CorrectionList
        {
            get { return _CorrectionList; }
            set { SetPropertyValue(ref _CorrectionList, value, () => CorrectionList); }
        }

        public short _TDecimalDigits = 3;
        public short TDecimalDigits
        {
            get { return _TDecimalDigits; }
            set { SetPropertyValue(ref _TDecimalDigits, value); }
        }
        #endregion

        /// <summary>
        /// 证书上的扩展不确定度
        /// 仅在录入证书时使用
        /// </summary>
        public double? UncertaintyOfCertificate
        {
            get { return _UncertaintyOfCertificate; }
            set { SetPropertyValue(ref _UncertaintyOfCertificate, value, () => UncertaintyOfCertificate); }
        }

        /// <summary>
        /// Paired with UncertaintyOfCertificate; this class does no arithmetic on either.
        /// </summary>
        public double? KofUncertainty
        {
            get { return _KofUncertainty; }
            set { SetPropertyValue(ref _KofUncertainty, value, () => KofUncertainty); }
        }
    }
}
