/*
 * Indicator for a humidity gauge: a list of corrections plus a display precision of two decimal
 * digits by default. The XmlInclude attributes let XmlSerializer recognize Humidity and
 * HumidityRange objects when they appear in place of declared base types.
 */
using Cal2.MetrologyBase.Humiditys;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    [XmlInclude(typeof(HumidityRange))]
    [XmlInclude(typeof(Humidity))]
    public class HygroGaugeTechnicalIndicator : TechnicalIndicatorBase
    {
        public const string XmlNodeID = "IHygroGauge";

        /// <summary>
        /// Null until assigned; nothing here creates the list.
        /// </summary>
        ObservableCollection<CorrectionBase> _HumidityCorrectionList;
        public ObservableCollection<CorrectionBase> HumidityCorrectionList
        {
            get { return _HumidityCorrectionList; }
            set { SetPropertyValue(ref _HumidityCorrectionList, value, "HumidityCorrectionList"); }
        }

        public short _DecimalDigits = 2;
        public short DecimalDigits
        {
            get { return _DecimalDigits; }
            set { SetPropertyValue(ref _DecimalDigits, value); }
        }
    }
}
