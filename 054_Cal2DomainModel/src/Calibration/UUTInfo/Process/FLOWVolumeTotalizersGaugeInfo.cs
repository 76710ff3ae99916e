/*
 * Keeps the settings of a volume totalizer flowmeter: pulse frequency, amplitude, K parameter,
 * total flow and an output item choice, plus accuracy and resolution. The constructor overlays any
 * values present on a UUT record onto the field defaults, ConvertToUUT writes them back, and
 * PulseValue is derived as total flow divided by K.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Linq;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    /// <summary>
    /// FLOW容积总计流量计表头信息
    /// </summary>
    [Serializable]
    public class FLOWVolumeTotalizersGaugeInfo : FlowGaugeParaBase
    {
        /// <summary>
        /// Field defaults (5000, 5, 2 and 10 for the four numbers) apply until the constructor
        /// copies values from a record.
        /// </summary>
        private double _PulseFrequency = 5000;//脉冲频率
        public double PulseFrequency
        {
            get { return _PulseFrequency; }
            set { SetPropertyValue(ref _PulseFrequency, value, () => this.PulseFrequency); }
        }
        /// <summary>
        /// 振幅
        /// </summary>
        private double _Amplitude = 5;//振幅
        public double Amplitude
        {
            get { return _Amplitude; }
            set { SetPropertyValue(ref _Amplitude, value, () => this.Amplitude); }
        }
        private double _KParam = 2;//K参数
        public double KParam
        {
            get { return _KParam; }
            set { SetPropertyValue(ref _KParam, value, () => this.KParam); }
        }
        /// <summary>
        /// 总流量
        /// </summary>
        private double _TotalFlow = 10;//总流量
        public double TotalFlow
        {
            get { return _TotalFlow; }
            set { SetPropertyValue(ref _TotalFlow, value, () => this.TotalFlow); }
        }
        /// <summary>
        /// 量具量程
        /// </summary>
        
        private ItemClass _OutputSeletedItem = ItemClass.FLOW_VOLUME_TOTALIZERS_OUTPUT_ITEM
                                                       .FirstOrDefault();
        /// <summary>
        /// Defaults to the first entry of ItemClass.FLOW_VOLUME_TOTALIZERS_OUTPUT_ITEM, or the
        /// default value if that list is empty; ConvertToUUT stores it in the record's
        /// FlowVT_InputItem.
        /// </summary>
        public ItemClass OutputSeletedItem
        {
            get { return _OutputSeletedItem; }
            set
            {
                SetPropertyValue(ref _OutputSeletedItem, value, "OutputSeletedItem");
            }
        }
        public double PulseValue
        {
            // A zero K returns 0 instead of dividing; with the defaults, 10 / 2 = 5.
            get { return KParam == 0 ? 0 : TotalFlow / KParam; }
        }

        /// <summary>
        /// Each record field is copied only when it has a value, so absent ones keep the defaults
        /// above.
        /// </summary>
        public FLOWVolumeTotalizersGaugeInfo(UUT uut)
            : base(uut)
        {
            if (uut.Resolution.HasValue) Resolution = (double)uut.Resolution.Value;
            if (uut.ToleranceSpan.HasValue) FullScaleAccuracy = (double)uut.ToleranceSpan.Value;
            if (uut.FlowVT_InputItem != null) OutputSeletedItem = uut.FlowVT_InputItem;
            if (uut.PulseFrequency.HasValue) PulseFrequency = uut.PulseFrequency.Value;
            if (uut.Amplitude.HasValue) Amplitude = uut.Amplitude.Value;
            if (uut.KParam.HasValue) KParam = uut.KParam.Value;
            if (uut.TotalFlow.HasValue) TotalFlow = uut.TotalFlow.Value;
        }
        public FLOWVolumeTotalizersGaugeInfo()
        {
        }
        /// <summary>
        /// After the base conversion, writes every number that is not NaN and the item when it is
        /// not null.
        /// </summary>
        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
            if (!double.IsNaN(this.FullScaleAccuracy))
                this.UUT.ToleranceSpan = this.FullScaleAccuracy;
            if (!double.IsNaN(this.Resolution))
                this.UUT.Resolution = this.Resolution;
            if (!double.IsNaN(this.KParam)) this.UUT.KParam = this.KParam;
            if (!double.IsNaN(this.TotalFlow)) this.UUT.TotalFlow = this.TotalFlow;
            if (!double.IsNaN(this.PulseFrequency)) this.UUT.PulseFrequency = this.PulseFrequency;
            if (!double.IsNaN(this.Amplitude)) this.UUT.Amplitude = this.Amplitude;
            if (this.OutputSeletedItem != null) this.UUT.FlowVT_InputItem = this.OutputSeletedItem;
            // Clears ToleranceType after the base call, so any tolerance type set there does not
            // survive for this gauge.
            this.UUT.ToleranceType = null;
            return this.UUT;
        }
    }
}
