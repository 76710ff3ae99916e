/*
 * Describes a wired humidity probe whose electrical output maps linearly onto a humidity range.
 * RangeLower and RangeUpper hold the humidity span, OutputSingalLower and OutputSingalUpper the
 * matching signal span, and OutputSingalUnit the unit of those signal limits. ConverterToHumidity
 * converts a reading into that unit and interpolates between the two spans, while RangeString
 * formats the humidity span. All five values start unset.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Cal2.MetrologyBase.Electricity;
using Cal2.Wpf.ModuleBase;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// 线形湿度探头
    /// </summary>
    [Serializable]
    public class WiredHumidityProbeTechnicalIndicator : ProbeTechnicalIndicatorBase
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        public new const string XmlNodeID = "IWiredHumidityProbe";

       /// <summary>
        /// 是湿度轻探头的测量范围
        /// </summary>
        public override string RangeString
        {
            get
            {
                string value = string.Empty;
                // Both humidity limits must have values. With 0 and 100, the text is "(0~100)%RH";
                // the signal limits play no part here.
                if (RangeLower.HasValue && RangeLower.HasValue && RangeUpper.HasValue && RangeUpper.HasValue)
                {
                    value = string.Format("({0}~{1})%RH", RangeLower, RangeUpper);
                }
                return value;
            }
        }


        private double? _RangeLower;
        /// <summary>
        /// 量程下限
        /// </summary>
        public double? RangeLower
        {
            get { return _RangeLower; }
            set { SetPropertyValue(ref _RangeLower, value, () => RangeLower); }
        }

        private double? _RangeUpper;
        /// <summary>
        /// 量程上限
        /// </summary>
        public double? RangeUpper
        {
            get { return _RangeUpper; }
            set { SetPropertyValue(ref _RangeUpper, value, () => RangeUpper); }
        }

              
        private double? _OutputSingalLower;
        /// <summary>
        /// 输出信号下限
        /// </summary>
        public double? OutputSingalLower
        {
            get { return _OutputSingalLower; }
            set { SetPropertyValue(ref _OutputSingalLower, value, () => OutputSingalLower); }
        }

        private double? _OutputSingalUpper;
        /// <summary>
        /// 输出信号上限
        /// </summary>
        public double? OutputSingalUpper
        {
            get { return _OutputSingalUpper; }
            set { SetPropertyValue(ref _OutputSingalUpper, value, () => OutputSingalUpper); }
        }


        /// <summary>
        /// Unit held as text and parsed with Unit.Parse on every ConverterToHumidity call, so its
        /// spelling must be one Unit.Parse accepts.
        /// </summary>
        private string _OutputSingalUnit;

        /// <summary>
        /// 输出信号的单位
        /// </summary>
        public string OutputSingalUnit
        {
            get
            {
                return _OutputSingalUnit;
            }
            set
            {
                SetPropertyValue(ref _OutputSingalUnit, value, () => OutputSingalUnit);
            }
        }


        /// <summary>
        /// 将输出信号(电压或是电流）转换为湿度
        /// </summary>
        /// <returns></returns>
        public PhysicalQuantity ConverterToHumidity(PhysicalQuantity electricity)
        {
            // The reading is first converted into OutputSingalUnit so it can be compared with the
            // signal limits. An empty conversion result ends the call with PhysicalQuantity.Empty.
            PhysicalQuantity toSource = electricity.ToOtherUnit(Unit.Parse(this.OutputSingalUnit));
            if (PhysicalQuantity.IsEmpty(toSource))
                return PhysicalQuantity.Empty;

            // Linear interpolation from the signal span onto the humidity span. For example, with
            // humidity 0 to 100, signal 4 to 20 mA and a reading of 12 mA: 100/16 = 6.25 per mA,
            // times 8, plus 0, gives 50 %RH. Any null limit makes the nullable result null.
            double? result = (((RangeUpper - RangeLower) / (OutputSingalUpper - OutputSingalLower)) * (toSource.Value - OutputSingalLower)) + RangeLower;
            // Equal signal limits give a non-finite double rather than null, so that value is
            // still returned.
            if (result != null)
                return PhysicalQuantity.CreateRightInstance(result.Value, "%RH");
            else
                return PhysicalQuantity.Empty;
            
        }
    }
}
